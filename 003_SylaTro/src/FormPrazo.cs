/*
 * Runs a credit sale for a given total. Once the form is shown, it opens a customer search, reads
 * the chosen customer's open amount from the server, and displays the limit and the open balance.
 * Confirmar then checks the total against the limit, asks for a release authorization when the
 * limit would be exceeded, and copies the buyer and two notes into public fields. Every exit other
 * than a successful confirm goes through Sair, which resets all outputs so the caller sees
 * aprovado false and cliente null. F4 runs the search again, and the arrows and Enter move between
 * fields.
 */
using MySql.Data.MySqlClient;
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using SylaTro.Teclados;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Credit sale approval. The customer is picked with FormBuscaCliente when the form opens (F4
    /// picks another). A blocked customer is refused; past the customer's limit (open amount on
    /// the server plus this sale) a FormLiberacao must authorize. The caller reads aprovado,
    /// cliente, comprador, obs and obs2; Escape leaves aprovado false.
    /// </summary>
    public class FormPrazo : Form
    {
        public bool aprovado = false;
        public TSLC001 cliente;
        public string comprador = "";
        public string obs = "";
        public string obs2 = "";

        /// <summary>
        /// Sale total given to the constructor, used in the display message and in the limit check.
        /// </summary>
        private decimal valor;
        /// <summary>
        /// Open amount of the chosen customer on the server, read when the customer is picked.
        /// </summary>
        private decimal aberto;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblValor;
        private Label label1;
        private TextBox txtCliente;
        private Label lblLimite;
        private Label label2;
        private TextBox txtComprador;
        private Label label3;
        private TextBox txtObs;
        private TextBox txtObs2;
        private Button btnConfirmar;
        private Button btnCancelar;

        public FormPrazo(decimal valor)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.valor = valor;
            lblValor.Text = "Valor: " + valor.ToString("C2");
        }

        /// <summary>
        /// Runs on Shown rather than Load, so the search dialog opens over a visible form; if no
        /// customer is taken, the form closes at once through Sair.
        /// </summary>
        private void FormPrazo_Shown(object sender, EventArgs e)
        {
            SmakDisplay.MostrarMensagem(SmakDisplay.Centralizar("Venda a Prazo"),
                                        SmakDisplay.Centralizar("Total: " + valor.ToString("N2")));
            // Without a customer there is no credit sale, so cancelling the search leaves.
            BuscarCliente();
            if (cliente == null)
                Sair();
        }

        /// <summary>
        /// Opens the search. A blocked customer, or one whose open amount cannot be read from the
        /// server, is not taken and the previous choice is kept.
        /// </summary>
        private void BuscarCliente()
        {
            TSLC001 escolhido;
            using (var frm = new FormBuscaCliente(""))
            {
                frm.ShowDialog();
                escolhido = frm.cliente;
            }
            if (escolhido == null)
                return;

            // A null bloqueio counts as not blocked. Values such as " s" are trimmed and
            // upper-cased, so they block.
            if ((escolhido.bloqueio ?? "").Trim().ToUpper() == "S")
            {
                MessageBox.Show("Cliente bloqueado para venda a prazo", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                // aberto is replaced only when the read succeeds; on an error it keeps the
                // previous customer's amount, in step with the previous cliente that is also kept.
                aberto = ClienteDAL.BuscarContaClienteServidor(escolhido.id);
            }
            catch (MySqlException)
            {
                MessageBox.Show("Erro ao conectar com servidor", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The customer is stored only after every check has passed, so cliente and aberto
            // refer to the same customer.
            cliente = escolhido;
            txtCliente.Text = cliente.id + " - " + cliente.clinom;
            lblLimite.Text = "Limite: " + cliente.limite.ToString("C2") + "    Em aberto: " + aberto.ToString("C2");
            txtComprador.Focus();
        }

        private void FormPrazo_KeyDown(object sender, KeyEventArgs e)
        {
            // Because KeyPreview is on, the arrows move focus between fields even inside text
            // boxes, so they do not move the caret there. SelectNextControl skips txtCliente,
            // which has TabStop off.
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
                if (!(ActiveControl is Button))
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
            // Alt+F4 is tested before plain F4, so it never opens the customer search.
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyCode == Keys.F4)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                BuscarCliente();
            }
        }

        /// <summary>
        /// The limit check is strict. With a limit of 500,00, 420,00 open and a sale of 80,00, the
        /// sum equals the limit and no authorization is asked.
        /// </summary>
        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            if (cliente == null)
            {
                MessageBox.Show("Cliente deve ser informado", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Example: limit 500,00 with 450,00 open and a sale of 80,00 needs the authorization.
            if (aberto + valor > cliente.limite)
            {
                using (var frm = new FormLiberacao(TipoLiberacao.ClienteAPrazo))
                {
                    frm.ShowDialog();
                    // A failed or cancelled authorization returns without clearing anything, so
                    // the form stays open with the customer still chosen.
                    if (!frm.autenticado)
                        return;
                }
            }
            comprador = txtComprador.Text.Trim();
            obs = txtObs.Text.Trim();
            obs2 = txtObs2.Text.Trim();
            aprovado = true;
            Close();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            Sair();
        }

        /// <summary>
        /// Clears every output field before closing, so the caller does not receive a customer or
        /// notes from an abandoned attempt.
        /// </summary>
        private void Sair()
        {
            aprovado = false;
            cliente = null;
            comprador = "";
            obs = "";
            obs2 = "";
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

        /// <summary>
        /// Tab order runs comprador, obs, obs2, Confirmar, Cancelar. txtCliente is read-only with
        /// TabStop off, so only the search fills it.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            lblValor = new Label();
            label1 = new Label();
            txtCliente = new TextBox();
            lblLimite = new Label();
            label2 = new Label();
            txtComprador = new TextBox();
            label3 = new Label();
            txtObs = new TextBox();
            txtObs2 = new TextBox();
            btnConfirmar = new Button();
            btnCancelar = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // lblValor
            // 
            lblValor.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValor.Location = new Point(12, 64);
            lblValor.Name = "lblValor";
            lblValor.Size = new Size(436, 30);
            lblValor.TabIndex = 0;
            lblValor.Text = "Valor:";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 100);
            label1.Name = "label1";
            label1.Size = new Size(131, 17);
            label1.TabIndex = 1;
            label1.Text = "Cliente (F4 - Buscar)";
            // 
            // txtCliente
            // 
            txtCliente.BorderStyle = BorderStyle.FixedSingle;
            txtCliente.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtCliente.Location = new Point(15, 120);
            txtCliente.Name = "txtCliente";
            txtCliente.ReadOnly = true;
            txtCliente.Size = new Size(433, 27);
            txtCliente.TabIndex = 2;
            txtCliente.TabStop = false;
            // 
            // lblLimite
            // 
            lblLimite.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblLimite.Location = new Point(12, 150);
            lblLimite.Name = "lblLimite";
            lblLimite.Size = new Size(436, 20);
            lblLimite.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.Location = new Point(12, 178);
            label2.Name = "label2";
            label2.Size = new Size(79, 17);
            label2.TabIndex = 4;
            label2.Text = "Comprador";
            // 
            // txtComprador
            // 
            txtComprador.BorderStyle = BorderStyle.FixedSingle;
            txtComprador.CharacterCasing = CharacterCasing.Upper;
            txtComprador.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtComprador.Location = new Point(15, 198);
            txtComprador.MaxLength = 100;
            txtComprador.Name = "txtComprador";
            txtComprador.Size = new Size(433, 27);
            txtComprador.TabIndex = 5;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label3.Location = new Point(12, 234);
            label3.Name = "label3";
            label3.Size = new Size(86, 17);
            label3.TabIndex = 6;
            label3.Text = "Observação";
            // 
            // txtObs
            // 
            txtObs.BorderStyle = BorderStyle.FixedSingle;
            txtObs.CharacterCasing = CharacterCasing.Upper;
            txtObs.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtObs.Location = new Point(15, 254);
            txtObs.MaxLength = 255;
            txtObs.Name = "txtObs";
            txtObs.Size = new Size(433, 27);
            txtObs.TabIndex = 7;
            // 
            // txtObs2
            // 
            txtObs2.BorderStyle = BorderStyle.FixedSingle;
            txtObs2.CharacterCasing = CharacterCasing.Upper;
            txtObs2.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtObs2.Location = new Point(15, 287);
            txtObs2.MaxLength = 255;
            txtObs2.Name = "txtObs2";
            txtObs2.Size = new Size(433, 27);
            txtObs2.TabIndex = 8;
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = Color.SeaGreen;
            btnConfirmar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = SystemColors.Control;
            btnConfirmar.Location = new Point(15, 334);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new Size(208, 40);
            btnConfirmar.TabIndex = 9;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.BackColor = Color.FromArgb(94, 107, 130);
            btnCancelar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnCancelar.ForeColor = SystemColors.Control;
            btnCancelar.Location = new Point(240, 334);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(208, 40);
            btnCancelar.TabIndex = 10;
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
            pnlCabecalho.Size = new Size(460, 52);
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
            lblCabecalho.Size = new Size(140, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Venda a Prazo";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(460, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormPrazo
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(460, 388);
            Controls.Add(btnCancelar);
            Controls.Add(btnConfirmar);
            Controls.Add(txtObs2);
            Controls.Add(txtObs);
            Controls.Add(label3);
            Controls.Add(txtComprador);
            Controls.Add(label2);
            Controls.Add(lblLimite);
            Controls.Add(txtCliente);
            Controls.Add(label1);
            Controls.Add(lblValor);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormPrazo";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Venda a Prazo";
            Shown += FormPrazo_Shown;
            KeyDown += FormPrazo_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
