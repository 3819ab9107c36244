/*
 * Shows a borderless modal keypad that collects one value: either an amount read through
 * MascaraMoedaTextBox, or a digit string of length 0, 11 or 14. The constructor styles the form,
 * picks the mode and points the TecladoNumericoTouch at txtValor, so on-screen keys and the
 * physical keyboard edit the same box. Enter goes through Confirmar, which closes the form only
 * after the value passes its check. Escape and Voltar close the form with confirmado still false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SylaTro.Components;

namespace SylaTro.Touch
{
    /// <summary>
    /// One value typed on the touch keypad: an amount (moeda, filled from the right like
    /// MascaraMoedaTextBox) or a CPF/CNPJ (0, 11 or 14 digits, as FormCpf). The caller reads
    /// confirmado, then valorMoeda or valor; Voltar leaves confirmado false.
    /// </summary>
    public class FormTecladoTouch : Form
    {
        public bool confirmado = false;
        /// <summary>
        /// Digits only, set on Confirmar. Stays "" for an amount.
        /// </summary>
        public string valor = "";
        public decimal valorMoeda = 0;

        private bool moeda;
        private MascaraMoedaTextBox mascara;

        private System.ComponentModel.IContainer components = null;
        private Panel panelHeader;
        private Label lblTitulo;
        private Panel panelAcento;
        private Panel panelCampo;
        private Label lblRotulo;
        private TextBox txtValor;
        private Label lblMsg;
        private TecladoNumericoTouch teclado;
        private TableLayoutPanel tableBotoes;
        private Button btnConfirmar;
        private Button btnVoltar;

        public FormTecladoTouch(string titulo, string rotulo, bool moeda)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this, ModoEstilo.Toque);
            this.moeda = moeda;
            lblTitulo.Text = titulo;
            lblRotulo.Text = rotulo;
            this.Text = titulo;
            // In amount mode the mask handles the text, so MaxLength keeps its default. In
            // document mode the box is capped at 14 characters, the longest length Confirmar
            // accepts.
            if (moeda)
            {
                mascara = new MascaraMoedaTextBox(txtValor, 2);
            }
            else
            {
                txtValor.MaxLength = 14;
            }
            teclado.Alvo = txtValor;
        }

        private void FormTecladoTouch_Shown(object sender, EventArgs e)
        {
            txtValor.Focus();
            txtValor.SelectionStart = txtValor.Text.Length;
        }

        private void FormTecladoTouch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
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
            // Alt+F4 is marked handled and its key press suppressed, as with Enter and Escape, but
            // no action follows it.
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void txtValor_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and control characters such as Backspace get through; any other typed
            // character is discarded.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            if (moeda)
            {
                // The amount is taken from the mask rather than parsed from txtValor.Text.
                valorMoeda = mascara.ObterValor();
            }
            else
            {
                // Empty means no CPF; any other length than a CPF or a CNPJ is refused here.
                if (txtValor.Text.Length != 0 && txtValor.Text.Length != 11 && txtValor.Text.Length != 14)
                {
                    // The form stays open with this message shown. For example, a 12-digit entry
                    // stops here, while an entry of 0, 11 or 14 digits goes on to valor.
                    lblMsg.Text = "CPF ou CNPJ informado é inválido";
                    txtValor.Focus();
                    return;
                }
                valor = txtValor.Text;
            }
            confirmado = true;
            Close();
        }

        private void btnVoltar_Click(object sender, EventArgs e)
        {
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
        /// Controls are added fill-first and header last, so WinForms docks the header, the accent
        /// strip, the button row and the left field panel before the keypad fills the remaining
        /// space. KeyPreview lets the form's KeyDown see Enter and Escape before txtValor does.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblTitulo = new Label();
            this.panelAcento = new Panel();
            this.panelCampo = new Panel();
            this.lblRotulo = new Label();
            this.txtValor = new TextBox();
            this.lblMsg = new Label();
            this.teclado = new TecladoNumericoTouch();
            this.tableBotoes = new TableLayoutPanel();
            this.btnConfirmar = new Button();
            this.btnVoltar = new Button();
            this.panelHeader.SuspendLayout();
            this.panelCampo.SuspendLayout();
            this.tableBotoes.SuspendLayout();
            this.SuspendLayout();

            this.panelHeader.BackColor = Color.FromArgb(35, 50, 82);
            this.panelHeader.Controls.Add(this.lblTitulo);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(780, 64);
            this.panelHeader.TabIndex = 0;

            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitulo.ForeColor = Color.White;
            this.lblTitulo.Location = new Point(24, 12);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(90, 37);
            this.lblTitulo.TabIndex = 0;

            this.panelAcento.BackColor = Color.FromArgb(90, 118, 168);
            this.panelAcento.Dock = DockStyle.Top;
            this.panelAcento.Location = new Point(0, 64);
            this.panelAcento.Name = "panelAcento";
            this.panelAcento.Size = new Size(780, 3);
            this.panelAcento.TabIndex = 1;

            this.panelCampo.BackColor = Color.FromArgb(238, 241, 246);
            this.panelCampo.Controls.Add(this.lblMsg);
            this.panelCampo.Controls.Add(this.txtValor);
            this.panelCampo.Controls.Add(this.lblRotulo);
            this.panelCampo.Dock = DockStyle.Left;
            this.panelCampo.Location = new Point(0, 67);
            this.panelCampo.Name = "panelCampo";
            this.panelCampo.Size = new Size(380, 401);
            this.panelCampo.TabIndex = 2;

            this.lblRotulo.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblRotulo.ForeColor = Color.FromArgb(35, 50, 82);
            this.lblRotulo.Location = new Point(24, 24);
            this.lblRotulo.Name = "lblRotulo";
            this.lblRotulo.Size = new Size(332, 90);
            this.lblRotulo.TabIndex = 0;

            this.txtValor.BorderStyle = BorderStyle.FixedSingle;
            this.txtValor.Font = new Font("Segoe UI", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.txtValor.Location = new Point(24, 120);
            this.txtValor.Name = "txtValor";
            this.txtValor.Size = new Size(332, 50);
            this.txtValor.TabIndex = 1;
            this.txtValor.TextAlign = HorizontalAlignment.Right;
            this.txtValor.KeyPress += new KeyPressEventHandler(this.txtValor_KeyPress);

            this.lblMsg.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblMsg.ForeColor = Color.FromArgb(178, 58, 50);
            this.lblMsg.Location = new Point(24, 190);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(332, 60);
            this.lblMsg.TabIndex = 2;

            this.teclado.Dock = DockStyle.Fill;
            this.teclado.Location = new Point(380, 67);
            this.teclado.Name = "teclado";
            this.teclado.Padding = new Padding(12);
            this.teclado.Size = new Size(400, 401);
            this.teclado.TabIndex = 3;

            this.tableBotoes.BackColor = Color.FromArgb(238, 241, 246);
            this.tableBotoes.ColumnCount = 2;
            this.tableBotoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableBotoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableBotoes.Controls.Add(this.btnConfirmar, 0, 0);
            this.tableBotoes.Controls.Add(this.btnVoltar, 1, 0);
            this.tableBotoes.Dock = DockStyle.Bottom;
            this.tableBotoes.Location = new Point(0, 468);
            this.tableBotoes.Name = "tableBotoes";
            this.tableBotoes.Padding = new Padding(12);
            this.tableBotoes.RowCount = 1;
            this.tableBotoes.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableBotoes.Size = new Size(780, 100);
            this.tableBotoes.TabIndex = 4;

            this.btnConfirmar.BackColor = Color.FromArgb(33, 140, 88);
            this.btnConfirmar.Cursor = Cursors.Hand;
            this.btnConfirmar.Dock = DockStyle.Fill;
            this.btnConfirmar.FlatStyle = FlatStyle.Flat;
            this.btnConfirmar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnConfirmar.ForeColor = Color.White;
            this.btnConfirmar.Margin = new Padding(7);
            this.btnConfirmar.Name = "btnConfirmar";
            this.btnConfirmar.TabIndex = 0;
            this.btnConfirmar.TabStop = false;
            this.btnConfirmar.Text = "Confirmar";
            this.btnConfirmar.UseVisualStyleBackColor = false;
            this.btnConfirmar.Click += new EventHandler(this.btnConfirmar_Click);

            this.btnVoltar.BackColor = Color.White;
            this.btnVoltar.Cursor = Cursors.Hand;
            this.btnVoltar.Dock = DockStyle.Fill;
            this.btnVoltar.FlatAppearance.BorderColor = Color.FromArgb(224, 191, 188);
            this.btnVoltar.FlatStyle = FlatStyle.Flat;
            this.btnVoltar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnVoltar.ForeColor = Color.FromArgb(178, 58, 50);
            this.btnVoltar.Margin = new Padding(7);
            this.btnVoltar.Name = "btnVoltar";
            this.btnVoltar.TabIndex = 1;
            this.btnVoltar.TabStop = false;
            this.btnVoltar.Text = "Voltar";
            this.btnVoltar.UseVisualStyleBackColor = false;
            this.btnVoltar.Click += new EventHandler(this.btnVoltar_Click);

            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(35, 50, 82);
            this.ClientSize = new Size(780, 568);
            this.ControlBox = false;
            this.Controls.Add(this.teclado);
            this.Controls.Add(this.panelCampo);
            this.Controls.Add(this.tableBotoes);
            this.Controls.Add(this.panelAcento);
            this.Controls.Add(this.panelHeader);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTecladoTouch";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Shown += new EventHandler(this.FormTecladoTouch_Shown);
            this.KeyDown += new KeyEventHandler(this.FormTecladoTouch_KeyDown);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelCampo.ResumeLayout(false);
            this.panelCampo.PerformLayout();
            this.tableBotoes.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
