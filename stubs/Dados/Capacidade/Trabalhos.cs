// Stand-in for the Solribex platform: replaces the job queries (Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;

public enum AvisosTrabalho
{
    Nenhum = 0,
    TrabalhoNaoEncontrado,
}

public sealed record ObterTrabalho(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeTrabalho IdentidadeTrabalho)
    : IMensagem<Result<Trabalho, AvisosTrabalho>>
{
    public ObterTrabalho(IdentidadeTrabalho identidadeTrabalho)
        : this(null, identidadeTrabalho)
    {
    }
}

/// <summary>Every job of the machine (what the platform's job manager lists).</summary>
public sealed record ObterTodosTrabalhos : IMensagem<Result<Trabalho[], AvisosTrabalho>>;
