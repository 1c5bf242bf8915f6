/*
 * Fetches device information over the message bus once and caches the pending task so later reads
 * reuse it. The fetch runs three requests in order: the device serial number, the device record
 * for that serial, then the client. It returns null as soon as one of them reports a warning. The
 * client's company type is finally copied onto the device record.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao;

public class ServicoInformacaoDispositivo
{
	private readonly Bus bus;

	/// <summary>
	/// Null until the first read, then holds the one fetch that all later reads share.
	/// </summary>
	private Task<InformacoesDispositivo?>? informacoesDispositivo;

	public ServicoInformacaoDispositivo(Bus bus)
	{
		this.bus = bus;
	}

	/// <summary>
	/// Reuses the cached task unless it is null or faulted, otherwise starts a new fetch on the
	/// thread pool, then blocks on its Result. A fetch that ended with null is not retried, because
	/// its task did not fault, and every such read gets a fresh empty InformacoesDispositivo. A
	/// fetch that threw fails the read that waits on it, and the next read starts over.
	/// </summary>
	public InformacoesDispositivo InformacoeDispositivo => (informacoesDispositivo = informacoesDispositivo is { IsFaulted: false } ? informacoesDispositivo : Task.Run(ObterInformacoesDispositivo)).Result ?? new InformacoesDispositivo();

	private async Task<InformacoesDispositivo?> ObterInformacoesDispositivo()
	{
		InformacoesDispositivo? informacaoDispositivo = null;
		try
		{
			Result<NumeroSerieDoDispositivo, AvisosDispositivo> nroSerieResult = await bus.Send(new ObterNumeroSerieDoDispositivo()).WithSync();
			// Any warning other than Ok ends the chain with null.
			if (!nroSerieResult.TryGetValue(out NumeroSerieDoDispositivo? numeroSerieDispositivo, out AvisosDispositivo avisosNroSerie) || avisosNroSerie != AvisosDispositivo.Ok)
			{
				return null;
			}

			// A serial number without a client identity falls back to identity 1.
			IdentidadeCliente idCliente = numeroSerieDispositivo.IdentidadeCliente ?? new IdentidadeCliente(1);
			// The password comes from an environment variable and is an empty string when the
			// variable is unset.
			var obterDispositivoResult = await bus.Send(new ObterInformacoesDispositivoPorNumeroSerie(idCliente, numeroSerieDispositivo.NumeroSerie!, Environment.GetEnvironmentVariable("SenhaDispositivo") ?? string.Empty)).WithSync();
			if (!obterDispositivoResult.TryGetValue(out informacaoDispositivo, out AvisosDispositivo avisoDispositivo) || avisoDispositivo != AvisosDispositivo.Ok)
			{
				return null;
			}
			Result<Cliente, AvisosCliente> resultadoObterCliente = await bus.Send(new ObterCliente(informacaoDispositivo.Identidade, idCliente)).WithSync();
			// Any nonzero client warning aborts, even though the device record was already loaded.
			if (!resultadoObterCliente.TryGetValue(out Cliente? cliente, out AvisosCliente avisosCliente) || avisosCliente != 0)
			{
				return null;
			}
			// The client's company type overrides whatever the device record held.
			if (informacaoDispositivo.TipoEmpresa != cliente.TipoEmpresa)
			{
				informacaoDispositivo.TipoEmpresa = cliente.TipoEmpresa;
			}
		}
		catch (Exception e) when(e.Message == "The table 'dispositivo'.' was not found.")
		{
			// Reached only when the message matches that exact text. It returns whatever was
			// gathered so far, which is null or a device record not yet aligned with the client.
			Debug.WriteLine(e.Message);
			return informacaoDispositivo;
		}
		return informacaoDispositivo;
	}
}
