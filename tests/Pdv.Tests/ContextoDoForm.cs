using System.Threading;
using System.Windows.Forms;

namespace Pdv.Tests
{
    /// <summary>
    /// Contexto de sincronização que devolve os awaits das telas pela thread do form dado. No Mono
    /// o contexto do WinForms posta sempre na primeira thread de interface do processo.
    /// </summary>
    internal class ContextoDoForm : SynchronizationContext
    {
        private readonly Control form;

        public ContextoDoForm(Control form)
        {
            this.form = form;
        }

        public override void Post(SendOrPostCallback d, object state) => form.BeginInvoke(d, state);

        public override void Send(SendOrPostCallback d, object state) => form.Invoke(d, state);
    }
}
