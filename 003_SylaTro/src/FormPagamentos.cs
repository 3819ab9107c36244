/*
 * Runs the payment step of a sale: it takes the subtotal, discount and total, loads the payment
 * methods, and collects payments until the amount still open reaches zero or below, then closes.
 * The single text box serves two roles in turn, controlled by formaAtual: first it takes a method
 * code, then the amount for that method. Methods with a term go through FormPrazo and always pay
 * the whole remainder, while TEF methods, when TEF is enabled in config, go through FormTef and
 * share one fiscal session per sale. The caller reads pagamentos, emsat, aprazo and fiscal after
 * the form closes, and SmakDisplay mirrors each prompt for the customer.
 */
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using SylaTro.Teclados;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro
{
    public class FormPagamentos : Form
    {
        /// <summary>
        /// Payment methods loaded on Load; used for id lookup in SelecionarForma and for the side
        /// list in CarregarLista.
        /// </summary>
        List<TSLC005> formas;
        /// <summary>
        /// When null, the text box expects a method code; when set, it expects an amount. Reset to
        /// null after each recorded payment, a declined TEF, a cancelled term dialog or Escape.
        /// </summary>
        TSLC005 formaAtual;
        /// <summary>
        /// Only total takes part in the remaining-amount arithmetic; subtotal and desconto are only
        /// displayed.
        /// </summary>
        decimal subtotal, desconto, total;

        /// <summary>
        /// Payments recorded so far, read by the caller after close. Cleared only when the operator
        /// confirms leaving with Escape. On completion, the last entry's troco receives the
        /// remaining amount.
        /// </summary>
        public List<TSLV010B> pagamentos = new List<TSLV010B>();

        /// <summary>
        /// Created lazily on the first TEF payment and reused for later ones in the same sale; it
        /// is finished with true on completion or false on cancel.
        /// </summary>
        public Fiscal.SiTefClient.FiscalData fiscal;
        /// <summary>
        /// Set to true when a recorded payment's method has emsat == 1 (emsat) or a term payment is
        /// approved (aprazo); neither flag is reset inside the form.
        /// </summary>
        public bool emsat, aprazo;
        private IContainer components;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblMsg;
        private TextBox txtValor;
        private Panel panel1;
        private Label lblValorAberto;
        private Label lblEmAberto;
        private Label lblValorTotal;
        private Label lblTotal;
        private GroupBox groupBox1;
        private Label lblValorDesconto;
        private Label lblDesconto;
        private GroupBox diver1;
        private Label lblValorSubtotal;
        private Label lblSubtotal;
        private ListBox ltPagamentos;

        /// <summary>
        /// The amounts are stored after InitializeComponent and Aplicar, so only MontaTotal, called
        /// from Load, puts them on screen.
        /// </summary>
        public FormPagamentos(decimal subtotal, decimal desconto, decimal total)
        {
            InitializeComponent();
            SylaTro.Components.EstiloPdv.Aplicar(this);
            this.subtotal = subtotal;
            this.desconto = desconto;
            this.total = total;
        }

        private void FormPagamentos_Load(object sender, EventArgs e)
        {
            CarregarFormas();
            SmakDisplay.Limpar();
            SmakDisplay.MostrarMensagem(SmakDisplay.Centralizar("Total: " + total.ToString("N2")),
                                           SmakDisplay.Centralizar("Insira a Forma de Pagamento"));

        }

        /// <summary>
        /// If no methods exist or loading throws, the form closes with pagamentos still empty.
        /// </summary>
        void CarregarFormas()
        {
            try
            {
                formas = PagamentosDAL.BuscarPagamentos();
                if (formas.Count == 0)
                {
                    MessageBox.Show("Nenhuma Forma de Pagamento cadastrada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.Close();
                    return;
                }
                CarregarLista();
                MontaTotal();
            }
            catch (Exception e)
            {
                MessageBox.Show("Erro: " + e.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
            }

        }

        /// <summary>
        /// Pulls focus back whenever the box loses it, because every interaction is by keyboard
        /// into this box.
        /// </summary>
        private void txtValor_Leave(object sender, EventArgs e)
        {
            txtValor.Focus();
        }

        void MontaTotal()
        {
            lblValorAberto.Text = CalculaRestante().ToString("C2");
            lblValorDesconto.Text = desconto.ToString("C2");
            lblValorSubtotal.Text = subtotal.ToString("C2");
            lblValorTotal.Text = total.ToString("C2");
        }

        /// <summary>
        /// Enter with no method selected reads the text as an integer method code. With a method
        /// selected, it calls RegistraPagamento(0), where 0 means "parse the amount from the text
        /// box". Alt+F4 is swallowed here.
        /// </summary>
        private void txtValor_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                if(txtValor.Text.Length > 0)
                {
                    if(formaAtual == null)
                    {
                        int codigo;
                        if (!int.TryParse(txtValor.Text, out codigo))
                        {
                            txtValor.Text = "";
                            txtValor.Focus();
                            MessageBox.Show("Valor inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar("Valor inválido"));
                            return;
                        }
                        // The result is ignored; a term payment is already recorded inside
                        // SelecionarForma when it returns true.
                        SelecionarForma(codigo);

                    }
                        
                    else
                        RegistraPagamento(0);
                }
            }
            else if(e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Returns true only when a term payment was approved and recorded. It returns false for an
        /// unknown code, a cancelled term dialog, or an ordinary selection. When rapida is true,
        /// the typed text is kept so AtalhoForma can use it as the amount.
        /// </summary>
        private bool SelecionarForma(int codigo, bool rapida = false)
        {
            formaAtual = formas.FirstOrDefault(p => p.id == codigo);
            if (formaAtual == null)
            {
                txtValor.Text = "";
                txtValor.Focus();
                MessageBox.Show("Valor inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar("Valor inválido"));
                return false;
            }
            else
            {
                // A non-zero prazo means no amount is typed: the full remainder is offered to
                // FormPrazo and recorded as is when approved.
                if (formaAtual.prazo != 0)
                {
                    var valor = CalculaRestante();
                    using (var f = new FormPrazo(valor))
                    {
                        f.ShowDialog();
                        if (f.aprovado)
                        {
                            aprazo = true;
                            // The non-zero valor keeps RegistraPagamento from parsing the text
                            // box.
                            RegistraPagamento(valor, f.cliente.id, f.comprador, f.obs, f.obs2);
                            return true;
                        }
                        else
                            formaAtual = null;
                    }
                }
                else
                {
                    lblMsg.Text = formaAtual.descricao;
                    SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar(formaAtual.descricao));
                    if(!rapida)
                        txtValor.Text = "";
                }
            }
            return false;
        }
        /// <summary>
        /// A valor of 0 means "read the amount from txtValor". Amounts that do not parse or are
        /// zero or negative are rejected with the selection kept. After a payment is added, the
        /// remainder decides between closing the form and returning to method selection.
        /// </summary>
        void RegistraPagamento(decimal valor = 0, long cliprazo = 0, string comprador = "", string obs = "", string obs2 = "")
        {
            bool valorValido = true;
            // decimal.TryParse uses the current culture, so the comma that KeyPress allows is read
            // by that culture's rules; for example "12,50" gives 12.50 where comma is the decimal
            // separator.
            if (valor == 0)
                valorValido = decimal.TryParse(txtValor.Text, out valor);
            if(!valorValido)
            {
                txtValor.Text = "";
                txtValor.Focus();
                MessageBox.Show("Valor inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if(valor <= 0)
            {
                txtValor.Text = "";
                txtValor.Focus();
                MessageBox.Show("Valor inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Direct recording happens when the method is not TEF or TEF is switched off in
            // config; otherwise the card flow runs.
            if(formaAtual.tef == 0 || Program.cfg.tef != 1)
            {
                var pgto = new TSLV010B()
                {
                    codigo = (int)formaAtual.id, valor = valor,
                    descricao = formaAtual.descricao, troco = 0,
                    ndia = formaAtual.ndias,
                    ndia1 = formaAtual.ndia1,
                    prazo = formaAtual.prazo,
                    codcliprazo = cliprazo,
                    parcelas = formaAtual.parcelas,
                    comprador = comprador,
                    obs = obs,
                    obs2 = obs2
                    
                };
                if (formaAtual.emsat == 1)
                    emsat = true;
                pagamentos.Add(pgto);
            }
            else
            {
                // The three strings come from one DateTime.Now, so the identifier, date and time
                // always agree. With qrcodeTela == 1 the extra parameter string is
                // "{DevolveStringQRCode=1}"; otherwise it is empty.
                if (fiscal == null)
                {
                    List<string> commands = new List<string>();

                    if (Program.cfg.qrcodeTela == 1)
                        commands.Add("DevolveStringQRCode=1");
                    string parametrosAdicionais = commands.Count > 0 ? "{" + string.Join(";", commands) + "}" : "";
                    var agora = DateTime.Now;
                    fiscal = new Fiscal.SiTefClient.FiscalData(agora.ToString("yyyyMMddHHmmss"), agora.ToString("yyyyMMdd"), agora.ToString("HHmmss"), Program.cfg.terminalSitef, parametrosAdicionais);
                }
                    
                using (var frm = new FormTef(formaAtual, valor, fiscal, 0))
                {
                    frm.ShowDialog();
                    // A declined or cancelled transaction adds nothing and goes back to method
                    // selection; fiscal stays open for a retry.
                    if(!frm.aprovado)
                    {
                        txtValor.Text = "";
                        formaAtual = null;
                        lblMsg.Text = "Insira a Forma de Pagamento";
                        SmakDisplay.MostrarMensagem(SmakDisplay.Centralizar("Restante: " + CalculaRestante().ToString("N2")),
                                                    SmakDisplay.Centralizar("Insira a Forma de Pagamento"));
                        MontaTotal();
                        return;
                    }
                    // Null or empty receipt fields become "", so the stored record never holds
                    // null for them. Unlike the direct path, ndia comes from ndia1, and no term or
                    // client is set.
                    var pgto = new TSLV010B()
                    {
                        codigo = (int)formaAtual.id,
                        valor = valor,
                        descricao = formaAtual.descricao,
                        troco = 0,
                        nsu = string.IsNullOrEmpty(frm.comprovante.nsu) ? "" : frm.comprovante.nsu,
                        cupomtef = fiscal.CupomFiscal,
                        comprovantecliente  = string.IsNullOrEmpty(frm.comprovante.cliente) ? "" : frm.comprovante.cliente,
                        comprovantecaixa = string.IsNullOrEmpty(frm.comprovante.caixa) ? "" : frm.comprovante.caixa,
                        codautorizacao = string.IsNullOrEmpty(frm.comprovante.autorizacao) ? "" : frm.comprovante.autorizacao,
                        nsusitef = string.IsNullOrEmpty(frm.comprovante.nsusitef) ? "" : frm.comprovante.nsusitef,
                        cnpjcredenciadoranfce = string.IsNullOrEmpty(frm.comprovante.cnpjCredenciadoraNfce) ? "" : frm.comprovante.cnpjCredenciadoraNfce,
                        cnpjrecebedor = Program.empresa.empcnpj,
                        autorizacaonfce = string.IsNullOrEmpty(frm.comprovante.autorizacaoNfce) ? "" : frm.comprovante.autorizacaoNfce,
                        bandeiranfce = string.IsNullOrEmpty(frm.comprovante.bandeiraNfce) ? "" : frm.comprovante.bandeiraNfce,
                        bandeiracarteiradigital = string.IsNullOrEmpty(frm.comprovante.bandeiraCarteiraDigital) ? "" : frm.comprovante.bandeiraCarteiraDigital,
                        endtoendid = string.IsNullOrEmpty(frm.comprovante.endToEndId) ? "" : frm.comprovante.endToEndId,
                        fsat = formaAtual.fsat, ndia = formaAtual.ndia1,
                        comprador = comprador,
                        obs = obs,
                        obs2 = obs2
                    };
                    if (formaAtual.emsat == 1)
                        emsat = true;
                    pagamentos.Add(pgto);
                }
            }
            // Example: total 100, payments 60 and 50 give a remainder of -10, which is written to
            // the last payment's troco before closing.
            decimal restante = CalculaRestante();
            if(restante <=0 )
            {
                // The TEF session is confirmed only if at least one TEF payment opened it.
                if (fiscal != null)
                    Program.tef.Finish(true, fiscal, "");
                pagamentos.Last().troco = restante;
                this.Close();
            }
            else
            {
                // Payments remain, so the list, display and labels are refreshed and the box waits
                // for the next method code.
                CarregarLista();
                txtValor.Text = "";
                formaAtual = null;
                lblMsg.Text = "Insira a Forma de Pagamento";
                SmakDisplay.MostrarMensagem(SmakDisplay.Centralizar("Restante: " + CalculaRestante().ToString("N2")),
                                                SmakDisplay.Centralizar("Insira a Forma de Pagamento"));
                MontaTotal();
            }

        }

        /// <summary>
        /// Total minus everything recorded; for example, 100 with 30 paid gives 70. The result goes
        /// negative on overpayment.
        /// </summary>
        decimal CalculaRestante()
        {
            return total - pagamentos.Sum(p => p.valor);
        }

        /// <summary>
        /// Filters keystrokes into a number with at most one comma and two decimals. Control
        /// characters such as Backspace and Enter always pass. Any other non-digit is blocked,
        /// including '.' and '-'. Example: with "12,34" and the caret after the comma, a digit is
        /// rejected unless some text is selected.
        /// </summary>
        private void txtValor_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
                return;


            if (char.IsDigit(e.KeyChar))
            {
                TextBox textBox = (TextBox)sender;
                int virgulaIndex = textBox.Text.IndexOf(',');
                if (virgulaIndex >= 0 && textBox.SelectionStart > virgulaIndex)
                {
                    // This counts every character after the comma, not only those before the
                    // caret.
                    int decimalPlaces = textBox.Text.Length - virgulaIndex - 1;
                    int maxDecimalPlaces = 2;
                    if (textBox.SelectionLength == 0 && decimalPlaces >= maxDecimalPlaces)
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                TextBox textBox = (TextBox)sender;
                if (e.KeyChar == ',' && !textBox.Text.Contains(","))
                {
                    return;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Shows the raw typed text on the customer display's first line.
        /// </summary>
        private void txtValor_TextChanged(object sender, EventArgs e)
        {
            SmakDisplay.MostrarMensagem(txtValor.Text, null);
        }

        /// <summary>
        /// Builds one row per method: "id - description", with the description cut to 15 chars and
        /// padded to 20, followed by the sum already paid with that method, right-aligned to 8 in
        /// N2 format, when that sum is above zero.
        /// </summary>
        void CarregarLista()
        {
            ltPagamentos.Items.Clear();
            foreach (var item in formas)
            {
                var txt = $"{item.id} - {(item.descricao.Length > 15 ? item.descricao.Substring(0, 15) : item.descricao)}".PadRight(20, ' ');
                var pgto = pagamentos.Where(t => t.codigo == item.id).ToList().Sum(t => t.valor);
                if (pgto > 0)
                    txt += pgto.ToString("N2").PadLeft(8, ' ');
                ltPagamentos.Items.Add(txt);
            }
        }

        /// <summary>
        /// Because KeyPreview is true, this handler sees keys before txtValor. Escape first clears
        /// a selected method; pressed again, it leaves the form, asking for confirmation when
        /// payments exist and then closing the TEF session with false.
        /// </summary>
        private void FormPagamentos_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                if(formaAtual != null)
                {
                    formaAtual = null;
                    lblMsg.Text = "Insira a Forma de Pagamento";
                    SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar("Insira a Forma de Pagamento"));
                    txtValor.Text = "";
                }
                else
                {
                    if(pagamentos.Count > 0)
                    {
                        if(MessageBox.Show("Deseja realmente voltar?\nQualquer forma de pagamento sera cancelada.", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            if (fiscal != null)
                                Program.tef.Finish(false, fiscal, "");
                            pagamentos.Clear();
                        }
                        else
                            return;
                    }
                    this.Close();
                }
            }
            else if (e.KeyCode == Keys.F9)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // F9 pays the whole remainder with the selected method; it does nothing when no
                // method is selected.
                if (formaAtual != null)
                {
                    var vl = CalculaRestante();
                    RegistraPagamento(vl);
                }
                return;
            }
            else if (e.KeyCode == Keys.OemQuestion)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // The hotkeys map to method ids from config. Their keystrokes are suppressed, so
                // these letters never reach the text box.
                AtalhoForma(Program.cfg.formaDinheiro);
                return;
            }
            else if (e.KeyCode == Keys.L)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AtalhoForma(Program.cfg.formaCredito);
                return;
            }
            else if (e.KeyCode == Keys.J)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AtalhoForma(Program.cfg.formaDebito);
                return;
            }
            else if (e.KeyCode == Keys.N)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AtalhoForma(Program.cfg.formaConvenio);
                return;
            }
            else if (e.KeyCode == Keys.O || e.KeyCode == Keys.K)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AtalhoForma(Program.cfg.formaPix);
                return;
            }
            else if (e.KeyCode == Keys.F)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AtalhoForma(Program.cfg.formaVoucher);
                return;
            }
        }

        /// <summary>
        /// An id of 0 or less means the hotkey is not configured. In fast mode, a plain selection
        /// is followed at once by a payment using ObterValor.
        /// </summary>
        private void AtalhoForma(int idForma)
        {
            if (idForma <= 0) return;

            bool isRapido = Program.cfg.pagamentoRapido == 1;

            // True means a term payment was already recorded, so nothing more is done.
            if (SelecionarForma(idForma, isRapido))
            {
                return;
            }

            if (isRapido && formaAtual != null)
            {
                decimal valor = ObterValor();
                RegistraPagamento(valor);
            }
        }

        /// <summary>
        /// Empty text means "pay the full remainder". Unparseable text returns 0, which makes
        /// RegistraPagamento parse the text again and reject it.
        /// </summary>
        private decimal ObterValor()
        {
            if (string.IsNullOrEmpty(txtValor.Text))
                return CalculaRestante();

            if (decimal.TryParse(txtValor.Text, out decimal val))
                return val;

            return 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The borderless window without a control box, together with KeyPreview, makes the
        /// keyboard handlers above the only way to leave the form.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            lblMsg = new Label();
            txtValor = new TextBox();
            panel1 = new Panel();
            lblValorAberto = new Label();
            lblEmAberto = new Label();
            lblValorTotal = new Label();
            lblTotal = new Label();
            groupBox1 = new GroupBox();
            lblValorDesconto = new Label();
            lblDesconto = new Label();
            diver1 = new GroupBox();
            lblValorSubtotal = new Label();
            lblSubtotal = new Label();
            ltPagamentos = new ListBox();
            panel1.SuspendLayout();
            pnlCabecalho.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            lblMsg.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblMsg.Location = new Point(252, 64);
            lblMsg.Name = "lblMsg";
            lblMsg.Size = new Size(345, 42);
            lblMsg.TabIndex = 1;
            lblMsg.Text = "Insira a Forma de Pagamento";
            lblMsg.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // txtValor
            // 
            txtValor.BorderStyle = BorderStyle.FixedSingle;
            txtValor.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtValor.Location = new Point(252, 109);
            txtValor.Name = "txtValor";
            txtValor.Size = new Size(345, 27);
            txtValor.TabIndex = 2;
            txtValor.TextAlign = HorizontalAlignment.Center;
            txtValor.TextChanged += new EventHandler(txtValor_TextChanged);
            txtValor.KeyDown += new KeyEventHandler(txtValor_KeyDown);
            txtValor.KeyPress += new KeyPressEventHandler(txtValor_KeyPress);
            txtValor.Leave += new EventHandler(txtValor_Leave);
            // 
            // panel1
            // 
            panel1.BackColor = Color.White;
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(lblValorAberto);
            panel1.Controls.Add(lblEmAberto);
            panel1.Controls.Add(lblValorTotal);
            panel1.Controls.Add(lblTotal);
            panel1.Controls.Add(groupBox1);
            panel1.Controls.Add(lblValorDesconto);
            panel1.Controls.Add(lblDesconto);
            panel1.Controls.Add(diver1);
            panel1.Controls.Add(lblValorSubtotal);
            panel1.Controls.Add(lblSubtotal);
            panel1.Location = new Point(252, 160);
            panel1.Name = "panel1";
            panel1.Size = new Size(345, 178);
            panel1.TabIndex = 3;
            // 
            // lblValorAberto
            // 
            lblValorAberto.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorAberto.Location = new Point(160, 144);
            lblValorAberto.Name = "lblValorAberto";
            lblValorAberto.Size = new Size(170, 25);
            lblValorAberto.TabIndex = 18;
            lblValorAberto.Text = "R$ 0,00";
            lblValorAberto.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblEmAberto
            // 
            lblEmAberto.AutoSize = true;
            lblEmAberto.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblEmAberto.Location = new Point(15, 144);
            lblEmAberto.Name = "lblEmAberto";
            lblEmAberto.Size = new Size(86, 21);
            lblEmAberto.TabIndex = 17;
            lblEmAberto.Text = "Em Aberto:";
            // 
            // lblValorTotal
            // 
            lblValorTotal.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorTotal.Location = new Point(160, 91);
            lblValorTotal.Name = "lblValorTotal";
            lblValorTotal.Size = new Size(170, 25);
            lblValorTotal.TabIndex = 16;
            lblValorTotal.Text = "R$ 0,00";
            lblValorTotal.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTotal
            // 
            lblTotal.AutoSize = true;
            lblTotal.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTotal.Location = new Point(15, 91);
            lblTotal.Name = "lblTotal";
            lblTotal.Size = new Size(114, 21);
            lblTotal.TabIndex = 15;
            lblTotal.Text = "Total a Pagar:";
            // 
            // groupBox1
            // 
            groupBox1.Location = new Point(20, 86);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(370, 2);
            groupBox1.TabIndex = 12;
            groupBox1.TabStop = false;
            // 
            // lblValorDesconto
            // 
            lblValorDesconto.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorDesconto.Location = new Point(160, 52);
            lblValorDesconto.Name = "lblValorDesconto";
            lblValorDesconto.Size = new Size(170, 25);
            lblValorDesconto.TabIndex = 14;
            lblValorDesconto.Text = "R$ 0,00";
            lblValorDesconto.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblDesconto
            // 
            lblDesconto.AutoSize = true;
            lblDesconto.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblDesconto.Location = new Point(15, 52);
            lblDesconto.Name = "lblDesconto";
            lblDesconto.Size = new Size(78, 21);
            lblDesconto.TabIndex = 13;
            lblDesconto.Text = "Desconto:";
            // 
            // diver1
            // 
            diver1.Location = new Point(20, 47);
            diver1.Name = "diver1";
            diver1.Size = new Size(370, 2);
            diver1.TabIndex = 11;
            diver1.TabStop = false;
            // 
            // lblValorSubtotal
            // 
            lblValorSubtotal.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblValorSubtotal.Location = new Point(160, 14);
            lblValorSubtotal.Name = "lblValorSubtotal";
            lblValorSubtotal.Size = new Size(170, 25);
            lblValorSubtotal.TabIndex = 10;
            lblValorSubtotal.Text = "R$ 0,00";
            lblValorSubtotal.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblSubtotal
            // 
            lblSubtotal.AutoSize = true;
            lblSubtotal.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblSubtotal.Location = new Point(15, 14);
            lblSubtotal.Name = "lblSubtotal";
            lblSubtotal.Size = new Size(71, 21);
            lblSubtotal.TabIndex = 9;
            lblSubtotal.Text = "Subtotal:";
            // 
            // ltPagamentos
            // 
            ltPagamentos.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ltPagamentos.FormattingEnabled = true;
            ltPagamentos.ItemHeight = 18;
            ltPagamentos.Location = new Point(12, 64);
            ltPagamentos.Name = "ltPagamentos";
            ltPagamentos.SelectionMode = SelectionMode.None;
            ltPagamentos.Size = new Size(234, 274);
            ltPagamentos.TabIndex = 4;
            ltPagamentos.TabStop = false;
            ltPagamentos.UseTabStops = false;
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(605, 52);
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
            lblCabecalho.Text = "Pagamento";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(605, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormPagamentos
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(605, 353);
            this.ControlBox = false;
            this.Controls.Add(ltPagamentos);
            this.Controls.Add(panel1);
            this.Controls.Add(txtValor);
            this.Controls.Add(lblMsg);
            this.Controls.Add(pnlCabecalho);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Margin = new Padding(4);
            this.Name = "FormPagamentos";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Pagamento";
            this.Load += new EventHandler(FormPagamentos_Load);
            this.KeyDown += new KeyEventHandler(FormPagamentos_KeyDown);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
