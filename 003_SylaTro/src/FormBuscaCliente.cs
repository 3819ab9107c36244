/*
 * A modal customer lookup whose caller reads the chosen record from cliente after it closes. The
 * constructor pre-fills the search box, but nothing is searched until Enter is pressed there.
 * BuscarClientes then passes the trimmed text to ClienteDAL.BuscarClientes, and MontarClientes
 * fills the grid, storing each TSLC001 in its row's Tag. Enter on the grid copies the current
 * row's Tag into cliente and closes the form. KeyPreview is set, so FormBuscaCliente_KeyDown sees
 * Escape and F4 before the focused control does.
 */
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Customer search. After it closes, the caller reads cliente; it stays null when the user
    /// leaves with Escape or closes without choosing a row.
    /// </summary>
    public class FormBuscaCliente : Form
    {
        // retorno da busca
        public TSLC001 cliente;

        private System.ComponentModel.IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label label1;
        private TextBox txtValor;
        private DataGridView dtClientes;
        private DataGridViewTextBoxColumn codigo;
        private DataGridViewTextBoxColumn nome;
        private DataGridViewTextBoxColumn documento;
        private DataGridViewTextBoxColumn cidade;

        /// <summary>
        /// EstiloPdv.Aplicar runs after InitializeComponent so the controls it styles already
        /// exist; assigning Text here raises no search.
        /// </summary>
        public FormBuscaCliente(string inicial)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            txtValor.Text = inicial;
        }

        private void FormBuscaCliente_Load(object sender, EventArgs e)
        {
            EstiloPdv.EstilizarGrade(dtClientes);

            // These fonts are assigned after EstilizarGrade, so they replace any header or cell
            // font it set.
            dtClientes.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            dtClientes.DefaultCellStyle.Font = new Font("Segoe UI", 11F);
            dtClientes.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter; // Código
            // The grid is still empty on Load, so this sizes the columns to their headers only;
            // nome stays in Fill mode.
            dtClientes.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        private void dtClientes_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marking Enter handled keeps the grid from acting on the key itself before the
                // current row is read.
                e.Handled = true;
                e.SuppressKeyPress = true;

                // CurrentRow is null while the grid is empty, before any search or after one with
                // no results, so Enter does nothing then.
                if (dtClientes.CurrentRow != null)
                {
                    // The Tag holds the record set by MontarClientes, so the caller gets the
                    // object the DAL returned, not text rebuilt from cells.
                    cliente = (TSLC001)dtClientes.CurrentRow.Tag;
                    Close();
                }
            }
        }

        private void txtValor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                BuscarClientes();
            }
        }

        private void BuscarClientes()
        {
            try
            {
                // Name, CPF, CNPJ and code are all matched as substrings.
                var clientes = ClienteDAL.BuscarClientes(txtValor.Text.Trim());
                // With no results the grid is cleared, so rows from an earlier search can't be
                // picked; on an exception the earlier rows stay.
                if (clientes.Count > 0)
                {
                    MontarClientes(clientes);
                }
                else
                {
                    dtClientes.Rows.Clear();
                    MessageBox.Show("Nenhum cliente encontrado", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtValor.Focus();
                    txtValor.SelectAll();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Erro: {ex.Message}", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch on each search and then moves focus to it, so a second
        /// Enter picks a row.
        /// </summary>
        private void MontarClientes(List<TSLC001> clientes)
        {
            dtClientes.Rows.Clear();

            foreach (var c in clientes)
            {
                int rowIndex = dtClientes.Rows.Add(
                    c.id.ToString(),
                    c.clinom,
                    string.IsNullOrWhiteSpace(c.clicpf) ? c.clicgc : c.clicpf,
                    c.clicid
                );
                dtClientes.Rows[rowIndex].Tag = c;
            }

            dtClientes.Focus();
        }

        private void FormBuscaCliente_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                cliente = null;
                Close();
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.F4)
            {
                // F4 goes back to the search text.
                e.Handled = true;
                e.SuppressKeyPress = true;
                txtValor.Focus();
                txtValor.SelectAll();
            }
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
        /// txtValor upper-cases typed text; the grid is read-only, with single full-row selection
        /// and no user-added rows.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            label1 = new Label();
            txtValor = new TextBox();
            dtClientes = new DataGridView();
            codigo = new DataGridViewTextBoxColumn();
            nome = new DataGridViewTextBoxColumn();
            documento = new DataGridViewTextBoxColumn();
            cidade = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)dtClientes).BeginInit();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 73);
            label1.Name = "label1";
            label1.Size = new Size(186, 17);
            label1.TabIndex = 0;
            label1.Text = "Nome / CPF / CNPJ / Código";
            // 
            // txtValor
            // 
            txtValor.BorderStyle = BorderStyle.FixedSingle;
            txtValor.CharacterCasing = CharacterCasing.Upper;
            txtValor.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtValor.Location = new Point(15, 93);
            txtValor.Name = "txtValor";
            txtValor.Size = new Size(391, 27);
            txtValor.TabIndex = 1;
            txtValor.KeyDown += txtValor_KeyDown;
            // 
            // dtClientes
            // 
            dtClientes.AllowUserToAddRows = false;
            dtClientes.AllowUserToDeleteRows = false;
            dtClientes.AllowUserToResizeColumns = false;
            dtClientes.AllowUserToResizeRows = false;
            dtClientes.BackgroundColor = SystemColors.Control;
            dtClientes.BorderStyle = BorderStyle.None;
            dtClientes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dtClientes.Columns.AddRange(new DataGridViewColumn[] { codigo, nome, documento, cidade });
            dtClientes.Location = new Point(15, 136);
            dtClientes.MultiSelect = false;
            dtClientes.Name = "dtClientes";
            dtClientes.ReadOnly = true;
            dtClientes.RowHeadersVisible = false;
            dtClientes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtClientes.Size = new Size(709, 294);
            dtClientes.TabIndex = 2;
            dtClientes.KeyDown += dtClientes_KeyDown;
            // 
            // codigo
            // 
            codigo.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            codigo.HeaderText = "Código";
            codigo.MinimumWidth = 60;
            codigo.Name = "codigo";
            codigo.ReadOnly = true;
            // 
            // nome
            // 
            nome.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            nome.HeaderText = "Nome";
            nome.Name = "nome";
            nome.ReadOnly = true;
            // 
            // documento
            // 
            documento.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            documento.HeaderText = "CPF / CNPJ";
            documento.MinimumWidth = 120;
            documento.Name = "documento";
            documento.ReadOnly = true;
            // 
            // cidade
            // 
            cidade.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            cidade.HeaderText = "Cidade";
            cidade.MinimumWidth = 100;
            cidade.Name = "cidade";
            cidade.ReadOnly = true;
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
            lblCabecalho.Size = new Size(120, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Clientes";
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
            // FormBuscaCliente
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(736, 442);
            Controls.Add(dtClientes);
            Controls.Add(txtValor);
            Controls.Add(label1);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormBuscaCliente";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Clientes";
            Load += FormBuscaCliente_Load;
            KeyDown += FormBuscaCliente_KeyDown;
            ((System.ComponentModel.ISupportInitialize)dtClientes).EndInit();
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
