/*
 * A borderless dialog that only collects a typed key into the public chave field and then closes;
 * it does not check the key itself. KeyPreview is on, so FormAuth_KeyDown sees every key before
 * the focused control does. Escape and the Sair button both go through Sair. Only
 * btnConfirmar_Click can leave a non-empty value behind.
 */
using SylaTro.Components;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Asks for the licence key by hand. The caller validates it; chave stays "" after Escape or an
    /// empty confirm.
    /// </summary>
    public class FormAuth : Form
    {
        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblChave;
        private TextBox txtChave;
        private Button btnConfirmar;
        private Button btnSair;

        /// <summary>
        /// Read by the caller once the form has closed; it is either "" or the trimmed, non-blank
        /// text typed in.
        /// </summary>
        public string chave = "";

        public FormAuth()
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
        }

        private void FormAuth_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on anything but a button moves focus on in tab order, from the text box to
            // Confirmar. On a button it is let through, so the button is pressed.
            if (e.KeyCode == Keys.Return && !(ActiveControl is Button))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, true, true, true, true);
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Sair();
                return;
            }
            // Alt+F4 is marked handled and suppressed, which leaves Escape and the two buttons as
            // the keyboard's ways out.
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            // Whitespace-only text counts as blank, so it is refused with a warning and focus goes
            // back to the text box with the form still open.
            if (txtChave.Text.Trim().Length == 0)
            {
                MessageBox.Show("Informe a chave de liberação.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtChave.Focus();
                return;
            }
            chave = txtChave.Text.Trim();
            Close();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            Sair();
        }

        private void Sair()
        {
            // Cleared before closing so that text typed before leaving never reaches the caller.
            chave = "";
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
            lblChave = new Label();
            txtChave = new TextBox();
            btnConfirmar = new Button();
            btnSair = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // lblChave
            // 
            lblChave.AutoSize = true;
            lblChave.Location = new Point(12, 64);
            lblChave.Name = "lblChave";
            lblChave.Size = new Size(160, 17);
            lblChave.TabIndex = 2;
            lblChave.Text = "Chave de liberação";
            // 
            // txtChave
            // 
            txtChave.BorderStyle = BorderStyle.FixedSingle;
            txtChave.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtChave.Location = new Point(12, 86);
            txtChave.Multiline = true;
            txtChave.Name = "txtChave";
            txtChave.Size = new Size(440, 80);
            txtChave.TabIndex = 0;
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = Color.SeaGreen;
            btnConfirmar.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = SystemColors.Control;
            btnConfirmar.Location = new Point(240, 178);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new Size(103, 37);
            btnConfirmar.TabIndex = 1;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnSair
            // 
            btnSair.BackColor = Color.FromArgb(94, 107, 130);
            btnSair.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnSair.ForeColor = SystemColors.Control;
            btnSair.Location = new Point(349, 178);
            btnSair.Name = "btnSair";
            btnSair.Size = new Size(103, 37);
            btnSair.TabIndex = 2;
            btnSair.Text = "Sair";
            btnSair.UseVisualStyleBackColor = false;
            btnSair.Click += btnSair_Click;
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(464, 52);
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
            lblCabecalho.Size = new Size(190, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Liberação do sistema";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(464, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormAuth
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(464, 227);
            Controls.Add(btnSair);
            Controls.Add(btnConfirmar);
            Controls.Add(txtChave);
            Controls.Add(lblChave);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormAuth";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Liberação do sistema";
            KeyDown += FormAuth_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
