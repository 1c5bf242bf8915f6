// Stand-in for the Solribex platform: replaces the device queries (Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;

public enum AvisosDispositivo
{
    Nenhum = 0,
    Ok = 0,
    EncontrouTodosOsDados = 0,
    DispositivoNaoEncontrado,
}

/// <summary>The serial number of this device.</summary>
public sealed record ObterNumeroSerieDoDispositivo : IMensagem<Result<NumeroSerieDoDispositivo, AvisosDispositivo>>;

public sealed record ObterDispositivo(IdentidadeDispositivo Solicitante, IdentidadeDispositivo IdentidadeDispositivo)
    : IMensagem<Result<Dispositivo, AvisosDispositivo>>;

public sealed record ObterInformacoesDispositivoPorNumeroSerie(IdentidadeCliente IdentidadeCliente, string NumeroSerie, string Senha)
    : IMensagem<Result<InformacoesDispositivo, AvisosDispositivo>>;
