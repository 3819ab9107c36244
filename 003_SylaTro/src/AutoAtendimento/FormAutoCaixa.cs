/*
 * Runs a self-checkout sale screen. Scanned codes become sale items, which are listed in a
 * touch-scrollable grid and totalled, then either paid through a payment dialog and stored, or
 * cancelled with operator authorization. Each scan goes through AdicionaProduto. It looks the code
 * up, splitting scale labels into a product code and an amount, appends the item to the shared
 * produtos list and draws its row. When a scale port is configured, it then waits on a worker
 * thread for the reading to match the item's expected weight. ultimoPeso carries the running scale
 * reading between items, payment and item cancellation. Worker-thread code reaches the controls
 * only through BeginInvokeUI and InvokeUI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SylaTro.Components;

namespace SylaTro.AutoAtendimento
{
    /// <summary>
    /// Full-screen touch form that is created for one cash session record and an optional CPF. It
    /// closes itself after a stored sale, after a cancellation, or when the inactivity timer fires
    /// with no items scanned.
    /// </summary>
    public class FormAutoCaixa : Form
    {
        /// <summary>
        /// Updates lblHora once a second; it is stopped and disposed in FormClosing.
        /// </summary>
        private System.Windows.Forms.Timer relogio;
        /// <summary>
        /// Fires once, after 60 seconds; the tick handler disables it, so it never fires again.
        /// </summary>
        private System.Windows.Forms.Timer inatividade;


        /// <summary>
        /// Cash session record. Its id goes into seqcx and its usu into codven on every stored
        /// sale; while it is null, AdicionaProduto ignores every scan.
        /// </summary>
        private Models.Sqlite.TSM005 caixa;
        /// <summary>
        /// Every item of the sale in scan order, including cancelled ones, which stay in the list
        /// with exclui set to "S". GetProdutos filters them out for display and totals.
        /// </summary>
        private List<Models.Sqlite.TSLV011> produtos = new List<Models.Sqlite.TSLV011>();

        /// <summary>
        /// Sum of unit times quant over the items chosen by CalculaTotal, before the surcharge and
        /// discounts.
        /// </summary>
        private decimal valorSubtotal;
        /// <summary>
        /// Item discounts plus the sale-level desconto, as summed by CalculaTotal.
        /// </summary>
        private decimal valorDesc;
        /// <summary>
        /// Subtotal plus surcharge minus valorDesc; this is the amount handed to the payment dialog
        /// and stored as liquido.
        /// </summary>
        private decimal valorTotal;
        /// <summary>
        /// Surcharge amount and its percentage, filled by CalculaTotal only while taxa is true;
        /// both are reset to 0 on every recalculation.
        /// </summary>
        private decimal valorAcrescim;
        private decimal poracre;
        /// <summary>
        /// Sale-level discount, added on top of the item discounts. RegistrarVenda derives pordes
        /// from it.
        /// </summary>
        private decimal desconto;
        /// <summary>
        /// Quantity passed to ProdutoVenda for the next scan. A scale label can replace it, and
        /// AdicionaProduto puts it back to 1 after every scan, whether the scan succeeded or
        /// failed.
        /// </summary>
        private decimal quant = 1M;
        /// <summary>
        /// Raises CodigoLido with each code it reports, which feeds AdicionaProduto; it is disposed
        /// when the form closes.
        /// </summary>
        private LeitorCodigoBarrasFiltro _leitor;
        /// <summary>
        /// Stored on every sale record, both stored and cancelled.
        /// </summary>
        private string cpf = "";

        /// <summary>
        /// Touch-drag state for the grid: whether a drag is active, the pointer Y position and the
        /// first visible row when it started, and the last row index applied.
        /// </summary>
        private bool _gridArrastando;
        private int _gridMouseYInicial;
        private int _gridPrimeiraLinhaInicial;
        /// <summary>
        /// -1 before any drag; MouseDown resets it to the starting row so that a move which lands
        /// on the same row does nothing.
        /// </summary>
        private int _gridUltimaLinhaAplicada = -1;
        /// <summary>
        /// Scale reading after the last accepted item. It is the baseline that the next item's
        /// expected weight is added to, and the reference for detecting removal after payment.
        /// </summary>
        private decimal ultimoPeso = 0;
        /// <summary>
        /// Set while AdicionaProduto runs, including while it awaits the scale, so any code scanned
        /// meanwhile is dropped instead of queued.
        /// </summary>
        private bool executando = false;
        /// <summary>
        /// Scale amounts are rebuilt with a comma as decimal separator, so they are parsed with
        /// pt-BR rules: "012,50" becomes 12.50.
        /// </summary>
        private static readonly CultureInfo CulturaBalanca = CultureInfo.GetCultureInfo("pt-BR");

        /// <summary>
        /// When true, CalculaTotal adds the configured surcharge percentage.
        /// </summary>
        private bool taxa = false;

        /// <summary>
        /// The style is applied after InitializeComponent because it works on the controls that
        /// method creates.
        /// </summary>
        public FormAutoCaixa(Models.Sqlite.TSM005 caixa, string cpf = "")
        {
            InitializeComponent();
            Components.EstiloPdv.Aplicar(this, Components.ModoEstilo.Toque);

            this.caixa = caixa;
            this.cpf = cpf;

            // The filter is given the form itself; every code it reports is routed straight to
            // AdicionaProduto with no product object.
            _leitor = new LeitorCodigoBarrasFiltro(this);
            _leitor.CodigoLido += Leitor_CodigoLido;
        }

        private void Leitor_CodigoLido(string codigo)
        {
            AdicionaProduto(codigo);
        }

        /// <summary>
        /// Load is the first point at which the designer-built grid and panels exist with their
        /// final columns, so setup runs here.
        /// </summary>
        private void FormAutoCaixa_Load(object sender, EventArgs e)
        {
            InicializarCaixa();
        }

        /// <summary>
        /// The order matters: the grid is hidden and styled first, the timers are started, and the
        /// payment panel is shown last, so the screen opens on the scan prompt.
        /// </summary>
        private void InicializarCaixa()
        {
            // With the grid hidden, the empty-cart label and picture that share panelGrid with it
            // show through. The grid and the payment button come back on the first item.
            dtProdutos.Visible = false;
            btnPagamento.Visible = false;

            EstilizarGrid();
            ConfigurarScrollTouchGrid();
            TimerHora();
            TimerInatividade();
            TelaPagamento();
        }

        /// <summary>
        /// A one-shot 60-second idle check that starts when the screen opens; scanning does not
        /// restart it.
        /// </summary>
        private void TimerInatividade()
        {
            inatividade = new System.Windows.Forms.Timer();
            inatividade.Interval = 60000;
            inatividade.Tick += Inatividade_Tick;
            inatividade.Enabled = true;
        }

        /// <summary>
        /// panelPagamento and panelMsg fill the same right-hand panel, so exactly one of them is
        /// shown at a time.
        /// </summary>
        private void TelaPagamento()
        {
            panelPagamento.Visible = true;
            panelMsg.Visible = false;
        }

        private void TelaMsg()
        {
            panelPagamento.Visible = false;
            panelMsg.Visible = true;
        }

        /// <summary>
        /// Closes the screen only when nothing has been scanned, counting cancelled items too. Once
        /// any item exists, the timer has already stopped and the screen stays open.
        /// </summary>
        private void Inatividade_Tick(object sender, EventArgs e)
        {
            inatividade.Enabled = false;
            if (produtos.Count == 0)
            {
                Close();
            }
        }

        private void TimerHora()
        {
            relogio = new System.Windows.Forms.Timer();
            relogio.Interval = 1000;
            relogio.Tick += Relogio_Tick;
            relogio.Start();
        }

        /// <summary>
        /// Runs on the UI thread because it is a Windows Forms timer, so it can set the label
        /// directly.
        /// </summary>
        private void Relogio_Tick(object sender, EventArgs e)
        {
            lblHora.Text = DateTime.Now.ToString("HH:mm:ss");
        }


        /// <summary>
        /// Portrait layout is used when the form is taller than it is wide, or when the grid is 650
        /// pixels wide or less. It is evaluated once, when EstilizarGrid runs on Load.
        /// </summary>
        private bool GridEmModoRetrato()
        {
            return ClientSize.Height > ClientSize.Width || dtProdutos.Width <= 650;
        }



        /// <summary>
        /// Applies the touch-friendly look to dtProdutos. It sets the shared settings first, then
        /// the per-column layout for portrait or landscape, inside SuspendLayout and ResumeLayout
        /// so the grid lays out once.
        /// </summary>
        private void EstilizarGrid()
        {
            // Prevents a relayout after each of the many property changes below; it is matched by
            // ResumeLayout at the end.
            dtProdutos.SuspendLayout();

            bool retrato = GridEmModoRetrato();

            // Layout base
            dtProdutos.EnableHeadersVisualStyles = false;
            dtProdutos.BorderStyle = BorderStyle.None;
            dtProdutos.GridColor = PaletaTema.Aplicar(Color.FromArgb(225, 225, 225));

            dtProdutos.RowHeadersVisible = false;

            // The grid is display-only; rows are added and cleared only by ProdutoGrid and
            // ProdutosGrid.
            dtProdutos.AllowUserToAddRows = false;
            dtProdutos.AllowUserToDeleteRows = false;
            dtProdutos.AllowUserToResizeRows = false;
            dtProdutos.AllowUserToResizeColumns = false;

            dtProdutos.ReadOnly = true;
            dtProdutos.MultiSelect = false;
            dtProdutos.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            dtProdutos.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dtProdutos.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;

            // Grid-wide autosizing is turned off so that the per-column AutoSizeMode and
            // FillWeight set by the layout methods decide the widths.
            dtProdutos.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dtProdutos.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;

            dtProdutos.ScrollBars = ScrollBars.Vertical;

            // Todas as linhas na mesma altura
            dtProdutos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            // Retrato = tablet menor.
            // Paisagem = tablet/PDV maior.

            if (retrato)
            {
                // Portrait uses shorter rows and smaller fonts, 46-pixel rows against 58 in
                // landscape. The drag scroll reads the row height, so this also sets how far one
                // row of scrolling takes.
                dtProdutos.ColumnHeadersHeight = 42;
                dtProdutos.RowTemplate.Height = 46;
                dtProdutos.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
                dtProdutos.DefaultCellStyle.Font = new Font("Segoe UI", 12F, FontStyle.Regular);
                dtProdutos.DefaultCellStyle.Padding = new Padding(2, 0, 2, 0);
            }
            else
            {
                dtProdutos.ColumnHeadersHeight = 48;
                dtProdutos.RowTemplate.Height = 58;
                dtProdutos.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
                dtProdutos.DefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Regular);
                dtProdutos.DefaultCellStyle.Padding = new Padding(6, 0, 6, 0);
            }

            // Header
            dtProdutos.ColumnHeadersDefaultCellStyle.BackColor =
                PaletaTema.Aplicar(Color.FromArgb(47, 65, 103));

            dtProdutos.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dtProdutos.ColumnHeadersDefaultCellStyle.Alignment =
                DataGridViewContentAlignment.MiddleCenter;

            dtProdutos.ColumnHeadersDefaultCellStyle.SelectionBackColor =
                PaletaTema.Aplicar(Color.FromArgb(47, 65, 103));

            dtProdutos.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.White;
            dtProdutos.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;

            // Cells
            dtProdutos.DefaultCellStyle.BackColor = Color.White;

            dtProdutos.DefaultCellStyle.ForeColor =
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40));

            dtProdutos.DefaultCellStyle.SelectionBackColor =
                PaletaTema.Aplicar(Color.FromArgb(232, 246, 238));

            dtProdutos.DefaultCellStyle.SelectionForeColor =
                PaletaTema.Aplicar(Color.FromArgb(0, 100, 45));

            dtProdutos.DefaultCellStyle.WrapMode = DataGridViewTriState.False;

            // Zebra leve
            dtProdutos.AlternatingRowsDefaultCellStyle.BackColor =
                PaletaTema.Aplicar(Color.FromArgb(248, 248, 248));

            dtProdutos.AlternatingRowsDefaultCellStyle.ForeColor =
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40));

            dtProdutos.AlternatingRowsDefaultCellStyle.SelectionBackColor =
                PaletaTema.Aplicar(Color.FromArgb(232, 246, 238));

            dtProdutos.AlternatingRowsDefaultCellStyle.SelectionForeColor =
                PaletaTema.Aplicar(Color.FromArgb(0, 100, 45));

            // Resets every column to fixed, unsortable and non-autosized before the layout methods
            // pick the widths, so a column they skip keeps the width from the designer.
            foreach (DataGridViewColumn column in dtProdutos.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                column.Resizable = DataGridViewTriState.False;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            }

            // The layout methods address columns 0 to 6 by index, so they run only when the grid
            // has at least the seven designer columns.
            if (dtProdutos.Columns.Count >= 7)
            {
                if (retrato)
                {
                    EstilizarGridRetrato();
                }
                else
                {
                    EstilizarGridPaisagem();
                }
            }

            // Nothing starts selected, so no row is highlighted before the first touch.
            dtProdutos.ClearSelection();
            dtProdutos.ResumeLayout();
        }


        /// <summary>
        /// Portrait layout: N, code, description, quantity and unit price stay visible, and the
        /// description takes the remaining width.
        /// </summary>
        private void EstilizarGridRetrato()
        {
            // Desc / Total ficam ocultos
            dtProdutos.Columns[0].Visible = true;
            dtProdutos.Columns[1].Visible = true;
            dtProdutos.Columns[2].Visible = true;
            dtProdutos.Columns[3].Visible = true;
            // Columns 4 and 6 hold the item discount and line total; they are hidden on narrow
            // screens.
            dtProdutos.Columns[4].Visible = false;
            dtProdutos.Columns[5].Visible = true;
            dtProdutos.Columns[6].Visible = false;

            // N Item
            ConfigurarColunaGrid(
                0,
                "N",
                40,
                DataGridViewContentAlignment.MiddleCenter,
                new Font("Segoe UI", 12F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40))
            );

            // Código
            ConfigurarColunaGrid(
                1,
                "Cód.",
                85,
                DataGridViewContentAlignment.MiddleCenter,
                new Font("Segoe UI", 10F, FontStyle.Regular),
                PaletaTema.Aplicar(Color.FromArgb(80, 80, 80))
            );

            // Descrição
            ConfigurarColunaGrid(
                2,
                "Descrição",
                180,
                DataGridViewContentAlignment.MiddleLeft,
                new Font("Segoe UI", 13F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40))
            );
            // Column widths are fixed by ConfigurarColunaGrid first and then overridden here. The
            // code column sizes to its content, and the description fills what is left but never
            // drops below 160 pixels.
            dtProdutos.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dtProdutos.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dtProdutos.Columns[2].MinimumWidth = 160;



            // Qtd
            ConfigurarColunaGrid(
                3,
                "Qtd",
                60,
                DataGridViewContentAlignment.MiddleCenter,
                new Font("Segoe UI", 12F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40))
            );

            // Unit.
            ConfigurarColunaGrid(
                5,
                "Unit.",
                85,
                DataGridViewContentAlignment.MiddleRight,
                new Font("Segoe UI", 12F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40))
            );
        }

        /// <summary>
        /// Landscape layout: every column is Fill-sized, and the FillWeight values split the width
        /// proportionally. The weights add up to 123, so on a grid 848 pixels wide the
        /// description's share is about 848 × 42 / 123 ≈ 290 pixels. Column visibility is left as
        /// it is.
        /// </summary>
        private void EstilizarGridPaisagem()
        {
            // N Item
            ConfigurarColunaGrid(
                0,
                "N Item",
                0,
                DataGridViewContentAlignment.MiddleCenter,
                new Font("Segoe UI", 14F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40))
            );
            dtProdutos.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dtProdutos.Columns[0].FillWeight = 10;

            // Código
            ConfigurarColunaGrid(
                1,
                "Código",
                0,
                DataGridViewContentAlignment.MiddleCenter,
                new Font("Segoe UI", 12F, FontStyle.Regular),
                PaletaTema.Aplicar(Color.FromArgb(80, 80, 80))
            );
            dtProdutos.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dtProdutos.Columns[1].FillWeight = 18;

            // Descrição
            ConfigurarColunaGrid(
                2,
                "Descrição",
                0,
                DataGridViewContentAlignment.MiddleLeft,
                new Font("Segoe UI", 15F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40))
            );
            dtProdutos.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dtProdutos.Columns[2].FillWeight = 42;

            // Qtd
            ConfigurarColunaGrid(
                3,
                "Qtd",
                0,
                DataGridViewContentAlignment.MiddleCenter,
                new Font("Segoe UI", 14F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40))
            );
            dtProdutos.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dtProdutos.Columns[3].FillWeight = 9;

            // Desc
            ConfigurarColunaGrid(
                4,
                "Desc",
                0,
                DataGridViewContentAlignment.MiddleRight,
                new Font("Segoe UI", 14F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40))
            );
            dtProdutos.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dtProdutos.Columns[4].FillWeight = 12;

            // Unit.
            ConfigurarColunaGrid(
                5,
                "Preço Unitário",
                0,
                DataGridViewContentAlignment.MiddleRight,
                new Font("Segoe UI", 14F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(25, 30, 40))
            );
            dtProdutos.Columns[5].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dtProdutos.Columns[5].FillWeight = 16;

            // Total
            ConfigurarColunaGrid(
                6,
                "Total",
                0,
                DataGridViewContentAlignment.MiddleRight,
                new Font("Segoe UI", 15F, FontStyle.Bold),
                PaletaTema.Aplicar(Color.FromArgb(0, 90, 45))
            );
            dtProdutos.Columns[6].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dtProdutos.Columns[6].FillWeight = 16;
        }

        /// <summary>
        /// Sets the header, alignment, font and colour of one column. It does nothing when the
        /// index is past the last column.
        /// </summary>
        private void ConfigurarColunaGrid(
            int index,
            string headerText,
            int largura,
            DataGridViewContentAlignment alinhamento,
            Font fonte,
            Color corTexto)
        {
            if (dtProdutos.Columns.Count <= index)
                return;

            DataGridViewColumn column = dtProdutos.Columns[index];

            column.HeaderText = headerText;
            column.DefaultCellStyle.Alignment = alinhamento;
            column.DefaultCellStyle.Font = fonte;
            column.DefaultCellStyle.ForeColor = corTexto;
            column.DefaultCellStyle.WrapMode = DataGridViewTriState.False;

            // A positive width becomes both the width and the minimum, and autosizing is turned
            // off. With 0, width and mode are left to the caller.
            if (largura > 0)
            {
                column.Width = largura;
                column.MinimumWidth = largura;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            }
        }

        /// <summary>
        /// Adds one scanned item, either from a raw code or from a product that is already loaded.
        /// It is async void, so errors are caught here and shown in a message box. The executando
        /// flag keeps a second scan out until this one, including any scale check, has finished.
        /// </summary>
        private async void AdicionaProduto(string codigo = "", Models.Sqlite.TSLC003 produto = null)
        {
            try
            {
                // These early returns happen before executando is set, so skipping the reset at
                // the end leaves no flag behind.
                if (caixa == null) return;
                if (executando) return;
                executando = true;

                // An empty code with no product does nothing but still resets quant and the flag
                // below.
                if (codigo.Length > 0 || produto != null)
                {
                    // Raw codes are left-padded to 13 digits, so "12345678" becomes
                    // "0000012345678". A code longer than 13 keeps its length and so fails the
                    // scale-label length test below.
                    string codbar = produto==null ? codigo.PadLeft(13, '0') : produto.codbar;

                    if (produto == null)
                    {
                        // A 13-digit code starting with '2' is treated as a scale label only when
                        // the configuration enables scale labels. The index check is safe because
                        // a padded code has at least 13 characters.
                        if (codbar[0] == '2' && Program.cfg.balanca == 1 && codbar.Length == 13)
                        {
                            String[] codigoBalanca = PegaCodigoBalanca(codbar);
                            if (codigoBalanca == null)
                            {
                                // PegaCodigoBalanca returns null for an unknown label type; the
                                // exception is shown by the catch below and the item is not added.
                                throw new InvalidOperationException("Tipo de balança " + Program.cfg.tipoBalanca + " não é reconhecido. Verifique a configuração do PDV.");
                            }
                            else
                            {
                                // Only the product part of the label is looked up. When the lookup
                                // finds nothing, quant stays 1 and the "not found" message below
                                // is shown.
                                produto = DAL.ProdutoDAL.BuscarProdutoCodbar(codigoBalanca[0]);
                                if (produto != null)
                                {
                                    // Type "T" carries an amount, which is turned into a quantity
                                    // by dividing it by the product price. Type "P" carries the
                                    // quantity itself.
                                    if (codigoBalanca[2] == "T")
                                    {
                                        decimal valor = decimal.Parse(codigoBalanca[1], CulturaBalanca);
                                        // A zero or negative price would divide by zero or never
                                        // leave the rounding loop below, so it is rejected.
                                        if (produto.preco1 <= 0)
                                        {
                                            throw new InvalidOperationException("O preço do produto deve ser maior que zero para calcular o peso.");
                                        }
                                        // The quantity is cut to three decimals and then raised by
                                        // 0.001 until quantity times price covers the label
                                        // amount. With an amount of 10.00 and a price of 3.00, 10
                                        // / 3 is cut to 3.333. Since 3.333 × 3 = 9.999 is short,
                                        // it becomes 3.334, which gives 10.002.
                                        decimal qtd = Math.Truncate((valor / produto.preco1) * 1000M) / 1000M;
                                        while ((qtd * produto.preco1) < valor)
                                        {
                                            qtd += 0.001M;
                                        }
                                        this.quant = qtd;
                                    }
                                    else if (codigoBalanca[2] == "P")
                                    {
                                        // The label value is used directly as the quantity, with
                                        // the comma as decimal separator.
                                        decimal peso = decimal.Parse(codigoBalanca[1], CulturaBalanca);
                                        this.quant = peso;
                                    }
                                }
                            }
                        }
                        else
                        {
                            produto = DAL.ProdutoDAL.BuscarProdutoCodbar(codbar);
                        }
                    }
                    if (produto != null)
                    {
                        // ProdutoVenda builds the sale line with the quantity decided above, which
                        // is 1 unless a scale label changed it.
                        Models.Sqlite.TSLV011 prodVenda = produto.ProdutoVenda(this.quant);
                        // Item numbers count every item in the list, cancelled ones included, so
                        // numbers stay sequential and are never reused.
                        prodVenda.id = this.produtos.Count + 1;

                        // The first item replaces the empty-cart picture with the grid and shows
                        // the payment button.
                        if (this.produtos.Count == 0)
                        {
                            dtProdutos.Visible = true;
                            btnPagamento.Visible = true;
                        }

                        // The item is in the list before the scale check, so it stays in the sale
                        // even if the weight is never validated.
                        this.produtos.Add(prodVenda);

                        ProdutoGrid(prodVenda);

                        // A nonzero scale port turns on the weight check. The returned value is
                        // the added weight, stored on the last item, which is this one because
                        // executando blocks other scans meanwhile. A null result leaves peso
                        // unchanged.
                        if (Program.cfg.portaBalanca != 0)
                        {
                            decimal? resultado = await VerificarBalancaAdicionado(produto, prodVenda.quant);

                            if (resultado.HasValue)
                                this.produtos[this.produtos.Count - 1].peso = resultado.Value;
                        }
                    }
                    else
                    {
                        // Shown when no product matches the code, or the product part of a scale
                        // label.
                        MessageBox.Show("Produto não encontrado");
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Erro: " + e.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // Runs after both success and error; any early return inside the try skips it.
            this.quant = 1;
            executando = false;
        }

        /// <summary>
        /// Shows "place the product on the scale" and polls the scale on a worker thread until the
        /// reading matches ultimoPeso plus the item's expected weight. It gives up after repeated
        /// wrong readings or a timeout. It returns the increase over the starting reading, clamped
        /// at 0, or null when the last read fails. Any path other than a match or a weightless
        /// item's increase blocks the screen on operator authorization through
        /// SolicitarLiberacaoPeso.
        /// </summary>
        private async Task<decimal?> VerificarBalancaAdicionado(Models.Sqlite.TSLC003 produto, decimal quantidade)
        {
            TelaMsg();
            lblMsg.Text = "Coloque o produto na balança";

            // A zero or negative quantity is checked as one unit, so the expected weight is never
            // zero because of the quantity alone.
            if (quantidade <= 0)
                quantidade = 1;

            // The loop sleeps and blocks on scale reads, so it runs on a worker thread. Every
            // control change inside it goes through BeginInvokeUI.
            return await Task.Run<decimal?>(() =>
            {
                int tentativas = 0;
                // 60 reads, 500 ms apart, give about 30 seconds before the timeout branch.
                int maxTentativas = 60;
                int intervalo = 500;

                // Expected weight of what was just scanned: the product's pbruto times the
                // quantity. For example, 0.500 × 2 = 1.000.
                decimal pesoProdutoTotal = produto.pbruto * quantidade;
                // Acceptance margin as a percentage of the expected item weight, not of the total
                // on the scale.
                decimal tolerancia = 5;
                // Changes smaller than this are treated as noise when looking for an increase or a
                // decrease.
                decimal delta = 0.005M;

                // Taken once at the start: every reading in this loop is compared with the weight
                // the scale showed after the previous item.
                decimal pesoAnterior = ultimoPeso;
                int leiturasCrescimentoInvalido = 0;
                int leiturasDecrescimentoInvalido = 0;

                while (true)
                {
                    tentativas++;

                    Balanca.ResultadoBalanca resultado = Balanca.Balanca.LerPesoBalanca();

                    if (resultado.Sucesso)
                    {
                        decimal pesoAtual = resultado.Peso;
                        // A reading lower than the baseline is reported as 0 added weight rather
                        // than a negative amount.
                        decimal pesoDiferenca = pesoAtual - pesoAnterior;

                        if (pesoDiferenca < 0)
                        {
                            pesoDiferenca = 0;
                        }

                        // Two reads in a row below the baseline by more than delta mean something
                        // was taken off the scale. Any read that is not lower resets the count, so
                        // a single noisy read does not trigger.
                        if (pesoAtual < pesoAnterior - delta)
                        {
                            leiturasDecrescimentoInvalido++;

                            if (leiturasDecrescimentoInvalido >= 2)
                            {
                                ultimoPeso = pesoAtual;
                                SolicitarLiberacaoPeso(
                                    "Produto retirado da balança.\nSolicite liberação do operador."
                                );

                                // The new lower reading becomes the baseline, and the added weight
                                // returned is 0 because of the clamp above.
                                return pesoDiferenca;
                            }
                        }
                        else
                        {
                            leiturasDecrescimentoInvalido = 0;
                        }

                        // Proteção: produto sem peso cadastrado
                        // não pode validar nem trancar a venda.
                        if (pesoProdutoTotal <= 0)
                        {
                            // A product with no registered weight is accepted on the first read
                            // that rises by more than delta. It cannot be checked against a
                            // tolerance.
                            if (pesoAtual > pesoAnterior + delta)
                            {
                                ultimoPeso = pesoAtual;

                                BeginInvokeUI(() =>
                                {
                                    TelaPagamento();
                                });

                                return pesoDiferenca;
                            }
                        }
                        else
                        {
                            // For example, with a baseline of 0.300 and an item weight of 1.000,
                            // the scale must read about 1.300.
                            decimal pesoEsperadoFinal = pesoAnterior + pesoProdutoTotal;

                            // A match ends the wait: the reading becomes the new baseline and the
                            // screen goes back to the payment panel.
                            if (PesoFinalDentroDaTolerancia(
                                pesoAtual,
                                pesoEsperadoFinal,
                                pesoProdutoTotal,
                                tolerancia))
                            {
                                ultimoPeso = pesoAtual;

                                BeginInvokeUI(() =>
                                {
                                    TelaPagamento();
                                });

                                return pesoDiferenca;
                            }

                            // Two rising reads in a row that miss the tolerance band ask for
                            // authorization. A read that does not rise resets the count, so a
                            // product still settling on the scale gets another chance.
                            if (pesoAtual > pesoAnterior + delta)
                            {
                                leiturasCrescimentoInvalido++;

                                if (leiturasCrescimentoInvalido >= 2)
                                {
                                    ultimoPeso = pesoAtual;

                                    SolicitarLiberacaoPeso(
                                        "Peso fora da tolerância.\nSolicite liberação do operador."
                                    );

                                    return pesoDiferenca;
                                }
                            }
                            else
                            {
                                leiturasCrescimentoInvalido = 0;
                            }
                        }
                    }

                    // After the last attempt, one more read decides what is recorded. If it
                    // succeeds, its weight becomes the baseline and the difference is returned.
                    // Both branches block the screen on operator authorization.
                    if (tentativas >= maxTentativas)
                    {
                        Balanca.ResultadoBalanca resultadoFinal = Balanca.Balanca.LerPesoBalanca();

                        if (resultadoFinal.Sucesso)
                        {
                            decimal pesoAtualFinal = resultadoFinal.Peso;
                            decimal pesoDiferencaFinal = pesoAtualFinal - pesoAnterior;

                            if (pesoDiferencaFinal < 0)
                            {
                                pesoDiferencaFinal = 0;
                            }

                            ultimoPeso = pesoAtualFinal;

                            SolicitarLiberacaoPeso(
                                "Não foi possível validar o peso.\nSolicite liberação do operador."
                            );

                            return pesoDiferencaFinal;
                        }

                        SolicitarLiberacaoPeso(
                            "Não foi possível validar o peso.\nSolicite liberação do operador."
                        );

                        // With no successful final read, ultimoPeso keeps its previous value and
                        // the caller leaves the item's peso unchanged.
                        return null;
                    }

                    // The prompt is posted again on every pass, which restores it if something
                    // else changed lblMsg.
                    BeginInvokeUI(() =>
                    {
                        lblMsg.Text = "Coloque o produto na balança";
                    });

                    // Blocks only the worker thread; the UI keeps handling messages between reads.
                    Thread.Sleep(intervalo);
                }
            });
        }

        /// <summary>
        /// True when pesoAtual lies within the expected total plus or minus the given percentage of
        /// the item's own weight. For example, an item weight of 1.000 at 5% gives 0.050, so an
        /// expected total of 1.300 accepts readings from 1.250 to 1.350, both limits included.
        /// </summary>
        private bool PesoFinalDentroDaTolerancia(
            decimal pesoAtual,
            decimal pesoEsperadoFinal,
            decimal pesoProdutoTotal,
            decimal percentualTolerancia)
        {
            // A reading, expected total or item weight that is zero or negative can never match.
            if (pesoAtual <= 0)
                return false;

            if (pesoEsperadoFinal <= 0)
                return false;

            if (pesoProdutoTotal <= 0)
                return false;

            decimal toleranciaPeso = pesoProdutoTotal * (percentualTolerancia / 100M);

            decimal limiteMinimo = pesoEsperadoFinal - toleranciaPeso;
            decimal limiteMaximo = pesoEsperadoFinal + toleranciaPeso;

            return pesoAtual >= limiteMinimo && pesoAtual <= limiteMaximo;
        }

        /// <summary>
        /// Shows msg and keeps opening the authorization dialog until someone authenticates, then
        /// clears the message and returns to the payment panel. The work is posted to the UI
        /// thread, so a worker-thread caller returns at once, without waiting for the
        /// authorization.
        /// </summary>
        private void SolicitarLiberacaoPeso(string msg)
        {
            BeginInvokeUI(() =>
            {
                lblMsg.Text = msg;

                bool liberado;

                // Closing the dialog without authenticating reopens it, so the screen cannot
                // continue without an authorized user.
                do
                {
                    using (Touch.FormTouchLiberacao form = new Touch.FormTouchLiberacao(
                        TipoLiberacao.CancelamentoVenda))
                    {
                        form.ShowDialog();
                        liberado = form.autenticado;
                    }

                } while (!liberado);

                // Runs only after a successful authorization and restores the scan screen.
                lblMsg.Text = "";
                TelaPagamento();
            });

        }

        /// <summary>
        /// After payment, waits until the scale shows the goods were taken off. It gives up after
        /// 30 reads, 500 ms apart, about 15 seconds. It always completes without error, so the
        /// caller then closes the form either way.
        /// </summary>
        private async Task VerificarProdutoRemovidoBalanca()
        {
            TelaMsg();

            await Task.Run(() =>
            {
                int tentativas = 0;
                // A failed read still counts as an attempt, so a scale that stops answering ends
                // the wait after the same 30 tries.
                int maxTentativas = 30;
                int intervalo = 500;

                while (true)
                {
                    tentativas++;

                    Balanca.ResultadoBalanca resultado = Balanca.Balanca.LerPesoBalanca();

                    if (resultado.Sucesso)
                    {
                        if (ProdutoFoiRemovidoComTolerancia(
                            resultado.Peso,
                            ultimoPeso,
                            5))
                        {
                            ultimoPeso = resultado.Peso;
                            return;
                        }
                    }

                    // On timeout ultimoPeso is left unchanged and no authorization is requested.
                    if (tentativas >= maxTentativas)
                    {
                        return;
                    }

                    BeginInvokeUI(() =>
                    {
                        lblMsg.Text = "Retire o produto\nda balança";
                    });

                    Thread.Sleep(intervalo);
                }
            });
        }
        /// <summary>
        /// True when pesoAtual is below pesoAnterior less the given percentage of it. With 2.000
        /// before and 5%, the limit is 1.900, so 1.899 counts as removed and 1.900 does not.
        /// </summary>
        private bool ProdutoFoiRemovidoComTolerancia(
            decimal pesoAtual,
            decimal pesoAnterior,
            decimal percentualTolerancia)
        {
            // With nothing recorded on the scale, there is nothing to remove, so the check passes
            // at once.
            if (pesoAnterior <= 0)
            {
                return true;
            }

            decimal tolerancia = pesoAnterior * (percentualTolerancia / 100M);

            return pesoAtual < (pesoAnterior - tolerancia);
        }

        /// <summary>
        /// Appends one row for prodVenda, scrolls so the newest row is on screen, and recalculates
        /// the totals over the items not cancelled.
        /// </summary>
        private void ProdutoGrid(Models.Sqlite.TSLV011 prodVenda)
        {
            // The cell order follows the seven designer columns. Money uses the "C2" currency
            // format of the current culture, and quantities use three decimals.
            int rowIndex = dtProdutos.Rows.Add(
                prodVenda.id,
                prodVenda.codbarras,
                prodVenda.descricao,
                prodVenda.quant.ToString("N3"),
                prodVenda.desconto.ToString("C2"),
                prodVenda.unit.ToString("C2"),
                prodVenda.total.ToString("C2")
            );

            // The row keeps a reference to its sale item in Tag.
            dtProdutos.Rows[rowIndex].Tag = prodVenda;
            // Scrolls the grid so the last visible row is on screen, keeping the item just scanned
            // in view.
            dtProdutos.FirstDisplayedScrollingRowIndex = dtProdutos.Rows.GetLastRow(DataGridViewElementStates.Visible);
            dtProdutos.ClearSelection();

            // Totals are recalculated after each row so the footer labels always match the grid.
            CalculaTotal();
        }

        /// <summary>
        /// Rebuilds every row from the items not cancelled, then recalculates the totals once. It
        /// is used after promotions may have changed prices and after items were cancelled.
        /// </summary>
        private void ProdutosGrid()
        {
            // Cancelled items stay in produtos but are left out here because the rows come from
            // GetProdutos().
            dtProdutos.Rows.Clear();
            foreach (Models.Sqlite.TSLV011 prodVenda in GetProdutos())
            {
                int rowIndex = dtProdutos.Rows.Add(
                    prodVenda.id,
                    prodVenda.codbarras,
                    prodVenda.descricao,
                    prodVenda.quant.ToString("N3"),
                    prodVenda.desconto.ToString("C2"),
                    prodVenda.unit.ToString("C2"),
                    prodVenda.total.ToString("C2")
                );

                dtProdutos.Rows[rowIndex].Tag = prodVenda;
                dtProdutos.FirstDisplayedScrollingRowIndex = dtProdutos.Rows.GetLastRow(DataGridViewElementStates.Visible);
                dtProdutos.ClearSelection();
            }
            CalculaTotal();
        }

        /// <summary>
        /// Splits a 13-digit scale label into the product code (index 0), the value with a comma
        /// inserted (index 1), and "T" or "P" (index 2). Characters 7 to 11 always hold the value.
        /// The configured label type decides where the product code starts, how long it is, and
        /// where the comma goes. Unknown types return null.
        /// </summary>
        private String[] PegaCodigoBalanca(String codigo)
        {
            string[] retorno = new string[3];

            switch (Program.cfg.tipoBalanca)
            {
                // For example, with type 1, the label "2001230012500" gives product "200123",
                // value "01250" rewritten as "012,50", and type "T". The character at index 6 and
                // the last character are not used.
                case 1:
                    retorno[0] = codigo.Substring(0, 6);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 2:
                    retorno[0] = codigo.Substring(0, 7);
                    retorno[1] = codigo.Substring(7, 5).Insert(2, ",");
                    retorno[2] = "P";
                    break;
                case 3:
                    retorno[0] = codigo.Substring(0, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 4:
                    retorno[0] = codigo.Substring(1, 6);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 5:
                    retorno[0] = codigo.Substring(1, 4);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 6:
                    retorno[0] = codigo.Substring(1, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 7:
                    retorno[0] = codigo.Substring(0, 6);
                    retorno[1] = codigo.Substring(7, 5).Insert(2, ",");
                    retorno[2] = "P";
                    break;
                case 8:
                    retorno[0] = codigo.Substring(0, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(2, ",");
                    retorno[2] = "P";
                    break;
                case 9:
                    retorno[0] = codigo.Substring(1, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 10:
                    retorno[0] = codigo.Substring(0, 7);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 11:
                    retorno[0] = codigo.Substring(1, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(2, ",");
                    retorno[2] = "P";
                    break;
                default:
                    //Tipo de balança não é reconhecido
                    return null;
            }
            // Every branch fills all three entries before reaching this point.
            return retorno;
        }

        /// <summary>
        /// Lets a finger drag scroll the grid, as on a touch screen: the mouse handlers wired below
        /// move the first visible row as the pointer moves.
        /// </summary>
        private void ConfigurarScrollTouchGrid()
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
        /// Starts a drag on a left press, remembering the pointer Y position and the first visible
        /// row so that moves are measured from these two points.
        /// </summary>
        private void dtProdutos_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            _gridArrastando = true;
            _gridMouseYInicial = e.Y;

            // Any failure reading the first visible row starts the drag from row 0.
            try
            {
                _gridPrimeiraLinhaInicial = dtProdutos.FirstDisplayedScrollingRowIndex;
            }
            catch
            {
                _gridPrimeiraLinhaInicial = 0;
            }

            _gridUltimaLinhaAplicada = _gridPrimeiraLinhaInicial;
            dtProdutos.Cursor = Cursors.Hand;
            // Captures the mouse so moves and the release are still received when the finger
            // slides off the grid.
            dtProdutos.Capture = true;
        }

        /// <summary>
        /// Turns the vertical distance dragged into whole rows and scrolls the opposite way, as
        /// content follows a finger. Dragging down moves earlier rows into view.
        /// </summary>
        private void dtProdutos_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_gridArrastando)
                return;

            if (dtProdutos.Rows.Count == 0)
                return;

            // Uses the real height of the first row, falling back to the template height and then
            // to 40 pixels, so the scroll step matches the rows on screen.
            int alturaLinha = dtProdutos.RowTemplate.Height;

            if (dtProdutos.Rows.Count > 0 && dtProdutos.Rows[0].Height > 0)
            {
                alturaLinha = dtProdutos.Rows[0].Height;
            }

            if (alturaLinha <= 0)
                alturaLinha = 40;

            // Integer division cuts toward zero: with 46-pixel rows, a 100-pixel drag down gives 2
            // and 100 pixels up gives -2. A drag shorter than one row gives 0 and does not scroll.
            int deslocamento = (e.Y - _gridMouseYInicial) / alturaLinha;

            int novaPrimeiraLinha = _gridPrimeiraLinhaInicial - deslocamento;

            // The result is clamped to between the first row and the last row.
            if (novaPrimeiraLinha < 0)
                novaPrimeiraLinha = 0;

            int maiorLinhaVisivel = dtProdutos.Rows.Count - 1;

            if (novaPrimeiraLinha > maiorLinhaVisivel)
                novaPrimeiraLinha = maiorLinhaVisivel;

            // Evita reaplicar a mesma posição
            if (novaPrimeiraLinha == _gridUltimaLinhaAplicada)
                return;

            try
            {
                // Setting the first displayed row can throw while the grid is updating; such a
                // step is skipped and the next move tries again.
                dtProdutos.FirstDisplayedScrollingRowIndex = novaPrimeiraLinha;
                _gridUltimaLinhaAplicada = novaPrimeiraLinha;
                dtProdutos.ClearSelection();
            }
            catch
            {
                // Ignora valores temporariamente inválidos do grid.
            }
        }

        /// <summary>
        /// Releasing the button always ends the drag.
        /// </summary>
        private void dtProdutos_MouseUp(object sender, MouseEventArgs e)
        {
            FinalizarArrastoGrid();
        }

        /// <summary>
        /// MouseLeave ends the drag only once the left button is no longer pressed. While it is
        /// held, the capture taken in MouseDown keeps the drag going.
        /// </summary>
        private void dtProdutos_MouseLeave(object sender, EventArgs e)
        {
            if (_gridArrastando && Control.MouseButtons != MouseButtons.Left)
            {
                FinalizarArrastoGrid();
            }
        }

        /// <summary>
        /// Clears the drag flag and releases the capture, so later moves without a press do
        /// nothing.
        /// </summary>
        private void FinalizarArrastoGrid()
        {
            _gridArrastando = false;
            dtProdutos.Cursor = Cursors.Default;
            dtProdutos.Capture = false;
        }

        /// <summary>
        /// With excluidos true, returns the live produtos list itself, cancelled items included.
        /// Otherwise it returns a new list without items whose exclui, trimmed and upper-cased, is
        /// "S".
        /// </summary>
        private List<Models.Sqlite.TSLV011> GetProdutos(bool excluidos = false)
        {
            if (excluidos)
            {
                return produtos;
            }
            else
            {
                // Changing the returned filtered list does not change produtos; changing an item
                // in it does, because the items are shared.
                return produtos.Where(p => p.exclui.Trim().ToUpper() != "S").ToList();
            }
        }

        /// <summary>
        /// Help is reached only through an authorization of type Abertura. After that, the help
        /// dialog's choice starts either item cancellation or sale cancellation, each of which asks
        /// for its own authorization.
        /// </summary>
        private void btnAjuda_Click(object sender, EventArgs e)
        {
            using (Touch.FormTouchLiberacao f = new Touch.FormTouchLiberacao(TipoLiberacao.Abertura))
            {
                f.ShowDialog();
                if (f.autenticado)
                {
                    using (FormAutoCaixaAjuda ajuda = new FormAutoCaixaAjuda())
                    {
                        ajuda.ShowDialog();
                        // Any other choice, or closing the help dialog, leaves the sale unchanged.
                        switch (ajuda.funcao)
                        {
                            case TipoAjuda.CancelamentoItem:
                                CancelamentoItem();
                                break;
                            case TipoAjuda.CancelarVenda:
                                CancelamentoVenda();
                                break;
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Cancels the whole sale. With no items, even cancelled ones, the screen just closes.
        /// Otherwise an authorized user is required, and the sale is stored as cancelled under that
        /// user before closing.
        /// </summary>
        private void CancelamentoVenda()
        {
            if(produtos.Count == 0)
            {
                Close();
                return;
            }

            using (Touch.FormTouchLiberacao f = new Touch.FormTouchLiberacao(TipoLiberacao.CancelamentoVenda))
            {
                f.ShowDialog();
                if (f.autenticado)
                {
                    // Totals are recalculated over every item, including ones cancelled earlier,
                    // so the cancelled record carries the full sale value.
                    CalculaTotal(true);
                    RegistrarVendaExclui(f.usuario.id);
                    // The screen closes after the call even when storing failed;
                    // RegistrarVendaExclui shows its own error.
                    Close();
                }
            }

        }

        /// <summary>
        /// Cancels single items through the touch cancellation dialog after authorization. If no
        /// active items remain, the whole sale is stored as cancelled and the screen closes;
        /// otherwise the scale baseline and the grid are rebuilt.
        /// </summary>
        private void CancelamentoItem()
        {
            // Does nothing when every item is already cancelled.
            if (GetProdutos().Count > 0)
            {
                using (Touch.FormTouchLiberacao f = new Touch.FormTouchLiberacao(TipoLiberacao.CancelamentoVenda))
                {
                    f.ShowDialog();
                    if (f.autenticado)
                    {
                        using (Touch.FormCancelamentoTouch cancelamento = new Touch.FormCancelamentoTouch(produtos, f.usuario.id))
                        {
                            cancelamento.ShowDialog();
                            // Whatever list the dialog ends with becomes the sale's item list.
                            produtos = cancelamento.produtos;

                            // Cancelling the last active item turns into a cancellation of the
                            // whole sale, as in CancelamentoVenda.
                            if (GetProdutos().Count == 0)
                            {
                                CalculaTotal(true);
                                RegistrarVendaExclui(f.usuario.id);
                                Close();
                            }
                            else
                            {
                                // The scale baseline becomes the summed weight recorded for the
                                // items still in the sale, so the next scan's expected weight is
                                // added to what should be left on the scale.
                                ultimoPeso = GetProdutos().Sum(p => p.peso);
                                ProdutosGrid();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the whole sale as cancelled by user usu. It flags every item, builds a sale
        /// record from the current totals with exclui "S" and no payments, then prints a
        /// cancellation receipt. Errors are shown in touch message boxes instead of being thrown,
        /// so the caller always goes on to close.
        /// </summary>
        private void RegistrarVendaExclui(long usu)
        {
            try
            {
                //marca todos os itens como excluido
                for (int i = 0; i < produtos.Count; i++)
                {
                    // Items that were already cancelled keep the user who cancelled them.
                    if (produtos[i].exclui.Trim().ToUpper() != "S")
                    {
                        produtos[i].exclui = "S";
                        produtos[i].usuexclu = usu;
                    }
                }

                // The sale is recorded under the default consumer, falling back to customer 0 with
                // an empty name when none is found.
                Models.Sqlite.TSLC001 consumidor = DAL.ClienteDAL.BuscaConsumidor();

                Models.Sqlite.TSLV010 venda = new Models.Sqlite.TSLV010();
                // The receipt number is the fixed string "000001".
                venda.cupom = 1.ToString().PadLeft(6, '0');
                // The totals come from CalculaTotal(true), run by the callers, so they cover every
                // item, including those cancelled before.
                venda.bruto = this.valorSubtotal;
                // A cancelled sale carries no discount or surcharge percentages, and no surcharge
                // amount, whatever taxa says.
                venda.pordes = 0;
                venda.desconto = this.valorDesc;
                venda.poracre = 0;
                venda.acrescim = 0;
                venda.liquido = this.valorTotal;
                venda.codven = this.caixa.usu;
                venda.tvenda = "V";
                venda.empresa = Program.cfg.empresa;
                venda.cpf = this.cpf;
                venda.codimp = Program.cfg.TerminalNumero();
                venda.seqcx = caixa.id;
                venda.fiscal = 0;
                venda.autorizado = 2;
                venda.nfce = 0;
                venda.exclui = "S";
                venda.usuexclu = usu;
                venda.codcli = consumidor == null ? 0 : consumidor.id;
                venda.clinom = consumidor == null ? "" : consumidor.clinom;


                // The item list is passed with every item flagged, together with an empty payment
                // list; the last argument is true here and false in RegistrarVenda.
                DAL.VendaDAL.CriarVenda(venda, this.produtos, new List<Models.Sqlite.TSLV010B>(), true);
               
                // A print failure is reported on its own, after the sale has already been stored
                // as cancelled, and nothing is rolled back.
                try
                {
                    Impressao.ImpressaoNFCE.ImprimirCancelamento(venda, this.produtos);
                }
                catch (Exception ex)
                {
                    using (var msg = new Touch.MessageBoxTouch(
                           "A venda foi cancelada, mas não foi possível imprimir o cupom de cancelamento." +
                           "\n\nDetalhes: " + ex.Message,
                           "Falha na impressão",
                           MessageBoxButtons.OK
                       ))
                        msg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Reached when storing the sale or finding the consumer fails; the caller still
                // closes the screen.
                using (var msg = new Touch.MessageBoxTouch("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK))
                    msg.ShowDialog();
            }
        }


        /// <summary>
        /// Builds the sale record from the current totals, decides whether it is a fiscal sale,
        /// stores it with every item and the payments, issues the NFC-e when needed, then prints
        /// the receipt and any card slips.
        /// </summary>
        private async Task<bool> RegistrarVenda(List<Models.Sqlite.TSLV010B> pagamentos, bool emsat)
        {
            // Runs off the UI thread. InvokeUI blocks until each label change or error box has run
            // on the UI thread. Returns false only when the sale was not stored.
            bool gravada = false;
            await Task.Run(() =>
            {
                try
                {
                    InvokeUI(() => lblMsg.Text = "REGISTRANDO VENDA...");
                    Models.Sqlite.TSLC001 consumidor = DAL.ClienteDAL.BuscaConsumidor();

                    Models.Sqlite.TSLV010 venda = new Models.Sqlite.TSLV010();
                    venda.cupom = 1.ToString().PadLeft(6, '0');
                    venda.bruto = this.valorSubtotal;
                    // Discount percentage of the subtotal, for example 5 off a subtotal of 50
                    // gives 10. It is 0 when there is no discount or no subtotal, which also
                    // avoids dividing by zero.
                    venda.pordes = this.desconto > 0 && this.valorSubtotal > 0 ? ((this.desconto / this.valorSubtotal) * 100M) : 0;
                    venda.desconto = this.desconto;
                    venda.poracre = this.poracre;
                    venda.acrescim = this.valorAcrescim;
                    venda.liquido = this.valorTotal;
                    venda.codven = this.caixa.usu;
                    venda.tvenda = "V";
                    venda.empresa = Program.cfg.empresa;
                    venda.cpf = this.cpf;
                    venda.codimp = Program.cfg.TerminalNumero();
                    venda.seqcx = caixa.id;
                    venda.fiscal = 0;
                    venda.autorizado = 2;
                    venda.nfce = 0;
                    venda.exclui = "";
                    venda.usuexclu = 0;
                    venda.codcli = consumidor == null ? 0 : consumidor.id;
                    venda.clinom = consumidor == null ? "" : consumidor.clinom;
                    var emitir = false;

                    // Fiscal model 0 never issues. Otherwise emsat forces issuing; the payment
                    // button passes false. Without it, a positive totSat allows issuing only while
                    // the fiscal sales total returned by VendaDAL is below it, and a totSat of 0
                    // or less always allows it.
                    if (Program.cfg.modeloFiscal != 0)
                    {
                        if (emsat)
                        {
                            emitir = true;
                        }
                        else
                        {
                            decimal totSat = Program.cfg.totSat;
                            if (totSat > 0)
                            {
                                decimal totalFiscal = DAL.VendaDAL.TotalVendasFiscal();
                                if (totalFiscal < totSat)
                                {
                                    emitir = true;
                                }
                            }
                            else
                            {
                                emitir = true;
                            }
                        }
                    }

                    if (emitir)
                    {
                        // Only fiscal model 1 also marks the sale for NFC-e; other nonzero models
                        // set only the fiscal flag.
                        venda.fiscal = 1;

                        if (Program.cfg.modeloFiscal == 1)
                        {
                            venda.nfce = 1;
                        }
                    }

                    // The stored record replaces the local one, so anything filled in by
                    // CriarVenda is carried into emission and printing.
                    venda = DAL.VendaDAL.CriarVenda(venda, this.produtos, pagamentos, false);
                    // Set right after storing, so failures in issuing or printing still show the
                    // error box but report the sale as stored.
                    gravada = true;

                    // Updated again after NFC-e emission so it always holds the latest version of
                    // the record.
                    Program.ultimoCupom = venda;

                    if (venda.fiscal == 1)
                    {
                        InvokeUI(() => lblMsg.Text = "EMITINDO CUPOM FISCAL...");
                        if (venda.nfce == 1)
                        {
                            venda = Fiscal.NFCeManager.EmitirNfce(venda);
                            Program.ultimoCupom = venda;
                        }
                    }

                    // The receipt lists only active items, while CriarVenda above received the
                    // full list with cancelled items flagged.
                    Impressao.ImpressaoNFCE.ImprimirNfce(venda, this.GetProdutos(), pagamentos);

                    // Only payments that carry a customer slip are printed, all in one call;
                    // nothing is printed when there are none.
                    List<String> comprovantes = pagamentos.Where(p => !String.IsNullOrEmpty(p.comprovantecliente)).Select(p => p.comprovantecliente).ToList();
                    if (comprovantes.Count > 0)
                    {
                        Impressao.ImpressaoTEF.ImprimirComprovantes(comprovantes);
                    }

                }
                catch (Exception ex)
                {
                    // Invoke makes the worker thread wait until the error box is dismissed.
                    InvokeUI(() => MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand));
                }
            });
            return gravada;
        }

        /// <summary>
        /// Runs payment for the sale: it applies promotions, refreshes grid and totals, then opens
        /// the payment dialog for valorTotal. Once payment is approved and the sale stored, it
        /// waits, when a scale is configured, for the goods to be lifted off before closing.
        /// Declining payment leaves the sale open.
        /// </summary>
        private async void btnPagamento_Click(object sender, EventArgs e)
        {
            // Promotions must run before the totals, because they can change the item prices and
            // discounts that CalculaTotal sums.
            CalculaDesconto();
            CalculaTotal();
            // ProdutosGrid recalculates the totals again after redrawing, so the labels and
            // valorTotal reflect the promotion results.
            ProdutosGrid();
            // The amount is fixed when the dialog opens, so the totals must be current at this
            // point.
            using (FormAutoPagamento pagamento = new FormAutoPagamento(this.valorTotal))
            {
                pagamento.ShowDialog();
                if (pagamento.aprovado)
                {
                    // The message panel is shown before storing because RegistrarVenda writes its
                    // progress messages to lblMsg.
                    TelaMsg();               
                    // A sale that was not stored stays on screen with its items, as in the till.
                    if (!await RegistrarVenda(pagamento.pagamentos, false))
                    {
                        TelaPagamento();
                        return;
                    }

                    // Scale setups wait for the goods to be removed so the next customer's first
                    // scan starts from an empty scale.
                    if (Program.cfg.portaBalanca != 0)
                    {
                        await VerificarProdutoRemovidoBalanca();
                    }

                    // The form closes even when the removal wait timed out.
                    Close();
                }
            }

           
        }

        /// <summary>
        /// Rebuilds every total from scratch over the active items, or over all items when
        /// excluidos is true, and writes them to the footer labels. For example, items of 5 × 2 and
        /// 3 × 1 with a 1 item discount and no surcharge give subtotal 13, discount 1 and total 12.
        /// </summary>
        private void CalculaTotal(bool excluidos = false)
        {
            this.valorSubtotal = 0;
            this.valorDesc = 0;
            this.valorTotal = 0;
            this.valorAcrescim = 0;
            this.poracre = 0;

            // With excluidos true this is the live list, so cancelled items are included in the
            // totals.
            List<Models.Sqlite.TSLV011> lista = GetProdutos(excluidos);
            // The subtotal uses unit times quantity, not each item's stored total.
            this.valorSubtotal += lista.Sum(item => item.unit * item.quant);

            this.valorTotal = this.valorSubtotal;

            // The surcharge is applied to the subtotal before discounts: 10% of 13 gives 1.30,
            // rounded to two decimals.
            if (this.taxa)
            {
                this.poracre = Program.cfg.acrescim;
                this.valorAcrescim = decimal.Round(this.valorTotal * (this.poracre / 100M), 2);
                this.valorTotal += this.valorAcrescim;
            }

            // Item discounts and the sale-level discount are added together and subtracted after
            // the surcharge.
            this.valorDesc += lista.Sum(x => x.desconto);
            this.valorDesc += this.desconto;
            this.valorTotal -= this.valorDesc;

            // The item count follows the same excluidos choice as the totals.
            lblItens.Text = "Itens: " + GetProdutos(excluidos).Count;
            lblSubtotal.Text = "Subtotal: " + this.valorSubtotal.ToString("C2");
            lblDesconto.Text = "Desconto: " + this.valorDesc.ToString("C2");
            lblValorTotal.Text = this.valorTotal.ToString("C2");
        }

        /// <summary>
        /// Passes the whole list, cancelled items included, to the promotion service and replaces
        /// produtos with whatever it returns.
        /// </summary>
        private void CalculaDesconto()
        {
            Promocao.ServicoPromocaoVenda servicoPromocao = new Promocao.ServicoPromocaoVenda();
            this.produtos = servicoPromocao.AplicarPromocoes(this.produtos, null, true);
        }

        /// <summary>
        /// Posts the action to the UI thread without waiting when called from another thread.
        /// Otherwise, including before the window handle exists, it runs the action at once on the
        /// calling thread.
        /// </summary>
        private void BeginInvokeUI(Action a)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(a);
            }
            else
            {
                // Without a window handle, BeginInvoke cannot be used, so the action runs
                // directly.
                a();
            }
        }

        /// <summary>
        /// Stops and releases both timers and the scanner filter so that no tick or scanned code
        /// reaches a closing form.
        /// </summary>
        private void FormAutoCaixa_FormClosing(object sender, FormClosingEventArgs e)
        {
            relogio?.Stop();
            relogio?.Dispose();

            inatividade?.Stop();
            inatividade?.Dispose();

            _leitor?.Dispose();
        }

        /// <summary>
        /// Blocking counterpart of BeginInvokeUI: from another thread, it waits for f to run on the
        /// UI thread and returns its result. Otherwise it calls f directly.
        /// </summary>
        private T InvokeUI<T>(Func<T> f)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                return (T)Invoke(f);
            }

            return f();
        }

        /// <summary>
        /// Designer container for components; Dispose releases it when it was created.
        /// </summary>
        private IContainer components = null;

        private TableLayoutPanel panelPrincipal;
        private Panel panelHeader;
        private Label lblHora;
        private PictureBox logo;
        private TableLayoutPanel tableBody;
        private TableLayoutPanel tableGridTotal;
        private Panel panelGrid;
        /// <summary>
        /// Its seven columns are added in the order nitem, codigo, descricao, qtd, desc, unit,
        /// total, and the styling methods and row-adding code rely on this index order.
        /// </summary>
        private DataGridView dtProdutos;
        private DataGridViewTextBoxColumn nitem;
        private DataGridViewTextBoxColumn codigo;
        private DataGridViewTextBoxColumn descricao;
        private DataGridViewTextBoxColumn qtd;
        private DataGridViewTextBoxColumn desc;
        private DataGridViewTextBoxColumn unit;
        private DataGridViewTextBoxColumn total;
        private PictureBox picCartgrid;
        private Label lblCartgrid;
        private TableLayoutPanel tableFooter;
        private Panel panelRight;
        private Panel panelPagamento;
        private Button btnAjuda;
        private Label lblCodbar;
        private PictureBox picBarcode;
        private Button btnPagamento;
        private Panel panelMsg;
        private Label lblMsg;
        private RoundedPanel roundedPanel1;
        private Label lblDesconto;
        private PictureBox picDesconto;
        private Label lblSubtotal;
        private PictureBox picCalculator;
        private Label lblItens;
        private PictureBox picItens;
        private RoundedPanel roundedPanel2;
        private Label lblValorTotal;
        private Label lblTotal;

        /// <summary>
        /// Releases the designer components when disposing explicitly, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a 140-pixel header with logo and clock, and a body split into the
        /// grid with its totals footer and a 420-pixel right panel. In the right panel,
        /// panelPagamento and panelMsg are stacked on top of each other. It also wires the Load,
        /// FormClosing and button handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormAutoCaixa));
            this.panelPrincipal = new TableLayoutPanel();
            this.panelHeader = new Panel();
            this.logo = new PictureBox();
            this.lblHora = new Label();
            this.tableBody = new TableLayoutPanel();
            this.tableGridTotal = new TableLayoutPanel();
            this.panelGrid = new Panel();
            this.dtProdutos = new DataGridView();
            this.nitem = new DataGridViewTextBoxColumn();
            this.codigo = new DataGridViewTextBoxColumn();
            this.descricao = new DataGridViewTextBoxColumn();
            this.qtd = new DataGridViewTextBoxColumn();
            this.desc = new DataGridViewTextBoxColumn();
            this.unit = new DataGridViewTextBoxColumn();
            this.total = new DataGridViewTextBoxColumn();
            this.lblCartgrid = new Label();
            this.picCartgrid = new PictureBox();
            this.tableFooter = new TableLayoutPanel();
            this.roundedPanel1 = new RoundedPanel();
            this.lblDesconto = new Label();
            this.picDesconto = new PictureBox();
            this.lblSubtotal = new Label();
            this.picCalculator = new PictureBox();
            this.lblItens = new Label();
            this.picItens = new PictureBox();
            this.roundedPanel2 = new RoundedPanel();
            this.lblValorTotal = new Label();
            this.lblTotal = new Label();
            this.panelRight = new Panel();
            this.panelPagamento = new Panel();
            this.btnAjuda = new Button();
            this.lblCodbar = new Label();
            this.picBarcode = new PictureBox();
            this.btnPagamento = new Button();
            this.panelMsg = new Panel();
            this.lblMsg = new Label();
            this.panelPrincipal.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((ISupportInitialize)(this.logo)).BeginInit();
            this.tableBody.SuspendLayout();
            this.tableGridTotal.SuspendLayout();
            this.panelGrid.SuspendLayout();
            ((ISupportInitialize)(this.dtProdutos)).BeginInit();
            ((ISupportInitialize)(this.picCartgrid)).BeginInit();
            this.tableFooter.SuspendLayout();
            this.roundedPanel1.SuspendLayout();
            ((ISupportInitialize)(this.picDesconto)).BeginInit();
            ((ISupportInitialize)(this.picCalculator)).BeginInit();
            ((ISupportInitialize)(this.picItens)).BeginInit();
            this.roundedPanel2.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.panelPagamento.SuspendLayout();
            ((ISupportInitialize)(this.picBarcode)).BeginInit();
            this.panelMsg.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPrincipal
            // 
            this.panelPrincipal.ColumnCount = 1;
            this.panelPrincipal.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.panelPrincipal.Controls.Add(this.panelHeader, 0, 0);
            this.panelPrincipal.Controls.Add(this.tableBody, 0, 1);
            this.panelPrincipal.Dock = DockStyle.Fill;
            this.panelPrincipal.Location = new Point(0, 0);
            this.panelPrincipal.Name = "panelPrincipal";
            this.panelPrincipal.RowCount = 2;
            this.panelPrincipal.RowStyles.Add(new RowStyle(SizeType.Absolute, 140F));
            this.panelPrincipal.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.panelPrincipal.Size = new Size(1280, 768);
            this.panelPrincipal.TabIndex = 0;
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = Color.FromArgb(47, 65, 103);
            this.panelHeader.Controls.Add(this.logo);
            this.panelHeader.Controls.Add(this.lblHora);
            this.panelHeader.Dock = DockStyle.Fill;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Margin = new Padding(0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(1280, 140);
            this.panelHeader.TabIndex = 0;
            // 
            // logo
            // 
            this.logo.Anchor = AnchorStyles.Left;
            this.logo.Image = Properties.Resources.cynenia_logo2;
            this.logo.Location = new Point(30, 12);
            this.logo.Name = "logo";
            this.logo.Size = new Size(150, 111);
            this.logo.SizeMode = PictureBoxSizeMode.Zoom;
            this.logo.TabIndex = 1;
            this.logo.TabStop = false;
            // 
            // lblHora
            // 
            this.lblHora.Anchor = AnchorStyles.Right;
            this.lblHora.Font = new Font("Segoe UI", 18F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblHora.ForeColor = SystemColors.Control;
            this.lblHora.Location = new Point(987, 41);
            this.lblHora.Name = "lblHora";
            this.lblHora.Size = new Size(281, 46);
            this.lblHora.TabIndex = 0;
            this.lblHora.TextAlign = ContentAlignment.MiddleRight;
            // 
            // tableBody
            // 
            this.tableBody.ColumnCount = 2;
            this.tableBody.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableBody.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 420F));
            this.tableBody.Controls.Add(this.tableGridTotal, 0, 0);
            this.tableBody.Controls.Add(this.panelRight, 1, 0);
            this.tableBody.Dock = DockStyle.Fill;
            this.tableBody.Location = new Point(0, 140);
            this.tableBody.Margin = new Padding(0);
            this.tableBody.Name = "tableBody";
            this.tableBody.RowCount = 1;
            this.tableBody.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableBody.Size = new Size(1280, 628);
            this.tableBody.TabIndex = 1;
            // 
            // tableGridTotal
            // 
            this.tableGridTotal.ColumnCount = 1;
            this.tableGridTotal.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableGridTotal.Controls.Add(this.panelGrid, 0, 0);
            this.tableGridTotal.Controls.Add(this.tableFooter, 0, 1);
            this.tableGridTotal.Dock = DockStyle.Fill;
            this.tableGridTotal.Location = new Point(3, 3);
            this.tableGridTotal.Name = "tableGridTotal";
            this.tableGridTotal.RowCount = 2;
            this.tableGridTotal.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableGridTotal.RowStyles.Add(new RowStyle(SizeType.Absolute, 200F));
            this.tableGridTotal.Size = new Size(854, 622);
            this.tableGridTotal.TabIndex = 1;
            // 
            // panelGrid
            // 
            this.panelGrid.Controls.Add(this.dtProdutos);
            this.panelGrid.Controls.Add(this.lblCartgrid);
            this.panelGrid.Controls.Add(this.picCartgrid);
            this.panelGrid.Dock = DockStyle.Fill;
            this.panelGrid.Location = new Point(3, 3);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new Size(848, 416);
            this.panelGrid.TabIndex = 0;
            // 
            // dtProdutos
            // 
            this.dtProdutos.AllowUserToAddRows = false;
            this.dtProdutos.AllowUserToDeleteRows = false;
            this.dtProdutos.BackgroundColor = SystemColors.Control;
            this.dtProdutos.BorderStyle = BorderStyle.None;
            this.dtProdutos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtProdutos.Columns.AddRange(new DataGridViewColumn[] {
            this.nitem,
            this.codigo,
            this.descricao,
            this.qtd,
            this.desc,
            this.unit,
            this.total});
            this.dtProdutos.Dock = DockStyle.Fill;
            this.dtProdutos.GridColor = SystemColors.Control;
            this.dtProdutos.Location = new Point(0, 0);
            this.dtProdutos.Name = "dtProdutos";
            this.dtProdutos.ReadOnly = true;
            this.dtProdutos.RowHeadersVisible = false;
            this.dtProdutos.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dtProdutos.Size = new Size(848, 416);
            this.dtProdutos.TabIndex = 1;
            // 
            // nitem
            // 
            this.nitem.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.nitem.HeaderText = "N Item";
            this.nitem.Name = "nitem";
            this.nitem.ReadOnly = true;
            this.nitem.Width = 72;
            // 
            // codigo
            // 
            this.codigo.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.codigo.HeaderText = "Código";
            this.codigo.Name = "codigo";
            this.codigo.ReadOnly = true;
            this.codigo.Width = 76;
            // 
            // descricao
            // 
            this.descricao.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.descricao.HeaderText = "Descrição";
            this.descricao.Name = "descricao";
            this.descricao.ReadOnly = true;
            // 
            // qtd
            // 
            this.qtd.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.qtd.HeaderText = "Qtd";
            this.qtd.Name = "qtd";
            this.qtd.ReadOnly = true;
            this.qtd.Width = 55;
            // 
            // desc
            // 
            this.desc.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.desc.HeaderText = "Desc";
            this.desc.Name = "desc";
            this.desc.ReadOnly = true;
            this.desc.Width = 61;
            // 
            // unit
            // 
            this.unit.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.unit.HeaderText = "Preço Unitário";
            this.unit.Name = "unit";
            this.unit.ReadOnly = true;
            this.unit.Width = 116;
            // 
            // total
            // 
            this.total.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.total.HeaderText = "Total";
            this.total.Name = "total";
            this.total.ReadOnly = true;
            this.total.Width = 61;
            // 
            // lblCartgrid
            // 
            this.lblCartgrid.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblCartgrid.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblCartgrid.ForeColor = Color.FromArgb(35, 50, 82);
            this.lblCartgrid.Location = new Point(6, 231);
            this.lblCartgrid.Name = "lblCartgrid";
            this.lblCartgrid.Size = new Size(839, 71);
            this.lblCartgrid.TabIndex = 3;
            this.lblCartgrid.Text = "Nenhum produto adicionado ainda\r\nPasse o primeiro produto no leitor para iniciar sua compra";
            this.lblCartgrid.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // picCartgrid
            // 
            this.picCartgrid.Anchor = AnchorStyles.None;
            this.picCartgrid.Image = Properties.Resources.grocery_cart;
            this.picCartgrid.Location = new Point(364, 100);
            this.picCartgrid.Name = "picCartgrid";
            this.picCartgrid.Size = new Size(128, 128);
            this.picCartgrid.SizeMode = PictureBoxSizeMode.AutoSize;
            this.picCartgrid.TabIndex = 2;
            this.picCartgrid.TabStop = false;
            // 
            // tableFooter
            // 
            this.tableFooter.ColumnCount = 1;
            this.tableFooter.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableFooter.Controls.Add(this.roundedPanel1, 0, 0);
            this.tableFooter.Controls.Add(this.roundedPanel2, 0, 1);
            this.tableFooter.Dock = DockStyle.Fill;
            this.tableFooter.Location = new Point(3, 425);
            this.tableFooter.Name = "tableFooter";
            this.tableFooter.RowCount = 2;
            this.tableFooter.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableFooter.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableFooter.Size = new Size(848, 194);
            this.tableFooter.TabIndex = 1;
            // 
            // roundedPanel1
            // 
            this.roundedPanel1.BackColor = Color.FromArgb(35, 50, 82);
            this.roundedPanel1.BorderColor = Color.Gray;
            this.roundedPanel1.BorderRadius = 6;
            this.roundedPanel1.BorderSize = 1;
            this.roundedPanel1.Controls.Add(this.lblDesconto);
            this.roundedPanel1.Controls.Add(this.picDesconto);
            this.roundedPanel1.Controls.Add(this.lblSubtotal);
            this.roundedPanel1.Controls.Add(this.picCalculator);
            this.roundedPanel1.Controls.Add(this.lblItens);
            this.roundedPanel1.Controls.Add(this.picItens);
            this.roundedPanel1.Dock = DockStyle.Fill;
            this.roundedPanel1.Location = new Point(0, 0);
            this.roundedPanel1.Margin = new Padding(0);
            this.roundedPanel1.Name = "roundedPanel1";
            this.roundedPanel1.Size = new Size(848, 97);
            this.roundedPanel1.TabIndex = 2;
            // 
            // lblDesconto
            // 
            this.lblDesconto.Anchor = AnchorStyles.Left;
            this.lblDesconto.AutoSize = true;
            this.lblDesconto.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblDesconto.ForeColor = SystemColors.Control;
            this.lblDesconto.Location = new Point(52, 57);
            this.lblDesconto.Name = "lblDesconto";
            this.lblDesconto.Size = new Size(191, 30);
            this.lblDesconto.TabIndex = 12;
            this.lblDesconto.Text = "Desconto: R$ 0,00";
            // 
            // picDesconto
            // 
            this.picDesconto.Anchor = AnchorStyles.Left;
            this.picDesconto.Image = Properties.Resources.discount;
            this.picDesconto.Location = new Point(22, 60);
            this.picDesconto.Name = "picDesconto";
            this.picDesconto.Size = new Size(24, 24);
            this.picDesconto.SizeMode = PictureBoxSizeMode.Zoom;
            this.picDesconto.TabIndex = 11;
            this.picDesconto.TabStop = false;
            // 
            // lblSubtotal
            // 
            this.lblSubtotal.Anchor = AnchorStyles.Left;
            this.lblSubtotal.AutoSize = true;
            this.lblSubtotal.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblSubtotal.ForeColor = SystemColors.Control;
            this.lblSubtotal.Location = new Point(52, 10);
            this.lblSubtotal.Name = "lblSubtotal";
            this.lblSubtotal.Size = new Size(183, 30);
            this.lblSubtotal.TabIndex = 10;
            this.lblSubtotal.Text = "Subtotal: R$ 0,00";
            // 
            // picCalculator
            // 
            this.picCalculator.Anchor = AnchorStyles.Left;
            this.picCalculator.Image = Properties.Resources.calculator;
            this.picCalculator.Location = new Point(22, 13);
            this.picCalculator.Name = "picCalculator";
            this.picCalculator.Size = new Size(24, 24);
            this.picCalculator.SizeMode = PictureBoxSizeMode.Zoom;
            this.picCalculator.TabIndex = 9;
            this.picCalculator.TabStop = false;
            // 
            // lblItens
            // 
            this.lblItens.Anchor = AnchorStyles.Right;
            this.lblItens.AutoSize = true;
            this.lblItens.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblItens.ForeColor = SystemColors.Control;
            this.lblItens.Location = new Point(741, 13);
            this.lblItens.Name = "lblItens";
            this.lblItens.Size = new Size(85, 30);
            this.lblItens.TabIndex = 8;
            this.lblItens.Text = "Itens: 0";
            // 
            // picItens
            // 
            this.picItens.Anchor = AnchorStyles.Right;
            this.picItens.Image = Properties.Resources.bag;
            this.picItens.Location = new Point(711, 15);
            this.picItens.Name = "picItens";
            this.picItens.Size = new Size(24, 24);
            this.picItens.SizeMode = PictureBoxSizeMode.Zoom;
            this.picItens.TabIndex = 7;
            this.picItens.TabStop = false;
            // 
            // roundedPanel2
            // 
            this.roundedPanel2.BackColor = Color.FromArgb(35, 50, 82);
            this.roundedPanel2.BorderColor = Color.Gray;
            this.roundedPanel2.BorderRadius = 6;
            this.roundedPanel2.BorderSize = 1;
            this.roundedPanel2.Controls.Add(this.lblValorTotal);
            this.roundedPanel2.Controls.Add(this.lblTotal);
            this.roundedPanel2.Dock = DockStyle.Fill;
            this.roundedPanel2.Location = new Point(0, 100);
            this.roundedPanel2.Margin = new Padding(0, 3, 0, 0);
            this.roundedPanel2.Name = "roundedPanel2";
            this.roundedPanel2.Size = new Size(848, 94);
            this.roundedPanel2.TabIndex = 3;
            // 
            // lblValorTotal
            // 
            this.lblValorTotal.Anchor = AnchorStyles.Right;
            this.lblValorTotal.Font = new Font("Segoe UI", 24F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblValorTotal.ForeColor = SystemColors.Control;
            this.lblValorTotal.Location = new Point(550, 23);
            this.lblValorTotal.Name = "lblValorTotal";
            this.lblValorTotal.Size = new Size(280, 49);
            this.lblValorTotal.TabIndex = 10;
            this.lblValorTotal.Text = "R$ 0,00";
            this.lblValorTotal.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTotal
            // 
            this.lblTotal.Anchor = AnchorStyles.Left;
            this.lblTotal.AutoSize = true;
            this.lblTotal.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblTotal.ForeColor = SystemColors.Control;
            this.lblTotal.Location = new Point(19, 31);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new Size(221, 37);
            this.lblTotal.TabIndex = 9;
            this.lblTotal.Text = "TOTAL A PAGAR";
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.panelPagamento);
            this.panelRight.Controls.Add(this.panelMsg);
            this.panelRight.Dock = DockStyle.Fill;
            this.panelRight.Location = new Point(860, 0);
            this.panelRight.Margin = new Padding(0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new Size(420, 628);
            this.panelRight.TabIndex = 2;
            // 
            // panelPagamento
            // 
            this.panelPagamento.BackColor = Color.FromArgb(35, 50, 82);
            this.panelPagamento.Controls.Add(this.btnAjuda);
            this.panelPagamento.Controls.Add(this.lblCodbar);
            this.panelPagamento.Controls.Add(this.picBarcode);
            this.panelPagamento.Controls.Add(this.btnPagamento);
            this.panelPagamento.Dock = DockStyle.Fill;
            this.panelPagamento.Location = new Point(0, 0);
            this.panelPagamento.Margin = new Padding(0);
            this.panelPagamento.Name = "panelPagamento";
            this.panelPagamento.Size = new Size(420, 628);
            this.panelPagamento.TabIndex = 1;
            // 
            // btnAjuda
            // 
            this.btnAjuda.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAjuda.BackColor = Color.IndianRed;
            this.btnAjuda.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnAjuda.ForeColor = SystemColors.Control;
            this.btnAjuda.Image = Properties.Resources.question;
            this.btnAjuda.ImageAlign = ContentAlignment.MiddleRight;
            this.btnAjuda.Location = new Point(199, 534);
            this.btnAjuda.Name = "btnAjuda";
            this.btnAjuda.Size = new Size(218, 88);
            this.btnAjuda.TabIndex = 7;
            this.btnAjuda.Text = "Ajuda";
            this.btnAjuda.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnAjuda.UseVisualStyleBackColor = false;
            this.btnAjuda.Click += new EventHandler(this.btnAjuda_Click);
            // 
            // lblCodbar
            // 
            this.lblCodbar.Anchor = AnchorStyles.None;
            this.lblCodbar.Font = new Font("Segoe UI", 18F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblCodbar.ForeColor = SystemColors.Control;
            this.lblCodbar.Location = new Point(3, 196);
            this.lblCodbar.Name = "lblCodbar";
            this.lblCodbar.Size = new Size(414, 69);
            this.lblCodbar.TabIndex = 6;
            this.lblCodbar.Text = "Passe o produto\r\nno leitor abaixo";
            this.lblCodbar.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // picBarcode
            // 
            this.picBarcode.Anchor = AnchorStyles.None;
            this.picBarcode.Image = Properties.Resources.barcode;
            this.picBarcode.Location = new Point(3, 3);
            this.picBarcode.Name = "picBarcode";
            this.picBarcode.Size = new Size(414, 190);
            this.picBarcode.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picBarcode.TabIndex = 5;
            this.picBarcode.TabStop = false;
            // 
            // btnPagamento
            // 
            this.btnPagamento.Anchor = AnchorStyles.None;
            this.btnPagamento.BackColor = Color.SeaGreen;
            this.btnPagamento.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnPagamento.ForeColor = SystemColors.Control;
            this.btnPagamento.Image = ((Image)(resources.GetObject("btnPagamento.Image")));
            this.btnPagamento.ImageAlign = ContentAlignment.MiddleRight;
            this.btnPagamento.Location = new Point(41, 355);
            this.btnPagamento.Name = "btnPagamento";
            this.btnPagamento.Size = new Size(350, 88);
            this.btnPagamento.TabIndex = 4;
            this.btnPagamento.Text = "Encerrar\r\nCompra";
            this.btnPagamento.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnPagamento.UseVisualStyleBackColor = false;
            this.btnPagamento.Click += new EventHandler(this.btnPagamento_Click);
            // 
            // panelMsg
            // 
            this.panelMsg.BackColor = Color.FromArgb(70, 95, 145);
            this.panelMsg.Controls.Add(this.lblMsg);
            this.panelMsg.Dock = DockStyle.Fill;
            this.panelMsg.Location = new Point(0, 0);
            this.panelMsg.Margin = new Padding(0);
            this.panelMsg.Name = "panelMsg";
            this.panelMsg.Size = new Size(420, 628);
            this.panelMsg.TabIndex = 9;
            // 
            // lblMsg
            // 
            this.lblMsg.Anchor = AnchorStyles.None;
            this.lblMsg.Font = new Font("Segoe UI", 24F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblMsg.ForeColor = SystemColors.Control;
            this.lblMsg.Location = new Point(9, 206);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(399, 216);
            this.lblMsg.TabIndex = 0;
            this.lblMsg.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // FormAutoCaixa
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1280, 768);
            this.Controls.Add(this.panelPrincipal);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAutoCaixa";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FormAutoCaixa";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosing += new FormClosingEventHandler(this.FormAutoCaixa_FormClosing);
            this.Load += new EventHandler(this.FormAutoCaixa_Load);
            this.panelPrincipal.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            ((ISupportInitialize)(this.logo)).EndInit();
            this.tableBody.ResumeLayout(false);
            this.tableGridTotal.ResumeLayout(false);
            this.panelGrid.ResumeLayout(false);
            this.panelGrid.PerformLayout();
            ((ISupportInitialize)(this.dtProdutos)).EndInit();
            ((ISupportInitialize)(this.picCartgrid)).EndInit();
            this.tableFooter.ResumeLayout(false);
            this.roundedPanel1.ResumeLayout(false);
            this.roundedPanel1.PerformLayout();
            ((ISupportInitialize)(this.picDesconto)).EndInit();
            ((ISupportInitialize)(this.picCalculator)).EndInit();
            ((ISupportInitialize)(this.picItens)).EndInit();
            this.roundedPanel2.ResumeLayout(false);
            this.roundedPanel2.PerformLayout();
            this.panelRight.ResumeLayout(false);
            this.panelPagamento.ResumeLayout(false);
            ((ISupportInitialize)(this.picBarcode)).EndInit();
            this.panelMsg.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
