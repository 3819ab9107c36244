/*
 * Shows a borderless window with a title header, one line of status text and a bar. The title goes
 * into both the header label and the window text. The number of steps fixes the bar's Maximum
 * once. Each AlterarProgresso call replaces the text, sets the bar and repaints at once.
 */
using SylaTro.Components;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Non-modal progress window for the fiscal batches (resend and cancel). The caller shows it,
    /// moves it with AlterarProgresso and disposes it at the end.
    /// </summary>
    public class FormProgresso : Form
    {
        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblTexto;
        private ProgressBar pbProgresso;

        /// <summary>
        /// total is the number of steps; the bar is full when atual reaches it.
        /// </summary>
        public FormProgresso(string titulo, int total)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.lblCabecalho.Text = titulo;
            this.Text = titulo;
            // A total of 0 or less becomes 1, so a negative Maximum is never set and an empty
            // batch still has a one-step bar.
            this.pbProgresso.Maximum = Math.Max(1, total);
        }

        /// <summary>
        /// atual outside 0..total is clamped to the bar's range.
        /// </summary>
        public void AlterarProgresso(string texto, int atual)
        {
            this.lblTexto.Text = texto;
            // For example, with Maximum 10, atual 12 becomes 10 and atual -1 becomes 0. This keeps
            // the ProgressBar from throwing on an out-of-range Value.
            this.pbProgresso.Value = Math.Max(0, Math.Min(this.pbProgresso.Maximum, atual));
            // Refresh repaints synchronously, so the update shows even if the caller keeps the UI
            // thread busy.
            this.Refresh();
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
            lblTexto = new Label();
            pbProgresso = new ProgressBar();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // lblTexto
            // 
            lblTexto.AutoSize = true;
            lblTexto.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTexto.Location = new Point(12, 70);
            lblTexto.Name = "lblTexto";
            lblTexto.Size = new Size(100, 21);
            lblTexto.TabIndex = 0;
            lblTexto.Text = "Aguarde...";
            // 
            // pbProgresso
            // 
            pbProgresso.Location = new Point(12, 102);
            pbProgresso.Name = "pbProgresso";
            pbProgresso.Size = new Size(416, 28);
            pbProgresso.TabIndex = 1;
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(440, 52);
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
            lblCabecalho.Text = "Progresso";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(440, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormProgresso
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(440, 148);
            ControlBox = false;
            Controls.Add(pbProgresso);
            Controls.Add(lblTexto);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormProgresso";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Progresso";
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
