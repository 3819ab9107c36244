/*
 * Shows a borderless, centered notice that a looked-up code was not found, with that code below
 * the message, and closes on Escape, Enter or the OK button. It returns nothing to the caller and
 * only informs.
 */
using SylaTro.Components;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// "Product not found" notice with the code that was looked up. Escape or Enter closes it.
    /// </summary>
    public class FormNaoEncontrado : Form
    {
        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblMensagem;
        private Label lblCodigo;
        private Button btnOk;

        public FormNaoEncontrado(string codigo)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            // This runs after InitializeComponent, so the caller's code replaces the designer
            // placeholder "Código:" in the label.
            lblCodigo.Text = "Código: " + codigo;
        }

        /// <summary>
        /// KeyPreview is on, so this handler sees Escape and Enter before the focused OK button
        /// does and closes the form either way.
        /// </summary>
        private void FormNaoEncontrado_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
                return;
            }
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            lblMensagem = new Label();
            lblCodigo = new Label();
            btnOk = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // lblMensagem
            // 
            lblMensagem.AutoSize = true;
            lblMensagem.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblMensagem.ForeColor = Color.FromArgb(178, 58, 50);
            lblMensagem.Location = new Point(12, 70);
            lblMensagem.Name = "lblMensagem";
            lblMensagem.Size = new Size(251, 30);
            lblMensagem.TabIndex = 0;
            lblMensagem.Text = "Produto não encontrado";
            // 
            // lblCodigo
            // 
            lblCodigo.AutoSize = true;
            lblCodigo.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblCodigo.Location = new Point(14, 108);
            lblCodigo.Name = "lblCodigo";
            lblCodigo.Size = new Size(62, 21);
            lblCodigo.TabIndex = 1;
            lblCodigo.Text = "Código:";
            // 
            // btnOk
            // 
            btnOk.BackColor = Color.FromArgb(94, 107, 130);
            btnOk.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnOk.ForeColor = SystemColors.Control;
            btnOk.Location = new Point(12, 146);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(342, 40);
            btnOk.TabIndex = 2;
            btnOk.Text = "OK (ESC)";
            btnOk.UseVisualStyleBackColor = false;
            btnOk.Click += btnOk_Click;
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
            lblCabecalho.Text = "Aviso";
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
            // FormNaoEncontrado
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(366, 200);
            Controls.Add(btnOk);
            Controls.Add(lblCodigo);
            Controls.Add(lblMensagem);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormNaoEncontrado";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Produto não encontrado";
            KeyDown += FormNaoEncontrado_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
