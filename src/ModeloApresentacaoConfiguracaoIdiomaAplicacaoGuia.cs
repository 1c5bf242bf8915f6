/*
 * Lets the user change the application language of a guide vehicle device, then restarts the app.
 * InicializarDadosIdioma loads or creates the device's application record through the repository
 * and shows its stored language through SelecionarIdioma. TaskSalvar asks for confirmation, turns
 * the chosen text into a language enum value and a culture, and saves the record. If the save
 * succeeds, it sets the process-wide default cultures, finishes the presentation and exits the
 * process. Declining the question or a failed save leaves the process running.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Assets;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.MeuAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils;
using Solribex.Presentation.View;

#pragma warning disable GRD002
#pragma warning disable IDE1016

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo
{
    /// <summary>
    /// Presentation model for the language screen; the base class holds the bus, the selection list
    /// and the selected language text.
    /// </summary>
    public class ModeloApresentacaoConfiguracaoIdiomaAplicacaoGuia : ModeloApresentacaoConfiguracaoIdiomaAplicacao
    {
        /// <summary>
        /// Holds the record being edited; the whole instance is replaced when the stored record
        /// loads.
        /// </summary>
        private DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativoAtual;

        /// <summary>
        /// The message dialog is used for both the confirmation question and the save error.
        /// </summary>
        public ModeloApresentacaoConfiguracaoIdiomaAplicacaoGuia(Bus bus, MessageDialog messageDialog,
            ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia
            ) : base(bus, modeloAplicacaoControladorVeiculoGuia)
        {
            // Starts with a new empty record so the property has a value before
            // InicializarDadosIdioma replaces it with the stored one.
            DispositivoAplicativo = new DispositivoAplicativo<ParametrosAplicativoVeiculo>();
            MessageDialog = messageDialog;
        }

        /// <summary>
        /// Raises a property change only when the new value differs under ==, so assigning the same
        /// instance twice does not refresh bindings.
        /// </summary>
        public DispositivoAplicativo<ParametrosAplicativoVeiculo> DispositivoAplicativo { get => dispositivoAplicativoAtual; set
            {
                if (dispositivoAplicativoAtual == value)
                    return;

                dispositivoAplicativoAtual = value;
                OnPropertyChanged();
            }
        }

        public MessageDialog MessageDialog { get; }

        protected override async Task InicializarDadosIdioma()
        {
            // Uses the server identity and the session's device identity, and creates the record
            // if none exists.
            var consultaDispAplicativo = await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(Bus,
                IdentidadeDispositivo.Servidor,
                ModeloAplicacaoControladorVeiculoGuia.SessaoDoDispositivo.Identidade.IdentidadeDispositivo);

            // If the query fails, the empty record from the constructor stays and the selection is
            // left as it was.
            if (consultaDispAplicativo.TryGetValue(out var dispositivoAplicativo, out _))
            {
                DispositivoAplicativo = dispositivoAplicativo;
                SelecionarIdioma();
            }
        }
        protected override async Task TaskSalvar()
        {
            var retorno = await MessageDialog.ShowQuestionAsync(
                LanguageResourcesVeiculo4.ReiniciarAplicativoMudancaIdioma,
                LanguageResourcesVeiculo4.DoYouWishToContinue);

            // No or Cancel saves nothing and restores the selection to the stored language.
            if (retorno is MessageDialogResult.No or MessageDialogResult.Cancel)
            {
                SelecionarIdioma();
                return;
            }

            // Only the default branch keeps this invariant culture.
            var cultura = System.Globalization.CultureInfo.InvariantCulture;

            // The cases accept localized display names and the enum names. For example, "español
            // (Argentina)" stores SpanishArgentina with culture es-AR.
            switch (IdiomaSelecionado)
            {
                case "Portuguese (Brazil)":
                case "Português":
                case "portugués (Brasil)":
                case "Portugues":
                case nameof(EnumIdioma.PortugucesBrasil):
                    DispositivoAplicativo.Parametros.Idioma = EnumIdioma.PortugucesBrasil;
                    cultura = new System.Globalization.CultureInfo("pt-BR");
                    break;

                case "inglês (Estados Unidos)":
                case "inglés (Estados Unidos)":
                case "English (United States)":
                case "Ingles":
                case nameof(EnumIdioma.EnglishUnitedStates):
                    DispositivoAplicativo.Parametros.Idioma = EnumIdioma.EnglishUnitedStates;
                    cultura = new System.Globalization.CultureInfo("en-US");
                    break;
                case "espanhol (Argentina)":
                case "español (Argentina)":
                case "Spanish (Argentina)":
                case "Espanhol":
                case nameof(EnumIdioma.SpanishArgentina):
                    DispositivoAplicativo.Parametros.Idioma = EnumIdioma.SpanishArgentina;
                    cultura = new System.Globalization.CultureInfo("es-AR");
                    break;
                // Any other text, including "Malaio" or "Chines" set by SelecionarIdioma, stores
                // Automatico.
                default:
                    DispositivoAplicativo.Parametros.Idioma = EnumIdioma.Automatico;
                    break;
            }

            var alteracao = await RepositorioDispositivoAplicativoVeiculo.Alterar(Bus,
                ModeloAplicacaoControladorVeiculoGuia.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                DispositivoAplicativo
                );

            // Any result other than EncontrouTodosOsDados counts as a failure: the error is shown
            // and the cultures stay unchanged.
            if (alteracao != AvisosDispositivoAplicativo.EncontrouTodosOsDados)
            {
                await MessageDialog.ShowAsync(LanguageResourcesVeiculo4.ErroGravarInformacoes, null, EventLevel.Error);
                return;
            }

            // These defaults apply to threads that have no culture of their own set.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = cultura;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = cultura;

            await Task.Delay(2500);

            // Completes the presentation with an empty result before the process is terminated.
            await Finish(Void.Value);
            Environment.Exit(0); //Mudanca de idioma necessita reiniciar o aplicativo
        }

        private void CarregarLista()
        {
            ListaIdiomas.Clear();

            ListaIdiomas.AddRange(new List<string>(Enum.GetNames<EnumIdioma>()));
        }

        /// <summary>
        /// Converts the stored enum into the short texts that TaskSalvar's cases recognize. A null
        /// Idioma or an unlisted value such as Automatico leaves IdiomaSelecionado unchanged.
        /// </summary>
        private void SelecionarIdioma()
        {
            if (DispositivoAplicativo.Parametros.Idioma is { } i)
            {
                switch (i)
                {
                    case EnumIdioma.MalayMalaysia:
                        IdiomaSelecionado = "Malaio";
                        break;
                    case EnumIdioma.PortugucesBrasil:
                        IdiomaSelecionado = "Portugues";
                        break;
                    case EnumIdioma.EnglishUnitedStates:
                        IdiomaSelecionado = "Ingles";
                        break;
                    case EnumIdioma.ChineseChina:
                        IdiomaSelecionado = "Chines";
                        break;
                    case EnumIdioma.SpanishArgentina:
                        IdiomaSelecionado = "Espanhol";
                        break;
                }
            }
        }
    }
}
