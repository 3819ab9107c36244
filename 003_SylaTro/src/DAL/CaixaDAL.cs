/*
 * Tracks a cash register session in SQLite from opening to closing and rebuilds its totals. A
 * session row in tsm005 counts as open while its fecha column is not 'S'. Each money movement is a
 * tsm002a header linked to the session id through seqcx and tagged by codmov: 2 opening, 3
 * supplement, 4 withdrawal, 5 closing, 7 transfer, and 1 for the rows read back with tplan 'C' or
 * 'F'. Per-form detail lines go to tsm002d for supplements and withdrawals, and to tsm002e for
 * closing counts; each is keyed by the header id that the insert returns. TotaisCaixa,
 * MovimentacoesCaixa and the lookup methods only read those rows back. Terminal, company and
 * default account come from Program.cfg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SylaTro.Models.Sqlite;
using Microsoft.Data.Sqlite;

namespace SylaTro.DAL
{
    public static class CaixaDAL
    {
        /// <summary>
        /// Finds the open session by selecting tsm005 rows whose fecha differs from 'S' and returns
        /// the first one, or null when none match. There is no ORDER BY, so if several rows
        /// qualify, SQLite's scan order decides which one is returned.
        /// </summary>
        public static TSM005 BuscarAberturaCaixa()
        {
            var list = DbUtil_Sqlite.QueryAuto<TSM005>("SELECT * FROM tsm005 WHERE fecha <> 'S'");
            if (list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Creates the session row first, because the opening movement needs its generated id.
        /// RETURNING * hands back the inserted row, including defaults set by the database. The two
        /// inserts share no transaction: if the movement insert fails, the session row stays
        /// without an opening amount.
        /// </summary>
        public static TSM005 AberturaCaixa(TSLC004 usuario, decimal valor)
        {
            var list = DbUtil_Sqlite.QueryAuto<TSM005>(
                            "INSERT INTO tsm005 (data,usu,conta,emp,hash) VALUES (@data,@usu,@conta,@emp,@hash) RETURNING *",
                            p =>
                            {
                                p.Parameters.Add("@data", SqliteType.Text).Value = DbUtil_Sqlite.GetDateTime(null);
                                p.Parameters.Add("@usu", SqliteType.Integer).Value = usuario.id;
                                p.Parameters.Add("@conta", SqliteType.Integer).Value = 1;
                                p.Parameters.Add("@emp", SqliteType.Integer).Value = Program.cfg.empresa;
                                // The hash is a random 16-character string made per session.
                                // Nothing in this class reads it back.
                                p.Parameters.Add("@hash", SqliteType.Text).Value = RandomString.GerarStringAleatoria(16);
                            });


            // The opening amount becomes a codmov 2 credit tied to the new session id. TotaisCaixa
            // and MovimentacoesCaixa read codmov 2 by seqcx alone, so openings count regardless of
            // terminal.
            InserirTsm002a(new TSM002A
            {
                cont = Program.cfg.terminal,
                tipo = "C",
                vlr = valor,
                codmov = 2,
                empresa = Program.cfg.empresa,
                seqcx = list[0].id,
                complement = "ABERTURA",
                tplan = "",
                emissao = DateTime.Now,
            });

            // The caller gets the row exactly as SQLite returned it from the INSERT, not a
            // re-query.
            return list[0];

        }


        /// <summary>
        /// Records a supplement as a codmov 3 credit with tplan 'S' on this terminal. It then adds
        /// one tsm002d line linked through seqlanc to the new header. The detail line always uses
        /// payment code 1 and the description DINHEIRO, whatever the money actually was. The two
        /// inserts are not wrapped in a transaction.
        /// </summary>
        public static void SuplementoCaixa(TSM005 caixa, TSLC004 usuario, decimal valor, string obs = "")
        {
            // This id is the tsm002a primary key returned by InsertDapper, and the detail line
            // below needs it as seqlanc.
            var id = InserirTsm002a(new TSM002A
            {
                cont = Program.cfg.terminal,
                tipo = "C",
                vlr = valor,
                codmov = 3,
                empresa = Program.cfg.empresa,
                seqcx = caixa.id,
                tplan = "S",
                complement = obs,
                obs = obs,
                emissao = DateTime.Now,
            });

            InserirTsm002d(new TSM002D
            {
                tipo = 1,
                codigo = 1,
                valor = valor,
                prazo = 0,
                descricao = "DINHEIRO",
                obs = obs,
                codusu = usuario.id,
                seqlanc = id
            });
        }



        /// <summary>
        /// Takes money out of the drawer and moves it to an account in four steps: a codmov 4 debit
        /// on the terminal for the summed amount, one tsm002d line per entry, a codmov 7 credit on
        /// the destination account, and the same lines again under that credit. Example: entries of
        /// 100 (code 1) and 50 (code 3) give a 150 debit, two lines, a 150 credit and two more
        /// lines. Unlike FechamentoCaixa, totais is not validated here, and nothing runs in a
        /// transaction.
        /// </summary>
        public static void SangriaCaixa(TSM005 caixa, TSLC004 usuario, List<TotCaixa> totais, string obs = "", TSCI031 conta = null)
        {
            // An empty list sums to 0, so both headers are still written, each with vlr 0.
            var vlr = totais.Sum(t => t.valor);
            var id = InserirTsm002a(new TSM002A
            {
                cont = Program.cfg.terminal,
                tipo = "D",
                vlr = vlr,
                codmov = 4,
                empresa = Program.cfg.empresa,
                seqcx = caixa.id,
                tplan = "S",
                complement = obs,
                obs = obs,
                emissao = DateTime.Now,
            });

            foreach (var mov in totais)
            {
                InserirTsm002d(new TSM002D
                {
                    tipo = 2,
                    codigo = mov.codigo,
                    valor = mov.valor,
                    prazo = 0,
                    descricao = mov.descricao,
                    codusu = usuario.id,
                    seqlanc = id,
                    obs = obs
                });
            }

            // The cont column holds the account code here, not the terminal. Because of this,
            // TotaisCaixa's terminal filter leaves transfer rows out of the drawer totals. When
            // conta is null, Program.cfg.conta is the destination.
            var idTransferencia = InserirTsm002a(new TSM002A
            {
                cont = conta == null ? Program.cfg.conta : conta.codcc,
                tipo = "C",
                vlr = vlr,
                codmov = 7,
                empresa = Program.cfg.empresa,
                seqcx = caixa.id,
                tplan = "",
                complement = "TRANSFERENCIA CONTA " + Program.cfg.terminal,
                emissao = DateTime.Now,
            });

            foreach (var mov in totais)
            {
                InserirTsm002d(new TSM002D
                {
                    tipo = 2,
                    codigo = mov.codigo,
                    valor = mov.valor,
                    prazo = 0,
                    descricao = mov.descricao,
                    codusu = usuario.id,
                    seqlanc = idTransferencia,
                    obs = "TRANSFERENCIA CONTA " + Program.cfg.terminal
                });
            }

        }


        /// <summary>
        /// Closes a session atomically and returns the id of the closing header. Inside one
        /// transaction it does five things in order: re-checks the status, writes the codmov 5
        /// header, writes the counted values into tsm002e, writes the codmov 7 transfer with its
        /// own tsm002e lines, and flags tsm005 as closed. Any exception before Commit leaves the
        /// using block uncommitted. Disposing an uncommitted SqliteTransaction rolls back every
        /// insert made in it.
        /// </summary>
        public static long FechamentoCaixa( 
            TSM005 caixa, 
            TSLC004 usuario, 
            List<TotCaixa> totais,                       
            TSCI031 conta = null)
        {
            if (caixa == null)
                throw new ArgumentNullException(nameof(caixa));

            if (usuario == null)
                throw new ArgumentNullException(nameof(usuario));

            // At least one counted value is required. Zero values are accepted; only negative
            // values are rejected below.
            if (totais == null || totais.Count == 0)
                throw new InvalidOperationException("Não há valores para realizar o fechamento.");

            // A null entry is rejected here as well, before t.valor is read anywhere else.
            if (totais.Any(t => t == null || t.valor < 0))
                throw new InvalidOperationException("Os valores conferidos não podem ser negativos.");

            // Payment codes must be unique. Example: two entries with codigo 1 throw, even if
            // their values differ.
            if (totais.GroupBy(t => t.codigo).Any(g => g.Count() > 1))
                throw new InvalidOperationException("Existem formas de pagamento duplicadas no fechamento.");

            decimal vlr = totais.Sum(t => t.valor);

            // One timestamp is reused for both headers, for dataf and for the in-memory caixa, so
            // all of them agree exactly.
            DateTime dataFechamento = DateTime.Now;

            using (var conn = SqliteConnectionFactory.Create())
            {
                conn.Open();
                SqliteConnectionFactory.ConfigureConnection(conn);

                using (var tr = conn.BeginTransaction())
                {
                    // Reads the status inside the transaction, so a session closed after caixa was
                    // loaded is still caught. IFNULL turns a NULL fecha into '', which counts as
                    // open.
                    var fecha = DbUtil_Sqlite.ExecuteScalar<string>(
                        "SELECT IFNULL(fecha, '') FROM tsm005 WHERE id = @id",
                        p => p.Parameters.Add("@id", SqliteType.Integer).Value = caixa.id,
                        tr,
                        conn);

                    // The comparison ignores case, matching the UPPER in the guarded UPDATE below.
                    if (string.Equals(fecha, "S", StringComparison.OrdinalIgnoreCase))
                        throw new InvalidOperationException("Este caixa já foi fechado.");

                    // The company comes from caixa.emp rather than Program.cfg. The obs field
                    // stores the closer as "USUARIO=<id>|<name>", with any '|' in the name
                    // replaced by a space. That way BuscarUsuarioFechamento, which splits at the
                    // first '|', gets the whole name back. Example: id 12 and name "X|Y" give
                    // "USUARIO=12|X Y".
                    var movimentoFechamento = new TSM002A
                    {
                        cont = Program.cfg.terminal,
                        tipo = "D",
                        vlr = vlr,
                        codmov = 5, // fechamento
                        empresa = caixa.emp,
                        seqcx = caixa.id,
                        tplan = "",
                        complement = "FECHAMENTO",
                        obs = "USUARIO=" + usuario.id + "|" + (usuario.nome ?? "").Replace("|", " "),
                        emissao = dataFechamento
                    };

                    // Passing tr and conn makes the insert part of this transaction, so a later
                    // failure rolls it back.
                    var id = InserirTsm002a(movimentoFechamento, tr, conn);

                    foreach (var mov in totais)
                    {
                        // In tsm002e, seqcx holds the closing header id, not the session id.
                        // BuscarValoresConferidos relies on this when it queries by the closing
                        // header.
                        var movimentoValorConferido = new TSM002E
                        {
                            codigo = mov.codigo,
                            valor = mov.valor,
                            prazo = 0,
                            descricao = mov.descricao ?? "",
                            seqcx = id
                        };

                        InserirTsm002e(movimentoValorConferido, tr, conn);
                    }

                    // Transfers the counted total to the chosen account, or to Program.cfg.conta
                    // when none is given, under the same transaction.
                    var idTransferencia = InserirTsm002a(new TSM002A
                    {
                        cont = conta == null ? Program.cfg.conta : conta.codcc,
                        tipo = "C",
                        vlr = vlr,
                        codmov = 7,
                        empresa = caixa.emp,
                        seqcx = caixa.id,
                        tplan = "",
                        complement = "TRANSFERENCIA CONTA " + Program.cfg.terminal,
                        emissao = dataFechamento
                    }, tr, conn);

                    // The second set of lines hangs off the transfer header, so reading by the
                    // closing id returns only the first set.
                    foreach (var mov in totais)
                    {
                        InserirTsm002e(new TSM002E
                        {
                            codigo = mov.codigo,
                            valor = mov.valor,
                            prazo = 0,
                            descricao = mov.descricao ?? "",
                            seqcx = idTransferencia
                        }, tr, conn);
                    }

                    // The WHERE clause repeats the open-status check, so the row is updated only
                    // if it is still open. exportado is reset to 0 so the closed session shows up
                    // as not yet exported.
                    int updated = DbUtil_Sqlite.ExecuteNonQuery(
                        @"UPDATE tsm005 SET dataf = @dataf, fecha = 'S', exportado = 0 WHERE id = @id AND UPPER(IFNULL(fecha, '')) <> 'S'",
                        p =>
                        {
                            p.Parameters.Add("@dataf", SqliteType.Text).Value = DbUtil_Sqlite.GetDateTime(dataFechamento);
                            p.Parameters.Add("@id", SqliteType.Integer).Value = caixa.id;
                        },
                        tr,
                        conn);

                    // Zero updated rows means the id is gone or the session closed in between.
                    // Throwing here skips Commit, so all inserts above are discarded.
                    if (updated != 1)
                        throw new InvalidOperationException("Não foi possível encerrar o caixa.");

                    // Commit happens before the in-memory object is changed, so caixa only shows
                    // closed once the database agrees.
                    tr.Commit();

                    caixa.dataf = dataFechamento;
                    caixa.fecha = "S";

                    // Callers receive the closing header id, not the transfer id. That is the key
                    // BuscarValoresConferidos expects.
                    return id;
                }
            }
        }


        /// <summary>
        /// Forwards the optional transaction and connection. FechamentoCaixa passes them; the
        /// opening, supplement and withdrawal paths call this without them.
        /// </summary>
        private static long InserirTsm002a(TSM002A item, SqliteTransaction tr = null, SqliteConnection conn = null)
        {
            return DbUtil_Sqlite.InsertDapper(item, tr, conn);
        }

        /// <summary>
        /// This method takes no transaction parameters, so tsm002d inserts never join a
        /// transaction.
        /// </summary>
        private static long InserirTsm002d(TSM002D item)
        {
            return DbUtil_Sqlite.InsertDapper(item);
        }

        /// <summary>
        /// Used only by FechamentoCaixa, and always with its transaction and connection.
        /// </summary>
        private static long InserirTsm002e(TSM002E item, SqliteTransaction tr = null, SqliteConnection conn = null)
        {
            return DbUtil_Sqlite.InsertDapper(item, tr, conn);
        }

        /// <summary>
        /// Returns the newest closing header for the session, chosen by highest id, or null when
        /// the session has none.
        /// </summary>
        public static TSM002A BuscarMovimentoFechamento(long idCaixa)
        {
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSM002A>(@"SELECT * FROM tsm002a
                  WHERE seqcx = @seqcx AND codmov = 5
                  ORDER BY id DESC LIMIT 1", new { seqcx = idCaixa });
        }

        /// <summary>
        /// Expects the closing header id, as returned by FechamentoCaixa. The value is selected
        /// twice so that both valor and total are filled, and ORDER BY id keeps the insertion
        /// order. Passing a transfer id instead would return the transfer's lines.
        /// </summary>
        public static List<TotCaixa> BuscarValoresConferidos(long idMovimentoFechamento)
        {
            return DbUtil_Sqlite.QueryAuto<TotCaixa>(@"SELECT codigo, descricao, valor, valor AS total
                  FROM tsm002e WHERE seqcx = @seqcx ORDER BY id",
                p => p.Parameters.Add("@seqcx", SqliteType.Integer).Value = idMovimentoFechamento);
        }

        /// <summary>
        /// Works out who closed the session by parsing the closing header's obs. It falls back to
        /// the opener's id, caixa.usu, when there is no header, no tag, or the id text does not
        /// parse. Example: "USUARIO=12|X" gives id 12 and name "X". The result is then built in
        /// memory, with no user lookup.
        /// </summary>
        public static TSLC004 BuscarUsuarioFechamento(TSM005 caixa)
        {
            var mov = BuscarMovimentoFechamento(caixa.id);

            long idUsuario = caixa.usu;
            string nomeUsuario = null;

            if (mov != null && !string.IsNullOrWhiteSpace(mov.obs) &&
                mov.obs.StartsWith("USUARIO=", StringComparison.OrdinalIgnoreCase))
            {
                // Substring(8) skips the 8-character "USUARIO=" prefix. A split limit of 2 keeps
                // everything after the first '|' as the name.
                var payload = mov.obs.Substring(8).Split(new[] { '|' }, 2);

                if (long.TryParse(payload[0], out var id))
                    idUsuario = id;

                if (payload.Length == 2 && !string.IsNullOrWhiteSpace(payload[1]))
                    nomeUsuario = payload[1];
            }

            // The database is queried only when no name was found. An object built from obs
            // carries only id and nome.
            return string.IsNullOrWhiteSpace(nomeUsuario)
                ? UsuarioDAL.BuscarUsuario((int)idUsuario)
                : new TSLC004 { id = idUsuario, nome = nomeUsuario };
        }




        /// <summary>
        /// Rebuilds the expected per-form balance of a session. It seeds one zero entry per payment
        /// form, then adds openings and supplements to cash (code 1), adds sale payments and
        /// receipts per code, and subtracts withdrawals per code. Example with somado: opening 100,
        /// supplement 50, cash sales 200 and a cash withdrawal of 80 give a cash total of 270. With
        /// somado false, only the movements are summed.
        /// </summary>
        public static List<TotCaixa> TotaisCaixa(TSM005 caixa, bool isSangria = true, bool somado = true, string terminal = null)
        {
            List<TotCaixa> list = new List<TotCaixa>();
            terminal = string.IsNullOrWhiteSpace(terminal) ? Program.cfg.terminal : terminal;
            var formas = PagamentosDAL.BuscarPagamentos();

            if (isSangria)
            {
                // For a withdrawal, only forms with prazo 0 are listed as starting entries.
                formas = formas.Where(f => f.prazo == 0).ToList();
            }

            foreach (var f in formas)
            {
                // Seeding every form with zero means forms with no movement still appear in the
                // result.
                list.Add(new TotCaixa { codigo = f.id, descricao = f.descricao, total = 0, valor = 0 });
            }
            // The opening sum is filtered by session only, not by terminal.
            var sqlAbertura = @"SELECT COALESCE(SUM(vlr),0) FROM tsm002a WHERE codmov = 2 AND seqcx = @seqcx";

            var vlrAbertura = DbUtil_Sqlite.ExecuteScalar<decimal>(
                   sqlAbertura,
                   p =>
                   {
                       p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                   });

            // Sums codmov 1 headers with tplan 'C' that join through seqlanc to tslv010b and on to
            // tslv010. It keeps only prazo 0 payment lines and skips tslv010 rows marked exclui
            // 'S'. Results are grouped per payment code, with troco summed next to vlr.
            string str_sql = @"
            SELECT
                tsm002a.tipo,
                SUM(tsm002a.vlr) AS vlr,
                tsm002a.codmov,
                tslv010b.codigo,
                MAX(tslv010b.descricao) AS descricao,
                SUM(tsm002a.troco) AS troco,
                COUNT(*) AS count
            FROM tsm002a
            INNER JOIN tslv010b
                ON tsm002a.seqlanc = tslv010b.id
            INNER JOIN tslv010
                ON tslv010b.seq010 = tslv010.id
            WHERE tsm002a.seqcx = @seqcx
              AND tsm002a.cont = @cont
              AND tsm002a.codmov = @codmov
              AND TRIM(IFNULL(tsm002a.tplan, '')) = @tplan
              AND tslv010b.prazo = 0
              AND TRIM(IFNULL(tslv010.exclui, '')) <> 'S'
            GROUP BY
                tsm002a.tipo,
                tsm002a.codmov,
                tslv010b.codigo";

            var movs = DbUtil_Sqlite.QueryAuto<MovCaixa>(
                str_sql,
                p =>
                {
                    p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                    p.Parameters.Add("@cont", SqliteType.Text).Value = terminal;
                    p.Parameters.Add("@codmov", SqliteType.Integer).Value = 1;
                    p.Parameters.Add("@tplan", SqliteType.Text).Value = "C";
                });

            // Receipts are codmov 1 headers with tplan 'F' whose values come from the linked
            // tsm003b lines, grouped by code. Their troco is fixed at 0.
            string sqlRecebimentos = @"
            SELECT
                tsm002a.tipo,
                SUM(tsm003b.valor) AS vlr,
                tsm002a.codmov,
                tsm003b.codigo,
                MAX(tsm003b.descricao) AS descricao,
                0 AS troco,
                COUNT(*) AS count
            FROM tsm002a
            INNER JOIN tsm003b
                ON tsm003b.seq002a = tsm002a.id
            WHERE tsm002a.seqcx = @seqcx
              AND tsm002a.cont = @cont
              AND tsm002a.codmov = @codmov
              AND TRIM(IFNULL(tsm002a.tplan, '')) = @tplan
            GROUP BY
                tsm002a.tipo,
                tsm002a.codmov,
                tsm003b.codigo";

            var recebimentos = DbUtil_Sqlite.QueryAuto<MovCaixa>(
                sqlRecebimentos,
                p =>
                {
                    p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                    p.Parameters.Add("@cont", SqliteType.Text).Value = terminal;
                    p.Parameters.Add("@codmov", SqliteType.Integer).Value = 1;
                    p.Parameters.Add("@tplan", SqliteType.Text).Value = "F";
                });

            // Merging the two lists lets the loop below treat sale payments and receipts alike.
            movs.AddRange(recebimentos);  /// soma arecebimento de prazo recebidos no caixa
            
            // Supplements are summed by terminal, unlike openings.
            var sqlSuplementos = @"SELECT COALESCE(SUM(vlr),0) AS vlr FROM tsm002a WHERE seqcx = @seqcx AND tsm002a.cont = @cont 
            AND codmov = @codmov";

            var vlrSuplementos = DbUtil_Sqlite.ExecuteScalar<decimal>(
            sqlSuplementos,
            p =>
            {
                p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                p.Parameters.Add("@cont", SqliteType.Text).Value = terminal;
                p.Parameters.Add("@codmov", SqliteType.Integer).Value = 3;
            });

            // The LEFT JOIN keeps a withdrawal header even when it has no tsm002d lines. Grouping
            // by detail code alone sums each code across all withdrawals.
            var sqlSangrias = @"SELECT SUM(tsm002d.valor) AS vlr, tsm002a.codmov,
            tsm002d.codigo, MAX(tsm002d.descricao) AS descricao FROM tsm002a LEFT JOIN
            tsm002d ON tsm002a.id = tsm002d.seqlanc WHERE tsm002a.seqcx = @seqcx AND tsm002a.codmov = @codmov AND tsm002a.cont = @cont GROUP BY tsm002d.codigo";

            var sangrias = DbUtil_Sqlite.QueryAuto<MovCaixa>(
                sqlSangrias,
                p =>
                {
                    p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                    p.Parameters.Add("@cont", SqliteType.Text).Value = terminal;
                    p.Parameters.Add("@codmov", SqliteType.Integer).Value = 4;
                });


            // Cash is the entry with code 1. It can be missing when the payment form list has no
            // code 1.
            var dinheiro = list.FindIndex(t => t.codigo == 1);

            if (somado && dinheiro == -1)
            {
                list.Add(new TotCaixa { codigo = 1, descricao = "DINHEIRO" });
                dinheiro = list.Count - 1;
            }

            // Openings and supplements are credited only to cash, and only when somado is set.
            if (somado)
            {
                list[dinheiro].total += vlrAbertura;
                list[dinheiro].total += vlrSuplementos;
            }

            // An unknown code gets a new entry, labelled "FORMA <code>" when the query gave no
            // description. A non-blank description from the query replaces the seeded one.
            foreach (MovCaixa item in movs)
            {
                var index = list.FindIndex(t => t.codigo == item.codigo);
                if (index == -1)
                {
                    list.Add(new TotCaixa { codigo = item.codigo, descricao = string.IsNullOrWhiteSpace(item.descricao) ? "FORMA " + item.codigo : item.descricao });
                    index = list.Count - 1;
                }
                if (index != -1)
                {
                    if (!string.IsNullOrWhiteSpace(item.descricao))
                    {
                        list[index].descricao = item.descricao;
                    }

                    // Adds the summed troco on top of vlr. Example: vlr 50 with troco 10 adds 60
                    // to total.
                    list[index].total += item.vlr + item.troco;
                    list[index].count += item.count;
                }
            }



            // Withdrawals lower the totals only when somado is set, using the tsm002d line values
            // per code.
            if (somado)
            {
                foreach (MovCaixa item in sangrias)
                {
                    var index = list.FindIndex(t => t.codigo == item.codigo);
                    if (index == -1)
                    {
                        list.Add(new TotCaixa { codigo = item.codigo, descricao = string.IsNullOrWhiteSpace(item.descricao) ? "FORMA " + item.codigo : item.descricao });
                        index = list.Count - 1;
                    }

                    if (index != -1)
                    {
                        if (!string.IsNullOrWhiteSpace(item.descricao))
                        {
                            list[index].descricao = item.descricao;
                        }
                        list[index].total -= item.vlr;
                    }
                }
            }


            // Only total and count are computed. valor keeps its initial value for every entry.
            return list;
        }


        /// <summary>
        /// Returns raw tsm002a rows in a fixed order, without sorting: openings for the session on
        /// any terminal, then supplements and then withdrawals for this terminal. Closing, transfer
        /// and codmov 1 rows are not included.
        /// </summary>
        public static List<MovCaixa> MovimentacoesCaixa(TSM005 caixa, string terminal = null)
        {
            List<MovCaixa> list = new List<MovCaixa>();
            terminal = string.IsNullOrWhiteSpace(terminal) ? Program.cfg.terminal : terminal;

            var aberturas = DbUtil_Sqlite.QueryAuto<MovCaixa>(
                    "SELECT * FROM tsm002a WHERE codmov = 2 AND seqcx = @seqcx",
                    p =>
                    {
                        p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                    });


            list.AddRange(aberturas);



            var suplementos = DbUtil_Sqlite.QueryAuto<MovCaixa>(
                "SELECT * FROM tsm002a WHERE seqcx = @seqcx AND tsm002a.cont = @cont \n" +
                "AND codmov = @codmov",
                p =>
                {
                    p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                    p.Parameters.Add("@cont", SqliteType.Text).Value = terminal;
                    p.Parameters.Add("@codmov", SqliteType.Integer).Value = 3;
                });

            list.AddRange(suplementos);


            var sangrias = DbUtil_Sqlite.QueryAuto<MovCaixa>(
            "SELECT * FROM tsm002a \n" +
            "WHERE tsm002a.seqcx = @seqcx AND tsm002a.codmov = @codmov AND tsm002a.cont = @cont",
            p =>
            {
                p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                p.Parameters.Add("@cont", SqliteType.Text).Value = terminal;
                p.Parameters.Add("@codmov", SqliteType.Integer).Value = 4;
            });

            list.AddRange(sangrias);


            return list;
        }

        /// <summary>
        /// Counts and sums the tsm003b lines behind this terminal's codmov 1 tplan 'F' headers. An
        /// aggregate without GROUP BY normally returns one row even with no matches, and COALESCE
        /// makes its total 0 in that case. Only the empty-list fallback sets descricao.
        /// </summary>
        public static TotCaixa RecebimentosCaixa(TSM005 caixa, string terminal = null)
        {
            if (caixa == null)
                throw new ArgumentNullException(nameof(caixa));

            terminal = string.IsNullOrWhiteSpace(terminal) ? Program.cfg.terminal : terminal;

            var lista = DbUtil_Sqlite.QueryAuto<TotCaixa>(@"
            SELECT
                COUNT(*)                          AS count,
                COALESCE(SUM(tsm003b.valor), 0)   AS total
            FROM tsm002a
            INNER JOIN tsm003b
                ON tsm003b.seq002a = tsm002a.id
            WHERE tsm002a.seqcx = @seqcx
              AND tsm002a.cont = @cont
              AND tsm002a.codmov = @codmov
              AND TRIM(IFNULL(tsm002a.tplan, '')) = @tplan",
                p =>
                {
                    p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                    p.Parameters.Add("@cont", SqliteType.Text).Value = terminal;
                    p.Parameters.Add("@codmov", SqliteType.Integer).Value = 1;
                    p.Parameters.Add("@tplan", SqliteType.Text).Value = "F";
                });

            if (lista.Count <= 0)
                return new TotCaixa
                {
                    descricao = "recebimentos",
                    total = 0,
                    count = 0
                };

            return lista[0];
        }

        /// <summary>
        /// Summarizes the sessions's tslv010 rows for the session's company on any terminal.
        /// Cancelled rows add their liquido to cancelamentos and are skipped. Other rows add their
        /// prazo 0 payments (valor plus troco) to both bruto and liquido, and any discount to bruto
        /// and descontos. Example: a 90 cash payment with a 10 discount gives bruto 100 and liquido
        /// 90. Payment lines are fetched with one query per row. The result always holds four
        /// entries with codigo 0, in the order bruto, liquido, cancelamentos, descontos.
        /// </summary>
        public static List<TotCaixa> TotalVendaCaixa(TSM005 caixa)
        {
            List<TotCaixa> list = new List<TotCaixa>();
            var vendas = DbUtil_Sqlite.QueryAuto<TSLV010>("SELECT * FROM tslv010 WHERE seqcx = @seqcx AND empresa = @empresa", p =>
            {
                p.Parameters.Add("@seqcx", SqliteType.Integer).Value = caixa.id;
                p.Parameters.Add("@empresa", SqliteType.Integer).Value = caixa.emp;
            });
            decimal totalBruto = 0;
            decimal totalLiquido = 0;

            var tcan = new TotCaixa { codigo = 0, descricao = "cancelamentos", count = 0, total = 0 };
            var tdes = new TotCaixa { codigo = 0, descricao = "descontos", total = 0, count = 0 };

            // procura as formas de pagamento dentro dos lancamentos das vendas
            foreach (var v in vendas)
            {
                // exclui is trimmed and compared ignoring case, so " s " also counts as cancelled.
                if (string.Equals((v.exclui ?? "").Trim(), "S", StringComparison.OrdinalIgnoreCase))
                {
                    tcan.total += v.liquido;
                    tcan.count += 1;
                    continue;
                }

                var pagamentos = DbUtil_Sqlite.QueryAuto<TSLV010B>("SELECT * FROM tslv010b WHERE seq010 = @seq010",
                     p => p.Parameters.Add("@seq010", SqliteType.Integer).Value = v.id);

                foreach (var pagamento in pagamentos)
                {
                    // Payment lines with prazo other than 0 add nothing to either total.
                    if (pagamento.prazo == 0)
                    {
                        totalBruto += pagamento.valor + pagamento.troco;
                        totalLiquido += pagamento.valor + pagamento.troco;
                    }
                }
                
                // A discount is counted once per row, and only when it is positive.
                if (v.desconto > 0)
                {
                    totalBruto += v.desconto;
                    tdes.total += v.desconto;
                    tdes.count += 1;
                }
            }
            list.Add(new TotCaixa { codigo = 0, descricao = "bruto", total = totalBruto });
            list.Add(new TotCaixa { codigo = 0, descricao = "liquido", total = totalLiquido });
            list.Add(tcan);
            list.Add(tdes);

            return list;
        }


    }
}
