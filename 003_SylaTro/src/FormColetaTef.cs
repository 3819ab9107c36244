/*
 * Prompts for one TEF value under a message and enforces the length bounds it is given. Enter
 * routes through btnConfirmar.PerformClick, so keyboard and mouse share the same length check.
 * After it closes, the caller reads Valor, which stays "" unless the check passed.
 */
using SylaTro.Components;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Collects one field the TEF asks for. Valor is set and DialogResult is OK only when the text
    /// has between tamMin and tamMax characters; Escape closes with Cancel.
    /// </summary>
    public class FormColetaTef : Form
    {
        public string Valor = "";
        private short tamMin;
        private short tamMax;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblMensagem;
        private TextBox txtValor;
        private Button btnConfirmar;

        public FormColetaTef(string mensagem, short tamMin, short tamMax, bool mascarar)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            lblMensagem.Text = mensagem;
            this.tamMin = tamMin;
            this.tamMax = tamMax;
            // A zero maximum means the library set no limit.
            if (tamMax > 0)
                txtValor.MaxLength = tamMax;
            // When mascarar is true, typed characters are hidden as password characters.
            txtValor.UseSystemPasswordChar = mascarar;
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            // With tamMin 4 and tamMax 0 only the minimum applies, so "123" is rejected with
            // "Informe ao menos 4 caracteres."; with tamMax 6 as well, MaxLength already stops
            // typing past 6.
            if (txtValor.Text.Length < tamMin || (tamMax > 0 && txtValor.Text.Length > tamMax))
            {
                MessageBox.Show(tamMax > 0 ? "Informe de " + tamMin + " a " + tamMax + " caracteres." : "Informe ao menos " + tamMin + " caracteres.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtValor.Focus();
                txtValor.SelectAll();
                return;
            }
            Valor = txtValor.Text;
            // On a modal form, setting DialogResult closes it.
            DialogResult = DialogResult.OK;
        }

        private void FormColetaTef_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // PerformClick makes Enter go through the same validation as clicking the button.
                btnConfirmar.PerformClick();
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
                return;
            }
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                // Alt+F4 is only marked handled, with no action.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            lblMensagem = new Label();
            txtValor = new TextBox();
            btnConfirmar = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // lblMensagem
            // 
            lblMensagem.Font = new Font("Segoe UI Semibold", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblMensagem.Location = new Point(12, 61);
            lblMensagem.Name = "lblMensagem";
            lblMensagem.Size = new Size(386, 60);
            lblMensagem.TabIndex = 2;
            lblMensagem.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtValor
            // 
            txtValor.BorderStyle = BorderStyle.FixedSingle;
            txtValor.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtValor.Location = new Point(12, 130);
            txtValor.Name = "txtValor";
            txtValor.Size = new Size(277, 27);
            txtValor.TabIndex = 0;
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = Color.SeaGreen;
            btnConfirmar.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = SystemColors.Control;
            btnConfirmar.Location = new Point(295, 124);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new Size(103, 37);
            btnConfirmar.TabIndex = 1;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(410, 52);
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
            lblCabecalho.Text = "TEF";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(410, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormColetaTef
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(410, 175);
            Controls.Add(btnConfirmar);
            Controls.Add(txtValor);
            Controls.Add(lblMensagem);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormColetaTef";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "TEF";
            KeyDown += FormColetaTef_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
