/*
 * Edits the minimum and maximum speed of a vehicle controller for the current device's session.
 * OnRunStarting fetches the session through the bus and loads the controlling-device record,
 * creating the applying and controlling records if that load yields no value. It then copies any
 * stored speeds into the two properties. Each speed setter recomputes IsSaveEnabled.
 * SalvarParametros later reloads the same record, writes both speeds back and persists it, and it
 * reads sessaoDoDispositivo, so it relies on OnRunStarting having obtained a session first.
 */
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Mathematics.Model.Dimensions;
using Length = Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;

public class ModeloApresentacaoConfiguracaoVeiculoVeiculo : PresentationModelBase<Void, Void>
{
    private readonly Bus bus;
    private readonly NavigationController navigationController;
    public ICommand ComandoVoltar { get; }

    /// <summary>
    /// Setters skip equal values, so the handler and the notification run only on a real change;
    /// the handler runs first, so IsSaveEnabled is already updated when bindings react to the new
    /// speed.
    /// </summary>
    public float VelocidadeMinima { get => field; set { if (field == value) return; field = value; OnVelocidadeMinimaChanged(); OnPropertyChanged(nameof(VelocidadeMinima)); } }
    public float VelocidadeMaxima { get => field; set { if (field == value) return; field = value; OnVelocidadeMaximaChanged(); OnPropertyChanged(nameof(VelocidadeMaxima)); } }

    /// <summary>
    /// Assigned only in OnRunStarting; it stays null if the session query yields no value.
    /// </summary>
    private SessaoDoDispositivo sessaoDoDispositivo;
    
    /// <summary>
    /// The private setter means only the speed handlers and OnRunStarting change it, and, like the
    /// speeds, it notifies only when the value actually changes.
    /// </summary>
    public bool IsSaveEnabled { get; private set { if (field == value) return; field = value; OnPropertyChanged(nameof(IsSaveEnabled)); } }

    public ModeloApresentacaoConfiguracaoVeiculoVeiculo(Bus bus, NavigationController navigationController)
    {
        this.bus = bus;
        this.navigationController = navigationController;
        this.ComandoVoltar = new SynchronizedCommand(Voltar);
    }

    /// <summary>
    /// Reloads the record rather than reusing the one read at startup, and overwrites only its two
    /// speeds. It returns true only when the load gives no warning and the update returns
    /// AvisosDispositivoControlando.Nenhum; otherwise it returns false.
    /// </summary>
    public async Task<bool> SalvarParametros()
    {
        var consulta = await RepositorioDispositivoControlandoVeiculo.Obter(bus, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, IdentidadeTipoControladorVeiculo.Padrao);
        // A value that comes with any warning other than Nenhum counts as a failure, so no update
        // is attempted.
        if (consulta.TryGetValue(out var dispositivoControlando, out var aviso) && aviso == AvisosDispositivoControlando.Nenhum)
        {
            dispositivoControlando.Parametros.VelocidadeMaxima = VelocidadeMaxima;
            dispositivoControlando.Parametros.VelocidadeMinima = VelocidadeMinima;
            var alterar = await RepositorioDispositivoControlandoVeiculo.Alterar(bus, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, dispositivoControlando);
            if (alterar == AvisosDispositivoControlando.Nenhum)
            {
                return true;
            }
        }

        return false;
    }
    
    protected override async Task OnRunStarting(Void input)
    {
        var consultaSessao = await bus.Send(new ObterSessaoDoDispositivo());
        // On failure the speeds keep their default of 0 and IsSaveEnabled stays false.
        if (!consultaSessao.TryGetValue(out sessaoDoDispositivo, out var aviso)) return;

        var consulta = await RepositorioDispositivoControlandoVeiculo.Obter(bus, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, IdentidadeTipoControladorVeiculo.Padrao);
        if (!consulta.TryGetValue(out var dispositivoControlando, out var avisoControlando))
        {
            // Reached only when the load yields no value: the applying-device record is obtained
            // or created first, and if that fails the method stops with the speeds at their
            // defaults.
            var consultaDispositivoAplicando = await RepositorioDispositivoAplicandoVeiculo.ObterOuInicializar(bus, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, sessaoDoDispositivo.Identidade.IdentidadeDispositivo).WithSync();
            if (!consultaDispositivoAplicando.TryGetValue(out var dispositivoAplicando, out var avisoAplicando))
            {
                return;
            }
            // The controlling record is then obtained or created with four lengths of 3 metres
            // each, and the result replaces consulta.
            consulta = await RepositorioDispositivoControlandoVeiculo.ObterOuInicializar(bus, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, IdentidadeTipoControladorVeiculo.Padrao, new Length.Metre[] { new Length.Metre(3d), new Length.Metre(3d), new Length.Metre(3d), new Length.Metre(3d) }).WithSync();
            if (!consulta.TryGetValue(out dispositivoControlando, out avisoControlando))
            {
                return;
            }
        }

        // Both stored speeds are optional, and a missing one leaves its property unchanged (0 on a
        // fresh screen). The minimum is assigned before the maximum, so the handlers can enable
        // saving while loading.
        if (dispositivoControlando.Parametros.VelocidadeMinima.HasValue)
        {
            VelocidadeMinima = dispositivoControlando.Parametros.VelocidadeMinima.Value;
        }
        if (dispositivoControlando.Parametros.VelocidadeMaxima.HasValue)
        {
            VelocidadeMaxima = dispositivoControlando.Parametros.VelocidadeMaxima.Value;
        }

        // Clears what the assignments above may have set, so saving stays off until the user edits
        // a speed. For example, loading 5 and 20 makes the maximum handler set it true, and this
        // line turns it back off.
        IsSaveEnabled = false;
    }

    private void OnVelocidadeMinimaChanged()
    {
        // Example: a minimum of 10 with a maximum of 20 gives true; a minimum of 25 with a maximum
        // of 20, or a minimum of -1, gives false.
        IsSaveEnabled = VelocidadeMinima < VelocidadeMaxima && VelocidadeMinima >= 0;
    }

    private void OnVelocidadeMaximaChanged()
    {
        // Same rule plus a maximum above 0. With both speeds at 0, the 0 < 0 test fails, so equal
        // speeds never enable saving.
        IsSaveEnabled = VelocidadeMinima < VelocidadeMaxima && VelocidadeMaxima > 0 && VelocidadeMinima >= 0;
    }
    
    private async Task Voltar()
    {
        // Going back does not call SalvarParametros, so edits leave with the screen unless they
        // were saved first.
        await navigationController.PopAsync(this);
    }
}
