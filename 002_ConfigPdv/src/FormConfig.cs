/*
 * Edits the PDV configuration in a tabbed Windows Forms window. On Load the form fetches one
 * ConfigManager.Config object, and CarregarCampos copies its fields into the controls. Salvar runs
 * LerCampos to copy the controls back into that same object, checks the terminal with
 * TerminalNumero, and hands the object to ConfigManager.storage. Numeric fields pass through
 * Numero, which clamps them to the control's range, and lists map stored ints to item positions
 * through Opcao and OpcaoLida. Three flags (envioXml, perguntaCpf and inativaComanda) are stored
 * inverted, so 0 means the box is checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ConfigPdv
{
    /// <summary>
    /// Janela principal do ConfigPdv. Abre o config.enc desta pasta, edita cada campo que o PDV lê
    /// e grava o objeto inteiro, de modo que os campos sem editor mantêm seus valores.
    /// </summary>
    public class FormConfig : Form
    {
        /// <summary>
        /// Null until FormConfig_Load runs; LerCampos, Salvar and btnTotSat_Click all dereference
        /// it, so they depend on Load having happened first.
        /// </summary>
        private ConfigManager.Config cfg;
        // Claro tem o mesmo valor de padrao: Distinct evita "Azul (padrão)" duas vezes.
        private List<TemaPdv> temas = Enum.GetValues(typeof(TemaPdv)).Cast<TemaPdv>().Distinct().ToList();

        private System.ComponentModel.IContainer components;
        private TabControl abas;
        private TabPage abaConexao;
        private TabPage abaTerminal;
        private TabPage abaFiscal;
        private TabPage abaImpressao;
        private TabPage abaTef;
        private TabPage abaPerifericos;
        private TabPage abaPagamentos;
        private TabPage abaVenda;
        private TabPage abaCaixa;
        private GroupBox grpBalanca;
        private Button btnSalvar;
        private Button btnCertificado;
        private Button btnTotSat;

        private TextBox txtHost;
        private TextBox txtPorta;
        private TextBox txtUsuario;
        private TextBox txtSenha;
        private TextBox txtBanco;

        private NumericUpDown numEmpresa;
        private TextBox txtTerminal;
        private TextBox txtConta;
        private ComboBox cbModo;
        private ComboBox cbTema;

        private ComboBox cbModeloFiscal;
        private ComboBox cbAmbiente;
        private NumericUpDown numSerie;
        private TextBox txtIdCsc;
        private TextBox txtCsc;
        private TextBox txtCertificado;
        private TextBox txtTotSat;
        private CheckBox chkEnvioXml;

        private NumericUpDown numModeloImpressora;
        private TextBox txtImpressora;
        private CheckBox chkPerguntaImpressao;
        private CheckBox chkFicha;
        private ComboBox cbModeloPrazo;
        private NumericUpDown numViasPrazo;
        private CheckBox chkLogoMcr;

        private CheckBox chkTef;
        private TextBox txtIpSitef;
        private TextBox txtLojaSitef;
        private TextBox txtTerminalSitef;
        private CheckBox chkQrcodeTela;

        private CheckBox chkBalanca;
        private NumericUpDown numTipoBalanca;
        private NumericUpDown numPortaBalanca;
        private NumericUpDown numVBalanca;
        private CheckBox chkTecladoSmak;

        private NumericUpDown numFormaDinheiro;
        private NumericUpDown numFormaCredito;
        private NumericUpDown numFormaDebito;
        private NumericUpDown numFormaConvenio;
        private NumericUpDown numFormaPix;
        private NumericUpDown numFormaVoucher;
        private CheckBox chkPagamentoRapido;

        private CheckBox chkPerguntaCpf;
        private CheckBox chkBuscaCodigoInt;
        private CheckBox chkPesquisaRapida;
        private NumericUpDown numDiversos;
        private NumericUpDown numAcrescim;
        private CheckBox chkInativaComanda;

        private ComboBox cbTransferencia;
        private CheckBox chkDesligarEncerrar;

        public FormConfig()
        {
            // Builds and lays out every control and attaches the Load handler; no configuration is
            // read here, so the controls hold their defaults until Load.
            InitializeComponent();
        }

        private void FormConfig_Load(object sender, EventArgs e)
        {
            // Runs after InitializeComponent, so every control that CarregarCampos writes to
            // already exists.
            cfg = ConfigManager.getStorage();
            CarregarCampos();
        }

        /// <summary>
        /// Copies each stored value into its control. The boxes tested with == 1 show any other
        /// stored value as unchecked, and LerCampos saves it back as 0; logoMcr instead treats any
        /// nonzero value as checked. Clamping by Numero also changes what gets saved: a stored
        /// tipoBalanca of 0 shows as 1, the control's minimum, and LerCampos then writes 1.
        /// </summary>
        private void CarregarCampos()
        {
            txtHost.Text = cfg.host;
            txtPorta.Text = cfg.porta;
            txtUsuario.Text = cfg.usuario;
            txtSenha.Text = cfg.senha;
            txtBanco.Text = cfg.banco;

            Numero(numEmpresa, cfg.empresa);
            txtTerminal.Text = cfg.terminal;
            txtConta.Text = cfg.conta;
            Opcao(cbModo, cfg.modo);
            // temas holds each distinct enum value in ascending order, so the index is found by
            // value: tema 1 (Grafite) gives index 1. A value with no enum member gives -1, which
            // leaves no selection, and LerCampos then keeps the stored tema.
            cbTema.SelectedIndex = temas.IndexOf((TemaPdv)cfg.tema);

            Opcao(cbModeloFiscal, cfg.modeloFiscal);
            Opcao(cbAmbiente, cfg.ambientefiscal);
            Numero(numSerie, cfg.serie);
            txtIdCsc.Text = cfg.idCsc;
            txtCsc.Text = cfg.csc;
            txtCertificado.Text = cfg.certificado;
            // The box is read-only and LerCampos never parses it; totSat changes only through
            // btnTotSat_Click, which writes cfg directly. N2 formats with the current culture.
            txtTotSat.Text = cfg.totSat.ToString("N2");
            // Envio online do XML ligado quando envioXml é 0.
            chkEnvioXml.Checked = cfg.envioXml == 0;

            Numero(numModeloImpressora, cfg.modeloImpressora);
            txtImpressora.Text = cfg.impressora;
            chkPerguntaImpressao.Checked = cfg.perguntaImpressao == 1;
            chkFicha.Checked = cfg.ficha == 1;
            // Any nonzero modeloPrazo selects the second item, and saving writes the item index,
            // so a stored 5 becomes 1 after a save.
            Opcao(cbModeloPrazo, cfg.modeloPrazo == 0 ? 0 : 1);
            Numero(numViasPrazo, cfg.viasPrazo);
            chkLogoMcr.Checked = cfg.logoMcr != 0;

            chkTef.Checked = cfg.tef == 1;
            txtIpSitef.Text = cfg.ipSitef;
            txtLojaSitef.Text = cfg.lojaSitef;
            txtTerminalSitef.Text = cfg.terminalSitef;
            chkQrcodeTela.Checked = cfg.qrcodeTela == 1;

            chkBalanca.Checked = cfg.balanca == 1;
            Numero(numTipoBalanca, cfg.tipoBalanca);
            Numero(numPortaBalanca, cfg.portaBalanca);
            Numero(numVBalanca, cfg.vBalanca);
            chkTecladoSmak.Checked = cfg.tecladoSmak == 1;

            Numero(numFormaDinheiro, cfg.formaDinheiro);
            Numero(numFormaCredito, cfg.formaCredito);
            Numero(numFormaDebito, cfg.formaDebito);
            Numero(numFormaConvenio, cfg.formaConvenio);
            Numero(numFormaPix, cfg.formaPix);
            Numero(numFormaVoucher, cfg.formaVoucher);
            chkPagamentoRapido.Checked = cfg.pagamentoRapido == 1;

            // perguntaCpf e inativaComanda valem quando são 0.
            chkPerguntaCpf.Checked = cfg.perguntaCpf == 0;
            chkBuscaCodigoInt.Checked = cfg.buscaCodigoInt == 1;
            chkPesquisaRapida.Checked = cfg.pesquisaRapida == 1;
            Numero(numDiversos, cfg.diversos);
            Numero(numAcrescim, cfg.acrescim);
            chkInativaComanda.Checked = cfg.inativaComanda == 0;

            Opcao(cbTransferencia, cfg.transferencia);
            chkDesligarEncerrar.Checked = cfg.desligarEncerrar == 1;
        }

        private void LerCampos()
        {
            cfg.host = txtHost.Text.Trim();
            cfg.porta = txtPorta.Text.Trim();
            cfg.usuario = txtUsuario.Text.Trim();
            // Unlike the other text fields, the password is not trimmed, so leading or trailing
            // spaces stay part of it.
            cfg.senha = txtSenha.Text;
            cfg.banco = txtBanco.Text.Trim();

            cfg.empresa = (int)numEmpresa.Value;
            cfg.terminal = txtTerminal.Text.Trim();
            cfg.conta = txtConta.Text.Trim();
            // OpcaoLida returns the previous value when the list has no selection, which preserves
            // stored values that Opcao could not show.
            cfg.modo = OpcaoLida(cbModo, cfg.modo);
            // Skipped when IndexOf found no theme, so an unknown tema survives the save.
            if (cbTema.SelectedIndex >= 0)
                cfg.tema = (int)temas[cbTema.SelectedIndex];

            cfg.modeloFiscal = OpcaoLida(cbModeloFiscal, cfg.modeloFiscal);
            cfg.ambientefiscal = OpcaoLida(cbAmbiente, cfg.ambientefiscal);
            cfg.serie = (int)numSerie.Value;
            cfg.idCsc = txtIdCsc.Text.Trim();
            cfg.csc = txtCsc.Text.Trim();
            cfg.certificado = txtCertificado.Text.Trim();
            // Inverse of CarregarCampos: a checked box stores 0.
            cfg.envioXml = chkEnvioXml.Checked ? 0 : 1;

            cfg.modeloImpressora = (int)numModeloImpressora.Value;
            cfg.impressora = txtImpressora.Text.Trim();
            cfg.perguntaImpressao = chkPerguntaImpressao.Checked ? 1 : 0;
            cfg.ficha = chkFicha.Checked ? 1 : 0;
            cfg.modeloPrazo = OpcaoLida(cbModeloPrazo, cfg.modeloPrazo);
            cfg.viasPrazo = (int)numViasPrazo.Value;
            cfg.logoMcr = chkLogoMcr.Checked ? 1 : 0;

            cfg.tef = chkTef.Checked ? 1 : 0;
            cfg.ipSitef = txtIpSitef.Text.Trim();
            cfg.lojaSitef = txtLojaSitef.Text.Trim();
            cfg.terminalSitef = txtTerminalSitef.Text.Trim();
            cfg.qrcodeTela = chkQrcodeTela.Checked ? 1 : 0;

            cfg.balanca = chkBalanca.Checked ? 1 : 0;
            cfg.tipoBalanca = (int)numTipoBalanca.Value;
            cfg.portaBalanca = (int)numPortaBalanca.Value;
            cfg.vBalanca = (int)numVBalanca.Value;
            cfg.tecladoSmak = chkTecladoSmak.Checked ? 1 : 0;

            cfg.formaDinheiro = (int)numFormaDinheiro.Value;
            cfg.formaCredito = (int)numFormaCredito.Value;
            cfg.formaDebito = (int)numFormaDebito.Value;
            cfg.formaConvenio = (int)numFormaConvenio.Value;
            cfg.formaPix = (int)numFormaPix.Value;
            cfg.formaVoucher = (int)numFormaVoucher.Value;
            cfg.pagamentoRapido = chkPagamentoRapido.Checked ? 1 : 0;

            // Same inversion for perguntaCpf and inativaComanda: checked stores 0, unchecked
            // stores 1.
            cfg.perguntaCpf = chkPerguntaCpf.Checked ? 0 : 1;
            cfg.buscaCodigoInt = chkBuscaCodigoInt.Checked ? 1 : 0;
            cfg.pesquisaRapida = chkPesquisaRapida.Checked ? 1 : 0;
            // numDiversos allows up to 999999999999, which fits in a long; acrescim stays a
            // decimal with the two places set on numAcrescim.
            cfg.diversos = (long)numDiversos.Value;
            cfg.acrescim = numAcrescim.Value;
            cfg.inativaComanda = chkInativaComanda.Checked ? 0 : 1;

            cfg.transferencia = OpcaoLida(cbTransferencia, cfg.transferencia);
            cfg.desligarEncerrar = chkDesligarEncerrar.Checked ? 1 : 0;
        }

        /// <summary>
        /// Grava o config.enc. Um terminal não numérico lança InvalidOperationException
        /// ("... Corrija no ConfigPdv.") e nada é gravado.
        /// </summary>
        public void Salvar()
        {
            // LerCampos changes cfg before the terminal check, so when TerminalNumero throws, the
            // in-memory object already holds the edits even though nothing was written.
            LerCampos();
            cfg.TerminalNumero();
            ConfigManager.storage(cfg);
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                Salvar();
                MessageBox.Show("Configurações salvas.", "ConfigPdv", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (InvalidOperationException ex)
            {
                // After showing the message, the handler switches to the Terminal tab and focuses
                // txtTerminal, the field the check is about. Other exception types are not caught
                // here and leave the handler.
                MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                abas.SelectedTab = abaTerminal;
                txtTerminal.Focus();
            }
        }

        private void btnCertificado_Click(object sender, EventArgs e)
        {
            using (var frm = new FormCertificados())
            {
                // The dialog result is not examined; only frm.serial decides whether the field
                // changes.
                frm.ShowDialog();
                // serial fica "" quando o usuário cancela.
                if (!string.IsNullOrEmpty(frm.serial))
                    txtCertificado.Text = frm.serial;
            }
        }

        private void btnTotSat_Click(object sender, EventArgs e)
        {
            using (var frm = new FormTotSat(cfg.totSat))
            {
                frm.ShowDialog();
                // Esc devolve o valor original.
                cfg.totSat = frm.valor;
                // cfg is updated at once, but nothing is persisted until Salvar runs.
                txtTotSat.Text = cfg.totSat.ToString("N2");
            }
        }

        // Valores fora da faixa do campo ficam no limite mais próximo.
        private static void Numero(NumericUpDown campo, decimal valor)
        {
            // Example: viasPrazo 12 in the 0 to 9 field becomes 9, and -3 becomes 0.
            campo.Value = Math.Max(campo.Minimum, Math.Min(campo.Maximum, valor));
        }

        // Nas listas, a posição do item é o valor gravado; um valor sem item fica sem seleção e é mantido.
        private static void Opcao(ComboBox campo, int valor)
        {
            // Example: transferencia 4 with four items (indices 0 to 3) gives -1, an empty
            // selection.
            campo.SelectedIndex = valor >= 0 && valor < campo.Items.Count ? valor : -1;
        }

        private static int OpcaoLida(ComboBox campo, int atual)
        {
            // Returns the current selection index, or atual when nothing is selected.
            return campo.SelectedIndex >= 0 ? campo.SelectedIndex : atual;
        }

        // Rótulo à esquerda e campo à direita, uma linha por campo; a caixa de marcar leva o próprio texto.
        private static void Campo(Control pai, int linha, string rotulo, Control campo, int largura = 260)
        {
            // Each row is 32 pixels tall starting at 20, so row 5 sits at y 180. Labels go 3
            // pixels lower to line up with the field text, and fields start at x 200.
            int y = 20 + linha * 32;
            if (campo is CheckBox)
            {
                campo.Text = rotulo;
                campo.AutoSize = true;
                campo.Location = new Point(12, y);
            }
            else
            {
                pai.Controls.Add(new Label { Text = rotulo, AutoSize = true, Location = new Point(12, y + 3) });
                campo.Location = new Point(200, y);
                campo.Width = largura;
            }
            pai.Controls.Add(campo);
        }

        private static NumericUpDown NovoNumero(string nome, decimal minimo, decimal maximo)
        {
            // No DecimalPlaces is set, so the field shows whole numbers; numAcrescim sets 2 places
            // afterwards.
            return new NumericUpDown { Name = nome, Minimum = minimo, Maximum = maximo };
        }

        private static ComboBox NovaLista(string nome, params string[] itens)
        {
            // DropDownList blocks typed text, so SelectedIndex is the only value a list can hold,
            // which fits the rule that position is the stored value.
            var lista = new ComboBox { Name = nome, DropDownStyle = ComboBoxStyle.DropDownList };
            lista.Items.AddRange(itens);
            return lista;
        }

        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components; the child controls are disposed
            // through base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, places it with Campo in one of nine tabs, and wires the Click and
        /// Load handlers. The two "..." buttons sit at x 424, right of the 220-wide fields in rows
        /// 5 and 6 (y 180 and 212), level with the certificate and the daily limit. The scale
        /// fields use rows 0 to 3 inside grpBalanca, and chkTecladoSmak uses row 5 of its tab so it
        /// falls below the group, which ends at y 156.
        /// </summary>
        private void InitializeComponent()
        {
            abas = new TabControl();
            abaConexao = new TabPage();
            abaTerminal = new TabPage();
            abaFiscal = new TabPage();
            abaImpressao = new TabPage();
            abaTef = new TabPage();
            abaPerifericos = new TabPage();
            abaPagamentos = new TabPage();
            abaVenda = new TabPage();
            abaCaixa = new TabPage();
            grpBalanca = new GroupBox();
            btnSalvar = new Button();
            btnCertificado = new Button();
            btnTotSat = new Button();

            txtHost = new TextBox { Name = "txtHost" };
            txtPorta = new TextBox { Name = "txtPorta" };
            txtUsuario = new TextBox { Name = "txtUsuario" };
            txtSenha = new TextBox { Name = "txtSenha", PasswordChar = '*' };
            txtBanco = new TextBox { Name = "txtBanco" };

            numEmpresa = NovoNumero("numEmpresa", 0, 99999);
            txtTerminal = new TextBox { Name = "txtTerminal", MaxLength = 10 };
            txtConta = new TextBox { Name = "txtConta" };
            cbModo = NovaLista("cbModo", "Caixa", "Autoatendimento");
            cbTema = NovaLista("cbTema", temas.Select(TemaPdvNome.De).ToArray());

            cbModeloFiscal = NovaLista("cbModeloFiscal", "Não emite", "NFC-e", "Outro (somente imprime)");
            cbAmbiente = NovaLista("cbAmbiente", "Produção", "Homologação");
            numSerie = NovoNumero("numSerie", 0, 999);
            txtIdCsc = new TextBox { Name = "txtIdCsc" };
            txtCsc = new TextBox { Name = "txtCsc" };
            txtCertificado = new TextBox { Name = "txtCertificado" };
            txtTotSat = new TextBox { Name = "txtTotSat", ReadOnly = true, TextAlign = HorizontalAlignment.Right };
            chkEnvioXml = new CheckBox { Name = "chkEnvioXml" };

            numModeloImpressora = NovoNumero("numModeloImpressora", 0, 7);
            txtImpressora = new TextBox { Name = "txtImpressora" };
            chkPerguntaImpressao = new CheckBox { Name = "chkPerguntaImpressao" };
            chkFicha = new CheckBox { Name = "chkFicha" };
            cbModeloPrazo = NovaLista("cbModeloPrazo", "Modelo 1", "Modelo 2");
            numViasPrazo = NovoNumero("numViasPrazo", 0, 9);
            chkLogoMcr = new CheckBox { Name = "chkLogoMcr" };

            chkTef = new CheckBox { Name = "chkTef" };
            txtIpSitef = new TextBox { Name = "txtIpSitef" };
            txtLojaSitef = new TextBox { Name = "txtLojaSitef", MaxLength = 8 };
            txtTerminalSitef = new TextBox { Name = "txtTerminalSitef", MaxLength = 8 };
            chkQrcodeTela = new CheckBox { Name = "chkQrcodeTela" };

            chkBalanca = new CheckBox { Name = "chkBalanca" };
            numTipoBalanca = NovoNumero("numTipoBalanca", 1, 11);
            numPortaBalanca = NovoNumero("numPortaBalanca", 0, 255);
            numVBalanca = NovoNumero("numVBalanca", 0, 921600);
            chkTecladoSmak = new CheckBox { Name = "chkTecladoSmak" };

            numFormaDinheiro = NovoNumero("numFormaDinheiro", 0, 9999);
            numFormaCredito = NovoNumero("numFormaCredito", 0, 9999);
            numFormaDebito = NovoNumero("numFormaDebito", 0, 9999);
            numFormaConvenio = NovoNumero("numFormaConvenio", 0, 9999);
            numFormaPix = NovoNumero("numFormaPix", 0, 9999);
            numFormaVoucher = NovoNumero("numFormaVoucher", 0, 9999);
            chkPagamentoRapido = new CheckBox { Name = "chkPagamentoRapido" };

            chkPerguntaCpf = new CheckBox { Name = "chkPerguntaCpf" };
            chkBuscaCodigoInt = new CheckBox { Name = "chkBuscaCodigoInt" };
            chkPesquisaRapida = new CheckBox { Name = "chkPesquisaRapida" };
            numDiversos = NovoNumero("numDiversos", 0, 999999999999);
            numAcrescim = NovoNumero("numAcrescim", 0, 100);
            numAcrescim.DecimalPlaces = 2;
            chkInativaComanda = new CheckBox { Name = "chkInativaComanda" };

            cbTransferencia = NovaLista("cbTransferencia", "Não pede conta", "Na sangria", "No fechamento", "Na sangria e no fechamento");
            chkDesligarEncerrar = new CheckBox { Name = "chkDesligarEncerrar" };

            abas.SuspendLayout();
            grpBalanca.SuspendLayout();
            SuspendLayout();

            Campo(abaConexao, 0, "Servidor MySQL", txtHost);
            Campo(abaConexao, 1, "Porta", txtPorta, 120);
            Campo(abaConexao, 2, "Usuário", txtUsuario);
            Campo(abaConexao, 3, "Senha", txtSenha);
            Campo(abaConexao, 4, "Banco", txtBanco);

            Campo(abaTerminal, 0, "Empresa", numEmpresa, 120);
            Campo(abaTerminal, 1, "Terminal (10 dígitos)", txtTerminal, 120);
            Campo(abaTerminal, 2, "Conta do caixa", txtConta, 120);
            Campo(abaTerminal, 3, "Modo", cbModo);
            Campo(abaTerminal, 4, "Tema", cbTema);

            Campo(abaFiscal, 0, "Modelo fiscal", cbModeloFiscal);
            Campo(abaFiscal, 1, "Ambiente", cbAmbiente);
            Campo(abaFiscal, 2, "Série NFC-e", numSerie, 120);
            Campo(abaFiscal, 3, "Id CSC", txtIdCsc);
            Campo(abaFiscal, 4, "CSC", txtCsc);
            Campo(abaFiscal, 5, "Certificado (série)", txtCertificado, 220);
            Campo(abaFiscal, 6, "Limite fiscal diário (0 = tudo)", txtTotSat, 220);
            Campo(abaFiscal, 7, "Enviar XML online", chkEnvioXml);

            btnCertificado.Location = new Point(424, 179);
            btnCertificado.Name = "btnCertificado";
            btnCertificado.Size = new Size(36, 27);
            btnCertificado.Text = "...";
            btnCertificado.Click += new EventHandler(btnCertificado_Click);
            abaFiscal.Controls.Add(btnCertificado);

            btnTotSat.Location = new Point(424, 211);
            btnTotSat.Name = "btnTotSat";
            btnTotSat.Size = new Size(36, 27);
            btnTotSat.Text = "...";
            btnTotSat.Click += new EventHandler(btnTotSat_Click);
            abaFiscal.Controls.Add(btnTotSat);

            Campo(abaImpressao, 0, "Modelo da impressora (0 a 7)", numModeloImpressora, 120);
            Campo(abaImpressao, 1, "Impressora", txtImpressora);
            Campo(abaImpressao, 2, "Perguntar antes de imprimir", chkPerguntaImpressao);
            Campo(abaImpressao, 3, "Imprimir fichas na venda não fiscal", chkFicha);
            Campo(abaImpressao, 4, "Comprovante a prazo", cbModeloPrazo);
            Campo(abaImpressao, 5, "Vias a prazo", numViasPrazo, 120);
            Campo(abaImpressao, 6, "Mostrar logo", chkLogoMcr);

            Campo(abaTef, 0, "TEF SiTef ligado", chkTef);
            Campo(abaTef, 1, "IP SiTef", txtIpSitef);
            Campo(abaTef, 2, "Loja SiTef", txtLojaSitef, 120);
            Campo(abaTef, 3, "Terminal SiTef", txtTerminalSitef, 120);
            Campo(abaTef, 4, "QR Code PIX na tela", chkQrcodeTela);

            Campo(grpBalanca, 0, "Etiquetas de balança", chkBalanca);
            Campo(grpBalanca, 1, "Tipo de etiqueta", numTipoBalanca, 120);
            Campo(grpBalanca, 2, "Porta (COM, 0 = sem balança)", numPortaBalanca, 120);
            Campo(grpBalanca, 3, "Velocidade", numVBalanca, 120);
            grpBalanca.Location = new Point(6, 6);
            grpBalanca.Name = "grpBalanca";
            grpBalanca.Size = new Size(576, 150);
            grpBalanca.Text = "Balança";
            abaPerifericos.Controls.Add(grpBalanca);
            Campo(abaPerifericos, 5, "Teclado Smak", chkTecladoSmak);

            Campo(abaPagamentos, 0, "Dinheiro", numFormaDinheiro, 120);
            Campo(abaPagamentos, 1, "Crédito", numFormaCredito, 120);
            Campo(abaPagamentos, 2, "Débito", numFormaDebito, 120);
            Campo(abaPagamentos, 3, "Convênio", numFormaConvenio, 120);
            Campo(abaPagamentos, 4, "PIX", numFormaPix, 120);
            Campo(abaPagamentos, 5, "Voucher", numFormaVoucher, 120);
            Campo(abaPagamentos, 6, "Atalho registra o pagamento na hora", chkPagamentoRapido);

            Campo(abaVenda, 0, "Perguntar CPF", chkPerguntaCpf);
            Campo(abaVenda, 1, "Buscar também pelo código interno", chkBuscaCodigoInt);
            Campo(abaVenda, 2, "Pesquisa rápida", chkPesquisaRapida);
            Campo(abaVenda, 3, "Produto diversos (código)", numDiversos, 120);
            Campo(abaVenda, 4, "Acréscimo (%)", numAcrescim, 120);
            Campo(abaVenda, 5, "Inativar comanda ao fechar", chkInativaComanda);

            Campo(abaCaixa, 0, "Transferência para conta", cbTransferencia);
            Campo(abaCaixa, 1, "Oferecer desligar o PC ao encerrar", chkDesligarEncerrar);

            abaConexao.Text = "Conexão";
            abaTerminal.Text = "Terminal";
            abaFiscal.Text = "Fiscal";
            abaImpressao.Text = "Impressão";
            abaTef.Text = "TEF";
            abaPerifericos.Text = "Periféricos";
            abaPagamentos.Text = "Pagamentos";
            abaVenda.Text = "Venda";
            abaCaixa.Text = "Caixa";

            abas.Controls.AddRange(new Control[] { abaConexao, abaTerminal, abaFiscal, abaImpressao, abaTef, abaPerifericos, abaPagamentos, abaVenda, abaCaixa });
            abas.Location = new Point(12, 12);
            abas.Name = "abas";
            abas.SelectedIndex = 0;
            abas.Size = new Size(600, 370);
            abas.TabIndex = 0;

            btnSalvar.Location = new Point(492, 392);
            btnSalvar.Name = "btnSalvar";
            btnSalvar.Size = new Size(120, 32);
            btnSalvar.TabIndex = 1;
            btnSalvar.Text = "Salvar";
            btnSalvar.Click += new EventHandler(btnSalvar_Click);

            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(624, 436);
            Controls.Add(abas);
            Controls.Add(btnSalvar);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Margin = new Padding(4, 4, 4, 4);
            MaximizeBox = false;
            Name = "FormConfig";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ConfigPdv - Configurações do PDV";
            Load += new EventHandler(FormConfig_Load);
            grpBalanca.ResumeLayout(false);
            abas.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
