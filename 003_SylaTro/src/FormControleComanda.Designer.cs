using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    partial class FormControleComanda
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormControleComanda));
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            dtProdutos = new DataGridView();
            codigo = new DataGridViewTextBoxColumn();
            produto = new DataGridViewTextBoxColumn();
            quant = new DataGridViewTextBoxColumn();
            unit = new DataGridViewTextBoxColumn();
            total = new DataGridViewTextBoxColumn();
            txtComanda = new TextBox();
            label1 = new Label();
            panel1 = new Panel();
            lblValorTotal = new Label();
            lblTotal = new Label();
            btnNovo = new Button();
            btnExcluir = new Button();
            btnSair = new Button();
            btnTransferir = new Button();
            btnTransfComanda = new Button();
            ((System.ComponentModel.ISupportInitialize)dtProdutos).BeginInit();
            panel1.SuspendLayout();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // dtProdutos
            // 
            dtProdutos.AllowUserToAddRows = false;
            dtProdutos.AllowUserToDeleteRows = false;
            dtProdutos.AllowUserToResizeColumns = false;
            dtProdutos.AllowUserToResizeRows = false;
            dtProdutos.BackgroundColor = SystemColors.Control;
            dtProdutos.BorderStyle = BorderStyle.None;
            dtProdutos.ColumnHeadersHeight = 30;
            dtProdutos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dtProdutos.Columns.AddRange(new DataGridViewColumn[] { codigo, produto, quant, unit, total });
            dtProdutos.Location = new Point(12, 116);
            dtProdutos.MultiSelect = false;
            dtProdutos.Name = "dtProdutos";
            dtProdutos.ReadOnly = true;
            dtProdutos.RowHeadersVisible = false;
            dtProdutos.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dtProdutos.Size = new Size(707, 265);
            dtProdutos.TabIndex = 1;
            // 
            // codigo
            // 
            codigo.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            codigo.HeaderText = "Código";
            codigo.Name = "codigo";
            codigo.ReadOnly = true;
            codigo.Width = 76;
            // 
            // produto
            // 
            produto.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            produto.HeaderText = "Produto";
            produto.Name = "produto";
            produto.ReadOnly = true;
            // 
            // quant
            // 
            quant.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            quant.HeaderText = "Quant";
            quant.Name = "quant";
            quant.ReadOnly = true;
            quant.Width = 68;
            // 
            // unit
            // 
            unit.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            unit.HeaderText = "Unit";
            unit.Name = "unit";
            unit.ReadOnly = true;
            unit.Width = 56;
            // 
            // total
            // 
            total.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            total.HeaderText = "Total";
            total.Name = "total";
            total.ReadOnly = true;
            total.Width = 61;
            // 
            // txtComanda
            // 
            txtComanda.BackColor = SystemColors.Control;
            txtComanda.BorderStyle = BorderStyle.FixedSingle;
            txtComanda.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtComanda.ForeColor = SystemColors.ActiveCaptionText;
            txtComanda.Location = new Point(120, 15);
            txtComanda.Name = "txtComanda";
            txtComanda.Size = new Size(115, 33);
            txtComanda.TabIndex = 1;
            txtComanda.KeyPress += txtComanda_KeyPress;
            txtComanda.Leave += txtComanda_Leave;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.ForeColor = SystemColors.Control;
            label1.Location = new Point(12, 17);
            label1.Name = "label1";
            label1.Size = new Size(102, 25);
            label1.TabIndex = 0;
            label1.Text = "Comanda:";
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(35, 50, 82);
            panel1.Controls.Add(lblValorTotal);
            panel1.Controls.Add(lblTotal);
            panel1.Controls.Add(txtComanda);
            panel1.Controls.Add(label1);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 52);
            panel1.Name = "panel1";
            panel1.Size = new Size(731, 58);
            panel1.TabIndex = 2;
            // 
            // lblValorTotal
            // 
            lblValorTotal.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorTotal.ForeColor = SystemColors.Control;
            lblValorTotal.Location = new Point(590, 25);
            lblValorTotal.Name = "lblValorTotal";
            lblValorTotal.Size = new Size(125, 29);
            lblValorTotal.TabIndex = 3;
            lblValorTotal.Text = "R$ 0,00";
            lblValorTotal.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTotal
            // 
            lblTotal.AutoSize = true;
            lblTotal.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblTotal.ForeColor = SystemColors.Control;
            lblTotal.Location = new Point(590, 5);
            lblTotal.Name = "lblTotal";
            lblTotal.Size = new Size(50, 20);
            lblTotal.TabIndex = 2;
            lblTotal.Text = "TOTAL";
            // 
            // btnNovo
            // 
            btnNovo.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnNovo.Location = new Point(17, 397);
            btnNovo.Name = "btnNovo";
            btnNovo.Size = new Size(130, 37);
            btnNovo.TabIndex = 3;
            btnNovo.TabStop = false;
            btnNovo.Text = "F1 - Novo";
            btnNovo.UseVisualStyleBackColor = true;
            btnNovo.Click += btnNovo_Click;
            // 
            // btnExcluir
            // 
            btnExcluir.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnExcluir.Location = new Point(299, 397);
            btnExcluir.Name = "btnExcluir";
            btnExcluir.Size = new Size(130, 37);
            btnExcluir.TabIndex = 4;
            btnExcluir.TabStop = false;
            btnExcluir.Text = "F3 - Excluir";
            btnExcluir.UseVisualStyleBackColor = true;
            btnExcluir.Click += btnExcluir_Click;
            // 
            // btnSair
            // 
            btnSair.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnSair.Location = new Point(589, 397);
            btnSair.Name = "btnSair";
            btnSair.Size = new Size(130, 37);
            btnSair.TabIndex = 5;
            btnSair.TabStop = false;
            btnSair.Text = "ESC - Sair";
            btnSair.UseVisualStyleBackColor = true;
            btnSair.Click += btnSair_Click;
            // 
            // btnTransferir
            // 
            btnTransferir.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnTransferir.Location = new Point(153, 397);
            btnTransferir.Name = "btnTransferir";
            btnTransferir.Size = new Size(140, 37);
            btnTransferir.TabIndex = 6;
            btnTransferir.TabStop = false;
            btnTransferir.Text = "F2 - Transf. Produto";
            btnTransferir.UseVisualStyleBackColor = true;
            btnTransferir.Click += btnTransferir_Click;
            // 
            // btnTransfComanda
            // 
            btnTransfComanda.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnTransfComanda.Location = new Point(435, 397);
            btnTransfComanda.Name = "btnTransfComanda";
            btnTransfComanda.Size = new Size(148, 37);
            btnTransfComanda.TabIndex = 7;
            btnTransfComanda.TabStop = false;
            btnTransfComanda.Text = "F6 - Transf. Comanda";
            btnTransfComanda.UseVisualStyleBackColor = true;
            btnTransfComanda.Click += btnTransfComanda_Click;
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(731, 52);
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
            lblCabecalho.Text = "Controle de Comanda";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(731, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormControleComanda
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(731, 446);
            ControlBox = false;
            Controls.Add(btnTransfComanda);
            Controls.Add(btnTransferir);
            Controls.Add(btnSair);
            Controls.Add(btnExcluir);
            Controls.Add(btnNovo);
            Controls.Add(panel1);
            Controls.Add(dtProdutos);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormControleComanda";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Controle de Comanda";
            Load += FormControleComanda_Load;
            Shown += FormControleComanda_Shown;
            KeyDown += FormControleComanda_KeyDown;
            ((System.ComponentModel.ISupportInitialize)dtProdutos).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlCabecalho;
        private System.Windows.Forms.Label lblCabecalho;
        private System.Windows.Forms.Panel pnlCabecalhoRegua;
        private System.Windows.Forms.TextBox txtComanda;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dtProdutos;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnNovo;
        private System.Windows.Forms.Button btnExcluir;
        private System.Windows.Forms.Button btnSair;
        private System.Windows.Forms.Button btnTransferir;
        private System.Windows.Forms.Label lblValorTotal;
        private System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.Button btnTransfComanda;
        private System.Windows.Forms.DataGridViewTextBoxColumn codigo;
        private System.Windows.Forms.DataGridViewTextBoxColumn produto;
        private System.Windows.Forms.DataGridViewTextBoxColumn quant;
        private System.Windows.Forms.DataGridViewTextBoxColumn unit;
        private System.Windows.Forms.DataGridViewTextBoxColumn total;
    }
}
