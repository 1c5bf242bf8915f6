// Stand-in for the Solribex platform: replaces the position sensors' messages
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao;

public enum AvisosSensorPosicao
{
    Sucesso = 0,
    SensorPosicaoNaoEncontrado,
}

/// <param name="Tipo">Only the sensors of this kind; null for all.</param>
public sealed record ObterTodosSensoresPosicao(IdentidadeDispositivo IdentidadeDispositivo, TipoSensorPosicao? Tipo)
    : IMensagem<Result<SensorPosicao[], AvisosSensorPosicao>>;

public sealed record ObterSensorPosicao(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeComponente IdentidadeComponente, bool ObterStatus, bool ObterDiagnostico)
    : IMensagem<Result<SensorPosicao, AvisosSensorPosicao>>;

public sealed record ConfigurarSensorPosicao(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeComponente IdentidadeComponente, ConfiguracaoSensorPosicao Configuracao)
    : IMensagem<AvisosSensorPosicao>;
