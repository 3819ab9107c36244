/*
 * Takes an operator code and password on a touch screen. TecladoNumericoTouch types into whichever
 * box last got focus. Confirmar passes both texts, with the TipoLiberacao given to the
 * constructor, to FormLiberacao.Verificar. A refusal or an exception keeps the form open with the
 * reason in lblMsg; only a null result from Verificar stores the user, sets autenticado and
 * closes. Escape and the Voltar button both close through Voltar, leaving autenticado false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SylaTro.Components;
using SylaTro.Models.Sqlite;

namespace SylaTro.Touch
{
    /// <summary>
    /// Touch twin of FormLiberacao: operator code and password typed on the keypad, checked by
    /// FormLiberacao.Verificar. The caller reads autenticado and usuario after it closes; Voltar
    /// leaves autenticado false.
    /// </summary>
    public class FormTouchLiberacao : Form
    {
        /// <summary>
        /// Becomes true only after Verificar returns no error; a refusal or an exception during the
        /// check leaves it false.
        /// </summary>
        public bool autenticado = false;
        /// <summary>
        /// The record Verificar found, set together with autenticado; it stays null until a confirm
        /// succeeds.
        /// </summary>
        public TSLC004 usuario;

        private TipoLiberacao tipo;

        private System.ComponentModel.IContainer components = null;
        private Panel panelHeader;
        private Label lblTitulo;
        private Label lblSubtitulo;
        private Panel panelAcento;
        private Panel panelCampos;
        private Label lblUsuario;
        private TextBox txtUsuario;
        private Label lblSenha;
        private TextBox txtSenha;
        private Label lblMsg;
        private TecladoNumericoTouch teclado;
        private TableLayoutPanel tableBotoes;
        private Button btnConfirmar;
        private Button btnVoltar;

        public FormTouchLiberacao(TipoLiberacao tipo)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this, ModoEstilo.Toque);
            this.tipo = tipo;
            lblSubtitulo.Text = FormLiberacao.Operacao(tipo);
            // The keypad types into whichever box was touched last.
            teclado.Alvo = txtUsuario;
            txtUsuario.Enter += delegate { teclado.Alvo = txtUsuario; };
            txtSenha.Enter += delegate { teclado.Alvo = txtSenha; };
        }

        private void FormTouchLiberacao_Shown(object sender, EventArgs e)
        {
            // Focus is requested in Shown because a control cannot take focus before its form is
            // visible.
            txtUsuario.Focus();
        }

        private void FormTouchLiberacao_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // KeyPreview is on, so keys reach this handler before the focused box;
                // SuppressKeyPress keeps Enter from also reaching the box.
                e.Handled = true;
                e.SuppressKeyPress = true;
                // Enter on the password confirms; on the code it moves to the password.
                if (ActiveControl == txtSenha)
                {
                    btnConfirmar.PerformClick();
                }
                else
                {
                    txtSenha.Focus();
                }
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Voltar();
                return;
            }
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void txtUsuario_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and control characters such as Backspace reach the code box, and
            // MaxLength stops it at 9 characters.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            try
            {
                TSLC004 encontrado;
                // Verificar returns null on success with encontrado filled; any other value is the
                // message to show.
                string erro = FormLiberacao.Verificar(txtUsuario.Text, txtSenha.Text, tipo, out encontrado);
                if (erro != null)
                {
                    // Shown on the form itself, so a refusal needs no extra touch to dismiss.
                    lblMsg.Text = erro;
                    // The keypad writes over the selection. Clearing the password and selecting
                    // the whole code means the next digit replaces the code instead of being
                    // appended to it.
                    txtSenha.Text = "";
                    txtUsuario.Focus();
                    txtUsuario.SelectAll();
                    return;
                }
                usuario = encontrado;
                autenticado = true;
                Close();
            }
            catch (Exception ex)
            {
                // The form stays open and autenticado stays false, so the operator can retry or
                // press Voltar.
                lblMsg.Text = "Erro: " + ex.Message;
            }
        }

        private void btnVoltar_Click(object sender, EventArgs e)
        {
            Voltar();
        }

        private void Voltar()
        {
            autenticado = false;
            usuario = null;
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
        /// Docked controls are laid out from the last added to the first. panelHeader takes the
        /// top, panelAcento sits under it, tableBotoes takes the bottom, panelCampos the left 380
        /// pixels, and teclado fills the rest. Changing the Controls.Add order changes this layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblSubtitulo = new Label();
            this.lblTitulo = new Label();
            this.panelAcento = new Panel();
            this.panelCampos = new Panel();
            this.lblUsuario = new Label();
            this.txtUsuario = new TextBox();
            this.lblSenha = new Label();
            this.txtSenha = new TextBox();
            this.lblMsg = new Label();
            this.teclado = new TecladoNumericoTouch();
            this.tableBotoes = new TableLayoutPanel();
            this.btnConfirmar = new Button();
            this.btnVoltar = new Button();
            this.panelHeader.SuspendLayout();
            this.panelCampos.SuspendLayout();
            this.tableBotoes.SuspendLayout();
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
            this.lblSubtitulo.Size = new Size(120, 19);
            this.lblSubtitulo.TabIndex = 1;

            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitulo.ForeColor = Color.White;
            this.lblTitulo.Location = new Point(24, 10);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(140, 37);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "Liberação";

            this.panelAcento.BackColor = Color.FromArgb(90, 118, 168);
            this.panelAcento.Dock = DockStyle.Top;
            this.panelAcento.Location = new Point(0, 78);
            this.panelAcento.Name = "panelAcento";
            this.panelAcento.Size = new Size(780, 3);
            this.panelAcento.TabIndex = 1;

            this.panelCampos.BackColor = Color.FromArgb(238, 241, 246);
            this.panelCampos.Controls.Add(this.lblMsg);
            this.panelCampos.Controls.Add(this.txtSenha);
            this.panelCampos.Controls.Add(this.lblSenha);
            this.panelCampos.Controls.Add(this.txtUsuario);
            this.panelCampos.Controls.Add(this.lblUsuario);
            this.panelCampos.Dock = DockStyle.Left;
            this.panelCampos.Location = new Point(0, 81);
            this.panelCampos.Name = "panelCampos";
            this.panelCampos.Size = new Size(380, 387);
            this.panelCampos.TabIndex = 2;

            this.lblUsuario.AutoSize = true;
            this.lblUsuario.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblUsuario.ForeColor = Color.FromArgb(35, 50, 82);
            this.lblUsuario.Location = new Point(24, 24);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new Size(95, 25);
            this.lblUsuario.TabIndex = 0;
            this.lblUsuario.Text = "Operador";

            this.txtUsuario.BorderStyle = BorderStyle.FixedSingle;
            this.txtUsuario.Font = new Font("Segoe UI", 20.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtUsuario.Location = new Point(24, 54);
            this.txtUsuario.MaxLength = 9;
            this.txtUsuario.Name = "txtUsuario";
            this.txtUsuario.Size = new Size(332, 43);
            this.txtUsuario.TabIndex = 1;
            this.txtUsuario.KeyPress += new KeyPressEventHandler(this.txtUsuario_KeyPress);

            this.lblSenha.AutoSize = true;
            this.lblSenha.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblSenha.ForeColor = Color.FromArgb(35, 50, 82);
            this.lblSenha.Location = new Point(24, 116);
            this.lblSenha.Name = "lblSenha";
            this.lblSenha.Size = new Size(65, 25);
            this.lblSenha.TabIndex = 2;
            this.lblSenha.Text = "Senha";

            this.txtSenha.BorderStyle = BorderStyle.FixedSingle;
            this.txtSenha.Font = new Font("Segoe UI", 20.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtSenha.Location = new Point(24, 146);
            this.txtSenha.Name = "txtSenha";
            this.txtSenha.PasswordChar = '*';
            this.txtSenha.Size = new Size(332, 43);
            this.txtSenha.TabIndex = 3;

            this.lblMsg.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblMsg.ForeColor = Color.FromArgb(178, 58, 50);
            this.lblMsg.Location = new Point(24, 208);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(332, 90);
            this.lblMsg.TabIndex = 4;

            this.teclado.Dock = DockStyle.Fill;
            this.teclado.Location = new Point(380, 81);
            this.teclado.Name = "teclado";
            this.teclado.Padding = new Padding(12);
            this.teclado.Size = new Size(400, 387);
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
            this.Controls.Add(this.panelCampos);
            this.Controls.Add(this.tableBotoes);
            this.Controls.Add(this.panelAcento);
            this.Controls.Add(this.panelHeader);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTouchLiberacao";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Liberação";
            this.Shown += new EventHandler(this.FormTouchLiberacao_Shown);
            this.KeyDown += new KeyEventHandler(this.FormTouchLiberacao_KeyDown);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelCampos.ResumeLayout(false);
            this.panelCampos.PerformLayout();
            this.tableBotoes.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
