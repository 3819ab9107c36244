using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SylaTro;
using SylaTro.AutoAtendimento;
using SylaTro.DAL;
using SylaTro.Fiscal;
using SylaTro.Models.Sqlite;
using Xunit;
using static Pdv.Tests.Tela;

namespace Pdv.Tests
{
    /// <summary>
    /// Autoatendimento pelas telas do quiosque, com o TEF e a impressora substitutos. Um timer na
    /// thread de interface segue o roteiro: espera a janela do passo no topo e toca nela.
    /// </summary>
    [Collection("Pdv")]
    public class AutoAtendimentoTests
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_CHAR = 0x0102;

        private readonly string impressora = "auto-" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public AutoAtendimentoTests()
        {
            BancoLocal.Recriar();
            Program.cfg.modo = 1;
            Program.cfg.tef = 1;
            Program.cfg.perguntaImpressao = 0;
            Program.cfg.impressora = impressora;
            // Sem servidor central: o sincronizador do quiosque falha na hora e só registra.
            Program.cfg.porta = "1";
            Program.empresa = new TSC008A { empnom = "MERCADO MODELO", empcnpj = "12345678000190", empcidade = "CURITIBA" };
            var tef = new SiTefClient();
            Assert.Equal(0, tef.Configure(new SiTefClient.ConfigureArgs("127.0.0.1", "00000000", "00000001", "[ParamsClient=1=11222333000181;2=00000000000000]")));
            Program.tef = tef;

            // Produtos de empresa do Simples Nacional (CST = origem + CSOSN).
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC003 { id = 1, codbar = "0007891000315001", descpro = "CAFE TORRADO", descpdv = "CAFE TORRADO", preco1 = 15.90m, uni = "UN",
                ncm = "09012100", cfop = "5102", cst = "0102", tppis = "07", tpcofinss = "07", cstcbs = "000", cclasstrib = "000001" }.InsertImport());
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC003 { id = 2, codbar = "0007891000100103", descpro = "LEITE INTEGRAL", descpdv = "LEITE INTEGRAL", preco1 = 4.60m, uni = "UN",
                ncm = "04012010", cfop = "5102", cst = "0102", tppis = "07", tpcofinss = "07", cstcbs = "000", cclasstrib = "000001" }.InsertImport());
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC005 { id = 3, descricao = "DEBITO", tef = 1, debito = 1 }.InsertImport());
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC005 { id = 4, descricao = "PIX", tef = 1, fsat = "17" }.InsertImport());
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC004 { id = 3, nome = "FISCAL", senha = "123" }.InsertImport());
            long seq = 1;
            foreach (var tipo in new[] { TipoLiberacao.Abertura, TipoLiberacao.CancelamentoVenda })
                DbUtil_Sqlite.ExecuteNonQuery(new ACUSUARIOS { id = seq++, codusu = 3, codmenu = ((int)tipo).ToString("0000"), acesso = 1, empresa = 1 }.InsertImport());
        }

        [Fact]
        public void VendaDeDoisProdutosNoPixAutorizadaEImpressa()
        {
            // NFC-e em homologação, com o certificado de teste e um número ainda não usado.
            Program.cfg.modeloFiscal = 1;
            Program.cfg.ambientefiscal = 1;
            Program.empresa = CertificadoTeste.Empresa();
            var numeracao = NfceDAL.BuscarNumeracao();
            numeracao.numero = new Random().Next(1, 999000000);
            NfceDAL.AlterarNumeracao(numeracao);
            using (var certificado = new CertificadoTeste())
            {
                certificado.Configurar("1");
                Roteiro(() => new FormAutoIniciar(),
                    // Sem caixa aberto o botão abre o caixa: liberação, depois o valor no teclado.
                    Passo<FormAutoIniciar>(f => Texto(f, "btnIniciar") == "Abrir Caixa" && Clicar(f, "btnIniciar")),
                    Passo<SylaTro.Touch.FormTouchLiberacao>(f => Liberar(f, "123")),
                    Passo<SylaTro.Touch.FormTecladoTouch>(f => Teclar(f, "10000") && Clicar(f, "btnConfirmar")),
                    Passo<FormAutoIniciar>(f => Texto(f, "btnIniciar") == "Iniciar Compra" && Clicar(f, "btnIniciar")),
                    Passo<SylaTro.Touch.FormTecladoTouch>(f => Teclar(f, "12345678909") && Clicar(f, "btnConfirmar")),
                    Passo<FormAutoCaixa>(f => Escanear(f, "7891000315001") && Escanear(f, "7891000100103")),
                    Passo<FormAutoCaixa>(f => Texto(f, "lblItens") == "Itens: 2" && Clicar(f, "btnPagamento")),
                    Passo<FormAutoPagamento>(f => Clicar(f, "btnPix")),
                    // Menu do TEF: Carteira Digital (Pix).
                    Passo<SylaTro.Touch.FormTouchOpcoesTef>(f => Opcao(f, 2)),
                    // A venda fechada devolve a tela de boas-vindas.
                    Passo<FormAutoIniciar>(f => { f.BeginInvoke(new Action(f.Close)); return true; }));
            }

            TSLV010 venda = Assert.Single(DbUtil_Sqlite.QueryDapper<TSLV010>("SELECT * FROM tslv010"));
            Assert.Equal(20.50m, venda.liquido);
            Assert.Equal(1, venda.autorizado);
            Assert.Equal("12345678909", venda.cpf);
            Assert.Equal(CaixaDAL.BuscarAberturaCaixa().id, venda.seqcx);
            Assert.Equal(new[] { "CAFE TORRADO", "LEITE INTEGRAL" },
                DbUtil_Sqlite.QueryDapper<TSLV011>("SELECT * FROM tslv011 WHERE cupom = @id ORDER BY id", new { venda.id }).Select(p => p.descricao));
            TSLV010B pagamento = Assert.Single(DbUtil_Sqlite.QueryDapper<TSLV010B>("SELECT * FROM tslv010b"));
            Assert.Equal(new object[] { 4, "99" }, new object[] { pagamento.codigo, pagamento.bandeiranfce });
            Assert.Equal(20.50m, pagamento.valor);
            Assert.NotEmpty(pagamento.nsu);

            // O cupom e a via do cliente do TEF saem na impressora do quiosque.
            string impresso = Impresso();
            Assert.Contains("CAFE TORRADO", impresso);
            Assert.Contains("LEITE INTEGRAL", impresso);
            Assert.Contains(pagamento.comprovantecliente.Replace("\r\n", "\n").TrimEnd('\n'), impresso);
        }

        [Fact]
        public void AjudaCancelaItemComLiberacao()
        {
            TSM005 caixa = CaixaDAL.AberturaCaixa(UsuarioDAL.BuscarUsuario(3), 0);

            List<TSLV011> linhas = null;
            string total = null;
            Roteiro(() => new FormAutoCaixa(caixa, ""),
                Passo<FormAutoCaixa>(f => Escanear(f, "7891000315001") && Escanear(f, "7891000100103")),
                Passo<FormAutoCaixa>(f => Texto(f, "lblItens") == "Itens: 2" && Clicar(f, "btnAjuda")),
                // Senha errada fica na tela com o aviso; a certa abre o menu.
                Passo<SylaTro.Touch.FormTouchLiberacao>(f => Liberar(f, "321")),
                Passo<SylaTro.Touch.FormTouchLiberacao>(f => Texto(f, "lblMsg") == "Usuário ou senha inválidos" && Liberar(f, "123")),
                Passo<FormAutoCaixaAjuda>(f => Clicar(f, "btnCancelarItem")),
                Passo<SylaTro.Touch.FormTouchLiberacao>(f => Liberar(f, "123")),
                // A última linha vem marcada: Remover Item, depois Voltar.
                Passo<SylaTro.Touch.FormCancelamentoTouch>(f => Clicar(f, "btnRemover")),
                Passo<SylaTro.Touch.FormCancelamentoTouch>(f => Texto(f, "lblItensValor") == "1" && Clicar(f, "btnVoltar")),
                Passo<FormAutoCaixa>(f =>
                {
                    if (Texto(f, "lblItens") != "Itens: 1")
                        return false;
                    linhas = Controle<DataGridView>(f, "dtProdutos").Rows.Cast<DataGridViewRow>().Select(r => (TSLV011)r.Tag).ToList();
                    total = Texto(f, "lblValorTotal");
                    return Clicar(f, "btnPagamento");
                }),
                Passo<FormAutoPagamento>(f => Clicar(f, "btnDebito")));

            // O item sai da tela e do total; a venda segue com o outro.
            Assert.Equal("CAFE TORRADO", Assert.Single(linhas).descricao);
            Assert.Equal(15.90m.ToString("C2"), total);
            // O cupom não fiscal também deixa de fora o item cancelado.
            Assert.Contains("CAFE TORRADO", Impresso());
            Assert.DoesNotContain("LEITE INTEGRAL", Impresso());
        }

        [Fact]
        public void VendaPagaQueNaoGravaFicaNaTela()
        {
            TSM005 caixa = CaixaDAL.AberturaCaixa(UsuarioDAL.BuscarUsuario(3), 0);
            // O banco local recusa a gravação dos pagamentos da venda.
            DbUtil_Sqlite.ExecuteNonQuery("DROP TABLE tslv010b");

            Roteiro(() => new FormAutoCaixa(caixa, ""),
                Passo<FormAutoCaixa>(f => Escanear(f, "7891000315001")),
                Passo<FormAutoCaixa>(f => Texto(f, "lblItens") == "Itens: 1" && Clicar(f, "btnPagamento")),
                Passo<FormAutoPagamento>(f => Clicar(f, "btnDebito")),
                (typeof(MessageBox).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm"), f => { f.BeginInvoke(new Action(f.Close)); return true; }),
                // O erro fica na tela com a compra, que não se perde.
                Passo<FormAutoCaixa>(f => { f.BeginInvoke(new Action(f.Close)); return Texto(f, "lblItens") == "Itens: 1"; }));

            Assert.Empty(DbUtil_Sqlite.QueryDapper<TSLV010>("SELECT * FROM tslv010"));
        }

        /// <summary>
        /// Tudo o que saiu na impressora do teste (o spooler substituto grava em bin/spool).
        /// </summary>
        private string Impresso()
        {
            string pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spool");
            return string.Concat(Directory.GetFiles(pasta, impressora + "_*.prn").Select(a => Encoding.GetEncoding(850).GetString(File.ReadAllBytes(a))));
        }

        private static string Texto(Form f, string nome) => Controle<Control>(f, nome).Text;

        /// <summary>
        /// O clique sai do tick do timer (BeginInvoke), para o diálogo que ele abre não prender o
        /// timer.
        /// </summary>
        private static bool Clicar(Form f, string botao)
        {
            f.BeginInvoke(new Action(() => Controle<Button>(f, botao).PerformClick()));
            return true;
        }

        /// <summary>
        /// Marca a linha do menu e confirma.
        /// </summary>
        private static bool Opcao(Form f, int linha)
        {
            var grade = Controle<DataGridView>(f, "dtOpcoes");
            if (grade.Rows.Count <= linha)
                return false;
            grade.CurrentCell = grade.Rows[linha].Cells[0];
            return Clicar(f, "btnConfirmar");
        }

        /// <summary>
        /// Toca as teclas do teclado numérico da tela.
        /// </summary>
        private static bool Teclar(Form f, string digitos)
        {
            foreach (char c in digitos)
                Controle<Button>(f, "btnTecla" + c).PerformClick();
            return true;
        }

        private static bool Liberar(Form f, string senha)
        {
            Teclar(f, "3");
            Controle<TextBox>(f, "txtSenha").Focus();
            Teclar(f, senha);
            return Clicar(f, "btnConfirmar");
        }

        /// <summary>
        /// O leitor entrega o código como teclas (WM_CHAR) terminadas em Enter, pelos filtros de
        /// mensagem da aplicação.
        /// </summary>
        private static bool Escanear(Form f, string codigo)
        {
            f.BeginInvoke(new Action(() =>
            {
                foreach (char c in codigo)
                {
                    Message m = Message.Create(f.Handle, WM_CHAR, (IntPtr)c, IntPtr.Zero);
                    Application.FilterMessage(ref m);
                }
                Message enter = Message.Create(f.Handle, WM_KEYDOWN, (IntPtr)Keys.Enter, IntPtr.Zero);
                Application.FilterMessage(ref enter);
            }));
            return true;
        }

        private static (Type, Func<Form, bool>) Passo<T>(Func<T, bool> acao) where T : Form => (typeof(T), f => acao((T)f));

        /// <summary>
        /// Mostra a primeira tela numa thread de interface e segue os passos: cada um espera a sua
        /// janela no topo e age quando ela estiver pronta (devolve true).
        /// </summary>
        private static void Roteiro(Func<Form> criar, params (Type janela, Func<Form, bool> acao)[] passos)
        {
            int passo = 0;
            Exception erro = null;
            var thread = new Thread(() =>
            {
                // Senão cada controle novo troca o contexto abaixo pelo do Mono.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                try
                {
                    using (Form inicio = criar())
                    using (var timer = new System.Windows.Forms.Timer { Interval = 150 })
                    {
                        timer.Tick += (s, e) =>
                        {
                            Form topo = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !f.IsDisposed);
                            if (passo < passos.Length && topo != null && topo.GetType() == passos[passo].janela && passos[passo].acao(topo))
                                passo++;
                        };
                        // No Mono o contexto do WinForms posta na primeira thread de interface do
                        // processo: os awaits das telas voltam por esta.
                        SynchronizationContext.SetSynchronizationContext(new ContextoDoForm(inicio));
                        timer.Start();
                        inicio.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    erro = ex;
                }
                finally
                {
                    WindowsFormsSynchronizationContext.AutoInstall = true;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(TimeSpan.FromSeconds(90)))
                Assert.Fail("o roteiro parou no passo " + passo + ", com " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.Text)));
            if (erro != null)
                throw erro;
            Assert.Equal(passos.Length, passo);
        }
    }
}
