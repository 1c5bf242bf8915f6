// Stand-in for the Solribex platform: replaces the device-session messages
// (Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Dominio.Mensagens.ModuloOperacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;

public enum AvisosSessaoDoDispositivo
{
    Nenhum = 0,
    EncontrouTodosOsDados = 0,
    Sucesso = 0,
    SessaoNaoEncontrada,
    FalhaNaConexao,
}

/// <summary>The device's open session (no arguments), or the given one.</summary>
public sealed record ObterSessaoDoDispositivo(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeSessaoDoDispositivo IdentidadeSessaoDoDispositivo)
    : IMensagem<Result<SessaoDoDispositivo, AvisosSessaoDoDispositivo>>
{
    public ObterSessaoDoDispositivo()
        : this(null, null)
    {
    }
}

/// <summary>Replaces what the session works with (operator, vehicle, job).</summary>
public sealed record AlterarComandoSessaoDoDispositivo(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeSessaoDoDispositivo IdentidadeSessaoDoDispositivo, ComandoSessaoDoDispositivo Comando)
    : IMensagem<AvisosSessaoDoDispositivo>;
