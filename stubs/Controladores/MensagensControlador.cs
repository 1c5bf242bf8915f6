// Stand-in for the Solribex platform: replaces the messages between the controllers' application layer and the controller
// (Solribex.Maquina.Controladores.Mensagens.ComandosControlador): the controller's status and the commands the operator gives it.
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Modelos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Mensagens.ComandosControlador;

public enum AvisosControlador
{
    Nenhum = 0,
    StatusNaoEncontrado,
}

/// <summary>Where the controller is, its point A and its indicators.</summary>
public sealed record ObterStatusControlador : IMensagem<Result<StatusControlador, AvisosControlador>>;

public enum Direcao
{
    Esquerda,
    Direita,
    Centro,
    Zero,
    Frente,
    Traz,
    Realinhar,
}

/// <summary>Moves the guide lines of the job (left, right, to the centre, or back to zero).</summary>
public sealed record RealinharLinhas(IdentidadeTrabalho IdentidadeTrabalho, Direcao Direcao) : IMensagem<AvisosControlador>;

/// <summary>Moves the field's border of the job (front, back, left, right, to the centre), or realigns it.</summary>
public sealed record RealinharBordadura(IdentidadeTrabalho IdentidadeTrabalho, Direcao Direcao) : IMensagem<AvisosControlador>;

/// <summary>Starts a headland turn to the left or the right.</summary>
public sealed record Manobrar(IdentidadeTrabalho IdentidadeTrabalho, Direcao Direcao) : IMensagem<AvisosControlador>;

/// <summary>Gives the job an imported border.</summary>
public sealed record ImportarBordadura(IdentidadeTrabalho IdentidadeTrabalho, GeoPolygon2D Bordadura) : IMensagem<AvisosControlador>;

/// <summary>Gives the job imported guide lines.</summary>
public sealed record ImportarLinhas(IdentidadeTrabalho IdentidadeTrabalho, GeoPolyLine2D[] Linhas) : IMensagem<AvisosControlador>;

/// <summary>Ends the controller's work on the job.</summary>
public sealed record FinalizarControlador(IdentidadeTrabalho IdentidadeTrabalho) : IMensagem<AvisosControlador>;
