/*
 * Loads the items on a tab (comanda) whose number the operator types, and lets them add, delete or
 * transfer items or move a whole tab. Leaving txtComanda runs BuscarComanda, which stores the
 * number in comanda, fetches the rows through ComandaDAL and fills the grid through ProdutosGrid.
 * Each grid row keeps its TSCOM02 in Tag, which ExcluirProduto, TransferirProduto and MontaTotal
 * read back instead of parsing cell text. The field comanda is the shared state: 0 means no tab is
 * loaded, which blocks adding and makes Escape close the form. Function keys and buttons call the
 * same methods.
 */
using MySql.Data.MySqlClient;
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Mysql;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro
{
    public partial class FormControleComanda : Form
    {
        /// <summary>
        /// Number of the tab on screen, 0 when none is loaded; set by BuscarComanda and reset by
        /// LimparComanda.
        /// </summary>
        private int comanda;
        /// <summary>
        /// Operator given by the caller and passed on to the add and transfer calls and to the tab
        /// transfer dialog.
        /// </summary>
        private TSLC004 usuario;

        public FormControleComanda(TSLC004 usuario)
        {
            InitializeComponent();
            // Called after InitializeComponent, so the controls created there already exist when
            // the form is handed over.
            EstiloPdv.Aplicar(this);
            this.usuario = usuario;
        }

        private void FormControleComanda_Load(object sender, EventArgs e)
        {
            EstilizarGrid();
        }

        private void FormControleComanda_Shown(object sender, EventArgs e)
        {
            // Focus is given in Shown rather than Load because the form is visible by then.
            txtComanda.Focus();
        }

        private void EstilizarGrid()
        {
            // Shared grid styling goes first; the font and alignment settings below override it.
            EstiloPdv.EstilizarGrade(dtProdutos);

            // Negrito 11pt apenas nos cabeçalhos
            dtProdutos.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            dtProdutos.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Todas as colunas centralizadas no cabeçalho
            foreach (DataGridViewColumn column in dtProdutos.Columns)
            {
                // Sorting is off, so rows stay in the order they were added or returned by the
                // DAL.
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            // Fonte do conteúdo
            dtProdutos.DefaultCellStyle.Font = new Font("Segoe UI", 11F);

            // Alinhamento do conteúdo
            dtProdutos.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;  // Código
                                                                                                           // Produto fica à esquerda (padrão)
            dtProdutos.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;   // Quant
            // Numeric columns get a floor of 70 pixels, above the 68, 56 and 61 set in the
            // designer, so AutoResizeColumns cannot shrink them below that.
            dtProdutos.Columns[2].MinimumWidth = 70;
            dtProdutos.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;   // Unit
            dtProdutos.Columns[3].MinimumWidth = 70;
            dtProdutos.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;   // Total
            dtProdutos.Columns[4].MinimumWidth = 70;
            // Widths are recalculated after the fonts change, since the designer widths were
            // measured with the form font.
            dtProdutos.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        /// <summary>
        /// With KeyPreview on, the form sees keys before the focused control; arrows move focus
        /// only outside the grid so the grid keeps row navigation, and Enter acts like Tab except
        /// on buttons, where it still clicks.
        /// </summary>
        private void FormControleComanda_KeyDown(object sender, KeyEventArgs e)
        {
            // Seta para direita / seta para baixo → proximo controle
            if ((e.KeyCode == Keys.Right || e.KeyCode == Keys.Down) && !(ActiveControl is DataGridView))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, true, true, true, true);
            }
            // Seta para esquerda / seta para cima → controle anterior
            else if ((e.KeyCode == Keys.Left || e.KeyCode == Keys.Up) && !(ActiveControl is DataGridView))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, false, true, true, true);
            }
            // Enter → proximo controle
            else if (e.KeyCode == Keys.Return && !(ActiveControl is Button))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, true, true, true, true);
            }
            // Esc → limpa comanda ou fecha
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // Escape works in two steps: the first clears a loaded tab, the next one (comanda
                // now 0) closes the form.
                if (comanda != 0)
                    LimparComanda();
                else
                    Close();
            }
            // F1 → Adicionar produto
            else if (e.KeyCode == Keys.F1)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AdicionarProduto();
            }
            // F3 → Excluir produto
            else if (e.KeyCode == Keys.F3)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                ExcluirProduto();
            }
            // F2 → Transferir produto
            else if (e.KeyCode == Keys.F2)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                TransferirProduto();
            }
            // F6 → Transferir comanda
            else if (e.KeyCode == Keys.F6)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                TransferirComanda();
            }
        }


        /// <summary>
        /// The text box is not emptied but its text is selected, so typing the next number replaces
        /// it; MontaTotal on the empty grid shows a zero total.
        /// </summary>
        private void LimparComanda()
        {
            comanda = 0;
            dtProdutos.Rows.Clear();
            txtComanda.Focus();
            txtComanda.SelectAll();
            MontaTotal();
        }

        /// <summary>
        /// Only digits and control characters get through when typed; BuscarComanda still checks
        /// the text with TryParse.
        /// </summary>
        private void txtComanda_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Permite teclas de controle como backspace
            if (char.IsControl(e.KeyChar))
                return;

            // Permite apenas dígitos
            if (char.IsDigit(e.KeyChar))
                return;

            e.Handled = true; // bloqueia qualquer outra entrada
        }
        /// <summary>
        /// Does nothing until a tab is loaded; a null item after the modal dialog means nothing was
        /// chosen.
        /// </summary>
        private void AdicionarProduto()
        {
            if (comanda == 0)
                return;

            using (var form = new FormAdicionarProduto())
            {
                form.ShowDialog(this);
                if (form.item != null)
                {
                    try
                    {
                        var item = form.item;
                        item.seqcom01 = comanda;
                        // The key returned by the DAL is kept in seqcom02 so ExcluirProduto can
                        // later delete this exact row; the row is appended locally instead of
                        // reloading the tab.
                        item.seqcom02 = ComandaDAL.AdicionarProdutoComanda(comanda, item, usuario);

                        ProdutoGrid(item);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void ExcluirProduto()
        {
            // With no current row there is nothing to delete or read a Tag from.
            if (dtProdutos.CurrentRow == null)
                return;

            try
            {
                DataGridViewRow row = dtProdutos.CurrentRow;
                var resultado = MessageBox.Show("Deseja realmente excluir o produto?", "Aviso",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (resultado == DialogResult.Yes)
                {
                    // Tag holds the TSCOM02 set by ProdutosGrid or ProdutoGrid.
                    var item = (TSCOM02)row.Tag;
                    // The server delete runs first; if it throws, the grid row stays and the error
                    // is shown.
                    ComandaDAL.ExcluirProdutoComanda(item.seqcom02);

                    dtProdutos.Rows.Remove(row);
                    MontaTotal();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void TransferirProduto()
        {
            if (dtProdutos.CurrentRow == null)
                return;

            try
            {
                DataGridViewRow row = dtProdutos.CurrentRow;
                var item = (TSCOM02)row.Tag;
                // The dialog gets the row's quantity; its comanda, quant and confirmado fields are
                // read after it closes.
                using (var form = new FormTransferenciaProduto(item.quant))
                {
                    form.ShowDialog();
                    if (form.confirmado)
                    {
                        ComandaDAL.TransferirProduto(item, form.comanda, form.quant, usuario);

                        // The source row is closed and the remainder is a new row, so the tab is
                        // shown again from the server.
                        ProdutosGrid(ComandaDAL.BuscarProdutosComanda(comanda));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Does not need a loaded tab; after a successful transfer the screen goes back to the
        /// empty state.
        /// </summary>
        private void TransferirComanda()
        {
            using (var form = new FormTransferenciaComanda(usuario))
            {
                form.ShowDialog();
                if (form.transferido)
                {
                    LimparComanda();
                }
            }
        }

        /// <summary>
        /// Valid text loads that tab; empty or unparseable text clears the screen. "0" parses, so
        /// it sets comanda to 0 and fetches, yet AdicionarProduto still refuses to add.
        /// </summary>
        private void BuscarComanda()
        {
            try
            {
                if (int.TryParse(txtComanda.Text, out int numero))
                {
                    // comanda is set before the fetch, so if the DAL throws, the new number stays
                    // set while the grid keeps the previous rows.
                    comanda = numero;
                    List<TSCOM02> produtos = ComandaDAL.BuscarProdutosComanda(numero);
                    ProdutosGrid(produtos);
                    dtProdutos.Focus();
                }
                else
                {
                    LimparComanda();
                }
            }
            catch (MySqlException)
            {
                MessageBox.Show("Erro ao conectar com servidor", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Replaces every row. Cells hold text formatted with N2 in the current culture, e.g. quant
        /// 2 and valor 3.5 give 2.00, 3.50 and 7.00 with the culture's separators; the Tag keeps
        /// the object for later reads.
        /// </summary>
        private void ProdutosGrid(List<TSCOM02> produtos)
        {
            dtProdutos.Rows.Clear();
            foreach (TSCOM02 produto in produtos)
            {
                decimal total = produto.quant * produto.valor;
                int index = dtProdutos.Rows.Add(new object[]
                {
                    produto.codbar,
                    produto.descpro,
                    produto.quant.ToString("N2"),
                    produto.valor.ToString("N2"),
                    total.ToString("N2")
                });
                dtProdutos.Rows[index].Tag = produto;
            }
            MontaTotal();
        }

        /// <summary>
        /// Same row layout as ProdutosGrid, but appends one item without clearing the others.
        /// </summary>
        private void ProdutoGrid(TSCOM02 item)
        {
            decimal total = item.quant * item.valor;
            int index = dtProdutos.Rows.Add(new object[]
            {
                item.codbar,
                item.descpro,
                item.quant.ToString("N2"),
                item.valor.ToString("N2"),
                total.ToString("N2")
            });
            dtProdutos.Rows[index].Tag = item;
            MontaTotal();
        }

        /// <summary>
        /// Sums from the Tags rather than the formatted cells, so display rounding does not affect
        /// the total; rows without a TSCOM02 Tag are skipped and an empty grid gives 0, shown as
        /// currency with C2.
        /// </summary>
        private void MontaTotal()
        {
            var items = new List<TSCOM02>();
            foreach (DataGridViewRow row in dtProdutos.Rows)
            {
                if (row.Tag is TSCOM02 item)
                    items.Add(item);
            }
            decimal total = items.Sum(p => p.quant * p.valor);
            lblValorTotal.Text = total.ToString("C2");
        }

        /// <summary>
        /// Losing focus is the only trigger for loading a tab; Enter reaches it by moving focus
        /// through the KeyDown handler.
        /// </summary>
        private void txtComanda_Leave(object sender, EventArgs e)
        {
            BuscarComanda();
        }

        private void btnNovo_Click(object sender, EventArgs e)
        {
            AdicionarProduto();
        }

        private void btnExcluir_Click(object sender, EventArgs e)
        {
            ExcluirProduto();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnTransferir_Click(object sender, EventArgs e)
        {
            TransferirProduto();
        }

        private void btnTransfComanda_Click(object sender, EventArgs e)
        {
            TransferirComanda();
        }
    }
}
