// Stand-in for the Solribex platform: replaces the job data (Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados).
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;

public sealed record IdentidadeTrabalho(int Valor)
{
    public IdentidadeTrabalho()
        : this(0)
    {
    }
}

/// <summary>A job, with the outline of the field it is done in, when it has one.</summary>
public sealed record Trabalho(IdentidadeTrabalho Identidade, string Nome, GeoPolygon2D? GeometriaContornoCercaParaTrabalho);
