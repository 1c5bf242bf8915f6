/*
 * This is the save step of the section configuration screen. It reads the controlling-device
 * record for this device and the vehicle controller, copies the screen's offset and section width
 * into it, and writes the record back over the bus. On success, saving is disabled and the save
 * pop-up is shown. Any failure is shown as the warning's text in a dialog.
 */
using System.Threading.Tasks;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo
{
    public partial class ModeloApresentacaoConfiguracaoSecaoVeiculo
    {
        private async Task TaskSalvar()
        {
            var identidadeDispositivo = sessaoDoDispositivo.Identidade.IdentidadeDispositivo;
            var obterDispositivoControlando = await bus.Send(new ObterDispositivoControlando(identidadeDispositivo, new IdentidadeDispositivoControlando(identidadeDispositivo, idControladorVeiculo))).WithSync();
            if (!obterDispositivoControlando.TryGetValue(out var dispositivoControlando, out var aviso))
            {
                await messageDialog.ShowAsync(aviso.ToString()).WithSync();
                return;
            }

            dispositivoControlando.Deslocamento = Deslocamento;
            // Only the first section's width is changed; other sections keep their stored values.
            dispositivoControlando.Secoes[0].Largura = ConfiguracaoSecao.Largura;

            var alterar = await bus.Send(new AlterarDispositivoControlando(identidadeDispositivo, dispositivoControlando)).WithSync();
            if (alterar == AvisosDispositivoControlando.Nenhum)
            {
                IsSalvarEnabled = false;
                // The pop-up command may be unset, and then success shows nothing beyond disabling
                // save.
                ShowPopUpSalvar?.Execute(null);
            }
            else
            {
                await messageDialog.ShowAsync(alterar.ToString()).WithSync();
            }
        }
    }
}
