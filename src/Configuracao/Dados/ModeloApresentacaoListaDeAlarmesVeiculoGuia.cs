/*
 * Loads a work item's vehicle alarm records, both full and summarized, from the bus and merges
 * them into one list ordered newest first. It then shows that list five items at a time, with an
 * optional filter by alarm name and sorting by a named column. OnRunStarting queries the device
 * session, loads the alarms, fills the first page and only then subscribes to change events, whose
 * handlers put new alarms at the head of the list. listTodasAlarmes is the state everything
 * shares: each page, sort or event path rebuilds PaginacaoAlarmes from it through LoadPagedItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarme;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarmeResumido;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Threading;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;

public class ModeloApresentacaoListaDeAlarmesVeiculoGuia :
	PresentationModelBase<IdentidadeTrabalho, Void>
{
	/// <summary>
	/// Each paging command calls one of the private Funcao methods below, and those methods change
	/// CurrentPage, whose setter reloads the visible page.
	/// </summary>
	public ModeloApresentacaoListaDeAlarmesVeiculoGuia(Bus bus, SynchronizationContext synchronizationContext, NavigationController navigationController)
	{
		this.bus = bus;
		this.synchronizationContext = synchronizationContext;
		this.navigationController = navigationController;
		this.ComandoNextPage = new SynchronizedCommand(this.FuncaoNextPage);
		this.ComandoPreviousPage = new SynchronizedCommand(this.FuncaoPreviousPage);
		this.ComandoFirstPage = new SynchronizedCommand(this.FuncaoFirstPage);
		this.ComandoLastPage = new SynchronizedCommand(this.FuncaoLastPage);
		this.ComandoVoltar = new SynchronizedCommand(FuncaoComandoVoltar);
	}

	private readonly Bus bus;
	private readonly SynchronizationContext synchronizationContext;
	private readonly NavigationController navigationController;

	private bool sortAscending = false;
	/// <summary>
	/// The page count is ceil(count / 5), never below 1. For example, 12 alarms give 3 pages, and
	/// page 3 shows items 10 and 11.
	/// </summary>
	private readonly int itemsPerPage = 5;
	/// <summary>
	/// One-based, so page N skips (N - 1) * itemsPerPage items.
	/// </summary>
	private int currentPage = 1;
	private string sortColumnName = string.Empty;

	/// <summary>
	/// This master list is replaced, not edited in place, by ObterAlarmes and SortPaginacaoAlarmes,
	/// so a reference held elsewhere can go stale.
	/// </summary>
	List<AlarmData> listTodasAlarmes = new List<AlarmData>();

	/// <summary>
	/// The "---" entry is the value that LoadPagedItems treats as no filter. Alarm names are added
	/// the first time they are seen, with no duplicates.
	/// </summary>
	public ObservableCollection<string> TiposDeAlarme { get; } = new ObservableCollection<string> { "---" };

	public ObservableCollection<AlarmData> PaginacaoAlarmes { get; } = new ObservableCollection<AlarmData>();

	public int CurrentPage
	{
		get => this.currentPage;
		// The page is rebuilt only when the value changes. The value is not clamped here; the
		// Funcao methods keep it within 1..TotalPages.
		set
		{
			if (this.currentPage != value)
			{
				this.currentPage = value;
				this.OnPropertyChanged(nameof(this.CurrentPage));
				this.LoadPagedItems();
			}
		}
	}

	public string SortColumnName
	{
		get => this.sortColumnName;
		set 
		{ 
			// Choosing the same column again flips the direction; a new column always starts
			// ascending. For example, Name gives ascending, Name again gives descending, then Date
			// gives ascending. A flip does not raise PropertyChanged, because the name is
			// unchanged.
			if (this.sortColumnName == value)
			{
				this.sortAscending = !this.sortAscending;
				this.SortPaginacaoAlarmes();
			}
			else
			{
				this.sortColumnName = value;
				this.OnPropertyChanged(nameof(this.SortColumnName));
				this.sortAscending = true;
				this.SortPaginacaoAlarmes();
			}
		}
	}

	public string TipoDeAlarmeSelecionado
	{
		get => this.tipoDeAlarmeSelecionado;
		// Setting the filter only raises the notification. It takes effect on the next
		// LoadPagedItems call.
		set
		{
			if(!string.Equals(this.tipoDeAlarmeSelecionado, value, StringComparison.Ordinal))
			{
				this.tipoDeAlarmeSelecionado = value;
				this.OnPropertyChanged(nameof(this.TipoDeAlarmeSelecionado));
			}
		}
	}

	string tipoDeAlarmeSelecionado;

	public int TotalPages
	{
		get => this.totalPages;
		set
		{
			if(this.totalPages != value)
			{
				this.totalPages = value;
				this.OnPropertyChanged(nameof(this.TotalPages));
			}
		}
	}

	int totalPages = 1;

	public ICommand ComandoNextPage
	{
		get => this.comandoNextPage;
		set
		{
			if(!object.Equals(this.comandoNextPage, value))
			{
				this.comandoNextPage = value;
				this.OnPropertyChanged(nameof(this.ComandoNextPage));
			}
		}
	}

	ICommand comandoNextPage;

	public ICommand ComandoPreviousPage
	{
		get => this.comandoPreviousPage;
		set
		{
			if(!object.Equals(this.comandoPreviousPage, value))
			{
				this.comandoPreviousPage = value;
				this.OnPropertyChanged(nameof(this.ComandoPreviousPage));
			}
		}
	}

	ICommand comandoPreviousPage;

	public ICommand ComandoFirstPage
	{
		get => this.comandoFirstPage;
		set
		{
			if(!object.Equals(this.comandoFirstPage, value))
			{
				this.comandoFirstPage = value;
				this.OnPropertyChanged(nameof(this.ComandoFirstPage));
			}
		}
	}

	ICommand comandoFirstPage;

	public ICommand ComandoLastPage
	{
		get => this.comandoLastPage;
		set
		{
			if(!object.Equals(this.comandoLastPage, value))
			{
				this.comandoLastPage = value;
				this.OnPropertyChanged(nameof(this.ComandoLastPage));
			}
		}
	}

	ICommand comandoLastPage;

	public ICommand ComandoVoltar
	{
		get => this.comandoVoltar;
		set
		{
			if(!object.Equals(this.comandoVoltar, value))
			{
				this.comandoVoltar = value;
				this.OnPropertyChanged(nameof(this.ComandoVoltar));
			}
		}
	}

	ICommand comandoVoltar;

	/// <summary>
	/// Rebuilds the visible page from listTodasAlarmes and the current filter, and recomputes
	/// TotalPages on every call. CurrentPage is left as it is, so a page number past the new
	/// TotalPages produces an empty page.
	/// </summary>
	public void LoadPagedItems()
	{
		switch (this.TipoDeAlarmeSelecionado)
		{
			case null:
			case "---":
				// An empty list gives Ceiling(0 / 5) = 0, which Math.Max raises to 1.
				this.TotalPages = Math.Max(1, (int)Math.Ceiling((double)this.listTodasAlarmes.Count / this.itemsPerPage));

				// Page 2, for example, skips 5 items and takes the next 5.
				var pagedItems = this.listTodasAlarmes.Skip((this.CurrentPage - 1) * this.itemsPerPage).Take(this.itemsPerPage);

				this.PaginacaoAlarmes.Clear();
				foreach (var item in pagedItems)
				{
					this.PaginacaoAlarmes.Add(item);
				}
				break;
			default:

				// The match is on exact, ordinal Name equality. ToArray fixes one snapshot, so the
				// page count and the page slice come from the same items.
				var newItems = this.listTodasAlarmes.Where(x => x.Name == this.TipoDeAlarmeSelecionado).ToArray();

				this.TotalPages = Math.Max(1, (int)Math.Ceiling((double)newItems.Length / this.itemsPerPage));

				var pagedItemsFiltered = newItems.Skip((this.CurrentPage - 1) * this.itemsPerPage).Take(this.itemsPerPage);

				this.PaginacaoAlarmes.Clear();
				foreach (var item in pagedItemsFiltered)
				{
					this.PaginacaoAlarmes.Add(item);
				}
				break;
		}
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);

		// Releases the event subscriptions registered by OnRunStarting; the field is null if no
		// run got that far.
		this.disposable?.Dispose();
	}

	/// <summary>
	/// Nothing loads and nothing subscribes unless the session query succeeds and the session's
	/// command carries a work identity. The alarms are fetched for the identidadeTrabalho passed
	/// in, not the one in the session. Alarms load before the handlers register.
	/// </summary>
	protected override async Task OnRunStarting(IdentidadeTrabalho identidadeTrabalho)
	{
		Result<SessaoDoDispositivo, AvisosSessaoDoDispositivo> consultaSessao =
			await bus
				.Send(
					new ObterSessaoDoDispositivo())
				 .WithSync();

		if (consultaSessao.TryGetValue(out SessaoDoDispositivo sessaoDoDispositivo, out _) &&
			sessaoDoDispositivo.Comando.IdentidadeTrabalho != null)
		{
			var identidadeDispositivo = sessaoDoDispositivo.Identidade.IdentidadeDispositivo;

			await ObterAlarmes(identidadeDispositivo, identidadeTrabalho, FabricaIdentidadeTipoAplicacao.Veiculo).WithSync();

			this.LoadPagedItems();

			var disposableContainer = new DisposableContainer();

			disposableContainer
				.Add(bus.RegisterEventHandler<ApontamentoAlarmeAlterada<SensoresVeiculo>>(
					this.FuncaoEventoApontamentoAlarmeAlterada));

			disposableContainer
				.Add(bus.RegisterEventHandler<ApontamentoAlarmeResumidoAlterada<SensoresVeiculo>>(
					this.FuncaoEventoApontamentoAlarmeResumidoAlterada));

			// Disposing the previous container before replacing it means a repeated run does not
			// leave duplicate handlers attached.
			this.disposable?.Dispose();

			this.disposable = disposableContainer;
		}
	}

	/// <summary>
	/// Runs two independent queries, one for full alarms and one for summarized alarms. Each starts
	/// at offset 0 with size Int32.MaxValue so one request returns every item. A query that fails
	/// is skipped without affecting the other.
	/// </summary>
	private async Task ObterAlarmes(IdentidadeDispositivo identidadeDispositivo, IdentidadeTrabalho identidadeTrabalho, IdentidadeTipoAplicacao identidadeTipoAplicacao)
	{
		this.listTodasAlarmes.Clear();

		ObterTodasApontamentosAlarmePorTrabalhoPorAplicacao comandoObterTodosAlarmes =
			new ObterTodasApontamentosAlarmePorTrabalhoPorAplicacao
			(
				identidadeDispositivo,
				new IdentidadeTrabalhoPorAplicacao(identidadeTrabalho, identidadeTipoAplicacao),
				0,
				Int32.MaxValue,
				false
			);

		Result<Solribex.Framework.Modelo.Consulta.PaginaResultado<ApontamentoAlarme>, AvisosApontamentoAlarme> retornoObterTodosAlarmes = await bus.Send(comandoObterTodosAlarmes).WithSync();

		if(retornoObterTodosAlarmes.TryGetValue(out var alarmes, out _))
		{
			// Keeps only vehicle-type alarms with a non-zero Valor.
			var alarmesFiltrados = alarmes.Itens
			.Where(x => x.Identidade.IdentidadeAlarme.IdentidadeTipoAplicacao == IdentidadeTipoAplicacao.Veiculo)
			.Where(y => y.Identidade.IdentidadeAlarme.Valor != 0)
			.ToArray();

			if (alarmes.Itens.Length != 0)
			{
				foreach (var alarme in alarmesFiltrados)
				{
					// The last AlarmData argument is false for full alarms and true for summarized
					// ones.
					this.listTodasAlarmes.Add(new AlarmData(alarme.Identidade.IdentidadeAlarme, alarme.Identidade.DataHora.ToDateTime(), false));

					if (!this.TiposDeAlarme.Contains(this.listTodasAlarmes[this.listTodasAlarmes.Count - 1].Name))
						this.TiposDeAlarme.Add(this.listTodasAlarmes[this.listTodasAlarmes.Count - 1].Name);
				}
			}
		}

		ObterTodasApontamentosAlarmeResumidoPorTrabalhoPorAplicacao comandoObterTodosAlarmesResumidos =
			new ObterTodasApontamentosAlarmeResumidoPorTrabalhoPorAplicacao
			(
				identidadeDispositivo,
				new IdentidadeTrabalhoPorAplicacao(identidadeTrabalho, identidadeTipoAplicacao),
				0,
				Int32.MaxValue,
				false
			);

		Result<Solribex.Framework.Modelo.Consulta.PaginaResultado<ApontamentoAlarmeResumido>, AvisosApontamentoAlarmeResumido> retornoObterTodosAlarmesResumidos = await bus.Send(comandoObterTodosAlarmesResumidos).WithSync();

		if(retornoObterTodosAlarmesResumidos.TryGetValue(out var alarmesResumidos, out _))
		{
			var alarmesResumidosFiltrados = alarmesResumidos.Itens
			.Where(x => x.Identidade.IdentidadeAlarme.IdentidadeTipoAplicacao == IdentidadeTipoAplicacao.Veiculo)
			.Where(y => y.Identidade.IdentidadeAlarme.Valor != 0)
			.ToArray();

			if (alarmesResumidosFiltrados.Length != 0)
			{
				foreach (var alarmeResumido in alarmesResumidosFiltrados)
				{
					this.listTodasAlarmes.Add(new AlarmData(alarmeResumido.Identidade.IdentidadeAlarme, alarmeResumido.Identidade.DataHora.ToDateTime(), true));

					if (!this.TiposDeAlarme.Contains(this.listTodasAlarmes[this.listTodasAlarmes.Count - 1].Name))
						this.TiposDeAlarme.Add(this.listTodasAlarmes[this.listTodasAlarmes.Count - 1].Name);
				}
			}
		}

		// Both sources are merged by parsing each item's Date and Time strings, ordering newest
		// first, and assigning the result as a new list.
		this.listTodasAlarmes = this.listTodasAlarmes.OrderByDescending(ParseDateTime).ToList();
	}

	/// <summary>
	/// Date is split on '/' and read as day, month, year; Time is split on ':' and read as hour,
	/// minute, second. Any other layout makes int.Parse throw FormatException or the indexing throw
	/// IndexOutOfRangeException, which stops the whole ordering.
	/// </summary>
	private DateTime ParseDateTime(AlarmData alarm)
	{
		var dateParts = alarm.Date.Split('/');
		var timeParts = alarm.Time.Split(':');

		return new DateTime(
			int.Parse(dateParts[2], CultureInfo.CurrentCulture), 
			int.Parse(dateParts[1], CultureInfo.CurrentCulture), 
			int.Parse(dateParts[0], CultureInfo.CurrentCulture), 
			int.Parse(timeParts[0], CultureInfo.CurrentCulture), 
			int.Parse(timeParts[1], CultureInfo.CurrentCulture), 
			int.Parse(timeParts[2], CultureInfo.CurrentCulture)
		);
	}

	private void SortPaginacaoAlarmes()
	{
		// No sort happens until a column has been chosen.
		if (string.IsNullOrEmpty(this.SortColumnName)) return;

		// Each item's property is looked up by reflection from SortColumnName, so the name must
		// match a public property of AlarmData. Values are compared with the default comparer.
		// This replaces the newest-first order until the next load.
		this.listTodasAlarmes = this.sortAscending
			? this.listTodasAlarmes.OrderBy(item => item.GetType().GetProperty(this.SortColumnName).GetValue(item, null)).ToList()
			: this.listTodasAlarmes.OrderByDescending(item => item.GetType().GetProperty(this.SortColumnName).GetValue(item, null)).ToList();

		this.LoadPagedItems();
	}

	private async Task FuncaoEventoApontamentoAlarmeAlterada(ApontamentoAlarmeAlterada<SensoresVeiculo> notification, CancellationToken cancellationToken)
	{
		// Handlers may run off the UI thread, so they switch to the captured context before
		// touching the bound collections.
		await ContextSwitcher.SwitchTo(this.synchronizationContext);

		// Inserting at index 0 keeps newest-first order without re-sorting. It ignores any column
		// sort in effect.
		listTodasAlarmes.Insert(0, new AlarmData(notification.ApontamentoAlarme.Identidade.IdentidadeAlarme, notification.ApontamentoAlarme.Identidade.DataHora.ToDateTime(), false));

		if (!this.TiposDeAlarme.Contains(this.listTodasAlarmes[0].Name))
			this.TiposDeAlarme.Add(this.listTodasAlarmes[0].Name);

		this.LoadPagedItems();
	}

	private async Task FuncaoEventoApontamentoAlarmeResumidoAlterada(ApontamentoAlarmeResumidoAlterada<SensoresVeiculo> notification, CancellationToken cancellationToken)
	{
		// Same path as the full-alarm handler, but the item is flagged as summarized (true).
		await ContextSwitcher.SwitchTo(this.synchronizationContext);

		listTodasAlarmes.Insert(0, new AlarmData(notification.ApontamentoAlarmeResumido.Identidade.IdentidadeAlarme, notification.ApontamentoAlarmeResumido.Identidade.DataHora.ToDateTime(), true));

		if (!this.TiposDeAlarme.Contains(this.listTodasAlarmes[0].Name))
			this.TiposDeAlarme.Add(this.listTodasAlarmes[0].Name);

		this.LoadPagedItems();
	}

	private void FuncaoNextPage()
	{
		// Stops at TotalPages; the CurrentPage setter reloads the page.
		if (this.CurrentPage < this.TotalPages)
		{
			this.CurrentPage++;
		}
	}

	private void FuncaoPreviousPage()
	{
		// Stops at page 1.
		if (this.CurrentPage > 1)
		{
			this.CurrentPage--;
		}
	}

	private void FuncaoFirstPage()
	{
		// Has no effect when already on page 1, because the setter ignores equal values.
		this.CurrentPage = 1;
	}

	private void FuncaoLastPage()
	{
		// Jumps to the last page as counted by the most recent LoadPagedItems call.
		this.CurrentPage = this.TotalPages;
	}

	private async Task FuncaoComandoVoltar()
	{
		// Removes this model from the navigation stack.
		await this.navigationController.PopAsync(this).WithSync();
	}

	/// <summary>
	/// Holds the event subscriptions from the latest successful run; it is null before then.
	/// </summary>
	DisposableContainer? disposable;
}
