/*
 * Gates a restricted operation behind an operator code and password. The form collects both and
 * passes them to the static Verificar; on success it publishes the matching user and sets
 * autenticado before closing. Verificar and Operacao are static, so other screens can run the same
 * check and show the same operation names without this form. Escape and Cancel both go through
 * Sair, which clears the result fields before closing.
 */
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Asks for an operator code and password and checks the menu right of the operation. The
    /// caller reads autenticado and usuario after it closes; Escape leaves autenticado false.
    /// </summary>
    public class FormLiberacao : Form
    {
        public bool autenticado = false;
        public TSLC004 usuario;

        /// <summary>
        /// Chosen by the caller; it sets the header text and is the right checked by BuscaAcesso.
        /// </summary>
        private TipoLiberacao tipo;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label label1;
        private TextBox txtUsuario;
        private Label label2;
        private TextBox txtSenha;
        private Button btnConfirmar;
        private Button btnCancelar;

        public FormLiberacao(TipoLiberacao tipo)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.tipo = tipo;
            lblCabecalho.Text = "Liberação - " + Operacao(tipo);
        }

        /// <summary>
        /// Name of the operation shown in the header.
        /// </summary>
        public static string Operacao(TipoLiberacao tipo)
        {
            // Values without a case fall back to the enum member's name, so an added TipoLiberacao
            // member still yields a readable header.
            switch (tipo)
            {
                case TipoLiberacao.Abertura: return "Abertura de Caixa";
                case TipoLiberacao.Fechamento: return "Fechamento de Caixa";
                case TipoLiberacao.CancelamentoVenda: return "Cancelamento de Venda";
                case TipoLiberacao.CancelamentoItem: return "Cancelamento de Item";
                case TipoLiberacao.Sangria: return "Sangria";
                case TipoLiberacao.Suplemento: return "Suplemento";
                case TipoLiberacao.ControleComanda: return "Controle de Comanda";
                case TipoLiberacao.ControleSat: return "Controle Fiscal";
                case TipoLiberacao.AdmTef: return "Administrativo TEF";
                case TipoLiberacao.AberturaGaveta: return "Abertura de Gaveta";
                case TipoLiberacao.DescontoTotal: return "Desconto";
                case TipoLiberacao.ClienteAPrazo: return "Venda a Prazo";
                default: return tipo.ToString();
            }
        }

        /// <summary>
        /// The check shared with Touch/FormTouchLiberacao: user from tslc004, its password, then
        /// the menu right. Returns null when allowed, otherwise the message to show.
        /// </summary>
        public static string Verificar(string codigo, string senha, TipoLiberacao tipo, out TSLC004 usuario)
        {
            // usuario is assigned only at the end, so it stays null on each of the three failure
            // returns.
            usuario = null;
            int id;
            // The digits-only box can still be empty, and an empty code stops here before any
            // lookup.
            if (!int.TryParse(codigo, out id))
            {
                return "Informe o código do operador";
            }
            TSLC004 encontrado = UsuarioDAL.BuscarUsuario(id);
            // An unknown user and a wrong password give one shared message. A stored null password
            // is compared as empty, so it matches an empty password field.
            if (encontrado == null || (encontrado.senha ?? "") != senha)
            {
                return "Usuário ou senha inválidos";
            }
            // The right is checked against the id on the found record, after the password. So it
            // is only checked for an operator who gave the correct code and password.
            if (!UsuarioDAL.BuscaAcesso(encontrado.id, tipo))
            {
                return "Usuário sem permissão para " + Operacao(tipo);
            }
            usuario = encontrado;
            return null;
        }

        /// <summary>
        /// Runs first because KeyPreview is set; arrows move through the tab order with
        /// wrap-around, covering both text boxes and both buttons.
        /// </summary>
        private void FormLiberacao_KeyDown(object sender, KeyEventArgs e)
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
                // Enter on the password confirms at once; elsewhere it moves focus forward.
                if (ActiveControl == txtSenha)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    btnConfirmar.PerformClick();
                }
                else if (!(ActiveControl is Button))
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
                Sair();
                return;
            }
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Control characters pass so Backspace still edits; other non-digits are dropped, which
        /// keeps typed codes within what int.TryParse accepts at MaxLength 9.
        /// </summary>
        private void txtUsuario_KeyPress(object sender, KeyPressEventArgs e)
        {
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
                // Any exception from the lookups lands in the catch below and leaves the form open
                // with autenticado unchanged.
                string erro = Verificar(txtUsuario.Text, txtSenha.Text, tipo, out encontrado);
                if (erro != null)
                {
                    MessageBox.Show(erro, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // After a refusal the password is wiped and the code is selected, so the
                    // operator can type over both from the start.
                    txtSenha.Text = "";
                    txtUsuario.Focus();
                    txtUsuario.SelectAll();
                    return;
                }
                // Both fields are set before Close so the caller can read them right after the
                // dialog returns.
                usuario = encontrado;
                autenticado = true;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            Sair();
        }

        /// <summary>
        /// Resets both result fields, so a cancel leaves no user behind for the caller.
        /// </summary>
        private void Sair()
        {
            autenticado = false;
            usuario = null;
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

        /// <summary>
        /// KeyPreview routes keys to FormLiberacao_KeyDown first, and txtSenha masks its text with
        /// '*'.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            label1 = new Label();
            txtUsuario = new TextBox();
            label2 = new Label();
            txtSenha = new TextBox();
            btnConfirmar = new Button();
            btnCancelar = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 70);
            label1.Name = "label1";
            label1.Size = new Size(95, 25);
            label1.TabIndex = 0;
            label1.Text = "Operador";
            // 
            // txtUsuario
            // 
            txtUsuario.BorderStyle = BorderStyle.FixedSingle;
            txtUsuario.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtUsuario.Location = new Point(12, 98);
            txtUsuario.MaxLength = 9;
            txtUsuario.Name = "txtUsuario";
            txtUsuario.Size = new Size(342, 33);
            txtUsuario.TabIndex = 1;
            txtUsuario.KeyPress += txtUsuario_KeyPress;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.Location = new Point(12, 142);
            label2.Name = "label2";
            label2.Size = new Size(65, 25);
            label2.TabIndex = 2;
            label2.Text = "Senha";
            // 
            // txtSenha
            // 
            txtSenha.BorderStyle = BorderStyle.FixedSingle;
            txtSenha.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtSenha.Location = new Point(12, 170);
            txtSenha.Name = "txtSenha";
            txtSenha.PasswordChar = '*';
            txtSenha.Size = new Size(342, 33);
            txtSenha.TabIndex = 3;
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = Color.SeaGreen;
            btnConfirmar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = SystemColors.Control;
            btnConfirmar.Location = new Point(12, 226);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new Size(163, 40);
            btnConfirmar.TabIndex = 4;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.BackColor = Color.FromArgb(94, 107, 130);
            btnCancelar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnCancelar.ForeColor = SystemColors.Control;
            btnCancelar.Location = new Point(191, 226);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(163, 40);
            btnCancelar.TabIndex = 5;
            btnCancelar.Text = "Cancelar";
            btnCancelar.UseVisualStyleBackColor = false;
            btnCancelar.Click += btnCancelar_Click;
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
            lblCabecalho.Text = "Liberação";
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
            // FormLiberacao
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(366, 280);
            Controls.Add(btnCancelar);
            Controls.Add(btnConfirmar);
            Controls.Add(txtSenha);
            Controls.Add(label2);
            Controls.Add(txtUsuario);
            Controls.Add(label1);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormLiberacao";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Liberação";
            KeyDown += FormLiberacao_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
