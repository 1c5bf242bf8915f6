// Stand-in for the Solribex platform: replaces the vehicle's device-controlling records and their repository
// (Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando), over the bus.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.ComponentesTeorico;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando;

/// <summary>A vehicle controller type's set-up, with the vehicle's parameters.</summary>
public sealed class DispositivoControlandoVeiculo(IdentidadeDispositivoControlando identidade, PositionUtm2D deslocamento, ConfiguracaoSecao[] secoes, ParametrosDispositivoControlandoVeiculo parametros)
    : DispositivoControlando(identidade, deslocamento, secoes)
{
    public ParametrosDispositivoControlandoVeiculo Parametros { get; } = parametros;
}

public sealed class ParametrosDispositivoControlandoVeiculo
{
    public float? VelocidadeMinima { get; set; }

    public float? VelocidadeMaxima { get; set; }

    public float? DistanciaEntrePontosBarraDeLuz { get; set; }

    public float? DistanciaDeRealinhamento { get; set; }
}

public static class RepositorioDispositivoControlandoVeiculo
{
    public static async Task<Result<DispositivoControlandoVeiculo, AvisosDispositivoControlando>> Obter(Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo, IdentidadeTipoControlador identidadeTipoControlador, CancellationToken cancellationToken = default)
    {
        var consulta = await bus.Send(new ObterDispositivoControlando(solicitante, new IdentidadeDispositivoControlando(identidadeDispositivo, identidadeTipoControlador)), cancellationToken).ConfigureAwait(false);
        if (!consulta.TryGetValue(out var dispositivoControlando, out var avisos))
        {
            return avisos;
        }
        return dispositivoControlando is DispositivoControlandoVeiculo veiculo ? veiculo : AvisosDispositivoControlando.DispositivoControlandoNaoEncontrado;
    }

    /// <summary>The record, made with the given section widths (no offset, no parameters) when there is none.</summary>
    public static async Task<Result<DispositivoControlandoVeiculo, AvisosDispositivoControlando>> ObterOuInicializar(Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo, IdentidadeTipoControlador identidadeTipoControlador, Metre[] larguraSecoes, CancellationToken cancellationToken = default)
    {
        var consulta = await Obter(bus, solicitante, identidadeDispositivo, identidadeTipoControlador, cancellationToken).ConfigureAwait(false);
        if (consulta.TryGetValue(out _, out var avisos) || avisos != AvisosDispositivoControlando.DispositivoControlandoNaoEncontrado)
        {
            return consulta;
        }
        var novo = new DispositivoControlandoVeiculo(
            new IdentidadeDispositivoControlando(identidadeDispositivo, identidadeTipoControlador),
            PositionUtm2D.Zero,
            [.. larguraSecoes.Select(largura => new ConfiguracaoSecao(LocalControlador.Direita, largura))],
            new ParametrosDispositivoControlandoVeiculo());
        var alteracao = await Alterar(bus, solicitante, novo, cancellationToken).ConfigureAwait(false);
        return alteracao == AvisosDispositivoControlando.Nenhum ? novo : alteracao;
    }

    public static Task<AvisosDispositivoControlando> Alterar(Bus bus, IdentidadeDispositivo solicitante, DispositivoControlandoVeiculo dispositivoControlando, CancellationToken cancellationToken = default) =>
        bus.Send(new AlterarDispositivoControlando(solicitante, dispositivoControlando), cancellationToken);
}
