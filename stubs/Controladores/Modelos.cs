// Stand-in for the Solribex platform: replaces the controller's status model (Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Modelos).
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Modelos;

/// <summary>The controller's position, its point A (origin of the guide lines) and its indicators.</summary>
public sealed record StatusControlador(Position2D Posicao, Position2D PontoA, ValorIndicador[] Indicadores);
