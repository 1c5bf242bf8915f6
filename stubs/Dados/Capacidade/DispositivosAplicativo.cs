// Stand-in for the Solribex platform: replaces the device-application messages
// (Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo): an application's record on a device.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;

public enum AvisosDispositivoAplicativo
{
    Nenhum = 0,
    EncontrouTodosOsDados = 0,
    DispositivoNaoEncontrado,
}

public sealed record IdentidadeDispositivoAplicativo(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeAplicativo IdentidadeAplicativo);

/// <summary>The application's record on the device, made with default values when there is none.</summary>
public sealed record ObterOuInicializarDispositivoAplicativo<TParametros>(IdentidadeDispositivo Solicitante, IdentidadeDispositivoAplicativo Identidade)
    : IMensagem<Result<DispositivoAplicativo<TParametros>, AvisosDispositivoAplicativo>>
    where TParametros : new();

public sealed record AlterarDispositivoAplicativo<TParametros>(IdentidadeDispositivo Solicitante, DispositivoAplicativo<TParametros> DispositivoAplicativo)
    : IMensagem<AvisosDispositivoAplicativo>
    where TParametros : new();
