/*
 * Detects barcode-scanner input by intercepting keyboard messages for the whole application,
 * before any control sees them, but only while the given form holds focus. Printable characters
 * that arrive close together build up a buffer. A pause longer than TempoMaximoEntreCaracteresMs
 * restarts the buffer, so slow human typing never forms a code. Enter, Return or Tab ends a read
 * and raises CodigoLido. The constructor registers the filter, Dispose removes it, and Desativar
 * pauses it.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace SylaTro
{
    public class LeitorCodigoBarrasFiltro : IMessageFilter, IDisposable
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_CHAR = 0x0102;

        private readonly Form _form;

        public event Action<string> CodigoLido;

        private readonly StringBuilder _buffer = new StringBuilder();
        private DateTime _ultimoCaractere = DateTime.MinValue;

        private bool _ativo = true;

        public int TempoMaximoEntreCaracteresMs { get; set; } = 80;

        public int TamanhoMinimoCodigo { get; set; } = 4;

        public bool BloquearCaracteresNoControle { get; set; } = true;

        public LeitorCodigoBarrasFiltro(Form form)
        {
            if (form == null)
                throw new ArgumentNullException(nameof(form));

            _form = form;

            Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (!_ativo)
                return false;

            // ContainsFocus is true only when the form or one of its child controls has focus, so
            // other open windows are never filtered.
            if (_form.IsDisposed)
                return false;

            if (!_form.ContainsFocus)
                return false;

            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
            {
                // For key-down messages, WParam carries the virtual-key code, which is compared
                // against the Keys values.
                var tecla = (Keys)m.WParam.ToInt32();

                if (tecla == Keys.Enter ||
                    tecla == Keys.Return ||
                    tecla == Keys.Tab)
                {
                    FinalizarLeitura();
                    return true;
                }

                return false;
            }

            if (m.Msg == WM_CHAR)
            {
                char caractere = (char)m.WParam.ToInt32();

                if (caractere == '\r' || caractere == '\n' || caractere == '\t')
                {
                    FinalizarLeitura();
                    return true;
                }

                if (char.IsControl(caractere))
                    return false;

                AdicionarCaractere(caractere);

                // When blocking is on, every printable character typed while the form has focus is
                // swallowed, including manual typing, so the focused control never receives it.
                return BloquearCaracteresNoControle;
            }

            return false;
        }

        private void AdicionarCaractere(char caractere)
        {
            DateTime agora = DateTime.Now;

            if (_ultimoCaractere != DateTime.MinValue)
            {
                // The gap is measured from the previous character. With the default 80 ms,
                // characters at 0, 30 and 200 ms leave only the third one in the buffer.
                double diferencaMs = (agora - _ultimoCaractere).TotalMilliseconds;

                if (diferencaMs > TempoMaximoEntreCaracteresMs)
                {
                    _buffer.Clear();
                }
            }

            _ultimoCaractere = agora;
            _buffer.Append(caractere);
        }

        private void FinalizarLeitura()
        {
            string codigo = _buffer.ToString().Trim();

            // The buffer is cleared before the length check, so a rejected short read never leaks
            // into the next one. With the default minimum of 4, "123" is dropped silently.
            _buffer.Clear();
            // Resetting to MinValue means the next character starts a fresh read without any gap
            // check.
            _ultimoCaractere = DateTime.MinValue;

            if (codigo.Length < TamanhoMinimoCodigo)
                return;

            CodigoLido?.Invoke(codigo);
        }

        public void Ativar()
        {
            _ativo = true;
        }

        public void Desativar()
        {
            _ativo = false;
            _buffer.Clear();
            // Clearing here stops a partial read from completing after Ativar.
            _ultimoCaractere = DateTime.MinValue;
        }

        public void Dispose()
        {
            // Without this call, Application keeps the filter registered and goes on calling it.
            Application.RemoveMessageFilter(this);
        }
    }
}
