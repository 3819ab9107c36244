/*
 * Lets the operator cancel items in a sale's item list that the caller passes in and keeps using.
 * Load styles the grid and calls CarregarProdutos, which shows only items whose exclui is not "S"
 * and selects the last one. CancelarItem chooses an item by its typed number or by the selected
 * row and marks it in place with usu. It then either closes, when no active item is left, or
 * reloads the grid. FormCancelamento_KeyDown, through KeyPreview, sends Up and Down to the grid,
 * Enter and Delete to CancelarItem, and Escape to Close.
 */
using SylaTro.Components;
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
    /// Lists the sale's items not yet cancelled. Cancelling one marks it in the caller's list
    /// (exclui "S", usuexclu) and never removes it, so item numbers are not reused. Touch twin:
    /// Touch/FormCancelamentoTouch.
    /// </summary>
    public class FormCancelamento : Form
    {
        /// <summary>
        /// Same list object as the caller's, so every mark made here is visible to the caller after
        /// the form closes.
        /// </summary>
        public List<TSLV011> produtos;
        /// <summary>
        /// Written into usuexclu of each item cancelled here.
        /// </summary>
        long usu;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label label1;
        private TextBox txtItem;
        private DataGridView dtProdutos;
        private DataGridViewTextBoxColumn nitem;
        private DataGridViewTextBoxColumn codigo;
        private DataGridViewTextBoxColumn descricao;
        private DataGridViewTextBoxColumn qtd;
        private DataGridViewTextBoxColumn preco;
        private DataGridViewTextBoxColumn total;
        private Button btnCancelarItem;
        private Button btnSair;

        public FormCancelamento(List<TSLV011> produtos, long usu)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.produtos = produtos;
            this.usu = usu;
        }

        private void FormCancelamento_Load(object sender, EventArgs e)
        {
            EstiloPdv.EstilizarGrade(dtProdutos);
            dtProdutos.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            dtProdutos.DefaultCellStyle.Font = new Font("Segoe UI", 11F);
            // Indexes follow the AddRange order: nitem, codigo, descricao, qtd, preco, total.
            dtProdutos.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtProdutos.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dtProdutos.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dtProdutos.Columns[5].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            CarregarProdutos();
        }

        /// <summary>
        /// exclui is trimmed and upper-cased before comparing, so " s" also counts as cancelled and
        /// hides the item.
        /// </summary>
        private void CarregarProdutos()
        {
            dtProdutos.Rows.Clear();
            foreach (var p in produtos.Where(p => p.exclui.Trim().ToUpper() != "S"))
            {
                int idx = dtProdutos.Rows.Add(
                    p.id,
                    p.codbarras,
                    p.descricao,
                    p.quant.ToString("N3"),
                    p.unit.ToString("C2"),
                    p.total.ToString("C2")
                );
                // The Tag keeps the TSLV011 itself, so CancelarItem marks the list's own object.
                dtProdutos.Rows[idx].Tag = p;
            }
            if (dtProdutos.Rows.Count > 0)
            {
                // Selecting the last row lets Enter or Delete with an empty item box cancel the
                // last item in list order.
                dtProdutos.CurrentCell = dtProdutos.Rows[dtProdutos.Rows.Count - 1].Cells[0];
            }
        }

        /// <summary>
        /// Cancels the item whose number was typed, or the selected row when nothing was typed.
        /// Closes once no item is left.
        /// </summary>
        private void CancelarItem()
        {
            TSLV011 item = null;
            if (txtItem.Text.Length > 0)
            {
                long numero;
                // Input is limited to digits by txtItem_KeyPress and to four characters by
                // MaxLength; if parsing fails, numero stays 0.
                long.TryParse(txtItem.Text, out numero);
                // Already-cancelled items are skipped, so typing the number of one gives "Item não
                // encontrado".
                item = produtos.FirstOrDefault(p => p.id == numero && p.exclui.Trim().ToUpper() != "S");
                if (item == null)
                {
                    MessageBox.Show("Item não encontrado", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtItem.Focus();
                    txtItem.SelectAll();
                    return;
                }
            }
            else if (dtProdutos.CurrentRow != null)
            {
                item = (TSLV011)dtProdutos.CurrentRow.Tag;
            }
            // Null when nothing was typed and the grid has no current row.
            if (item == null)
            {
                return;
            }

            // The item stays in the list with its id, which keeps later item numbers unchanged.
            item.exclui = "S";
            item.usuexclu = usu;
            // Clearing the box makes the next Enter fall back to the selected row.
            txtItem.Text = "";

            // With three items and one cancelled earlier, cancelling another leaves one row, which
            // is reloaded and selected; cancelling that one closes the form.
            if (!produtos.Any(p => p.exclui.Trim().ToUpper() != "S"))
            {
                Close();
                return;
            }
            CarregarProdutos();
            txtItem.Focus();
        }

        private void FormCancelamento_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move through the list even while the item number box has focus.
            if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && dtProdutos.CurrentRow != null)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                int linha = dtProdutos.CurrentRow.Index + (e.KeyCode == Keys.Down ? 1 : -1);
                // Out-of-range moves are ignored, so Up on the first row and Down on the last
                // leave the selection where it is.
                if (linha >= 0 && linha < dtProdutos.Rows.Count)
                {
                    dtProdutos.CurrentCell = dtProdutos.Rows[linha].Cells[0];
                }
                return;
            }
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Delete)
            {
                // While a button has focus the key is left unhandled, so Enter reaches that
                // button's own action instead of cancelling.
                if (!(ActiveControl is Button))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    CancelarItem();
                }
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
                return;
            }
            // Alt+F4 is only marked handled, with no action.
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void txtItem_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace pass, so the operator can still edit the
            // number.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void btnCancelarItem_Click(object sender, EventArgs e)
        {
            CancelarItem();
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

        #region Windows Form Designer generated code

        /// <summary>
        /// txtItem takes at most four characters, and KeyPreview lets FormCancelamento_KeyDown see
        /// keys before the focused control.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            label1 = new Label();
            txtItem = new TextBox();
            dtProdutos = new DataGridView();
            nitem = new DataGridViewTextBoxColumn();
            codigo = new DataGridViewTextBoxColumn();
            descricao = new DataGridViewTextBoxColumn();
            qtd = new DataGridViewTextBoxColumn();
            preco = new DataGridViewTextBoxColumn();
            total = new DataGridViewTextBoxColumn();
            btnCancelarItem = new Button();
            btnSair = new Button();
            ((ISupportInitialize)dtProdutos).BeginInit();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 70);
            label1.Name = "label1";
            label1.Size = new Size(41, 20);
            label1.TabIndex = 0;
            label1.Text = "Item";
            // 
            // txtItem
            // 
            txtItem.BorderStyle = BorderStyle.FixedSingle;
            txtItem.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtItem.Location = new Point(60, 67);
            txtItem.MaxLength = 4;
            txtItem.Name = "txtItem";
            txtItem.Size = new Size(100, 27);
            txtItem.TabIndex = 1;
            txtItem.KeyPress += txtItem_KeyPress;
            // 
            // dtProdutos
            // 
            dtProdutos.AllowUserToAddRows = false;
            dtProdutos.AllowUserToDeleteRows = false;
            dtProdutos.AllowUserToResizeColumns = false;
            dtProdutos.AllowUserToResizeRows = false;
            dtProdutos.BackgroundColor = SystemColors.Control;
            dtProdutos.BorderStyle = BorderStyle.None;
            dtProdutos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dtProdutos.Columns.AddRange(new DataGridViewColumn[] { nitem, codigo, descricao, qtd, preco, total });
            dtProdutos.Location = new Point(12, 106);
            dtProdutos.MultiSelect = false;
            dtProdutos.Name = "dtProdutos";
            dtProdutos.ReadOnly = true;
            dtProdutos.RowHeadersVisible = false;
            dtProdutos.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtProdutos.Size = new Size(712, 300);
            dtProdutos.TabIndex = 2;
            // 
            // nitem
            // 
            nitem.HeaderText = "Item";
            nitem.Name = "nitem";
            nitem.ReadOnly = true;
            nitem.Width = 50;
            // 
            // codigo
            // 
            codigo.HeaderText = "Código";
            codigo.Name = "codigo";
            codigo.ReadOnly = true;
            codigo.Width = 120;
            // 
            // descricao
            // 
            descricao.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            descricao.HeaderText = "Descrição";
            descricao.Name = "descricao";
            descricao.ReadOnly = true;
            // 
            // qtd
            // 
            qtd.HeaderText = "Qtd";
            qtd.Name = "qtd";
            qtd.ReadOnly = true;
            qtd.Width = 70;
            // 
            // preco
            // 
            preco.HeaderText = "Unit.";
            preco.Name = "preco";
            preco.ReadOnly = true;
            preco.Width = 90;
            // 
            // total
            // 
            total.HeaderText = "Total";
            total.Name = "total";
            total.ReadOnly = true;
            total.Width = 90;
            // 
            // btnCancelarItem
            // 
            btnCancelarItem.BackColor = Color.FromArgb(178, 58, 50);
            btnCancelarItem.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnCancelarItem.ForeColor = SystemColors.Control;
            btnCancelarItem.Location = new Point(412, 418);
            btnCancelarItem.Name = "btnCancelarItem";
            btnCancelarItem.Size = new Size(150, 40);
            btnCancelarItem.TabIndex = 3;
            btnCancelarItem.Text = "Cancelar Item";
            btnCancelarItem.UseVisualStyleBackColor = false;
            btnCancelarItem.Click += btnCancelarItem_Click;
            // 
            // btnSair
            // 
            btnSair.BackColor = Color.FromArgb(94, 107, 130);
            btnSair.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnSair.ForeColor = SystemColors.Control;
            btnSair.Location = new Point(574, 418);
            btnSair.Name = "btnSair";
            btnSair.Size = new Size(150, 40);
            btnSair.TabIndex = 4;
            btnSair.Text = "Sair";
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
            pnlCabecalho.Size = new Size(736, 52);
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
            lblCabecalho.Size = new Size(200, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Cancelamento de Item";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(736, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormCancelamento
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(736, 470);
            Controls.Add(btnSair);
            Controls.Add(btnCancelarItem);
            Controls.Add(dtProdutos);
            Controls.Add(txtItem);
            Controls.Add(label1);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormCancelamento";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Cancelamento de Item";
            Load += FormCancelamento_Load;
            KeyDown += FormCancelamento_KeyDown;
            ((ISupportInitialize)dtProdutos).EndInit();
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
