// Stand-in for the Solribex platform: replaces the controllers' application models, one instance each
// (Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador).
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.ComandosControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Modelos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Controlador = Solribex.Maquina.Controladores.ModeloAplicacao.ModeloAplicacaoControlador.Controlador;

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;

public abstract class ModeloAplicacaoControladorVeiculo : INotifyPropertyChanged
{
    protected ModeloAplicacaoControladorVeiculo(Bus bus)
    {
        Bus = bus;
        ComandoFinalizar = new SynchronizedCommand(Finalizar);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public SessaoDoDispositivo SessaoDoDispositivo { get => field; private set => Definir(ref field, value); }

    public Trabalho TrabalhoSelecionado { get => field; private set => Definir(ref field, value); }

    /// <summary>The started controller; null when the model is not started.</summary>
    public Controlador Controlador { get => field; private set => Definir(ref field, value); }

    /// <summary>Ends the controller's work.</summary>
    public ICommand ComandoFinalizar { get; }

    protected Bus Bus { get; }

    /// <summary>Starts the model for <paramref name="sessao"/>: reads the session, its job and the controller's status.</summary>
    internal async Task Iniciar(SessaoDoDispositivo sessao)
    {
        var consultaSessao = await Bus.Send(new ObterSessaoDoDispositivo(sessao?.Identidade.IdentidadeDispositivo, sessao?.Identidade)).WithSync();
        SessaoDoDispositivo = consultaSessao.TryGetValue(out var sessaoAtual, out _) ? sessaoAtual : sessao;

        Trabalho trabalho = null;
        if (SessaoDoDispositivo?.Comando.IdentidadeTrabalho is { } identidadeTrabalho)
        {
            var consultaTrabalho = await Bus.Send(new ObterTrabalho(SessaoDoDispositivo.Identidade.IdentidadeDispositivo, identidadeTrabalho)).WithSync();
            consultaTrabalho.TryGetValue(out trabalho, out _);
        }
        TrabalhoSelecionado = trabalho;

        var consultaStatus = await Bus.Send(new ObterStatusControlador()).WithSync();
        if (!consultaStatus.TryGetValue(out var status, out _))
        {
            Controlador = null;
            return;
        }
        AoCarregarStatus(status);
        Controlador = new Controlador(status);
    }

    /// <summary>Ends the controller's work on the job; the model is no longer started.</summary>
    internal async Task Finalizar()
    {
        if (Controlador is null)
        {
            return;
        }
        await Enviar(new FinalizarControlador(TrabalhoSelecionado?.Identidade)).WithSync();
        Controlador = null;
    }

    /// <summary>Takes what this controller type shows from the status read at the start.</summary>
    protected virtual void AoCarregarStatus(StatusControlador status)
    {
    }

    /// <summary>Sends the controller a command.</summary>
    protected Task<AvisosControlador> Enviar(IMensagem<AvisosControlador> comando) => Bus.Send(comando);

    protected void Definir<T>(ref T campo, T valor, [CallerMemberName] string propriedade = null)
    {
        if (Equals(campo, valor))
        {
            return;
        }
        campo = valor;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propriedade));
    }
}

/// <summary>The controller of the Veículo app without a guide ("Nenhum").</summary>
public sealed class ModeloAplicacaoControladorVeiculoNenhum(Bus bus) : ModeloAplicacaoControladorVeiculo(bus)
{
}

/// <summary>The controller of the Veículo app with an autopilot ("Piloto").</summary>
public sealed class ModeloAplicacaoControladorVeiculoPiloto(Bus bus) : ModeloAplicacaoControladorVeiculo(bus)
{
}
