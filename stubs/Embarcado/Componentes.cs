// Stand-in for the Solribex platform: replaces the embedded devices' component queries and the electronic
// network connection (Solribex.Maquina.Embarcado.Componentes.Mensagens).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens;

public enum AvisosComponente
{
    NenhumComponenteConectado = 1,
}

public sealed record ObterTodosComponentesConectados(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeTipoComponente Tipo)
    : IMensagem<Result<Componente[], AvisosComponente>>;

public sealed record ConectarRedeEletronica(IdentidadeDispositivo IdentidadeDispositivo, RedeDispositivo Rede, string Porta, uint Baudrate, bool Conectar)
    : IMensagem<AvisosSessaoDoDispositivo>;
