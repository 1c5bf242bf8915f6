// Stand-in for the Solribex platform: replaces the serial network's events
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.Trcs.Eventos).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.Trcs.Eventos;

/// <summary>Published when the device's electronic network is connected.</summary>
public sealed record RedeEletronicaConectada(IdentidadeDispositivo IdentidadeDispositivo, string Porta, uint Baudrate);
