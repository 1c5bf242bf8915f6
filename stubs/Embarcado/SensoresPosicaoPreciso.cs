// Stand-in for the Solribex platform: replaces the precise position sensors' messages
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso;

public enum AvisosSensorPosicaoPreciso
{
    Sucesso = 0,
    SensorPosicaoPrecisoNaoEncontrado,
}

/// <param name="Tipo">Only the sensors of this kind; null for all.</param>
public sealed record ObterTodosSensoresPosicaoPreciso(IdentidadeDispositivo IdentidadeDispositivo, TipoSensorPosicao? Tipo)
    : IMensagem<Result<SensorPosicaoPreciso[], AvisosSensorPosicaoPreciso>>;

public sealed record ObterSensorPosicaoPreciso(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeComponente IdentidadeComponente, bool ObterStatus, bool ObterDiagnostico)
    : IMensagem<Result<SensorPosicaoPreciso, AvisosSensorPosicaoPreciso>>;

public sealed record ConfigurarSensorPosicaoPreciso(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeComponente IdentidadeComponente, ConfiguracaoSensorPosicaoPreciso Configuracao)
    : IMensagem<AvisosSensorPosicaoPreciso>;
