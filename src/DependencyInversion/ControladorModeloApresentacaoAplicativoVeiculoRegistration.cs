/*
 * Gives the dependency container the vehicle application's presentation models and helpers by
 * passing a lazily produced sequence of registrations to ImmutableContainerBuilder. The
 * constructor hands GetRegistrations straight to the base, and that iterator yields one
 * CreateTransient registration for each listed type. Among them are
 * ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo and ModeloApresentacaoRelatorioVeiculo, the
 * models named in the factory types of the installation selection screen.
 */
using System.Collections.Generic;
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTomadaDecisao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.UseCases;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.InicializacaoDados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloNenhum;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloPilotoGuia;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.DependencyInversion
{
    public sealed class ControladorModeloApresentacaoAplicativoVeiculoRegistration : ImmutableContainerBuilder
    {
        /// <summary>
        /// Holds no state of its own, and all registration data comes from the static iterator. To
        /// register another model, add one more yield line there.
        /// </summary>
        public ControladorModeloApresentacaoAplicativoVeiculoRegistration()
            : base(GetRegistrations())
        {
        }

        /// <summary>
        /// As an iterator, this method creates nothing until the base enumerates the sequence. It
        /// then yields the registrations in the order they are written.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetRegistrations()
        {
            // The first three registrations form one group of configuration models (Nenhum, Guia
            // and Piloto), and a blank line sets them apart from the rest.
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoNenhum>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoGuia>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoPiloto>();

            yield return CreateTransient<ModeloApresentacaoVeiculoGuia2D>();
            yield return CreateTransient<ModeloApresentacaoNavegacaoGuia2D>();
            yield return CreateTransient<ModeloApresentacaoVeiculoGuia3D>();
            yield return CreateTransient<ModeloApresentacaoNavegacaoGuia3D>();
            yield return CreateTransient<ModeloApresentacaoOpcoesControladorVeiculo>();
            // ComunicacaoSensorAnalogico is registered with the presentation models through the
            // same transient call.
            yield return CreateTransient<ComunicacaoSensorAnalogico>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoGuia>();
            yield return CreateTransient<ModeloApresentacaoVeiculoNenhum>();
            yield return CreateTransient<ModeloApresentacaoVeiculoPiloto>();
            yield return CreateTransient<ModeloApresentacaoTelaInicialVeiculo>();
            yield return CreateTransient<ModeloApresentacaoDadosNavegacaoGuia>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoVeiculo>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoSecaoVeiculo>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoDadosMapaTrabalho>();
            yield return CreateTransient<ModeloApresentacaoRelatorioVeiculo>();
            yield return CreateTransient<ModeloApresentacaoMapa>();
            yield return CreateTransient<ModeloApresentacaoListaDeAlarmesVeiculoGuia>();
            yield return CreateTransient<ModeloApresentacaoSelecaoRelatorios>();
            yield return CreateTransient<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo>();
            yield return CreateTransient<ModeloApresentacaoBarraDireitaGuia2D>();
            yield return CreateTransient<ModeloApresentacaoBarraDireitaGuia3D>();
            yield return CreateTransient<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculoGps>();
            // The last entry ends the sequence. The base receives exactly the types yielded above
            // and nothing else from this builder.
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps>();
        }
    }
}
