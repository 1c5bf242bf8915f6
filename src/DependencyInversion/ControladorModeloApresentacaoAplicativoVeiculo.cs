/*
 * Builds the dependency container for the vehicle application. The constructor hands the base
 * class four builders: three registration sets and one built from the local registration list. The
 * local list registers the vehicle screens' presentation models, the startup object and supporting
 * components as transient, so each resolve creates a new instance. The device information service
 * is registered as a singleton, so its cached fetch is shared.
 */
using System.Collections.Generic;
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.DependencyInjection;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.DependencyInversion;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.GPS;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.MeuAplicativo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.InicializacaoDados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloNenhum;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloPilotoGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.TelaMenus;


namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.DependencyInversion
{
    /// <summary>
    /// Sealed so the set of builders stays fixed at this class.
    /// </summary>
    public sealed class ControladorModeloApresentacaoAplicativoVeiculo : ImmutableContainerBuilder
    {
        public ControladorModeloApresentacaoAplicativoVeiculo()
            : base(GetBuilders())
        {
        }

        /// <summary>
        /// Yields the builders in a fixed order: the shared application and presentation
        /// registrations, the vehicle controller registration, then this module's own list.
        /// </summary>
        static IEnumerable<ContainerBuilder> GetBuilders()
        {
            yield return new ModeloApresentacaoAplicativosContainerRegistration();
            yield return new ModeloApresentacaoContainerRegistration();
            yield return new ControladorModeloApresentacaoAplicativoVeiculoRegistration();
            // Wraps the local registrations in their own immutable builder so they can be combined
            // with the other builders.
            yield return new ImmutableContainerBuilder(GetRegistrations());
        }

        /// <summary>
        /// Each CreateTransient entry gives a new instance on every resolve, so these models keep
        /// no state between screens.
        /// </summary>
        static IEnumerable<ContainerRegistration> GetRegistrations()
        {
            // Configuration models for the Nenhum, Guia and Piloto vehicle modes, plus the guide's
            // language setting.
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoNenhum>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoGuia>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoPiloto>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoIdiomaAplicacaoGuia>();

            // The 2D and 3D vehicle and navigation views of the guide.
            yield return CreateTransient<ModeloApresentacaoVeiculoGuia2D>();
            yield return CreateTransient<ModeloApresentacaoNavegacaoGuia2D>();
            yield return CreateTransient<ModeloApresentacaoVeiculoGuia3D>();
            yield return CreateTransient<ModeloApresentacaoNavegacaoGuiaMapa3D>();

            yield return CreateTransient<ModeloApresentacaoOpcoesControladorVeiculo>();

            // Sensor components are transient like the screen models, so each consumer gets its
            // own object.
            yield return CreateTransient<ComunicacaoSensorAnalogico>();
            yield return CreateTransient<SelecaoTipoSensorPosicao>();

            yield return CreateTransient<ModeloApresentacaoConfiguracaoGuia>();
            yield return CreateTransient<ModeloApresentacaoVeiculoNenhum>();
            yield return CreateTransient<ModeloApresentacaoVeiculoPiloto>();
            // The home screen model, resolved anew each time it is requested.
            yield return CreateTransient<ModeloApresentacaoTelaInicialVeiculo>();

            yield return CreateTransient<ModeloApresentacaoDadosNavegacaoGuia>();
            // The startup object is transient, so each resolve builds a separate startup instance.
            yield return CreateTransient<AplicativoVeiculoStartup>();
            // This is the only singleton here. Every consumer shares one cached device information
            // fetch, which runs again only after a fault.
            yield return CreateSingleton<ServicoInformacaoDispositivo>();

            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoVeiculo>();
            // The GPS information configuration model is transient, so each resolve builds a new
            // model holding its own controller reference.
            yield return CreateTransient<ModeloApresentacaoConfiguracaoInformacoesGpsVeiculo>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo>();

            // Application and system information screens.
            yield return CreateTransient<ModeloApresentacaoConfiguracaoInformacaoAplicacao>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoInformacaoSistema>();

            // Models for work map data, reports, indicators and the guide alarm list.
            yield return CreateTransient<ModeloApresentacaoConfiguracaoDadosMapaTrabalho>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoRelatorio>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoIndicadores>();
            yield return CreateTransient<ModeloApresentacaoListaDeAlarmesVeiculoGuia>();

            // Selection screens for vehicle installation, vehicle configuration and GPS
            // configuration.
            yield return CreateTransient<ModeloApresentacaoTelaSelecaoInstalacaoVeiculo>();
            yield return CreateTransient<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo>();
            yield return CreateTransient<ModeloApresentacaoTelaSelecaoConfiguracaoGps>();

            // Loading, test, older GPS configuration and application configuration models close
            // the list. As with the others, each resolve creates a new one.
            yield return CreateTransient<ModeloApresentacaoVeiculoLoadingScreen>();
            yield return CreateTransient<ModeloApresentacaoVeiculoTest>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoGpsOldVeiculo>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoAplicativoVeiculo>();
       }
    }
}
