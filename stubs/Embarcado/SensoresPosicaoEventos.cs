// Stand-in for the Solribex platform: replaces the position sensors' events
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Eventos).
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Eventos;

public sealed record ConfiguracaoSensorPosicaoAlterada(IdentidadeComponente IdentidadeComponente, ConfiguracaoSensorPosicao ConfiguracaoSensorPosicao);
