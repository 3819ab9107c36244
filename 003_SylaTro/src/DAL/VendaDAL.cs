/*
 * Saves point-of-sale sales to the local SQLite database and marks order-pad and delivery items as
 * settled in a MySQL database. CriarVenda is the main path. Inside one transaction it inserts the
 * sale header, the items with their estimated tax amount, and the payments with the receivable and
 * cash-movement rows they generate. It then clears the staging item table and increments the cash
 * session's customer count. Items are staged in tslv011_temp by InserirProdutoTemp and listed by
 * BuscarProdutosTemp, and the remaining methods read back sales, items, payments and open
 * installments by sale id.
 */
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;

namespace SylaTro.DAL
{
    public static class VendaDAL
    {
        /// <summary>
        /// Refreshes the tax and descriptive fields of each saved item of a sale from the product's
        /// current registration. Quantities, prices and totals are not copied. Items whose product
        /// lookup or ProdutoVenda conversion yields null are left unchanged and are not written
        /// back.
        /// </summary>
        public static void AtualizarProdutoReenvio(long vendaId)
        {
            var produtosSalvos = DbUtil_Sqlite.QueryAuto<TSLV011>(
                "SELECT * FROM tslv011 WHERE cupom = @cupom",
                p => { p.Parameters.Add("@cupom", Microsoft.Data.Sqlite.SqliteType.Integer).Value = vendaId; });

            foreach (var item in produtosSalvos)
            {
                TSLC003 produtoAtual = ProdutoDAL.BuscarProdutoId(item.codprod);
                TSLV011 produtoTemp = produtoAtual?.ProdutoVenda();
                if (produtoTemp != null)
                {
                    item.ncm = produtoTemp.ncm;
                    item.cfop = produtoTemp.cfop;
                    item.cst = produtoTemp.cst;
                    item.aliicms = produtoTemp.aliicms;
                    item.cstpis = produtoTemp.cstpis;
                    item.bpis = produtoTemp.bpis;
                    item.ppis = produtoTemp.ppis;
                    item.cstcof = produtoTemp.cstcof;
                    item.bcof = produtoTemp.bcof;
                    item.pcof = produtoTemp.pcof;
                    item.reducao = produtoTemp.reducao;
                    item.cclasstrib = produtoTemp.cclasstrib;
                    item.alicbs = produtoTemp.alicbs;
                    item.redalicbs = produtoTemp.redalicbs;
                    item.redbccbs = produtoTemp.redbccbs;
                    item.redaliibs = produtoTemp.redaliibs;
                    item.redbcibs = produtoTemp.redbcibs;
                    item.ibsuf = produtoTemp.ibsuf;
                    item.ibsmun = produtoTemp.ibsmun;
                    item.cstcbs = produtoTemp.cstcbs;
                    item.descricao = produtoTemp.descricao;
                    item.unidade = produtoTemp.unidade;
                    item.codanp = produtoTemp.codanp;
                    item.descanp = produtoTemp.descanp;
                    item.pglp = produtoTemp.pglp;
                    item.vpart = produtoTemp.vpart;
                    item.pgni = produtoTemp.pgni;
                    item.pgnn = produtoTemp.pgnn;
                    item.codif = produtoTemp.codif;
                    item.alicide = produtoTemp.alicide;
                    item.bccide = produtoTemp.bccide;
                    item.cbenef = produtoTemp.cbenef;

                    DbUtil_Sqlite.UpdateDapper(item);
                }


            }
        }

        public static void AtualizarVenda(TSLV010 venda)
        {
            DbUtil_Sqlite.UpdateDapper(venda);
        }

        public static List<TSLV011> BuscarProdutosTemp()
        {
            return DbUtil_Sqlite.QueryAuto<TSLV011>(
                "SELECT * FROM tslv011_temp");
        }

        /// <summary>
        /// The optional transaction and connection let CriarVenda clear the staging table inside
        /// its sale transaction; callers outside a transaction leave both null.
        /// </summary>
        public static void LimparProdutosTemp(Microsoft.Data.Sqlite.SqliteTransaction tr = null, Microsoft.Data.Sqlite.SqliteConnection conn = null)
        {
            string sql = "DELETE FROM tslv011_temp";

            DbUtil_Sqlite.ExecuteNonQuery(sql, null, tr, conn);
        }

        /// <summary>
        /// Returns the current company's non-deleted sales with the given fiscal and authorization
        /// flags whose data lies between inicial and final inclusive, newest first. Program.empresa
        /// must be set.
        /// </summary>
        public static List<TSLV010> BuscarVendasFiscal(int fiscal, int autorizado, DateTime inicial, DateTime final)
        {
            string sql = @"SELECT * FROM tslv010 WHERE exclui <> 'S' AND fiscal = @fiscal AND autorizado = @autorizado
            AND empresa = @empresa AND data >= @inicial AND data <= @final ORDER BY data DESC";

            return DbUtil_Sqlite.QueryDapper<TSLV010>(sql, new { autorizado, empresa = Program.empresa.id, inicial, final, fiscal });
        }

        /// <summary>
        /// Sums the net value of today's authorized fiscal sales for the current company, with
        /// today taken in local time. COALESCE turns the empty case into 0 instead of NULL.
        /// </summary>
        public static decimal TotalVendasFiscal()
        {
            string sql = @"SELECT COALESCE(SUM(liquido), 0) FROM tslv010
            WHERE exclui <> 'S' AND empresa = @empresa AND fiscal = 1 AND autorizado = 1 AND date(data) = date('now', 'localtime')";

            return DbUtil_Sqlite.ExecuteScalar<decimal>(sql, p =>
            {
                p.Parameters.Add("@empresa", Microsoft.Data.Sqlite.SqliteType.Integer).Value = Program.empresa.id;
            });
        }

        public static TSLV010 BuscarVendaId(long id)
        {
            string sql = "SELECT * FROM tslv010 WHERE id = @id";
            var vendas = DbUtil_Sqlite.QueryAuto<TSLV010>(sql, p =>
                p.Parameters.Add("@id", Microsoft.Data.Sqlite.SqliteType.Integer).Value = id
            );

            // Returns null when no row has the id.
            return vendas.Count > 0 ? vendas[0] : null;
        }

        /// <summary>
        /// Saves a complete sale in one transaction on its own connection. The header goes first
        /// because its generated id becomes the cupom of every item and the seq010 of every
        /// payment. Then come items, payments, the staging clear and, unless exclui is true, the
        /// cash session's customer count. data and datacupom are overwritten with the current time.
        /// If any step throws, the transaction is disposed without Commit and none of the rows are
        /// kept. The returned object is the same instance passed in, now carrying its new id.
        /// </summary>
        public static TSLV010 CriarVenda(TSLV010 venda, List<TSLV011> produtos, List<TSLV010B> pagamentos, bool exclui = false)
        {
            using (var conn = SqliteConnectionFactory.Create())
            {
                conn.Open();
                SqliteConnectionFactory.ConfigureConnection(conn);

                using (var tr = conn.BeginTransaction())
                {
                    venda.data = DateTime.Now;
                    venda.datacupom = DateTime.Now;

                    venda.id = DbUtil_Sqlite.InsertDapper(venda, tr, conn);


                    InserirProdutos(produtos, venda.id, exclui, conn, tr);
                    InserirPagamentos(venda, pagamentos, conn, tr);
                    // Clearing the staging table inside the same transaction means it is only
                    // emptied if the sale commits.
                    LimparProdutosTemp(tr, conn);

                    if (!exclui)
                    {
                        AtualizarClientesCaixa(venda, tr, conn);
                    }

                    tr.Commit();
                    return venda;
                }
            }
        }

        /// <summary>
        /// Increments the customer counter of the cash session row whose id is the sale's seqcx.
        /// </summary>
        private static void AtualizarClientesCaixa(TSLV010 venda, Microsoft.Data.Sqlite.SqliteTransaction tr, Microsoft.Data.Sqlite.SqliteConnection conn)
        {
            string sql = "UPDATE tsm005 SET clientes = (clientes + 1) WHERE id = @id";

            DbUtil_Sqlite.ExecuteNonQuery(sql, p =>
            {
                p.Parameters.Add("@id", Microsoft.Data.Sqlite.SqliteType.Integer).Value = venda.seqcx;
            }, tr, conn);
        }

        /// <summary>
        /// Inserts each item linked to the sale. It first sets vibpt to the IBPT national rate for
        /// the item's NCM, applied as a percentage to the item total and rounded to 2 places. The
        /// lookup shares the sale's connection and transaction. Items with no IBPT row or a rate
        /// that is not positive keep whatever vibpt they already had.
        /// </summary>
        private static void InserirProdutos(List<TSLV011> produtos, long vendaId, bool exclui, Microsoft.Data.Sqlite.SqliteConnection conn, Microsoft.Data.Sqlite.SqliteTransaction tr)
        {
            foreach (var item in produtos)
            {

                TSIBPT ibpt = ProdutoDAL.BuscarIbptProduto(item.ncm, conn, tr);

                if (ibpt?.aliqnac > 0)
                {
                    item.vibpt = Math.Round(((ibpt.aliqnac / 100) * item.total), 2);
                }
                item.cupom = vendaId;
                DbUtil_Sqlite.InsertDapper(item, tr, conn);

            }
        }

        /// <summary>
        /// Inserts each payment linked to the sale and its cash session, then the receivable rows
        /// in tsm003 it generates. seqlanc numbers those rows across all payments of the sale and
        /// forms the suffix of reccod, so sale 42 yields 0000042/1, 0000042/2 and so on.
        /// </summary>
        private static void InserirPagamentos(TSLV010 venda, List<TSLV010B> pagamentos, Microsoft.Data.Sqlite.SqliteConnection conn, Microsoft.Data.Sqlite.SqliteTransaction tr)
        {
            int seqlanc = 0;

            foreach (var item in pagamentos)
            {
                item.seq010 = venda.id;
                item.seqcx = venda.seqcx;

                long id010b = DbUtil_Sqlite.InsertDapper(item, tr, conn);

                // A payment with prazo 0 is settled at once. It gets a cash-in movement pointing
                // back to the payment through seqlanc, and a receivable already marked paid whose
                // seqbx is that movement's id. The receivable amounts add troco back onto valor.
                if (item.prazo == 0)
                {
                    long id002a = DbUtil_Sqlite.InsertDapper(new TSM002A
                    {
                        cont = Program.cfg.terminal,
                        emissao = DateTime.Now,
                        tipo = "C",
                        codmov = 1,
                        empresa = venda.empresa,
                        seqcx = venda.seqcx,
                        troco = item.troco,
                        tplan = "C",
                        seqlanc = id010b,
                        vlr = item.valor,
                        complement = "PAGAMENTO"
                    }, tr, conn);

                    DbUtil_Sqlite.InsertDapper(new TSM003
                    {
                        reccod = venda.id.ToString().PadLeft(7, '0') + $"/{seqlanc + 1}",
                        rectitulo = venda.id.ToString().PadLeft(6, '0'),
                        reccli = venda.codcli,
                        recemiss = DateTime.Now,
                        recpreve = DateTime.Now,
                        recvenci = DateTime.Now,
                        recvalor = item.valor + item.troco,
                        rectotal = item.valor + item.troco,
                        recvalpag = item.valor + item.troco,
                        recdatapag = DateTime.Now,
                        reccusto = 1,
                        recbaixa = "S",
                        reccont = Program.cfg.terminal,
                        recdtipo = "REAL",
                        recempr = venda.empresa,
                        flag = "C",
                        seqcup = venda.id,
                        seqbx = id002a
                    }, tr, conn);
                }
                else
                {
                    // Term payments are split into installments, and a parcelas of zero or less
                    // counts as one. Each installment is valor divided by the count, rounded to 2
                    // places, and the last takes the remainder so the sum equals valor: 100.00 in
                    // 3 gives 33.33, 33.33 and 33.34.
                    int parcelas = item.parcelas > 0 ? item.parcelas : 1;
                    decimal valorParcela = Math.Round(item.valor / parcelas, 2);
                    decimal ajuste = item.valor - (valorParcela * (parcelas - 1));
                    DateTime vencim = DateTime.Now;

                    // Due dates accumulate: the first is ndia1 days from now and each later one is
                    // ndia days after the previous, so ndia1 30 and ndia 30 over three
                    // installments give 30, 60 and 90 days.
                    for (int i = 0; i < parcelas; i++)
                    {
                        if (i == 0)
                            vencim = vencim.AddDays(item.ndia1);
                        else
                            vencim = vencim.AddDays(item.ndia);

                        // Installment rows are created open, with nothing paid, no payment date,
                        // an empty recbaixa and seqbx 0, which is exactly what
                        // BuscarPrazosFinanceiro filters on. They are charged to codcliprazo
                        // rather than the sale's codcli.
                        DbUtil_Sqlite.InsertDapper(new TSM003
                        {
                            reccod = venda.id.ToString().PadLeft(7, '0') + $"/{seqlanc + 1}",
                            rectitulo = venda.id.ToString().PadLeft(6, '0'),
                            reccli = item.codcliprazo,
                            recemiss = DateTime.Now,
                            recpreve = vencim,
                            recvenci = vencim,
                            recvalor = i == parcelas - 1 ? ajuste : valorParcela,
                            rectotal = 0,
                            recvalpag = 0,
                            recdatapag = null,
                            reccusto = 1,
                            recbaixa = "",
                            reccont = "",
                            recdtipo = "REAL",
                            recempr = venda.empresa,
                            flag = "C",
                            seqcup = venda.id,
                            seqbx = 0
                        }, tr, conn);

                        seqlanc += 1;
                    }

                    // Skips the increment below, because the installment loop already advanced
                    // seqlanc once per installment.
                    continue;
                }

                seqlanc += 1;
            }
        }

        /// <summary>
        /// For each payment of the sale, finds its cash-in movements in the sale's cash session and
        /// deletes the receivable rows linked to each movement through seqbx. Installment rows
        /// carry seqbx 0, so they are not matched by a movement id. The sale, its payments and the
        /// movements themselves are not changed here.
        /// </summary>
        public static void CancelarVenda(TSLV010 venda)
        {
            var pagamentos = DbUtil_Sqlite.QueryDapper<TSLV010B>(
                "SELECT * FROM tslv010b WHERE seq010 = @seq010",
                new { seq010 = venda.id });

            foreach (var pagto in pagamentos)
            {
                var movs = DbUtil_Sqlite.QueryDapper<TSM002A>(
                     "SELECT * FROM tsm002a WHERE seqcx = @seqcx AND seqlanc = @seqlanc AND codmov = 1",
                    new { seqcx = venda.seqcx, seqlanc = pagto.id });

                foreach (var item002a in movs)
                {
                    DbUtil_Sqlite.ExecuteNonQuery(
                        "DELETE FROM tsm003 WHERE seqcup = @seqcup AND seqbx = @seqbx",
                        p =>
                        {
                            p.Parameters.Add("@seqcup", Microsoft.Data.Sqlite.SqliteType.Integer).Value = venda.id;
                            p.Parameters.Add("@seqbx", Microsoft.Data.Sqlite.SqliteType.Integer).Value = item002a.id;
                        });
                }
            }
        }

        public static void InserirProdutoTemp(TSLV011 produto)
        {
            // Copies the item into the staging entity type so it is inserted into tslv011_temp.
            TSLV011_TEMP produtoTemp = ObjectMapper.CopiarPara<TSLV011_TEMP>(produto);

            DbUtil_Sqlite.InsertDapper(produtoTemp);
        }

        /// <summary>
        /// Marks order-pad items as settled with BAIXA 'S'. When the inativaComanda setting is 0,
        /// it also sets INATIVO on the given order pads. All updates run in one MySQL transaction,
        /// so a failure before Commit keeps none of them.
        /// </summary>
        public static void BaixarProdutosComanda(List<long> seqcom02s, List<long> seqcom01s)
        {
            using (var conn = MysqlConnectionFactory.Create())
            {
                conn.Open();
                using (var tr = conn.BeginTransaction())
                {
                    foreach (var item in seqcom02s)
                    {
                        DbUtil_Mysql.ExecuteNonQuery("UPDATE tscom02 SET BAIXA = 'S' WHERE SEQCOM02 = @seqcom02",
                            pr => { pr.Add("@seqcom02", MySqlDbType.Int32).Value = item; }, conn, tr);
                    }

                    if (Program.cfg.inativaComanda == 0)
                    {
                        foreach (var item in seqcom01s)
                        {
                            DbUtil_Mysql.ExecuteNonQuery("UPDATE tscom01 SET INATIVO = 1 WHERE SEQCOM01 = @seqcom01",
                            pr => { pr.Add("@seqcom01", MySqlDbType.Int32).Value = item; }, conn, tr);
                        }
                    }

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Marks each given delivery order as settled, all in one MySQL transaction.
        /// </summary>
        public static void BaixarProdutosDelivery(List<long> seqd01)
        {
            using (var conn = MysqlConnectionFactory.Create())
            {
                conn.Open();
                using (var tr = conn.BeginTransaction())
                {
                    foreach (var item in seqd01)
                    {
                        DbUtil_Mysql.ExecuteNonQuery("UPDATE tsd001 SET BAIXADO = 'S' WHERE SEQDEL01 = @seqdel01",
                            pr => { pr.Add("@seqdel01", MySqlDbType.Int32).Value = item; }, conn, tr);
                    }

                    tr.Commit();
                }
            }
        }

        public static List<TSLV011> BuscarProdutos(long vendaId)
        {
            // Excludes items flagged EXCLUI 'S'; BuscarPagamentos applies no such filter.
            return DbUtil_Sqlite.QueryAuto<TSLV011>(
                "SELECT * FROM tslv011 WHERE cupom = @cupom AND EXCLUI <> 'S'",
                p => p.Parameters.Add("@cupom", Microsoft.Data.Sqlite.SqliteType.Integer).Value = vendaId
            );
        }

        public static List<TSLV010B> BuscarPagamentos(long vendaId)
        {
            return DbUtil_Sqlite.QueryAuto<TSLV010B>(
                "SELECT * FROM tslv010b WHERE seq010 = @seq010",
                p => p.Parameters.Add("@seq010", Microsoft.Data.Sqlite.SqliteType.Integer).Value = vendaId
            );
        }

        /// <summary>
        /// Returns the sale's installment rows that are still open, matching how InserirPagamentos
        /// creates them: seqbx 0 and empty recbaixa.
        /// </summary>
        public static List<TSM003> BuscarPrazosFinanceiro(long vendaId)
        {
            return DbUtil_Sqlite.QueryDapper<TSM003>(
                "SELECT * FROM tsm003 WHERE seqcup = @seqcup AND seqbx = 0 AND recbaixa = ''",
                new { seqcup = vendaId });
        }

    }
}
