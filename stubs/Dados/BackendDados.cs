// Stand-in for the Solribex platform: replaces the machine database's handlers: each query is answered from the store; each
// command changes the store and writes the data file back.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Dominio.Mensagens.ModuloOperacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.ComponentesTeorico;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Plataforma;

public sealed partial class Backend
{
    partial void RegistrarDados()
    {
        RegistrarNoArmazem<ObterNumeroSerieDoDispositivo, Result<NumeroSerieDoDispositivo, AvisosDispositivo>>(Responder);
        RegistrarNoArmazem<ObterDispositivo, Result<Dispositivo, AvisosDispositivo>>(Responder);
        RegistrarNoArmazem<ObterInformacoesDispositivoPorNumeroSerie, Result<InformacoesDispositivo, AvisosDispositivo>>(Responder);
        RegistrarNoArmazem<ObterCliente, Result<Cliente, AvisosCliente>>(Responder);
        RegistrarNoArmazem<ObterSessaoDoDispositivo, Result<SessaoDoDispositivo, AvisosSessaoDoDispositivo>>(Responder);
        RegistrarNoArmazem<AlterarComandoSessaoDoDispositivo, AvisosSessaoDoDispositivo>(Responder);
        RegistrarNoArmazem<ObterOperador, Result<Operador, AvisosOperador>>(Responder);
        RegistrarNoArmazem<ObterVeiculo, Result<Veiculo, AvisosVeiculo>>(Responder);
        RegistrarNoArmazem<ObterTrabalho, Result<Trabalho, AvisosTrabalho>>(Responder);
        RegistrarNoArmazem<ObterTodosTrabalhos, Result<Trabalho[], AvisosTrabalho>>(Responder);
        RegistrarNoArmazem<ObterOuInicializarDispositivoAplicativo<ParametrosAplicativoVeiculo>, Result<DispositivoAplicativo<ParametrosAplicativoVeiculo>, AvisosDispositivoAplicativo>>(
            m => ObterAplicativo(m.Identidade, aplicativo => new ParametrosAplicativoVeiculo
            {
                Porta = aplicativo.Porta,
                Baudrate = aplicativo.Baudrate,
                TipoAntena = aplicativo.TipoAntena,
                Idioma = Enum.TryParse<EnumIdioma>(aplicativo.Idioma, true, out var idioma) ? idioma : null,
            }));
        RegistrarNoArmazem<ObterOuInicializarDispositivoAplicativo<ParametrosAplicativoSolribex>, Result<DispositivoAplicativo<ParametrosAplicativoSolribex>, AvisosDispositivoAplicativo>>(
            m => ObterAplicativo(m.Identidade, aplicativo => new ParametrosAplicativoSolribex
            {
                Porta = aplicativo.Porta,
                Baudrate = aplicativo.Baudrate,
                TipoAntena = aplicativo.TipoAntena,
            }));
        RegistrarNoArmazem<AlterarDispositivoAplicativo<ParametrosAplicativoVeiculo>, AvisosDispositivoAplicativo>(Responder);
        RegistrarNoArmazem<ObterDispositivoControlando, Result<DispositivoControlando, AvisosDispositivoControlando>>(Responder);
        RegistrarNoArmazem<AlterarDispositivoControlando, AvisosDispositivoControlando>(Responder);
        RegistrarNoArmazem<ObterOuInicializarDispositivoAplicando, Result<DispositivoAplicando, AvisosDispositivoAplicando>>(Responder);
        RegistrarNoArmazem<ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao, Result<PaginaResultado<SessaoDeTrabalho>, AvisosSessaoDeTrabalho>>(Responder);
        RegistrarNoArmazem<ObterTodasApontamentosAlarmePorTrabalhoPorAplicacao, Result<PaginaResultado<ApontamentoAlarme>, AvisosApontamentoAlarme>>(Responder);
        RegistrarNoArmazem<ObterTodasApontamentosAlarmeResumidoPorTrabalhoPorAplicacao, Result<PaginaResultado<ApontamentoAlarmeResumido>, AvisosApontamentoAlarmeResumido>>(Responder);
        RegistrarNoArmazem<ObterTodasTelemetriasContinuaGeometriaPorTrabalhoPorAplicacao, Result<PaginaResultado<TelemetriaContinuaGeometria>, AvisosTelemetriaContinua>>(Responder);
    }

    /// <summary>Registers a handler that runs with the store locked.</summary>
    private void RegistrarNoArmazem<TMensagem, TResposta>(Func<TMensagem, TResposta> handler)
        where TMensagem : IMensagem<TResposta> =>
        Registrar<TMensagem, TResposta>(mensagem =>
        {
            lock (Dados)
            {
                return handler(mensagem);
            }
        });

    // Device and clients

    private Result<NumeroSerieDoDispositivo, AvisosDispositivo> Responder(ObterNumeroSerieDoDispositivo mensagem)
    {
        if (Dados.Dispositivo is not { } dispositivo)
        {
            return AvisosDispositivo.DispositivoNaoEncontrado;
        }
        return new NumeroSerieDoDispositivo(dispositivo.NumeroSerie, dispositivo.Cliente is int cliente ? new IdentidadeCliente(cliente) : null);
    }

    private Result<Dispositivo, AvisosDispositivo> Responder(ObterDispositivo mensagem)
    {
        if (!EhEsteDispositivo(mensagem.IdentidadeDispositivo))
        {
            return AvisosDispositivo.DispositivoNaoEncontrado;
        }
        var linguagem = Enum.TryParse<TipoLinguagem.Tipo>(Dados.Dispositivo.Linguagem, true, out var tipo) ? tipo : default;
        return new Dispositivo(new TipoLinguagem(linguagem));
    }

    private Result<InformacoesDispositivo, AvisosDispositivo> Responder(ObterInformacoesDispositivoPorNumeroSerie mensagem)
    {
        var dispositivo = Dados.Dispositivo;
        if (dispositivo is null || dispositivo.NumeroSerie != mensagem.NumeroSerie ||
            (dispositivo.Cliente is int cliente && cliente != mensagem.IdentidadeCliente?.Valor))
        {
            return AvisosDispositivo.DispositivoNaoEncontrado;
        }
        return new InformacoesDispositivo { Identidade = new IdentidadeDispositivo(dispositivo.Id) };
    }

    private Result<Cliente, AvisosCliente> Responder(ObterCliente mensagem)
    {
        if (Dados.Clientes.Find(c => c.Id == mensagem.IdentidadeCliente?.Valor) is not { } cliente)
        {
            return AvisosCliente.ClienteNaoEncontrado;
        }
        var tipoEmpresa = Enum.TryParse<TipoEmpresa>(cliente.TipoEmpresa, true, out var tipo) ? tipo : default;
        return new Cliente(tipoEmpresa);
    }

    // Session, operators, vehicles, jobs

    private Result<SessaoDoDispositivo, AvisosSessaoDoDispositivo> Responder(ObterSessaoDoDispositivo mensagem)
    {
        if (SessaoAberta() is not { } identidade ||
            (mensagem.IdentidadeSessaoDoDispositivo is not null && mensagem.IdentidadeSessaoDoDispositivo != identidade))
        {
            return AvisosSessaoDoDispositivo.SessaoNaoEncontrada;
        }
        var sessao = Dados.Sessao;
        return new SessaoDoDispositivo(identidade, new ComandoSessaoDoDispositivo
        {
            IdentidadeOperador = sessao.Operador is int operador ? new IdentidadeOperador(operador) : null,
            IdentidadeVeiculo = sessao.Veiculo is int veiculo ? new IdentidadeVeiculo(veiculo) : null,
            IdentidadeTrabalho = sessao.Trabalho is int trabalho ? new IdentidadeTrabalho(trabalho) : null,
        });
    }

    private AvisosSessaoDoDispositivo Responder(AlterarComandoSessaoDoDispositivo mensagem)
    {
        if (SessaoAberta() is not { } identidade || mensagem.IdentidadeSessaoDoDispositivo != identidade)
        {
            return AvisosSessaoDoDispositivo.SessaoNaoEncontrada;
        }
        Dados.Sessao.Operador = mensagem.Comando.IdentidadeOperador?.Valor;
        Dados.Sessao.Veiculo = mensagem.Comando.IdentidadeVeiculo?.Valor;
        Dados.Sessao.Trabalho = mensagem.Comando.IdentidadeTrabalho?.Valor;
        Gravar();
        return AvisosSessaoDoDispositivo.Nenhum;
    }

    private Result<Operador, AvisosOperador> Responder(ObterOperador mensagem) =>
        Dados.Operadores.Find(o => o.Id == mensagem.IdentidadeOperador?.Valor) is { } operador
            ? new Operador(operador.Nome)
            : AvisosOperador.OperadorNaoEncontrado;

    private Result<Veiculo, AvisosVeiculo> Responder(ObterVeiculo mensagem) =>
        Dados.Veiculos.Find(v => v.Id == mensagem.IdentidadeVeiculo?.Valor) is { } veiculo
            ? new Veiculo(veiculo.Nome)
            : AvisosVeiculo.VeiculoNaoEncontrado;

    private Result<Trabalho, AvisosTrabalho> Responder(ObterTrabalho mensagem) =>
        Dados.Trabalhos.Find(t => t.Id == mensagem.IdentidadeTrabalho?.Valor) is { } trabalho
            ? ParaTrabalho(trabalho)
            : AvisosTrabalho.TrabalhoNaoEncontrado;

    private Result<Trabalho[], AvisosTrabalho> Responder(ObterTodosTrabalhos mensagem) => Dados.Trabalhos.Select(ParaTrabalho).ToArray();

    private static Trabalho ParaTrabalho(TrabalhoJson trabalho)
    {
        GeoPolygon2D? contorno = trabalho.Contorno is { Length: > 0 } pontos ? new GeoPolygon2D(Posicoes(pontos)) : null;
        return new Trabalho(new IdentidadeTrabalho(trabalho.Id), trabalho.Nome, contorno);
    }

    // The app record

    private Result<DispositivoAplicativo<TParametros>, AvisosDispositivoAplicativo> ObterAplicativo<TParametros>(
        IdentidadeDispositivoAplicativo identidade, Func<AplicativoJson, TParametros> parametros)
        where TParametros : new()
    {
        if (!EhEsteDispositivo(identidade.IdentidadeDispositivo))
        {
            return AvisosDispositivoAplicativo.DispositivoNaoEncontrado;
        }
        if (Dados.Aplicativo is null)
        {
            Dados.Aplicativo = new AplicativoJson();
            Gravar();
        }
        return new DispositivoAplicativo<TParametros>
        {
            Identidade = identidade,
            ConfiguracaoPadrao = new IdentidadeConfiguracaoAplicativo(identidade.IdentidadeAplicativo, Dados.Aplicativo.ConfiguracaoPadrao),
            Parametros = parametros(Dados.Aplicativo),
        };
    }

    private AvisosDispositivoAplicativo Responder(AlterarDispositivoAplicativo<ParametrosAplicativoVeiculo> mensagem)
    {
        var dispositivoAplicativo = mensagem.DispositivoAplicativo;
        if (!EhEsteDispositivo(dispositivoAplicativo.Identidade.IdentidadeDispositivo))
        {
            return AvisosDispositivoAplicativo.DispositivoNaoEncontrado;
        }
        var parametros = dispositivoAplicativo.Parametros;
        Dados.Aplicativo = new AplicativoJson
        {
            ConfiguracaoPadrao = dispositivoAplicativo.ConfiguracaoPadrao?.Valor ?? 0,
            Porta = parametros.Porta,
            Baudrate = parametros.Baudrate,
            TipoAntena = parametros.TipoAntena,
            Idioma = parametros.Idioma?.ToString(),
        };
        Gravar();
        return AvisosDispositivoAplicativo.Nenhum;
    }

    // Controlling and applying records

    private Result<DispositivoControlando, AvisosDispositivoControlando> Responder(ObterDispositivoControlando mensagem)
    {
        if (RegistroControlando(mensagem.Identidade) is not { } registro)
        {
            return AvisosDispositivoControlando.DispositivoControlandoNaoEncontrado;
        }
        return new DispositivoControlandoVeiculo(
            mensagem.Identidade,
            new PositionUtm2D(new Metre(registro.Deslocamento.ElementAtOrDefault(0)), new Metre(registro.Deslocamento.ElementAtOrDefault(1))),
            [.. registro.Secoes.Select(largura => new ConfiguracaoSecao(LocalControlador.Direita, new Metre(largura)))],
            new ParametrosDispositivoControlandoVeiculo
            {
                VelocidadeMinima = registro.VelocidadeMinima,
                VelocidadeMaxima = registro.VelocidadeMaxima,
                DistanciaEntrePontosBarraDeLuz = registro.DistanciaEntrePontosBarraDeLuz,
                DistanciaDeRealinhamento = registro.DistanciaDeRealinhamento,
            });
    }

    private AvisosDispositivoControlando Responder(AlterarDispositivoControlando mensagem)
    {
        var dispositivoControlando = mensagem.DispositivoControlando;
        var identidade = dispositivoControlando.Identidade;
        if (!EhEsteDispositivo(identidade.IdentidadeDispositivo) || identidade.IdentidadeTipoControlador?.IdentidadeTipoAplicacao != IdentidadeTipoAplicacao.Veiculo)
        {
            return AvisosDispositivoControlando.DispositivoControlandoNaoEncontrado;
        }
        if (RegistroControlando(identidade) is not { } registro)
        {
            registro = new DispositivoControlandoJson { Tipo = identidade.IdentidadeTipoControlador.Valor };
            Dados.DispositivosControlando.Add(registro);
        }
        registro.Deslocamento = [dispositivoControlando.Deslocamento.X.Value, dispositivoControlando.Deslocamento.Y.Value];
        registro.Secoes = [.. dispositivoControlando.Secoes.Select(secao => secao.Largura.Value)];
        if (dispositivoControlando is DispositivoControlandoVeiculo { Parametros: { } parametros })
        {
            registro.VelocidadeMinima = parametros.VelocidadeMinima;
            registro.VelocidadeMaxima = parametros.VelocidadeMaxima;
            registro.DistanciaEntrePontosBarraDeLuz = parametros.DistanciaEntrePontosBarraDeLuz;
            registro.DistanciaDeRealinhamento = parametros.DistanciaDeRealinhamento;
        }
        Gravar();
        return AvisosDispositivoControlando.Nenhum;
    }

    private Result<DispositivoAplicando, AvisosDispositivoAplicando> Responder(ObterOuInicializarDispositivoAplicando mensagem) =>
        EhEsteDispositivo(mensagem.Identidade.IdentidadeDispositivo)
            ? new DispositivoAplicando()
            : AvisosDispositivoAplicando.DispositivoNaoEncontrado;

    // What the device recorded on a job: work sessions, alarms, continuous telemetry

    private Result<PaginaResultado<SessaoDeTrabalho>, AvisosSessaoDeTrabalho> Responder(ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao mensagem)
    {
        var identidade = mensagem.IdentidadeTrabalhoPorAplicacao;
        var sessoes = Dados.SessoesDeTrabalho
            .Where(s => DoTrabalho(identidade, s.Trabalho))
            .Select(s => new SessaoDeTrabalho(new ColecaoValorIndicador([.. s.Indicadores.Select(i => new ValorIndicador(i.Key, i.Value))])));
        return Paginar(mensagem.Decrescente ? sessoes.Reverse() : sessoes, mensagem.Inicio, mensagem.Quantidade);
    }

    private Result<PaginaResultado<ApontamentoAlarme>, AvisosApontamentoAlarme> Responder(ObterTodasApontamentosAlarmePorTrabalhoPorAplicacao mensagem)
    {
        var identidade = mensagem.IdentidadeTrabalhoPorAplicacao;
        var alarmes = Alarmes(identidade, resumido: false, mensagem.Decrescente)
            .Select(a => new ApontamentoAlarme(new IdentidadeApontamentoAlarme(Alarme(a), new DataHora(a.DataHora))));
        return Paginar(alarmes, mensagem.Inicio, mensagem.Quantidade);
    }

    private Result<PaginaResultado<ApontamentoAlarmeResumido>, AvisosApontamentoAlarmeResumido> Responder(ObterTodasApontamentosAlarmeResumidoPorTrabalhoPorAplicacao mensagem)
    {
        var identidade = mensagem.IdentidadeTrabalhoPorAplicacao;
        var alarmes = Alarmes(identidade, resumido: true, mensagem.Decrescente)
            .Select(a => new ApontamentoAlarmeResumido(new IdentidadeApontamentoAlarmeResumido(Alarme(a), new DataHora(a.DataHora))));
        return Paginar(alarmes, mensagem.Inicio, mensagem.Quantidade);
    }

    /// <remarks>The store holds full records only: asked for the summarised ones, the page is empty.</remarks>
    private Result<PaginaResultado<TelemetriaContinuaGeometria>, AvisosTelemetriaContinua> Responder(ObterTodasTelemetriasContinuaGeometriaPorTrabalhoPorAplicacao mensagem)
    {
        var identidade = mensagem.IdentidadeTrabalhoPorAplicacao;
        var telemetrias = Dados.Telemetrias
            .Where(t => !mensagem.Resumida && DoTrabalho(identidade, t.Trabalho))
            .Select(t => new TelemetriaContinuaGeometria([.. t.Secoes.Select(s => new SecaoTelemetriaContinuaGeometria(
                new GeoPolygon2D(Posicoes(s.Geometria)),
                new ColecaoValorSensor(
                [
                    new ValorSensor(FabricaIdentidadeSensorVeiculo.DistanciaLinha, s.DistanciaLinha),
                    new ValorSensor(FabricaIdentidadeSensorVeiculo.Velocidade, s.Velocidade),
                ])))]));
        return Paginar(mensagem.Decrescente ? telemetrias.Reverse() : telemetrias, mensagem.Inicio, mensagem.Quantidade);
    }

    // Helpers

    private bool EhEsteDispositivo(IdentidadeDispositivo identidade) =>
        Dados.Dispositivo is { } dispositivo && identidade is not null && identidade.Valor == dispositivo.Id;

    private IdentidadeSessaoDoDispositivo SessaoAberta() =>
        Dados.Dispositivo is { } dispositivo && Dados.Sessao is { } sessao
            ? new IdentidadeSessaoDoDispositivo(new IdentidadeDispositivo(dispositivo.Id), sessao.Id)
            : null;

    private DispositivoControlandoJson RegistroControlando(IdentidadeDispositivoControlando identidade) =>
        EhEsteDispositivo(identidade?.IdentidadeDispositivo) && identidade.IdentidadeTipoControlador is { } tipo && tipo.IdentidadeTipoAplicacao == IdentidadeTipoAplicacao.Veiculo
            ? Dados.DispositivosControlando.Find(d => d.Tipo == tipo.Valor)
            : null;

    /// <summary>Whether a record of job <paramref name="trabalho"/> (all the store's records are the Veículo app's) is of <paramref name="identidade"/>.</summary>
    private static bool DoTrabalho(IdentidadeTrabalhoPorAplicacao identidade, int trabalho) =>
        identidade?.IdentidadeTipoAplicacao == IdentidadeTipoAplicacao.Veiculo && identidade.IdentidadeTrabalho?.Valor == trabalho;

    private IEnumerable<AlarmeJson> Alarmes(IdentidadeTrabalhoPorAplicacao identidade, bool resumido, bool decrescente)
    {
        var alarmes = Dados.Alarmes.Where(a => a.Resumido == resumido && DoTrabalho(identidade, a.Trabalho));
        return decrescente ? alarmes.OrderByDescending(a => a.DataHora) : alarmes.OrderBy(a => a.DataHora);
    }

    private static IdentidadeAlarme Alarme(AlarmeJson alarme) => new(IdentidadeTipoAplicacao.Veiculo, alarme.Alarme, alarme.Nome);

    private static Position2D[] Posicoes(double[][] pontos) =>
        [.. pontos.Select(p => new Position2D(new ArcDegree(p[0]), new ArcDegree(p[1])))];

    /// <summary>Skips <paramref name="inicio"/> items and takes <paramref name="quantidade"/> (copied now, under the store's lock).</summary>
    private static PaginaResultado<T> Paginar<T>(IEnumerable<T> itens, int inicio, int quantidade) =>
        new([.. itens.Skip(Math.Max(0, inicio)).Take(Math.Max(0, quantidade))]);
}
