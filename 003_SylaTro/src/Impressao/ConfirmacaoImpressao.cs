/*
 * Decides whether a receipt should be printed, asking the operator with a Yes/No dialog only when
 * Program.cfg has perguntaImpressao set to 1. The dialog is shown on the main form's UI thread
 * when that is needed, and uses a touch-style box when modo is 1.
 */
using SylaTro.Touch;
using System;
using System.Windows.Forms;

namespace SylaTro.Impressao
{
    public static class ConfirmacaoImpressao
    {
        /// <summary>
        /// A missing configuration, or any perguntaImpressao other than 1, means print without
        /// asking.
        /// </summary>
        public static bool PodeImprimir(string mensagem = "Deseja imprimir o cupom?")
        {
            // Se pergunta desativada, imprime direto
            if (Program.cfg == null || Program.cfg.perguntaImpressao != 1)
                return true;

            return Perguntar(mensagem);
        }

        private static bool Perguntar(string mensagem)
        {
            var main = Program.AppContext?.MainForm;

            // Se tiver form principal com handle criado e precisa de invoke, ok
            if (main != null && main.IsHandleCreated && main.InvokeRequired)
            {
                // Invoke blocks the calling thread until the operator answers on the UI thread,
                // then returns the dialog result.
                return (bool)main.Invoke(new Func<bool>(() => Caixa(mensagem)));
            }

            // Caso contrário, chama direto
            return Caixa(mensagem);
        }


        private static bool Caixa(string mensagem)
        {
            // Program.cfg is not null-checked here; through PodeImprimir it is only reached after
            // cfg has been found non-null.
            if (Program.cfg.modo == 1)
            {
                using (var msg = new MessageBoxTouch(mensagem, "Aviso", MessageBoxButtons.YesNo))
                    return msg.ShowDialog() == DialogResult.Yes;
            }
            else
            {
                // Button2 makes No the default, so pressing Enter declines printing.
                return MessageBox.Show(
                    mensagem,
                    "Aviso",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2
                ) == DialogResult.Yes;
            }
        }
    }
}
