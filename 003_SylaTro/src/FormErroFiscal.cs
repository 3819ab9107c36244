/*
 * Shows an error message passed to the constructor in a read-only rich text box inside a
 * borderless dialog. The text is stored in erro and copied into the box only when the form is
 * shown. Escape closes the dialog, and nothing is returned to the caller.
 */
using SylaTro.Components;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    public class FormErroFiscal : Form
    {
        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private RichTextBox txtErro;
        private string erro = "";
        public FormErroFiscal(string erro)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.erro = erro;
        }

        /// <summary>
        /// KeyPreview routes keys here first. Alt+F4 is marked handled with no other action, while
        /// Escape closes the dialog.
        /// </summary>
        private void FormErroFiscal_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
            }
        }

        private void FormErroFiscal_Shown(object sender, EventArgs e)
        {
            // Runs after construction and styling, so the box is filled only once the form is on
            // screen.
            this.txtErro.Text = this.erro;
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            txtErro = new RichTextBox();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // txtErro
            // 
            txtErro.BorderStyle = BorderStyle.FixedSingle;
            txtErro.Location = new Point(12, 64);
            txtErro.Name = "txtErro";
            txtErro.ReadOnly = true;
            txtErro.Size = new Size(566, 281);
            txtErro.TabIndex = 0;
            txtErro.Text = "";
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(590, 52);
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
            lblCabecalho.Text = "Erro Fiscal";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(590, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormErroFiscal
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(590, 357);
            Controls.Add(txtErro);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormErroFiscal";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Erro Fiscal";
            Shown += FormErroFiscal_Shown;
            KeyDown += FormErroFiscal_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
