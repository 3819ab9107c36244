/*
 * Runs the point-of-sale screen: the register state (open and free, busy with a sale, closed), the
 * cart of sale items, the totals, payment, cancellations and the function-key and touch options.
 * Codes typed or scanned into txtCodigo go through AdicionaProduto, which finds the product,
 * including scale-label barcodes and live scale readings. It saves each item with
 * VendaDAL.InserirProdutoTemp, so VerificarVendaAberta can reload the sale at start-up, and then
 * redraws the grid and totals through CalculaTotal. Most actions take the shared executando flag
 * through IniciarExecucao and release it in FinalizarExecucao, so a second key or button press is
 * ignored while a dialog or background task is running. ProcessarPagamento applies promotions,
 * shows FormPagamentos and passes the cart to RegistrarVenda, which saves, prints and may emit the
 * NFC-e on a worker thread. CaixaLivre then resets the screen.
 */
using MySql.Data.MySqlClient;
using SylaTro.DAL;
using SylaTro.Components;
using SylaTro.Impressao;
using SylaTro.Models.Mysql;
using SylaTro.Models.Sqlite;
using SylaTro.Promocao;
using SylaTro.Fiscal;
using SylaTro.Touch;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.IO.Ports;
using SylaTro.Balanca;
using SylaTro.Teclados;

namespace SylaTro
{
    public partial class FormCaixa : Form
    {
        /// <summary>
        /// Static fonts assigned by EstilizarGrid to the header, the normal cells and the three
        /// value columns. Being static readonly, they are built once for the type rather than once
        /// for each form.
        /// </summary>
        private static readonly Font FonteGrid = new Font("Segoe UI", 13f);
        private static readonly Font FonteGridDestaque = new Font("Segoe UI", 13f, FontStyle.Bold);
        private static readonly Font FonteGridCabecalho = new Font("Segoe UI", 12f, FontStyle.Bold);

        /// <summary>
        /// Started at the end of InicializarCaixa and stopped in FormCaixa_FormClosing.
        /// </summary>
        private readonly SincronizadorPdv sincronizador = new SincronizadorPdv();
        private Timer relogio;
        /// <summary>
        /// Quantity for the next item. AlterarQuant, the '*' key, a scale-label barcode or a live
        /// scale reading set it. AdicionaProdutoInternoAsync reads it when it builds the item and
        /// puts it back to 1 afterwards.
        /// </summary>
        private decimal quant = 1;
        /// <summary>
        /// Every item of the current sale, including items marked cancelled with exclui "S".
        /// GetProdutos() filters those out for the grid and the totals, and GetProdutos(true) keeps
        /// them.
        /// </summary>
        private List<TSLV011> produtos = new List<TSLV011>();
        /// <summary>
        /// The open register record. A null value means the register is closed, and most sale
        /// actions return at once when it is null.
        /// </summary>
        private TSM005 caixa;
        private TSLC004 usuario;
        /// <summary>
        /// Document number returned by FormCpf. A length of 11 or 14 characters picks the customer
        /// lookup in RegistrarVenda and makes the sale fiscal.
        /// </summary>
        private string cpf = "";
        /// <summary>
        /// The four totals below are rewritten by every CalculaTotal call. Payment, discount and
        /// cancellation read them afterwards, so those callers recalculate first.
        /// </summary>
        private decimal valorSubtotal = 0;
        private decimal valorDesc = 0;
        private decimal valorTotal = 0;
        private decimal valorAcrescim = 0;
        /// <summary>
        /// poracre is the surcharge percentage copied from the configuration while taxa is on.
        /// desconto is the whole-sale discount from FormDesconto, which is added on top of the item
        /// discounts.
        /// </summary>
        private decimal poracre = 0;
        private decimal desconto = 0;
        /// <summary>
        /// zerarTroco is set after a payment that gave change and cleared when the next item is
        /// read. nLimpaTeclado skips one display echo in txtCodigo_TextChanged. executando is the
        /// guard used by IniciarExecucao.
        /// </summary>
        private bool zerarTroco;
        private bool nLimpaTeclado;
        private bool executando;
        private bool taxa = false;
        /// <summary>
        /// Customer count for the open register. It is loaded from the register record and raised
        /// by one for each sale that RegistrarVenda saves.
        /// </summary>
        private int clientes = 0;
        /// <summary>
        /// Sale saved most recently by RegistrarVenda. It is the only sale CancelarUltimaVenda can
        /// cancel, and it is cleared after cancelling and when the register closes.
        /// </summary>
        private TSLV010 ultimaVenda;
        /// <summary>
        /// Set from the question in FecharAplicacao and read in FormCaixa_FormClosing to run
        /// DesligarComputador.
        /// </summary>
        private bool desligarAoFechar;
        #region Layout

        /// <summary>
        /// Strip showing the previous sale inside panelSubtotal while the cart is empty. It is
        /// fitted into the panel by the constructor and filled by ProcessarPagamento.
        /// </summary>
        private readonly PainelUltimaVenda painelUltimaVenda = new PainelUltimaVenda();
        /// <summary>
        /// Widest preferred width of the Code column seen so far. It only grows, so the column does
        /// not shrink back when wide codes scroll out of view.
        /// </summary>
        private int larguraNaturalCodigo;

        /// <summary>
        /// Screen height in pixels below which the Options button is hidden.
        /// </summary>
        private const int AlturaMinimaOpcoes = 768;
        /// <summary>
        /// Extra height, in pixels, given to panelSubtotal for the last-sale strip, taken from the
        /// item grid. The strip is refused when the grid would be left under
        /// GradeMinimaComUltimaVenda pixels.
        /// </summary>
        private const int AmpliacaoUltimaVenda = 54;
        private const int GradeMinimaComUltimaVenda = 300;
        /// <summary>
        /// The three stored values hold the subtotal panel's original top and height and its gap to
        /// panelTotalPagar. They are captured only while subtotalAmpliado is false.
        /// </summary>
        private bool subtotalAmpliado;
        private int subtotalTopo, subtotalAltura, vaoAteTotalPagar;

        /// <summary>
        /// Pixel minimums kept by AjustarLarguraColunas for the Description and Code columns.
        /// </summary>
        private const int MinimoDescricao = 170;
        private const int MinimoCodigo = 90;

        #endregion

        public FormCaixa()
        {
            // InitializeComponent must run first, since every later call works on the controls it
            // creates. Recolorir and the logo run before Encaixar, so the strip is fitted into an
            // already styled panel.
            InitializeComponent();
            DoubleBuffered = true;
            EstiloPdv.Recolorir(this);
            AplicarLogoPersonalizado();
            // Gives the last-sale strip the subtotal panel, its first label and value, the three
            // row labels and the calculator icon.
            painelUltimaVenda.Encaixar(panelSubtotal, lblSubtotal, lblValorSubtotal, new Label[] { lblSubtotal, lblDesconto, lblAcrescimo }, picCalculator);
        }

        private void FormCaixa_Shown(object sender, EventArgs e)
        {
            // Shown fires the first time the form is displayed, so every dialog opened during
            // start-up appears over the visible screen.
            InicializarCaixa();
        }

        private void InicializarCaixa()
        {
            Text = "CYNENIA - PDV V: 1.0.190";
            // A logoMcr of 0 hides the right-hand header logo, and any other value shows it.
            if (Program.cfg.logoMcr == 0)
            {
                logo_prirorio.Visible = false;
            }
            else
            {
                logo_prirorio.Visible = true;
            }

            // The grid is styled before VerificarCaixaAberto, which may call CaixaLivre.
            // Inicializar must follow VerificarCaixaAberto, because VerificarVendaAberta only
            // reloads items once caixa is set.
            EstilizarGrid();
            AjustarBotaoOpcoes();
            TimerHora();
            VerificarCaixaAberto();
            Inicializar();
            sincronizador.Iniciar();
            txtCodigo.Focus();
        }

        private void AjustarBotaoOpcoes()
        {
            // Measures the screen that holds the form, not the primary screen.
            AjustarBotaoOpcoes(Screen.FromControl(this).Bounds.Height);
        }

        private void AjustarBotaoOpcoes(int alturaTela)
        {
            // A 1366×768 screen keeps the button (768 ≥ 768), while a 1280×720 screen hides it.
            btnOpcoes.Visible = alturaTela >= AlturaMinimaOpcoes;
        }

        private void AplicarLogoPersonalizado()
        {
            try
            {
                // logo.png is looked for next to the executable.
                string logoPath = System.IO.Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory,
                    "logo.png");

                // With no file, the numeric keypad stays and logoCentral stays hidden.
                if (!System.IO.File.Exists(logoPath))
                    return;

                // Reading the bytes first leaves logo.png unlocked on disk.
                // The image is copied to a Bitmap, which does not need the stream kept open.
                using (var ms = new MemoryStream(File.ReadAllBytes(logoPath)))
                using (var imagem = Image.FromStream(ms))
                {
                    logoCentral.Image = new Bitmap(imagem);
                }

                // In the designer, logoCentral sits at (21,100) with size 338×298, the same area
                // as the keypad buttons, so the keypad is hidden to make room for it.
                OcultarTecladoNumerico();

                logoCentral.Visible = true;
            }
            catch (Exception ex)
            {
                // Any read or decode failure is only logged. The keypad stays visible, because
                // OcultarTecladoNumerico runs only after the image loads.
                new Log(LogTipo.Carga).Gravar("Não foi possível usar o logo.png: " + ex.Message);
            }
        }

        private void OcultarTecladoNumerico()
        {
            // Only the on-screen keys are hidden. txtCodigo still takes input from the scanner and
            // the keyboard.
            Button[] botoes = {
                btn0, btn1, btn2, btn3, btn4,
                btn5, btn6, btn7, btn8, btn9,
                btnQtd, btnEnter, btnDel, btnVirugla
            };

            foreach (Button botao in botoes)
            {
                botao.Visible = false;
            }
        }

        private void MostrarAvisoCarrinho(bool mostrar)
        {
            // The cart image and its message show only while no item has been added.
            picCarrinho.Visible = mostrar;
            lblCarrinho.Visible = mostrar;

            // A última venda só aparece enquanto o carrinho está livre. Conforme cada item é passado
            // o PDV volta a mostrar o subtotal e a grade normal, igual aos modelos sem essa faixa.
            bool mostrarUltimaVenda = mostrar && painelUltimaVenda.TemVenda;
            // The panel is resized before the strip becomes visible, so the strip appears in its
            // final space.
            AmpliarPainelSubtotal(mostrarUltimaVenda);
            painelUltimaVenda.Visible = mostrarUltimaVenda;
            if (mostrarUltimaVenda)
            {
                painelUltimaVenda.BringToFront();
                painelUltimaVenda.Invalidate();
            }
        }

        // Sobe o topo do Subtotal (e, por isso, todas as linhas dele) para dar lugar à faixa. O
        // Total a Pagar permanece fixo no fim da caixa, então o painel cresce entre os dois e a área
        // dos itens perde a mesma altura: nada é cortado ou empilhado por baixo do último item.
        private void AmpliarPainelSubtotal(bool ampliar)
        {
            if (!subtotalAmpliado)
            {
                // The original geometry is stored only while not enlarged, so each later shrink
                // returns to the values taken before the first enlargement.
                subtotalTopo = panelSubtotal.Top;
                subtotalAltura = panelSubtotal.Height;
                vaoAteTotalPagar = panelTotalPagar.Top - panelSubtotal.Bottom;
            }

            // Sem espaço na área dos itens ampliá-la deixaria a grade pequena demais: a faixa não aparece.
            if (ampliar && panelGrid.Height - AmpliacaoUltimaVenda < GradeMinimaComUltimaVenda)
                ampliar = false;

            // The strip's flag is updated on every call, even when the size below does not change.
            painelUltimaVenda.Ampliado = ampliar;

            // Nothing moves when the requested state already holds, which keeps repeated calls
            // from adding 54 pixels more than once.
            if (ampliar == subtotalAmpliado)
                return;

            // +54 when enlarging and −54 when shrinking, applied to the totals row of tableLeft.
            int deslocamento = ampliar ? AmpliacaoUltimaVenda : -AmpliacaoUltimaVenda;

            // Suspending layout makes the grid row and the totals row change size in one pass.
            tableLeft.SuspendLayout();

            // A linha dos totais recebe a ampliação e a área dos itens perde a mesma altura.
            tableLeft.RowStyles[1].Height += deslocamento;

            tableLeft.ResumeLayout(true);

            // The stored top and height are used instead of the current ones. Toggling twice gives
            // 126 → 180 → 126 pixels with the designer sizes, rather than drifting.
            panelSubtotal.Bounds = new Rectangle(
                panelSubtotal.Left,
                subtotalTopo,
                panelSubtotal.Width,
                subtotalAltura + (ampliar ? AmpliacaoUltimaVenda : 0));
            // panelTotalPagar follows the new bottom and keeps the original gap, with 6 pixels in
            // the designer layout (135 − 129).
            panelTotalPagar.Top = panelSubtotal.Bottom + vaoAteTotalPagar;

            subtotalAmpliado = ampliar;
        }

        private void TimerHora()
        {
            // One-second timer that refreshes lblData with the clock. It is stopped and disposed
            // in FormCaixa_FormClosing.
            relogio = new Timer();
            relogio.Interval = (1000) * (1);
            relogio.Tick += new EventHandler(Relogio_Tick);
            relogio.Start();
        }

        private void Inicializar()
        {
            // AlterarQuant(1) also clears txtCodigo and writes the quantity to the customer
            // display.
            AlterarQuant(1);
            valorSubtotal = 0;
            valorDesc = 0;
            valorTotal = 0;
            produtos.Clear();
            VerificarVendaAberta();
        }

        private void VerificarVendaAberta()
        {
            // Saved items are reloaded only for an open register, with caixa set by
            // VerificarCaixaAberto just before.
            if (caixa != null)
            {
                // Items saved by InserirProdutoTemp before the program ended come back as the
                // current sale. The screen turns busy, and the grid and totals are rebuilt.
                List<TSLV011> prods = VendaDAL.BuscarProdutosTemp();
                if (prods.Count > 0)
                {
                    produtos = prods;
                    CaixaOcupado();
                    ProdutosGrid();
                    CalculaTotal();
                    // With TEF on, a restored sale also opens FormTef before the operator
                    // continues.
                    if (Program.cfg.tef == 1)
                    {
                        using (FormTef frm = new FormTef())
                            frm.ShowDialog();
                    }
                }
            }
        }

        private void EstilizarGrid()
        {
            // The shared grid style is applied first, and the lines below override fonts,
            // alignment and widths per column.
            EstiloPdv.EstilizarGrade(dtProdutos);

            dtProdutos.ColumnHeadersDefaultCellStyle.Font = FonteGridCabecalho;
            dtProdutos.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Mesmo sem expor a ordenação isso evita uma seta indevida no cabeçalho.
            foreach (DataGridViewColumn col in dtProdutos.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            dtProdutos.DefaultCellStyle.Font = FonteGrid;
            // Column indexes follow the designer's AddRange order: 0 Item, 1 Code, 2 Description,
            // 3 Qty, 4 Discount, 5 Unit Price, 6 Total.
            dtProdutos.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtProdutos.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtProdutos.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The discount column gets the same bold right-aligned style as the value columns, but
            // it is hidden just below.
            dtProdutos.Columns[4].DefaultCellStyle.Font = FonteGridDestaque;
            dtProdutos.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dtProdutos.Columns[4].MinimumWidth = 120;
            dtProdutos.Columns[5].DefaultCellStyle.Font = FonteGridDestaque;
            dtProdutos.Columns[5].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dtProdutos.Columns[5].MinimumWidth = 120;
            dtProdutos.Columns[6].DefaultCellStyle.Font = FonteGridDestaque;
            dtProdutos.Columns[6].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dtProdutos.Columns[6].MinimumWidth = 120;
            // O desconto do item sai da grade e continua valendo no Subtotal e no aviso de promoção.
            dtProdutos.Columns[4].Visible = false;

            // Descrição com espaço próprio e valores sempre completos.
            dtProdutos.Columns[2].MinimumWidth = MinimoDescricao;
            // These assignments come after the 120-pixel ones above, so the two value columns end
            // with a 105-pixel minimum.
            dtProdutos.Columns[5].MinimumWidth = 105;
            dtProdutos.Columns[6].MinimumWidth = 105;
            // Rows are at least 32 pixels high, or the grid font height plus 12 if that is larger.
            dtProdutos.RowTemplate.Height = Math.Max(32, FonteGrid.Height + 12);

            // A single resize to content. After this, only the Code column is adjusted, by
            // AjustarLarguraColunas.
            dtProdutos.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

            // The width is recomputed whenever the grid changes size, such as when
            // AmpliarPainelSubtotal takes height from the grid row.
            dtProdutos.SizeChanged += (s, e) => AjustarLarguraColunas();
            AjustarLarguraColunas();
        }

        // Ajusta a largura da coluna Código: ela acompanha a maior largura natural já vista, sem tirar
        // da Descrição o seu mínimo e sem ficar abaixo do mínimo próprio. Descontada a barra de rolagem vertical.
        private void AjustarLarguraColunas()
        {
            // The method reads columns 0, 1, 3, 5 and 6 by index, so it does nothing until all
            // seven exist.
            if (dtProdutos.Columns.Count < 7)
            {
                return;
            }

            DataGridViewColumn colCodigo = dtProdutos.Columns[1];
            // Preferred width from the cells now displayed, including the header.
            int larguraNatural = colCodigo.GetPreferredWidth(DataGridViewAutoSizeColumnMode.DisplayedCells, true);
            if (larguraNatural > larguraNaturalCodigo)
            {
                larguraNaturalCodigo = larguraNatural;
            }

            // The hidden discount column (4) and the Description (2) are left out. The Description
            // takes whatever width remains.
            int larguraFixa = dtProdutos.Columns[0].Width + dtProdutos.Columns[3].Width
                + dtProdutos.Columns[5].Width + dtProdutos.Columns[6].Width;

            // With a 632-pixel grid, a 17-pixel scroll bar and 360 pixels of fixed columns, 255
            // pixels remain for Code and Description.
            int espacoTotal = dtProdutos.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - larguraFixa;
            if (espacoTotal <= 0)
            {
                return;
            }

            // Código nunca passa dela: o que excede sai intocado por aqui e o grid o empurra para a direita.
            int larguraCodigo = Math.Min(larguraNaturalCodigo, espacoTotal - MinimoDescricao);

            // In the same example, a natural width of 140 gives Math.Min(140, 255 − 170) = 85,
            // which is raised to 90 here. The Code minimum wins over the Description minimum.
            if (larguraCodigo < MinimoCodigo)
            {
                larguraCodigo = MinimoCodigo;
            }

            // The designer set AllCells on this column. Turning automatic sizing off keeps the
            // grid from replacing the width assigned below.
            colCodigo.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            colCodigo.MinimumWidth = MinimoCodigo;
            if (colCodigo.Width != larguraCodigo)
            {
                colCodigo.Width = larguraCodigo;
            }
        }

        private void Relogio_Tick(object sender, EventArgs e)
        {
            // Shows the time only. The date is not written.
            lblData.Text = DateTime.Now.ToString("HH:mm:ss");
        }

        #region Caixa

        private void VerificarCaixaAberto()
        {
            try
            {
                // The terminal number is padded to three digits, so terminal 7 shows "Caixa: 007".
                lblCaixa.Text = "Caixa: " + Program.cfg.TerminalNumero().ToString().PadLeft(3, '0');
                // A null result means no open register, and the screen moves to the closed state.
                caixa = CaixaDAL.BuscarAberturaCaixa();
                if (caixa != null)
                {
                    clientes = caixa.clientes;
                    // The operator is loaded from the register record's usu. A failure in this
                    // block is caught below and shown as an error message.
                    usuario = UsuarioDAL.BuscarUsuario(caixa.usu);
                    // CaixaLivre runs before the labels are filled. It clears the cart and totals
                    // for the open register.
                    CaixaLivre();
                    lblClientes.Text = "Clientes: " + clientes.ToString();
                    lblUsuario.Text = "Atendente: " + usuario.nome;
                }
                else
                {
                    lblClientes.Text = "";
                    CaixaFechado();
                }
            }
            catch(Exception ex)
            {
                // A database failure leaves the labels and state as they were and only shows a
                // message.
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private bool IniciarExecucao()
        {
            // The UI thread runs these calls one at a time. A second action that starts while an
            // awaited task or a modal dialog is open returns here instead of running alongside it.
            if (executando)
            {
                return false;
            }

            executando = true;
            return true;
        }

        private void FinalizarExecucao()
        {
            // Callers call this in finally, so the flag is released even when a dialog or save
            // throws.
            executando = false;
        }

        private void MostrarErroMySql(MySqlException myex)
        {
            // These five MySqlException numbers get the same short connection message. Any other
            // number shows the driver's own text.
            switch (myex.Number)
            {
                case 1042:
                case 1045:
                case 1049:
                case 2002:
                case 2003:
                    MessageBox.Show("Erro ao conectar com servidor", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                default:
                    MessageBox.Show("Erro: " + myex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }

        private void AbrirCaixa()
        {
            // Opening is offered only while no register is open.
            if(caixa != null)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                // FormLiberacao asks for an authorised login for the opening. FormAbertura
                // receives the user who logged in, not the last operator.
                using (FormLiberacao frm = new FormLiberacao(TipoLiberacao.Abertura))
                {
                    frm.ShowDialog();
                    if (frm.autenticado)
                    {
                        FormAbertura formAbertura = new FormAbertura(frm.usuario);
                        formAbertura.ShowDialog();
                        // The state is reloaded from the database after FormAbertura closes, so a
                        // cancelled opening simply leaves the screen closed.
                        VerificarCaixaAberto();
                    }
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void FecharCaixa()
        {
            // Closing requires an open register and an empty cart, including cancelled items still
            // held in produtos.
            if (caixa == null || produtos.Count > 0)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                using (FormLiberacao frm = new FormLiberacao(TipoLiberacao.Fechamento))
                {
                    frm.ShowDialog();
                    if (frm.autenticado)
                    {
                        // With transferencia 2 or 3, closing needs an account from FormConta
                        // first. The other values close without one.
                        if(Program.cfg.transferencia == 2 || Program.cfg.transferencia == 3)
                        {
                            using (FormConta formConta = new FormConta())
                            {
                                formConta.ShowDialog();
                                if (formConta.conta != null)
                                {
                                    using (FormFechamento formFechamento = new FormFechamento(caixa, usuario, formConta.conta))
                                    {
                                        formFechamento.ShowDialog();
                                        VerificarCaixaAberto();
                                    }
                                }
                                // This return also covers a cancelled FormConta, so with those
                                // settings the register never closes without an account.
                                return;
                            }
                        }
                        using (FormFechamento formFechamento = new FormFechamento(caixa, usuario, null))
                        {
                            formFechamento.ShowDialog();
                            VerificarCaixaAberto();
                        }
                    }
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void CaixaOcupado()
        {
            // CaixaOcupado runs when the first item of a sale goes in. It clears the header text,
            // shows the grid, hides the empty-cart notice and drops any whole-sale discount or
            // surcharge left over.
            lblMsg.Text = "";
            dtProdutos.Visible = true;
            // Qualquer movimento esconde o aviso da última venda.
            painelUltimaVenda.Limpar();
            MostrarAvisoCarrinho(false);
            // desconto and taxa are reset here and in CaixaLivre and CaixaFechado, so each sale
            // starts with no whole-sale discount or surcharge.
            desconto = 0;
            taxa = false;
            if (Program.tecladoInicializado)
                SmakDisplay.MostrarMensagem("", "");
        }

        private void CaixaLivre()
        {
            // CaixaLivre is the state after a sale ends or the register opens. It empties the cart
            // and grid, enables and focuses txtCodigo, and clears the discount, surcharge and CPF.
            lblMsg.Text = "Caixa Livre";
            dtProdutos.Visible = false;
            MostrarAvisoCarrinho(true);
            // The items stored by InserirProdutoTemp are not cleared by this method. CaixaLivre
            // only clears produtos and the grid.
            produtos.Clear();
            dtProdutos.Rows.Clear();
            txtCodigo.Enabled = true;
            txtCodigo.Focus();
            desconto = 0; 
            taxa = false;
            cpf = "";
            if (Program.tecladoInicializado)
                SmakDisplay.MostrarMensagem(zerarTroco ? null : "", SmakDisplay.Centralizar("Caixa Livre"));
            // With an empty cart, CalculaTotal shows zero on every value label and sets lblTotal
            // back to "Total a Pagar:".
            CalculaTotal();
        }

        private void CaixaFechado()
        {
            // CaixaFechado is the state when no register is open. It forgets the operator, cart,
            // last sale and caixa, and disables txtCodigo so no code can be entered.
            lblMsg.Text = "Caixa Fechado";
            lblUsuario.Text = "";
            usuario = null;
            dtProdutos.Visible = false;
            painelUltimaVenda.Limpar();
            MostrarAvisoCarrinho(false);
            produtos.Clear();
            dtProdutos.Rows.Clear();
            // Without a previous sale, F5 with an empty cart only shows the "no previous sale"
            // notice after closing.
            ultimaVenda = null;
            caixa = null;
            caixa = null;
            // With the box disabled and caixa null, AdicionaProdutoInternoAsync returns at once
            // for every entry path.
            txtCodigo.Enabled = false;
            desconto = 0; 
            taxa = false;
            cpf = "";
            if (Program.tecladoInicializado)
                SmakDisplay.MostrarMensagem("", SmakDisplay.Centralizar("Caixa Fechado")); 
            CalculaTotal();
        }

        #endregion

        #region Carrinho

        private async void AdicionaProduto(TSLC003 produto = null, long seqcom02 = 0, long seqcom01 = 0, long seqd01 = 0, long seqd02 = 0)
        {
            // The entry point for Enter and the on-screen ENTER key takes the guard. Callers that
            // already hold it, such as PesquisarProduto, AdicionarComanda and AdicionarDiversos,
            // call AdicionaProdutoInternoAsync directly.
            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                // The guard is held across the await, so a second scan during a scale read is
                // ignored until this item finishes.
                await AdicionaProdutoInternoAsync(produto, seqcom02, seqcom01, seqd01, seqd02);
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private async Task AdicionaProdutoInternoAsync(TSLC003 produto = null, long seqcom02 = 0, long seqcom01 = 0, long seqd01 = 0, long seqd02 = 0)
        {
            try
            {
                // A closed register ignores any code and leaves txtCodigo and quant untouched.
                if (caixa == null)
                {
                    return;
                }

                // An empty txtCodigo with no product passed in skips the lookup. The method only
                // resets quant to 1 and clears the box.
                if (txtCodigo.Text.Length > 0 || produto != null)
                {
                    zerarTroco = false;
                    // Typed codes are left-padded to 13 characters, so "789" becomes
                    // "0000000000789". Longer codes keep their length.
                    string codbar = produto == null ? txtCodigo.Text.PadLeft(13, '0') : produto.codbar;
                    SmakDisplay.MostrarMensagem(codbar, SmakDisplay.Centralizar(quant.ToString("N3") + "X"));
                    if (produto == null)
                    {
                        // Codes of exactly 13 characters that start with "2" are read as scale
                        // labels, but only when balanca is 1. Every other code is looked up as an
                        // ordinary barcode.
                        if (codbar.Substring(0, 1) == "2" && Program.cfg.balanca == 1 && codbar.Length == 13)
                        {
                            // The split depends on tipoBalanca. An unknown type gives null and
                            // aborts the item with the exception below.
                            string[] codigo = PegaCodigoBalanca(codbar);
                            if (codigo == null)
                            {
                                throw new InvalidOperationException("Tipo de balança " + Program.cfg.tipoBalanca + " não é reconhecido. Verifique a configuração do PDV.");
                            }
                            // The product is searched by the code part of the label. If that fails
                            // and buscaCodigoInt is 1, the same digits are tried as a product id.
                            produto = ProdutoDAL.BuscarProdutoCodbar(codigo[0]);
                            if (produto == null && Program.cfg.buscaCodigoInt == 1 && long.TryParse(codigo[0], out long id))
                            {
                                produto = ProdutoDAL.BuscarProdutoId(id);
                            }
                            if (produto != null)
                            {
                                // pesado is set to 0 because the label already carries the
                                // quantity, which skips the live scale reading further down.
                                produto.pesado = 0;

                                if (codigo[2] == "T")
                                {
                                    // With a price label of "015,00" and preco1 7.50, the quantity
                                    // is 15.00 / 7.50 = 2.000. The value is rounded to three
                                    // places with midpoints away from zero. A zero or negative
                                    // price is rejected first, before any division.
                                    decimal valorEtiqueta = decimal.Parse(codigo[1], CulturaBalanca);
                                    if (produto.preco1 <= 0)
                                    {
                                        throw new InvalidOperationException("O preço do produto deve ser maior que zero para calcular o peso.");
                                    }
                                    decimal pesoCalculado = Math.Round(valorEtiqueta / produto.preco1, 3, MidpointRounding.AwayFromZero);
                                    quant = pesoCalculado;
                                }
                                else if (codigo[2] == "P")
                                {
                                    // A weight label of "01,500" sets the quantity straight to
                                    // 1.500.
                                    decimal peso = decimal.Parse(codigo[1], CulturaBalanca);
                                    quant = peso;
                                }
                            }
                        }
                        else
                        {
                            // Ordinary barcodes are looked up by the padded code.
                            produto = ProdutoDAL.BuscarProdutoCodbar(codbar);
                        }
                    }
                    // Last fallback for every path that has no product yet, when buscaCodigoInt is
                    // 1. "0000000000789" parses to id 789.
                    if (produto == null && Program.cfg.buscaCodigoInt == 1 && long.TryParse(codbar, out long idBusca))
                        produto = ProdutoDAL.BuscarProdutoId(idBusca);
                    if (produto != null)
                    {
                        // Products with pesado 1 take their quantity from the scale when a scale
                        // port is configured. With port 0, the typed or default quantity is used.
                        if (produto.pesado == 1 && Program.cfg.portaBalanca != 0)
                        {
                            // A leitura da balança leva os segundos de espera entre tentativas: roda fora da UI.
                            bool pesoObtido = await Task.Run(() =>
                            {
                                // Up to 10 reads with 500 ms between them. The loop ends at the
                                // first successful read above zero, which means at most 4.5
                                // seconds of waiting before it gives up.
                                const int maxTentativas = 10;
                                int tentativa = 0;
                                ResultadoBalanca leitura;

                                while (true)
                                {
                                    tentativa++;
                                    leitura = Balanca.Balanca.LerPesoBalanca();

                                    if (leitura.Sucesso && leitura.Peso > 0)
                                        break;

                                    if (tentativa >= maxTentativas)
                                    {
                                        InvokeUI(() =>
                                        {
                                            lblMsg.Text = "";
                                            MessageBox.Show("Não foi possível obter o peso da balança.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        });
                                        return false;
                                    }

                                    InvokeUI(() => lblMsg.Text = "PESO INSTÁVEL...(" + tentativa + ")");
                                    System.Threading.Thread.Sleep(500);
                                }

                                // The weight replaces quant from the worker thread. ProdutoVenda
                                // below reads it only after the await.
                                quant = leitura.Peso;
                                InvokeUI(() => lblMsg.Text = "");
                                return true;
                            });

                            // After 10 failed reads, no item is added. quant goes back to 1, the
                            // box is cleared and the display shows the reset quantity.
                            if (!pesoObtido)
                            {
                                AlterarQuant(1);
                                txtCodigo.Text = "";
                                SmakDisplay.MostrarMensagem("", SmakDisplay.Centralizar(quant.ToString("N3") + "X"));
                                return;
                            }
                        }
                        // ProdutoVenda builds the sale item from the product and quant. The seq
                        // arguments are non-zero only for items coming from a comanda or a
                        // delivery, and RegistrarVenda uses them to settle those records.
                        TSLV011 prodVenda = produto.ProdutoVenda(quant, seqcom02, seqcom01, seqd01, seqd02);
                        // Numbers continue from the full list, cancelled items included. With
                        // three items already in produtos, the new one becomes item 4.
                        prodVenda.id = produtos.Count + 1;
                        // The CPF question and the switch to the busy state happen only for the
                        // first item of a sale.
                        if (produtos.Count == 0)
                        {
                            // The dialog opens when perguntaCpf is 0. An empty answer leaves cpf
                            // as it was.
                            if (Program.cfg.perguntaCpf == 0)
                            {
                                using (FormCpf formCpf = new FormCpf())
                                {
                                    formCpf.ShowDialog();
                                    if (formCpf.valor.Length > 0)
                                    {
                                        this.cpf = formCpf.valor;
                                    }
                                }
                            }

                            // CaixaOcupado resets desconto and taxa at this point, before the
                            // first item is stored.
                            CaixaOcupado();
                        }

                        // The item is stored before it is added to the list, so a sale interrupted
                        // after this point is reloaded at the next start-up.
                        VendaDAL.InserirProdutoTemp(prodVenda);
                        produtos.Add(prodVenda);

                        SmakDisplay.MostrarMensagem(SmakDisplay.Centralizar(prodVenda.descricao), SmakDisplay.Centralizar("X " + quant.ToString()));
                        nLimpaTeclado = true; //flag de controle para limpar o campo somente no leitor
                        // One row is appended and the totals are recalculated. Promotions are
                        // applied only later, in ProcessarPagamento.
                        ProdutoGrid(prodVenda);
                    }
                    else
                    {
                        SmakDisplay.MostrarMensagem(SmakDisplay.Centralizar("Produto nao Encontrado"), SmakDisplay.Centralizar("Pressione ESC para continuar"));
                        // The code not found is shown to the operator. quant is kept here and
                        // reset below with the others.
                        FormNaoEncontrado frm = new FormNaoEncontrado(codbar);
                        frm.ShowDialog();
                        SmakDisplay.MostrarMensagem("", SmakDisplay.Centralizar(quant.ToString("N3") + "X"));
                    }
                }
                // Every path that reaches this point resets the quantity to 1 and clears the box
                // for the next code.
                AlterarQuant(1);
                txtCodigo.Text = "";
            }
            catch (Exception ex)
            {
                // Errors such as an unknown scale type, a zero price or a database failure are
                // shown, and the typed code is discarded.
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtCodigo.Text = "";
            }
        }

        // Executa no thread de UI sem travar quando o chamador já está nele.
        private void InvokeUI(Action a)
        {
            // Before the handle exists, or when already on the UI thread, the action runs inline.
            // Calls from Task.Run workers go through Invoke, which waits until the UI thread has
            // run the action.
            if (IsHandleCreated && InvokeRequired)
                Invoke(a);
            else
                a();
        }

        /// <summary>
        /// Same rule as above. The result comes back through Invoke as object and is cast to T.
        /// </summary>
        private T InvokeUI<T>(Func<T> func)
        {
            if (IsHandleCreated && InvokeRequired)
                return (T)Invoke(func);
            return func();
        }

        /// <summary>
        /// The pt-BR culture reads the comma as the decimal separator, matching the comma that
        /// PegaCodigoBalanca inserts into the label value.
        /// </summary>
        private static readonly System.Globalization.CultureInfo CulturaBalanca =
            System.Globalization.CultureInfo.GetCultureInfo("pt-BR");

        private string[] PegaCodigoBalanca(string codigo)
        {
            // Returns {product code, value with a comma inserted, "T" for a price value or "P" for
            // a weight}. Only the code width and start and the comma position change between
            // types.
            string[] retorno = new string[3];
            switch (Program.cfg.tipoBalanca)
            {
                // Type 1 with "2001234015000" gives code "200123", value "015,00" (characters 7 to
                // 11 with a comma after three digits) and "T".
                case 1:
                    retorno[0] = codigo.Substring(0, 6);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                // Type 2 with the same label gives code "2001234", value "01,500" and "P", which
                // is a 1.5 weight.
                case 2:
                    retorno[0] = codigo.Substring(0, 7);
                    retorno[1] = codigo.Substring(7, 5).Insert(2, ",");
                    retorno[2] = "P";
                    break;
                case 3:
                    retorno[0] = codigo.Substring(0, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 4:
                    retorno[0] = codigo.Substring(1, 6);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 5:
                    retorno[0] = codigo.Substring(1, 4);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 6:
                    retorno[0] = codigo.Substring(1, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 7:
                    retorno[0] = codigo.Substring(0, 6);
                    retorno[1] = codigo.Substring(7, 5).Insert(2, ",");
                    retorno[2] = "P";
                    break;
                case 8:
                    retorno[0] = codigo.Substring(0, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(2, ",");
                    retorno[2] = "P";
                    break;
                case 9:
                    retorno[0] = codigo.Substring(1, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 10:
                    retorno[0] = codigo.Substring(0, 7);
                    retorno[1] = codigo.Substring(7, 5).Insert(3, ",");
                    retorno[2] = "T";
                    break;
                case 11:
                    retorno[0] = codigo.Substring(1, 5);
                    retorno[1] = codigo.Substring(7, 5).Insert(2, ",");
                    retorno[2] = "P";
                    break;
                default:
                    // Unknown types return null, and both callers turn that into an error naming
                    // the configured type.
                    return null;
            }
            return retorno;
        }

        private void ProdutoGrid(TSLV011 prodVenda)
        {
            // Used for one new item. The grid, the Code width and the totals are updated in that
            // order.
            AdicionarLinha(prodVenda);
            AjustarLarguraColunas();
            CalculaTotal();
        }

        private void AdicionarLinha(TSLV011 prodVenda)
        {
            // The values follow the designer's column order. Quantity has three decimals and the
            // money values use the currency format.
            int index = dtProdutos.Rows.Add(
                prodVenda.id,
                prodVenda.codbarras,
                prodVenda.descricao,
                prodVenda.quant.ToString("N3"),
                prodVenda.desconto.ToString("C2"),
                prodVenda.unit.ToString("C2"),
                prodVenda.total.ToString("C2")
            );
            dtProdutos.Rows[index].Tag = prodVenda;
            // Scrolls so the last visible row is the first displayed one, which keeps the new item
            // in view since the grid has no scroll bars.
            dtProdutos.FirstDisplayedScrollingRowIndex = dtProdutos.Rows.GetLastRow(DataGridViewElementStates.Visible);
            dtProdutos.ClearSelection();
        }

        private void ProdutosGrid()
        {
            // Full rebuild from GetProdutos(), so cancelled items disappear from the grid and
            // numbering keeps each item's own id.
            dtProdutos.Rows.Clear();
            foreach (var item in GetProdutos())
            {
                AdicionarLinha(item);
            }
            AjustarLarguraColunas();
            CalculaTotal();
        }

        private void CalculaTotal(bool excluidos = false)
        {
            // With items 3 × 2.50 and 1.999 × 4.99, the subtotal is 7.50 + 9.98 = 17.48. A 10%
            // surcharge adds 1.75, giving 19.23. Item discounts of 0.50 plus a sale discount of
            // 1.00 make 1.50 off, for a total of 17.73.
            valorSubtotal = 0;
            valorDesc = 0;
            valorTotal = 0;
            valorAcrescim = 0;
            poracre = 0;
            lblTotal.Text = "Total a Pagar:";
            // The excluidos argument is true only on cancellation paths, so the recorded totals
            // include items that were cancelled earlier.
            List<TSLV011> lista = GetProdutos(excluidos);

            // Each line is rounded to two places before summing, so the subtotal matches the
            // rounded line totals on the grid.
            valorSubtotal = lista.Sum(item => Math.Round(item.unit * item.quant, 2));
            valorTotal = valorSubtotal;

            // The surcharge is worked out on the subtotal before any discount.
            if (taxa)
            {
                poracre = Program.cfg.acrescim;
                valorAcrescim = Math.Round(valorTotal * (poracre / 100), 2);
                valorTotal += valorAcrescim;
            }

            // Item discounts and the whole-sale discount are subtracted together after the
            // surcharge.
            valorDesc = Math.Round(lista.Sum(item => item.desconto) + desconto, 2);
            valorTotal = Math.Round(valorTotal - valorDesc, 2);

            lblValorSubtotal.Text = valorSubtotal.ToString("C2");
            lblValorDesconto.Text = valorDesc.ToString("C2");
            // The percentage appears in the label only while a surcharge applies.
            if (poracre > 0)
            {
                lblAcrescimo.Text = "Acréscimo (" + poracre.ToString("N2") + "%):";
            }
            else
            {
                lblAcrescimo.Text = "Acréscimo:";
            }
            lblValorAcrescimo.Text = valorAcrescim.ToString("C2");
            lblValorTotal.Text = valorTotal.ToString("C2");
        }

        private void CalculaDesconto()
        {
            // The promotion service returns the list that replaces produtos, and item discounts
            // come from it. ProcessarPagamento calls this before recalculating and redrawing.
            ServicoPromocaoVenda servico = new ServicoPromocaoVenda();
            produtos = servico.AplicarPromocoes(produtos);
        }

        private void AlterarQuant(decimal valor)
        {
            // Zero or negative values are refused with a warning, and quant keeps its previous
            // value.
            if (valor <= 0)
            {
                MessageBox.Show("Quantidade não pode ser igual o inferior a zero.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            quant = valor;
            txtQtd.Text = quant.ToString("N3");
            SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar(quant.ToString("N3") + "X"));
            // Clearing the box here means the digits typed before '*' do not stay behind as a
            // product code.
            txtCodigo.Text = "";
        }

        private void CancelarVenda()
        {
            if (caixa == null)
            {
                return;
            }

            // With an empty cart, F5 cancels the previous sale instead. That method takes the
            // guard itself, so this one returns before taking it.
            if (produtos.Count == 0)
            {
                CancelarUltimaVenda();
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                using (FormLiberacao frm = new FormLiberacao(TipoLiberacao.CancelamentoVenda))
                {
                    frm.ShowDialog();
                    if (frm.autenticado)
                    {
                        // Only the authorised login and a Yes answer lead to the cancellation
                        // record and CaixaLivre.
                        if (MessageBox.Show("Deseja realmente Cancelar a venda?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // As in item cancellation, the totals cover the items cancelled before.
                            CalculaTotal(true);
                            // The cancelled sale is recorded with the ID of the user who
                            // authorised it, not the operator.
                            RegistrarVendaExclui(frm.usuario.id);
                            CaixaLivre();
                        }
                    }
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private async void CancelarUltimaVenda()
        {
            // Only the sale held in ultimaVenda can be cancelled here.
            if (ultimaVenda == null)
            {
                MessageBox.Show("Não há venda anterior para cancelar neste caixa.\n\nUse o controle fiscal para cancelar vendas mais antigas.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                string erro = null;
                TSLV010 venda = ultimaVenda;
                // A sale counts as sent when it is authorised with value 1 and has a key. Only
                // those sales go through NFCeManager.CancelarNfce, while the others are updated
                // locally.
                bool naSefaz = venda.autorizado == 1 && !string.IsNullOrEmpty(venda.chave);

                using (FormLiberacao frm = new FormLiberacao(TipoLiberacao.CancelamentoVenda))
                {
                    frm.ShowDialog();
                    if (!frm.autenticado)
                    {
                        return;
                    }
                    string aviso = naSefaz
                        ? "Cancelar a última venda (cupom " + venda.cupom + ", " + venda.liquido.ToString("C2") + ")?\n\nA NFC-e será cancelada na SEFAZ. Esta operação não tem volta."
                        : "Cancelar a última venda (cupom " + venda.cupom + ", " + venda.liquido.ToString("C2") + ")?\n\nEsta operação não tem volta.";
                    // No is the default button, so an accidental Enter does not cancel the sale.
                    if (MessageBox.Show(aviso, "Cancelar Última Venda", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    {
                        return;
                    }
                    erro = null;
                    lblMsg.Text = naSefaz ? "CANCELANDO NFC-E..." : "CANCELANDO VENDA...";
                    // The authorising user is written to the sale before either cancel path uses
                    // it.
                    venda.usuexclu = frm.usuario.id;
                    // A sefaz pode levar segundos para cancelar: fora da thread de UI.
                    await Task.Run(() =>
                    {
                        try
                        {
                            // The worker never throws out of this lambda. Any failure, or a status
                            // other than 101 or 135, ends up in erro and is shown after the await.
                            if (naSefaz)
                            {
                                var retorno = NFCeManager.CancelarNfce(venda);
                                // A null reply counts as a failure with its own message.
                                if (retorno == null)
                                    erro = "A SEFAZ não devolveu protocolo.";
                                else if (retorno.CStat != 101 && retorno.CStat != 135)
                                    erro = retorno.XMotivo;
                            }
                            else
                            {
                                // o registro local sai marcado como cancelado
                                venda.exclui = "S";
                                venda.exportado = 0;
                                // The sale is first saved with the cancel marks and then passed to
                                // VendaDAL.CancelarVenda.
                                VendaDAL.AtualizarVenda(venda);
                                VendaDAL.CancelarVenda(venda);
                            }
                        }
                        catch (Exception ex)
                        {
                            erro = ex.Message;
                        }
                    });
                    // The header message is cleared before the result is shown.
                    lblMsg.Text = "";
                    if (erro != null)
                    {
                        MessageBox.Show("Não foi possível cancelar.\n\n" + erro, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // After success, the last-sale strip is emptied, so the same sale cannot be
                    // cancelled twice.
                    ultimaVenda = null;
                    painelUltimaVenda.Limpar();
                    // The cancellation receipt lists the sale's items as read back from the
                    // database. A printer failure is only shown as a warning by
                    // ImprimirCancelamento.
                    ImprimirCancelamento(venda, VendaDAL.BuscarProdutos(venda.id));
                    MessageBox.Show("Venda do cupom " + venda.cupom + " cancelada.", "Cancelamento", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    CaixaLivre();
                }
            }
            catch (Exception ex)
            {
                lblMsg.Text = "";
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private List<TSLV011> GetProdutos(bool excluidos = false)
        {
            // Returns the list itself, not a copy, so changes through it reach produtos.
            if (excluidos)
            {
                return produtos;
            }
            else
            {
                // An item counts as cancelled when exclui, trimmed and upper-cased, is "S". Other
                // values, including an empty string, stay in the sale.
                return produtos.Where(p => p.exclui.Trim().ToUpper() != "S").ToList();
            }
        }

        private void CancelamentoProdutos()
        {
            // Needs an open register and at least one item in produtos.
            if (caixa == null || produtos.Count == 0)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                using (FormLiberacao frmLibe = new FormLiberacao(TipoLiberacao.CancelamentoItem))
                {
                    frmLibe.ShowDialog();
                    if (frmLibe.autenticado)
                    {
                        // FormCancelamento receives the full list and the ID of the authorising
                        // user, and its result replaces produtos below.
                        using (FormCancelamento frm = new FormCancelamento(produtos, frmLibe.usuario.id))
                        {
                            frm.ShowDialog();
                            produtos = frm.produtos;
                            // When no active item remains, the whole sale is recorded as cancelled
                            // and the screen is freed.
                            if (GetProdutos().Count <= 0)
                            {
                                CalculaTotal(true);
                                RegistrarVendaExclui(frmLibe.usuario.id);
                                CaixaLivre();
                            }
                            else
                            {
                                // The stored items are rewritten from the full list, so cancelled
                                // items keep their mark after a restart.
                                VendaDAL.LimparProdutosTemp();
                                foreach (var item in produtos)
                                {
                                    VendaDAL.InserirProdutoTemp(item);
                                }
                            }
                            // Runs on both paths. After CaixaLivre the list is empty, so the grid
                            // and totals show zero.
                            ProdutosGrid();
                        }
                    }
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        #endregion

        #region Pagamento

        private async void ProcessarPagamento()
        {
            // Payment needs an open register, at least one item and a positive total. A sale with
            // every item discounted to zero is not paid this way.
            if (caixa == null || produtos.Count == 0 || valorTotal <= 0)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                // Promotions are applied, then the totals and grid are redrawn, so FormPagamentos
                // gets the discounted amounts.
                CalculaDesconto();
                CalculaTotal();
                ProdutosGrid();
                // FormPagamentos gets the subtotal, the discount and the total. An empty payment
                // list means the payment was abandoned.
                using (FormPagamentos frm = new FormPagamentos(valorSubtotal, valorDesc, valorTotal))
                {
                    frm.ShowDialog();
                    if (frm.pagamentos.Count > 0)
                    {
                        var totalPago = frm.pagamentos.Sum(p => p.valor);
                        // A negative result is change. For a total of 47.30 paid with 50.00, troco
                        // is −2.70 and R$ 2,70 is shown.
                        var troco = valorTotal - totalPago;

                        if (troco < 0)
                        {
                            lblTotal.Text = "Troco:";
                            lblValorTotal.Text = Math.Abs(troco).ToString("C2");
                            SmakDisplay.MostrarMensagem(SmakDisplay.Centralizar("Troco: " + Math.Abs(troco).ToString("N2")), null);
                            zerarTroco = true;
                        }
                        // A venda (rede, NFC-e, cópias) roda em segundo plano para a tela responder na hora.
                        decimal totalVenda = valorTotal;
                        // The guard stays held across the await, so keys and buttons that check it
                        // do nothing while the sale is saved and printed.
                        if (await RegistrarVenda(frm.pagamentos, frm.emsat, frm.aprazo))
                        {
                            // The strip gets the payments, the total and the coupon of the sale
                            // just saved.
                            painelUltimaVenda.Carregar(frm.pagamentos, totalVenda, ultimaVenda?.cupom);
                            CaixaLivre();
                            // CaixaLivre rewrote lblTotal and lblValorTotal through CalculaTotal,
                            // so the change is shown again here.
                            if (troco < 0)
                            {
                                lblTotal.Text = "Troco:";
                                lblValorTotal.Text = Math.Abs(troco).ToString("C2");
                            }
                        }
                    }
                    else
                    {
                        // On an abandoned payment, the display goes back to the pending quantity
                        // and the sale stays open.
                        SmakDisplay.MostrarMensagem("", SmakDisplay.Centralizar(quant.ToString("N3") + "X"));
                    }
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void RegistrarVendaExclui(long usu)
        {
            try
            {
                // Every active item is marked cancelled by the given user. Items already marked
                // keep their original user.
                foreach (var item in produtos)
                {
                    if (item.exclui.Trim().ToUpper() != "S")
                    {
                        item.exclui = "S";
                        item.usuexclu = usu;
                    }
                }

                TSLC001 consumidor = ClienteDAL.BuscaConsumidor();
                // The record carries the totals from the last CalculaTotal call. Callers run
                // CalculaTotal(true) first so cancelled items are counted.
                TSLV010 venda = new TSLV010
                {
                    cupom = 1.ToString().PadLeft(6, '0'),
                    bruto = valorSubtotal,
                    pordes = 0,
                    desconto = valorDesc,
                    poracre = 0,
                    acrescim = 0,
                    liquido = valorTotal,
                    codven = caixa.usu,
                    tvenda = "V",
                    empresa = Program.cfg.empresa,
                    cpf = cpf,
                    codimp = Program.cfg.TerminalNumero(),
                    seqcx = caixa.id,
                    fiscal = 0,
                    autorizado = 2,
                    nfce = 0,
                    exclui = "S",
                    usuexclu = usu,
                    codcli = consumidor != null ? consumidor.id : 0,
                    clinom = consumidor != null ? consumidor.clinom : ""
                };
                // The whole list is saved, including items cancelled earlier, with no payments.
                VendaDAL.CriarVenda(venda, produtos, new List<TSLV010B>(), true);
                // The receipt is printed after the save. Any exception from the save or the
                // customer lookup is shown by the catch below.
                ImprimirCancelamento(venda, produtos);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ImprimirCancelamento(TSLV010 venda, List<TSLV011> itens)
        {
            try
            {
                // A printing failure is shown as a warning. The cancellation itself has already
                // been stored by then.
                ImpressaoNFCE.ImprimirCancelamento(venda, itens);
            }
            catch (Exception ex)
            {
                MessageBox.Show("A venda foi cancelada, mas não foi possível imprimir o cupom de cancelamento.\n\nDetalhes: " + ex.Message, "Falha na impressão", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private async Task<bool> RegistrarVenda(List<TSLV010B> pagamentos, bool emsat, bool aprazo)
        {
            // The whole registration runs on a worker thread. Labels and message boxes go through
            // InvokeUI, and every error is shown and returned as false instead of thrown.
            return await Task.Run(() =>
            {
                try
                {
                    InvokeUI(() => lblMsg.Text = "REGISTRANDO VENDA...");
                    // The generic customer is the default. A zero id and an empty name are used
                    // when it is missing.
                    TSLC001 consumidor = ClienteDAL.BuscaConsumidor(); //busca o consumidor generico para venda
                    // pordes is the whole-sale discount as a percentage of the subtotal. A
                    // discount of 5.00 on 50.00 gives 10, and the value is 0 when either amount is
                    // zero.
                    TSLV010 venda = new TSLV010
                    {
                        cupom = 1.ToString().PadLeft(6, '0'),
                        bruto = valorSubtotal,
                        pordes = desconto > 0 && valorSubtotal > 0 ? (desconto / valorSubtotal * 100) : 0,
                        desconto = desconto,
                        poracre = poracre,
                        acrescim = valorAcrescim,
                        liquido = valorTotal,
                        codven = caixa.usu,
                        tvenda = "V",
                        empresa = Program.cfg.empresa,
                        cpf = cpf,
                        codimp = Program.cfg.TerminalNumero(),
                        seqcx = caixa.id,
                        fiscal = 0,
                        autorizado = 2,
                        nfce = 0,
                        exclui = "",
                        usuexclu = 0,
                        codcli = consumidor != null ? consumidor.id : 0,
                        clinom = consumidor != null ? consumidor.clinom : ""
                    };
                    // An account sale takes its customer from the first payment with a non-zero
                    // codcliprazo, and the comprador and notes come from the same payment.
                    if (aprazo)
                    {
                        TSLV010B pagamentoPrazo = pagamentos.Where(p => p.codcliprazo != 0).FirstOrDefault();
                        if (pagamentoPrazo != null)
                        {
                            venda.codcli = pagamentoPrazo.codcliprazo;
                            venda.comprado = pagamentoPrazo.comprador;
                            venda.obs = pagamentoPrazo.obs;
                            venda.obs2 = pagamentoPrazo.obs2;
                            TSLC001 cliPrazo = ClienteDAL.BuscarCliente(pagamentoPrazo.codcliprazo);
                            if (cliPrazo != null)
                            {
                                venda.clinom = cliPrazo.clinom;
                            }
                        }
                    }
                    else if (cpf.Length == 11 || cpf.Length == 14)
                    {
                        // Eleven characters search by CPF and fourteen by CNPJ. When no customer
                        // is found, the generic one is kept.
                        TSLC001 cliente = cpf.Length == 11
                            ? ClienteDAL.BuscarClienteCPF(cpf)
                            : ClienteDAL.BuscarClienteCNPJ(cpf);
                        if (cliente != null)
                        {
                            venda.codcli = cliente.id;
                            venda.clinom = cliente.clinom;
                        }
                    }

                    bool ehFiscal = false;

                    // A sale is fiscal only with a fiscal model configured and not on account. It
                    // is also fiscal when the payment form asked for it or a CPF was given.
                    // Otherwise it is fiscal while the fiscal total is still below totSat: with
                    // totSat 1000, a fiscal total of 950 gives a fiscal sale and 1000 does not. A
                    // totSat of 0 makes every such sale fiscal.
                    if (Program.cfg.modeloFiscal != 0 && aprazo == false)
                    {
                        if (emsat)
                        {
                            ehFiscal = true;
                        }
                        else if (cpf.Length == 14 || cpf.Length == 11)
                        {
                            ehFiscal = true;
                        }
                        else
                        {
                            decimal totSat = Program.cfg.totSat;
                            if (totSat > 0)
                            {
                                decimal totalFiscal = VendaDAL.TotalVendasFiscal();
                                if (totalFiscal < totSat)
                                {
                                    ehFiscal = true;
                                }
                            }
                            else
                            {
                                ehFiscal = true;
                            }
                        }
                    }
                    // modeloFiscal 1 marks the fiscal sale for NFC-e emission, and other models
                    // keep nfce 0.
                    if (ehFiscal)
                    {
                        venda.fiscal = 1;
                        if (Program.cfg.modeloFiscal == 1)
                            venda.nfce = 1;
                        else
                            venda.nfce = 0;
                    }

                    // The returned record replaces the local one, so printing and last-sale use
                    // its stored values, such as its cupom.
                    venda = VendaDAL.CriarVenda(venda, produtos, pagamentos);

                    // The drawer opens right after the sale is stored and before any printing.
                    ImpressoraComando.AbrirGaveta();

                    InvokeUI(() =>
                    {
                        // The counter and label change on the UI thread. The count is only on
                        // screen here, and VerificarCaixaAberto reloads it from the register.
                        clientes++;
                        lblClientes.Text = "Clientes: " + clientes.ToString();
                    });

                    try
                    {
                        // Comanda items are settled by their item sequence and whole comandas by
                        // distinct seqcom01. A failure only shows a message and the sale carries
                        // on.
                        List<long> seqcom02s = produtos.Where(i => i.seqcom02 != 0).Select(i => i.seqcom02).ToList();
                        List<long> seqcom01s = produtos.Where(i => i.seqcom01 != 0).Select(i => i.seqcom01).Distinct().ToList();

                        if (seqcom02s.Count > 0 || seqcom01s.Count > 0)
                        {
                            VendaDAL.BaixarProdutosComanda(seqcom02s, seqcom01s);
                        }
                    }
                    catch (Exception ex)
                    {
                        InvokeUI(() => MessageBox.Show("Erro ao baixar comandas: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error));
                    }

                    try
                    {
                        // Deliveries are settled by distinct seqd01. This runs in its own try, so
                        // a failure does not stop printing.
                        List<long> seqd01s = produtos.Where(i => i.seqd01 != 0).Select(i => i.seqd01).Distinct().ToList();
                        if (seqd01s.Count > 0)
                        {
                            VendaDAL.BaixarProdutosDelivery(seqd01s);
                        }
                    }
                    catch (Exception ex)
                    {
                        InvokeUI(() => MessageBox.Show("Erro ao baixar delivery´s: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error));
                    }

                    // Called for every sale, with modeloPrazo choosing between the two print
                    // layouts.
                    if (Program.cfg.modeloPrazo == 0)
                    {
                        ImpressaoNFCE.ComprovantePrazoModelo1(venda, Program.cfg.viasPrazo);
                    }
                    else
                    {
                        ImpressaoNFCE.ComprovantePrazoModelo2(venda, Program.cfg.viasPrazo);
                    }

                    // Fiscal sales emit the NFC-e first when nfce is 1. The coupon is then printed
                    // from the returned record.
                    if (venda.fiscal == 1)
                    {
                        InvokeUI(() => lblMsg.Text = "EMITINDO CUPOM FISCAL...");

                        if (venda.nfce == 1)
                        {
                            venda = NFCeManager.EmitirNfce(venda);
                        }

                        // Active items only, so items cancelled during the sale are not printed.
                        ImpressaoNFCE.ImprimirNfce(venda, GetProdutos(), pagamentos);
                    }
                    else if (Program.cfg.ficha == 0)
                    {
                        ImpressaoNFCE.ImprimirNfce(venda, GetProdutos(), pagamentos);
                    }

                    // ficha 1 prints the sale's tickets. For non-fiscal sales, the coupon above is
                    // printed only when ficha is 0.
                    if (Program.cfg.ficha == 1)
                    {
                        ImpressaoFichasVenda.Imprimir(venda);
                    }

                    // Via do cliente de cada pagamento com comprovante de TEF.
                    List<string> comprovantesTef = pagamentos
                        .Where(p => !string.IsNullOrEmpty(p.comprovantecliente))
                        .Select(p => p.comprovantecliente)
                        .ToList();
                    // Only TEF payments that carry a customer receipt are printed, and all of them
                    // go in one call.
                    if (comprovantesTef.Count > 0)
                        ImpressaoTEF.ImprimirComprovantes(comprovantesTef);

                    // ultimaVenda is set only after every step succeeded, so a failed emission
                    // leaves the earlier sale as the one F5 can cancel.
                    ultimaVenda = venda;
                    return true;
                }
                catch (Exception ex)
                {
                    // Returning false keeps the cart on screen. ProcessarPagamento does not call
                    // CaixaLivre in that case.
                    InvokeUI(() => MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error));
                    return false;
                }
            });
        }

        #endregion

        #region Opções

        private void SuplementoCaixa()
        {
            // Supplements are allowed only with an open register and an empty cart.
            if (caixa == null || produtos.Count > 0)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                using (FormLiberacao frm = new FormLiberacao(TipoLiberacao.Suplemento))
                {
                    frm.ShowDialog();
                    if (frm.autenticado)
                    {
                        using (FormObs frmObs = new FormObs())
                        {
                            frmObs.ShowDialog();
                            // The note from FormObs is passed as returned, even if it is empty.
                            using (FormSuplemento frmSup = new FormSuplemento(caixa, frm.usuario, frmObs.obs))
                            {
                                frmSup.ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void SangriaCaixa()
        {
            // Same conditions as the supplement: an open register and an empty cart.
            if (caixa == null || produtos.Count > 0)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                using (FormLiberacao frm = new FormLiberacao(TipoLiberacao.Sangria))
                {
                    frm.ShowDialog();
                    if (frm.autenticado)
                    {
                        // transferencia 1 or 3 requires an account from FormConta, and a cancelled
                        // account dialog skips the withdrawal. FecharCaixa uses 2 or 3 for the
                        // same choice.
                        if(Program.cfg.transferencia == 1 || Program.cfg.transferencia == 3)
                        {
                            using (FormConta formConta = new FormConta())
                            {
                                formConta.ShowDialog();
                                if (formConta.conta != null)
                                {
                                    using (FormObs frmObs = new FormObs())
                                    {
                                        frmObs.ShowDialog();
                                        using (FormSangria frmSang = new FormSangria(caixa, frm.usuario, frmObs.obs, formConta.conta))
                                        {
                                            frmSang.ShowDialog();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            using (FormObs frmObs = new FormObs())
                            {
                                frmObs.ShowDialog();
                                using (FormSangria frmSang = new FormSangria(caixa, frm.usuario, frmObs.obs, null))
                                {
                                    frmSang.ShowDialog();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void FecharAplicacao()
        {
            // The application cannot be closed during a sale or while a guarded action is running.
            if (produtos.Count > 0)
            {
                return;
            }

            if (executando)
            {
                return;
            }

            // With desligarEncerrar 1, the form closes whatever the answer. The answer only
            // decides whether the computer shuts down in FormCaixa_FormClosing.
            if (Program.cfg.desligarEncerrar == 1)
            {
                desligarAoFechar = MessageBox.Show("Deseja desligar o computador?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
                Close();
            }
            else
            {
                if (MessageBox.Show("Deseja sair do sistema?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    Close();
                }
            }
        }

        private static void DesligarComputador()
        {
            try
            {
                // shutdown.exe with /s shuts the machine down, /f closes open applications without
                // asking, and /t 0 removes the delay. A failure to start it is only logged.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = System.IO.Path.Combine(Environment.SystemDirectory, "shutdown.exe"),
                    Arguments = "/s /f /t 0",
                    UseShellExecute = false,
                    CreateNoWindow = true
                });
            }
            catch (Exception ex)
            {
                new Log(LogTipo.Carga).Gravar("Não foi possível desligar o computador: " + ex.Message);
            }
        }

        private async void PesquisarProduto()
        {
            // The quick search returns before the caixa check. It works with the register closed
            // and only looks up products, without adding them.
            if (Program.cfg.pesquisaRapida == 1)
            {
                PesquisaRapida();
                return; //implementação de consulta rápida de produtos
            }

            if (caixa == null)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                using (FormPesquisa frm = new FormPesquisa(""))
                {
                    frm.ShowDialog();
                    if (frm.produto != null)
                    {
                        // The internal method is used because this method already holds the guard.
                        // The chosen product then goes through the normal add path.
                        await AdicionaProdutoInternoAsync(frm.produto);
                    }
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void PesquisaRapida()
        {
            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                // The quick search resolves each code through BuscarProdutoConsulta.
                using (FormPesquisaRapida frm = new FormPesquisaRapida(BuscarProdutoConsulta))
                {
                    frm.ShowDialog();
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        // Mesma resolução do caminho de leitura do leitor (peso da balança, codbar e código).
        private TSLC003 BuscarProdutoConsulta(string codigo)
        {
            // Uses the same padding, scale-label split and id fallback as
            // AdicionaProdutoInternoAsync. It returns the product only, with no quantity, scale
            // reading or cart change.
            string codbar = codigo.PadLeft(13, '0');
            TSLC003 produto;
            if (codbar.Substring(0, 1) == "2" && Program.cfg.balanca == 1 && codbar.Length == 13)
            {
                string[] codParcial = PegaCodigoBalanca(codbar);
                if (codParcial == null)
                {
                    throw new InvalidOperationException("Tipo de balança " + Program.cfg.tipoBalanca + " não é reconhecido. Verifique a configuração do PDV.");
                }
                produto = ProdutoDAL.BuscarProdutoCodbar(codParcial[0]);
                if (produto == null && Program.cfg.buscaCodigoInt == 1 && long.TryParse(codParcial[0], out long id))
                {
                    produto = ProdutoDAL.BuscarProdutoId(id);
                }
            }
            else
            {
                produto = ProdutoDAL.BuscarProdutoCodbar(codbar);
            }
            // An unknown scale type throws above. A code that is simply not found returns null.
            if (produto == null && Program.cfg.buscaCodigoInt == 1 && long.TryParse(codbar, out long idBusca))
                produto = ProdutoDAL.BuscarProdutoId(idBusca);
            return produto;
        }

        private async void AdicionarComanda()
        {
            if (caixa == null)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                // FormComanda returns the number typed, and zero or less means nothing was chosen.
                using (FormComanda frm = new FormComanda("Comanda"))
                {
                    frm.ShowDialog();
                    if (frm.comanda > 0)
                    {
                        // The comanda's items are read on a worker thread, and each product lookup
                        // below is awaited the same way.
                        List<TSCOM02> produtosComanda = await Task.Run(() => ComandaDAL.BuscarProdutosComanda(frm.comanda));
                        foreach (var item in produtosComanda)
                        {
                            // Items already in the cart are skipped by seqcom02, so reading the
                            // same comanda twice does not duplicate items.
                            var jaAdicionado = produtos.Any(i => i.seqcom02 == item.seqcom02);
                            if (!jaAdicionado)
                            {
                                var produto = await Task.Run(() => ProdutoDAL.BuscarProdutoId(item.seq003));
                                if (produto == null)
                                {
                                    using (FormNaoEncontrado frmNaoE = new FormNaoEncontrado(item.seq003.ToString()))
                                    {
                                        frmNaoE.ShowDialog();
                                    }
                                    continue;
                                }
                                // The comanda's price replaces the product's price for this item
                                // only.
                                produto.preco1 = item.valor;
                                // AdicionaProdutoInternoAsync reads quant, so it is set first. A
                                // zero or negative comanda quantity only warns and keeps the
                                // previous value.
                                AlterarQuant(item.quant);
                                await AdicionaProdutoInternoAsync(produto, item.seqcom02, item.seqcom01);
                            }
                        }
                        // When the comanda has no items and inativaComanda is 0, the operator may
                        // close it. The comanda number is passed as the only whole-comanda entry.
                        if (produtosComanda.Count <= 0 && Program.cfg.inativaComanda == 0)
                        {
                            if (MessageBox.Show("Comanda sem consumação. Deseja fechar a comanda?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                // The return follows whether or not the comanda was closed, so no
                                // surcharge question is asked.
                                await Task.Run(() => VendaDAL.BaixarProdutosComanda(new List<long>(), new List<long>() { frm.comanda }));
                            }
                            return;
                        }
                        // The surcharge is offered once per sale, only when the configuration has
                        // a surcharge and the cart has items.
                        if (produtosComanda.Count > 0 && produtos.Count > 0 && Program.cfg.acrescim > 0 && taxa == false)
                        {
                            if (MessageBox.Show("Deseja Adicionar a Taxa?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                taxa = true;
                                CalculaTotal();
                            }
                        }
                    }
                }
            }
            catch (MySqlException myex)
            {
                MostrarErroMySql(myex);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private async void AdicionarDelivery()
        {
            if (caixa == null)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                using (FormComanda frm = new FormComanda("Delivery"))
                {
                    frm.ShowDialog();
                    if (frm.comanda > 0)
                    {
                        // Delivery items are read off the UI thread. Those already in the cart are
                        // skipped by comparing seqd02 with seqdel02.
                        var produtosDelivery = await Task.Run(() => DeliveryDAL.BuscarDelivery(frm.comanda));
                        foreach (var item in produtosDelivery)
                        {
                            // The delivery's unit price and quantity replace the product's, and
                            // both delivery sequences go with the item.
                            var jaAdicionado = produtos.Any(i => i.seqd02 == item.seqdel02);
                            if (!jaAdicionado)
                            {
                                var produto = await Task.Run(() => ProdutoDAL.BuscarProdutoId(item.seq003));
                                if (produto == null)
                                {
                                    using (FormNaoEncontrado frmNaoE = new FormNaoEncontrado(item.seq003.ToString()))
                                    {
                                        frmNaoE.ShowDialog();
                                    }
                                    continue;
                                }
                                produto.preco1 = item.unit;
                                AlterarQuant(item.quant);
                                await AdicionaProdutoInternoAsync(produto, 0, 0, item.seqdel01, item.seqdel02);
                            }
                        }
                    }
                }
            }
            catch (MySqlException myex)
            {
                MostrarErroMySql(myex);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private async void AdicionarTodosDeliverys()
        {
            if (caixa == null)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                // Loads every pending delivery in one call, with no number asked, and adds the
                // items not already in the cart.
                List<TSD002> deliverys = await Task.Run(() => DeliveryDAL.BuscarTodosDeliverys());
                foreach (var item in deliverys)
                {
                    var jaAdicionado = produtos.Any(i => i.seqd02 == item.seqdel02);
                    if (!jaAdicionado)
                    {
                        var produto = await Task.Run(() => ProdutoDAL.BuscarProdutoId(item.seq003));
                        if (produto == null)
                        {
                            using (FormNaoEncontrado frmNaoE = new FormNaoEncontrado(item.seq003.ToString()))
                            {
                                frmNaoE.ShowDialog();
                            }
                            continue;
                        }
                        produto.preco1 = item.unit;
                        AlterarQuant(item.quant);
                        await AdicionaProdutoInternoAsync(produto, 0, 0, item.seqdel01, item.seqdel02);
                    }
                }
            }
            catch (MySqlException myex)
            {
                MostrarErroMySql(myex);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private async void ResumoComanda()
        {
            if (caixa == null)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            // The header text is saved so the finally block can restore it after printing.
            var mensagemAnterior = lblMsg.Text;
            try
            {
                using (FormComanda frm = new FormComanda("Comanda"))
                {
                    frm.ShowDialog();
                    if (frm.comanda > 0)
                    {
                        lblMsg.Text = "Imprimindo Cupom";
                        // The summary lists only items not already in the cart, and the cart
                        // itself is not changed.
                        var produtosComanda = await Task.Run(() => ComandaDAL.BuscarProdutosComanda(frm.comanda));
                        var prods = new List<TSLV011>();
                        foreach (var item in produtosComanda)
                        {
                            var jaAdicionado = produtos.Any(i => i.seqcom02 == item.seqcom02);
                            if (!jaAdicionado)
                            {
                                var produto = await Task.Run(() => ProdutoDAL.BuscarProdutoId(item.seq003));
                                if (produto == null)
                                {
                                    using (FormNaoEncontrado frmNaoE = new FormNaoEncontrado(item.seq003.ToString()))
                                    {
                                        frmNaoE.ShowDialog();
                                    }
                                    continue;
                                }
                                produto.preco1 = item.valor;
                                // The items are built with the comanda's price and quantity
                                // directly, so quant and the temporary store are left alone.
                                prods.Add(produto.ProdutoVenda(item.quant, item.seqcom02));
                            }
                        }
                        if (prods.Count > 0)
                        {
                            // Nothing is printed when every item was already in the cart or
                            // missing.
                            await Task.Run(() => ImpressaoComanda.ResumoComanda(prods, frm.comanda));
                        }
                    }
                }
            }
            catch (MySqlException myex)
            {
                MostrarErroMySql(myex);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Restored on every path, including errors.
                lblMsg.Text = mensagemAnterior;
                FinalizarExecucao();
            }
        }

        private void DescontoVenda()
        {
            if (caixa == null || produtos.Count == 0)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                using (FormLiberacao frmLibe = new FormLiberacao(TipoLiberacao.DescontoTotal))
                {
                    frmLibe.ShowDialog();
                    if (frmLibe.autenticado)
                    {
                        // Recalculating first gives FormDesconto the current subtotal plus
                        // surcharge as the base.
                        CalculaTotal();
                        using (FormDesconto frm = new FormDesconto(valorSubtotal + valorAcrescim))
                        {
                            frm.ShowDialog();
                            if (frm.confirmado)
                            {
                                // The new discount replaces any earlier whole-sale discount rather
                                // than adding to it.
                                desconto = frm.desconto;
                                CalculaTotal();
                            }
                        }
                    }
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void AbrirGaveta()
        {
            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                // The drawer opens only after an authorised login.
                using (FormLiberacao frm = new FormLiberacao(TipoLiberacao.AberturaGaveta))
                {
                    frm.ShowDialog();
                    if (frm.autenticado)
                    {
                        ImpressoraComando.AbrirGaveta();
                    }
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void FuncaoAdministrativa()
        {
            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                // FormTef in mode 2. The customer receipt it returns is printed when not empty.
                using (FormTef frm = new FormTef(modo: 2))
                {
                    frm.ShowDialog();

                    if (!string.IsNullOrEmpty(frm.comprovante.cliente))
                        Impressao.ImpressaoTEF.ImprimirComprovantes(new List<string> { frm.comprovante.cliente });
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void SolicitarCpf()
        {
            // The CPF can be changed only during a sale.
            if (produtos.Count == 0)
            {
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                using (FormCpf frm = new FormCpf())
                {
                    frm.ShowDialog();
                    // The dialog's value replaces cpf even when it is empty, which removes a CPF
                    // given earlier.
                    cpf = frm.valor;
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void ControleComanda()
        {
            if (!IniciarExecucao())
            {
                return;
            }

            try
            {
                TSLC004 usuarioControle;

                // With no operator loaded, a login is always asked for.
                if (usuario == null)
                {
                    using (FormLiberacao frmLibe = new FormLiberacao(TipoLiberacao.ControleComanda))
                    {
                        frmLibe.ShowDialog();
                        if (!frmLibe.autenticado)
                            return;
                        usuarioControle = frmLibe.usuario;
                    }
                }
                else
                {
                    // A logged operator with access to this function skips the login. A failed
                    // access check counts as no access, and the login is asked for.
                    if (VerificarPermissaoUsuario(usuario, TipoLiberacao.ControleComanda))
                    {
                        usuarioControle = usuario;
                    }
                    else
                    {
                        using (FormLiberacao frmLibe = new FormLiberacao(TipoLiberacao.ControleComanda))
                        {
                            frmLibe.ShowDialog();
                            if (!frmLibe.autenticado)
                                return;
                            usuarioControle = frmLibe.usuario;
                        }
                    }
                }

                // The form is shown with this window as its owner.
                using (FormControleComanda frm = new FormControleComanda(usuarioControle))
                {
                    frm.ShowDialog(this);
                }
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private bool VerificarPermissaoUsuario(TSLC004 usuario, TipoLiberacao tipoLib)
        {
            try
            {
                // Access is read from the database for the given user and function.
                return UsuarioDAL.BuscaAcesso(usuario.id, tipoLib);
            }
            catch (Exception ex)
            {
                // The failure is logged with the function and the user's ID, and access is
                // refused.
                new Log(LogTipo.Carga).Gravar($"Erro ao verificar permissão {tipoLib} do usuário {usuario?.id}: {ex.Message}");
                return false;
            }
        }

        private void RecebimentoConta()
        {
            if (caixa == null)
            {
                return;
            }

            if (executando)
            {
                return;
            }
            // The customer search comes first. The payment form opens only when a customer was
            // chosen.
            using (FormBuscaCliente frm = new FormBuscaCliente(""))
            {
                frm.ShowDialog();
                if (frm.cliente != null)
                {
                    using (FormBaixaConta frmBaixa = new FormBaixaConta(frm.cliente))
                    {
                        frmBaixa.ShowDialog();
                    }
                }
            }
            executando = false;
        }

        private async void AdicionarDiversos()
        {
            if (caixa == null)
            {
                return;
            }

            if (executando)
            {
                return;
            }
            executando = true;

            try
            {
                // The product id comes from the diversos setting.
                TSLC003 produto = ProdutoDAL.BuscarProdutoId(Program.cfg.diversos);
                if (produto != null)
                {
                    // A number typed before pressing P becomes the item's price, parsed with the
                    // current culture. Otherwise the product's own price is kept.
                    if (decimal.TryParse(txtCodigo.Text, out decimal diversos))
                        produto.preco1 = diversos;
                    await AdicionaProdutoInternoAsync(produto);
                }
                else
                {
                    MessageBox.Show("Produto Diverso não encontrado", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            executando = false;
        }

        #endregion
        #region EventosFormulario

        private void FormCaixa_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so these keys reach the form before txtCodigo.
            // Each handled key sets SuppressKeyPress, so plain letters such as G, I, Z, P, E and R
            // trigger their action and never appear in the code box.
            if (e.KeyCode == Keys.F1)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AbrirCaixa();
            }
            else if (e.KeyCode == Keys.F5)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;

                // Alt+F5 closes the application and plain F5 cancels the sale or the previous
                // sale.
                if (e.Alt)
                {
                    FecharAplicacao();
                }
                else
                {
                    CancelarVenda();
                }
            }
            else if (e.KeyCode == Keys.F9)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                ProcessarPagamento();
            }
            else if (e.KeyCode == Keys.F3)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                CancelamentoProdutos();
            }
            else if (e.KeyCode == Keys.F2)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                FecharCaixa();
            }
            else if (e.KeyCode == Keys.F6)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SuplementoCaixa();
            }
            else if (e.KeyCode == Keys.F7)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SangriaCaixa();
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                // Alt+F4 is swallowed with no action, while plain F4 opens the product search.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.F4 && !e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                PesquisarProduto();
            }
            else if (e.KeyCode == Keys.S && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // Alt+S handles the fiscal form inline with the same guard as the other actions.
                if (!IniciarExecucao())
                {
                    return;
                }

                try
                {
                    using (FormFiscal frm = new FormFiscal())
                    {
                        frm.ShowDialog();
                    }
                }
                finally
                {
                    FinalizarExecucao();
                }
            }
            else if (e.KeyCode == Keys.F10)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AdicionarComanda();
            }
            else if (e.KeyCode == Keys.F11 || e.KeyCode == Keys.I)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                DescontoVenda();
            }
            else if (e.KeyCode == Keys.U && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                ResumoComanda();
            }
            else if (e.KeyCode == Keys.Y && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AdicionarDelivery();
            }
            else if (e.KeyCode == Keys.W && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AdicionarTodosDeliverys();
            }
            else if (e.KeyCode == Keys.G)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AbrirGaveta();
            }
            else if (e.KeyCode == Keys.N && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                FuncaoAdministrativa();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape is swallowed with no action.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Z)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SolicitarCpf();
            }
            else if (e.KeyCode == Keys.B && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                ControleComanda();
            }
            else if (e.KeyCode == Keys.K && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                RecebimentoConta();
            }
            else if (e.KeyCode == Keys.P)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AdicionarDiversos();
            }
            else if (e.KeyCode == Keys.E)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                TestarBalanca();
            }
            else if (e.KeyCode == Keys.R)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                TestarTef();
            }
        }

        // Atalho E: pesa direto na balança da porta configurada, como a contagem de peso na venda faz.
        private async void TestarBalanca()
        {
            // Without a configured port, a notice is shown and nothing is read.
            if (Program.cfg.portaBalanca == 0)
            {
                MessageBox.Show("Nenhuma porta de balança configurada neste terminal.\n\nConfigure em ConfigPdv > Periféricos > Balança > Porta.",
                    "Teste de balança", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Port number 3 becomes "COM3". The header shows the port and the configured speed on
            // every result.
            string porta = "COM" + Program.cfg.portaBalanca;
            string cabecalho = "Porta: " + porta + "     Velocidade: " + Program.cfg.vBalanca + "\n\n";

            // Conferimos antes se a porta existe neste computador.
            string[] portasExistentes = SerialPort.GetPortNames();
            // A port that is missing on this computer is reported with the list of existing ports,
            // before the guard is taken.
            if (!portasExistentes.Any(p => p.Equals(porta, StringComparison.OrdinalIgnoreCase)))
            {
                MessageBox.Show(cabecalho + "A porta " + porta + " não existe neste computador.\n\nPortas disponíveis: " + (portasExistentes.Length > 0 ? string.Join(", ", portasExistentes) : "nenhuma"),
                    "Teste de balança", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!IniciarExecucao())
            {
                return;
            }
            try
            {
                // The test uses the same reading function and the same retry rule as a sale,
                // through LerPesoComoNaVenda.
                lblMsg.Text = "LENDO BALANÇA...";
                // A leitura leva os segundos de espera entre tentativas: fora da thread de UI.
                LeituraBalanca leitura = await Task.Run(() => LerPesoComoNaVenda(
                    Balanca.Balanca.LerPesoBalanca,
                    tentativa => InvokeUI(() => lblMsg.Text = "PESO INSTÁVEL...(" + tentativa + ")")));
                // The header is cleared before the result box is shown.
                lblMsg.Text = "";

                MessageBox.Show(cabecalho + DescreverLeituraBalanca(leitura), "Teste de balança",
                    MessageBoxButtons.OK, leitura.Obtido ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                lblMsg.Text = "";
                MessageBox.Show("Erro ao testar a balança: " + ex.Message, "Teste de balança", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        /// <summary>
        /// Result of a test reading: whether a weight was obtained, how many reads it took and the
        /// last reply from the scale.
        /// </summary>
        private class LeituraBalanca
        {
            public bool Obtido;
            public int Tentativas;
            public ResultadoBalanca Ultima;
        }

        private static string DescreverLeituraBalanca(LeituraBalanca leitura)
        {
            // There are three outcomes: a weight was read, the scale answered with zero or less
            // every time, or it never gave a successful reply.
            ResultadoBalanca resultado = leitura.Ultima;
            string texto;
            if (leitura.Obtido)
            {
                texto = "Peso lido: " + resultado.Peso.ToString("N3") + " kg";
                if (leitura.Tentativas > 1)
                    texto += "\n(estabilizou na " + leitura.Tentativas + "ª leitura)";
            }
            else if (resultado.Sucesso)
            {
                // The scale answered but the weight stayed at zero or below through all 10 reads.
                texto = "A balança respondeu, mas o peso ficou em " + resultado.Peso.ToString("N3") + " kg nas " + leitura.Tentativas + " leituras.\n\nColoque o produto no prato e tente de novo.";
            }
            else
            {
                texto = "Não foi possível obter o peso da balança em " + leitura.Tentativas + " leituras.\n" + resultado.Mensagem;
            }

            // O retorno bruto é o que separa "fio não chegou no programa" de "programa veio e não entendeu".
            if (!string.IsNullOrEmpty(resultado.TextoRetornado))
                texto += "\n\nRetorno da balança: " + TextoVisivel(resultado.TextoRetornado);

            return texto;
        }

        // A mesma espera entre tentativas da contagem de peso na venda, para não mostrar
        // a resposta da balança ainda instável como se fosse o peso final.
        private static LeituraBalanca LerPesoComoNaVenda(Func<ResultadoBalanca> ler, Action<int> aoInstavel)
        {
            // A weight above zero returns at once. After 10 reads it returns failure with the last
            // reply. Between reads, the callback gets the failed read's number and the loop sleeps
            // 500 ms.
            const int maxTentativas = 10;
            int tentativa = 1;
            while (true)
            {
                ResultadoBalanca resultado = ler();
                if (resultado.Sucesso && resultado.Peso > 0)
                    return new LeituraBalanca { Obtido = true, Tentativas = tentativa, Ultima = resultado };

                if (tentativa >= maxTentativas)
                    return new LeituraBalanca { Obtido = false, Tentativas = tentativa, Ultima = resultado };

                // The callback may be null. TestarBalanca uses it to show the count in the header.
                aoInstavel?.Invoke(tentativa);
                System.Threading.Thread.Sleep(500);
                tentativa++;
            }
        }

        // Caracteres de controle viram <XX> em hexa (CR e LF como <0D><0A>) para aparecer o que a balança mandou de fato.
        private static string TextoVisivel(string texto)
        {
            // A reply of "12.345\r\n" is shown as "12.345<0D><0A>". Printable characters are kept
            // as they are.
            StringBuilder montado = new StringBuilder();
            foreach (char caractere in texto)
            {
                if (char.IsControl(caractere))
                    montado.Append('<').Append(((int)caractere).ToString("X2")).Append('>');
                else
                    montado.Append(caractere);
            }
            return montado.ToString();
        }

        // Atalho R: abre o TEF em modo de teste.
        private void TestarTef()
        {
            // Needs TEF enabled in the configuration and a TEF object created by Program.
            if (Program.cfg.tef != 1 || Program.tef == null)
            {
                MessageBox.Show("O TEF está desativado na configuração deste terminal.", "Teste do TEF", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!IniciarExecucao())
                return;
            try
            {
                // The test runs in mode 3 with an amount of zero.
                using (FormTef frm = new FormTef(valorPagar: 0, modo: 3))
                    frm.ShowDialog();
            }
            finally
            {
                FinalizarExecucao();
            }
        }

        private void txtCodigo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // '*' turns the number typed so far into the quantity. "2,5" followed by * gives quant
            // 2.5, and text that does not parse is ignored. The '*' itself never enters the box.
            if (e.KeyChar == '*')
            {
                decimal quant = 1;
                if (decimal.TryParse(txtCodigo.Text, out quant))
                {
                    AlterarQuant(quant);
                }
                e.Handled = true;
                return;
            }
            // Backspace and other control keys pass through, and so does '\r', which drops to the
            // else branch below and is blocked.
            if (Char.IsControl(e.KeyChar) && e.KeyChar != '\r')
            {
                return;
            }
            if (Char.IsDigit(e.KeyChar))
            {
                var textbox = (TextBox)sender;
                int posComma = textbox.Text.IndexOf(',');
                // At most three decimals. With "1,250" and the caret after the comma, another
                // digit is refused unless text is selected to be replaced.
                if (posComma >= 0 && textbox.SelectionStart > posComma)
                {
                    int decimals = textbox.Text.Length - posComma - 1;
                    if (textbox.SelectionLength == 0 && decimals >= 3)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else
            {
                var textbox = (TextBox)sender;
                // Only one comma is allowed. Any other character is refused.
                if (e.KeyChar == ',' && !textbox.Text.Contains(","))
                {
                    return;
                }

                e.Handled = true;
            }
        }

        private void txtCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            // Enter adds the product. SuppressKeyPress keeps the key from reaching KeyPress.
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AdicionaProduto();
            }
            sw.Stop();
        }

        /// <summary>
        /// Keypad digits, comma and X go through txtCodigo_KeyPress as if typed (X is '*').
        /// </summary>
        private void btnTeclado_Click(object sender, EventArgs e)
        {
            // The digit keys, the comma and X reuse the keyboard rules, with X sent as '*'.
            string texto = ((Button)sender).Text;
            char tecla = texto == "X" ? '*' : texto[0];
            KeyPressEventArgs args = new KeyPressEventArgs(tecla);
            txtCodigo_KeyPress(txtCodigo, args);
            // A character the rules accept is inserted at the caret, replacing any selection.
            if (!args.Handled)
            {
                txtCodigo.SelectedText = tecla.ToString();
            }
            txtCodigo.Focus();
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            // Removes the last character, whatever the caret position, and puts the caret at the
            // end.
            if (txtCodigo.Text.Length > 0)
            {
                txtCodigo.Text = txtCodigo.Text.Substring(0, txtCodigo.Text.Length - 1);
                txtCodigo.SelectionStart = txtCodigo.Text.Length;
            }
            txtCodigo.Focus();
        }

        private void btnEnter_Click(object sender, EventArgs e)
        {
            // ENTER on screen adds the product like the keyboard Enter.
            AdicionaProduto();
        }

        private void btnPagamento_Click(object sender, EventArgs e)
        {
            ProcessarPagamento();
        }

        private void txtCodigo_Leave(object sender, EventArgs e) //manter o foco no textbox
        {
            // The box takes the focus back every time it loses it, so scanner input always reaches
            // it.
            txtCodigo.Focus();
        }

        private void btnOpcoes_Click(object sender, EventArgs e)
        {
            using (FormOpcoesTouch frm = new FormOpcoesTouch())
            {
                // Only an OK result runs an option. Each option goes to the same method as its
                // shortcut, and that method checks the guard and the register state itself.
                if (frm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                switch (frm.OpcaoSelecionada)
                {
                    case TipoOpcaoTouch.AbrirCaixa:
                        AbrirCaixa();
                        break;
                    case TipoOpcaoTouch.FecharCaixa:
                        FecharCaixa();
                        break;
                    case TipoOpcaoTouch.CancelarItem:
                        CancelamentoProdutos();
                        break;
                    case TipoOpcaoTouch.PesquisarItem:
                        PesquisarProduto();
                        break;
                    case TipoOpcaoTouch.CancelarVenda:
                        CancelarVenda();
                        break;
                    case TipoOpcaoTouch.Suprimento:
                        SuplementoCaixa();
                        break;
                    case TipoOpcaoTouch.Sangria:
                        SangriaCaixa();
                        break;
                    case TipoOpcaoTouch.Comanda:
                        AdicionarComanda();
                        break;
                    case TipoOpcaoTouch.ControleComanda:
                        ControleComanda();
                        break;
                    case TipoOpcaoTouch.ImprimirComanda:
                        ResumoComanda();
                        break;
                    case TipoOpcaoTouch.AbrirGaveta:
                        AbrirGaveta();
                        break;
                }
            }
        }

        private void FormCaixa_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The display is cleared and finalised only when Program set it up.
            if (Program.tecladoInicializado)
            {
                SmakDisplay.Limpar();
                SmakDisplay.Finalizar();
            }
            relogio?.Stop();
            relogio?.Dispose();
            sincronizador.Encerrar();
            // Runs last, after the timer and the synchronizer are stopped.
            if (desligarAoFechar)
                DesligarComputador();
        }

        #endregion
        private void txtCodigo_TextChanged(object sender, EventArgs e)
        {
            // Echoes each change of the code box to the display. The single change that comes
            // right after an item is added is skipped, because nLimpaTeclado is set and then
            // cleared here.
            if (nLimpaTeclado == false)
                SmakDisplay.MostrarMensagem(txtCodigo.Text);
            else
                nLimpaTeclado = false;
        }
    }
}
