using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Mysql;
using SylaTro.Models.Sqlite;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Adds a line to a tab. The product is looked up by barcode or, as in the till, by code when
    /// buscaCodigoInt is on; F4 opens FormPesquisa. The price starts at the product's current
    /// price. The caller reads item, which stays null after Escape or Cancelar.
    /// </summary>
    public class FormAdicionarProduto : Form
    {
        public TSCOM02 item;

        private TSLC003 produto;
        private MascaraMoedaTextBox mascaraQuant;
        private MascaraMoedaTextBox mascaraValor;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label label1;
        private TextBox txtCodigo;
        private Label lblDescricao;
        private Label label2;
        private TextBox txtQuant;
        private Label label3;
        private TextBox txtValor;
        private Button btnConfirmar;
        private Button btnCancelar;

        public FormAdicionarProduto()
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            mascaraQuant = new MascaraMoedaTextBox(txtQuant, 3);
            mascaraValor = new MascaraMoedaTextBox(txtValor, 2);
            txtQuant.Text = "1000";
        }

        private void FormAdicionarProduto_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, true, true, true, true);
                SelectAllTextControl();
                return;
            }
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, false, true, true, true);
                SelectAllTextControl();
                return;
            }
            if (e.KeyCode == Keys.Return)
            {
                if (!(ActiveControl is Button))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    SelectNextControl(ActiveControl, true, true, true, true);
                    SelectAllTextControl();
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
                using (var frm = new FormPesquisa(txtCodigo.Text))
                {
                    frm.ShowDialog();
                    if (frm.produto != null)
                    {
                        txtCodigo.Text = frm.produto.codbar.Trim();
                        MostrarProduto(frm.produto);
                        txtQuant.Focus();
                        txtQuant.SelectAll();
                    }
                }
            }
        }

        private void SelectAllTextControl()
        {
            if (ActiveControl is TextBox textBox)
                textBox.SelectAll();
        }

        private void txtCodigo_Leave(object sender, EventArgs e)
        {
            BuscarProduto();
        }

        /// <summary>
        /// An emptied box drops the earlier product, so a stale one cannot be confirmed.
        /// </summary>
        private void BuscarProduto()
        {
            try
            {
                string codigo = txtCodigo.Text.Trim();
                if (codigo.Length == 0)
                {
                    produto = null;
                    lblDescricao.Text = "";
                    return;
                }
                TSLC003 encontrado = ProdutoDAL.BuscarProdutoCodbar(codigo);
                if (encontrado == null && Program.cfg.buscaCodigoInt == 1 && long.TryParse(codigo, out long id))
                    encontrado = ProdutoDAL.BuscarProdutoId(id);
                if (encontrado == null)
                {
                    produto = null;
                    lblDescricao.Text = "";
                    MessageBox.Show("Produto não encontrado", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtCodigo.Focus();
                    txtCodigo.SelectAll();
                    return;
                }
                // The same product found again keeps the price already typed.
                if (produto == null || produto.id != encontrado.id)
                    MostrarProduto(encontrado);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void MostrarProduto(TSLC003 encontrado)
        {
            produto = encontrado;
            lblDescricao.Text = produto.descpro;
            txtValor.Text = produto.PrecoAtual().ToString("N2");
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            if (produto == null)
            {
                MessageBox.Show("Produto deve ser informado", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCodigo.Focus();
                return;
            }
            decimal quant = mascaraQuant.ObterValor();
            if (quant <= 0)
            {
                MessageBox.Show("Quantidade inválida", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtQuant.Focus();
                return;
            }
            decimal valor = mascaraValor.ObterValor();
            if (valor <= 0)
            {
                MessageBox.Show("Valor inválido", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtValor.Focus();
                return;
            }
            item = new TSCOM02
            {
                seq003 = produto.id,
                quant = quant,
                valor = valor,
                descpro = produto.descpro,
                codbar = produto.codbar
            };
            Close();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            Sair();
        }

        private void Sair()
        {
            item = null;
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
            label1 = new Label();
            txtCodigo = new TextBox();
            lblDescricao = new Label();
            label2 = new Label();
            txtQuant = new TextBox();
            label3 = new Label();
            txtValor = new TextBox();
            btnConfirmar = new Button();
            btnCancelar = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 66);
            label1.Name = "label1";
            label1.Size = new Size(150, 17);
            label1.TabIndex = 0;
            label1.Text = "Código (F4 - Pesquisa)";
            // 
            // txtCodigo
            // 
            txtCodigo.BorderStyle = BorderStyle.FixedSingle;
            txtCodigo.CharacterCasing = CharacterCasing.Upper;
            txtCodigo.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtCodigo.Location = new Point(15, 86);
            txtCodigo.MaxLength = 16;
            txtCodigo.Name = "txtCodigo";
            txtCodigo.Size = new Size(393, 27);
            txtCodigo.TabIndex = 1;
            txtCodigo.Leave += txtCodigo_Leave;
            // 
            // lblDescricao
            // 
            lblDescricao.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblDescricao.Location = new Point(12, 118);
            lblDescricao.Name = "lblDescricao";
            lblDescricao.Size = new Size(396, 24);
            lblDescricao.TabIndex = 2;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.Location = new Point(12, 150);
            label2.Name = "label2";
            label2.Size = new Size(84, 17);
            label2.TabIndex = 3;
            label2.Text = "Quantidade";
            // 
            // txtQuant
            // 
            txtQuant.BorderStyle = BorderStyle.FixedSingle;
            txtQuant.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtQuant.Location = new Point(15, 170);
            txtQuant.Name = "txtQuant";
            txtQuant.Size = new Size(190, 27);
            txtQuant.TabIndex = 4;
            txtQuant.TextAlign = HorizontalAlignment.Right;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label3.Location = new Point(215, 150);
            label3.Name = "label3";
            label3.Size = new Size(97, 17);
            label3.TabIndex = 5;
            label3.Text = "Valor Unitário";
            // 
            // txtValor
            // 
            txtValor.BorderStyle = BorderStyle.FixedSingle;
            txtValor.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtValor.Location = new Point(218, 170);
            txtValor.Name = "txtValor";
            txtValor.Size = new Size(190, 27);
            txtValor.TabIndex = 6;
            txtValor.TextAlign = HorizontalAlignment.Right;
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = Color.SeaGreen;
            btnConfirmar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = SystemColors.Control;
            btnConfirmar.Location = new Point(15, 220);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new Size(190, 40);
            btnConfirmar.TabIndex = 7;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.BackColor = Color.FromArgb(94, 107, 130);
            btnCancelar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnCancelar.ForeColor = SystemColors.Control;
            btnCancelar.Location = new Point(218, 220);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(190, 40);
            btnCancelar.TabIndex = 8;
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
            pnlCabecalho.Size = new Size(420, 52);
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
            lblCabecalho.Size = new Size(180, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Adicionar Produto";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(420, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormAdicionarProduto
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(420, 274);
            Controls.Add(btnCancelar);
            Controls.Add(btnConfirmar);
            Controls.Add(txtValor);
            Controls.Add(label3);
            Controls.Add(txtQuant);
            Controls.Add(label2);
            Controls.Add(lblDescricao);
            Controls.Add(txtCodigo);
            Controls.Add(label1);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormAdicionarProduto";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Adicionar Produto";
            KeyDown += FormAdicionarProduto_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
