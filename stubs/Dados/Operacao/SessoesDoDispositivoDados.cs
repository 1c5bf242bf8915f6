// Stand-in for the Solribex platform: replaces the device-session data (Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados).
using Solribex.Dominio.Mensagens.ModuloOperacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;

public sealed class SessaoDoDispositivo(IdentidadeSessaoDoDispositivo identidade, ComandoSessaoDoDispositivo comando)
{
    public IdentidadeSessaoDoDispositivo Identidade { get; } = identidade;

    public ComandoSessaoDoDispositivo Comando { get; } = comando;
}

/// <summary>What the session works with.</summary>
public sealed class ComandoSessaoDoDispositivo
{
    public IdentidadeOperador IdentidadeOperador { get; set; }

    public IdentidadeVeiculo IdentidadeVeiculo { get; set; }

    public IdentidadeTrabalho IdentidadeTrabalho { get; set; }
}
