using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

public class TelaInicialTestes
{
    [Fact]
    public async Task Inicio_MostraOperadorVeiculoTrabalhoETipo()
    {
        var ambiente = new Ambiente();

        _ = ambiente.Resolver<AplicativoVeiculoStartup>().Iniciar(CancellationToken.None);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoTelaInicialVeiculo { NomeDoTrabalho: not null });

        var inicio = ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>();
        Assert.Equal(("Carlos", "Trator", "Soja", "Guia 2D", "SRX-1"), (inicio.NomeOperador, inicio.NomeVeiculo, inicio.NomeDoTrabalho, inicio.NomeDoAplicativo, inicio.NumeroSerieDispositivo));
    }
}
