/*
 * Fills a borderless, read-only grid from the list of TSLV011 rows given to the constructor, with
 * a footer showing the row count and the sum of their totals. The constructor only stores the
 * list. The grid is filled in Load, so it reflects the list as it is when the form is shown. With
 * KeyPreview on, the form's KeyDown sees keys first: it closes on Escape and swallows Alt+F4.
 */
using SylaTro.Components;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Read-only list of a coupon's items, opened from the keyboard and the touch fiscal screens;
    /// Voltar or Escape closes it.
    /// </summary>
    public class FormProdutosCupom : Form
    {
        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private DataGridView dtProdutos;
        private DataGridViewTextBoxColumn item;
        private DataGridViewTextBoxColumn codigo;
        private DataGridViewTextBoxColumn descricao;
        private DataGridViewTextBoxColumn qtd;
        private DataGridViewTextBoxColumn unitario;
        private DataGridViewTextBoxColumn total;
        private Panel pnlRodape;
        private Label lblTotal;
        private Button btnVoltar;

        /// <summary>
        /// Read only by the Load handler; a null list would throw there, not in the constructor.
        /// </summary>
        private readonly List<TSLV011> produtos;

        public FormProdutosCupom(List<TSLV011> produtos)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.produtos = produtos;
        }

        private void FormProdutosCupom_Load(object sender, EventArgs e)
        {
            decimal soma = 0m;
            foreach (TSLV011 p in produtos)
            {
                // Values go in grid column order: item, codigo, descricao, qtd, unitario, total.
                // Quantity shows three decimals and money shows two, in the current culture; for
                // example quant 1.5 shows as 1.500 or 1,500.
                dtProdutos.Rows.Add(p.id, p.codbarras, p.descricao, p.quant.ToString("N3"), p.unit.ToString("N2"), p.total.ToString("N2"));
                // Sums the stored decimal totals, not the rounded text shown in the cells.
                soma += p.total;
            }
            // For example, three rows summing 12.5 give "3 item(ns)   Total: 12.50" in an en-US
            // culture, and an empty list gives "0 item(ns)   Total: 0.00".
            lblTotal.Text = produtos.Count + " item(ns)   Total: " + soma.ToString("N2");
            // Removes the default first-row highlight.
            dtProdutos.ClearSelection();
        }

        private void FormProdutosCupom_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                // Alt+F4 is consumed, so the form closes only through Escape or Voltar.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void btnVoltar_Click(object sender, EventArgs e)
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            dtProdutos = new DataGridView();
            item = new DataGridViewTextBoxColumn();
            codigo = new DataGridViewTextBoxColumn();
            descricao = new DataGridViewTextBoxColumn();
            qtd = new DataGridViewTextBoxColumn();
            unitario = new DataGridViewTextBoxColumn();
            total = new DataGridViewTextBoxColumn();
            pnlRodape = new Panel();
            lblTotal = new Label();
            btnVoltar = new Button();
            pnlCabecalho.SuspendLayout();
            ((ISupportInitialize)dtProdutos).BeginInit();
            pnlRodape.SuspendLayout();
            SuspendLayout();
            // 
            // dtProdutos
            // 
            dtProdutos.AllowUserToAddRows = false;
            dtProdutos.AllowUserToDeleteRows = false;
            dtProdutos.AllowUserToResizeRows = false;
            dtProdutos.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dtProdutos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dtProdutos.Columns.AddRange(new DataGridViewColumn[] { item, codigo, descricao, qtd, unitario, total });
            dtProdutos.Dock = DockStyle.Fill;
            dtProdutos.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dtProdutos.Location = new Point(0, 52);
            dtProdutos.MultiSelect = false;
            dtProdutos.Name = "dtProdutos";
            dtProdutos.ReadOnly = true;
            dtProdutos.RowHeadersVisible = false;
            dtProdutos.RowTemplate.Height = 40;
            dtProdutos.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtProdutos.Size = new Size(760, 374);
            dtProdutos.TabIndex = 0;
            // 
            // item
            // 
            item.FillWeight = 8F;
            item.HeaderText = "Item";
            item.Name = "item";
            item.ReadOnly = true;
            // 
            // codigo
            // 
            codigo.FillWeight = 18F;
            codigo.HeaderText = "Código";
            codigo.Name = "codigo";
            codigo.ReadOnly = true;
            // 
            // descricao
            // 
            descricao.FillWeight = 40F;
            descricao.HeaderText = "Descrição";
            descricao.Name = "descricao";
            descricao.ReadOnly = true;
            // 
            // qtd
            // 
            qtd.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            qtd.FillWeight = 10F;
            qtd.HeaderText = "Qtd";
            qtd.Name = "qtd";
            qtd.ReadOnly = true;
            // 
            // unitario
            // 
            unitario.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            unitario.FillWeight = 12F;
            unitario.HeaderText = "Unitário";
            unitario.Name = "unitario";
            unitario.ReadOnly = true;
            // 
            // total
            // 
            total.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            total.FillWeight = 12F;
            total.HeaderText = "Total";
            total.Name = "total";
            total.ReadOnly = true;
            // 
            // pnlRodape
            // 
            pnlRodape.Controls.Add(lblTotal);
            pnlRodape.Controls.Add(btnVoltar);
            pnlRodape.Dock = DockStyle.Bottom;
            pnlRodape.Location = new Point(0, 426);
            pnlRodape.Name = "pnlRodape";
            pnlRodape.Size = new Size(760, 74);
            pnlRodape.TabIndex = 1;
            // 
            // lblTotal
            // 
            lblTotal.AutoSize = true;
            lblTotal.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTotal.Location = new Point(12, 24);
            lblTotal.Name = "lblTotal";
            lblTotal.Size = new Size(60, 25);
            lblTotal.TabIndex = 0;
            // 
            // btnVoltar
            // 
            btnVoltar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnVoltar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnVoltar.Location = new Point(568, 12);
            btnVoltar.Name = "btnVoltar";
            btnVoltar.Size = new Size(180, 50);
            btnVoltar.TabIndex = 1;
            btnVoltar.Text = "Voltar";
            btnVoltar.UseVisualStyleBackColor = true;
            btnVoltar.Click += btnVoltar_Click;
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(760, 52);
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
            lblCabecalho.Size = new Size(150, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Itens do Cupom";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(760, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormProdutosCupom
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(760, 500);
            Controls.Add(dtProdutos);
            Controls.Add(pnlRodape);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormProdutosCupom";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Itens do Cupom";
            Load += FormProdutosCupom_Load;
            KeyDown += FormProdutosCupom_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ((ISupportInitialize)dtProdutos).EndInit();
            pnlRodape.ResumeLayout(false);
            pnlRodape.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
