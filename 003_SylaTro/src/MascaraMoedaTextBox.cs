/*
 * Turns a TextBox into right-to-left currency entry. Keys other than digits and control keys are
 * rejected. After every change, all digits are reread as an integer count of the smallest unit and
 * shown with pt-BR grouping and a decimal comma. With 2 places, typing 1,2,3,4,5 shows "123,45",
 * and Backspace then gives "12,34". _formatando stops the TextChanged raised by its own Text
 * assignment from formatting again. ObterValor reads the same digits back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro
{
    public class MascaraMoedaTextBox
    {
        private readonly TextBox _textBox;
        private bool _formatando;
        private readonly int _casaDecimal;
        private readonly CultureInfo _cultura = new CultureInfo("pt-BR");

        public MascaraMoedaTextBox(TextBox textBox, int casaDecimal = 2)
        {
            _textBox = textBox ?? throw new ArgumentNullException(nameof(textBox));

            if (casaDecimal < 0)
                throw new ArgumentException("A quantidade de casas decimais não pode ser negativa.");

            _casaDecimal = casaDecimal;

            _textBox.TextChanged += TextBox_TextChanged;
            _textBox.KeyPress += TextBox_KeyPress;

            // Formatting at once makes an empty box show "0,00" when there are 2 places.
            FormatarTexto();
        }

        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (_formatando)
                return;

            FormatarTexto();
        }

        private void FormatarTexto()
        {
            try
            {
                _formatando = true;

                string digitos = new string(_textBox.Text.Where(char.IsDigit).ToArray());

                if (string.IsNullOrEmpty(digitos))
                    digitos = "0";

                decimal valor = Convert.ToDecimal(digitos) / ObterDivisor();

                _textBox.Text = valor.ToString("N" + _casaDecimal.ToString(), _cultura);
                // Moving the caret to the end makes the next digit enter on the right.
                _textBox.SelectionStart = _textBox.Text.Length;
            }
            finally
            {
                // The flag is cleared even if conversion throws, for example on too many digits
                // for decimal, so later edits are still formatted.
                _formatando = false;
            }
        }

        public decimal ObterValor()
        {
            string digitos = new string(_textBox.Text.Where(char.IsDigit).ToArray());

            if (string.IsNullOrEmpty(digitos))
                return 0;

            return Convert.ToDecimal(digitos) / ObterDivisor();
        }

        private decimal ObterDivisor()
        {
            // Yields 10 to the power of the decimal places: 2 gives 100, and 0 gives 1.
            decimal divisor = 1m;

            for (int i = 0; i < _casaDecimal; i++)
                divisor *= 10m;

            return divisor;
        }
    }
}
