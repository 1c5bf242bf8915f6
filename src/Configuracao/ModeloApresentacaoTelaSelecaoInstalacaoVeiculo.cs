/*
 * Drives a vehicle installation selection screen that receives an array of controller-type
 * identities and offers three navigation actions. OnRunStarting stores the array, and the
 * configuration button later passes it unchanged to the configuration selection screen it pushes.
 * The report button first pushes the job-management screen, seeding it with the last job identity
 * that screen returned, and pushes the vehicle report screen only when a non-null job comes back.
 * The back command pops this model from the NavigationController it was given, and every
 * navigation call is awaited through WithSync.
 */
using System;
using System.Windows.Input;
using Solribex.Presentation.Resources;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using System.Threading.Tasks;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao
{
    public class ModeloApresentacaoTelaSelecaoInstalacaoVeiculo : PresentationModelBase<IdentidadeTipoControlador[], Void>
    {
        private readonly NavigationController navigationController;
        private readonly Factory<PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo, IdentidadeTipoControlador[], Void>> fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo;
        private readonly Factory<PresenterBase<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>> fabricaApresentacaoGerenciamentoTrabalho;
        private readonly Factory<PresenterBase<ModeloApresentacaoRelatorioVeiculo, IdentidadeTrabalho, Void>> fabricaApresentacaoRelatorioVeiculo;
        /// <summary>
        /// Holds the array passed to OnRunStarting, and the configuration command passes this same
        /// array reference to the next screen.
        /// </summary>
        private IdentidadeTipoControlador[] identidadesTiposControlador;
        /// <summary>
        /// Keeps the job returned by the management screen across clicks. It is null until the
        /// first return, and it is reset to null whenever a later visit returns null.
        /// </summary>
        private IdentidadeTrabalho idTrabalho;


        public ModeloApresentacaoTelaSelecaoInstalacaoVeiculo(NavigationController navigationController, Factory<PresenterBase<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>> fabricaApresentacaoGerenciamentoTrabalho, Factory<PresenterBase<ModeloApresentacaoRelatorioVeiculo, IdentidadeTrabalho, Void>> fabricaApresentacaoRelatorioVeiculo, Factory<PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo, IdentidadeTipoControlador[], Void>> fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo)
        {
            this.navigationController = navigationController;
            this.fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo = fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo;
            this.fabricaApresentacaoGerenciamentoTrabalho = fabricaApresentacaoGerenciamentoTrabalho;
            this.fabricaApresentacaoRelatorioVeiculo = fabricaApresentacaoRelatorioVeiculo;

            // Each command is built once here around a private handler below. The property setters
            // only matter if a caller later replaces a command.
            ComandoVoltar = new SynchronizedCommand(Voltar);
            BtnConfigVeiculo = new SynchronizedCommand(FuncaoBtnConfigVeiculo);
            BtnRelatorio = new SynchronizedCommand(FuncaoBtnRelatorio);

            // Starts as an empty array, so pushing the configuration screen before OnRunStarting
            // has run passes an empty array rather than null.
            identidadesTiposControlador = [];
        }
        private ICommand comandoVoltar;
        public ICommand ComandoVoltar
        {
            get => comandoVoltar;
            set
            {
                // Assigning the command that is already held skips both the assignment and the
                // PropertyChanged notification. The other two command setters keep the same rule.
                if (Equals(comandoVoltar, value))
                    return;
                 
                comandoVoltar = value;
                OnPropertyChanged(nameof(ComandoVoltar));
            }
        }

        private ICommand btnConfigVeiculo;
        public ICommand BtnConfigVeiculo
        {
            get => btnConfigVeiculo;
            set
            {
                if (Equals(btnConfigVeiculo, value))
                    return;

                btnConfigVeiculo = value;
                OnPropertyChanged(nameof(BtnConfigVeiculo));
            }
        }

        private ICommand btnRelatorio;
        public ICommand BtnRelatorio
        {
            get => btnRelatorio;
            set
            {
                if (Equals(btnRelatorio, value))
                    return;

                btnRelatorio = value;
                OnPropertyChanged(nameof(BtnRelatorio));
            }
        }

        /// <summary>
        /// Only stores the input and returns an already completed task, so no screen data is loaded
        /// at this point.
        /// </summary>
        protected override Task OnRunStarting(IdentidadeTipoControlador[] input)
        {
            identidadesTiposControlador = input;
            return Task.CompletedTask;
        }



        private async Task Voltar()
        {
            // Pops this model off the navigation stack, using the same controller-identity array
            // type that this screen takes as input.
            await navigationController.PopAsync<IdentidadeTipoControlador[]>(this).WithSync();
        }

        private async Task FuncaoBtnConfigVeiculo()
        {
            // A new configuration-selection presenter is created on every click and is given the
            // stored array.
            await (navigationController.PushAsync<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo, IdentidadeTipoControlador[]>(fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo.Create(), identidadesTiposControlador)).WithSync();
        }

        private async Task FuncaoBtnRelatorio()
        {
            // The management screen receives the previous idTrabalho, which is null on the first
            // click, and its result overwrites the field. For example, if job A is returned once
            // and a later visit returns null, idTrabalho ends up null.
            idTrabalho = await (navigationController.PushAsync<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>(fabricaApresentacaoGerenciamentoTrabalho.Create(),idTrabalho)).WithSync();
            // The report screen opens only when a job came back. A null result ends the command
            // with no further navigation.
            if (idTrabalho != null)
            {
                await (navigationController.PushAsync<ModeloApresentacaoRelatorioVeiculo, IdentidadeTrabalho>(fabricaApresentacaoRelatorioVeiculo.Create(), idTrabalho)).WithSync();
            }
        }

    }

}
