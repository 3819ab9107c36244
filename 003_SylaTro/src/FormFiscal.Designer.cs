namespace SylaTro
{
    partial class FormFiscal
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
            this.pnlCabecalho = new System.Windows.Forms.Panel();
            this.lblCabecalho = new System.Windows.Forms.Label();
            this.pnlCabecalhoRegua = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.gpOpcoes = new System.Windows.Forms.GroupBox();
            this.rbNaoFsical = new System.Windows.Forms.RadioButton();
            this.rbPendentes = new System.Windows.Forms.RadioButton();
            this.rbAutorizados = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtFinal = new System.Windows.Forms.MaskedTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtInicial = new System.Windows.Forms.MaskedTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dtCupons = new System.Windows.Forms.DataGridView();
            this.numero = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.emissao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cliente = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.situacao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.total = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.selecionar = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.btnSair = new System.Windows.Forms.Button();
            this.btnImprimir = new System.Windows.Forms.Button();
            this.btnReenviar = new System.Windows.Forms.Button();
            this.btnErro = new System.Windows.Forms.Button();
            this.btnCancelamento = new System.Windows.Forms.Button();
            this.btnDetalhes = new System.Windows.Forms.Button();
            this.btnReenviarXml = new System.Windows.Forms.Button();
            this.pnlCabecalho.SuspendLayout();
            this.gpOpcoes.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtCupons)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlCabecalho
            // 
            this.pnlCabecalho.BackColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.pnlCabecalho.Controls.Add(this.lblCabecalho);
            this.pnlCabecalho.Controls.Add(this.pnlCabecalhoRegua);
            this.pnlCabecalho.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCabecalho.Location = new System.Drawing.Point(0, 0);
            this.pnlCabecalho.Name = "pnlCabecalho";
            this.pnlCabecalho.Size = new System.Drawing.Size(717, 52);
            this.pnlCabecalho.TabIndex = 100;
            // 
            // lblCabecalho
            // 
            this.lblCabecalho.AutoSize = true;
            this.lblCabecalho.BackColor = System.Drawing.Color.Transparent;
            this.lblCabecalho.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCabecalho.ForeColor = System.Drawing.Color.White;
            this.lblCabecalho.Location = new System.Drawing.Point(18, 12);
            this.lblCabecalho.Name = "lblCabecalho";
            this.lblCabecalho.Size = new System.Drawing.Size(142, 25);
            this.lblCabecalho.TabIndex = 0;
            this.lblCabecalho.Text = "Controle Fiscal";
            // 
            // pnlCabecalhoRegua
            // 
            this.pnlCabecalhoRegua.BackColor = System.Drawing.Color.FromArgb(90, 118, 168);
            this.pnlCabecalhoRegua.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlCabecalhoRegua.Location = new System.Drawing.Point(0, 49);
            this.pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            this.pnlCabecalhoRegua.Size = new System.Drawing.Size(717, 3);
            this.pnlCabecalhoRegua.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(12, 64);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(292, 52);
            this.button1.TabIndex = 0;
            this.button1.Text = "Atualizar";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // gpOpcoes
            // 
            this.gpOpcoes.Controls.Add(this.rbNaoFsical);
            this.gpOpcoes.Controls.Add(this.rbPendentes);
            this.gpOpcoes.Controls.Add(this.rbAutorizados);
            this.gpOpcoes.Location = new System.Drawing.Point(310, 54);
            this.gpOpcoes.Name = "gpOpcoes";
            this.gpOpcoes.Size = new System.Drawing.Size(125, 98);
            this.gpOpcoes.TabIndex = 1;
            this.gpOpcoes.TabStop = false;
            // 
            // rbNaoFsical
            // 
            this.rbNaoFsical.AutoSize = true;
            this.rbNaoFsical.Location = new System.Drawing.Point(6, 68);
            this.rbNaoFsical.Name = "rbNaoFsical";
            this.rbNaoFsical.Size = new System.Drawing.Size(73, 21);
            this.rbNaoFsical.TabIndex = 2;
            this.rbNaoFsical.TabStop = true;
            this.rbNaoFsical.Text = "Não Sat";
            this.rbNaoFsical.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbNaoFsical.UseVisualStyleBackColor = true;
            // 
            // rbPendentes
            // 
            this.rbPendentes.AutoSize = true;
            this.rbPendentes.Location = new System.Drawing.Point(6, 41);
            this.rbPendentes.Name = "rbPendentes";
            this.rbPendentes.Size = new System.Drawing.Size(86, 21);
            this.rbPendentes.TabIndex = 1;
            this.rbPendentes.TabStop = true;
            this.rbPendentes.Text = "Pendentes";
            this.rbPendentes.UseVisualStyleBackColor = true;
            // 
            // rbAutorizados
            // 
            this.rbAutorizados.AutoSize = true;
            this.rbAutorizados.Location = new System.Drawing.Point(6, 14);
            this.rbAutorizados.Name = "rbAutorizados";
            this.rbAutorizados.Size = new System.Drawing.Size(96, 21);
            this.rbAutorizados.TabIndex = 0;
            this.rbAutorizados.TabStop = true;
            this.rbAutorizados.Text = "Autorizados";
            this.rbAutorizados.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtFinal);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtInicial);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(441, 54);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(264, 84);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // txtFinal
            // 
            this.txtFinal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFinal.Location = new System.Drawing.Point(173, 36);
            this.txtFinal.Mask = "00/00/0000";
            this.txtFinal.Name = "txtFinal";
            this.txtFinal.Size = new System.Drawing.Size(78, 25);
            this.txtFinal.TabIndex = 3;
            this.txtFinal.ValidatingType = typeof(System.DateTime);
            this.txtFinal.Enter += new System.EventHandler(this.txtInicial_Enter);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(152, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(15, 17);
            this.label2.TabIndex = 2;
            this.label2.Text = "à";
            // 
            // txtInicial
            // 
            this.txtInicial.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtInicial.Location = new System.Drawing.Point(68, 35);
            this.txtInicial.Mask = "00/00/0000";
            this.txtInicial.Name = "txtInicial";
            this.txtInicial.Size = new System.Drawing.Size(78, 25);
            this.txtInicial.TabIndex = 1;
            this.txtInicial.ValidatingType = typeof(System.DateTime);
            this.txtInicial.Enter += new System.EventHandler(this.txtInicial_Enter);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Emissão";
            // 
            // dtCupons
            // 
            this.dtCupons.AllowUserToAddRows = false;
            this.dtCupons.AllowUserToDeleteRows = false;
            this.dtCupons.AllowUserToResizeColumns = false;
            this.dtCupons.AllowUserToResizeRows = false;
            this.dtCupons.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dtCupons.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dtCupons.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtCupons.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.numero,
            this.emissao,
            this.cliente,
            this.situacao,
            this.total,
            this.selecionar});
            this.dtCupons.Location = new System.Drawing.Point(12, 158);
            this.dtCupons.Name = "dtCupons";
            this.dtCupons.RowHeadersVisible = false;
            this.dtCupons.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dtCupons.Size = new System.Drawing.Size(693, 225);
            this.dtCupons.TabIndex = 3;
            // 
            // numero
            // 
            this.numero.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.numero.HeaderText = "Numero";
            this.numero.Name = "numero";
            this.numero.ReadOnly = true;
            this.numero.Width = 81;
            // 
            // emissao
            // 
            this.emissao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.emissao.HeaderText = "Emissão";
            this.emissao.Name = "emissao";
            this.emissao.ReadOnly = true;
            this.emissao.Width = 81;
            // 
            // cliente
            // 
            this.cliente.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.cliente.HeaderText = "Cliente";
            this.cliente.Name = "cliente";
            this.cliente.ReadOnly = true;
            // 
            // situacao
            // 
            this.situacao.HeaderText = "Situação";
            this.situacao.Name = "situacao";
            this.situacao.ReadOnly = true;
            this.situacao.Width = 82;
            // 
            // total
            // 
            this.total.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.total.HeaderText = "Total";
            this.total.Name = "total";
            this.total.ReadOnly = true;
            this.total.Width = 61;
            // 
            // selecionar
            // 
            this.selecionar.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.selecionar.HeaderText = "";
            this.selecionar.MinimumWidth = 45;
            this.selecionar.Name = "selecionar";
            this.selecionar.Width = 45;
            // 
            // btnSair
            // 
            this.btnSair.Location = new System.Drawing.Point(596, 389);
            this.btnSair.Name = "btnSair";
            this.btnSair.Size = new System.Drawing.Size(109, 27);
            this.btnSair.TabIndex = 4;
            this.btnSair.Text = "ESC - Sair";
            this.btnSair.UseVisualStyleBackColor = true;
            this.btnSair.Click += new System.EventHandler(this.btnSair_Click);
            // 
            // btnImprimir
            // 
            this.btnImprimir.Location = new System.Drawing.Point(481, 389);
            this.btnImprimir.Name = "btnImprimir";
            this.btnImprimir.Size = new System.Drawing.Size(109, 27);
            this.btnImprimir.TabIndex = 5;
            this.btnImprimir.Text = "DANFE";
            this.btnImprimir.UseVisualStyleBackColor = true;
            this.btnImprimir.Click += new System.EventHandler(this.btnImprimir_Click);
            // 
            // btnReenviar
            // 
            this.btnReenviar.Location = new System.Drawing.Point(366, 389);
            this.btnReenviar.Name = "btnReenviar";
            this.btnReenviar.Size = new System.Drawing.Size(109, 27);
            this.btnReenviar.TabIndex = 6;
            this.btnReenviar.Text = "Reenviar";
            this.btnReenviar.UseVisualStyleBackColor = true;
            this.btnReenviar.Click += new System.EventHandler(this.btnReenviar_Click);
            // 
            // btnErro
            // 
            this.btnErro.Location = new System.Drawing.Point(251, 389);
            this.btnErro.Name = "btnErro";
            this.btnErro.Size = new System.Drawing.Size(109, 27);
            this.btnErro.TabIndex = 7;
            this.btnErro.Text = "Erro";
            this.btnErro.UseVisualStyleBackColor = true;
            this.btnErro.Click += new System.EventHandler(this.btnErro_Click);
            // 
            // btnCancelamento
            // 
            this.btnCancelamento.Location = new System.Drawing.Point(136, 389);
            this.btnCancelamento.Name = "btnCancelamento";
            this.btnCancelamento.Size = new System.Drawing.Size(109, 27);
            this.btnCancelamento.TabIndex = 8;
            this.btnCancelamento.Text = "Cancelamento";
            this.btnCancelamento.UseVisualStyleBackColor = true;
            this.btnCancelamento.Click += new System.EventHandler(this.btnCancelamento_Click);
            // 
            // btnDetalhes
            // 
            this.btnDetalhes.Location = new System.Drawing.Point(21, 389);
            this.btnDetalhes.Name = "btnDetalhes";
            this.btnDetalhes.Size = new System.Drawing.Size(109, 27);
            this.btnDetalhes.TabIndex = 9;
            this.btnDetalhes.Text = "Detalhes";
            this.btnDetalhes.UseVisualStyleBackColor = true;
            this.btnDetalhes.Click += new System.EventHandler(this.btnDetalhes_Click);
            // 
            // btnReenviarXml
            // 
            this.btnReenviarXml.Location = new System.Drawing.Point(12, 122);
            this.btnReenviarXml.Name = "btnReenviarXml";
            this.btnReenviarXml.Size = new System.Drawing.Size(292, 30);
            this.btnReenviarXml.TabIndex = 12;
            this.btnReenviarXml.Text = "Reenviar XML com falha";
            this.btnReenviarXml.UseVisualStyleBackColor = true;
            this.btnReenviarXml.Click += new System.EventHandler(this.btnReenviarXml_Click);
            // 
            // FormFiscal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(717, 428);
            this.Controls.Add(this.btnDetalhes);
            this.Controls.Add(this.btnReenviarXml);
            this.Controls.Add(this.btnCancelamento);
            this.Controls.Add(this.btnErro);
            this.Controls.Add(this.btnReenviar);
            this.Controls.Add(this.btnImprimir);
            this.Controls.Add(this.btnSair);
            this.Controls.Add(this.dtCupons);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gpOpcoes);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.pnlCabecalho);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFiscal";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Controle Fiscal";
            this.Load += new System.EventHandler(this.FormFiscal_Load);
            this.Shown += new System.EventHandler(this.FormFiscal_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormFiscal_KeyDown);
            this.pnlCabecalho.ResumeLayout(false);
            this.pnlCabecalho.PerformLayout();
            this.gpOpcoes.ResumeLayout(false);
            this.gpOpcoes.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtCupons)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlCabecalho;
        private System.Windows.Forms.Label lblCabecalho;
        private System.Windows.Forms.Panel pnlCabecalhoRegua;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.GroupBox gpOpcoes;
        private System.Windows.Forms.RadioButton rbAutorizados;
        private System.Windows.Forms.RadioButton rbPendentes;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MaskedTextBox txtInicial;
        private System.Windows.Forms.MaskedTextBox txtFinal;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView dtCupons;
        private System.Windows.Forms.DataGridViewTextBoxColumn numero;
        private System.Windows.Forms.DataGridViewTextBoxColumn emissao;
        private System.Windows.Forms.DataGridViewTextBoxColumn cliente;
        private System.Windows.Forms.DataGridViewTextBoxColumn situacao;
        private System.Windows.Forms.DataGridViewTextBoxColumn total;
        private System.Windows.Forms.DataGridViewCheckBoxColumn selecionar;
        private System.Windows.Forms.Button btnSair;
        private System.Windows.Forms.Button btnImprimir;
        private System.Windows.Forms.Button btnReenviar;
        private System.Windows.Forms.Button btnErro;
        private System.Windows.Forms.RadioButton rbNaoFsical;
        private System.Windows.Forms.Button btnCancelamento;
        private System.Windows.Forms.Button btnDetalhes;
        private System.Windows.Forms.Button btnReenviarXml;
    }
}
