// Stand-in for the Solribex platform: replaces the analog inputs' messages
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica;

public enum AvisosEntradaAnalogica
{
    Sucesso = 0,
    EntradaAnalogicaNaoEncontrada,
}

public sealed record ObterEntradaAnalogica(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeComponente IdentidadeComponente)
    : IMensagem<Result<EntradaAnalogica, AvisosEntradaAnalogica>>;

public sealed class ConfigurarEntradaAnalogica : IMensagem<AvisosEntradaAnalogica>
{
    public ConfigurarEntradaAnalogica(
        IdentidadeDispositivo identidadeDispositivo,
        IdentidadeComponente identidadeEntradaAnalogica,
        ConfiguracaoEntradaAnalogica configuracaoEntradaAnalogica)
    {
        IdentidadeEntradaAnalogica = identidadeEntradaAnalogica;
        ConfiguracaoEntradaAnalogica = configuracaoEntradaAnalogica;
    }

    public IdentidadeComponente IdentidadeEntradaAnalogica { get; }

    public ConfiguracaoEntradaAnalogica ConfiguracaoEntradaAnalogica { get; }
}
