/*
 * Asks for an account code, looks it up through ContasDAL when the code box loses focus, and shows
 * the holder's name in a disabled box beside it. The public field conta carries the outcome: it
 * holds a record only when its tipo, trimmed and uppercased, equals "CONTA", and Sair and every
 * failure path set it to null. Confirmar closes the form only once such a record is held. A caller
 * can read conta after the form closes to get either that record or null.
 */
using System;
using System.Windows.Forms;
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
namespace SylaTro
{
    public class FormConta : Form
    {
        /// <summary>
        /// Null means no valid account has been looked up, or the user left with Escape or Sair.
        /// </summary>
        public TSCI031 conta;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label label1;
        private TextBox txtConta;
        private TextBox txtTitular;
        private Button btnConfirmar;
        private Button btnSair;
        public FormConta()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the controls already exist when the style is
            // applied.
            EstiloPdv.Aplicar(this);
        }
        private void FormConta_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down)
            {
                // Marking the key both handled and suppressed stops the focused text box from also
                // acting on it, so arrows move between fields instead of the caret.
                e.Handled = e.SuppressKeyPress = true;
                // Arguments: forward, tab stops only, nested controls included, wrap from last to
                // first.
                SelectNextControl(ActiveControl, true, true, true, true);
                SelectAllTextControl();
            }
            else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up)
            {
                e.Handled = e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, false, true, true, true);
                SelectAllTextControl();
            }
            else if (e.KeyCode == Keys.Enter && !(ActiveControl is Button))
            {
                e.Handled = e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, true, true, true, true);
                SelectAllTextControl();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = e.SuppressKeyPress = true;
                Sair();
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                // Alt+F4 is consumed with no action, leaving Escape and the two buttons as the
                // exits this handler offers.
                e.Handled = e.SuppressKeyPress = true;
            }
        }
        private void SelectAllTextControl()
        {
            if (ActiveControl is TextBox textBox)
                textBox.SelectAll();
        }
        private void Sair()
        {
            // Cleared even if a valid account was already found, so cancelling never hands one
            // back.
            conta = null;
            Close();
        }
        private void BuscarConta()
        {
            try
            {
                // An emptied box clears the previous result silently, with no warning.
                if (string.IsNullOrEmpty(txtConta.Text))
                {
                    conta = null;
                    txtTitular.Text = "";
                    return;
                }
                conta = ContasDAL.BuscarConta(txtConta.Text);
                if (conta == null)
                {
                    MessageBox.Show("Conta não encontrada",
                        "Aviso",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    txtConta.Focus();
                    txtConta.SelectAll();
                    return;
                }
                // Example: a tipo of " conta " trims and uppercases to "CONTA" and passes. A null
                // tipo throws here and lands in the catch below.
                if (conta.tipo.Trim().ToUpper() != "CONTA")
                {
                    MessageBox.Show("Tipo de conta inválido",
                        "Aviso",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    conta = null;
                    txtTitular.Text = "";
                    txtConta.Focus();
                    txtConta.SelectAll();
                    return;
                }
                // Rewrites the box with the stored code so the shown code matches the record.
                txtConta.Text = conta.codcc;
                txtTitular.Text = conta.titular;
            }
            catch (Exception ex)
            {
                // A failed lookup drops the earlier account, as an empty box does.
                conta = null;
                txtTitular.Text = "";
                MessageBox.Show($"Erro: {ex.Message}",
                    "Erro",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
        private void Confirmar()
        {
            // Repeats BuscarConta's type check, because conta is public and may hold a record that
            // did not come through the lookup.
            if (conta == null)
            {
                MessageBox.Show("Conta deve ser informada",
                    "Aviso",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                txtConta.Focus();
                txtConta.SelectAll();
                return;
            }
            if (conta.tipo.Trim().ToUpper() != "CONTA")
            {
                MessageBox.Show("Tipo de conta inválido",
                    "Aviso",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                conta = null;
                txtTitular.Text = "";
                txtConta.Focus();
                txtConta.SelectAll();
                return;
            }
            // Closing leaves conta set, which is how the confirmed account reaches the caller.
            Close();
        }
        /// <summary>
        /// Leave fires whenever focus moves away, including onto a button being clicked, so the
        /// lookup normally runs before Confirmar checks conta.
        /// </summary>
        private void txtConta_Leave(object sender, EventArgs e)
        {
            BuscarConta();
        }
        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            Confirmar();
        }
        private void btnSair_Click(object sender, EventArgs e)
        {
            Sair();
        }
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// KeyPreview is set so the form's KeyDown sees keys before the focused control does.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConta));
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            label1 = new Label();
            txtConta = new TextBox();
            txtTitular = new TextBox();
            btnConfirmar = new Button();
            btnSair = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            label1.Location = new System.Drawing.Point(19, 78);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(44, 17);
            label1.TabIndex = 0;
            label1.Text = "Conta";
            // 
            // txtConta
            // 
            txtConta.BorderStyle = BorderStyle.FixedSingle;
            txtConta.Location = new System.Drawing.Point(22, 98);
            txtConta.Name = "txtConta";
            txtConta.Size = new System.Drawing.Size(139, 25);
            txtConta.TabIndex = 1;
            txtConta.Leave += txtConta_Leave;
            // 
            // txtTitular
            // 
            txtTitular.BorderStyle = BorderStyle.FixedSingle;
            txtTitular.Enabled = false;
            txtTitular.Location = new System.Drawing.Point(167, 98);
            txtTitular.Name = "txtTitular";
            txtTitular.Size = new System.Drawing.Size(205, 25);
            txtTitular.TabIndex = 2;
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = System.Drawing.Color.SeaGreen;
            btnConfirmar.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = System.Drawing.SystemColors.Control;
            btnConfirmar.Location = new System.Drawing.Point(58, 152);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new System.Drawing.Size(103, 37);
            btnConfirmar.TabIndex = 3;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnSair
            // 
            btnSair.BackColor = System.Drawing.Color.FromArgb(94, 107, 130);
            btnSair.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnSair.ForeColor = System.Drawing.SystemColors.Control;
            btnSair.Location = new System.Drawing.Point(212, 152);
            btnSair.Name = "btnSair";
            btnSair.Size = new System.Drawing.Size(115, 37);
            btnSair.TabIndex = 7;
            btnSair.Text = "ESC - Sair";
            btnSair.UseVisualStyleBackColor = false;
            btnSair.Click += btnSair_Click;
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = System.Drawing.Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new System.Drawing.Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new System.Drawing.Size(398, 52);
            pnlCabecalho.TabIndex = 100;
            // 
            // lblCabecalho
            // 
            lblCabecalho.AutoSize = true;
            lblCabecalho.BackColor = System.Drawing.Color.Transparent;
            lblCabecalho.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblCabecalho.ForeColor = System.Drawing.Color.White;
            lblCabecalho.Location = new System.Drawing.Point(18, 12);
            lblCabecalho.Name = "lblCabecalho";
            lblCabecalho.Size = new System.Drawing.Size(120, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Informa a Conta de Transferencia";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = System.Drawing.Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new System.Drawing.Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new System.Drawing.Size(398, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormConta
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(398, 201);
            ControlBox = false;
            Controls.Add(btnSair);
            Controls.Add(btnConfirmar);
            Controls.Add(txtTitular);
            Controls.Add(txtConta);
            Controls.Add(label1);
            Controls.Add(pnlCabecalho);
            Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Margin = new Padding(4, 4, 4, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormConta";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Informa a Conta de Transferencia";
            KeyDown += FormConta_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
