/*
 * Shows a borderless touch menu with three buttons and reports the choice through funcao. Both
 * cancel buttons share ButtonOpcao_Click, which reads the TipoAjuda stored in the button's Tag.
 * Voltar, from the button or Escape, resets funcao to Voltar before closing. KeyPreview lets the
 * form see keys first, there is no control box, and Alt+F4 is swallowed, so the system keys do not
 * close the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SylaTro.Components;

namespace SylaTro.AutoAtendimento
{
    /// <summary>
    /// Staff menu of the kiosk, opened by Ajuda after a login. The caller reads funcao after it
    /// closes.
    /// </summary>
    public class FormAutoCaixaAjuda : Form
    {
        /// <summary>
        /// Starts as Voltar: default(TipoAjuda) is CancelamentoItem, and closing without a choice
        /// must do nothing.
        /// </summary>
        public TipoAjuda funcao = TipoAjuda.Voltar;

        private System.ComponentModel.IContainer components = null;
        private Panel panelHeader;
        private Label lblTitulo;
        private Label lblSubtitulo;
        private Panel panelAcento;
        private TableLayoutPanel tableOpcoes;
        private Button btnCancelarItem;
        private Button btnCancelarVenda;
        private Button btnVoltar;

        public FormAutoCaixaAjuda()
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this, ModoEstilo.Toque);

            // The Tag carries the choice, as in FormOpcoesTouch; Voltar has its own handler.
            btnCancelarItem.Tag = TipoAjuda.CancelamentoItem;
            btnCancelarItem.Click += ButtonOpcao_Click;
            btnCancelarVenda.Tag = TipoAjuda.CancelarVenda;
            btnCancelarVenda.Click += ButtonOpcao_Click;
            btnVoltar.Click += ButtonVoltar_Click;
        }

        private void ButtonOpcao_Click(object sender, EventArgs e)
        {
            // Works only for buttons whose Tag holds a TipoAjuda, as set in the constructor.
            funcao = (TipoAjuda)((Button)sender).Tag;
            Close();
        }

        private void ButtonVoltar_Click(object sender, EventArgs e)
        {
            Voltar();
        }

        /// <summary>
        /// KeyPreview makes this run before the focused control sees the key; Handled and
        /// SuppressKeyPress keep the key from reaching the focused button.
        /// </summary>
        private void FormAutoCaixaAjuda_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Voltar();
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void Voltar()
        {
            // Sets Voltar explicitly, overwriting any earlier value before closing.
            funcao = TipoAjuda.Voltar;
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

        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblSubtitulo = new Label();
            this.lblTitulo = new Label();
            this.panelAcento = new Panel();
            this.tableOpcoes = new TableLayoutPanel();
            this.btnCancelarItem = new Button();
            this.btnCancelarVenda = new Button();
            this.btnVoltar = new Button();
            this.panelHeader.SuspendLayout();
            this.tableOpcoes.SuspendLayout();
            this.SuspendLayout();

            this.panelHeader.BackColor = Color.FromArgb(35, 50, 82);
            this.panelHeader.Controls.Add(this.lblSubtitulo);
            this.panelHeader.Controls.Add(this.lblTitulo);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(780, 78);
            this.panelHeader.TabIndex = 0;

            this.lblSubtitulo.AutoSize = true;
            this.lblSubtitulo.Font = new Font("Segoe UI", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSubtitulo.ForeColor = Color.FromArgb(154, 169, 196);
            this.lblSubtitulo.Location = new Point(26, 47);
            this.lblSubtitulo.Name = "lblSubtitulo";
            this.lblSubtitulo.Size = new Size(240, 19);
            this.lblSubtitulo.TabIndex = 1;
            this.lblSubtitulo.Text = "Toque na opção desejada";

            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitulo.ForeColor = Color.White;
            this.lblTitulo.Location = new Point(24, 10);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(90, 37);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "Ajuda";

            this.panelAcento.BackColor = Color.FromArgb(90, 118, 168);
            this.panelAcento.Dock = DockStyle.Top;
            this.panelAcento.Location = new Point(0, 78);
            this.panelAcento.Name = "panelAcento";
            this.panelAcento.Size = new Size(780, 3);
            this.panelAcento.TabIndex = 1;

            this.tableOpcoes.BackColor = Color.FromArgb(238, 241, 246);
            this.tableOpcoes.ColumnCount = 3;
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            this.tableOpcoes.Controls.Add(this.btnCancelarItem, 0, 0);
            this.tableOpcoes.Controls.Add(this.btnCancelarVenda, 1, 0);
            this.tableOpcoes.Controls.Add(this.btnVoltar, 2, 0);
            this.tableOpcoes.Dock = DockStyle.Fill;
            this.tableOpcoes.Location = new Point(0, 81);
            this.tableOpcoes.Name = "tableOpcoes";
            this.tableOpcoes.Padding = new Padding(18);
            this.tableOpcoes.RowCount = 1;
            this.tableOpcoes.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableOpcoes.Size = new Size(780, 219);
            this.tableOpcoes.TabIndex = 2;

            this.btnCancelarItem.BackColor = Color.White;
            this.btnCancelarItem.Cursor = Cursors.Hand;
            this.btnCancelarItem.Dock = DockStyle.Fill;
            this.btnCancelarItem.FlatAppearance.BorderColor = Color.FromArgb(207, 215, 228);
            this.btnCancelarItem.FlatStyle = FlatStyle.Flat;
            this.btnCancelarItem.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelarItem.ForeColor = Color.FromArgb(35, 50, 82);
            this.btnCancelarItem.Margin = new Padding(7);
            this.btnCancelarItem.Name = "btnCancelarItem";
            this.btnCancelarItem.TabIndex = 0;
            this.btnCancelarItem.Text = "Cancelar Item";
            this.btnCancelarItem.UseVisualStyleBackColor = false;

            this.btnCancelarVenda.BackColor = Color.White;
            this.btnCancelarVenda.Cursor = Cursors.Hand;
            this.btnCancelarVenda.Dock = DockStyle.Fill;
            this.btnCancelarVenda.FlatAppearance.BorderColor = Color.FromArgb(207, 215, 228);
            this.btnCancelarVenda.FlatStyle = FlatStyle.Flat;
            this.btnCancelarVenda.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelarVenda.ForeColor = Color.FromArgb(35, 50, 82);
            this.btnCancelarVenda.Margin = new Padding(7);
            this.btnCancelarVenda.Name = "btnCancelarVenda";
            this.btnCancelarVenda.TabIndex = 1;
            this.btnCancelarVenda.Text = "Cancelar Compra";
            this.btnCancelarVenda.UseVisualStyleBackColor = false;

            this.btnVoltar.BackColor = Color.White;
            this.btnVoltar.Cursor = Cursors.Hand;
            this.btnVoltar.Dock = DockStyle.Fill;
            this.btnVoltar.FlatAppearance.BorderColor = Color.FromArgb(224, 191, 188);
            this.btnVoltar.FlatStyle = FlatStyle.Flat;
            this.btnVoltar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnVoltar.ForeColor = Color.FromArgb(178, 58, 50);
            this.btnVoltar.Margin = new Padding(7);
            this.btnVoltar.Name = "btnVoltar";
            this.btnVoltar.TabIndex = 2;
            this.btnVoltar.Text = "Voltar";
            this.btnVoltar.UseVisualStyleBackColor = false;

            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(35, 50, 82);
            this.ClientSize = new Size(780, 300);
            this.ControlBox = false;
            this.Controls.Add(this.tableOpcoes);
            this.Controls.Add(this.panelAcento);
            this.Controls.Add(this.panelHeader);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAutoCaixaAjuda";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Ajuda";
            this.KeyDown += new KeyEventHandler(this.FormAutoCaixaAjuda_KeyDown);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.tableOpcoes.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
