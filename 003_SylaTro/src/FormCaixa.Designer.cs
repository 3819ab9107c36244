using System.Drawing;
using System.Windows.Forms;
using Line = System.Windows.Forms.Panel;

namespace SylaTro
{
    partial class FormCaixa
    {
        private System.ComponentModel.IContainer components = null;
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCaixa));
            table = new TableLayoutPanel();
            tableBody = new TableLayoutPanel();
            tableLeft = new TableLayoutPanel();
            panelGrid = new Panel();
            dtProdutos = new DataGridView();
            nitem = new DataGridViewTextBoxColumn();
            codigo = new DataGridViewTextBoxColumn();
            descricao = new DataGridViewTextBoxColumn();
            qtd = new DataGridViewTextBoxColumn();
            desc = new DataGridViewTextBoxColumn();
            preco = new DataGridViewTextBoxColumn();
            total = new DataGridViewTextBoxColumn();
            lblCarrinho = new Label();
            picCarrinho = new PictureBox();
            panelTotal = new Panel();
            panelTotalPagar = new Components.RoundedPanel();
            lblValorTotal = new Label();
            lblTotal = new Label();
            panelSubtotal = new Components.RoundedPanel();
            picDesconto = new PictureBox();
            picCalculator = new PictureBox();
            lblValorAcrescimo = new Label();
            lblAcrescimo = new Label();
            lblValorDesconto = new Label();
            lblDesconto = new Label();
            lblValorSubtotal = new Label();
            lblSubtotal = new Label();
            tableRight = new TableLayoutPanel();
            panelCodigo = new Panel();
            lblTituloCodigo = new Label();
            lblTituloQtd = new Label();
            panelRodapeLinha = new Line();
            lblData = new Label();
            lblClientes = new Label();
            btnOpcoes = new Button();
            lblCaixa = new Label();
            lblUsuario = new Label();
            button1 = new Button();
            btnVirugla = new Button();
            btnQtd = new Button();
            btnDel = new Button();
            btnEnter = new Button();
            btn0 = new Button();
            btn3 = new Button();
            btn2 = new Button();
            btn1 = new Button();
            btn6 = new Button();
            btn5 = new Button();
            btn4 = new Button();
            btn9 = new Button();
            btn8 = new Button();
            btn7 = new Button();
            txtQtd = new TextBox();
            txtCodigo = new TextBox();
            logoCentral = new PictureBox();
            panelHeader = new Panel();
            logo_prirorio = new PictureBox();
            logo = new PictureBox();
            lblMsg = new Label();
            panelHeaderLinha = new Line();
            table.SuspendLayout();
            tableBody.SuspendLayout();
            tableLeft.SuspendLayout();
            panelGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dtProdutos).BeginInit();
            ((System.ComponentModel.ISupportInitialize)picCarrinho).BeginInit();
            panelTotal.SuspendLayout();
            panelTotalPagar.SuspendLayout();
            panelSubtotal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picDesconto).BeginInit();
            ((System.ComponentModel.ISupportInitialize)picCalculator).BeginInit();
            tableRight.SuspendLayout();
            panelCodigo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)logoCentral).BeginInit();
            panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)logo_prirorio).BeginInit();
            ((System.ComponentModel.ISupportInitialize)logo).BeginInit();
            SuspendLayout();
            // 
            // table
            // 
            table.BackColor = Color.Transparent;
            table.ColumnCount = 1;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            table.Controls.Add(tableBody, 0, 1);
            table.Controls.Add(panelHeader, 0, 0);
            table.Dock = DockStyle.Fill;
            table.Location = new Point(0, 0);
            table.Name = "table";
            table.RowCount = 2;
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            table.Size = new Size(1024, 768);
            table.TabIndex = 0;
            //
            // tableBody
            //
            tableBody.ColumnCount = 2;
            tableBody.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableBody.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 380F));
            tableBody.Controls.Add(tableLeft, 0, 0);
            tableBody.Controls.Add(tableRight, 1, 0);
            tableBody.Dock = DockStyle.Fill;
            tableBody.Location = new Point(0, 80);
            tableBody.Margin = new Padding(0);
            tableBody.Name = "tableBody";
            tableBody.RowCount = 1;
            tableBody.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableBody.Size = new Size(1024, 688);
            tableBody.TabIndex = 0;
            // 
            // tableLeft
            // 
            tableLeft.ColumnCount = 1;
            tableLeft.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLeft.Controls.Add(panelGrid, 0, 0);
            tableLeft.Controls.Add(panelTotal, 0, 1);
            tableLeft.Dock = DockStyle.Fill;
            tableLeft.Location = new Point(3, 3);
            tableLeft.Name = "tableLeft";
            tableLeft.RowCount = 2;
            tableLeft.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLeft.RowStyles.Add(new RowStyle(SizeType.Absolute, 225F));
            tableLeft.Size = new Size(638, 682);
            tableLeft.TabIndex = 0;
            // 
            // panelGrid
            // 
            panelGrid.BackColor = Color.FromArgb(213, 221, 233);
            panelGrid.Controls.Add(dtProdutos);
            panelGrid.Controls.Add(lblCarrinho);
            panelGrid.Controls.Add(picCarrinho);
            panelGrid.Dock = DockStyle.Fill;
            panelGrid.Location = new Point(3, 3);
            panelGrid.Name = "panelGrid";
            panelGrid.Size = new Size(632, 451);
            panelGrid.TabIndex = 0;
            // 
            // dtProdutos
            // 
            dtProdutos.AllowUserToAddRows = false;
            dtProdutos.AllowUserToDeleteRows = false;
            dtProdutos.AllowUserToResizeColumns = false;
            dtProdutos.AllowUserToResizeRows = false;
            dtProdutos.BackgroundColor = Color.FromArgb(213, 221, 233);
            dtProdutos.BorderStyle = BorderStyle.None;
            dtProdutos.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = Color.White;
            dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(35, 50, 82);
            dataGridViewCellStyle1.SelectionForeColor = Color.White;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            dtProdutos.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dtProdutos.ColumnHeadersHeight = 44;
            dtProdutos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dtProdutos.Columns.AddRange(new DataGridViewColumn[] { nitem, codigo, descricao, qtd, desc, preco, total });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(28, 38, 56);
            dataGridViewCellStyle2.Padding = new Padding(6, 0, 6, 0);
            dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(199, 216, 240);
            dataGridViewCellStyle2.SelectionForeColor = Color.FromArgb(28, 38, 56);
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dtProdutos.DefaultCellStyle = dataGridViewCellStyle2;
            dtProdutos.Dock = DockStyle.Fill;
            dtProdutos.GridColor = Color.FromArgb(201, 211, 226);
            dtProdutos.Location = new Point(0, 0);
            dtProdutos.MultiSelect = false;
            dtProdutos.Name = "dtProdutos";
            dtProdutos.ReadOnly = true;
            dtProdutos.RowHeadersVisible = false;
            dtProdutos.RowTemplate.Height = 40;
            dtProdutos.ScrollBars = ScrollBars.None;
            dtProdutos.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtProdutos.Size = new Size(632, 451);
            dtProdutos.TabIndex = 7;
            dtProdutos.TabStop = false;
            dtProdutos.Visible = false;
            // 
            // nitem
            // 
            nitem.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            nitem.HeaderText = "Item";
            nitem.MinimumWidth = 70;
            nitem.Name = "nitem";
            nitem.ReadOnly = true;
            nitem.Width = 70;
            // 
            // codigo
            // 
            codigo.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            codigo.HeaderText = "Código";
            codigo.Name = "codigo";
            codigo.ReadOnly = true;
            codigo.Width = 88;
            // 
            // descricao
            // 
            descricao.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            descricao.FillWeight = 70F;
            descricao.HeaderText = "Descrição";
            descricao.Name = "descricao";
            descricao.ReadOnly = true;
            // 
            // qtd
            // 
            qtd.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            qtd.HeaderText = "Qtd";
            qtd.Name = "qtd";
            qtd.ReadOnly = true;
            qtd.Width = 67;
            // 
            // desc
            // 
            desc.HeaderText = "Desc";
            desc.Name = "desc";
            desc.ReadOnly = true;
            // 
            // preco
            // 
            preco.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            preco.HeaderText = "Preço Unit.";
            preco.Name = "preco";
            preco.ReadOnly = true;
            preco.Width = 128;
            // 
            // total
            // 
            total.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            total.HeaderText = "Total";
            total.Name = "total";
            total.ReadOnly = true;
            total.Width = 73;
            // 
            // lblCarrinho
            // 
            lblCarrinho.Anchor = AnchorStyles.None;
            lblCarrinho.BackColor = Color.Transparent;
            lblCarrinho.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblCarrinho.ForeColor = Color.FromArgb(35, 50, 82);
            lblCarrinho.Location = new Point(-104, 266);
            lblCarrinho.Name = "lblCarrinho";
            lblCarrinho.Size = new Size(840, 80);
            lblCarrinho.TabIndex = 5;
            lblCarrinho.Text = "Nenhum produto adicionado ainda\r\nPasse o primeiro produto no leitor para iniciar sua compra";
            lblCarrinho.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // picCarrinho
            // 
            picCarrinho.Anchor = AnchorStyles.None;
            picCarrinho.BackColor = Color.Transparent;
            picCarrinho.Image = SylaTro.Properties.Resources.grocery_cart;
            picCarrinho.Location = new Point(252, 130);
            picCarrinho.Name = "picCarrinho";
            picCarrinho.Size = new Size(128, 128);
            picCarrinho.SizeMode = PictureBoxSizeMode.AutoSize;
            picCarrinho.TabIndex = 4;
            picCarrinho.TabStop = false;
            // 
            // panelTotal
            // 
            panelTotal.Controls.AddRange(new Control[] { panelTotalPagar, panelSubtotal });
            panelTotal.Dock = DockStyle.Fill;
            panelTotal.Location = new Point(0, 457);
            panelTotal.Margin = new Padding(0);
            panelTotal.Name = "panelTotal";
            panelTotal.Size = new Size(638, 225);
            panelTotal.TabIndex = 1;
            // 
            // panelTotalPagar
            // 
            panelTotalPagar.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            panelTotalPagar.BackColor = Color.FromArgb(27, 40, 68);
            panelTotalPagar.BorderColor = Color.FromArgb(65, 86, 138);
            panelTotalPagar.BorderRadius = 8;
            panelTotalPagar.BorderSize = 1;
            panelTotalPagar.Controls.Add(lblValorTotal);
            panelTotalPagar.Controls.Add(lblTotal);
            panelTotalPagar.Location = new Point(3, 135);
            panelTotalPagar.Name = "panelTotalPagar";
            panelTotalPagar.Size = new Size(632, 86);
            panelTotalPagar.TabIndex = 3;
            // 
            // lblValorTotal
            // 
            lblValorTotal.Anchor = AnchorStyles.Right;
            lblValorTotal.Font = new Font("Segoe UI", 33F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorTotal.ForeColor = Color.White;
            lblValorTotal.Location = new Point(334, 13);
            lblValorTotal.Name = "lblValorTotal";
            lblValorTotal.Size = new Size(278, 60);
            lblValorTotal.TabIndex = 3;
            lblValorTotal.Text = "R$ 0,00";
            lblValorTotal.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTotal
            // 
            lblTotal.Anchor = AnchorStyles.Left;
            lblTotal.AutoSize = true;
            lblTotal.Font = new Font("Segoe UI", 33F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTotal.ForeColor = Color.FromArgb(154, 170, 200);
            lblTotal.Location = new Point(19, 13);
            lblTotal.Name = "lblTotal";
            lblTotal.Size = new Size(309, 60);
            lblTotal.TabIndex = 2;
            lblTotal.Text = "Total a Pagar:";
            // 
            // panelSubtotal
            // 
            panelSubtotal.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            panelSubtotal.BackColor = Color.FromArgb(35, 50, 82);
            panelSubtotal.BorderColor = Color.FromArgb(65, 86, 138);
            panelSubtotal.BorderRadius = 8;
            panelSubtotal.BorderSize = 1;
            panelSubtotal.Controls.Add(picDesconto);
            panelSubtotal.Controls.Add(picCalculator);
            panelSubtotal.Controls.Add(lblValorAcrescimo);
            panelSubtotal.Controls.Add(lblAcrescimo);
            panelSubtotal.Controls.Add(lblValorDesconto);
            panelSubtotal.Controls.Add(lblDesconto);
            panelSubtotal.Controls.Add(lblValorSubtotal);
            panelSubtotal.Controls.Add(lblSubtotal);
            panelSubtotal.Location = new Point(3, 3);
            panelSubtotal.Name = "panelSubtotal";
            panelSubtotal.Size = new Size(632, 126);
            panelSubtotal.TabIndex = 2;
            // 
            // picDesconto
            //
            picDesconto.Anchor = AnchorStyles.Left;
            picDesconto.BackColor = Color.Transparent;
            picDesconto.Image = SylaTro.Properties.Resources.discount;
            picDesconto.Location = new Point(20, 50);
            picDesconto.Name = "picDesconto";
            picDesconto.Size = new Size(24, 24);
            picDesconto.SizeMode = PictureBoxSizeMode.Zoom;
            picDesconto.TabIndex = 15;
            picDesconto.TabStop = false;
            // 
            // picCalculator
            //
            picCalculator.Anchor = AnchorStyles.Left;
            picCalculator.BackColor = Color.Transparent;
            picCalculator.Image = SylaTro.Properties.Resources.calculator;
            picCalculator.Location = new Point(20, 12);
            picCalculator.Name = "picCalculator";
            picCalculator.Size = new Size(24, 24);
            picCalculator.SizeMode = PictureBoxSizeMode.Zoom;
            picCalculator.TabIndex = 14;
            picCalculator.TabStop = false;
            // 
            // lblValorAcrescimo
            // 
            lblValorAcrescimo.Anchor = AnchorStyles.Right;
            lblValorAcrescimo.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorAcrescimo.ForeColor = Color.White;
            lblValorAcrescimo.Location = new Point(366, 88);
            lblValorAcrescimo.Name = "lblValorAcrescimo";
            lblValorAcrescimo.Size = new Size(246, 30);
            lblValorAcrescimo.TabIndex = 13;
            lblValorAcrescimo.Text = "R$ 0,00";
            lblValorAcrescimo.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblAcrescimo
            // 
            lblAcrescimo.Anchor = AnchorStyles.Left;
            lblAcrescimo.AutoSize = true;
            lblAcrescimo.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblAcrescimo.ForeColor = Color.FromArgb(154, 170, 200);
            lblAcrescimo.Location = new Point(56, 88);
            lblAcrescimo.Name = "lblAcrescimo";
            lblAcrescimo.Size = new Size(120, 30);
            lblAcrescimo.TabIndex = 12;
            lblAcrescimo.Text = "Acréscimo:";
            // 
            // lblValorDesconto
            // 
            lblValorDesconto.Anchor = AnchorStyles.Right;
            lblValorDesconto.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorDesconto.ForeColor = Color.White;
            lblValorDesconto.Location = new Point(366, 50);
            lblValorDesconto.Name = "lblValorDesconto";
            lblValorDesconto.Size = new Size(246, 30);
            lblValorDesconto.TabIndex = 11;
            lblValorDesconto.Text = "R$ 0,00";
            lblValorDesconto.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblDesconto
            // 
            lblDesconto.Anchor = AnchorStyles.Left;
            lblDesconto.AutoSize = true;
            lblDesconto.BackColor = Color.Transparent;
            lblDesconto.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblDesconto.ForeColor = Color.FromArgb(154, 170, 200);
            lblDesconto.Location = new Point(56, 50);
            lblDesconto.Name = "lblDesconto";
            lblDesconto.Size = new Size(111, 30);
            lblDesconto.TabIndex = 10;
            lblDesconto.Text = "Desconto:";
            // 
            // lblValorSubtotal
            // 
            lblValorSubtotal.Anchor = AnchorStyles.Right;
            lblValorSubtotal.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorSubtotal.ForeColor = Color.White;
            lblValorSubtotal.Location = new Point(366, 12);
            lblValorSubtotal.Name = "lblValorSubtotal";
            lblValorSubtotal.Size = new Size(246, 30);
            lblValorSubtotal.TabIndex = 9;
            lblValorSubtotal.Text = "R$ 0,00";
            lblValorSubtotal.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblSubtotal
            // 
            lblSubtotal.Anchor = AnchorStyles.Left;
            lblSubtotal.AutoSize = true;
            lblSubtotal.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblSubtotal.ForeColor = Color.FromArgb(154, 170, 200);
            lblSubtotal.Location = new Point(56, 12);
            lblSubtotal.Name = "lblSubtotal";
            lblSubtotal.Size = new Size(103, 30);
            lblSubtotal.TabIndex = 8;
            lblSubtotal.Text = "Subtotal:";
            // 
            // tableRight
            // 
            tableRight.BackColor = Color.FromArgb(35, 50, 82);
            tableRight.ColumnCount = 1;
            tableRight.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableRight.Controls.Add(panelCodigo, 0, 0);
            tableRight.Dock = DockStyle.Fill;
            tableRight.Location = new Point(644, 0);
            tableRight.Margin = new Padding(0);
            tableRight.Name = "tableRight";
            tableRight.RowCount = 1;
            tableRight.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableRight.RowStyles.Add(new RowStyle(SizeType.Absolute, 688F));
            tableRight.RowStyles.Add(new RowStyle(SizeType.Absolute, 688F));
            tableRight.RowStyles.Add(new RowStyle(SizeType.Absolute, 688F));
            tableRight.Size = new Size(380, 688);
            tableRight.TabIndex = 1;
            // 
            // panelCodigo
            // 
            panelCodigo.BackColor = Color.Transparent;
            panelCodigo.Controls.Add(lblTituloCodigo);
            panelCodigo.Controls.Add(lblTituloQtd);
            panelCodigo.Controls.Add(panelRodapeLinha);
            panelCodigo.Controls.Add(lblData);
            panelCodigo.Controls.Add(lblClientes);
            panelCodigo.Controls.Add(btnOpcoes);
            panelCodigo.Controls.Add(lblCaixa);
            panelCodigo.Controls.Add(lblUsuario);
            panelCodigo.Controls.Add(button1);
            panelCodigo.Controls.Add(btnVirugla);
            panelCodigo.Controls.Add(btnQtd);
            panelCodigo.Controls.Add(btnDel);
            panelCodigo.Controls.Add(btnEnter);
            panelCodigo.Controls.Add(btn0);
            panelCodigo.Controls.Add(btn3);
            panelCodigo.Controls.Add(btn2);
            panelCodigo.Controls.Add(btn1);
            panelCodigo.Controls.Add(btn6);
            panelCodigo.Controls.Add(btn5);
            panelCodigo.Controls.Add(btn4);
            panelCodigo.Controls.Add(btn9);
            panelCodigo.Controls.Add(btn8);
            panelCodigo.Controls.Add(btn7);
            panelCodigo.Controls.Add(txtQtd);
            panelCodigo.Controls.Add(txtCodigo);
            panelCodigo.Controls.Add(logoCentral);
            panelCodigo.Dock = DockStyle.Fill;
            panelCodigo.Location = new Point(3, 3);
            panelCodigo.Name = "panelCodigo";
            panelCodigo.Size = new Size(374, 682);
            panelCodigo.TabIndex = 0;
            // 
            // lblTituloCodigo
            //
            lblTituloCodigo.AutoSize = true;
            lblTituloCodigo.BackColor = Color.Transparent;
            lblTituloCodigo.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTituloCodigo.ForeColor = Color.FromArgb(143, 163, 198);
            lblTituloCodigo.Location = new Point(23, 17);
            lblTituloCodigo.Name = "lblTituloCodigo";
            lblTituloCodigo.Size = new Size(105, 15);
            lblTituloCodigo.TabIndex = 33;
            lblTituloCodigo.Text = "CÓDIGO / LEITOR";
            // 
            // lblTituloQtd
            //
            lblTituloQtd.BackColor = Color.Transparent;
            lblTituloQtd.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTituloQtd.ForeColor = Color.FromArgb(143, 163, 198);
            lblTituloQtd.Location = new Point(255, 17);
            lblTituloQtd.Name = "lblTituloQtd";
            lblTituloQtd.Size = new Size(104, 15);
            lblTituloQtd.TabIndex = 34;
            lblTituloQtd.Text = "QUANTIDADE";
            lblTituloQtd.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panelRodapeLinha
            // 
            panelRodapeLinha.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panelRodapeLinha.BackColor = Color.FromArgb(58, 78, 122);
            panelRodapeLinha.Location = new Point(21, 608);
            panelRodapeLinha.Name = "panelRodapeLinha";
            panelRodapeLinha.Size = new Size(338, 1);
            panelRodapeLinha.TabIndex = 35;
            // 
            // lblData
            // 
            lblData.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            lblData.BackColor = Color.FromArgb(35, 50, 82);
            lblData.Font = new Font("Segoe UI", 10.5F);
            lblData.ForeColor = Color.FromArgb(154, 170, 200);
            lblData.ImageAlign = ContentAlignment.MiddleLeft;
            lblData.Location = new Point(199, 620);
            lblData.Name = "lblData";
            lblData.Size = new Size(166, 28);
            lblData.TabIndex = 32;
            lblData.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblClientes
            // 
            lblClientes.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblClientes.BackColor = Color.FromArgb(35, 50, 82);
            lblClientes.Font = new Font("Segoe UI", 10.5F);
            lblClientes.ForeColor = Color.FromArgb(154, 170, 200);
            lblClientes.Location = new Point(21, 620);
            lblClientes.Name = "lblClientes";
            lblClientes.Size = new Size(190, 28);
            lblClientes.TabIndex = 31;
            lblClientes.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnOpcoes
            // 
            btnOpcoes.BackColor = Color.FromArgb(35, 50, 82);
            btnOpcoes.Cursor = Cursors.Hand;
            btnOpcoes.FlatAppearance.BorderColor = Color.FromArgb(90, 118, 168);
            btnOpcoes.FlatAppearance.BorderSize = 2;
            btnOpcoes.FlatAppearance.MouseDownBackColor = Color.FromArgb(59, 85, 144);
            btnOpcoes.FlatAppearance.MouseOverBackColor = Color.FromArgb(46, 66, 112);
            btnOpcoes.FlatStyle = FlatStyle.Flat;
            btnOpcoes.Font = new Font("Segoe UI", 18F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnOpcoes.ForeColor = Color.White;
            btnOpcoes.ImageAlign = ContentAlignment.MiddleRight;
            btnOpcoes.Location = new Point(21, 522);
            btnOpcoes.Name = "btnOpcoes";
            btnOpcoes.Size = new Size(338, 76);
            btnOpcoes.TabIndex = 30;
            btnOpcoes.Text = "Opções";
            btnOpcoes.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnOpcoes.UseVisualStyleBackColor = false;
            btnOpcoes.Click += btnOpcoes_Click;
            // 
            // lblCaixa
            // 
            lblCaixa.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            lblCaixa.BackColor = Color.FromArgb(35, 50, 82);
            lblCaixa.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblCaixa.ForeColor = Color.White;
            lblCaixa.Location = new Point(221, 648);
            lblCaixa.Name = "lblCaixa";
            lblCaixa.Size = new Size(144, 32);
            lblCaixa.TabIndex = 28;
            lblCaixa.Text = "Caixa: 001";
            lblCaixa.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblUsuario
            // 
            lblUsuario.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblUsuario.BackColor = Color.FromArgb(35, 50, 82);
            lblUsuario.Font = new Font("Segoe UI", 10.5F);
            lblUsuario.ForeColor = Color.FromArgb(154, 170, 200);
            lblUsuario.Location = new Point(21, 650);
            lblUsuario.Name = "lblUsuario";
            lblUsuario.Size = new Size(188, 30);
            lblUsuario.TabIndex = 6;
            lblUsuario.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button1
            // 
            button1.BackColor = Color.FromArgb(33, 140, 88);
            button1.Cursor = Cursors.Hand;
            button1.FlatAppearance.BorderColor = Color.FromArgb(52, 168, 110);
            button1.FlatAppearance.MouseDownBackColor = Color.FromArgb(24, 112, 70);
            button1.FlatAppearance.MouseOverBackColor = Color.FromArgb(42, 160, 102);
            button1.FlatStyle = FlatStyle.Flat;
            button1.Font = new Font("Segoe UI", 18F, FontStyle.Bold, GraphicsUnit.Point, 0);
            button1.ForeColor = Color.White;
            button1.Image = SylaTro.Properties.Resources.shopping_cart;
            button1.ImageAlign = ContentAlignment.MiddleRight;
            button1.Location = new Point(21, 418);
            button1.Name = "button1";
            button1.Size = new Size(338, 92);
            button1.TabIndex = 27;
            button1.Text = "F9 - Pagamento";
            button1.TextImageRelation = TextImageRelation.ImageBeforeText;
            button1.UseVisualStyleBackColor = false;
            button1.Click += btnPagamento_Click;
            // 
            // btnVirugla
            // 
            btnVirugla.BackColor = Color.FromArgb(46, 66, 112);
            btnVirugla.Cursor = Cursors.Hand;
            btnVirugla.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btnVirugla.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btnVirugla.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btnVirugla.FlatStyle = FlatStyle.Flat;
            btnVirugla.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnVirugla.ForeColor = Color.White;
            btnVirugla.Location = new Point(193, 328);
            btnVirugla.Name = "btnVirugla";
            btnVirugla.Size = new Size(80, 70);
            btnVirugla.TabIndex = 26;
            btnVirugla.TabStop = false;
            btnVirugla.Text = ",";
            btnVirugla.UseVisualStyleBackColor = false;
            btnVirugla.Click += btnTeclado_Click;
            // 
            // btnQtd
            // 
            btnQtd.BackColor = Color.FromArgb(46, 66, 112);
            btnQtd.Cursor = Cursors.Hand;
            btnQtd.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btnQtd.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btnQtd.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btnQtd.FlatStyle = FlatStyle.Flat;
            btnQtd.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnQtd.ForeColor = Color.White;
            btnQtd.Location = new Point(279, 100);
            btnQtd.Name = "btnQtd";
            btnQtd.Size = new Size(80, 146);
            btnQtd.TabIndex = 25;
            btnQtd.TabStop = false;
            btnQtd.Text = "X";
            btnQtd.UseVisualStyleBackColor = false;
            btnQtd.Click += btnTeclado_Click;
            // 
            // btnDel
            // 
            btnDel.BackColor = Color.FromArgb(46, 66, 112);
            btnDel.Cursor = Cursors.Hand;
            btnDel.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btnDel.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btnDel.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btnDel.FlatStyle = FlatStyle.Flat;
            btnDel.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnDel.ForeColor = Color.White;
            btnDel.Location = new Point(21, 328);
            btnDel.Name = "btnDel";
            btnDel.Size = new Size(80, 70);
            btnDel.TabIndex = 24;
            btnDel.TabStop = false;
            btnDel.Text = "DEL";
            btnDel.UseVisualStyleBackColor = false;
            btnDel.Click += btnDel_Click;
            // 
            // btnEnter
            // 
            btnEnter.BackColor = Color.FromArgb(62, 92, 153);
            btnEnter.Cursor = Cursors.Hand;
            btnEnter.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btnEnter.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btnEnter.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btnEnter.FlatStyle = FlatStyle.Flat;
            btnEnter.Font = new Font("Segoe UI", 12.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnEnter.ForeColor = Color.White;
            btnEnter.Location = new Point(279, 252);
            btnEnter.Name = "btnEnter";
            btnEnter.Size = new Size(80, 146);
            btnEnter.TabIndex = 23;
            btnEnter.TabStop = false;
            btnEnter.Text = "ENTER";
            btnEnter.UseVisualStyleBackColor = false;
            btnEnter.Click += btnEnter_Click;
            // 
            // btn0
            // 
            btn0.BackColor = Color.FromArgb(46, 66, 112);
            btn0.Cursor = Cursors.Hand;
            btn0.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn0.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn0.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn0.FlatStyle = FlatStyle.Flat;
            btn0.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn0.ForeColor = Color.White;
            btn0.Location = new Point(107, 328);
            btn0.Name = "btn0";
            btn0.Size = new Size(80, 70);
            btn0.TabIndex = 22;
            btn0.TabStop = false;
            btn0.Text = "0";
            btn0.UseVisualStyleBackColor = false;
            btn0.Click += btnTeclado_Click;
            // 
            // btn3
            // 
            btn3.BackColor = Color.FromArgb(46, 66, 112);
            btn3.Cursor = Cursors.Hand;
            btn3.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn3.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn3.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn3.FlatStyle = FlatStyle.Flat;
            btn3.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn3.ForeColor = Color.White;
            btn3.Location = new Point(193, 252);
            btn3.Name = "btn3";
            btn3.Size = new Size(80, 70);
            btn3.TabIndex = 21;
            btn3.TabStop = false;
            btn3.Text = "3";
            btn3.UseVisualStyleBackColor = false;
            btn3.Click += btnTeclado_Click;
            // 
            // btn2
            // 
            btn2.BackColor = Color.FromArgb(46, 66, 112);
            btn2.Cursor = Cursors.Hand;
            btn2.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn2.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn2.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn2.FlatStyle = FlatStyle.Flat;
            btn2.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn2.ForeColor = Color.White;
            btn2.Location = new Point(107, 252);
            btn2.Name = "btn2";
            btn2.Size = new Size(80, 70);
            btn2.TabIndex = 20;
            btn2.TabStop = false;
            btn2.Text = "2";
            btn2.UseVisualStyleBackColor = false;
            btn2.Click += btnTeclado_Click;
            // 
            // btn1
            // 
            btn1.BackColor = Color.FromArgb(46, 66, 112);
            btn1.Cursor = Cursors.Hand;
            btn1.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn1.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn1.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn1.FlatStyle = FlatStyle.Flat;
            btn1.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn1.ForeColor = Color.White;
            btn1.Location = new Point(21, 252);
            btn1.Name = "btn1";
            btn1.Size = new Size(80, 70);
            btn1.TabIndex = 19;
            btn1.TabStop = false;
            btn1.Text = "1";
            btn1.UseVisualStyleBackColor = false;
            btn1.Click += btnTeclado_Click;
            // 
            // btn6
            // 
            btn6.BackColor = Color.FromArgb(46, 66, 112);
            btn6.Cursor = Cursors.Hand;
            btn6.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn6.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn6.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn6.FlatStyle = FlatStyle.Flat;
            btn6.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn6.ForeColor = Color.White;
            btn6.Location = new Point(193, 176);
            btn6.Name = "btn6";
            btn6.Size = new Size(80, 70);
            btn6.TabIndex = 18;
            btn6.TabStop = false;
            btn6.Text = "6";
            btn6.UseVisualStyleBackColor = false;
            btn6.Click += btnTeclado_Click;
            // 
            // btn5
            // 
            btn5.BackColor = Color.FromArgb(46, 66, 112);
            btn5.Cursor = Cursors.Hand;
            btn5.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn5.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn5.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn5.FlatStyle = FlatStyle.Flat;
            btn5.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn5.ForeColor = Color.White;
            btn5.Location = new Point(107, 176);
            btn5.Name = "btn5";
            btn5.Size = new Size(80, 70);
            btn5.TabIndex = 17;
            btn5.TabStop = false;
            btn5.Text = "5";
            btn5.UseVisualStyleBackColor = false;
            btn5.Click += btnTeclado_Click;
            // 
            // btn4
            // 
            btn4.BackColor = Color.FromArgb(46, 66, 112);
            btn4.Cursor = Cursors.Hand;
            btn4.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn4.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn4.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn4.FlatStyle = FlatStyle.Flat;
            btn4.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn4.ForeColor = Color.White;
            btn4.Location = new Point(21, 176);
            btn4.Name = "btn4";
            btn4.Size = new Size(80, 70);
            btn4.TabIndex = 16;
            btn4.TabStop = false;
            btn4.Text = "4";
            btn4.UseVisualStyleBackColor = false;
            btn4.Click += btnTeclado_Click;
            // 
            // btn9
            // 
            btn9.BackColor = Color.FromArgb(46, 66, 112);
            btn9.Cursor = Cursors.Hand;
            btn9.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn9.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn9.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn9.FlatStyle = FlatStyle.Flat;
            btn9.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn9.ForeColor = Color.White;
            btn9.Location = new Point(193, 100);
            btn9.Name = "btn9";
            btn9.Size = new Size(80, 70);
            btn9.TabIndex = 15;
            btn9.TabStop = false;
            btn9.Text = "9";
            btn9.UseVisualStyleBackColor = false;
            btn9.Click += btnTeclado_Click;
            // 
            // btn8
            // 
            btn8.BackColor = Color.FromArgb(46, 66, 112);
            btn8.Cursor = Cursors.Hand;
            btn8.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn8.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn8.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn8.FlatStyle = FlatStyle.Flat;
            btn8.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn8.ForeColor = Color.White;
            btn8.Location = new Point(107, 100);
            btn8.Name = "btn8";
            btn8.Size = new Size(80, 70);
            btn8.TabIndex = 14;
            btn8.TabStop = false;
            btn8.Text = "8";
            btn8.UseVisualStyleBackColor = false;
            btn8.Click += btnTeclado_Click;
            // 
            // btn7
            // 
            btn7.BackColor = Color.FromArgb(46, 66, 112);
            btn7.Cursor = Cursors.Hand;
            btn7.FlatAppearance.BorderColor = Color.FromArgb(67, 89, 140);
            btn7.FlatAppearance.MouseDownBackColor = Color.FromArgb(74, 103, 168);
            btn7.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 85, 144);
            btn7.FlatStyle = FlatStyle.Flat;
            btn7.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn7.ForeColor = Color.White;
            btn7.Location = new Point(21, 100);
            btn7.Name = "btn7";
            btn7.Size = new Size(80, 70);
            btn7.TabIndex = 13;
            btn7.TabStop = false;
            btn7.Text = "7";
            btn7.UseVisualStyleBackColor = false;
            btn7.Click += btnTeclado_Click;
            // 
            // txtQtd
            // 
            txtQtd.BackColor = Color.FromArgb(240, 244, 250);
            txtQtd.BorderStyle = BorderStyle.FixedSingle;
            txtQtd.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            txtQtd.ForeColor = Color.FromArgb(28, 38, 56);
            txtQtd.Location = new Point(255, 38);
            txtQtd.Name = "txtQtd";
            txtQtd.ReadOnly = true;
            txtQtd.Size = new Size(104, 43);
            txtQtd.TabIndex = 1;
            txtQtd.TabStop = false;
            txtQtd.Text = "1";
            txtQtd.TextAlign = HorizontalAlignment.Center;
            // 
            // txtCodigo
            // 
            txtCodigo.BackColor = Color.White;
            txtCodigo.BorderStyle = BorderStyle.FixedSingle;
            txtCodigo.Font = new Font("Segoe UI", 20.25F);
            txtCodigo.ForeColor = Color.FromArgb(20, 28, 44);
            txtCodigo.Location = new Point(21, 38);
            txtCodigo.Name = "txtCodigo";
            txtCodigo.Size = new Size(228, 43);
            txtCodigo.TabIndex = 0;
            txtCodigo.TextChanged += txtCodigo_TextChanged;
            txtCodigo.KeyDown += txtCodigo_KeyDown;
            txtCodigo.KeyPress += txtCodigo_KeyPress;
            txtCodigo.Leave += txtCodigo_Leave;
            // 
            // logoCentral
            // 
            logoCentral.BackColor = Color.Transparent;
            logoCentral.Location = new Point(21, 100);
            logoCentral.Name = "logoCentral";
            logoCentral.Padding = new Padding(18);
            logoCentral.Size = new Size(338, 298);
            logoCentral.SizeMode = PictureBoxSizeMode.Zoom;
            logoCentral.TabIndex = 3;
            logoCentral.TabStop = false;
            logoCentral.Visible = false;
            // 
            // panelHeader
            // 
            panelHeader.BackColor = Color.FromArgb(43, 61, 102);
            panelHeader.Controls.Add(logo_prirorio);
            panelHeader.Controls.Add(logo);
            panelHeader.Controls.Add(lblMsg);
            panelHeader.Controls.Add(panelHeaderLinha);
            panelHeader.Dock = DockStyle.Fill;
            panelHeader.Location = new Point(0, 0);
            panelHeader.Margin = new Padding(0);
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new Size(1024, 80);
            panelHeader.TabIndex = 1;
            // 
            // logo_prirorio
            // 
            logo_prirorio.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            logo_prirorio.BackColor = Color.Transparent;
            logo_prirorio.Image = SylaTro.Properties.Resources.logo_prirorio_arrumado;
            logo_prirorio.Location = new Point(877, 3);
            logo_prirorio.Name = "logo_prirorio";
            logo_prirorio.Size = new Size(129, 74);
            logo_prirorio.SizeMode = PictureBoxSizeMode.Zoom;
            logo_prirorio.TabIndex = 3;
            logo_prirorio.TabStop = false;
            // 
            // logo
            // 
            logo.BackColor = Color.Transparent;
            logo.Image = SylaTro.Properties.Resources.cynenia_logo2;
            logo.Location = new Point(16, 9);
            logo.Name = "logo";
            logo.Size = new Size(108, 62);
            logo.SizeMode = PictureBoxSizeMode.Zoom;
            logo.TabIndex = 1;
            logo.TabStop = false;
            // 
            // lblMsg
            // 
            lblMsg.BackColor = Color.Transparent;
            lblMsg.Dock = DockStyle.Fill;
            lblMsg.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblMsg.ForeColor = SystemColors.Control;
            lblMsg.Location = new Point(0, 0);
            lblMsg.Margin = new Padding(0);
            lblMsg.Name = "lblMsg";
            lblMsg.Size = new Size(1024, 77);
            lblMsg.TabIndex = 2;
            lblMsg.Text = "CAIXA LIVRE";
            lblMsg.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panelHeaderLinha
            // 
            panelHeaderLinha.BackColor = Color.FromArgb(90, 118, 168);
            panelHeaderLinha.Dock = DockStyle.Bottom;
            panelHeaderLinha.Location = new Point(0, 77);
            panelHeaderLinha.Name = "panelHeaderLinha";
            panelHeaderLinha.Size = new Size(1024, 3);
            panelHeaderLinha.TabIndex = 4;
            // 
            // FormCaixa
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Gainsboro;
            ClientSize = new Size(1024, 768);
            Controls.Add(table);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Margin = new Padding(4, 4, 4, 4);
            Name = "FormCaixa";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "PDV - CYNENIA";
            WindowState = FormWindowState.Maximized;
            FormClosing += FormCaixa_FormClosing;
            Shown += FormCaixa_Shown;
            KeyDown += FormCaixa_KeyDown;
            table.ResumeLayout(false);
            tableBody.ResumeLayout(false);
            tableLeft.ResumeLayout(false);
            panelGrid.ResumeLayout(false);
            panelGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dtProdutos).EndInit();
            ((System.ComponentModel.ISupportInitialize)picCarrinho).EndInit();
            panelTotal.ResumeLayout(false);
            panelTotalPagar.ResumeLayout(false);
            panelTotalPagar.PerformLayout();
            panelSubtotal.ResumeLayout(false);
            panelSubtotal.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picDesconto).EndInit();
            ((System.ComponentModel.ISupportInitialize)picCalculator).EndInit();
            tableRight.ResumeLayout(false);
            panelCodigo.ResumeLayout(false);
            panelCodigo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)logoCentral).EndInit();
            panelHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)logo_prirorio).EndInit();
            ((System.ComponentModel.ISupportInitialize)logo).EndInit();
            ResumeLayout(false);

        }

        private TableLayoutPanel table;
        private Panel panelHeader;
        private PictureBox logo;
        private Label lblMsg;
        private Line panelHeaderLinha;
        private TableLayoutPanel tableBody;
        private TableLayoutPanel tableLeft;
        private Panel panelGrid;
        private PictureBox logoCentral;
        private PictureBox picCarrinho;
        private Label lblCarrinho;
        private TableLayoutPanel tableRight;
        private Panel panelCodigo;
        private Label lblTituloCodigo;
        private Label lblTituloQtd;
        private Line panelRodapeLinha;
        private TextBox txtQtd;
        private TextBox txtCodigo;
        private Panel panelTotal;
        private Label lblUsuario;
        private Button btnQtd;
        private Button btnDel;
        private Button btnEnter;
        private Button btn0;
        private Button btn3;
        private Button btn2;
        private Button btn1;
        private Button btn6;
        private Button btn5;
        private Button btn4;
        private Button btn9;
        private Button btn8;
        private Button btn7;
        private Button btnVirugla;
        private Button button1;
        private DataGridView dtProdutos;
        private DataGridViewTextBoxColumn nitem;
        private DataGridViewTextBoxColumn codigo;
        private DataGridViewTextBoxColumn descricao;
        private DataGridViewTextBoxColumn qtd;
        private DataGridViewTextBoxColumn desc;
        private DataGridViewTextBoxColumn preco;
        private DataGridViewTextBoxColumn total;
        private Label lblCaixa;
        private Components.RoundedPanel panelSubtotal;
        private PictureBox picDesconto;
        private PictureBox picCalculator;
        private Label lblValorAcrescimo;
        private Label lblAcrescimo;
        private Label lblValorDesconto;
        private Label lblDesconto;
        private Label lblValorSubtotal;
        private Label lblSubtotal;
        private Components.RoundedPanel panelTotalPagar;
        private Label lblValorTotal;
        private Label lblTotal;
        private Button btnOpcoes;
        private Label lblClientes;
        private Label lblData;
        private PictureBox logo_prirorio;
    }
}
