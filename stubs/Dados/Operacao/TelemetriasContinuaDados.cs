// Stand-in for the Solribex platform: replaces the continuous-telemetry data (Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados).
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;

/// <summary>One continuous-telemetry record of a job: the ground each section covered and what the sensors read.</summary>
public sealed record TelemetriaContinuaGeometria(SecaoTelemetriaContinuaGeometria[] Secoes);

public sealed record SecaoTelemetriaContinuaGeometria(GeoPolygon2D Geometria, ColecaoValorSensor ColecaoValorSensor);

public sealed record ColecaoValorSensor(ValorSensor[] ListaSensores);

public sealed record ValorSensor(IdentidadeSensor IdentidadeSensor, float Valor);
