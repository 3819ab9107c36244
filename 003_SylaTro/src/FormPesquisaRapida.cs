/*
 * Looks up one product by a numeric code and shows its description, codes, price and promotion,
 * then loads its stock from the server in the background. The lookup is the function passed to the
 * constructor, and a null result counts as not found. Pesquisar and ConsultarEstoque share the
 * pesquisaAtual counter: each search takes a new number, and a stock answer is written only if its
 * number is still current and the form is not disposed. With KeyPreview on, Enter searches and
 * Escape closes from any focused control.
 */
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using System;
using System.Drawing;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SylaTro
{
    public class FormPesquisaRapida : Form
    {
        /// <summary>
        /// A fixed pt-BR culture makes money and quantities format the same on any machine, so
        /// 1234.5m with "C2" gives "R$ 1.234,50".
        /// </summary>
        private static readonly CultureInfo Br = CultureInfo.GetCultureInfo("pt-BR");

        /// <summary>
        /// Runs synchronously on the UI thread for each search. An exception it throws becomes an
        /// on-screen warning.
        /// </summary>
        private readonly Func<string, TSLC003> buscarProduto;
        /// <summary>
        /// Read and written only on the UI thread, because ConsultarEstoque resumes there after its
        /// await.
        /// </summary>
        private int pesquisaAtual;

        private System.ComponentModel.IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblInstrucao;
        private TextBox txtCodigo;
        private Panel pnlResultado;
        private Label lblDescricao;
        private Label lblCodigos;
        private Label lblPromocao;
        private Label lblPrecoDe;
        private Label lblPreco;
        private Label lblEstoque;
        private Label lblRodape;

        public FormPesquisaRapida(Func<string, TSLC003> buscarProduto)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);

            this.buscarProduto = buscarProduto;
        }

        private void FormPesquisaRapida_Load(object sender, EventArgs e)
        {
            lblPromocao.BackColor = EstiloPdv.Verde;
            lblPromocao.ForeColor = Color.White;

            // The form starts in the waiting state with the cursor in the code box, so the first
            // scan lands there.
            MostrarVazio();
            txtCodigo.Select();
        }

        private void FormPesquisaRapida_KeyDown(object sender, KeyEventArgs e)
        {
            // txtCodigo has no KeyDown handler, so Enter is handled here and searches whatever the
            // box holds.
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Pesquisar();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void txtCodigo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // aceita apenas dígitos e teclas de controle
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                // Handled drops the character, so letters and punctuation never reach the box,
                // while control keys such as Backspace still act.
                e.Handled = true;
            }
        }

        private void Pesquisar()
        {
            string codigo = txtCodigo.Text.Trim();
            // Blank input leaves both the display and the counter unchanged, so a pending stock
            // answer for the product on screen still arrives.
            if (codigo.Length == 0)
            {
                return;
            }

            // Cada pesquisa tem o seu número. Ao consultar o estoque no servidor (assíncrono),
            // a resposta só é mostrada se o usuário continuar na mesma pesquisa.
            int pesquisa = ++pesquisaAtual;

            // The number is taken before the lookup, so a failed or unmatched search also outdates
            // a running stock query. For example, product A is shown under number 1, then an
            // unknown code takes 2, and A's late stock answer is dropped instead of being written
            // beneath the warning.
            TSLC003 produto;
            try
            {
                produto = buscarProduto(codigo);
            }
            catch (Exception erro)
            {
                MostrarAviso(erro.Message, "");
                SelecionarCodigo();
                return;
            }

            if (produto == null)
            {
                MostrarAviso("Produto não encontrado", $"Código {codigo}");
                SelecionarCodigo();
                return;
            }

            MostrarProduto(produto);
            SelecionarCodigo();
            // ConsultarEstoque is async void and returns to this method at its first await, so the
            // next code can be scanned while the stock loads.
            ConsultarEstoque(produto, pesquisa);
        }

        private void MostrarVazio()
        {
            lblDescricao.Text = "Aguardando código";
            lblDescricao.ForeColor = EstiloPdv.Ardosia;
            lblCodigos.Text = "";
            lblPromocao.Visible = false;
            lblPrecoDe.Visible = false;
            lblPreco.Text = "";
            lblEstoque.Text = "";
        }

        /// <summary>
        /// The price, promotion and stock are hidden or blanked so that nothing from the previous
        /// product stays next to the warning.
        /// </summary>
        private void MostrarAviso(string titulo, string detalhe)
        {
            lblDescricao.Text = titulo;
            lblDescricao.ForeColor = EstiloPdv.Vermelho;
            lblCodigos.Text = detalhe;
            lblCodigos.ForeColor = EstiloPdv.Ardosia;
            lblPromocao.Visible = false;
            lblPrecoDe.Visible = false;
            lblPreco.Text = "";
            lblEstoque.Text = "";
        }

        private void MostrarProduto(TSLC003 produto)
        {
            // Falls back to descpro when descpdv is null or blank. If both are null, the ?? below
            // leaves an empty description.
            string descricao = !string.IsNullOrWhiteSpace(produto.descpdv) ? produto.descpdv : produto.descpro;
            string unidade = (produto.uni ?? "").Trim();

            lblDescricao.Text = (descricao ?? "").Trim();
            lblDescricao.ForeColor = EstiloPdv.Tinta;

            lblCodigos.Text = $"Código {produto.id}     Cód. barras {(produto.codbar ?? "").Trim()}"
                + (unidade.Length > 0 ? $"     Unidade {unidade}" : "");
            lblCodigos.ForeColor = EstiloPdv.Ardosia;

            decimal precoAtual = produto.PrecoAtual();
            // Any difference between PrecoAtual() and preco1 counts as a promotion. For example,
            // preco1 10.00 with PrecoAtual 8.50 shows "R$ 8,50 / UN" in green, the PROMOÇÃO tag
            // and a struck-out "De R$ 10,00". Equal values show the price in navy with both of the
            // others hidden.
            bool emPromocao = precoAtual != produto.preco1;

            lblPreco.Text = precoAtual.ToString("C2", Br) + (unidade.Length > 0 ? $" / {unidade}" : "");
            lblPreco.ForeColor = emPromocao ? EstiloPdv.Verde : EstiloPdv.Navy;

            lblPromocao.Visible = emPromocao;
            lblPrecoDe.Visible = emPromocao;
            lblPrecoDe.Text = "De " + produto.preco1.ToString("C2", Br);
            lblPrecoDe.ForeColor = EstiloPdv.Ardosia;
            lblPrecoDe.Left = lblPromocao.Right + 8; // cola o preço "De" na faixa de promoção

            lblEstoque.Text = ""; // será carregado do servidor logo em seguida
        }

        /// <summary>
        /// Starts on the UI thread. The two server calls run inside Task.Run so the form keeps
        /// responding, and the code after the await resumes on the UI thread, where it can set the
        /// labels.
        /// </summary>
        private async void ConsultarEstoque(TSLC003 produto, int pesquisa)
        {
            lblEstoque.Text = "Estoque: consultando...";
            lblEstoque.ForeColor = EstiloPdv.Ardosia;

            // estoque é buscado no servidor, por produto e empresa
            if (Program.empresa == null)
            {
                // With no company set there is nothing to query, so the method stops before any
                // server call.
                lblEstoque.Text = "Estoque: indisponível";
                return;
            }

            long codProduto = produto.id;
            long codEmpresa = Program.empresa.id;
            string unidade = (produto.uni ?? "").Trim();

            decimal quantidade;
            try
            {
                quantidade = await Task.Run(() =>
                {
                    long saldoId = SincServerDAL.BuscarSaldoEstoque(codProduto, codEmpresa);
                    // A saldo id of zero or less means there is no stock record, which is shown as
                    // 0 and coloured red below.
                    return saldoId > 0 ? SincServerDAL.ObterQuantidadeEstoque(saldoId) : 0m;
                });
            }
            catch
            {
                // The failure message goes through the same staleness check, so it cannot land on
                // a newer product or a closed form.
                if (IsDisposed || pesquisa != pesquisaAtual)
                {
                    return; // já buscou outro produto ou pressionou Esc
                }

                lblEstoque.Text = "Estoque: indisponível (sem conexão com o servidor)";
                lblEstoque.ForeColor = EstiloPdv.Ardosia;
                return;
            }

            // ignora a resposta se já foi buscado outro produto ou se o form foi fechado
            if (IsDisposed || pesquisa != pesquisaAtual)
            {
                return;
            }

            // For example, 12 units of "UN" reads "Estoque: 12 UN" and 0.75 of "KG" reads
            // "Estoque: 0,750 KG".
            lblEstoque.Text = "Estoque: " + FormatarQuantidade(quantidade, unidade)
                + (unidade.Length > 0 ? $" {unidade}" : "");
            lblEstoque.ForeColor = quantidade > 0 ? EstiloPdv.Tinta : EstiloPdv.Vermelho;
        }

        /// <summary>
        /// KG always gets three decimals. Other units drop the decimals only for whole numbers, so
        /// 1234 gives "1.234" and 2.5 gives "2,50". unidade arrives trimmed and non-null from
        /// ConsultarEstoque.
        /// </summary>
        private static string FormatarQuantidade(decimal qtd, string unidade)
        {
            if (unidade.Equals("KG", StringComparison.OrdinalIgnoreCase))
            {
                return qtd.ToString("N3", Br);
            }

            return qtd == Math.Truncate(qtd) ? qtd.ToString("N0", Br) : qtd.ToString("N2", Br);
        }

        /// <summary>
        /// Selecting the text lets the next scan or typing overwrite the previous code.
        /// </summary>
        private void SelecionarCodigo()
        {
            txtCodigo.Focus();
            txtCodigo.SelectAll();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// txtCodigo accepts at most 20 characters. lblPrecoDe's struck-out font marks the old
        /// price, and KeyPreview sends Enter and Escape to FormPesquisaRapida_KeyDown.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            lblInstrucao = new Label();
            txtCodigo = new TextBox();
            pnlResultado = new Panel();
            lblEstoque = new Label();
            lblPreco = new Label();
            lblPrecoDe = new Label();
            lblPromocao = new Label();
            lblCodigos = new Label();
            lblDescricao = new Label();
            lblRodape = new Label();
            pnlCabecalho.SuspendLayout();
            pnlResultado.SuspendLayout();
            SuspendLayout();
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(640, 52);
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
            lblCabecalho.Size = new Size(155, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Pesquisa Rápida";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(640, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // lblInstrucao
            // 
            lblInstrucao.AutoSize = true;
            lblInstrucao.Location = new Point(22, 68);
            lblInstrucao.Name = "lblInstrucao";
            lblInstrucao.Size = new Size(311, 17);
            lblInstrucao.TabIndex = 2;
            lblInstrucao.Text = "Passe o código de barras ou digite e tecle Enter";
            // 
            // txtCodigo
            // 
            txtCodigo.BorderStyle = BorderStyle.FixedSingle;
            txtCodigo.Font = new Font("Segoe UI", 18F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtCodigo.Location = new Point(24, 90);
            txtCodigo.MaxLength = 20;
            txtCodigo.Name = "txtCodigo";
            txtCodigo.Size = new Size(592, 39);
            txtCodigo.TabIndex = 0;
            txtCodigo.KeyPress += txtCodigo_KeyPress;
            // 
            // pnlResultado
            // 
            pnlResultado.BackColor = Color.White;
            pnlResultado.BorderStyle = BorderStyle.FixedSingle;
            pnlResultado.Controls.Add(lblEstoque);
            pnlResultado.Controls.Add(lblPreco);
            pnlResultado.Controls.Add(lblPrecoDe);
            pnlResultado.Controls.Add(lblPromocao);
            pnlResultado.Controls.Add(lblCodigos);
            pnlResultado.Controls.Add(lblDescricao);
            pnlResultado.Location = new Point(24, 144);
            pnlResultado.Name = "pnlResultado";
            pnlResultado.Size = new Size(592, 232);
            pnlResultado.TabIndex = 3;
            // 
            // lblDescricao
            // 
            lblDescricao.AutoEllipsis = true;
            lblDescricao.Font = new Font("Segoe UI", 18F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblDescricao.Location = new Point(14, 12);
            lblDescricao.Name = "lblDescricao";
            lblDescricao.Size = new Size(562, 36);
            lblDescricao.TabIndex = 0;
            lblDescricao.Text = "Aguardando código";
            // 
            // lblCodigos
            // 
            lblCodigos.AutoEllipsis = true;
            lblCodigos.Location = new Point(17, 50);
            lblCodigos.Name = "lblCodigos";
            lblCodigos.Size = new Size(559, 20);
            lblCodigos.TabIndex = 1;
            // 
            // lblPromocao
            // 
            lblPromocao.AutoSize = true;
            lblPromocao.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblPromocao.Location = new Point(17, 88);
            lblPromocao.Name = "lblPromocao";
            lblPromocao.Padding = new Padding(6, 2, 6, 2);
            lblPromocao.Size = new Size(88, 21);
            lblPromocao.TabIndex = 2;
            lblPromocao.Text = "PROMOÇÃO";
            lblPromocao.Visible = false;
            // 
            // lblPrecoDe
            // 
            lblPrecoDe.AutoSize = true;
            lblPrecoDe.Font = new Font("Segoe UI", 11.25F, FontStyle.Strikeout, GraphicsUnit.Point, 0);
            lblPrecoDe.Location = new Point(112, 88);
            lblPrecoDe.Name = "lblPrecoDe";
            lblPrecoDe.Size = new Size(90, 20);
            lblPrecoDe.TabIndex = 3;
            lblPrecoDe.Visible = false;
            // 
            // lblPreco
            // 
            lblPreco.AutoEllipsis = true;
            lblPreco.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblPreco.Location = new Point(10, 110);
            lblPreco.Name = "lblPreco";
            lblPreco.Size = new Size(566, 66);
            lblPreco.TabIndex = 4;
            // 
            // lblEstoque
            // 
            lblEstoque.AutoEllipsis = true;
            lblEstoque.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblEstoque.Location = new Point(15, 184);
            lblEstoque.Name = "lblEstoque";
            lblEstoque.Size = new Size(561, 30);
            lblEstoque.TabIndex = 5;
            // 
            // lblRodape
            // 
            lblRodape.AutoSize = true;
            lblRodape.Location = new Point(22, 388);
            lblRodape.Name = "lblRodape";
            lblRodape.Size = new Size(162, 17);
            lblRodape.TabIndex = 4;
            lblRodape.Text = "Enter - Pesquisar     ESC - Sair";
            // 
            // FormPesquisaRapida
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(640, 420);
            Controls.Add(lblRodape);
            Controls.Add(pnlResultado);
            Controls.Add(txtCodigo);
            Controls.Add(lblInstrucao);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormPesquisaRapida";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Pesquisa Rápida";
            Load += FormPesquisaRapida_Load;
            KeyDown += FormPesquisaRapida_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            pnlResultado.ResumeLayout(false);
            pnlResultado.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
