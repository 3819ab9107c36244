/*
 * Exercises the local SQLite layer against a database that BancoLocal.Recriar rebuilds at the
 * start of each test. The tests cover schema creation and version-driven migration, then a sale
 * with its items, payments, cash movement and receivables, cancellation, and a full cash session
 * from opening to closing. The helpers run raw SQL through DbUtil_Sqlite and read single-column
 * results by aliasing the column as campo. Exact amounts are seeded so each later total can be
 * checked as a worked sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SylaTro.DAL;
using SylaTro.DAL.Local;
using SylaTro.Models.Sqlite;
using Xunit;

namespace Pdv.Tests
{
    [Collection("Pdv")]
    public class DadosLocaisTests
    {
        /// <summary>
        /// Maps each row to SqliteIndexers.Item and keeps only its campo value, so any query passed
        /// here must alias the wanted column as campo.
        /// </summary>
        private static List<string> Nomes(string sql) =>
            DbUtil_Sqlite.QueryAuto<SqliteIndexers.Item>(sql).Select(c => c.campo).ToList();

        private static List<string> Colunas(string tabela) => Nomes($"SELECT name AS campo FROM pragma_table_info('{tabela}')");

        private static void Executar(string sql) => DbUtil_Sqlite.ExecuteNonQuery(sql);

        [Fact]
        public void CheckUpdateCriaTabelasEAcrescentaColunaFaltante()
        {
            BancoLocal.Recriar();

            // Every listed table must exist after the rebuild; other tables may exist as well.
            var tabelas = Nomes("SELECT name AS campo FROM sqlite_master WHERE type = 'table'");
            foreach (var t in new[] { "cynenia", "tsc008a", "tslc004", "tslc001", "tslc003", "tslc005", "tslv010", "tslv010b", "tslv011",
                "tsm002a", "tsm002d", "tsm002e", "tsm003", "tsm005", "acusuarios", "nfce", "nfce2", "tslv011_temp", "tsibpt", "config",
                "tspromo01", "tspromo02", "auth", "tsci031", "tsm003b" })
                Assert.Contains(t, tabelas);
            Assert.Contains("xmlupload", Colunas("tslv010"));
            Assert.Equal("1.0.190", DbUtil_Sqlite.ExecuteScalar<string>("SELECT versao FROM cynenia"));

            // Banco de versão antiga sem uma coluna: a migração a acrescenta.
            Executar("ALTER TABLE tslv010 DROP COLUMN xmlupload; UPDATE cynenia SET versao = '1.0.100'");
            // With the column dropped and the stored version set back to 1.0.100, CheckUpdate must
            // add xmlupload again and raise the version to 1.0.190.
            new SqliteSchemaDAL().CheckUpdate();
            Assert.Contains("xmlupload", Colunas("tslv010"));
            Assert.Equal("1.0.190", DbUtil_Sqlite.ExecuteScalar<string>("SELECT versao FROM cynenia"));

            // Na versão atual não há migração.
            Executar("ALTER TABLE tslv010 DROP COLUMN xmlupload");
            // The stored version is already 1.0.190, so the column dropped just before stays
            // missing. This shows the migration is chosen by the stored version, not by inspecting
            // the columns.
            new SqliteSchemaDAL().CheckUpdate();
            Assert.DoesNotContain("xmlupload", Colunas("tslv010"));
        }

        [Fact]
        public void VendaGravadaVoltaComItensPagamentosMovimentoEContas()
        {
            BancoLocal.Recriar();
            // Produto e IBPT chegam como na carga.
            Executar(new TSLC003 { id = 7, codbar = "0000000000000789", descpro = "COPO D'AGUA", preco1 = 10m, uni = "UN", ncm = "22011000" }.InsertImport());
            // The shared NCM 22011000 links the product to this IBPT row with rate 13.45, which
            // the item's vibpt uses later.
            Executar(new TSIBPT { id = 1, ncm = "22011000", aliqnac = 13.45m }.InsertImport());
            var caixa = CaixaDAL.AberturaCaixa(new TSLC004 { id = 3, nome = "OPERADOR" }, 0m);

            // Searching for 789 finds the product stored under the zero-padded barcode
            // 0000000000000789. ProdutoVenda(2) turns it into a sale line of two units at 10,
            // which gives a total of 20.
            var item = ProdutoDAL.BuscarProdutoCodbar("789").ProdutoVenda(2);
            item.id = 1;
            VendaDAL.InserirProdutoTemp(item);
            Assert.Single(VendaDAL.BuscarProdutosTemp());

            // Payments: 10 in cash with 5 change, and 10 on credit in 3 instalments for customer
            // 5. The assertions below expect those instalments 30 days apart.
            var venda = VendaDAL.CriarVenda(
                new TSLV010 { cupom = "000001", empresa = 1, seqcx = caixa.id, codcli = 5, bruto = 20m, liquido = 20m },
                new List<TSLV011> { item },
                new List<TSLV010B>
                {
                    new TSLV010B { codigo = 1, descricao = "DINHEIRO", valor = 10m, troco = 5m },
                    new TSLV010B { codigo = 4, descricao = "PRAZO", valor = 10m, prazo = 1, parcelas = 3, ndia1 = 30, ndia = 30, codcliprazo = 5 },
                });

            var lida = VendaDAL.BuscarVendaId(venda.id);
            Assert.Equal("000001", lida.cupom);
            Assert.Equal(20m, lida.liquido);
            // The stored sale comes back with a hash of exactly 16 characters.
            Assert.Equal(16, lida.hash.Length);

            var itens = VendaDAL.BuscarProdutos(venda.id);
            Assert.Equal("COPO D'AGUA", itens.Single().descricao);
            Assert.Equal(20m, itens[0].total);
            // 20 × 13.45% = 2.69.
            Assert.Equal(2.69m, itens[0].vibpt);
            Assert.Equal(1, itens[0].codemp);

            var pagamentos = VendaDAL.BuscarPagamentos(venda.id);
            Assert.Equal(2, pagamentos.Count);
            // The cash movement with codmov 1 points through seqlanc at the first payment row,
            // belongs to the open session, and carries the 5 change.
            var mov = DbUtil_Sqlite.QueryDapper<TSM002A>("SELECT * FROM tsm002a WHERE codmov = 1").Single();
            Assert.Equal(pagamentos[0].id, mov.seqlanc);
            Assert.Equal(caixa.id, mov.seqcx);
            Assert.Equal(5m, mov.troco);

            // The single paid receivable is linked to that movement through seqbx. Its recvalpag
            // of 15 equals the cash value 10 plus the change 5.
            var quitada = DbUtil_Sqlite.QueryDapper<TSM003>("SELECT * FROM tsm003 WHERE recbaixa = 'S'").Single();
            Assert.Equal(mov.id, quitada.seqbx);
            Assert.Equal(15m, quitada.recvalpag);
            var parcelas = VendaDAL.BuscarPrazosFinanceiro(venda.id);
            // 10 split three ways gives 3.33, 3.33 and 3.34, with the rounding remainder on the
            // last instalment. None of them is paid yet.
            Assert.Equal(new[] { 3.33m, 3.33m, 3.34m }, parcelas.Select(p => p.recvalor));
            Assert.Equal(DateTime.Today.AddDays(90), parcelas[2].recvenci.Value.Date);
            Assert.Null(parcelas[0].recdatapag);

            // After the sale is created, the temporary item table is empty and the open session
            // counts one customer.
            Assert.Empty(VendaDAL.BuscarProdutosTemp());
            Assert.Equal(1, CaixaDAL.BuscarAberturaCaixa().clientes);

            // Cancelamento: a venda é regravada inteira e a conta quitada sai.
            lida.exclui = "S";
            // The sale is saved with exclui = S before CancelarVenda runs. Afterwards it keeps its
            // liquido of 20, the paid receivable is gone, and all three instalments remain.
            VendaDAL.AtualizarVenda(lida);
            VendaDAL.CancelarVenda(lida);
            Assert.Equal("S", VendaDAL.BuscarVendaId(venda.id).exclui);
            Assert.Equal(20m, VendaDAL.BuscarVendaId(venda.id).liquido);
            Assert.Empty(DbUtil_Sqlite.QueryDapper<TSM003>("SELECT * FROM tsm003 WHERE recbaixa = 'S'"));
            Assert.Equal(3, VendaDAL.BuscarPrazosFinanceiro(venda.id).Count);
        }

        [Fact]
        public void AberturaSuplementoSangriaEFechamentoDaoOsTotais()
        {
            BancoLocal.Recriar();
            // Seeds two payment forms, code 1 DINHEIRO and code 2 CARTAO, which the totals below
            // are grouped by.
            Executar(new TSLC005 { id = 1, descricao = "DINHEIRO", rapida = 1 }.InsertImport());
            Executar(new TSLC005 { id = 2, descricao = "CARTAO", rapida = 1 }.InsertImport());
            var usuario = new TSLC004 { id = 3, nome = "OPERADOR" };

            // Opens the session with 100 in cash. BuscarAberturaCaixa must then return this same
            // session as the open one.
            var caixa = CaixaDAL.AberturaCaixa(usuario, 100m);
            Assert.Equal(caixa.id, CaixaDAL.BuscarAberturaCaixa().id);
            // A abertura fica com a hora local (o .ci/run roda num fuso em que a data local não é a UTC).
            Assert.InRange(DbUtil_Sqlite.QueryDapper<TSM005>("SELECT * FROM tsm005").Single().data.Value, DateTime.Now.AddMinutes(-1), DateTime.Now);
            CaixaDAL.SuplementoCaixa(caixa, usuario, 50m, "TROCO");
            // A fiscal, authorised sale of 320, paid with 280 in cash (20 change) and 40 by card.
            VendaDAL.CriarVenda(new TSLV010 { cupom = "000001", empresa = 1, seqcx = caixa.id, liquido = 320m, fiscal = 1, autorizado = 1 }, new List<TSLV011>(),
                new List<TSLV010B>
                {
                    new TSLV010B { codigo = 1, descricao = "DINHEIRO", valor = 280m, troco = 20m },
                    new TSLV010B { codigo = 2, descricao = "CARTAO", valor = 40m },
                });
            // Takes 120 of cash out of the session.
            CaixaDAL.SangriaCaixa(caixa, usuario, new List<TotCaixa> { new TotCaixa { codigo = 1, descricao = "DINHEIRO", valor = 120m } }, "SANGRIA");
            // A venda fiscal de hoje (hora local) entra no total do dia.
            SylaTro.Program.empresa = new TSC008A { id = 1 };
            // Program.empresa is set just before to id 1, the same as the sale's empresa, and the
            // total of today's fiscal sales is the whole 320.
            Assert.Equal(320m, VendaDAL.TotalVendasFiscal());

            // Dinheiro: abertura 100 + suplemento 50 + vendas 280 com troco 20 - sangria 120.
            var totais = CaixaDAL.TotaisCaixa(caixa);
            Assert.Equal(330m, totais.Single(t => t.codigo == 1).total);
            // The card total is only the 40 from the sale.
            Assert.Equal(40m, totais.Single(t => t.codigo == 2).total);
            // With somado: false the same session gives 300 for cash instead of the 330 summed
            // above.
            Assert.Equal(300m, CaixaDAL.TotaisCaixa(caixa, somado: false).Single(t => t.codigo == 1).total);
            Assert.Equal(3, CaixaDAL.MovimentacoesCaixa(caixa).Count);

            var conferidos = new List<TotCaixa>
            {
                new TotCaixa { codigo = 1, descricao = "DINHEIRO", valor = 330m },
                new TotCaixa { codigo = 2, descricao = "CARTAO", valor = 40m },
            };
            // Closing with counted values 330 and 40 returns the id of the closing movement. That
            // movement's vlr is their sum, 370.
            long idFechamento = CaixaDAL.FechamentoCaixa(caixa, usuario, conferidos);

            Assert.Equal(new[] { 330m, 40m }, CaixaDAL.BuscarValoresConferidos(idFechamento).Select(t => t.total));
            Assert.Equal(370m, CaixaDAL.BuscarMovimentoFechamento(caixa.id).vlr);
            Assert.Equal("OPERADOR", CaixaDAL.BuscarUsuarioFechamento(caixa).nome);
            // Once closed there is no open session, and closing the same session again throws with
            // the message checked below.
            Assert.Null(CaixaDAL.BuscarAberturaCaixa());
            var ex = Assert.Throws<InvalidOperationException>(() => CaixaDAL.FechamentoCaixa(caixa, usuario, conferidos));
            Assert.Equal("Este caixa já foi fechado.", ex.Message);
        }
    }
}
