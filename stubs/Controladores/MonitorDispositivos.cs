// Stand-in for the Solribex platform: replaces the monitor of the devices working on the app's job
// (Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao), one instance. Started with the session,
// it lists the session's device working on the session's job; stopped, it lists none.
using System.Collections.ObjectModel;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;

namespace Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;

public sealed class MonitorDispositivos(Bus bus)
{
    public MonitorDispositivosTrabalhandoPorAplicacao MonitorDispositivosTrabalhandoPorAplicacao { get; } = new();

    /// <summary>Lists the devices of the store working on the session's job (the session's device).</summary>
    internal async Task Iniciar(SessaoDoDispositivo sessao)
    {
        Parar();
        var consultaSessao = await bus.Send(new ObterSessaoDoDispositivo(sessao?.Identidade.IdentidadeDispositivo, sessao?.Identidade)).WithSync();
        if (!consultaSessao.TryGetValue(out var sessaoAtual, out _) || sessaoAtual.Comando.IdentidadeTrabalho is not { } identidadeTrabalho)
        {
            return;
        }
        var identidadeDispositivo = sessaoAtual.Identidade.IdentidadeDispositivo;
        var consultaDispositivo = await bus.Send(new ObterDispositivo(IdentidadeDispositivo.Servidor, identidadeDispositivo)).WithSync();
        if (consultaDispositivo.TryGetValue(out var dispositivo, out _))
        {
            MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.Add(new DispositivoTrabalhandoPorAplicacao(
                dispositivo.Identidade,
                new IdentidadeTrabalhoPorAplicacao(identidadeTrabalho, FabricaIdentidadeTipoAplicacao.Veiculo)));
        }
    }

    /// <summary>Stops monitoring: no device is listed.</summary>
    public void Parar() => MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.Clear();
}

public sealed class MonitorDispositivosTrabalhandoPorAplicacao
{
    public ObservableCollection<DispositivoTrabalhandoPorAplicacao> DispositivosTrabalhandoPorAplicacao { get; } = [];
}
