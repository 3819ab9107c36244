/*
 * Drives the cash dialogs the way an operator would, filling text boxes and clicking buttons found
 * by name through the Tela helpers, then checks the results in the local database. Cadastrar
 * rebuilds the database with operator 3, password 123, the two payment forms and one access row
 * per given release type. Liberar passes a FormLiberacao with those credentials and hands the
 * authenticated user to the next dialog. Money fields take digits only: 5000 is entered for 50.00.
 * Other tests cover login refusals, partial barcode search, account lookup after a failed query,
 * and item cancellation.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SylaTro;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using Xunit;
using static Pdv.Tests.Tela;

namespace Pdv.Tests
{
    [Collection("Pdv")]
    public class DialogosCaixaTests
    {
        /// <summary>
        /// Operador 3 (senha 123) com o direito do menu de cada tipo dado, e as formas dinheiro e cartão.
        /// </summary>
        internal static void Cadastrar(params TipoLiberacao[] direitos)
        {
            // Starts from an empty rebuilt database, so each call replaces whatever earlier tests
            // stored.
            BancoLocal.Recriar();
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC005 { id = 1, descricao = "DINHEIRO", rapida = 1 }.InsertImport());
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC005 { id = 2, descricao = "CARTAO", rapida = 1 }.InsertImport());
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC004 { id = 3, nome = "OPERADOR", senha = "123" }.InsertImport());
            // Each access row needs its own id, so seq counts up from 1. codmenu is the release
            // type's number padded to four digits; a type with value 7 would become 0007.
            long seq = 1;
            foreach (var tipo in direitos)
                DbUtil_Sqlite.ExecuteNonQuery(new ACUSUARIOS { id = seq++, codusu = 3, codmenu = ((int)tipo).ToString("0000"), acesso = 1, empresa = 1 }.InsertImport());
        }

        /// <summary>
        /// Types user 3 and password 123, clicks confirm, and fails the test unless the form
        /// reports autenticado. The returned user is the one the following dialog is opened with.
        /// </summary>
        private static TSLC004 Liberar(TipoLiberacao tipo)
        {
            using (FormLiberacao frm = new FormLiberacao(tipo))
            {
                frm.Show();
                Controle<TextBox>(frm, "txtUsuario").Text = "3";
                Controle<TextBox>(frm, "txtSenha").Text = "123";
                Clicar(frm, "btnConfirmar");
                Assert.True(frm.autenticado);
                return frm.usuario;
            }
        }

        /// <summary>
        /// Cash total of the session, taken from the totals row for payment form code 1.
        /// </summary>
        internal static decimal Dinheiro(TSM005 caixa) => CaixaDAL.TotaisCaixa(caixa).Single(t => t.codigo == 1).total;

        [Fact]
        public void AberturaSuplementoSangriaEFechamentoPelosDialogos()
        {
            Cadastrar(TipoLiberacao.Abertura, TipoLiberacao.Suplemento, TipoLiberacao.Sangria, TipoLiberacao.Fechamento);

            TSLC004 usuario = Liberar(TipoLiberacao.Abertura);
            Assert.Equal("OPERADOR", usuario.nome);
            using (FormAbertura frm = new FormAbertura(usuario))
            {
                frm.Show();
                // A máscara enche da direita: 10000 vira 100,00.
                Controle<TextBox>(frm, "txtValor").Text = "10000";
                Clicar(frm, "btnConfirmar");
            }
            TSM005 caixa = CaixaDAL.BuscarAberturaCaixa();
            Assert.Equal(100m, Dinheiro(caixa));

            // A 50.00 supplement moves the cash from 100 to 150.
            using (FormSuplemento frm = new FormSuplemento(caixa, Liberar(TipoLiberacao.Suplemento), "TROCO"))
            {
                frm.Show();
                Controle<TextBox>(frm, "txtValor").Text = "5000";
                Clicar(frm, "btnConfirmar");
            }
            Assert.Equal(150m, Dinheiro(caixa));

            // A sangria of 30.00 in the first value field leaves 120 in cash.
            using (FormSangria frm = new FormSangria(caixa, Liberar(TipoLiberacao.Sangria), "", null))
            {
                frm.Show();
                Controle<TextBox>(frm, "txtValor1").Text = "3000";
                Clicar(frm, "btnConfirmar");
            }
            Assert.Equal(120m, Dinheiro(caixa));
            // Só a forma com valor entra na sangria (na saída do caixa e na entrada da conta).
            var detalhes = DbUtil_Sqlite.QueryDapper<TSM002D>("SELECT * FROM tsm002d WHERE tipo = 2");
            // Two rows of tipo 2, both for form code 1 and both for 30. The empty card field
            // produced none.
            Assert.Equal(new long[] { 1, 1 }, detalhes.Select(d => d.codigo));
            Assert.All(detalhes, d => Assert.Equal(30m, d.valor));

            // Fechamento com os totais esperados à vista; o relatório sai na impressora.
            Program.cfg.totalFechamento = 1;
            // A fresh random printer name gives this run its own spool file prefix, so the Single
            // lookup below cannot match a report left by an earlier run.
            Program.cfg.impressora = "fechamento-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (FormFechamento frm = new FormFechamento(caixa, Liberar(TipoLiberacao.Fechamento), null))
            {
                frm.Show();
                // With totalFechamento set, the values panel must show the expected cash 120
                // formatted with N2.
                Assert.Contains(Controle<Panel>(frm, "pnlValores").Controls.OfType<Label>(), l => l.Text == 120m.ToString("N2"));
                // 110.00 is counted for cash. The card field is left empty, and the conferred
                // values below store it as 0.
                Controle<TextBox>(frm, "txtValor1").Text = "11000";
                Clicar(frm, "btnConfirmar");
            }
            Assert.Null(CaixaDAL.BuscarAberturaCaixa());
            long idFechamento = CaixaDAL.BuscarMovimentoFechamento(caixa.id).id;
            Assert.Equal(new[] { 110m, 0m }, CaixaDAL.BuscarValoresConferidos(idFechamento).Select(t => t.valor));
            // The report is read from the spool folder under the base directory and decoded with
            // code page 850. It must contain the title line and the counted 110.00 right-aligned
            // in 29 characters after the label.
            string spool = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spool");
            string relatorio = Encoding.GetEncoding(850).GetString(File.ReadAllBytes(Directory.GetFiles(spool, Program.cfg.impressora + "_*.prn").Single()));
            Assert.Contains("FECHAMENTO DE CAIXA\n", relatorio);
            Assert.Contains("Valor Fechamento..:" + 110m.ToString("N2").PadLeft(29), relatorio);
        }

        [Fact]
        public void SenhaErradaOuSemDireitoRecusada()
        {
            Cadastrar(TipoLiberacao.Abertura);
            TSLC004 usuario;

            // A wrong password and an unknown user get the same message. A user without the
            // Sangria right gets a message naming it and no user. Success returns null and fills
            // usuario with id 3.
            Assert.Equal("Usuário ou senha inválidos", FormLiberacao.Verificar("3", "321", TipoLiberacao.Abertura, out usuario));
            Assert.Null(usuario);
            Assert.Equal("Usuário ou senha inválidos", FormLiberacao.Verificar("9", "123", TipoLiberacao.Abertura, out usuario));
            Assert.Equal("Usuário sem permissão para Sangria", FormLiberacao.Verificar("3", "123", TipoLiberacao.Sangria, out usuario));
            Assert.Null(usuario);
            Assert.Null(FormLiberacao.Verificar("3", "123", TipoLiberacao.Abertura, out usuario));
            Assert.Equal(3, usuario.id);
        }

        [Fact]
        public void PesquisaPorParteDoCodigoDeBarras()
        {
            BancoLocal.Recriar();
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC003 { id = 1, codbar = "0007891000315001", descpro = "CAFE TORRADO", descpdv = "CAFE TORRADO", preco1 = 15.90m, uni = "UN" }.InsertImport());
            using (FormPesquisa frm = new FormPesquisa())
            {
                frm.Show();
                var txtValor = Controle<TextBox>(frm, "txtValor");
                var grade = Controle<DataGridView>(frm, "dtProdutos");
                // Os dígitos digitados estão no meio do código gravado.
                txtValor.Text = "78910003";
                // Tecla calls the named key handler directly with Enter. In the search box this
                // runs the search, which must match the typed digits inside the stored barcode. In
                // the grid it copies the chosen row into frm.produto.
                Tecla(frm, "txtValor_KeyDown", txtValor, Keys.Enter);
                Assert.Equal("CAFE TORRADO", ((TSLC003)grade.Rows.Cast<DataGridViewRow>().Single().Tag).descpro);
                Tecla(frm, "dtProdutos_KeyDown", grade, Keys.Enter);
                Assert.Equal(1, frm.produto.id);
            }
        }

        [Fact]
        public void ContaDaSangriaNaoFicaComAAnteriorQuandoABuscaFalha()
        {
            BancoLocal.Recriar();
            DbUtil_Sqlite.ExecuteNonQuery(new TSCI031 { id = 1, codcc = "0000000001", tipo = "CONTA", titular = "BANCO" }.InsertImport());
            using (FormConta frm = new FormConta())
            using (var roteiro = new Roteiro())
            {
                frm.Show();
                var txtConta = Controle<TextBox>(frm, "txtConta");
                // The lookup runs on the focus change: moving ActiveControl from the account box
                // to the confirm button is what looks up the typed code.
                frm.ActiveControl = txtConta;
                txtConta.Text = "1";
                frm.ActiveControl = Controle<Button>(frm, "btnConfirmar");
                Assert.Equal("BANCO", frm.conta.titular);

                // Outro código com o banco fora: o erro aparece e a conta anterior não vale.
                DbUtil_Sqlite.ExecuteNonQuery("DROP TABLE tsci031");
                // The expected message box is set up before the lookup that hits the dropped
                // table, and Concluir below closes the scenario after it.
                roteiro.QuandoMensagem();
                frm.ActiveControl = txtConta;
                txtConta.Text = "2";
                frm.ActiveControl = Controle<Button>(frm, "btnConfirmar");
                roteiro.Concluir();
                // The failed lookup clears conta instead of leaving the BANCO account found for
                // the earlier code.
                Assert.Null(frm.conta);
            }
        }

        [Fact]
        public void ItemCanceladoFicaNaListaMarcado()
        {
            // Three items with ids 1 to 3, where unit and total both equal the id.
            var produtos = Enumerable.Range(1, 3).Select(i => new TSLV011 { id = i, descricao = "ITEM " + i, quant = 1, unit = i, total = i }).ToList();
            // 7 is the user recorded as usuexclu on each item cancelled through this form.
            using (FormCancelamento frm = new FormCancelamento(produtos, 7))
            {
                frm.Show();
                Controle<TextBox>(frm, "txtItem").Text = "2";
                Clicar(frm, "btnCancelarItem");

                // Cancelling marks items in the caller's list instead of removing them: it is the
                // same list and still has three items, with only the second flagged S. The grid
                // shows just the two still active.
                Assert.Same(produtos, frm.produtos);
                Assert.Equal(3, produtos.Count);
                Assert.Equal(new[] { "", "S", "" }, produtos.Select(p => p.exclui));
                Assert.Equal(7, produtos[1].usuexclu);
                Assert.Equal(2, Controle<DataGridView>(frm, "dtProdutos").Rows.Count);

                // Sem número digitado cancela a linha selecionada (a última); sem itens, fecha.
                Clicar(frm, "btnCancelarItem");
                // With no number typed, the selected row is cancelled, here the last item.
                Assert.Equal("S", produtos[2].exclui);
                Clicar(frm, "btnCancelarItem");
                // Cancelling the last active item leaves every item flagged S and disposes the
                // form.
                Assert.True(produtos.All(p => p.exclui == "S"));
                Assert.True(frm.IsDisposed);
            }
        }
    }
}
