/*
 * Shows one customer's open accounts in a grid and settles the checked ones. Each grid row carries
 * its TSM003 in Tag, and the cells are a formatted copy of that object. An edit is parsed into the
 * object first, then the row is rewritten from it by MostrarConta while the atualizando flag is
 * set. The total comes only from the objects of checked rows, via Selecionadas and MontaTotal.
 * Receber uses that same selection: it needs an open cash register, asks FormPagamentos for the
 * payments, refuses credit methods, settles the accounts, then prints.
 */
using MySql.Data.MySqlClient;
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Impressao;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Receives payment on a customer's open accounts. The operator marks the accounts (Space)
    /// and may change the discount, interest and amount paid of each; F9 takes the payment with
    /// FormPagamentos, settles the accounts on the server with ClienteDAL.BaixarContas and prints
    /// the receipt.
    /// </summary>
    public class FormBaixaConta : Form
    {
        /// <summary>
        /// Its id drives both server lookups, and the same object is passed on to the settlement
        /// and the receipt.
        /// </summary>
        private TSLC001 cliente;
        /// <summary>
        /// Set while the cells are rewritten from the accounts, so CellValueChanged ignores them.
        /// </summary>
        private bool atualizando;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblCliente;
        private DataGridView dtContas;
        private DataGridViewCheckBoxColumn baixar;
        private DataGridViewTextBoxColumn titulo;
        private DataGridViewTextBoxColumn emissao;
        private DataGridViewTextBoxColumn vencimento;
        private DataGridViewTextBoxColumn valor;
        private DataGridViewTextBoxColumn desconto;
        private DataGridViewTextBoxColumn juros;
        private DataGridViewTextBoxColumn pago;
        private Label lblEmAberto;
        private Label lblValorAberto;
        private Label lblReceber;
        private Label lblValorReceber;
        private Button btnReceber;
        private Button btnSair;

        public FormBaixaConta(TSLC001 cliente)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.cliente = cliente;
            lblCliente.Text = cliente.id + " - " + cliente.clinom;
        }

        private void FormBaixaConta_Load(object sender, EventArgs e)
        {
            EstiloPdv.EstilizarGrade(dtContas);
            dtContas.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            dtContas.DefaultCellStyle.Font = new Font("Segoe UI", 11F);
            // Columns 4 to 7 are Valor, Desconto, Juros and Valor Pago, the money columns.
            for (int i = 4; i <= 7; i++)
                dtContas.Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            CarregarContas();
        }

        private void CarregarContas()
        {
            try
            {
                // With no open accounts the form warns and closes from inside Load.
                List<TSM003> contas = ClienteDAL.BuscarContasAbertasCliente(cliente.id);
                if (contas.Count == 0)
                {
                    MessageBox.Show("Cliente sem contas em aberto", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Close();
                    return;
                }
                // The open balance comes from a separate server query, not from summing the grid
                // rows.
                lblValorAberto.Text = ClienteDAL.BuscarContaClienteServidor(cliente.id).ToString("C2");

                dtContas.Rows.Clear();
                foreach (var conta in contas)
                {
                    // The full amount is offered: value less discount plus interest.
                    conta.recvalpag = conta.recvalor - conta.recdesc + conta.recjuros;
                    // The check box starts cleared, so nothing is selected until the operator
                    // marks a row; e.g. 100,00 less 10,00 plus 5,00 is offered as 95,00.
                    int index = dtContas.Rows.Add();
                    dtContas.Rows[index].Tag = conta;
                    dtContas.Rows[index].Cells[0].Value = false;
                    MostrarConta(dtContas.Rows[index]);
                }
                MontaTotal();
                dtContas.Focus();
            }
            catch (MySqlException)
            {
                MessageBox.Show("Erro ao conectar com servidor", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        private void MostrarConta(DataGridViewRow row)
        {
            var conta = (TSM003)row.Tag;
            // Without this flag each assignment below would re-enter dtContas_CellValueChanged,
            // which itself calls MostrarConta.
            atualizando = true;
            row.Cells[1].Value = conta.reccod;
            // A missing date leaves the cell null.
            row.Cells[2].Value = conta.recemiss?.ToString("dd/MM/yyyy");
            row.Cells[3].Value = conta.recvenci?.ToString("dd/MM/yyyy");
            row.Cells[4].Value = conta.recvalor.ToString("N2");
            row.Cells[5].Value = conta.recdesc.ToString("N2");
            row.Cells[6].Value = conta.recjuros.ToString("N2");
            row.Cells[7].Value = conta.recvalpag.ToString("N2");
            atualizando = false;
        }

        private List<TSM003> Selecionadas()
        {
            // Convert.ToBoolean turns a null cell into false, so untouched rows count as
            // unchecked. The list holds the rows' own TSM003 objects, so grid edits reach the
            // settlement.
            return dtContas.Rows.Cast<DataGridViewRow>()
                .Where(r => Convert.ToBoolean(r.Cells[0].Value))
                .Select(r => (TSM003)r.Tag)
                .ToList();
        }

        private void MontaTotal()
        {
            // Sums recvalpag of the checked rows only; for example, rows paying 50,00 and 30,00
            // show 80,00 in the current culture's currency format.
            lblValorReceber.Text = Selecionadas().Sum(c => c.recvalpag).ToString("C2");
        }

        private void dtContas_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // The check box commits at once, so the total follows the click.
            if (dtContas.CurrentCell is DataGridViewCheckBoxCell)
                dtContas.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// A changed discount or interest recomputes the amount paid to the full balance; the
        /// amount paid may then be lowered by hand. Invalid or negative text, or a discount above
        /// the value, puts the previous value back.
        /// </summary>
        private void dtContas_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index means a header cell, which carries no account.
            if (atualizando || e.RowIndex < 0)
                return;
            var row = dtContas.Rows[e.RowIndex];
            var conta = (TSM003)row.Tag;
            // Columns 5 to 7 are the editable amounts. A change in column 0, the check box, only
            // refreshes the total.
            if (e.ColumnIndex >= 5)
            {
                decimal numero;
                // TryParse uses the current culture, the same one the N2 format uses when the cell
                // is written.
                if (decimal.TryParse(Convert.ToString(row.Cells[e.ColumnIndex].Value), out numero) && numero >= 0)
                {
                    // Example: value 100,00, interest 5,00, typing 20 gives 100 − 20 + 5 = 85,00
                    // paid. A discount above 100,00 matches no branch, so MostrarConta below
                    // restores the old figure.
                    if (e.ColumnIndex == 5 && numero <= conta.recvalor)
                    {
                        conta.recdesc = numero;
                        conta.recvalpag = conta.recvalor - conta.recdesc + conta.recjuros;
                    }
                    else if (e.ColumnIndex == 6)
                    {
                        conta.recjuros = numero;
                        conta.recvalpag = conta.recvalor - conta.recdesc + conta.recjuros;
                    }
                    else if (e.ColumnIndex == 7)
                    {
                        // Any non-negative amount is kept as typed; a later discount or interest
                        // change resets it to the full balance.
                        conta.recvalpag = numero;
                    }
                }
                // Rewrites the row from the object, which puts the text back in N2 form and undoes
                // rejected input.
                MostrarConta(row);
            }
            MontaTotal();
        }

        private void Receber()
        {
            List<TSM003> contas = Selecionadas();
            decimal total = contas.Sum(c => c.recvalpag);
            // The total is checked too, so marked accounts that all pay 0,00 are refused.
            if (contas.Count == 0 || total <= 0)
            {
                MessageBox.Show("Selecione as contas a receber", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The open register record is needed later by BaixarContas.
            TSM005 caixa = CaixaDAL.BuscarAberturaCaixa();
            if (caixa == null)
            {
                MessageBox.Show("Caixa não está aberto", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Example: 100,00 with 60,00 paid leaves 40,00, which may become a new receivable.
            bool novaDuplicata = false;
            // Interest is left out here. With value 100,00, no discount, interest 5,00 and 100,00
            // paid, nothing is left, so no question is asked.
            if (contas.Any(c => (c.recvalor - c.recdesc) - c.recvalpag > 0))
            {
                novaDuplicata = MessageBox.Show("Gerar nova duplicata com o valor restante?", "Aviso",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            }

            List<TSLV010B> pagamentos;
            // Passes value plus interest, the total discount and the amount to receive. For
            // example, 100,00 with 10,00 interest and 5,00 discount paid in full passes 110,00,
            // 5,00 and 105,00.
            using (var frm = new FormPagamentos(contas.Sum(c => c.recvalor + c.recjuros), contas.Sum(c => c.recdesc), total))
            {
                frm.ShowDialog();
                pagamentos = frm.pagamentos;
            }
            // With no payment entered nothing is settled and the form stays open with its
            // selection.
            if (pagamentos.Count == 0)
                return;
            // A credit method would only open another receivable, so it does not settle one.
            if (pagamentos.Any(p => p.prazo != 0))
            {
                MessageBox.Show("Forma de pagamento a prazo não é aceita no recebimento", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                // Any failure here returns before printing and leaves the form open with the same
                // rows checked.
                ClienteDAL.BaixarContas(contas, pagamentos, caixa, cliente, total, novaDuplicata);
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

            // The accounts are already settled, so a printing failure is only reported.
            try
            {
                ImpressaoNFCE.ComprovantePagamentoPrazo(contas, total, cliente);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao imprimir: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached after a settlement whether or not the receipt printed.
            Close();
        }

        private void FormBaixaConta_KeyDown(object sender, KeyEventArgs e)
        {
            // Space toggles the current row only when the grid has focus and no cell is being
            // edited, so a space typed into a value cell stays there. Setting Value raises
            // CellValueChanged, which updates the total.
            if (e.KeyCode == Keys.Space && ActiveControl == dtContas && dtContas.CurrentRow != null && !dtContas.IsCurrentCellInEditMode)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                var cell = dtContas.CurrentRow.Cells[0];
                cell.Value = !Convert.ToBoolean(cell.Value);
            }
            else if (e.KeyCode == Keys.F9)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Receber();
            }
            else if (e.KeyCode == Keys.Escape && !dtContas.IsCurrentCellInEditMode)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void btnReceber_Click(object sender, EventArgs e)
        {
            Receber();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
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

        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            lblCliente = new Label();
            dtContas = new DataGridView();
            baixar = new DataGridViewCheckBoxColumn();
            titulo = new DataGridViewTextBoxColumn();
            emissao = new DataGridViewTextBoxColumn();
            vencimento = new DataGridViewTextBoxColumn();
            valor = new DataGridViewTextBoxColumn();
            desconto = new DataGridViewTextBoxColumn();
            juros = new DataGridViewTextBoxColumn();
            pago = new DataGridViewTextBoxColumn();
            lblEmAberto = new Label();
            lblValorAberto = new Label();
            lblReceber = new Label();
            lblValorReceber = new Label();
            btnReceber = new Button();
            btnSair = new Button();
            ((ISupportInitialize)dtContas).BeginInit();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // lblCliente
            // 
            lblCliente.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblCliente.Location = new Point(12, 62);
            lblCliente.Name = "lblCliente";
            lblCliente.Size = new Size(760, 25);
            lblCliente.TabIndex = 0;
            // 
            // dtContas
            // 
            dtContas.AllowUserToAddRows = false;
            dtContas.AllowUserToDeleteRows = false;
            dtContas.AllowUserToResizeColumns = false;
            dtContas.AllowUserToResizeRows = false;
            dtContas.BackgroundColor = SystemColors.Control;
            dtContas.BorderStyle = BorderStyle.None;
            dtContas.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dtContas.Columns.AddRange(new DataGridViewColumn[] { baixar, titulo, emissao, vencimento, valor, desconto, juros, pago });
            dtContas.Location = new Point(15, 94);
            dtContas.MultiSelect = false;
            dtContas.Name = "dtContas";
            dtContas.RowHeadersVisible = false;
            dtContas.Size = new Size(757, 286);
            dtContas.TabIndex = 1;
            dtContas.CurrentCellDirtyStateChanged += dtContas_CurrentCellDirtyStateChanged;
            dtContas.CellValueChanged += dtContas_CellValueChanged;
            // 
            // baixar
            // 
            baixar.HeaderText = "Baixar";
            baixar.Name = "baixar";
            baixar.Width = 60;
            // 
            // titulo
            // 
            titulo.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            titulo.HeaderText = "Título";
            titulo.Name = "titulo";
            titulo.ReadOnly = true;
            // 
            // emissao
            // 
            emissao.HeaderText = "Emissão";
            emissao.Name = "emissao";
            emissao.ReadOnly = true;
            emissao.Width = 100;
            // 
            // vencimento
            // 
            vencimento.HeaderText = "Vencimento";
            vencimento.Name = "vencimento";
            vencimento.ReadOnly = true;
            vencimento.Width = 110;
            // 
            // valor
            // 
            valor.HeaderText = "Valor";
            valor.Name = "valor";
            valor.ReadOnly = true;
            valor.Width = 95;
            // 
            // desconto
            // 
            desconto.HeaderText = "Desconto";
            desconto.Name = "desconto";
            desconto.Width = 95;
            // 
            // juros
            // 
            juros.HeaderText = "Juros";
            juros.Name = "juros";
            juros.Width = 85;
            // 
            // pago
            // 
            pago.HeaderText = "Valor Pago";
            pago.Name = "pago";
            pago.Width = 105;
            // 
            // lblEmAberto
            // 
            lblEmAberto.AutoSize = true;
            lblEmAberto.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblEmAberto.Location = new Point(12, 392);
            lblEmAberto.Name = "lblEmAberto";
            lblEmAberto.Size = new Size(86, 21);
            lblEmAberto.TabIndex = 2;
            lblEmAberto.Text = "Em Aberto:";
            // 
            // lblValorAberto
            // 
            lblValorAberto.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorAberto.Location = new Point(104, 392);
            lblValorAberto.Name = "lblValorAberto";
            lblValorAberto.Size = new Size(150, 21);
            lblValorAberto.TabIndex = 3;
            lblValorAberto.Text = "R$ 0,00";
            // 
            // lblReceber
            // 
            lblReceber.AutoSize = true;
            lblReceber.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblReceber.Location = new Point(12, 420);
            lblReceber.Name = "lblReceber";
            lblReceber.Size = new Size(86, 21);
            lblReceber.TabIndex = 4;
            lblReceber.Text = "A Receber:";
            // 
            // lblValorReceber
            // 
            lblValorReceber.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorReceber.Location = new Point(104, 420);
            lblValorReceber.Name = "lblValorReceber";
            lblValorReceber.Size = new Size(150, 21);
            lblValorReceber.TabIndex = 5;
            lblValorReceber.Text = "R$ 0,00";
            // 
            // btnReceber
            // 
            btnReceber.BackColor = Color.SeaGreen;
            btnReceber.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnReceber.ForeColor = SystemColors.Control;
            btnReceber.Location = new Point(434, 396);
            btnReceber.Name = "btnReceber";
            btnReceber.Size = new Size(180, 40);
            btnReceber.TabIndex = 6;
            btnReceber.TabStop = false;
            btnReceber.Text = "F9 - Receber";
            btnReceber.UseVisualStyleBackColor = false;
            btnReceber.Click += btnReceber_Click;
            // 
            // btnSair
            // 
            btnSair.BackColor = Color.FromArgb(94, 107, 130);
            btnSair.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnSair.ForeColor = SystemColors.Control;
            btnSair.Location = new Point(622, 396);
            btnSair.Name = "btnSair";
            btnSair.Size = new Size(150, 40);
            btnSair.TabIndex = 7;
            btnSair.TabStop = false;
            btnSair.Text = "Esc - Sair";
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
            pnlCabecalho.Size = new Size(784, 52);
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
            lblCabecalho.Size = new Size(220, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Recebimento de Contas";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(784, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormBaixaConta
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(784, 450);
            Controls.Add(btnSair);
            Controls.Add(btnReceber);
            Controls.Add(lblValorReceber);
            Controls.Add(lblReceber);
            Controls.Add(lblValorAberto);
            Controls.Add(lblEmAberto);
            Controls.Add(dtContas);
            Controls.Add(lblCliente);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormBaixaConta";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Recebimento de Contas";
            Load += FormBaixaConta_Load;
            KeyDown += FormBaixaConta_KeyDown;
            ((ISupportInitialize)dtContas).EndInit();
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
