/*
 * Collects a CPF or CNPJ as a string of digits in a borderless dialog and hands it back through
 * the public valor field. The key filter admits only digits and control characters. Leaving the
 * box strips non-digits, rejects any length other than 11, 14 or zero, and applies a grouping mask
 * for display; entering the box clears the mask again for editing. Confirm repeats the length
 * check and copies the text into valor before closing, while Escape closes without touching it.
 * The handlers also send prompts or the typed text to SmakDisplay.MostrarMensagem.
 */
using SylaTro.Components;
using SylaTro.Teclados;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro
{
    public class FormCpf : Form
    {
        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private MaskedTextBox txtValor;
        private Button btnConfimar;
        /// <summary>
        /// Stays empty when the dialog is closed by Escape or confirmed with an empty box;
        /// otherwise it holds the box's text after it passed the 11-or-14 length check in
        /// btnConfimar_Click.
        /// </summary>
        public string valor = "";
        public FormCpf()
        {
            // Styling runs after InitializeComponent, so every control already exists when the
            // form is passed to EstiloPdv.Aplicar.
            InitializeComponent();
            EstiloPdv.Aplicar(this);
        }

        /// <summary>
        /// Control characters pass so Backspace and clipboard shortcuts such as Ctrl+V still reach
        /// the box; any other non-digit is swallowed. Pasted text is not filtered here and is
        /// cleaned in txtValor_Leave instead.
        /// </summary>
        private void txtValor_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
            {
                return;
            }

            if (char.IsDigit(e.KeyChar))
            {
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// KeyPreview is set, so this runs before the focused control sees the key. With wrap
        /// enabled and two tab stops, Right or Down from the box goes to the button, and from the
        /// button back to the box.
        /// </summary>
        private void FormCpf_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, true, true, true, true);
                return;
            }
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, false, true, true, true);
                return;
            }
            if (e.KeyCode == Keys.Return)
            {
                // On the button, Enter is left unhandled so the button can act on it; elsewhere
                // Enter only moves focus forward, which fires txtValor_Leave and its check.
                if (!(ActiveControl is Button))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    SelectNextControl(ActiveControl, true, true, true, true);
                }
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // Closing here leaves valor as it was, normally empty.
                Close();
                return;
            }
            // Alt+F4 is marked handled and suppressed with no other action.
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
        }

        private void txtValor_Leave(object sender, EventArgs e)
        {
            // A pasted number may bring separators; only its digits are kept.
            txtValor.Text = new string(txtValor.Text.Where(char.IsDigit).ToArray());
            // Zero digits is accepted so the field can be left blank. Example: a pasted
            // 123.456.789-09 becomes 12345678909, length 11, and gets the CPF mask; 12 digits
            // fails, and focus goes back to the box with the mask cleared.
            if((txtValor.Text.Length != 11) && (txtValor.Text.Length != 14) && (txtValor.Text.Length > 0))
            {
                SmakDisplay.MostrarMensagem(SmakDisplay.Centralizar("CPF ou CNPJ informado é invalido"), SmakDisplay.Centralizar("Pressione Enter para continuar"));
                MessageBox.Show("CPF ou CNPJ informado é inválido",
                                    "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtValor.Mask = "";
                txtValor.Focus();
                txtValor.SelectAll();
                // Passes the same prompt as FormCpf_Load.
                SmakDisplay.MostrarMensagem("", SmakDisplay.Centralizar("Informe o CPF"));
                return;
            }
            // Mono empties the box and resets TextMaskFormat when the mask changes, so both are
            // put back after it.
            string digitos = txtValor.Text;
            // 11 digits get the CPF mask and 14 the CNPJ mask; any other non-zero length already
            // returned above.
            if(txtValor.Text.Length == 11)
            {
                txtValor.Mask = "000,000,000-00";
                txtValor.TextMaskFormat = MaskFormat.ExcludePromptAndLiterals;
                txtValor.Text = digitos;
                return;
            }
            if(txtValor.Text.Length == 14)
            {
                txtValor.Mask = "00,000,000/0000-00";
                txtValor.TextMaskFormat = MaskFormat.ExcludePromptAndLiterals;
                txtValor.Text = digitos;
            }
        }

        /// <summary>
        /// Clearing the mask lets the user edit bare digits of any length; the next Leave picks the
        /// mask again from the new length.
        /// </summary>
        private void txtValor_Enter(object sender, EventArgs e)
        {
            txtValor.Mask = "";
            txtValor.SelectAll();
            SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar("Informe o CPF"));
        }

        private void btnConfimar_Click(object sender, EventArgs e)
        {
            // Same length rule as txtValor_Leave, checked again so valor is only set from an
            // empty, 11-digit or 14-digit text.
            if ((txtValor.Text.Length != 11) && (txtValor.Text.Length != 14) && (txtValor.Text.Length > 0))
            {
                MessageBox.Show("CPF ou CNPJ informado é inválido",
                                    "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtValor.Mask = "";
                txtValor.Focus();
                txtValor.SelectAll();
                return;
            }
            this.valor = txtValor.Text;
            Close();
        }

        private void txtValor_TextChanged(object sender, EventArgs e)
        {
            // Mirrors every edit to the display, including the Text rewrites made in
            // txtValor_Leave.
            SmakDisplay.MostrarMensagem(txtValor.Text, null);
        }

        private void FormCpf_Load(object sender, EventArgs e)
        {
            SmakDisplay.MostrarMensagem("", SmakDisplay.Centralizar("Informe o CPF"));
        }

        private void btnConfimar_Enter(object sender, EventArgs e)
        {
            SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar("Pessione Enter para confimar"));
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, if one was created, before the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            txtValor = new MaskedTextBox();
            btnConfimar = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // txtValor
            // 
            txtValor.BorderStyle = BorderStyle.FixedSingle;
          
            txtValor.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtValor.Location = new Point(12, 79);
            txtValor.Name = "txtValor";
            txtValor.Size = new Size(233, 27);
            txtValor.TabIndex = 0;
            txtValor.TextMaskFormat = MaskFormat.ExcludePromptAndLiterals;
            txtValor.TextChanged += txtValor_TextChanged;
            txtValor.Enter += txtValor_Enter;
            txtValor.KeyPress += txtValor_KeyPress;
            txtValor.Leave += txtValor_Leave;
            // 
            // btnConfimar
            // 
            btnConfimar.BackColor = Color.SeaGreen;
            btnConfimar.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfimar.ForeColor = SystemColors.Control;
            btnConfimar.Location = new Point(251, 73);
            btnConfimar.Name = "btnConfimar";
            btnConfimar.Size = new Size(103, 37);
            btnConfimar.TabIndex = 1;
            btnConfimar.Text = "Confirmar";
            btnConfimar.UseVisualStyleBackColor = false;
            btnConfimar.Click += btnConfimar_Click;
            btnConfimar.Enter += btnConfimar_Enter;
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(366, 52);
            pnlCabecalho.TabIndex = 100;
            // 
            // lblCabecalho
            // 
            lblCabecalho.AutoSize = true;
            lblCabecalho.BackColor = Color.Transparent;
            lblCabecalho.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblCabecalho.ForeColor = Color.White;
            lblCabecalho.Location = new Point(18, 12);
            lblCabecalho.Name = "lblCabecalho";
            lblCabecalho.Size = new Size(120, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "CPF/CNPJ";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(366, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormCpf
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(366, 127);
            Controls.Add(btnConfimar);
            Controls.Add(txtValor);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormCpf";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "CPF/CNPJ";
            Load += FormCpf_Load;
            KeyDown += FormCpf_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
