/*
 * Lets the user search products by barcode or description and hands one back to the caller through
 * the public produto field. Enter in the text box runs BuscarProdutos, which fills the grid
 * through MontarProdutos and keeps each product object in its row's Tag. Enter on a grid row
 * copies that Tag into produto and closes the form, while Escape sets produto to null and closes
 * it, so the caller reads produto once the form has closed.
 */
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro
{
    public class FormPesquisa : Form
    {
        // retorno do form pesquisa
        public TSLC003 produto;

        private System.ComponentModel.IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label label1;
        private TextBox txtValor;
        private DataGridView dtProdutos;
        private DataGridViewTextBoxColumn codigo;
        private DataGridViewTextBoxColumn codbar;
        private DataGridViewTextBoxColumn descricao;
        private DataGridViewTextBoxColumn unidade;
        private DataGridViewTextBoxColumn grupo;
        private DataGridViewTextBoxColumn preco;

        /// <summary>
        /// The initial text only fills the search box, and no query runs until Enter is pressed in
        /// it.
        /// </summary>
        public FormPesquisa(string inicial = "")
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            txtValor.Text = inicial;
        }

        private void FormPesquisa_Load(object sender, EventArgs e)
        {
            EstilizarGrid();
        }
        private void EstilizarGrid()
        {
            EstiloPdv.EstilizarGrade(dtProdutos);

            dtProdutos.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            dtProdutos.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtProdutos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            dtProdutos.DefaultCellStyle.Font = new Font("Segoe UI", 11F);

            // These indexes follow the AddRange order in InitializeComponent (0 codigo, 3 unidade,
            // 5 preco), so reordering the columns there moves these alignments to other columns.
            dtProdutos.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter; // Código
            dtProdutos.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter; // UN
            dtProdutos.Columns[5].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight; // Preço

            dtProdutos.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells); // codigo, codbar, preco pelo conteúdo
        }

        private void dtProdutos_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;

                if (dtProdutos.CurrentRow != null)
                {
                    // CurrentRow is null on an empty grid. Otherwise, with MultiSelect off and
                    // full-row selection, it is the one highlighted row, and its Tag is the
                    // product object stored by MontarProdutos, returned with no second query.
                    var produtoSelecionado = (TSLC003)dtProdutos.CurrentRow.Tag;
                    produto = produtoSelecionado;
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
                BuscarProdutos();

            }
        }

        private void BuscarProdutos()
        {
            try
            {
                if (txtValor.Text.Length > 0)
                {
                    // Because of CharacterCasing.Upper, the text arrives upper-cased. For example,
                    // "7891234" is all digits and goes to BuscarProdutosCodbar, while "ARROZ 1KG"
                    // goes to BuscarProdutoDesc. The length check above stops empty text, for
                    // which All would return true, from reaching the barcode query.
                    var produtos = txtValor.Text.All(char.IsDigit)
                        ? ProdutoDAL.BuscarProdutosCodbar(txtValor.Text)
                        : ProdutoDAL.BuscarProdutoDesc(txtValor.Text);

                    if (produtos.Count > 0)
                    {
                        MontarProdutos(produtos);
                    }
                    else
                    {
                        // Nothing found clears the earlier rows, so none of them can be returned.
                        dtProdutos.Enabled = false;
                        dtProdutos.Rows.Clear();
                    }
                }
                else
                {
                    // An empty box clears and disables the grid and returns the cursor to the box.
                    dtProdutos.Enabled = false;
                    dtProdutos.Rows.Clear();
                    txtValor.Focus();
                }
            }
            catch (Exception ex)
            {
                // An exception from either query leaves the grid as it was and only shows the
                // message.
                MessageBox.Show($"Erro: {ex.Message}", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void MontarProdutos(System.Collections.Generic.List<TSLC003> produtos)
        {
            // The grid is enabled again here because empty and unmatched searches disable it, and
            // Clear drops the previous results so only the new ones can be picked.
            dtProdutos.Enabled = true;
            dtProdutos.Rows.Clear();

            foreach (var produto in produtos)
            {
                // Values go in the column order codigo, codbar, descricao, unidade, grupo, preco,
                // and the price uses two decimals in the current culture.
                int rowIndex = dtProdutos.Rows.Add(
                    produto.id.ToString(),
                    produto.codbar,
                    produto.descpdv,
                    produto.uni,
                    produto.grupo,
                    produto.preco1.ToString("N2")
                );

                dtProdutos.Rows[rowIndex].Tag = produto;
            }

            // Focus moves to the grid so a second Enter picks the highlighted row at once.
            dtProdutos.Focus();
        }

        /// <summary>
        /// KeyPreview is on, so these keys reach the form whatever control has focus.
        /// </summary>
        private void FormPesquisa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                produto = null;
                Close();
            }

            // Alt+F4 is only marked handled and suppressed here.
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.F4 && !e.Alt)
            {
                // Plain F4 returns to the search box with its text selected, so new typing
                // replaces the old term.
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

        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            label1 = new Label();
            txtValor = new TextBox();
            dtProdutos = new DataGridView();
            codigo = new DataGridViewTextBoxColumn();
            codbar = new DataGridViewTextBoxColumn();
            descricao = new DataGridViewTextBoxColumn();
            unidade = new DataGridViewTextBoxColumn();
            grupo = new DataGridViewTextBoxColumn();
            preco = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)dtProdutos).BeginInit();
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
            label1.Text = "Descrição / Código de Barras";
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
            // dtProdutos
            // 
            dtProdutos.AllowUserToAddRows = false;
            dtProdutos.AllowUserToDeleteRows = false;
            dtProdutos.AllowUserToResizeColumns = false;
            dtProdutos.AllowUserToResizeRows = false;
            dtProdutos.BackgroundColor = SystemColors.Control;
            dtProdutos.BorderStyle = BorderStyle.None;
            dtProdutos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dtProdutos.Columns.AddRange(new DataGridViewColumn[] { codigo, codbar, descricao, unidade, grupo, preco });
            dtProdutos.Location = new Point(15, 136);
            dtProdutos.MultiSelect = false;
            dtProdutos.Name = "dtProdutos";
            dtProdutos.ReadOnly = true;
            dtProdutos.RowHeadersVisible = false;
            dtProdutos.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtProdutos.Size = new Size(709, 294);
            dtProdutos.TabIndex = 2;
            dtProdutos.KeyDown += dtProdutos_KeyDown;
            // 
            // codigo
            // 
            codigo.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            codigo.HeaderText = "Código";
            codigo.MinimumWidth = 60;
            codigo.Name = "codigo";
            codigo.ReadOnly = true;
            codigo.Width = 76;
            // 
            // codbar
            // 
            codbar.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            codbar.HeaderText = "Código Barras";
            codbar.Name = "codbar";
            codbar.ReadOnly = true;
            codbar.Width = 117;
            // 
            // descricao
            // 
            descricao.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            descricao.HeaderText = "Descrição";
            descricao.Name = "descricao";
            descricao.ReadOnly = true;
            // 
            // unidade
            // 
            unidade.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            unidade.HeaderText = "UN";
            unidade.Name = "unidade";
            unidade.ReadOnly = true;
            unidade.Width = 52;
            // 
            // grupo
            // 
            grupo.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            grupo.HeaderText = "Grupo";
            grupo.Name = "grupo";
            grupo.ReadOnly = true;
            grupo.Width = 70;
            // 
            // preco
            // 
            preco.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            preco.HeaderText = "Preço";
            preco.MinimumWidth = 90;
            preco.Name = "preco";
            preco.ReadOnly = true;
            preco.Width = 90;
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
            lblCabecalho.Text = "Pesquisa";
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
            // FormPesquisa
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(736, 442);
            Controls.Add(dtProdutos);
            Controls.Add(txtValor);
            Controls.Add(label1);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormPesquisa";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Pesquisa";
            Load += FormPesquisa_Load;
            KeyDown += FormPesquisa_KeyDown;
            ((System.ComponentModel.ISupportInitialize)dtProdutos).EndInit();
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
