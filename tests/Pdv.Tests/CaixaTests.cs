using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SylaTro;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using SylaTro.Promocao;
using Xunit;
using static Pdv.Tests.Tela;

namespace Pdv.Tests
{
    /// <summary>
    /// O FormCaixa depois de uma inicialização aceita (a licença fica de fora: o teste começa com
    /// Program.cfg e Program.empresa já postos, como o FormInicializar deixa), operado pelas teclas.
    /// </summary>
    [Collection("Pdv")]
    public class CaixaTests
    {
        // Cada teste imprime numa impressora só dele; o spooler substituto grava em bin/spool.
        private readonly string impressora = "caixa-" + Guid.NewGuid().ToString("N").Substring(0, 8);

        private static void Local(SqliteEntity linha) => DbUtil_Sqlite.ExecuteNonQuery(linha.InsertImport());

        /// <summary>
        /// Banco local com o operador 3 (senha 123) e seus direitos, a empresa e o caixa aberto por ele.
        /// </summary>
        private TSM005 Preparar(params TipoLiberacao[] direitos)
        {
            DialogosCaixaTests.Cadastrar(direitos);
            Program.cfg.impressora = impressora;
            Program.cfg.perguntaImpressao = 0;
            Program.empresa = new TSC008A { empnom = "MERCADO MODELO", empcnpj = "12345678000190", empcidade = "CURITIBA" };
            return CaixaDAL.AberturaCaixa(new TSLC004 { id = 3, nome = "OPERADOR" }, 0m);
        }

        private static void Autorizar(FormLiberacao f)
        {
            Controle<TextBox>(f, "txtUsuario").Text = "3";
            Controle<TextBox>(f, "txtSenha").Text = "123";
            Clicar(f, "btnConfirmar");
        }

        /// <summary>
        /// Mostra o FormCaixa numa thread de interface (cultura pt-BR, como no caixa) e roda nela o
        /// teste; os diálogos que o caixa abre são respondidos pelo Roteiro.
        /// </summary>
        private static void NoCaixa(Func<FormCaixa, Roteiro, Task> teste)
        {
            ExceptionDispatchInfo erro = null;
            var thread = new Thread(() =>
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
                    using (var caixa = new FormCaixa())
                    using (var roteiro = new Roteiro())
                    {
                        SynchronizationContext.SetSynchronizationContext(new ContextoDoForm(caixa));
                        // Depois do Shown do próprio caixa (InicializarCaixa).
                        caixa.Shown += async (s, e) =>
                        {
                            try
                            {
                                await teste(caixa, roteiro);
                                roteiro.Concluir();
                            }
                            catch (Exception ex)
                            {
                                erro = ExceptionDispatchInfo.Capture(ex);
                            }
                            caixa.Close();
                        };
                        caixa.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    erro = erro ?? ExceptionDispatchInfo.Capture(ex);
                }
            });
            // No Mono cada controle criado troca o contexto da thread pelo do WinForms, que devolve
            // os awaits à primeira thread de interface do processo: desligado durante o teste, os
            // awaits do caixa voltam pelo ContextoDoForm.
            bool autoInstalar = WindowsFormsSynchronizationContext.AutoInstall;
            WindowsFormsSynchronizationContext.AutoInstall = false;
            try
            {
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                Assert.True(thread.Join(TimeSpan.FromSeconds(90)), "o caixa não fechou");
            }
            finally
            {
                WindowsFormsSynchronizationContext.AutoInstall = autoInstalar;
            }
            erro?.Throw();
        }

        /// <summary>
        /// Tecla no caixa (KeyPreview: o formulário a vê antes do campo).
        /// </summary>
        private static Task Pressionar(FormCaixa caixa, Keys tecla)
        {
            Tecla(caixa, "FormCaixa_KeyDown", caixa, tecla);
            return Livre(caixa);
        }

        /// <summary>
        /// Código lido no campo, com Enter.
        /// </summary>
        private static Task Ler(FormCaixa caixa, string codigo)
        {
            var txtCodigo = Controle<TextBox>(caixa, "txtCodigo");
            txtCodigo.Text = codigo;
            Tecla(caixa, "txtCodigo_KeyDown", txtCodigo, Keys.Enter);
            return Livre(caixa);
        }

        /// <summary>
        /// Espera, até 30 s, a ação do caixa terminar: as que aguardam o banco seguem depois da tecla.
        /// </summary>
        private static async Task Livre(FormCaixa caixa)
        {
            FieldInfo executando = typeof(FormCaixa).GetField("executando", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; (bool)executando.GetValue(caixa); i++)
            {
                if (i == 600)
                    throw new TimeoutException("O caixa não terminou a ação; aberto: " + Application.OpenForms[Application.OpenForms.Count - 1].Text);
                await Task.Delay(50);
            }
        }

        private static string Texto(FormCaixa caixa, string rotulo) => Controle<Label>(caixa, rotulo).Text;

        /// <summary>
        /// Tudo o que saiu na impressora do teste.
        /// </summary>
        private string Impresso()
        {
            string pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spool");
            return string.Concat(Directory.GetFiles(pasta, impressora + "_*.prn").Select(a => Encoding.GetEncoding(850).GetString(File.ReadAllBytes(a))));
        }

        // O cupom sai em pt-BR, a cultura da thread do caixa.
        private static string Linha(string descricao, decimal valor) => descricao + valor.ToString("N2", new CultureInfo("pt-BR")).PadLeft(64 - descricao.Length);

        private static TSLV010 VendaGravada() => DbUtil_Sqlite.QueryDapper<TSLV010>("SELECT * FROM tslv010").Single();

        [Fact]
        public void PromocaoVigenteDaDescontoIgualACadaChamada()
        {
            BancoLocal.Recriar();
            long promo = DbUtil_Sqlite.InsertDapper(new TSPROMO01 { descricao = "SEMANA", tppromo = 1, dtinipromo = DateTime.Today.AddDays(-1), dtfimpromo = DateTime.Today });
            DbUtil_Sqlite.InsertDapper(new TSPROMO02 { seqpromo01 = promo, seq003 = 7, pordes = 10m });
            DbUtil_Sqlite.InsertDapper(new TSPROMO02 { seqpromo01 = promo, codbar = "789", pordes = 50m });
            long vencida = DbUtil_Sqlite.InsertDapper(new TSPROMO01 { tppromo = 1, dtfimpromo = DateTime.Today.AddDays(-1) });
            DbUtil_Sqlite.InsertDapper(new TSPROMO02 { seqpromo01 = vencida, seq003 = 8, pordes = 30m });

            var itens = new List<TSLV011>
            {
                new TSLV011 { codprod = 7, unit = 3.50m, quant = 3, exclui = "" },
                new TSLV011 { codprod = 9, codbarras = "789", unit = 2m, quant = 1, exclui = "" },
                new TSLV011 { codprod = 8, unit = 10m, quant = 1, exclui = "" },
                new TSLV011 { codprod = 7, unit = 3.35m, quant = 1, exclui = "S", desconto = 0 },
            };

            var servico = new ServicoPromocaoVenda();
            for (int i = 0; i < 2; i++)
            {
                itens = servico.AplicarPromocoes(itens);
                Assert.Equal(new[] { 1.05m, 1m, 0m, 0m }, itens.Select(x => x.desconto));
                Assert.Equal(9.45m, itens[0].total);
            }
        }

        [Fact]
        public void VendaPorCodigoEEtiquetaDeBalancaComDescontoEmDinheiro()
        {
            TSM005 aberto = Preparar(TipoLiberacao.DescontoTotal);
            Local(new TSLC003 { id = 1, codbar = "0007891000315507", descpro = "CAFE TORRADO 500G", preco1 = 18.90m });
            Local(new TSLC003 { id = 2, codbar = "0007896005800017", descpro = "LEITE INTEGRAL 1L", preco1 = 4.99m });
            Local(new TSLC003 { id = 3, codbar = "0000000000200045", descpro = "QUEIJO MUSSARELA", preco1 = 39.90m, uni = "KG", pesado = 1 });

            NoCaixa(async (caixa, roteiro) =>
            {
                // CPF no primeiro item: ao sair do campo entra a máscara.
                roteiro.Quando<FormCpf>(f =>
                {
                    f.ActiveControl = Controle<MaskedTextBox>(f, "txtValor");
                    Controle<MaskedTextBox>(f, "txtValor").Text = "12345678909";
                    f.ActiveControl = Controle<Button>(f, "btnConfimar");
                    Clicar(f, "btnConfimar");
                });
                await Ler(caixa, "7891000315507");
                // 3 e X no teclado da tela: quantidade do próximo item.
                Clicar(caixa, "btn3");
                Clicar(caixa, "btnQtd");
                await Ler(caixa, "7896005800017");
                // Etiqueta da balança tipo 1 (padrão): produto 200045, 19,95 de preço, 0,500 kg.
                await Ler(caixa, "2000450019950");
                Assert.Equal(53.82m.ToString("C2"), Texto(caixa, "lblValorTotal"));

                roteiro.Quando<FormLiberacao>(Autorizar).Quando<FormDesconto>(f =>
                {
                    f.ActiveControl = Controle<TextBox>(f, "txtValor");
                    Controle<TextBox>(f, "txtValor").Text = "3,82";
                    f.ActiveControl = Controle<Button>(f, "btnConfirmar");
                    Clicar(f, "btnConfirmar");
                });
                await Pressionar(caixa, Keys.F11);
                Assert.Equal(50m.ToString("C2"), Texto(caixa, "lblValorTotal"));

                roteiro.Quando<FormPagamentos>(f => Digitar(f, "1")).Quando<FormPagamentos>(f => Digitar(f, "100"));
                await Pressionar(caixa, Keys.F9);

                // O troco fica na tela e o caixa livre para a próxima venda.
                Assert.Equal("Caixa Livre", Texto(caixa, "lblMsg"));
                Assert.Equal(new[] { "Troco:", 50m.ToString("C2") }, new[] { Texto(caixa, "lblTotal"), Texto(caixa, "lblValorTotal") });
                Assert.Equal(0, Controle<DataGridView>(caixa, "dtProdutos").Rows.Count);
                Assert.True(Controle<TextBox>(caixa, "txtCodigo").Enabled);
            });

            TSLV010 venda = VendaGravada();
            Assert.Equal(new object[] { 53.82m, 3.82m, 50m, "", "12345678909" }, new object[] { venda.bruto, venda.desconto, venda.liquido, venda.exclui, venda.cpf });
            List<TSLV011> itens = VendaDAL.BuscarProdutos(venda.id);
            Assert.Equal(new[] { 1m, 3m, 0.5m }, itens.Select(i => i.quant));
            Assert.Equal(new[] { 18.90m, 14.97m, 19.95m }, itens.Select(i => i.total));
            TSLV010B pagamento = VendaDAL.BuscarPagamentos(venda.id).Single();
            Assert.Equal(new object[] { "DINHEIRO", 100m, -50m }, new object[] { pagamento.descricao, pagamento.valor, pagamento.troco });
            Assert.Empty(VendaDAL.BuscarProdutosTemp());
            Assert.Equal(50m, DialogosCaixaTests.Dinheiro(aberto));

            string cupom = Impresso();
            Assert.Contains("003 200045 QUEIJO MUSSARELA\n", cupom);
            Assert.Contains(Linha("Desconto Total", -3.82m), cupom);
            Assert.Contains(Linha("Valor a Pagar R$", 50m), cupom);
            Assert.Contains(Linha("Troco:", 50m), cupom);
        }

        [Fact]
        public void UltimaVendaCanceladaSoUmaVez()
        {
            TSM005 aberto = Preparar(TipoLiberacao.CancelamentoVenda);
            Local(new TSLC003 { id = 1, codbar = "0007891000315507", descpro = "CAFE TORRADO 500G", preco1 = 18.90m });

            NoCaixa(async (caixa, roteiro) =>
            {
                roteiro.Quando<FormCpf>(f => Clicar(f, "btnConfimar"))
                    .Quando<FormPagamentos>(f => Digitar(f, "1"))
                    .Quando<FormPagamentos>(f => Digitar(f, "18,90"));
                await Ler(caixa, "7891000315507");
                await Pressionar(caixa, Keys.F9);

                // F5 com o carrinho vazio: liberação, confirmação e o aviso de cancelada.
                roteiro.Quando<FormLiberacao>(Autorizar).QuandoMensagem(DialogResult.Yes).QuandoMensagem();
                await Pressionar(caixa, Keys.F5);
                // De novo só avisa que não há venda a cancelar.
                roteiro.QuandoMensagem();
                await Pressionar(caixa, Keys.F5);
                Assert.Equal("Caixa Livre", Texto(caixa, "lblMsg"));
            });

            TSLV010 venda = VendaGravada();
            Assert.Equal(new object[] { "S", 3L }, new object[] { venda.exclui, venda.usuexclu });
            Assert.Equal(0m, DialogosCaixaTests.Dinheiro(aberto));
            Assert.Contains("*** CUPOM DE CANCELAMENTO ***", Impresso());
        }

        [Fact]
        public void ComandaDoServidorEntraNaVendaComTaxaEFicaBaixada()
        {
            Preparar();
            Program.cfg.acrescim = 10;
            Local(new TSLC003 { id = 9141, descpro = "REFRIGERANTE LATA", preco1 = 6m });
            Local(new TSLC003 { id = 9142, descpro = "PORCAO DE FRITAS", preco1 = 30m });
            DbUtil_Mysql.ExecuteNonQuery("DELETE FROM tscom02 WHERE seqcom01 = 9141");
            DbUtil_Mysql.ExecuteNonQuery("REPLACE INTO tscom01 (seqcom01, inativo) VALUES (9141, 0)");
            DbUtil_Mysql.ExecuteNonQuery("INSERT INTO tscom02 (seqcom01, seq003, quant, valor) VALUES (9141, 9141, 2, 6.50), (9141, 9142, 1, 28)");

            NoCaixa(async (caixa, roteiro) =>
            {
                roteiro.Quando<FormComanda>(f =>
                {
                    Controle<TextBox>(f, "txtComanda").Text = "9141";
                    Clicar(f, "btnConfirmar");
                })
                    .Quando<FormCpf>(f => Clicar(f, "btnConfimar"))
                    // "Deseja Adicionar a Taxa?"
                    .QuandoMensagem(DialogResult.Yes);
                await Pressionar(caixa, Keys.F10);
                // Preço e quantidade da comanda: 2 x 6,50 + 28,00, mais 10% de taxa.
                Assert.Equal(45.10m.ToString("C2"), Texto(caixa, "lblValorTotal"));

                roteiro.Quando<FormPagamentos>(f => Digitar(f, "1")).Quando<FormPagamentos>(f => Digitar(f, "45,10"));
                await Pressionar(caixa, Keys.F9);
            });

            TSLV010 venda = VendaGravada();
            Assert.Equal(new object[] { 41m, 10m, 4.10m, 45.10m }, new object[] { venda.bruto, venda.poracre, venda.acrescim, venda.liquido });
            Assert.Equal(new[] { 6.5m, 28m }, VendaDAL.BuscarProdutos(venda.id).Select(i => i.unit));
            // Itens baixados e a comanda inativa no servidor.
            Assert.Equal("SS", DbUtil_Mysql.ExecuteScalar<string>("SELECT GROUP_CONCAT(baixa SEPARATOR '') FROM tscom02 WHERE seqcom01 = 9141"));
            Assert.Equal(1, DbUtil_Mysql.ExecuteScalar<int>("SELECT inativo FROM tscom01 WHERE seqcom01 = 9141"));
        }
    }
}
