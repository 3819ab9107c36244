/*
 * Shows a touch-screen list of the sale items passed in by the caller, skipping any whose exclui
 * flag is "S". It lets the operator pick one row and mark that item as removed, and supports
 * scrolling the grid by dragging a finger. Removal does not delete anything: it sets exclui to "S"
 * and usuexclu to the user id on the caller's own objects, so the caller's list reflects every
 * removal after the form closes. On Load the grid is styled, the drag handlers are attached, and
 * then the rows are filled. The mouse handlers share the drag fields: a press records the start,
 * each move turns the pixel offset into whole rows, and release or leave ends the drag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SylaTro.Components;
using SylaTro.Models.Sqlite;

namespace SylaTro.Touch
{
    public class FormCancelamentoTouch : Form
    {
        /// <summary>
        /// Drag state shared by the mouse handlers. Each move is measured from the Y position and
        /// first visible row saved at the press, not from the previous move.
        /// </summary>
        bool _gridArrastando = false;
        int _gridMouseYInicial = 0;
        int _gridPrimeiraLinhaInicial = 0;

        private System.ComponentModel.IContainer components = null;

        // Controles Designer
        private System.Windows.Forms.DataGridView dtProdutos;
        private System.Windows.Forms.DataGridViewTextBoxColumn nitem;
        private System.Windows.Forms.DataGridViewTextBoxColumn codigo;
        private System.Windows.Forms.DataGridViewTextBoxColumn descricao;
        private System.Windows.Forms.DataGridViewTextBoxColumn qtd;
        private System.Windows.Forms.DataGridViewTextBoxColumn preco;
        private System.Windows.Forms.DataGridViewTextBoxColumn total;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblTitulo;
        private System.Windows.Forms.Label lblSubtitulo;
        private System.Windows.Forms.Panel panelRodape;
        private System.Windows.Forms.Label lblTotalTitulo;
        private System.Windows.Forms.Label lblTotalValor;
        private System.Windows.Forms.Label lblItensTitulo;
        private System.Windows.Forms.Label lblItensValor;
        private System.Windows.Forms.Button btnRemover;
        private System.Windows.Forms.Button btnVoltar;

        public List<TSLV011> produtos;
        long usu;

        /// <summary>
        /// Last row index written to FirstDisplayedScrollingRowIndex during the current drag, so
        /// moves that land on the same row skip a redundant scroll. MouseDown resets it.
        /// </summary>
        int _gridUltimaLinhaAplicada = -1;

        /// <summary>
        /// The list reference is kept as given, not copied, so the flags set in btnRemover_Click
        /// land on the caller's objects. The style is applied after the controls exist, and the
        /// grid is only filled later, in Load.
        /// </summary>
        public FormCancelamentoTouch(List<TSLV011> produtos, long usu)
        {
            InitializeComponent();

            // Inicializar estilo
            EstiloPdv.Aplicar(this, ModoEstilo.Toque);

            this.produtos = produtos;
            this.usu = usu;
        }

        /// <summary>
        /// Styling runs before the rows are added. ConfigurarScrollTouchGrid subscribes with +=, so
        /// calling it a second time would attach every handler twice.
        /// </summary>
        private void FormCancelamentoTouch_Load(object sender, EventArgs e)
        {
            EstilizarGrid();
            ConfigurarScrollTouchGrid();
            CarregarProdutos();
        }

        /// <summary>
        /// Rebuilds the grid from scratch from the list. Each row's Tag holds its TSLV011 instance,
        /// which btnRemover_Click reads back. The filter trims and uppercases exclui, so " s" also
        /// counts as excluded, and exclui must not be null because Trim is called on it.
        /// </summary>
        public void CarregarProdutos()
        {
            dtProdutos.Rows.Clear();

            foreach (var p in produtos.Where(p => p.exclui.Trim().ToUpper() != "S").ToList())
            {
                // Cell values are formatted in the current culture: quantity with three decimals,
                // price and total as currency with two.
                int idx = dtProdutos.Rows.Add(
                    p.id,
                    p.codbarras,
                    p.descricao,
                    p.quant.ToString("N3"),
                    p.unit.ToString("C2"),
                    p.total.ToString("C2")
                );
                dtProdutos.Rows[idx].Tag = p;
            }

            if (dtProdutos.Rows.Count > 0)
            {
                // Making the last row's first cell current selects that whole row under
                // FullRowSelect and scrolls it into view, so the newest item is the default
                // removal target.
                dtProdutos.CurrentCell = dtProdutos.Rows[dtProdutos.Rows.Count - 1].Cells[0];
            }

            AtualizarTotais();
        }

        /// <summary>
        /// Totals come from the list, not the grid. For example, two active items with totals 10.00
        /// and 5.50 give "2" items and 15.50 formatted as currency.
        /// </summary>
        private void AtualizarTotais()
        {
            var lista = produtos.Where(p => p.exclui.Trim().ToUpper() != "S").ToList();
            lblItensValor.Text = lista.Count.ToString();
            decimal totalGeral = lista.Sum(p => p.total);
            lblTotalValor.Text = totalGeral.ToString("C2");
        }

        /// <summary>
        /// Overrides much of the designer setup at run time, making the grid read-only, single-row,
        /// unsortable and non-resizable.
        /// </summary>
        private void EstilizarGrid()
        {
            dtProdutos.SuspendLayout();
            dtProdutos.EnableHeadersVisualStyles = false;
            dtProdutos.BorderStyle = BorderStyle.None;
            dtProdutos.GridColor = PaletaTema.Aplicar(Color.FromArgb(225, 225, 225));
            dtProdutos.RowHeadersVisible = false;
            dtProdutos.AllowUserToAddRows = false;
            dtProdutos.AllowUserToDeleteRows = false;
            dtProdutos.AllowUserToResizeRows = false;
            dtProdutos.AllowUserToResizeColumns = false;
            dtProdutos.ReadOnly = true;
            dtProdutos.MultiSelect = false;
            dtProdutos.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtProdutos.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dtProdutos.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dtProdutos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dtProdutos.ColumnHeadersHeight = 48;
            dtProdutos.ColumnHeadersDefaultCellStyle.BackColor = PaletaTema.Aplicar(Color.FromArgb(47, 65, 103));
            dtProdutos.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dtProdutos.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            dtProdutos.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtProdutos.ColumnHeadersDefaultCellStyle.SelectionBackColor = PaletaTema.Aplicar(Color.FromArgb(47, 65, 103));
            dtProdutos.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.White;
            dtProdutos.RowTemplate.Height = 58;
            dtProdutos.DefaultCellStyle.BackColor = Color.White;
            dtProdutos.DefaultCellStyle.ForeColor = PaletaTema.Aplicar(Color.FromArgb(25, 30, 40));
            dtProdutos.DefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Regular);
            dtProdutos.DefaultCellStyle.SelectionBackColor = PaletaTema.Aplicar(Color.FromArgb(245, 210, 210));
            dtProdutos.DefaultCellStyle.SelectionForeColor = PaletaTema.Aplicar(Color.FromArgb(25, 30, 40));
            dtProdutos.DefaultCellStyle.Padding = new Padding(6, 0, 6, 0);
            dtProdutos.AlternatingRowsDefaultCellStyle.BackColor = PaletaTema.Aplicar(Color.FromArgb(248, 248, 248));

            foreach (DataGridViewColumn column in dtProdutos.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                column.Resizable = DataGridViewTriState.False;
            }

            // Guarded because columns 0 to 5 are addressed by index. The fill weights add up to
            // 100, so each is roughly that column's percentage of the grid width.
            if (dtProdutos.Columns.Count >= 6)
            {
                dtProdutos.Columns[0].HeaderText = "Item";
                dtProdutos.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dtProdutos.Columns[0].DefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
                dtProdutos.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dtProdutos.Columns[0].FillWeight = 7F;

                dtProdutos.Columns[1].HeaderText = "Código";
                dtProdutos.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dtProdutos.Columns[1].DefaultCellStyle.Font = new Font("Segoe UI", 12F, FontStyle.Regular);
                dtProdutos.Columns[1].DefaultCellStyle.ForeColor = PaletaTema.Aplicar(Color.FromArgb(110, 118, 130));
                dtProdutos.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dtProdutos.Columns[1].FillWeight = 16F;

                dtProdutos.Columns[2].HeaderText = "Descrição";
                dtProdutos.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dtProdutos.Columns[2].DefaultCellStyle.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
                dtProdutos.Columns[2].DefaultCellStyle.ForeColor = PaletaTema.Aplicar(Color.FromArgb(25, 30, 40));
                dtProdutos.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dtProdutos.Columns[2].FillWeight = 39F;

                dtProdutos.Columns[3].HeaderText = "Qtd";
                dtProdutos.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dtProdutos.Columns[3].DefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
                dtProdutos.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dtProdutos.Columns[3].FillWeight = 10F;

                dtProdutos.Columns[4].HeaderText = "Preço Unit.";
                dtProdutos.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                dtProdutos.Columns[4].DefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Regular);
                dtProdutos.Columns[4].DefaultCellStyle.ForeColor = PaletaTema.Aplicar(Color.FromArgb(60, 70, 85));
                dtProdutos.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dtProdutos.Columns[4].FillWeight = 13F;

                dtProdutos.Columns[5].HeaderText = "Total";
                dtProdutos.Columns[5].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                dtProdutos.Columns[5].DefaultCellStyle.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
                dtProdutos.Columns[5].DefaultCellStyle.ForeColor = PaletaTema.Aplicar(Color.FromArgb(25, 30, 40));
                dtProdutos.Columns[5].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dtProdutos.Columns[5].FillWeight = 15F;
            }

            // Clears the selection that styling may leave behind, so no row is preselected before
            // CarregarProdutos sets one.
            dtProdutos.ClearSelection();
            dtProdutos.ResumeLayout();
        }

        /// <summary>
        /// Only vertical scrolling is offered; horizontal room is not needed because all columns
        /// use Fill sizing.
        /// </summary>
        void ConfigurarScrollTouchGrid()
        {
            dtProdutos.ScrollBars = ScrollBars.Vertical;
            dtProdutos.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtProdutos.MultiSelect = false;
            dtProdutos.MouseDown += dtProdutos_MouseDown;
            dtProdutos.MouseMove += dtProdutos_MouseMove;
            dtProdutos.MouseUp += dtProdutos_MouseUp;
            dtProdutos.MouseLeave += dtProdutos_MouseLeave;
        }

        /// <summary>
        /// The first visible row is read inside a try and falls back to 0 if the read fails.
        /// Capture keeps MouseMove arriving even when the finger slides off the grid.
        /// </summary>
        private void dtProdutos_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;

            _gridArrastando = true;
            _gridMouseYInicial = e.Y;
            try { _gridPrimeiraLinhaInicial = dtProdutos.FirstDisplayedScrollingRowIndex; }
            catch { _gridPrimeiraLinhaInicial = 0; }

            _gridUltimaLinhaAplicada = _gridPrimeiraLinhaInicial;
            dtProdutos.Cursor = Cursors.Hand;
            dtProdutos.Capture = true;
        }

        private void dtProdutos_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_gridArrastando) return;
            if (dtProdutos.Rows.Count == 0) return;

            // Prefers the first row's actual height, then the template height, and uses 40 pixels
            // only if both are zero or less.
            int alturaLinha = dtProdutos.RowTemplate.Height;
            if (dtProdutos.Rows.Count > 0 && dtProdutos.Rows[0].Height > 0) alturaLinha = dtProdutos.Rows[0].Height;
            if (alturaLinha <= 0) alturaLinha = 40;

            // Dragging the finger down moves toward earlier rows. With a row height of 58 and a
            // start row of 10, a 130-pixel drag down gives 130/58 = 2, so the first row becomes 8.
            // The same drag upward gives -2, so it becomes 12. Moves under 58 pixels change
            // nothing because integer division truncates.
            int deslocamentoPixels = e.Y - _gridMouseYInicial;
            int deslocamentoLinhas = deslocamentoPixels / alturaLinha;
            int novaPrimeiraLinha = _gridPrimeiraLinhaInicial - deslocamentoLinhas;

            // Clamps the result to the range 0 to Count-1.
            if (novaPrimeiraLinha < 0) novaPrimeiraLinha = 0;
            int maximaLinha = dtProdutos.Rows.Count - 1;
            if (novaPrimeiraLinha > maximaLinha) novaPrimeiraLinha = maximaLinha;
            if (novaPrimeiraLinha == _gridUltimaLinhaAplicada) return;

            // Any exception from setting the scroll position is swallowed, so a rejected index
            // leaves the grid and the last-applied value unchanged.
            try
            {
                dtProdutos.FirstDisplayedScrollingRowIndex = novaPrimeiraLinha;
                _gridUltimaLinhaAplicada = novaPrimeiraLinha;
                // Clears the selection so that a drag does not leave the row under the finger
                // chosen for removal.
                dtProdutos.ClearSelection();
            }
            catch { }
        }

        private void dtProdutos_MouseUp(object sender, MouseEventArgs e)
        {
            FinalizarArrastoGrid();
        }

        private void dtProdutos_MouseLeave(object sender, EventArgs e)
        {
            // Because the grid holds capture, leaving it with the button still down keeps the drag
            // going. The drag only ends here if the button is already released.
            if (_gridArrastando && Control.MouseButtons != MouseButtons.Left) FinalizarArrastoGrid();
        }

        /// <summary>
        /// Shared by MouseUp and MouseLeave. It does not reset _gridUltimaLinhaAplicada; MouseDown
        /// does that.
        /// </summary>
        void FinalizarArrastoGrid()
        {
            _gridArrastando = false;
            dtProdutos.Cursor = Cursors.Default;
            dtProdutos.Capture = false;
        }

        // Eventos Designer
        private void btnVoltar_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Does nothing when no row is selected. The item is matched by id in the list, and
        /// FindIndex flags only the first entry with that id. If this was the last active item the
        /// form closes itself; otherwise the grid and totals are rebuilt.
        /// </summary>
        private void btnRemover_Click(object sender, EventArgs e)
        {
            if (dtProdutos.SelectedRows.Count > 0)
            {
                var produto = (TSLV011)dtProdutos.SelectedRows[0].Tag;

                int index = produtos.FindIndex(p => p.id == produto.id);
                if (index != -1)
                {
                    // Marcar como excluído na lista original
                    produtos[index].exclui = "S";
                    produtos[index].usuexclu = usu;

                    // Recarregar
                    if (GetProdutosCount() == 0)
                    {
                        this.Close();
                    }
                    else
                    {
                        CarregarProdutos();
                    }
                }
            }
        }

        /// <summary>
        /// Counts items with the same exclui filter that CarregarProdutos and AtualizarTotais use,
        /// so all three always agree on which items are active.
        /// </summary>
        public int GetProdutosCount()
        {
            return produtos.Where(p => p.exclui.Trim().ToUpper() != "S").ToList().Count;
        }

        /// <summary>
        /// Disposes the designer container only for an explicit dispose, then lets Form release the
        /// controls.
        /// </summary>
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
        /// Builds the designer layout: a red header, the grid filling the middle, and a footer with
        /// totals and buttons. EstilizarGrid replaces many of the grid settings made here when the
        /// form loads.
        /// </summary>
        private void InitializeComponent()
        {
            this.dtProdutos = new System.Windows.Forms.DataGridView();
            this.nitem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.codigo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descricao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.qtd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.preco = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.total = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSubtitulo = new System.Windows.Forms.Label();
            this.lblTitulo = new System.Windows.Forms.Label();
            this.panelRodape = new System.Windows.Forms.Panel();
            this.lblTotalTitulo = new System.Windows.Forms.Label();
            this.lblTotalValor = new System.Windows.Forms.Label();
            this.lblItensTitulo = new System.Windows.Forms.Label();
            this.lblItensValor = new System.Windows.Forms.Label();
            this.btnRemover = new System.Windows.Forms.Button();
            this.btnVoltar = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dtProdutos)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelRodape.SuspendLayout();
            this.SuspendLayout();
            // 
            // dtProdutos
            // 
            this.dtProdutos.AllowUserToAddRows = false;
            this.dtProdutos.AllowUserToDeleteRows = false;
            this.dtProdutos.BackgroundColor = System.Drawing.Color.White;
            this.dtProdutos.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dtProdutos.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dtProdutos.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nitem,
            this.codigo,
            this.descricao,
            this.qtd,
            this.preco,
            this.total});
            this.dtProdutos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtProdutos.GridColor = System.Drawing.Color.FromArgb(225, 225, 225);
            this.dtProdutos.Location = new System.Drawing.Point(0, 88);
            this.dtProdutos.Name = "dtProdutos";
            this.dtProdutos.ReadOnly = true;
            this.dtProdutos.RowHeadersVisible = false;
            this.dtProdutos.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dtProdutos.Size = new System.Drawing.Size(1280, 552);
            this.dtProdutos.TabIndex = 2;
            // 
            // nitem
            // 
            this.nitem.HeaderText = "Item";
            this.nitem.Name = "nitem";
            this.nitem.ReadOnly = true;
            // 
            // codigo
            // 
            this.codigo.HeaderText = "Código";
            this.codigo.Name = "codigo";
            this.codigo.ReadOnly = true;
            // 
            // descricao
            // 
            this.descricao.HeaderText = "Descrição";
            this.descricao.Name = "descricao";
            this.descricao.ReadOnly = true;
            // 
            // qtd
            // 
            this.qtd.HeaderText = "Qtd";
            this.qtd.Name = "qtd";
            this.qtd.ReadOnly = true;
            // 
            // preco
            // 
            this.preco.HeaderText = "Preço Unit.";
            this.preco.Name = "preco";
            this.preco.ReadOnly = true;
            // 
            // total
            // 
            this.total.HeaderText = "Total";
            this.total.Name = "total";
            this.total.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(178, 58, 50);
            this.panel1.Controls.Add(this.lblSubtitulo);
            this.panel1.Controls.Add(this.lblTitulo);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1280, 88);
            this.panel1.TabIndex = 3;
            // 
            // lblSubtitulo
            // 
            this.lblSubtitulo.AutoSize = true;
            this.lblSubtitulo.BackColor = System.Drawing.Color.Transparent;
            this.lblSubtitulo.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.lblSubtitulo.ForeColor = System.Drawing.Color.FromArgb(255, 219, 216);
            this.lblSubtitulo.Location = new System.Drawing.Point(30, 51);
            this.lblSubtitulo.Name = "lblSubtitulo";
            this.lblSubtitulo.Size = new System.Drawing.Size(340, 21);
            this.lblSubtitulo.TabIndex = 1;
            this.lblSubtitulo.Text = "Toque no item que deseja retirar da compra";
            // 
            // lblTitulo
            // 
            this.lblTitulo.AutoSize = true;
            this.lblTitulo.BackColor = System.Drawing.Color.Transparent;
            this.lblTitulo.Font = new System.Drawing.Font("Segoe UI", 20.25F, System.Drawing.FontStyle.Bold);
            this.lblTitulo.ForeColor = System.Drawing.Color.White;
            this.lblTitulo.Location = new System.Drawing.Point(28, 12);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new System.Drawing.Size(211, 37);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "Cancelar Item";
            // 
            // panelRodape
            // 
            this.panelRodape.BackColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.panelRodape.Controls.Add(this.lblItensValor);
            this.panelRodape.Controls.Add(this.lblItensTitulo);
            this.panelRodape.Controls.Add(this.lblTotalValor);
            this.panelRodape.Controls.Add(this.lblTotalTitulo);
            this.panelRodape.Controls.Add(this.btnRemover);
            this.panelRodape.Controls.Add(this.btnVoltar);
            this.panelRodape.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelRodape.Location = new System.Drawing.Point(0, 640);
            this.panelRodape.Name = "panelRodape";
            this.panelRodape.Size = new System.Drawing.Size(1280, 128);
            this.panelRodape.TabIndex = 6;
            // 
            // lblTotalTitulo
            // 
            this.lblTotalTitulo.AutoSize = true;
            this.lblTotalTitulo.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalTitulo.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.lblTotalTitulo.ForeColor = System.Drawing.Color.FromArgb(154, 170, 200);
            this.lblTotalTitulo.Location = new System.Drawing.Point(460, 30);
            this.lblTotalTitulo.Name = "lblTotalTitulo";
            this.lblTotalTitulo.Size = new System.Drawing.Size(133, 21);
            this.lblTotalTitulo.TabIndex = 4;
            this.lblTotalTitulo.Text = "Total da compra";
            // 
            // lblTotalValor
            // 
            this.lblTotalValor.AutoSize = true;
            this.lblTotalValor.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalValor.Font = new System.Drawing.Font("Segoe UI", 21.75F, System.Drawing.FontStyle.Bold);
            this.lblTotalValor.ForeColor = System.Drawing.Color.White;
            this.lblTotalValor.Location = new System.Drawing.Point(458, 54);
            this.lblTotalValor.Name = "lblTotalValor";
            this.lblTotalValor.Size = new System.Drawing.Size(133, 40);
            this.lblTotalValor.TabIndex = 5;
            this.lblTotalValor.Text = "R$ 0,00";
            // 
            // lblItensTitulo
            // 
            this.lblItensTitulo.AutoSize = true;
            this.lblItensTitulo.BackColor = System.Drawing.Color.Transparent;
            this.lblItensTitulo.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.lblItensTitulo.ForeColor = System.Drawing.Color.FromArgb(154, 170, 200);
            this.lblItensTitulo.Location = new System.Drawing.Point(300, 30);
            this.lblItensTitulo.Name = "lblItensTitulo";
            this.lblItensTitulo.Size = new System.Drawing.Size(48, 21);
            this.lblItensTitulo.TabIndex = 2;
            this.lblItensTitulo.Text = "Itens";
            // 
            // lblItensValor
            // 
            this.lblItensValor.AutoSize = true;
            this.lblItensValor.BackColor = System.Drawing.Color.Transparent;
            this.lblItensValor.Font = new System.Drawing.Font("Segoe UI", 21.75F, System.Drawing.FontStyle.Bold);
            this.lblItensValor.ForeColor = System.Drawing.Color.White;
            this.lblItensValor.Location = new System.Drawing.Point(298, 54);
            this.lblItensValor.Name = "lblItensValor";
            this.lblItensValor.Size = new System.Drawing.Size(35, 40);
            this.lblItensValor.TabIndex = 3;
            this.lblItensValor.Text = "0";
            // 
            // btnRemover
            // 
            this.btnRemover.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemover.BackColor = System.Drawing.Color.FromArgb(178, 58, 50);
            this.btnRemover.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold);
            this.btnRemover.ForeColor = System.Drawing.SystemColors.Control;
            this.btnRemover.Location = new System.Drawing.Point(1000, 26);
            this.btnRemover.Name = "btnRemover";
            this.btnRemover.Size = new System.Drawing.Size(252, 76);
            this.btnRemover.TabIndex = 1;
            this.btnRemover.Text = "Remover Item";
            this.btnRemover.UseVisualStyleBackColor = false;
            this.btnRemover.Click += new System.EventHandler(this.btnRemover_Click);
            // 
            // btnVoltar
            // 
            this.btnVoltar.BackColor = System.Drawing.Color.FromArgb(94, 107, 130);
            this.btnVoltar.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold);
            this.btnVoltar.ForeColor = System.Drawing.SystemColors.Control;
            this.btnVoltar.Location = new System.Drawing.Point(28, 26);
            this.btnVoltar.Name = "btnVoltar";
            this.btnVoltar.Size = new System.Drawing.Size(212, 76);
            this.btnVoltar.TabIndex = 0;
            this.btnVoltar.Text = "Voltar";
            this.btnVoltar.UseVisualStyleBackColor = false;
            this.btnVoltar.Click += new System.EventHandler(this.btnVoltar_Click);
            // 
            // FormCancelamentoTouch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1280, 768);
            this.ControlBox = false;
            this.Controls.Add(this.dtProdutos);
            this.Controls.Add(this.panelRodape);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCancelamentoTouch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cancelamento";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FormCancelamentoTouch_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtProdutos)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelRodape.ResumeLayout(false);
            this.panelRodape.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
