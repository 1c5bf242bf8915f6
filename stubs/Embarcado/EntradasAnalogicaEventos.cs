// Stand-in for the Solribex platform: replaces the analog inputs' events
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Eventos).
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Eventos;

public sealed record StatusEntradaAnalogicaAlterado(IdentidadeComponente IdentidadeComponente, StatusEntradaAnalogica StatusEntradaAnalogica);
