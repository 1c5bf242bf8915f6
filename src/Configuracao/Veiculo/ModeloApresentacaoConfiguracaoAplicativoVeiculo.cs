/*
 * This screen model lets the user choose the default controller type for the device's vehicle app.
 * When it starts, it looks up the device session and the vehicle-app record and shows the record's
 * default configuration as one of the controller-type names. Saving writes the chosen name's
 * position back through the repository and closes the screen. OnRunStarting fills both fields that
 * TaskSalvar needs. If either lookup fails they stay null, and saving does nothing.
 */
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Assets;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;

/// <summary>
/// Seleção do tipo de controlador do aplicativo (configuração padrão do dispositivo aplicativo).
/// </summary>
public class ModeloApresentacaoConfiguracaoAplicativoVeiculo : PresentationModelBase<Void, Void>
{
    private readonly Bus bus;
    private readonly MessageDialog messageDialog;
    private readonly NavigationController navigationController;
    private SessaoDoDispositivo sessaoDoDispositivo;
    private DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo;

    public ModeloApresentacaoConfiguracaoAplicativoVeiculo(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
    {
        this.bus = bus;
        this.messageDialog = messageDialog;
        this.navigationController = navigationController;
        ComandoSalvar = new SynchronizedCommand(TaskSalvar);
        ComandoVoltar = new SynchronizedCommand(TaskVoltar);
    }

    public ICommand ComandoSalvar { get; }

    public ICommand ComandoVoltar { get; }

    /// <summary>
    /// Tipos de controlador conhecidos pela tela inicial (valor da configuração padrão = posição + 1).
    /// </summary>
    public List<string> TiposControlador { get; } = ["Guia 2D", "Guia 3D"];

    /// <summary>
    /// An equal value (ordinal comparison) is ignored, so setting the same text raises no change
    /// notification.
    /// </summary>
    public string TipoSelecionado { get => field; set { if (string.Equals(field, value, StringComparison.Ordinal)) return; field = value; OnPropertyChanged(nameof(TipoSelecionado)); } }

    protected override async Task OnRunStarting(Void input)
    {
        var consultaSessao = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        if (!consultaSessao.TryGetValue(out sessaoDoDispositivo, out _)) return;

        var consulta = await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(bus, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, sessaoDoDispositivo.Identidade.IdentidadeDispositivo).WithSync();
        // The record is kept only when the warning is Nenhum. Any other outcome leaves no
        // selection, and saving then returns at once.
        if (consulta.TryGetValue(out var dispositivo, out var aviso) && aviso == AvisosDispositivoAplicativo.Nenhum)
        {
            dispositivoAplicativo = dispositivo;
            // The stored value is the list position plus one: 1 shows "Guia 2D" and 2 shows "Guia
            // 3D". Zero or any value past the list gives no selection (null).
            TipoSelecionado = TiposControlador.ElementAtOrDefault(dispositivo.ConfiguracaoPadrao.Valor - 1);
        }
    }

    private async Task TaskSalvar()
    {
        // A null or unknown selection gives -1 and stops the save.
        var indice = TiposControlador.IndexOf(TipoSelecionado);
        if (dispositivoAplicativo is null || indice < 0) return;

        // The position goes back as value + 1, so "Guia 3D" (index 1) is stored as 2.
        dispositivoAplicativo.ConfiguracaoPadrao = new IdentidadeConfiguracaoAplicativo(FabricaIdentidadeAplicativo.Veiculo, (ushort)(indice + 1));
        var alteracao = await RepositorioDispositivoAplicativoVeiculo.Alterar(bus, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, dispositivoAplicativo).WithSync();
        // On any warning the error dialog is shown and the screen stays open. Only a successful
        // write pops it.
        if (alteracao != AvisosDispositivoAplicativo.Nenhum)
        {
            await messageDialog.ShowAsync(LanguageResourcesVeiculo4.ErroGravarInformacoes, null, EventLevel.Error).WithSync();
            return;
        }

        await navigationController.PopAsync(this).WithSync();
    }

    private async Task TaskVoltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }
}
