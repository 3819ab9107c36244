/*
 * Kiosk welcome screen: a once-a-second clock, a till check at load, and one large button whose
 * action depends on that check. When no open till is found, the button runs the opening flow:
 * staff authorization, then an opening amount, then a fresh check. When a till is open, the button
 * can ask for a CPF and then shows FormAutoCaixa modally with the cached till record. The field
 * caixa is shared by the load check, the button handler and the purchase start. A second button
 * opens the fiscal screen after staff authentication, and the sync object runs from Load until
 * FormClosing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Touch;

namespace SylaTro.AutoAtendimento
{
    /// <summary>
    /// Main window of the kiosk (cfg.modo 1): the welcome screen. Each purchase runs in
    /// FormAutoCaixa, and this screen comes back when it closes. Closing it ends the application.
    /// </summary>
    public class FormAutoIniciar : Form
    {
        /// <summary>
        /// Started in Load and stopped in FormClosing, so it runs for the life of this screen.
        /// </summary>
        private readonly SincronizadorPdv sincronizador = new SincronizadorPdv();
        private System.Windows.Forms.Timer relogio;
        /// <summary>
        /// Open till record, or null when closed or when the lookup failed. Only
        /// VerificarCaixaAberto assigns it, and btnIniciar_Click reads it to choose its action.
        /// </summary>
        private Models.Sqlite.TSM005 caixa;

        public FormAutoIniciar()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the style reaches controls that already exist.
            EstiloPdv.Aplicar(this, ModoEstilo.Toque);
        }

        private void FormAutoIniciar_Load(object sender, EventArgs e)
        {
            TimerHora();
            VerificarCaixaAberto();
            // Kiosk sales reach the central server as the till's do.
            sincronizador.Iniciar();
        }

        private void TimerHora()
        {
            relogio = new System.Windows.Forms.Timer();
            // Ticks every 1000 ms. Nothing sets lblHora before the first tick, so it stays blank
            // for about a second after Load.
            relogio.Interval = 1000;
            relogio.Tick += Relogio_Tick;
            relogio.Start();
        }

        private void Relogio_Tick(object sender, EventArgs e)
        {
            lblHora.Text = DateTime.Now.ToString("HH:mm:ss");
        }

        /// <summary>
        /// FormAutoCaixa ignores every scan without a till, so a purchase starts only with one open;
        /// otherwise the button opens it.
        /// </summary>
        private void VerificarCaixaAberto()
        {
            try
            {
                // A null result is treated below as a closed till.
                caixa = CaixaDAL.BuscarAberturaCaixa();
            }
            catch (Exception ex)
            {
                // A failed lookup falls back to the closed state, so a purchase cannot start on a
                // till that was not confirmed.
                caixa = null;
                Mensagem("Erro: " + ex.Message, "Erro");
            }

            if (caixa == null)
            {
                lblInstrucao.Text = "Caixa fechado. Chame um atendente.";
                btnIniciar.Text = "Abrir Caixa";
            }
            else
            {
                lblInstrucao.Text = "Toque no botão abaixo para começar";
                btnIniciar.Text = "Iniciar Compra";
            }
        }

        private void btnIniciar_Click(object sender, EventArgs e)
        {
            // This reads the value cached by the last check, not a new query.
            if (caixa == null)
            {
                AbrirCaixa();
            }
            else
            {
                IniciarCompra();
            }
        }

        private void AbrirCaixa()
        {
            using (FormTouchLiberacao frm = new FormTouchLiberacao(TipoLiberacao.Abertura))
            {
                frm.ShowDialog();
                if (!frm.autenticado)
                {
                    // An abandoned authorization skips the re-check at the end, so the screen
                    // keeps its closed state.
                    return;
                }

                using (FormTecladoTouch valor = new FormTecladoTouch("Abertura de Caixa", "Valor de abertura", true))
                {
                    valor.ShowDialog();
                    if (!valor.confirmado)
                    {
                        return;
                    }

                    try
                    {
                        CaixaDAL.AberturaCaixa(frm.usuario, valor.valorMoeda);
                    }
                    catch (Exception ex)
                    {
                        // The error is shown, but execution still reaches the re-check below.
                        Mensagem("Erro: " + ex.Message, "Erro");
                    }
                }
            }
            // Reads the till again after an opening attempt that got past both dialogs, whether or
            // not the call succeeded, so caixa and the labels match what is stored.
            VerificarCaixaAberto();
        }

        private void IniciarCompra()
        {
            // Stays empty when perguntaCpf is not 0, or when the customer confirms a blank field.
            // FormAutoCaixa receives it unchanged.
            string cpf = "";
            // perguntaCpf 0 asks, as in FormCaixa. Voltar there gives up the purchase.
            if (Program.cfg.perguntaCpf == 0)
            {
                using (FormTecladoTouch frm = new FormTecladoTouch("CPF na Nota", "Informe o CPF ou CNPJ.\r\nEm branco, segue sem CPF.", false))
                {
                    frm.ShowDialog();
                    if (!frm.confirmado)
                    {
                        return;
                    }
                    cpf = frm.valor;
                }
            }

            using (FormAutoCaixa frm = new FormAutoCaixa(caixa, cpf))
            {
                // Modal, so this screen comes back once the purchase form closes. The till is not
                // re-checked afterwards.
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Staff only: the fiscal screen behind the ControleSat right.
        /// </summary>
        private void btnFiscal_Click(object sender, EventArgs e)
        {
            using (FormTouchLiberacao frm = new FormTouchLiberacao(TipoLiberacao.ControleSat))
            {
                frm.ShowDialog();
                // A failed or cancelled authorization just closes, without opening the fiscal
                // screen.
                if (frm.autenticado)
                {
                    using (FormFiscalTouch fiscal = new FormFiscalTouch())
                    {
                        fiscal.ShowDialog();
                    }
                }
            }
        }

        private static void Mensagem(string mensagem, string titulo)
        {
            using (MessageBoxTouch msg = new MessageBoxTouch(mensagem, titulo, MessageBoxButtons.OK))
            {
                msg.ShowDialog();
            }
        }

        private void FormAutoIniciar_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Null-conditional, since the timer only exists once Load has run TimerHora.
            relogio?.Stop();
            relogio?.Dispose();
            sincronizador.Encerrar();
        }

        private IContainer components = null;
        private TableLayoutPanel panelPrincipal;
        private Panel panelHeader;
        private PictureBox logo;
        private Label lblHora;
        private TableLayoutPanel tableCorpo;
        private Label lblBemVindo;
        private Label lblInstrucao;
        private Button btnIniciar;
        private Button btnFiscal;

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
            this.panelPrincipal = new TableLayoutPanel();
            this.panelHeader = new Panel();
            this.logo = new PictureBox();
            this.lblHora = new Label();
            this.tableCorpo = new TableLayoutPanel();
            this.lblBemVindo = new Label();
            this.lblInstrucao = new Label();
            this.btnIniciar = new Button();
            this.btnFiscal = new Button();
            this.panelPrincipal.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((ISupportInitialize)(this.logo)).BeginInit();
            this.tableCorpo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPrincipal
            // 
            this.panelPrincipal.ColumnCount = 1;
            this.panelPrincipal.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.panelPrincipal.Controls.Add(this.panelHeader, 0, 0);
            this.panelPrincipal.Controls.Add(this.tableCorpo, 0, 1);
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
            // tableCorpo
            // 
            this.tableCorpo.BackColor = Color.FromArgb(238, 241, 246);
            this.tableCorpo.ColumnCount = 1;
            this.tableCorpo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableCorpo.Controls.Add(this.lblBemVindo, 0, 0);
            this.tableCorpo.Controls.Add(this.lblInstrucao, 0, 1);
            this.tableCorpo.Controls.Add(this.btnIniciar, 0, 2);
            this.tableCorpo.Controls.Add(this.btnFiscal, 0, 4);
            this.tableCorpo.Dock = DockStyle.Fill;
            this.tableCorpo.Location = new Point(0, 140);
            this.tableCorpo.Margin = new Padding(0);
            this.tableCorpo.Name = "tableCorpo";
            this.tableCorpo.RowCount = 5;
            this.tableCorpo.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableCorpo.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.tableCorpo.RowStyles.Add(new RowStyle(SizeType.Absolute, 160F));
            this.tableCorpo.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableCorpo.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
            this.tableCorpo.Size = new Size(1280, 628);
            this.tableCorpo.TabIndex = 1;
            // 
            // lblBemVindo
            // 
            this.lblBemVindo.Dock = DockStyle.Fill;
            this.lblBemVindo.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblBemVindo.ForeColor = Color.FromArgb(35, 50, 82);
            this.lblBemVindo.Name = "lblBemVindo";
            this.lblBemVindo.TabIndex = 0;
            this.lblBemVindo.Text = "Bem-vindo!";
            this.lblBemVindo.TextAlign = ContentAlignment.BottomCenter;
            // 
            // lblInstrucao
            // 
            this.lblInstrucao.Dock = DockStyle.Fill;
            this.lblInstrucao.Font = new Font("Segoe UI", 18F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblInstrucao.ForeColor = Color.FromArgb(35, 50, 82);
            this.lblInstrucao.Name = "lblInstrucao";
            this.lblInstrucao.TabIndex = 1;
            this.lblInstrucao.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnIniciar
            // 
            this.btnIniciar.Anchor = AnchorStyles.None;
            this.btnIniciar.BackColor = Color.SeaGreen;
            this.btnIniciar.Cursor = Cursors.Hand;
            this.btnIniciar.FlatStyle = FlatStyle.Flat;
            this.btnIniciar.Font = new Font("Segoe UI", 27.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnIniciar.ForeColor = SystemColors.Control;
            this.btnIniciar.Image = Properties.Resources.grocery_cart;
            this.btnIniciar.ImageAlign = ContentAlignment.MiddleRight;
            this.btnIniciar.Name = "btnIniciar";
            this.btnIniciar.Size = new Size(520, 130);
            this.btnIniciar.TabIndex = 2;
            this.btnIniciar.Text = "Iniciar Compra";
            this.btnIniciar.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnIniciar.UseVisualStyleBackColor = false;
            this.btnIniciar.Click += new EventHandler(this.btnIniciar_Click);
            // 
            // btnFiscal
            // 
            this.btnFiscal.Anchor = AnchorStyles.Right;
            this.btnFiscal.BackColor = Color.White;
            this.btnFiscal.Cursor = Cursors.Hand;
            this.btnFiscal.FlatAppearance.BorderColor = Color.FromArgb(207, 215, 228);
            this.btnFiscal.FlatStyle = FlatStyle.Flat;
            this.btnFiscal.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnFiscal.ForeColor = Color.FromArgb(35, 50, 82);
            this.btnFiscal.Margin = new Padding(12);
            this.btnFiscal.Name = "btnFiscal";
            this.btnFiscal.Size = new Size(200, 56);
            this.btnFiscal.TabIndex = 3;
            this.btnFiscal.Text = "Controle Fiscal";
            this.btnFiscal.UseVisualStyleBackColor = false;
            this.btnFiscal.Click += new EventHandler(this.btnFiscal_Click);
            // 
            // FormAutoIniciar
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1280, 768);
            this.Controls.Add(this.panelPrincipal);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAutoIniciar";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CYNENIA - Autoatendimento";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosing += new FormClosingEventHandler(this.FormAutoIniciar_FormClosing);
            this.Load += new EventHandler(this.FormAutoIniciar_Load);
            this.panelPrincipal.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            ((ISupportInitialize)(this.logo)).EndInit();
            this.tableCorpo.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
