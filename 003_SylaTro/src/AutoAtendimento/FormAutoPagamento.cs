/*
 * Modal payment screen that charges the whole total in one electronic charge through FormTef. The
 * credit, debit and PIX buttons each carry a FormaPagamentoAuto in Tag. The configured method id
 * for that option decides whether the button is enabled and which registered payment method is
 * looked up. Pagar checks that the method exists and that TEF is on, then builds the fiscal data
 * once and runs FormTef. On approval it records one TSLV010B, confirms the transaction, sets
 * aprovado and closes. A decline or an exception keeps the screen open with a message in lblMsg,
 * while Voltar and Escape close it with aprovado false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;

namespace SylaTro.AutoAtendimento
{
    /// <summary>
    /// Kiosk payment: the whole total in one credit, debit or PIX charge through FormTef, with the
    /// methods set in cfg.formaCredito/formaDebito/formaPix. The caller reads aprovado and
    /// pagamentos after it closes.
    /// </summary>
    public class FormAutoPagamento : Form
    {
        /// <summary>
        /// Set to true only in Pagar, after an approved charge has been confirmed.
        /// </summary>
        public bool aprovado = false;
        /// <summary>
        /// Pagar adds one entry per approved charge and closes the form right after, so the caller
        /// finds the single payment here.
        /// </summary>
        public List<TSLV010B> pagamentos = new List<TSLV010B>();

        /// <summary>
        /// Charged in full as one payment and never changed after construction.
        /// </summary>
        private decimal total;
        /// <summary>
        /// Created at the first attempt and reused by the next ones, as in FormPagamentos.
        /// </summary>
        private Fiscal.SiTefClient.FiscalData fiscal;

        private System.ComponentModel.IContainer components = null;
        private Panel panelHeader;
        private Label lblTitulo;
        private Label lblSubtitulo;
        private Panel panelAcento;
        private Panel panelTotal;
        private Label lblTotal;
        private Label lblValorTotal;
        private Label lblMsg;
        private TableLayoutPanel tableOpcoes;
        private Button btnCredito;
        private Button btnDebito;
        private Button btnPix;
        private Button btnVoltar;

        public FormAutoPagamento(decimal total)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this, ModoEstilo.Toque);
            this.total = total;
            // "C2" formats as currency with two decimals in the current culture, so 12.5 shows as
            // the currency symbol plus 12.50 with that culture's separators.
            lblValorTotal.Text = total.ToString("C2");

            ConfigurarBotao(btnCredito, FormaPagamentoAuto.CREDITO);
            ConfigurarBotao(btnDebito, FormaPagamentoAuto.DEBITO);
            ConfigurarBotao(btnPix, FormaPagamentoAuto.PIX);
            // Voltar gets no Tag and its own handler, so it never reaches Pagar.
            btnVoltar.Click += ButtonVoltar_Click;
        }

        private void ConfigurarBotao(Button botao, FormaPagamentoAuto opcao)
        {
            // A method id of 0 or less turns the button off.
            botao.Enabled = FormaConfigurada(opcao) > 0;
            // ButtonOpcao_Click casts this Tag back to choose the option. Disabled buttons raise
            // no Click.
            botao.Tag = opcao;
            botao.Click += ButtonOpcao_Click;
        }

        /// <summary>
        /// Only CREDITO and DEBITO have their own cases; any other value falls to default and reads
        /// formaPix.
        /// </summary>
        private static long FormaConfigurada(FormaPagamentoAuto opcao)
        {
            switch (opcao)
            {
                case FormaPagamentoAuto.CREDITO:
                    return Program.cfg.formaCredito;
                case FormaPagamentoAuto.DEBITO:
                    return Program.cfg.formaDebito;
                default:
                    return Program.cfg.formaPix;
            }
        }

        private void ButtonOpcao_Click(object sender, EventArgs e)
        {
            Pagar((FormaPagamentoAuto)((Button)sender).Tag);
        }

        private void ButtonVoltar_Click(object sender, EventArgs e)
        {
            aprovado = false;
            Close();
        }

        private void Pagar(FormaPagamentoAuto opcao)
        {
            try
            {
                // The configured id is looked up on every attempt. Null means no registered method
                // has that id.
                TSLC005 forma = PagamentosDAL.BuscarPagamento(FormaConfigurada(opcao));
                if (forma == null)
                {
                    lblMsg.Text = "Forma de pagamento não cadastrada. Chame um atendente.";
                    return;
                }
                // Without the terminal nothing would charge the customer, so the kiosk refuses
                // where FormPagamentos records the payment directly.
                if (Program.cfg.tef != 1)
                {
                    lblMsg.Text = "Pagamento com cartão indisponível (TEF desligado). Chame um atendente.";
                    return;
                }

                if (fiscal == null)
                {
                    // One instant feeds all three strings (yyyyMMddHHmmss, yyyyMMdd, HHmmss), so
                    // they always agree.
                    DateTime agora = DateTime.Now;
                    // The extra-parameter string is sent only when qrcodeTela is 1; otherwise it
                    // is empty.
                    string adicionais = Program.cfg.qrcodeTela == 1 ? "{DevolveStringQRCode=1}" : "";
                    fiscal = new Fiscal.SiTefClient.FiscalData(agora.ToString("yyyyMMddHHmmss"), agora.ToString("yyyyMMdd"), agora.ToString("HHmmss"), Program.cfg.terminalSitef, adicionais);
                }

                // Clears the message from a previous failed attempt before the terminal screen
                // opens.
                lblMsg.Text = "";
                using (FormTef tef = new FormTef(forma, total, fiscal, 0))
                {
                    tef.ShowDialog(this);
                    // A declined or cancelled charge keeps this screen, so another method can be
                    // chosen.
                    if (!tef.aprovado)
                    {
                        lblMsg.Text = "Pagamento não aprovado. Escolha a forma de pagamento.";
                        return;
                    }
                    ComprovanteTEF c = tef.comprovante;
                    // valor is the full total and troco is 0, because this one charge settles the
                    // sale. cupomtef comes from the shared fiscal data, not from the receipt.
                    pagamentos.Add(new TSLV010B()
                    {
                        codigo = (int)forma.id,
                        valor = total,
                        descricao = forma.descricao,
                        troco = 0,
                        nsu = c.nsu,
                        cupomtef = fiscal.CupomFiscal,
                        comprovantecliente = c.cliente,
                        comprovantecaixa = c.caixa,
                        codautorizacao = c.autorizacao,
                        nsusitef = c.nsusitef,
                        cnpjcredenciadoranfce = c.cnpjCredenciadoraNfce,
                        cnpjrecebedor = Program.empresa.empcnpj,
                        autorizacaonfce = c.autorizacaoNfce,
                        bandeiranfce = c.bandeiraNfce,
                        bandeiracarteiradigital = c.bandeiraCarteiraDigital,
                        endtoendid = c.endToEndId,
                        fsat = forma.fsat,
                        ndia = forma.ndia1
                    });
                }

                // The single charge covers the total, so it is confirmed at once.
                Program.tef.Finish(true, fiscal, "");
                aprovado = true;
                Close();
            }
            catch (Exception ex)
            {
                // Any exception keeps the form open with its message, and aprovado keeps its
                // earlier value.
                lblMsg.Text = "Erro: " + ex.Message;
            }
        }

        private void FormAutoPagamento_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees Escape before any control does. Escape then acts
            // like Voltar.
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                aprovado = false;
                Close();
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                // Alt+F4 is consumed here and closes nothing; within this handler only Escape
                // closes the form.
                e.Handled = true;
                e.SuppressKeyPress = true;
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
            this.panelHeader = new Panel();
            this.lblSubtitulo = new Label();
            this.lblTitulo = new Label();
            this.panelAcento = new Panel();
            this.panelTotal = new Panel();
            this.lblTotal = new Label();
            this.lblValorTotal = new Label();
            this.lblMsg = new Label();
            this.tableOpcoes = new TableLayoutPanel();
            this.btnCredito = new Button();
            this.btnDebito = new Button();
            this.btnPix = new Button();
            this.btnVoltar = new Button();
            this.panelHeader.SuspendLayout();
            this.panelTotal.SuspendLayout();
            this.tableOpcoes.SuspendLayout();
            this.SuspendLayout();

            this.panelHeader.BackColor = Color.FromArgb(35, 50, 82);
            this.panelHeader.Controls.Add(this.lblSubtitulo);
            this.panelHeader.Controls.Add(this.lblTitulo);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(780, 78);
            this.panelHeader.TabIndex = 0;

            this.lblSubtitulo.AutoSize = true;
            this.lblSubtitulo.Font = new Font("Segoe UI", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSubtitulo.ForeColor = Color.FromArgb(154, 169, 196);
            this.lblSubtitulo.Location = new Point(26, 47);
            this.lblSubtitulo.Name = "lblSubtitulo";
            this.lblSubtitulo.Size = new Size(240, 19);
            this.lblSubtitulo.TabIndex = 1;
            this.lblSubtitulo.Text = "Toque na forma de pagamento";

            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitulo.ForeColor = Color.White;
            this.lblTitulo.Location = new Point(24, 10);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(150, 37);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "Pagamento";

            this.panelAcento.BackColor = Color.FromArgb(90, 118, 168);
            this.panelAcento.Dock = DockStyle.Top;
            this.panelAcento.Location = new Point(0, 78);
            this.panelAcento.Name = "panelAcento";
            this.panelAcento.Size = new Size(780, 3);
            this.panelAcento.TabIndex = 1;

            this.panelTotal.BackColor = Color.FromArgb(238, 241, 246);
            this.panelTotal.Controls.Add(this.lblMsg);
            this.panelTotal.Controls.Add(this.lblValorTotal);
            this.panelTotal.Controls.Add(this.lblTotal);
            this.panelTotal.Dock = DockStyle.Top;
            this.panelTotal.Location = new Point(0, 81);
            this.panelTotal.Name = "panelTotal";
            this.panelTotal.Size = new Size(780, 150);
            this.panelTotal.TabIndex = 2;

            this.lblTotal.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTotal.ForeColor = Color.FromArgb(35, 50, 82);
            this.lblTotal.Location = new Point(24, 16);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new Size(300, 30);
            this.lblTotal.TabIndex = 0;
            this.lblTotal.Text = "Total a pagar";

            this.lblValorTotal.Font = new Font("Segoe UI", 32F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblValorTotal.ForeColor = Color.FromArgb(35, 50, 82);
            this.lblValorTotal.Location = new Point(24, 46);
            this.lblValorTotal.Name = "lblValorTotal";
            this.lblValorTotal.Size = new Size(732, 60);
            this.lblValorTotal.TabIndex = 1;

            this.lblMsg.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblMsg.ForeColor = Color.FromArgb(178, 58, 50);
            this.lblMsg.Location = new Point(24, 112);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(732, 30);
            this.lblMsg.TabIndex = 2;

            this.tableOpcoes.BackColor = Color.FromArgb(238, 241, 246);
            this.tableOpcoes.ColumnCount = 4;
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tableOpcoes.Controls.Add(this.btnCredito, 0, 0);
            this.tableOpcoes.Controls.Add(this.btnDebito, 1, 0);
            this.tableOpcoes.Controls.Add(this.btnPix, 2, 0);
            this.tableOpcoes.Controls.Add(this.btnVoltar, 3, 0);
            this.tableOpcoes.Dock = DockStyle.Fill;
            this.tableOpcoes.Location = new Point(0, 231);
            this.tableOpcoes.Name = "tableOpcoes";
            this.tableOpcoes.Padding = new Padding(18);
            this.tableOpcoes.RowCount = 1;
            this.tableOpcoes.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableOpcoes.Size = new Size(780, 209);
            this.tableOpcoes.TabIndex = 3;

            this.btnCredito.BackColor = Color.White;
            this.btnCredito.Cursor = Cursors.Hand;
            this.btnCredito.Dock = DockStyle.Fill;
            this.btnCredito.FlatAppearance.BorderColor = Color.FromArgb(207, 215, 228);
            this.btnCredito.FlatStyle = FlatStyle.Flat;
            this.btnCredito.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnCredito.ForeColor = Color.FromArgb(35, 50, 82);
            this.btnCredito.Margin = new Padding(7);
            this.btnCredito.Name = "btnCredito";
            this.btnCredito.TabIndex = 0;
            this.btnCredito.Text = "Crédito";
            this.btnCredito.UseVisualStyleBackColor = false;

            this.btnDebito.BackColor = Color.White;
            this.btnDebito.Cursor = Cursors.Hand;
            this.btnDebito.Dock = DockStyle.Fill;
            this.btnDebito.FlatAppearance.BorderColor = Color.FromArgb(207, 215, 228);
            this.btnDebito.FlatStyle = FlatStyle.Flat;
            this.btnDebito.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnDebito.ForeColor = Color.FromArgb(35, 50, 82);
            this.btnDebito.Margin = new Padding(7);
            this.btnDebito.Name = "btnDebito";
            this.btnDebito.TabIndex = 1;
            this.btnDebito.Text = "Débito";
            this.btnDebito.UseVisualStyleBackColor = false;

            this.btnPix.BackColor = Color.White;
            this.btnPix.Cursor = Cursors.Hand;
            this.btnPix.Dock = DockStyle.Fill;
            this.btnPix.FlatAppearance.BorderColor = Color.FromArgb(207, 215, 228);
            this.btnPix.FlatStyle = FlatStyle.Flat;
            this.btnPix.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnPix.ForeColor = Color.FromArgb(35, 50, 82);
            this.btnPix.Margin = new Padding(7);
            this.btnPix.Name = "btnPix";
            this.btnPix.TabIndex = 2;
            this.btnPix.Text = "PIX";
            this.btnPix.UseVisualStyleBackColor = false;

            this.btnVoltar.BackColor = Color.White;
            this.btnVoltar.Cursor = Cursors.Hand;
            this.btnVoltar.Dock = DockStyle.Fill;
            this.btnVoltar.FlatAppearance.BorderColor = Color.FromArgb(224, 191, 188);
            this.btnVoltar.FlatStyle = FlatStyle.Flat;
            this.btnVoltar.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnVoltar.ForeColor = Color.FromArgb(178, 58, 50);
            this.btnVoltar.Margin = new Padding(7);
            this.btnVoltar.Name = "btnVoltar";
            this.btnVoltar.TabIndex = 3;
            this.btnVoltar.Text = "Voltar";
            this.btnVoltar.UseVisualStyleBackColor = false;

            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(35, 50, 82);
            this.ClientSize = new Size(780, 440);
            this.ControlBox = false;
            this.Controls.Add(this.tableOpcoes);
            this.Controls.Add(this.panelTotal);
            this.Controls.Add(this.panelAcento);
            this.Controls.Add(this.panelHeader);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAutoPagamento";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Pagamento";
            this.KeyDown += new KeyEventHandler(this.FormAutoPagamento_KeyDown);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelTotal.ResumeLayout(false);
            this.tableOpcoes.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
