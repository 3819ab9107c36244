/*
 * Shows a list of options, parsed from a semicolon-separated buffer of "code:description" pairs,
 * in a touch-styled grid, and returns the code of the chosen row. On Load the form sets the title,
 * styles the grid, hooks the drag-scroll handlers and then fills the rows. The mouse handlers
 * share the drag fields: MouseDown records the starting point, MouseMove turns vertical distance
 * into whole rows to scroll, and MouseUp or MouseLeave ends the drag. Confirmar stores the current
 * row's code in selecionado and closes the form, so the caller reads that field after the form has
 * closed.
 */
using SylaTro.Components;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro.Touch
{
    public partial class FormTouchOpcoesTef : Form
    {
        /// <summary>
        /// Stays "" unless Confirmar is clicked while the grid has a current row.
        /// </summary>
        public string selecionado = "";
        /// <summary>
        /// Drag state shared by the mouse handlers; the starting Y and first visible row are
        /// captured on MouseDown, and the last applied row lets MouseMove skip setting the same
        /// scroll position again.
        /// </summary>
        private bool _gridArrastando;
        private int _gridMouseYInicial;
        private int _gridPrimeiraLinhaInicial;
        private int _gridUltimaLinhaAplicada;

        /// <summary>
        /// Title and buffer are only stored here; they are applied in Load, once the controls
        /// exist.
        /// </summary>
        public FormTouchOpcoesTef(string titulo, string buffer)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this, ModoEstilo.Toque);
            this.titulo = titulo;
            this.buffer = buffer;
        }

        string titulo = "";
        string buffer = "";

        /// <summary>
        /// EstilizarGrid must run before CarregarGrid, because RowTemplate.Height only affects rows
        /// added afterwards, so the rows come out 58 px tall.
        /// </summary>
        private void FormTouchOpcoesTef_Load(object sender, EventArgs e)
        {
            this.Text = titulo;
            lblTitulo.Text = titulo;
            EstilizarGrid();
            ConfigurarScrollTouchGrid();
            CarregarGrid();
        }

        private void CarregarGrid()
        {
            // Empty pieces are skipped, so "1:Credito;2:Debito;" yields two rows and the trailing
            // separator adds nothing.
            foreach (var item in buffer.Split(';').Where(s => !string.IsNullOrEmpty(s)))
            {
                var parts = item.Split(':');
                // The code is trimmed but the description is shown as given; the trimmed code is
                // also kept in the row's Tag, which is what Confirmar returns.
                var rowIndex = dtOpcoes.Rows.Add(parts[0].Trim(), parts[1]);
                dtOpcoes.Rows[rowIndex].Tag = parts[0].Trim();
            }
        }

        private void EstilizarGrid()
        {
            dtOpcoes.SuspendLayout();

            dtOpcoes.EnableHeadersVisualStyles = false;
            dtOpcoes.BorderStyle = BorderStyle.None;
            dtOpcoes.GridColor = PaletaTema.Aplicar(Color.FromArgb(225, 225, 225));
            dtOpcoes.RowHeadersVisible = false;
            dtOpcoes.AllowUserToAddRows = false;
            dtOpcoes.AllowUserToDeleteRows = false;
            dtOpcoes.AllowUserToResizeRows = false;
            dtOpcoes.AllowUserToResizeColumns = false;
            dtOpcoes.ReadOnly = true;
            dtOpcoes.MultiSelect = false;
            dtOpcoes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtOpcoes.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dtOpcoes.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dtOpcoes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // A fixed header height only holds because the size mode above is DisableResizing.
            dtOpcoes.ColumnHeadersHeight = 48;

            dtOpcoes.ColumnHeadersDefaultCellStyle.BackColor = PaletaTema.Aplicar(Color.FromArgb(47, 65, 103));
            dtOpcoes.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dtOpcoes.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            dtOpcoes.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtOpcoes.ColumnHeadersDefaultCellStyle.SelectionBackColor = PaletaTema.Aplicar(Color.FromArgb(47, 65, 103));
            dtOpcoes.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.White;

            dtOpcoes.RowTemplate.Height = 58;

            dtOpcoes.DefaultCellStyle.BackColor = Color.White;
            dtOpcoes.DefaultCellStyle.ForeColor = PaletaTema.Aplicar(Color.FromArgb(25, 30, 40));
            dtOpcoes.DefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Regular);
            dtOpcoes.DefaultCellStyle.SelectionBackColor = PaletaTema.Aplicar(Color.FromArgb(232, 246, 238));
            dtOpcoes.DefaultCellStyle.SelectionForeColor = PaletaTema.Aplicar(Color.FromArgb(0, 100, 45));
            dtOpcoes.DefaultCellStyle.Padding = new Padding(6, 0, 6, 0);

            dtOpcoes.AlternatingRowsDefaultCellStyle.BackColor = PaletaTema.Aplicar(Color.FromArgb(248, 248, 248));
            dtOpcoes.AlternatingRowsDefaultCellStyle.ForeColor = PaletaTema.Aplicar(Color.FromArgb(25, 30, 40));

            foreach (DataGridViewColumn column in dtOpcoes.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                column.Resizable = DataGridViewTriState.False;
            }

            // Replaces the designer's AllCells sizing on the first column with Fill; with weights
            // 10 and 18 the code column gets about 10/28, roughly 36%, of the width.
            if (dtOpcoes.Columns.Count >= 2)
            {
                dtOpcoes.Columns[0].HeaderText = "Numero";
                dtOpcoes.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dtOpcoes.Columns[0].DefaultCellStyle.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
                dtOpcoes.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dtOpcoes.Columns[0].FillWeight = 10;

                dtOpcoes.Columns[1].HeaderText = "Descrição";
                dtOpcoes.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dtOpcoes.Columns[1].DefaultCellStyle.Font = new Font("Segoe UI", 12F, FontStyle.Regular);
                dtOpcoes.Columns[1].DefaultCellStyle.ForeColor = PaletaTema.Aplicar(Color.FromArgb(80, 80, 80));
                dtOpcoes.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dtOpcoes.Columns[1].FillWeight = 18;
            }

            dtOpcoes.ClearSelection();
            dtOpcoes.ResumeLayout();
        }

        private void ConfigurarScrollTouchGrid()
        {
            dtOpcoes.ScrollBars = ScrollBars.Vertical;
            dtOpcoes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtOpcoes.MultiSelect = false;
            // Load runs once per form, so each handler is attached only once.
            dtOpcoes.MouseDown += dtOpcoes_MouseDown;
            dtOpcoes.MouseMove += dtOpcoes_MouseMove;
            dtOpcoes.MouseUp += dtOpcoes_MouseUp;
            dtOpcoes.MouseLeave += dtOpcoes_MouseLeave;
        }

        private void dtOpcoes_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Capture keeps MouseMove and MouseUp coming to the grid even when the pointer leaves
            // it mid-drag.
            _gridArrastando = true;
            _gridMouseYInicial = e.Y;
            // Any exception while reading the first displayed row falls back to row 0.
            try
            {
                _gridPrimeiraLinhaInicial = dtOpcoes.FirstDisplayedScrollingRowIndex;
            }
            catch
            {
                _gridPrimeiraLinhaInicial = 0;
            }
            _gridUltimaLinhaAplicada = _gridPrimeiraLinhaInicial;
            dtOpcoes.Cursor = Cursors.Hand;
            dtOpcoes.Capture = true;
        }

        private void dtOpcoes_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_gridArrastando)
            {
                return;
            }

            if (dtOpcoes.Rows.Count == 0)
            {
                return;
            }

            // Uses the first row's real height, then the template height, and finally 40 so the
            // division below never divides by zero.
            var alturaLinha = dtOpcoes.RowTemplate.Height;
            if (dtOpcoes.Rows.Count > 0 && dtOpcoes.Rows[0].Height > 0)
            {
                alturaLinha = dtOpcoes.Rows[0].Height;
            }
            if (alturaLinha <= 0)
            {
                alturaLinha = 40;
            }

            // Integer division truncates toward zero: with 58 px rows starting at row 5, dragging
            // down 130 px gives 2 and shows row 3 first, while dragging up 50 px gives 0 and
            // nothing scrolls.
            var deslocamentoLinhas = (e.Y - _gridMouseYInicial) / alturaLinha;
            var novaPrimeiraLinha = _gridPrimeiraLinhaInicial - deslocamentoLinhas;
            if (novaPrimeiraLinha < 0)
            {
                novaPrimeiraLinha = 0;
            }

            // The result is clamped to a valid row index; if the grid still rejects it, the
            // exception is swallowed below and the drag carries on.
            var ultimaLinhaPossivel = dtOpcoes.Rows.Count - 1;
            if (novaPrimeiraLinha > ultimaLinhaPossivel)
            {
                novaPrimeiraLinha = ultimaLinhaPossivel;
            }

            // Skips setting the scroll position again while the finger stays within the same row
            // step.
            if (novaPrimeiraLinha == _gridUltimaLinhaAplicada)
            {
                return;
            }

            try
            {
                dtOpcoes.FirstDisplayedScrollingRowIndex = novaPrimeiraLinha;
                _gridUltimaLinhaAplicada = novaPrimeiraLinha;
                // Removes the highlight from the row the press landed on, so a scroll gesture does
                // not look like a selection.
                dtOpcoes.ClearSelection();
            }
            catch
            {
            }
        }

        private void dtOpcoes_MouseUp(object sender, MouseEventArgs e)
        {
            FinalizarArrastoGrid();
        }

        private void dtOpcoes_MouseLeave(object sender, EventArgs e)
        {
            // While the left button is still held, the captured drag continues outside the grid;
            // it only ends here if the button was released unseen.
            if (_gridArrastando && Control.MouseButtons != MouseButtons.Left)
            {
                FinalizarArrastoGrid();
            }
        }

        /// <summary>
        /// Releasing capture gives mouse events back to the other controls and restores the normal
        /// cursor.
        /// </summary>
        private void FinalizarArrastoGrid()
        {
            _gridArrastando = false;
            dtOpcoes.Cursor = Cursors.Default;
            dtOpcoes.Capture = false;
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            // With no current row, the click does nothing and the form stays open.
            if (dtOpcoes.CurrentRow != null)
            {
                selecionado = (string)dtOpcoes.CurrentRow.Tag;
                Close();
            }
        }
    }
}
