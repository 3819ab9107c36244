/*
 * Dialog that asks for a decimal amount, starting from the value given to the constructor and
 * returning the result in the public valor field. On load the amount is shown with two decimals
 * and selected, so typing replaces it. Keystrokes are filtered to digits, one comma and at most
 * two digits after it. Enter stores the parsed amount and closes, and Escape closes and leaves the
 * starting amount in place.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ConfigPdv
{
    public class FormTotSat : Form
    {
        /// <summary>
        /// The caller reads this after the form closes: it holds the typed amount if Enter
        /// succeeded, otherwise the constructor's value.
        /// </summary>
        public decimal valor = 0;

        private System.ComponentModel.IContainer components;
        private TextBox txtValor;

        public FormTotSat(decimal valor)
        {
            InitializeComponent();
            this.valor = valor;
        }

        private void FormTotSat_Load(object sender, EventArgs e)
        {
            txtValor.Text = valor.ToString("N2");
            txtValor.Focus();
            txtValor.SelectAll();
        }

        private void FormTotSat_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                // Bloqueia se Alt+F4
                e.Handled = true;
                // KeyPreview lets the form see these keys before the text box does.
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Bloqueia se Esc
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
            }
        }

        private void txtValor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Bloqueia caso aperte enter
                e.Handled = true;
                e.SuppressKeyPress = true;

                if (!string.IsNullOrEmpty(txtValor.Text))
                {
                    // If the text does not parse, the form stays open and valor is left unchanged.
                    if (decimal.TryParse(txtValor.Text, out decimal retorno))
                    {
                        valor = retorno;
                        Close();
                    }
                }
            }
        }

        private void txtValor_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace pass through so the text can still be edited.
            if (char.IsControl(e.KeyChar))
                return;

            if (char.IsDigit(e.KeyChar))
            {
                var txt = (TextBox)sender;
                int indSep = txt.Text.IndexOf(',');

                // Only counts when the caret is after the comma. For example, in "12,34" with the
                // caret at the end, decimais is 5 - 2 - 1 = 2, so another digit is refused. With
                // text selected, the digit replaces the selection and is allowed.
                if (indSep >= 0 && txt.SelectionStart > indSep)
                {
                    // Contagem de casas decimais usadas
                    int decimais = txt.Text.Length - indSep - 1;
                    int maxDecimais = 2;

                    if (txt.SelectionLength == 0 && decimais >= maxDecimais)
                    {
                        e.Handled = true;
                        return;
                    }
                }

                return;
            }

            var txt2 = (TextBox)sender;

            // Separador decimal ',' - somente se não existe ainda separador no texto
            if (e.KeyChar == ',' && !txt2.Text.Contains(","))
                return;

            // Every other character is refused, including '.', '-' and letters.
            e.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            txtValor = new TextBox();
            SuspendLayout();

            txtValor.BorderStyle = BorderStyle.FixedSingle;
            txtValor.Location = new Point(12, 12);
            txtValor.Name = "txtValor";
            txtValor.Size = new Size(290, 25);
            txtValor.TabIndex = 0;
            txtValor.KeyDown += new KeyEventHandler(txtValor_KeyDown);
            txtValor.KeyPress += new KeyPressEventHandler(txtValor_KeyPress);

            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(314, 49);
            Controls.Add(txtValor);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            KeyPreview = true;
            Margin = new Padding(4, 4, 4, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormTotSat";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Informe o Valor";
            Load += new EventHandler(FormTotSat_Load);
            KeyDown += new KeyEventHandler(FormTotSat_KeyDown);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
