// Stand-in for the Solribex platform: replaces the monitor of the devices working on the app's job
// (Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao), one instance.
using System.Collections.ObjectModel;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;

namespace Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;

public sealed class MonitorDispositivos(Bus bus)
{
    public MonitorDispositivosTrabalhandoPorAplicacao MonitorDispositivosTrabalhandoPorAplicacao { get; } = new();

    /// <summary>Lists the session's device when the session (as the store holds it) has a job.</summary>
    internal async Task Iniciar(SessaoDoDispositivo sessao)
    {
        Parar();
        var consultaSessao = await bus.Send(new ObterSessaoDoDispositivo(sessao?.Identidade.IdentidadeDispositivo, sessao?.Identidade)).WithSync();
        if (consultaSessao.TryGetValue(out var sessaoAtual, out _) && sessaoAtual.Comando.IdentidadeTrabalho is not null)
        {
            MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.Add(new DispositivoTrabalhandoPorAplicacao());
        }
    }

    /// <summary>Stops monitoring: no device is listed.</summary>
    public void Parar() => MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.Clear();
}

public sealed class MonitorDispositivosTrabalhandoPorAplicacao
{
    public ObservableCollection<DispositivoTrabalhandoPorAplicacao> DispositivosTrabalhandoPorAplicacao { get; } = [];
}
