// Stand-in for the Solribex platform: machine-database namespaces our code imports but takes nothing from.
// A using-directive needs its namespace to exist, so each holds one internal marker type (no API).
namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloCapacidade.Configuracao.GuiaParalelo.AsAplicada.Dados
{
    internal static class Marcador
    {
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloCapacidade.Dispositivos.Dados
{
    internal static class Marcador
    {
    }
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloControlador.Agricola.Dados
{
    internal static class Marcador
    {
    }
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes
{
    internal static class Marcador
    {
    }
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao
{
    internal static class Marcador
    {
    }
}

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ModuloVeiculo.Localidades
{
    internal static class Marcador
    {
    }
}
