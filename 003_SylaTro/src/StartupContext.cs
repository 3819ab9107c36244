/*
 * Runs the WinForms message loop, starting with FormInicializar as the main form. AbrirCaixa or
 * AbrirAutoAtendimento then hides the current main form and makes its own form the main one.
 * Closing either of those forms ends the loop.
 */
using System.Windows.Forms;
using SylaTro.AutoAtendimento;

namespace SylaTro
{
    public class StartupContext : ApplicationContext
    {
        public StartupContext()
        {
            FormInicializar form = new FormInicializar();

            form.FormClosed += (s, e) =>
            {
                if (MainForm == null)
                {
                    ExitThread();
                }
            };

            MainForm = form;
            // The initial form is also kept in Program's static field.
            Program.formInicializar = form;
            form.Show();
        }

        public void AbrirCaixa()
        {
            FormCaixa form = new FormCaixa();
            form.FormClosed += (s, e) =>
            {
                ExitThread();
            };
            // The previous main form is hidden, not closed, so it stays alive behind the new one.
            MainForm.Hide();
            MainForm = form;
            form.Show();
        }

        public void AbrirAutoAtendimento()
        {
            FormAutoIniciar form = new FormAutoIniciar();
            form.FormClosed += (s, e) =>
            {
                ExitThread();
            };
            MainForm.Hide();
            MainForm = form;
            form.Show();
        }
    }
}
