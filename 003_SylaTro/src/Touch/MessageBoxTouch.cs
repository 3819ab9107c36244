/*
 * Shows a message in a borderless, topmost dialog with either a single OK button or Sim and Não.
 * The constructor picks which buttons are visible and resizes the three table columns to match.
 * Every button, and the Escape key, ends in Responder, which sets DialogResult and closes, so
 * ShowDialog returns the answer given.
 */
using SylaTro.Components;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro.Touch
{
    /// <summary>
    /// Touch message box: large buttons for OK or Sim/Não. ShowDialog returns OK, Yes or No as
    /// pressed; Escape answers No (YesNo) or OK.
    /// </summary>
    public class MessageBoxTouch : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panelHeader;
        private Label lblTitulo;
        private Panel panelAcento;
        private Label lblMensagem;
        private TableLayoutPanel tableBotoes;
        private Button btnSim;
        private Button btnNao;
        private Button btnOk;

        /// <summary>
        /// Kept from the constructor because Shown and KeyDown both choose by it, for the focused
        /// button and for the Escape answer.
        /// </summary>
        private readonly MessageBoxButtons botoes;

        /// <summary>
        /// Only OK and YesNo are offered; any other choice shows the OK button.
        /// </summary>
        public MessageBoxTouch(string mensagem, string titulo, MessageBoxButtons botoes)
        {
            InitializeComponent();
            this.botoes = botoes;
            lblTitulo.Text = titulo;
            lblMensagem.Text = mensagem;
            this.Text = titulo;

            // Any other MessageBoxButtons value, such as YesNoCancel or OKCancel, falls to the
            // OK-only layout.
            bool simNao = botoes == MessageBoxButtons.YesNo;
            btnSim.Visible = simNao;
            btnNao.Visible = simNao;
            btnOk.Visible = !simNao;
            // One button fills the whole row; two share it.
            tableBotoes.ColumnStyles[0].Width = simNao ? 50F : 0F;
            tableBotoes.ColumnStyles[1].Width = simNao ? 50F : 0F;
            tableBotoes.ColumnStyles[2].Width = simNao ? 0F : 100F;

            EstiloPdv.Aplicar(this, ModoEstilo.Toque);

            btnSim.Click += delegate { Responder(DialogResult.Yes); };
            btnNao.Click += delegate { Responder(DialogResult.No); };
            btnOk.Click += delegate { Responder(DialogResult.OK); };
        }

        /// <summary>
        /// With Não focused, Enter clicks it, because this form's KeyDown does not handle Enter; a
        /// stray Enter therefore answers No.
        /// </summary>
        private void MessageBoxTouch_Shown(object sender, EventArgs e)
        {
            // Não is the default answer, as in the keyboard question (Button2).
            if (botoes == MessageBoxButtons.YesNo)
                btnNao.Focus();
            else
                btnOk.Focus();
        }

        private void MessageBoxTouch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Responder(botoes == MessageBoxButtons.YesNo ? DialogResult.No : DialogResult.OK);
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void Responder(DialogResult resultado)
        {
            // Set before Close, so ShowDialog returns the button pressed.
            DialogResult = resultado;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column 2 starts at 0 percent here; the constructor rewrites all three widths after this
        /// runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblTitulo = new Label();
            this.panelAcento = new Panel();
            this.lblMensagem = new Label();
            this.tableBotoes = new TableLayoutPanel();
            this.btnSim = new Button();
            this.btnNao = new Button();
            this.btnOk = new Button();
            this.panelHeader.SuspendLayout();
            this.tableBotoes.SuspendLayout();
            this.SuspendLayout();

            this.panelHeader.BackColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.panelHeader.Controls.Add(this.lblTitulo);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(620, 64);
            this.panelHeader.TabIndex = 0;

            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitulo.ForeColor = System.Drawing.Color.White;
            this.lblTitulo.Location = new Point(24, 12);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(90, 37);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "Aviso";

            this.panelAcento.BackColor = System.Drawing.Color.FromArgb(90, 118, 168);
            this.panelAcento.Dock = DockStyle.Top;
            this.panelAcento.Location = new Point(0, 64);
            this.panelAcento.Name = "panelAcento";
            this.panelAcento.Size = new Size(620, 3);
            this.panelAcento.TabIndex = 1;

            this.lblMensagem.BackColor = System.Drawing.Color.FromArgb(238, 241, 246);
            this.lblMensagem.Dock = DockStyle.Fill;
            this.lblMensagem.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblMensagem.ForeColor = System.Drawing.Color.FromArgb(28, 38, 56);
            this.lblMensagem.Location = new Point(0, 67);
            this.lblMensagem.Name = "lblMensagem";
            this.lblMensagem.Padding = new Padding(24, 18, 24, 18);
            this.lblMensagem.Size = new Size(620, 215);
            this.lblMensagem.TabIndex = 2;
            this.lblMensagem.TextAlign = ContentAlignment.MiddleCenter;

            this.tableBotoes.BackColor = System.Drawing.Color.FromArgb(238, 241, 246);
            this.tableBotoes.ColumnCount = 3;
            this.tableBotoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableBotoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableBotoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 0F));
            this.tableBotoes.Controls.Add(this.btnSim, 0, 0);
            this.tableBotoes.Controls.Add(this.btnNao, 1, 0);
            this.tableBotoes.Controls.Add(this.btnOk, 2, 0);
            this.tableBotoes.Dock = DockStyle.Bottom;
            this.tableBotoes.Location = new Point(0, 282);
            this.tableBotoes.Name = "tableBotoes";
            this.tableBotoes.Padding = new Padding(18, 6, 18, 18);
            this.tableBotoes.RowCount = 1;
            this.tableBotoes.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableBotoes.Size = new Size(620, 110);
            this.tableBotoes.TabIndex = 3;

            this.btnSim.Dock = DockStyle.Fill;
            this.btnSim.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnSim.Margin = new Padding(7);
            this.btnSim.Name = "btnSim";
            this.btnSim.TabIndex = 0;
            this.btnSim.Text = "Sim";
            this.btnSim.UseVisualStyleBackColor = true;

            this.btnNao.Dock = DockStyle.Fill;
            this.btnNao.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnNao.Margin = new Padding(7);
            this.btnNao.Name = "btnNao";
            this.btnNao.TabIndex = 1;
            this.btnNao.Text = "Não";
            this.btnNao.UseVisualStyleBackColor = true;

            this.btnOk.Dock = DockStyle.Fill;
            this.btnOk.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Margin = new Padding(7);
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;

            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.ClientSize = new Size(620, 392);
            this.ControlBox = false;
            this.Controls.Add(this.lblMensagem);
            this.Controls.Add(this.tableBotoes);
            this.Controls.Add(this.panelAcento);
            this.Controls.Add(this.panelHeader);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageBoxTouch";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Aviso";
            this.TopMost = true;
            this.Shown += new EventHandler(this.MessageBoxTouch_Shown);
            this.KeyDown += new KeyEventHandler(this.MessageBoxTouch_KeyDown);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.tableBotoes.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
