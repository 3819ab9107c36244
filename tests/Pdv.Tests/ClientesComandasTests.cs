/*
 * Drives the payment, customer search, account receipt and comanda screens the way a user would.
 * Each test first rebuilds the local SQLite database with BancoLocal.Recriar, then seeds local
 * rows and MySQL server rows under fixed ids in the 9101–9103 range, deleting old server rows
 * first so a rerun starts from the same state. A Roteiro is loaded with the replies to each modal
 * dialog, in the order the code opens them, before the form is shown, and Concluir is called after
 * the form closes. Results are checked on the form's public fields, on rows in both databases and
 * on the .prn files written to the spool folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SylaTro;
using SylaTro.DAL;
using SylaTro.Models.Mysql;
using SylaTro.Models.Sqlite;
using Xunit;
using static Pdv.Tests.Tela;

namespace Pdv.Tests
{
    /// <summary>
    /// Clientes, vendas a prazo, recebimentos e comandas, com as linhas do servidor gravadas pelo
    /// próprio teste no MariaDB local (db/servidor.sh). Os diálogos modais abertos pelo código são
    /// respondidos por um Roteiro.
    /// </summary>
    [Collection("Pdv")]
    public class ClientesComandasTests
    {
        /// <summary>
        /// Runs a statement on the MySQL server database, used both for seeding and for breaking a
        /// server table on purpose.
        /// </summary>
        private static void Servidor(string sql) => DbUtil_Mysql.ExecuteNonQuery(sql);

        /// <summary>
        /// Inserts the entity with the INSERT text from its own InsertImport, so the ids set in the
        /// test objects are the ones stored.
        /// </summary>
        private static void Local(SqliteEntity linha) => DbUtil_Sqlite.ExecuteNonQuery(linha.InsertImport());

        [Fact]
        public void DinheiroAcimaDoTotalGuardaTrocoEValorInvalidoERecusado()
        {
            // Recreating the database also resets Program.cfg to a new default config, so settings
            // left by other tests in the "Pdv" collection do not carry over.
            BancoLocal.Recriar();
            Local(new TSLC005 { id = 1, descricao = "DINHEIRO", rapida = 1 });

            using (var frm = new FormPagamentos(50m, 0m, 50m))
            using (var roteiro = new Roteiro())
            {
                // Código da forma, depois o valor: zero é recusado com aviso e 70,00 paga 50,00.
                roteiro.Quando<FormPagamentos>(f => Digitar(f, "1"))
                    .Quando<FormPagamentos>(f => Digitar(f, "0"))
                    .QuandoMensagem()
                    .Quando<FormPagamentos>(f => Digitar(f, "70"));
                // ShowDialog blocks until the form closes, so every reply must be queued
                // beforehand: form code, zero value, the warning box, then the accepted value.
                frm.ShowDialog();
                roteiro.Concluir();

                var pagamento = frm.pagamentos.Single();
                // Worked trace: 70 handed over against a total of 50 keeps valor at 70 and stores
                // the change as 50 − 70 = −20.
                Assert.Equal(new object[] { "DINHEIRO", 70m, -20m }, new object[] { pagamento.descricao, pagamento.valor, pagamento.troco });
                Assert.False(frm.aprazo);
            }
        }

        [Fact]
        public void VendaAPrazoAcimaDoLimitePedeLiberacaoEGravaParcelas()
        {
            BancoLocal.Recriar();
            // Form 4 is on credit in two installments, the first after ndia1 = 30 days and the
            // next ndias = 30 later, which gives the due dates checked at the end.
            Local(new TSLC005 { id = 4, descricao = "PRAZO 30/60", rapida = 1, prazo = 1, parcelas = 2, ndia1 = 30, ndias = 30 });
            Local(new TSLC001 { id = 9101, clinom = "CLIENTE PRAZO", limite = 100m, bloqueio = "N" });
            Local(new TSLC001 { id = 9102, clinom = "CLIENTE BLOQUEADO", limite = 1000m, bloqueio = "S" });
            Local(new TSLC004 { id = 9, nome = "GERENTE", senha = "123" });
            // The test relies on this access row for user 9 when that user is typed into the
            // release dialog below.
            Local(new ACUSUARIOS { id = 1, codusu = 9, codmenu = "0840", acesso = 1, empresa = 1 });
            Local(new TSLC003 { id = 7, codbar = "0000000000000789", descpro = "CAIXA DE BOMBOM", preco1 = 10m });
            // 80,00 já em aberto no servidor: com a venda de 50,00 passa do limite de 100,00.
            Servidor("DELETE FROM tsm003 WHERE reccli IN (9101, 9102)");
            // Worked trace: 80 already open plus the 50 sale is 130, above the limit of 100, so
            // the release dialog appears.
            Servidor("INSERT INTO tsm003 (reccod, reccli, recemiss, recvalor) VALUES ('0000001/1', 9101, CURDATE(), 80)");

            using (var frm = new FormPagamentos(50m, 0m, 50m))
            using (var roteiro = new Roteiro())
            {
                // Types the search text, then presses Return first in the text box and then in the
                // client grid, the two key handlers the search form reacts to.
                Action<FormBuscaCliente, string> escolher = (f, nome) =>
                {
                    var txtValor = Controle<TextBox>(f, "txtValor");
                    txtValor.Text = nome;
                    Tecla(f, "txtValor_KeyDown", txtValor, Keys.Return);
                    Tecla(f, "dtClientes_KeyDown", Controle<DataGridView>(f, "dtClientes"), Keys.Return);
                };
                // O cliente bloqueado é recusado e a forma a prazo fica sem efeito.
                roteiro.Quando<FormPagamentos>(f => Digitar(f, "4"))
                    .Quando<FormBuscaCliente>(f => escolher(f, "BLOQUEADO"))
                    .QuandoMensagem()
                    .Quando<FormPagamentos>(f => Digitar(f, "4"))
                    .Quando<FormBuscaCliente>(f => escolher(f, "CLIENTE PRAZO"))
                    .Quando<FormPrazo>(f =>
                    {
                        Controle<TextBox>(f, "txtComprador").Text = "JOAO";
                        Clicar(f, "btnConfirmar");
                    })
                    // Sem a liberação a venda não é aprovada; com ela, sim.
                    .Quando<FormLiberacao>(f => Clicar(f, "btnCancelar"))
                    .Quando<FormPrazo>(f => Clicar(f, "btnConfirmar"))
                    .Quando<FormLiberacao>(f =>
                    {
                        Controle<TextBox>(f, "txtUsuario").Text = "9";
                        Controle<TextBox>(f, "txtSenha").Text = "123";
                        Clicar(f, "btnConfirmar");
                    });
                // The second FormPrazo reply is the retry after the first release is cancelled;
                // without it the queued release for user 9 would never be reached.
                frm.ShowDialog();
                roteiro.Concluir();

                Assert.True(frm.aprazo);
                var pagamento = frm.pagamentos.Single();
                // The values are compared as boxed objects, so the literal types must match the
                // fields: a long for the customer id, int for prazo and parcelas.
                Assert.Equal(new object[] { 9101L, "JOAO", 50m, 1, 2 },
                    new object[] { pagamento.codcliprazo, pagamento.comprador, pagamento.valor, pagamento.prazo, pagamento.parcelas });

                // A venda gravada como no FormCaixa gera as duas parcelas do cliente, a 30 e 60 dias.
                var caixa = CaixaDAL.AberturaCaixa(new TSLC004 { id = 3, nome = "OPERADOR" }, 0m);
                var venda = VendaDAL.CriarVenda(
                    new TSLV010 { cupom = "000001", empresa = 1, seqcx = caixa.id, codcli = 9101, bruto = 50m, liquido = 50m },
                    new List<TSLV011> { ProdutoDAL.BuscarProdutoId(7).ProdutoVenda(5) },
                    frm.pagamentos);
                var parcelas = VendaDAL.BuscarPrazosFinanceiro(venda.id).OrderBy(p => p.recvenci).ToList();
                // 50 split into 2 installments gives 25 each.
                Assert.Equal(new[] { 25m, 25m }, parcelas.Select(p => p.recvalor));
                Assert.All(parcelas, p => Assert.Equal(9101L, p.reccli));
                // The list was sorted by due date, so the 30-day installment comes first.
                Assert.Equal(new[] { DateTime.Today.AddDays(30), DateTime.Today.AddDays(60) }, parcelas.Select(p => p.recvenci.Value.Date));
            }
        }

        [Fact]
        public void RecebimentoDaContaBaixaNoServidorEImprimeComprovante()
        {
            BancoLocal.Recriar();
            // A printer name of its own means the spool folder holds exactly one file for this
            // test, which the Single call on the file list relies on.
            Program.cfg.impressora = "recebimento-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Program.empresa = new TSC008A { empnom = "MERCADO MODELO", empcidade = "CURITIBA" };
            Local(new TSLC005 { id = 1, descricao = "DINHEIRO", rapida = 1 });
            var caixa = CaixaDAL.AberturaCaixa(new TSLC004 { id = 3, nome = "OPERADOR" }, 0m);
            // The in-memory register and its stored row both get idexportado 77; that value
            // reappears as seqcx on the server movement.
            caixa.idexportado = 77;
            DbUtil_Sqlite.ExecuteNonQuery("UPDATE tsm005 SET idexportado = 77");
            var cliente = new TSLC001 { id = 9103, clinom = "CLIENTE RECEBIMENTO" };
            // Uma conta em aberto e uma já baixada, que não aparece.
            Servidor("DELETE FROM tsm003 WHERE reccli = 9103");
            // This account is already settled, with recbaixa 'S', and must stay out of the grid,
            // which is why a single row is expected there.
            Servidor("INSERT INTO tsm003 (reccod, reccli, recemiss, recvalor, recbaixa) VALUES ('0000002/2', 9103, CURDATE(), 30, 'S')");
            // ExecuteInsert returns the generated recseq, used below to follow the settlement from
            // account to payment.
            long recseq = DbUtil_Mysql.ExecuteInsert("INSERT INTO tsm003 (reccod, reccli, recemiss, recvalor) VALUES ('0000002/1', 9103, '2026-03-10', 80)");

            using (var frm = new FormBaixaConta(cliente))
            using (var roteiro = new Roteiro())
            {
                roteiro.Quando<FormBaixaConta>(f =>
                {
                    var contas = Controle<DataGridView>(f, "dtContas");
                    // Column 1 shows reccod; column 0 is the check box that marks the account for
                    // receipt.
                    Assert.Equal("0000002/1", contas.Rows.Cast<DataGridViewRow>().Single().Cells[1].Value);
                    contas.Rows[0].Cells[0].Value = true;
                    Clicar(f, "btnReceber");
                })
                    .Quando<FormPagamentos>(f => Digitar(f, "1"))
                    .Quando<FormPagamentos>(f => Digitar(f, "80"));
                frm.ShowDialog();
                roteiro.Concluir();
            }

            // Baixada no servidor, com o movimento do caixa e o pagamento, e o comprovante impresso.
            Assert.Equal(0m, ClienteDAL.BuscarContaClienteServidor(9103));
            // CONCAT of the settled flag and the paid amount gives "S80.00".
            Assert.Equal("S80.00", DbUtil_Mysql.ExecuteScalar<string>($"SELECT CONCAT(recbaixa, recvalpag) FROM tsm003 WHERE recseq = {recseq}"));
            // tsm002b links the account recseq to seqbx, which is the contseq of the movement in
            // tsm002a and the seq002a of the payment in tsm003b.
            long seq002a = DbUtil_Mysql.ExecuteScalar<long>($"SELECT seqbx FROM tsm002b WHERE recseq = {recseq}");
            Assert.Equal("77 80.00", DbUtil_Mysql.ExecuteScalar<string>($"SELECT CONCAT(seqcx, ' ', vlr) FROM tsm002a WHERE contseq = {seq002a}"));
            Assert.Equal("DINHEIRO", DbUtil_Mysql.ExecuteScalar<string>($"SELECT descricao FROM tsm003b WHERE seq002a = {seq002a}"));
            // The local movement with complement PAGAMENTO records the server id it was exported
            // under.
            Assert.Equal(seq002a, DbUtil_Sqlite.ExecuteScalar<long>("SELECT idexportado FROM tsm002a WHERE complement = 'PAGAMENTO'"));
            string pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spool");
            string comprovante = Encoding.GetEncoding(850).GetString(File.ReadAllBytes(Directory.GetFiles(pasta, Program.cfg.impressora + "_*.prn").Single()));
            Assert.Contains("CLIENTE RECEBIMENTO\n", comprovante);
            Assert.Contains("A Quantia de " + 80m.ToString("C2"), comprovante);
            Assert.Contains("0000002/1  10/03/2026\n", comprovante);
        }

        [Fact]
        public void ProdutoAdicionadoNaComandaETransferidoParaOutra()
        {
            BancoLocal.Recriar();
            Local(new TSLC003 { id = 9101, codbar = "0000000000009101", descpro = "REFRIGERANTE LATA", preco1 = 6.5m });
            Servidor("DELETE FROM tscom02 WHERE seqcom01 IN (9101, 9102, 9103)");
            // The product is also written to the server's tslc003 with the same code and barcode
            // as the local row.
            Servidor("REPLACE INTO tslc003 (codigo, codbar, descpro) VALUES (9101, '0000000000009101', 'REFRIGERANTE LATA')");

            using (var frm = new FormControleComanda(new TSLC004 { id = 3, nome = "GARCOM" }))
            using (var roteiro = new Roteiro())
            {
                // Show instead of ShowDialog keeps this thread free to click the buttons; dialogs
                // those buttons open are still answered by the Roteiro.
                frm.Show();
                frm.ActiveControl = Controle<TextBox>(frm, "txtComanda");
                Controle<TextBox>(frm, "txtComanda").Text = "9101";
                // Focus leaves the comanda field after the number is typed, as a user would move
                // on to the grid.
                frm.ActiveControl = Controle<DataGridView>(frm, "dtProdutos");

                // F1: o produto pelo código de barras, 2 unidades ao preço do cadastro.
                Action<FormAdicionarProduto> adicionar = f =>
                {
                    f.ActiveControl = Controle<TextBox>(f, "txtCodigo");
                    Controle<TextBox>(f, "txtCodigo").Text = "9101";
                    f.ActiveControl = Controle<TextBox>(f, "txtQuant");
                    // The comment above calls this 2 units, so the quantity field reads the typed
                    // digits as thousandths; 3000 and 1000 below are 3 and 1 units.
                    Controle<TextBox>(f, "txtQuant").Text = "2000";
                    Clicar(f, "btnConfirmar");
                };
                roteiro.Quando(adicionar);
                Clicar(frm, "btnNovo");
                var grade = Controle<DataGridView>(frm, "dtProdutos");
                Assert.Equal("REFRIGERANTE LATA", grade.Rows[0].Cells[1].Value);
                // Worked trace: 2 × 6,50 = 13,00.
                Assert.Equal(13m.ToString("C2"), Controle<Label>(frm, "lblValorTotal").Text);

                // Com a gravação recusada pelo servidor, o erro aparece e a grade fica como estava.
                Servidor("RENAME TABLE tscom02 TO tscom02_fora");
                try
                {
                    roteiro.Quando(adicionar).QuandoMensagem();
                    Clicar(frm, "btnNovo");
                }
                finally
                {
                    Servidor("RENAME TABLE tscom02_fora TO tscom02");
                }
                Assert.Equal(1, grade.Rows.Count);

                // F2: uma das duas unidades vai para a comanda 9102; mais do que a linha tem é recusado.
                roteiro.Quando<FormTransferenciaProduto>(f =>
                {
                    Controle<TextBox>(f, "txtComanda").Text = "9102";
                    Controle<TextBox>(f, "txtQuant").Text = "3000";
                    Clicar(f, "btnConfirmar");
                }).QuandoMensagem().Quando<FormTransferenciaProduto>(f =>
                {
                    Controle<TextBox>(f, "txtQuant").Text = "1000";
                    Clicar(f, "btnConfirmar");
                });
                Clicar(frm, "btnTransferir");
                // 2 − 1 = 1 unit stays on the line, so cell 4 shows 1 × 6,50 in the current
                // culture's N2 format.
                Assert.Equal(1m, ((TSCOM02)grade.Rows[0].Tag).quant);
                Assert.Equal(6.5m.ToString("N2"), grade.Rows[0].Cells[4].Value);

                // F3: a linha que ficou sai da comanda no servidor.
                roteiro.QuandoMensagem(DialogResult.Yes);
                Clicar(frm, "btnExcluir");
                Assert.Equal(0, grade.Rows.Count);

                // F6: a comanda 9102 inteira vai para a 9103, e a tela é limpa.
                roteiro.Quando<FormTransferenciaComanda>(f =>
                {
                    Controle<TextBox>(f, "txtOrigem").Text = "9102";
                    Controle<TextBox>(f, "txtDestino").Text = "9103";
                    Clicar(f, "btnConfirmar");
                });
                Clicar(frm, "btnTransfComanda");
                Assert.Equal(0, grade.Rows.Count);
                roteiro.Concluir();
                frm.Close();
            }

            // 9101 lost its remaining row to the F3 delete, and 9102 passed the transferred unit
            // on to 9103, which ends with that single row.
            Assert.Empty(ComandaDAL.BuscarProdutosComanda(9101));
            Assert.Empty(ComandaDAL.BuscarProdutosComanda(9102));
            var destino = ComandaDAL.BuscarProdutosComanda(9103).Single();
            Assert.Equal(new object[] { 9101L, 1m, 6.5m, "REFRIGERANTE LATA" }, new object[] { destino.seq003, destino.quant, destino.valor, destino.descpro });
        }
    }
}
