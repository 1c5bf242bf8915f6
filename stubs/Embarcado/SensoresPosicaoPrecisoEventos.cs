// Stand-in for the Solribex platform: replaces the precise position sensors' events
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Eventos).
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Eventos;

public sealed record ConfiguracaoSensorPosicaoPrecisoAlterada(IdentidadeComponente IdentidadeComponente, ConfiguracaoSensorPosicaoPreciso ConfiguracaoSensorPosicaoPreciso);
