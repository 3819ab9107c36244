/*
 * Integration tests that run against both the server database, reached through DbUtil_Mysql, and
 * the local SQLite database, which BancoLocal.Recriar rebuilds at the start of the database tests.
 * The first test seeds server rows, pulls the load and reads the rows back through the local DALs.
 * The second creates a sale locally, lets SincronizadorPdv export it, and then checks every server
 * table twice to prove a later full sync adds nothing. The last test sends an XML file to an
 * address with no server behind it. The Pdv collection keeps these tests from running in parallel
 * with the other classes that share those databases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using SylaTro;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using SylaTro.Services;
using Xunit;

namespace Pdv.Tests
{
    /// <summary>
    /// Servidor central no MariaDB local, criado por 003_SylaTro/db/servidor.sh (o .ci/run roda
    /// antes dos testes). Cada teste grava no servidor as linhas de que precisa.
    /// </summary>
    [Collection("Pdv")]
    public class ServidorTests
    {
        /// <summary>
        /// Runs raw SQL on the server; the tests pass several statements separated by semicolons in
        /// one string.
        /// </summary>
        private static void Servidor(string sql) => DbUtil_Mysql.ExecuteNonQuery(sql);

        private static decimal Valor(string sql, object v) =>
            DbUtil_Mysql.ExecuteScalar<decimal>(sql, p => p.AddWithValue("@v", v));

        [Fact]
        public void CargaTrazEmpresaUsuariosPagamentosEProdutos()
        {
            BancoLocal.Recriar();
            // REPLACE INTO lets the seed run again without key conflicts. The product refers to
            // its CST, CFOP, group and tax rows by the keys 1, 1, 1 and 1, and the assertions
            // below expect them resolved to '0102', '5405', 'BEBIDAS' and 0.9.
            Servidor(@"REPLACE INTO tslc053 (TERMINAL, CARGA) VALUES ('0000000001', 7);
                UPDATE cynenia SET CONSUM = 5;
                REPLACE INTO tslc001 (CLICOD, CLINOM) VALUES (5, 'CONSUMIDOR');
                REPLACE INTO tsc008a (EMPCOD, EMPNOM, EMPCNPJ, EMPCIDAD, CODMUN, CRT) VALUES (1, 'MERCADO TESTE', '12345678000190', 'SAO PAULO', '3550308', '1');
                REPLACE INTO tslc004 (CODIGO, NOME, SENHA2, GERENTE) VALUES (3, 'OPERADOR', '123', 'N');
                REPLACE INTO tslc005 (CODIGO, DESCRICAO, RAPIDA) VALUES (1, 'DINHEIRO', 1);
                REPLACE INTO tslc036 (SEQ, CODIGO) VALUES (1, '0102');
                REPLACE INTO tslc006 (SEQ, CFOP) VALUES (1, '5405');
                REPLACE INTO tslc033 (CODIGO, DESCRICAO) VALUES (1, 'BEBIDAS');
                REPLACE INTO gpfiscal (IDFISCAL, CCLASSTRIB, ALI_CBS) VALUES (1, '000001', 0.9);
                REPLACE INTO tslc003 (CODIGO, CODBAR, DESCPRO, PRECO1, UNI, CST, CFOP, GRUPO, IDFISCAL)
                    VALUES (7, '0000000000000789', 'AGUA', 3.50, 'UN', 1, 1, 1, 1);");

            // Como na inicialização: a carga do servidor é maior que a local.
            long carga = CargaDAL.GetCargaServer();
            // The pull is done only when the server is ahead, as at startup; a failure here means
            // the local load was not below the seeded 7.
            Assert.True(carga > CargaDAL.GetCargaLocal());
            CargaDAL.PuxarCarga(carga);

            Assert.Equal(7, CargaDAL.GetCargaLocal());
            Assert.Equal("CONSUMIDOR", ClienteDAL.BuscaConsumidor().clinom);
            var empresa = EmpresaDAL.GetEmpresa(1);
            Assert.Equal("SAO PAULO", empresa.empcidade);
            Assert.Equal("3550308", empresa.codmun);
            Assert.Equal("123", UsuarioDAL.BuscarUsuario(3).senha);
            Assert.Contains(PagamentosDAL.BuscarPagamentos(), p => p.descricao == "DINHEIRO");
            // The stored barcode is zero-padded, yet the test expects the lookup by "789" to find
            // it.
            var produto = ProdutoDAL.BuscarProdutoCodbar("789");
            Assert.Equal(3.50m, produto.preco1);
            // Origem + CSOSN de empresa do Simples Nacional.
            Assert.Equal("0102", produto.cst);
            Assert.Equal("5405", produto.cfop);
            Assert.Equal("BEBIDAS", produto.grupo);
            Assert.Equal(0.9m, produto.alicbs);
        }

        [Fact]
        public void VendaSincronizadaComItensPagamentosEEstoqueUmaVezSo()
        {
            BancoLocal.Recriar();
            // The product is written straight into the local database with id 7, the same code as
            // the server stock row below.
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC003 { id = 7, codbar = "0000000000000789", descpro = "AGUA", preco1 = 3.50m, custo = 2m, uni = "UN", cst = "0102" }.InsertImport());
            // DELETE then INSERT resets the stock to 10 on every run, so the expected 8 after the
            // sale holds each time.
            Servidor("DELETE FROM tslc003_es WHERE COD003 = 7 AND COD008A = 1; INSERT INTO tslc003_es (COD003, COD008A, QTD) VALUES (7, 1, 10)");

            var caixa = CaixaDAL.AberturaCaixa(new TSLC004 { id = 3, nome = "OPERADOR" }, 50m);
            // Quantity 2 at 3.50 gives 7, which matches bruto, liquido and the single cash
            // payment.
            var item = ProdutoDAL.BuscarProdutoId(7).ProdutoVenda(2);
            item.id = 1;
            var venda = VendaDAL.CriarVenda(
                new TSLV010 { cupom = "000001", empresa = 1, seqcx = caixa.id, codven = 3, bruto = 7m, liquido = 7m },
                new List<TSLV011> { item },
                new List<TSLV010B> { new TSLV010B { codigo = 1, descricao = "DINHEIRO", valor = 7m } });

            // Como o FormCaixa: o sincronizador roda em segundo plano até a venda ir.
            var sincronizador = new SincronizadorPdv();
            sincronizador.Iniciar();
            var limite = DateTime.Now.AddSeconds(60);
            // Polls every 200 ms until the sale is marked exported or 60 s pass; on timeout the
            // loop just ends and the assertions below fail.
            while (VendaDAL.BuscarVendaId(venda.id).exportado == 0 && DateTime.Now < limite)
                Thread.Sleep(200);
            sincronizador.Encerrar();

            // idexportado must hold the server SEQ, the same row found by the sale hash.
            long seq = VendaDAL.BuscarVendaId(venda.id).idexportado;
            Assert.Equal(seq, Valor("SELECT SEQ FROM tslv010 WHERE HASH = @v", venda.hash));
            // The second pass forces an extra full sync and repeats every check, so a duplicated
            // sale, payment or stock move would change the counts and sums.
            for (int ciclo = 1; ciclo <= 2; ciclo++)
            {
                if (ciclo == 2)
                    SincDAL.SincronizarDadosServidor();

                Assert.Equal(1, Valor("SELECT COUNT(*) FROM tslv010 WHERE HASH = @v", venda.hash));
                Assert.Equal(2m, Valor("SELECT SUM(QUANT) FROM tslv011 WHERE CUPOM = @v", seq));
                Assert.Equal("0102", DbUtil_Mysql.ExecuteScalar<string>("SELECT CST FROM tslv011 WHERE CUPOM = @v", p => p.AddWithValue("@v", seq)));
                Assert.Equal(7m, Valor("SELECT SUM(VALOR) FROM tslv010b WHERE SEQ010 = @v", seq));
                Assert.Equal(7m, Valor(@"SELECT SUM(m.VLR) FROM tsm002a m JOIN tslv010b b ON m.SEQLANC = b.SEQ010B
                    WHERE m.CODMOV = 1 AND b.SEQ010 = @v", seq));
                Assert.Equal(7m, Valor("SELECT SUM(RECVALPAG) FROM tsm003 WHERE SEQCUP = @v AND RECBAIXA = 'S'", seq));
                // The stock move records the 10 units held before the sale; the balance then
                // becomes 10 - 2 = 8.
                Assert.Equal(1, Valor("SELECT COUNT(*) FROM tslc003_moves WHERE SEQMOV = @v AND SEQ003 = 7 AND ESTOQUEA = 10", seq));
                Assert.Equal(8m, Valor("SELECT QTD FROM tslc003_es WHERE COD003 = 7 AND COD008A = @v", 1));
                // A abertura vai ligada à sessão no servidor.
                Assert.Equal(50m, Valor(@"SELECT SUM(m.VLR) FROM tsm002a m JOIN tsm005 c ON m.SEQCX = c.SEQCX
                    WHERE m.CODMOV = 2 AND c.HASH = @v", caixa.hash));
            }
        }

        [Fact]
        public void EnvioDeXmlSemServidorVoltaSemSucesso()
        {
            string xml = Path.GetTempFileName();
            File.WriteAllText(xml, "<nfeProc/>");
            // Port 1 on the loopback is where the test expects no server, so the call must come
            // back with Sucesso false and a message rather than throw.
            using (var servico = new XmlUploadService("http://127.0.0.1:1", "TOKEN"))
            {
                var resultado = servico.EnviarXml(xml, "12345678000190", "1", "2024-03");
                Assert.False(resultado.Sucesso);
                Assert.NotEmpty(resultado.Mensagem);
            }
            File.Delete(xml);
        }
    }
}
