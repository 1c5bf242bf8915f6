// Stand-in for the Solribex platform: replaces the machine's database, embedded devices and controllers behind the bus: one
// backend answers every message from an in-memory store (Armazem) loaded from the JSON data file, written back on each change.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Solribex.Framework.Aplicacao.Messaging;

namespace Solribex.Plataforma;

/// <summary>The JSON data file's root; each part of the backend adds its sections.</summary>
public sealed partial class Armazem
{
}

public sealed partial class Backend
{
    public static readonly JsonSerializerOptions Opcoes = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        WriteIndented = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        DefaultIgnoreCondition = JsonIgnoreCondition.Never,
    };

    private readonly string caminho;

    public Backend(Bus bus, Armazem dados, string caminho = null)
    {
        Bus = bus;
        Dados = dados;
        this.caminho = caminho;
        RegistrarDados();
        RegistrarEmbarcado();
        RegistrarMapa();
        RegistrarControladores();
    }

    public Bus Bus { get; }

    public Armazem Dados { get; }

    public static Backend Carregar(Bus bus, string caminho) =>
        new(bus, JsonSerializer.Deserialize<Armazem>(File.ReadAllText(caminho), Opcoes), caminho);

    /// <summary>Writes the store back into the data file (when it came from one).</summary>
    public void Gravar()
    {
        if (caminho is not null)
        {
            lock (Dados)
            {
                File.WriteAllText(caminho, JsonSerializer.Serialize(Dados, Opcoes));
            }
        }
    }

    private void Registrar<TMensagem, TResposta>(Func<TMensagem, TResposta> handler)
        where TMensagem : IMensagem<TResposta> =>
        Bus.RegisterHandler<TMensagem, TResposta>((mensagem, _) => Task.FromResult(handler(mensagem)));

    partial void RegistrarDados();

    partial void RegistrarEmbarcado();

    partial void RegistrarMapa();

    partial void RegistrarControladores();
}
