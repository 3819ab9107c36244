/*
 * Copies cash-register data from the local SQLite database to the MySQL server in bounded batches,
 * with SincronizarDadosServidor as the entry point. It calls SincronizarCaixa, which takes up to
 * five unexported tsm005 rows. For each one it walks the movements, sales, sale items, sale
 * payments and payment movements, and the payments, closing values and financial rows hanging off
 * them. Every local row gets its server id in idexportado. A parent row is first saved with
 * exportado = 0 and is set to 1 only after a pending-check query finds no unexported children, so
 * an interrupted parent is picked up again in a later cycle. Each row is looked up on the server
 * before one is created, so repeated passes reuse server rows already linked.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using MySql.Data.MySqlClient;
using SylaTro.Models.Sqlite;
using System;
using System.Data.Common;
using System.Linq;
using System.Collections.Generic;

namespace SylaTro.DAL
{
    /// <summary>
    /// Holds no instance state; the only mutable state is the static offline flag, shared by every
    /// call of SincronizarDadosServidor.
    /// </summary>
    public static class SincDAL
    {
        /// <summary>
        /// Caps how many caixas one cycle reads. It is interpolated into the LIMIT of
        /// CaixasPendentes, so any other open or unexported caixas wait for the next call.
        /// </summary>
        private const int LimiteCaixasPorCiclo = 5;
        /// <summary>
        /// Caps the movements and sales read per caixa in MovCaixa and VendaCaixa. Rows left over
        /// still have exportado = 0, which CaixaPossuiPendencias counts, so the caixa stays pending
        /// and they are read in a later cycle.
        /// </summary>
        private const int LimiteRegistrosPorLote = 10;
        /// <summary>
        /// Set to true after a connection error has been logged. It is reset by a successful cycle
        /// or by a non-connection error, so each new outage is logged once.
        /// </summary>
        private static bool offlineJaRegistrado = false;


        #region Listagens / caixa

        /// <summary>
        /// Returns the oldest unexported caixas by id, at most LimiteCaixasPorCiclo of them. Open
        /// caixas never reach exportado = 1, so they come back in every cycle.
        /// </summary>
        private static List<TSM005> CaixasPendentes()
        {
            return DbUtil_Sqlite.QueryAuto<TSM005>(
            $@"
            SELECT *
            FROM tsm005
            WHERE exportado = 0
            ORDER BY id
            LIMIT {LimiteCaixasPorCiclo}");
        }


        /// <summary>
        /// Selects caixa movements that still need work: the row itself is unexported, or it has an
        /// unexported payment (tsm002d.seqlanc), a financial row it settles (tsm003.seqbx) or a
        /// closing value (tsm002e.seqcx holds the movement id). Movements with codmov 1 are left
        /// out here; in this class they are reached only through VendaMovCaixa from a sale payment.
        /// </summary>
        private static List<TSM002A> MovCaixa(long id)
        {
            return DbUtil_Sqlite.QueryAuto<TSM002A>(
                $@"
            SELECT mov.*
            FROM tsm002a mov
            WHERE mov.seqcx = @id
              AND mov.codmov <> 1
              AND (
                    mov.exportado = 0

                    OR EXISTS (
                        SELECT 1
                        FROM tsm002d pag
                        WHERE pag.seqlanc = mov.id
                          AND pag.exportado = 0
                    )

                    OR EXISTS (
                        SELECT 1
                        FROM tsm003 financeiro
                        WHERE financeiro.seqbx = mov.id
                          AND financeiro.exportado = 0
                    )

                    OR EXISTS (
                        SELECT 1
                        FROM tsm002e valor_fechamento
                        WHERE valor_fechamento.seqcx = mov.id
                          AND valor_fechamento.exportado = 0
                    )
              )

            ORDER BY mov.id
            LIMIT {LimiteRegistrosPorLote}",
                p => p.Parameters.Add("@id", SqliteType.Integer).Value = id
            );
        }

        /// <summary>
        /// Despite the parameter naming, tsm002e.seqcx is matched against a tsm002a id, the same
        /// link used in MovCaixa and CaixaPossuiPendencias.
        /// </summary>
        private static List<TSM002E> ValoresFechamentoCaixa(long idMovimento)
        {
            const string sql = @"
                SELECT *
                FROM tsm002e
                WHERE seqcx = @seqcx
                  AND exportado = 0
                ORDER BY id";

            return DbUtil_Sqlite.QueryAuto<TSM002E>(sql,
                p => p.Parameters.Add("@seqcx", SqliteType.Integer).Value = idMovimento);
        }

        /// <summary>
        /// Lists the unexported payment rows of one movement, linked by seqlanc = movement id. Rows
        /// come back ordered by id, so they are sent in insertion order.
        /// </summary>
        private static List<TSM002D> PagCaixa(long id)
        {
            return DbUtil_Sqlite.QueryAuto<TSM002D>(
                @"SELECT *
                  FROM tsm002d
                  WHERE seqlanc = @id
                    AND exportado = 0
                  ORDER BY id",
                p => p.Parameters.Add("@id", SqliteType.Integer).Value = id);
        }


        /// <summary>
        /// Selects a caixa's sales that need work: the sale itself, or any unexported item
        /// (tslv011.cupom), payment, movement of a payment, or financial row by seqcup. The
        /// financial-row case applies only to sales whose exclui, trimmed and upper-cased, is not
        /// 'S'. A cancelled sale is therefore not reselected just for its financial rows.
        /// </summary>
        private static List<TSLV010> VendaCaixa(long id)
        {
            return DbUtil_Sqlite.QueryAuto<TSLV010>(
                $@"SELECT venda.*
                  FROM tslv010 venda
                  WHERE venda.seqcx = @seqcx
                    AND (
                        venda.exportado = 0
                        OR EXISTS (
                            SELECT 1
                            FROM tslv011 produto
                            WHERE produto.cupom = venda.id
                              AND produto.exportado = 0
                        )
                        OR EXISTS (
                            SELECT 1
                            FROM tslv010b pagamento
                            WHERE pagamento.seq010 = venda.id
                              AND pagamento.exportado = 0
                        )
                        OR EXISTS (
                            SELECT 1
                            FROM tslv010b pagamento
                            INNER JOIN tsm002a mov ON mov.seqlanc = pagamento.id
                            WHERE pagamento.seq010 = venda.id
                              AND mov.exportado = 0
                        )
                        OR (
                            UPPER(TRIM(IFNULL(venda.exclui, ''))) <> 'S'
                            AND EXISTS (
                                SELECT 1
                                FROM tsm003 financeiro
                                WHERE financeiro.seqcup = venda.id
                                  AND financeiro.exportado = 0
                            )
                        )
                    )
                  ORDER BY venda.id
                  LIMIT {LimiteRegistrosPorLote}",
                p => p.Parameters.Add("@seqcx", SqliteType.Integer).Value = id);
        }

        /// <summary>
        /// Returns payments that are unexported, or already exported but with an unexported
        /// movement (tsm002a.seqlanc = payment id). The second case lets a finished payment be
        /// revisited so its newer movements get sent.
        /// </summary>
        private static List<TSLV010B> VendaPagCaixa(long id)
        {
            return DbUtil_Sqlite.QueryAuto<TSLV010B>(
                @"SELECT pagamento.*
                   FROM tslv010b pagamento
                   WHERE pagamento.seq010 = @id
                     AND (
                         pagamento.exportado = 0
                         OR EXISTS (
                             SELECT 1
                             FROM tsm002a mov
                             WHERE mov.seqlanc = pagamento.id
                               AND mov.exportado = 0
                         )
                     )
                   ORDER BY pagamento.id",
                p => p.Parameters.Add("@id", SqliteType.Integer).Value = id);
        }

        /// <summary>
        /// Lists the unexported items of a sale, linked by tslv011.cupom = local sale id.
        /// </summary>
        private static List<TSLV011> VendaProdutosCaixa(long id)
        {
            return DbUtil_Sqlite.QueryAuto<TSLV011>(
                @"SELECT *
                     FROM tslv011
                     WHERE cupom = @id
                       AND exportado = 0
                     ORDER BY id",
                p => p.Parameters.Add("@id", SqliteType.Integer).Value = id);
        }

        /// <summary>
        /// Selects the movements linked to one sale payment that need work, using the same pending
        /// rule as MovCaixa. Unlike MovCaixa, it has no codmov filter and ignores closing values.
        /// </summary>
        private static List<TSM002A> VendaMovCaixa(long id)
        {
            return DbUtil_Sqlite.QueryAuto<TSM002A>(
                @"SELECT mov.*
                      FROM tsm002a mov
                      WHERE mov.seqlanc = @id
                        AND (
                            mov.exportado = 0
                            OR EXISTS (
                                SELECT 1
                                FROM tsm002d pag
                                WHERE pag.seqlanc = mov.id
                                  AND pag.exportado = 0
                            )
                            OR EXISTS (
                                SELECT 1
                                FROM tsm003 financeiro
                                WHERE financeiro.seqbx = mov.id
                                  AND financeiro.exportado = 0
                            )
                        )
                      ORDER BY mov.id",
                p => p.Parameters.Add("@id", SqliteType.Integer).Value = id);
        }

        /// <summary>
        /// Lists the unexported financial rows settled by a movement (seqbx = movement id).
        /// SincronizarMov reads them only for codmov 1 when financial sync is enabled.
        /// </summary>
        private static List<TSM003> VendaFinanceiroCaixa(long id)
        {
            return DbUtil_Sqlite.QueryAuto<TSM003>(
                @"SELECT *
                    FROM tsm003
                    WHERE seqbx = @seqbx
                      AND exportado = 0
                    ORDER BY id",
                p => p.Parameters.Add("@seqbx", SqliteType.Integer).Value = id);
        }

        /// <summary>
        /// Selects a sale's financial rows that are tied to no settling movement: seqbx = 0 and
        /// recbaixa null or empty. SincronizarFinanceiroPrazo sends them with movement id 0.
        /// </summary>
        private static List<TSM003> VendaFinanceiroPrazoCaixa(long id)
        {
            return DbUtil_Sqlite.QueryAuto<TSM003>(
                @"SELECT * 
                                            FROM tsm003 
                                            WHERE seqcup = @seqcup 
                                              AND seqbx = 0 
                                              AND IFNULL(recbaixa, '') = '' 
                                              AND exportado = 0
                                            ORDER BY id",
                p => p.Parameters.Add("@seqcup", SqliteType.Integer).Value = id);
        }

        /// <summary>
        /// Decides a movement's final flag in SincronizarMov. It is pending while any payment or
        /// closing value is unexported, or, only when sincronizarFinanceiro is true, any tsm003 row
        /// with seqbx = movement id is unexported. The flag is bound as 1 or 0 because the SQL
        /// compares it with the integer 1.
        /// </summary>
        private static bool MovPossuiPendencias(long id, bool sincronizarFinanceiro)
        {
            return DbUtil_Sqlite.ExecuteScalar<long>(
                @"
                SELECT CASE

                    WHEN EXISTS (
                        SELECT 1
                        FROM tsm002d
                        WHERE seqlanc = @id
                          AND exportado = 0
                    )

                    OR (
                        @sincronizarFinanceiro = 1
                        AND EXISTS (
                            SELECT 1
                            FROM tsm003
                            WHERE seqbx = @id
                              AND exportado = 0
                        )
                    )

                    OR EXISTS (
                        SELECT 1
                        FROM tsm002e
                        WHERE seqcx = @id
                          AND exportado = 0
                    )

                    THEN 1
                    ELSE 0
                END",
                p =>
                {
                    p.Parameters.Add("@id", SqliteType.Integer).Value = id;
                    p.Parameters.Add("@sincronizarFinanceiro", SqliteType.Integer).Value = sincronizarFinanceiro ? 1 : 0;
                }) == 1;
        }

        /// <summary>
        /// A sale payment stays pending while any movement linked to it by seqlanc is unexported.
        /// Its own children are already reflected in each movement's exportado.
        /// </summary>
        private static bool PagamentoPossuiPendencias(long id)
        {
            return DbUtil_Sqlite.ExecuteScalar<long>(
                @"SELECT CASE WHEN EXISTS (
                                                            SELECT 1
                                                            FROM tsm002a
                                                            WHERE seqlanc = @id
                                                              AND exportado = 0
                                                       ) THEN 1 ELSE 0 END",
                p => p.Parameters.Add("@id", SqliteType.Integer).Value = id) == 1;
        }

        /// <summary>
        /// A sale is pending while it has unexported items or payments. When sincronizarFinanceiro
        /// is true, unexported financial rows with recbaixa = 'S' also count. Rows with empty
        /// recbaixa, the ones SincronizarFinanceiroPrazo sends, are not counted here. Payments are
        /// checked only by their own flag, which PagamentoPossuiPendencias has already set from
        /// their movements.
        /// </summary>
        private static bool VendaPossuiPendencias(long id, bool sincronizarFinanceiro)
        {
            return DbUtil_Sqlite.ExecuteScalar<long>(
                @"SELECT CASE
                                                       WHEN EXISTS (
                                                            SELECT 1
                                                            FROM tslv011
                                                            WHERE cupom = @id
                                                              AND exportado = 0
                                                       )
                                                       OR EXISTS (
                                                            SELECT 1
                                                            FROM tslv010b
                                                            WHERE seq010 = @id
                                                              AND exportado = 0
                                                       )
                                                       OR (
                                                            @sincronizarFinanceiro = 1
                                                            AND EXISTS (
                                                                SELECT 1
                                                                FROM tsm003
                                                                WHERE seqcup = @id
                                                                  AND exportado = 0 AND recbaixa = 'S'
                                                            )
                                                       )
                                                       THEN 1 ELSE 0 END",
                p =>
                {
                    p.Parameters.Add("@id", SqliteType.Integer).Value = id;
                    p.Parameters.Add("@sincronizarFinanceiro", SqliteType.Integer).Value = sincronizarFinanceiro ? 1 : 0;
                }) == 1;
        }

        /// <summary>
        /// Used only once the caixa is closed. It is pending while any movement with seqcx = caixa
        /// id or any of its sales is unexported, or while a closing value belonging to one of its
        /// movements (joined through tsm002a) is unexported.
        /// </summary>
        private static bool CaixaPossuiPendencias(long id)
        {
            return DbUtil_Sqlite.ExecuteScalar<long>(
                @"
                SELECT CASE

                    WHEN EXISTS (
                        SELECT 1
                        FROM tsm002a
                        WHERE seqcx = @id
                          AND exportado = 0
                    )

                    OR EXISTS (
                        SELECT 1
                        FROM tslv010
                        WHERE seqcx = @id
                          AND exportado = 0
                    )

                    OR EXISTS (
                        SELECT 1
                        FROM tsm002e valor_fechamento
                        INNER JOIN tsm002a mov
                            ON mov.id = valor_fechamento.seqcx
                        WHERE mov.seqcx = @id
                          AND valor_fechamento.exportado = 0
                    )

                    THEN 1
                    ELSE 0
                END",
                p => p.Parameters.Add("@id", SqliteType.Integer).Value = id) == 1;
        }

        #endregion

        #region auxiliares

        /// <summary>
        /// Writes a sale's final state. If children are still pending, the row is saved with
        /// exportado = 0 and the current server id, and retried next cycle. Otherwise exportado = 1
        /// is written only if autorizado, chave, cupom and exclui in the table still equal the
        /// values read at the start of the cycle. Example: read with exclui '' and changed locally
        /// to 'S' meanwhile: no row matches, linhasAtualizadas is 0 and the sale stays pending.
        /// </summary>
        private static void ConcluirVenda(TSLV010 venda, bool possuiPendencias)
        {
            if (possuiPendencias)
            {
                venda.exportado = 0;
                AtualizarExportado(venda);
                return;
            }

            int linhasAtualizadas = DbUtil_Sqlite.ExecuteNonQuery(
                @"
                UPDATE tslv010
                SET exportado = 1, idexportado = @idexportado
                WHERE id = @id
                  AND autorizado = @autorizado
                  AND IFNULL(chave, '') = @chave
                  AND IFNULL(cupom, '') = @cupom
                  AND IFNULL(exclui, '') = @exclui",
                p =>
                {
                    p.Parameters.Add("@idexportado", SqliteType.Integer).Value = venda.idexportado;
                    p.Parameters.Add("@id", SqliteType.Integer).Value = venda.id;
                    p.Parameters.Add("@autorizado", SqliteType.Integer).Value = venda.autorizado;
                    // Nulls are bound as empty strings so they match the IFNULL(..., '') on the
                    // column side.
                    p.Parameters.Add("@chave", SqliteType.Text).Value = venda.chave ?? "";
                    p.Parameters.Add("@cupom", SqliteType.Text).Value = venda.cupom ?? "";
                    p.Parameters.Add("@exclui", SqliteType.Text).Value = venda.exclui ?? "";
                });

            // Keeps the object in line with the table. When no row matched, the table kept
            // whatever exportado value it already had.
            venda.exportado = linhasAtualizadas == 1 ? 1 : 0;
        }

        /// <summary>
        /// Generic flag update. The table name is the lower-cased class name (TSM002A becomes
        /// tsm002a), so every entity passed here must have a class named exactly like its table. It
        /// writes exportado and idexportado for the row with the item's id.
        /// </summary>
        private static void AtualizarExportado(SqliteEntity item)
        {
            string tabela = item.GetType().Name.ToLowerInvariant();

            DbUtil_Sqlite.ExecuteNonQuery($"UPDATE {tabela} SET exportado = @exportado, idexportado = @idexportado WHERE id = @id",
                p =>
                {
                    p.Parameters.Add("@exportado", SqliteType.Integer).Value = item.exportado;
                    p.Parameters.Add("@idexportado", SqliteType.Integer).Value = item.idexportado;
                    p.Parameters.Add("@id", SqliteType.Integer).Value = item.id;
                });
        }

        /// <summary>
        /// A null exclui counts as ''. Surrounding spaces and letter case are ignored, matching the
        /// UPPER(TRIM(IFNULL(...))) test in VendaCaixa.
        /// </summary>
        private static bool VendaEstaCancelada(TSLV010 venda)
        {
            return string.Equals((venda.exclui ?? "").Trim(), "S", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Records stock-out on the server for a sale that is not cancelled; cVenda is the server
        /// sale id, and a value of zero or below skips everything. Each product runs in its own try
        /// block. A connection error aborts the whole cycle, while any other error is logged and
        /// that product is skipped, so the sale sync itself carries on.
        /// </summary>
        private static void BaixarEstoqueVenda(TSLV010 venda, long cVenda)
        {
            if (cVenda <= 0)
            {
                return;
            }

            if (VendaEstaCancelada(venda))
            {
                return;
            }

            var produtos = VendaDAL.BuscarProdutos(venda.id);
            // An empty item list ends the method before any server call.
            if (produtos.Count == 0)
            {
                return;
            }

            long empresa = venda.empresa;
            // When the sale has no date, the stock movement is dated with the current local time.
            DateTime data = venda.data ?? DateTime.Now;

            // Agrupa os itens por produto. Uma venda pode trazer varias linhas do mesmo
            // produto; a baixa de estoque e feita uma unica vez, com o total da quantidade.
            var itensAgrupados = produtos
                .Where(i => i.codprod > 0 && i.quant > 0)
                .GroupBy(i => i.codprod)
                .Select(g => new { codprod = g.Key, quant = g.Sum(i => i.quant), custo = g.Max(i => i.custo) })
                .ToList();

            // Items with codprod or quant of zero or less were dropped. Cost is the highest among
            // the grouped lines. Example: two lines of product 7 with quant 2 and 3 and cost 4.10
            // and 4.50 become one entry with quant 5 and custo 4.50.
            foreach (var item in itensAgrupados)
            {
                try
                {
                    // Protecao contra baixa em duplicidade: se ja existe movimento de
                    // estoque de saida para este cupom (venda) + produto, nao baixa de novo.
                    if (SincServerDAL.ContarMovimentoEstoque(cVenda, item.codprod) > 0)
                    {
                        continue;
                    }

                    // Zero means the product has no stock record for this company on the server.
                    // The movement then records a prior balance of 0.
                    long codEstoque = SincServerDAL.BuscarSaldoEstoque(item.codprod, empresa);

                    decimal saldo = codEstoque > 0
                        ? SincServerDAL.ObterQuantidadeEstoque(codEstoque)
                        : 0;

                    // The movement is written before the balance changes and carries the balance
                    // read before the subtraction. The catch below depends on idMovimento to undo
                    // it.
                    long idMovimento = SincServerDAL.CriarMovimentoEstoqueSaida(
                        item.codprod,
                        empresa,
                        cVenda,
                        item.quant,
                        saldo,
                        item.custo,
                        venda.codven,
                        data);

                    try
                    {
                        // An existing record is decremented. Otherwise a record is created already
                        // negative: quant 5 gives a balance of -5.
                        if (codEstoque > 0)
                        {
                            SincServerDAL.SubtrairSaldoEstoque(
                                codEstoque,
                                item.quant);
                        }
                        else
                        {
                            SincServerDAL.CriarSaldoEstoque(
                                item.codprod,
                                empresa,
                                item.quant * -1);
                        }
                    }
                    catch
                    {
                        // Se o saldo falhar apos o movimento ter sido gravado, remove o
                        // movimento para nao deixar o historico dessincronizado do saldo.
                        try
                        {
                            // Errors while undoing the movement are swallowed so that the original
                            // balance error is the one rethrown.
                            SincServerDAL.ExcluirMovimentoEstoque(idMovimento);
                        }
                        catch
                        {
                        }

                        // Rethrown to the outer catch, which either propagates a connection error
                        // or logs and moves on to the next product.
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    //vai sincronizar porem nao vai baixar o estoque
                    if (DbUtil_Mysql.IsConnectionError(ex))
                    {
                        // Connection errors must reach SincronizarDadosServidor so the cycle stops
                        // and the once-per-outage logging applies.
                        throw;
                    }
                    // When the sale is processed again, products that already have a movement for
                    // this cupom are skipped by the check above, so only those that failed are
                    // retried.
                    new Log(LogTipo.Carga)
                        .Gravar($"Erro ao baixar estoque - venda {venda.id} (servidor {cVenda}), produto {item.codprod}: {ex.Message}\n");
                }
            }
        }

        /// <summary>
        /// Sends one financial row that has no settling movement. It reuses the server row if
        /// found, or creates one tied to the server sale with movement id 0, then marks the local
        /// row exported.
        /// </summary>
        private static void SincronizarFinanceiroPrazo(TSM003 financeiro, long cVenda)
        {
            long cPrazo = SincServerDAL.BuscarFinanceiroPag(financeiro);

            if (cPrazo == 0)
                cPrazo = SincServerDAL.CriarFinanceiroPag(financeiro, cVenda, 0);

            financeiro.exportado = 1;
            financeiro.idexportado = cPrazo;
            AtualizarExportado(financeiro);

           
        }



        /// <summary>
        /// Sends one movement and its children. seqlanc is the server payment id (0 for plain caixa
        /// movements) and cVenda is the server sale id. The movement is first saved with exportado
        /// = 0 and its server id, so its id is recorded before children are sent and it stays
        /// pending if anything after this throws.
        /// </summary>
        private static void SincronizarMov(TSM005 caixa, TSM002A mov, long seqlanc, long cVenda = 0, bool sincronizarFinanceiro = true)
        {
            long idMov = SincServerDAL.BuscarMovCaixa(mov);
            if (idMov == 0)
                idMov = SincServerDAL.CriarMovCaixa(mov, caixa.idexportado, seqlanc);

            mov.exportado = 0;
            mov.idexportado = idMov;
            AtualizarExportado(mov);

            // Payments and closing values are marked exported one at a time as each is sent. After
            // a failure midway, the rows already done are not selected again.
            foreach (var pag in PagCaixa(mov.id))
            {
                long idpag = SincServerDAL.BuscarPagCaixa(pag);
                if (idpag == 0)
                    idpag = SincServerDAL.CriarPagCaixa(pag, idMov);

                pag.exportado = 1;
                pag.idexportado = idpag;
                AtualizarExportado(pag);
            }

            foreach (var registro in ValoresFechamentoCaixa(mov.id))
            {
                long idRegistro = SincServerDAL.BuscarValorFechamento(registro);

                if (idRegistro == 0)
                {
                    idRegistro = SincServerDAL.CriarValorFechamento(registro, idMov);
                }

                registro.exportado = 1;
                registro.idexportado = idRegistro;

                AtualizarExportado(registro);
            }

            // Financial rows settled by the movement are sent only for codmov 1 and only when the
            // caller enables it. For a cancelled sale the caller passes false, and these rows stay
            // unsent.
            if (sincronizarFinanceiro && mov.codmov == 1)
            {
                foreach (var f in VendaFinanceiroCaixa(mov.id))
                {
                    long idf = SincServerDAL.BuscarFinanceiroPag(f);

                    if (idf == 0)
                        idf = SincServerDAL.CriarFinanceiroPag(f, cVenda, idMov);

                    f.exportado = 1;
                    f.idexportado = idf;
                    AtualizarExportado(f);
                }
            }

            // financeiro diferido nao comprova quitacao do movimento local da venda.
            bool movPossuiPendenciasComFinanceiro = sincronizarFinanceiro && mov.codmov == 1;
            // The second update turns the movement to 1 only when MovPossuiPendencias finds
            // nothing left, using the same financial rule as the block above.
            mov.exportado = !MovPossuiPendencias(mov.id, movPossuiPendenciasComFinanceiro) ? 1 : 0;
            AtualizarExportado(mov);
        }

        /// <summary>
        /// Order matters: the caixa's server id is obtained first, then its movements, then each
        /// sale. Within a sale come its items, stock, payments with their movements, cancellation
        /// cleanup, the financial rows with no settling movement, and the sale's final flag. The
        /// caixa's own flag is settled last. Each child is created with the server id of its
        /// parent, which is why parents are resolved before their children.
        /// </summary>
        private static void SincronizarCaixa()
        {
            foreach (var caixa in CaixasPendentes())
            {
                long idCaixaServidor = SincServerDAL.BuscarCaixa(caixa);

                if (idCaixaServidor == 0)
                {
                    idCaixaServidor = SincServerDAL.CriarCaixa(caixa);
                }
                else
                {
                    caixa.idexportado = idCaixaServidor;
                    SincServerDAL.AtualizarCaixa(caixa);
                }

                // Even a caixa found on the server is saved as pending here; it becomes 1 only at
                // the end, once closed and with nothing left.
                caixa.exportado = 0;
                caixa.idexportado = idCaixaServidor;
                AtualizarExportado(caixa);

                foreach (var mov in MovCaixa(caixa.id))
                {
                    // Caixa movements are tied to no sale payment, so seqlanc is 0 and cVenda
                    // keeps its default.
                    SincronizarMov(caixa, mov, 0);
                }

                foreach (var venda in VendaCaixa(caixa.id))
                {
                    //verifica se a venda existe no servidor
                    long idvenda = SincServerDAL.BuscarVendaCaixa(venda);
                    // Cancellation is judged once, from the row as read at the start of the cycle,
                    // and drives every branch below for this sale.
                    bool vendaEstaAtiva = !VendaEstaCancelada(venda);

                    if (idvenda == 0)
                    {
                        idvenda = SincServerDAL.CriarVendaCaixa(venda, idCaixaServidor);
                    }
                    else
                    {
                        venda.idexportado = idvenda;
                        SincServerDAL.AtualizarVendaCaixa(venda);
                    }

                    // For a cancelled sale, ExcluirFinanceiroVenda is called with the server sale
                    // id before payments are processed. ExcluirMovimentoVenda follows after them.
                    if (!vendaEstaAtiva)
                    {
                        SincServerDAL.ExcluirFinanceiroVenda(idvenda);
                    }


                    venda.exportado = 0;
                    venda.idexportado = idvenda;
                    AtualizarExportado(venda);

                    // Items go to the server after the sale has its server id, because
                    // InserirProdutoVenda receives that id.
                    foreach (var produtoVenda in VendaProdutosCaixa(venda.id))
                    {
                        long idprod_venda = SincServerDAL.BuscarProdutoVenda(produtoVenda);
                        if (idprod_venda == 0)
                        {
                            idprod_venda = SincServerDAL.InserirProdutoVenda(produtoVenda, idvenda);
                        }
                        else
                        {
                            produtoVenda.idexportado = idprod_venda;
                            SincServerDAL.AtualizarProdutoVenda(produtoVenda);
                        }

                        produtoVenda.exportado = 1;
                        produtoVenda.idexportado = idprod_venda;
                        AtualizarExportado(produtoVenda);
                    }

                        //baixa o estoque
                    if (vendaEstaAtiva)
                    {
                        // Runs after the items are sent. BaixarEstoqueVenda repeats the
                        // cancellation and server-id checks itself.
                        BaixarEstoqueVenda(venda, idvenda);
                    }

                    foreach (var pagamentoVenda in VendaPagCaixa(venda.id))
                    {
                        long idpagVenda = SincServerDAL.BuscarPagVenda(pagamentoVenda);
                        if (idpagVenda == 0)
                        {
                            idpagVenda = SincServerDAL.CriarPagVenda(pagamentoVenda, idvenda, idCaixaServidor);
                        }

                        // As with movements, the payment is saved pending with its server id
                        // before its movements are sent, then settled below.
                        pagamentoVenda.exportado = 0;
                        pagamentoVenda.idexportado = idpagVenda;

                        AtualizarExportado(pagamentoVenda);

                        foreach (var mov in VendaMovCaixa(pagamentoVenda.id))
                        {
                            // Passes vendaEstaAtiva as sincronizarFinanceiro. For a cancelled
                            // sale, settled financial rows are neither sent nor counted as pending
                            // for the movement.
                            SincronizarMov(caixa, mov, idpagVenda, idvenda, vendaEstaAtiva);
                        }

                        // The payment reaches 1 only when every linked movement is exported.
                        // Otherwise VendaPagCaixa selects it again next cycle.
                        pagamentoVenda.exportado = !PagamentoPossuiPendencias(pagamentoVenda.id) ? 1 : 0;
                        AtualizarExportado(pagamentoVenda);



                    }

                    // Runs after the cancelled sale's payments and their movements have been sent.
                    if (!vendaEstaAtiva)
                    {
                        SincServerDAL.ExcluirMovimentoVenda(idvenda);
                    }

                    if (vendaEstaAtiva)
                    {
                        // Only sales that are not cancelled send their financial rows with no
                        // settling movement.
                        foreach (var f in VendaFinanceiroPrazoCaixa(venda.id))
                        {
                            SincronizarFinanceiroPrazo(f, idvenda);
                        }
                    }

                    // Passing vendaEstaAtiva keeps financial rows out of a cancelled sale's
                    // pending check, matching their exclusion from VendaCaixa.
                    ConcluirVenda(venda, VendaPossuiPendencias(venda.id, vendaEstaAtiva));


                }

                // A caixa is finished only when fecha is exactly "S" and nothing is pending.
                // Example: fecha "N" leaves exportado 0 even with every child exported, so the
                // caixa is read again next cycle.
                caixa.exportado = (caixa.fecha == "S" && !CaixaPossuiPendencias(caixa.id)) ? 1 : 0;
                AtualizarExportado(caixa);
            }
        }

        #endregion auxiliares

        #region gerais

        /// <summary>
        /// Public entry point for one sync cycle. Any exception stops the rest of the cycle; rows
        /// already processed keep the flags written so far, and the next call resumes from whatever
        /// is still pending. A connection error is logged only if no earlier one is still
        /// registered. Any other error is always logged and clears the flag.
        /// </summary>
        public static void SincronizarDadosServidor()
        {
            //leitura e sincronizacao no banco de dados mysql
            try
            {
                SincronizarCaixa();
                // Reached only when the whole cycle succeeded; clearing the flag makes the next
                // outage get logged again.
                offlineJaRegistrado = false;
            }
            catch (Exception ex)
            {
                if (DbUtil_Mysql.IsConnectionError(ex))
                {
                    // servidor indisponivel: registra apenas na primeira ocorrencia para evitar
                    // milhares de linhas no log enquanto a conexao estiver caida.
                    if (offlineJaRegistrado)
                    {
                        return;
                    }

                    offlineJaRegistrado = true;
                }
                else
                {
                    // A non-connection error clears the flag, so a connection error that follows
                    // it is logged again.
                    offlineJaRegistrado = false;
                }

                new Log(LogTipo.Carga)
                    .Gravar("Erro na Sincronização \n" + new string('-', 12) + "\n" + ex.Message + "\n" + new string('-', 12) + "\n\n");
            }
        }

        #endregion
    }
}
