/*
 * Handles customer data. Lookups and searches read the local SQLite copy of the customer table.
 * Open receivables and their total are read from the MySQL server. BaixarContas settles
 * receivables by writing to both databases in one pass: a payment header, updates to each bill,
 * optional carry-over bills and payment lines. Most writes go to the server, and the header and
 * payment lines are also copied locally, marked as exported and linked back to the server ids.
 */
using Dapper;
using Dapper.Contrib.Extensions;
using SylaTro.Models;
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using SylaTro.Models.Sqlite;

namespace SylaTro.DAL
{
    public static class ClienteDAL
    {
        /// <summary>
        /// Returns the till's default consumer, using the id stored in cynenia by the last load.
        /// Returns null when cynenia is empty or that customer is not in the local table.
        /// </summary>
        public static TSLC001 BuscaConsumidor()
        {
            var cynenia = DbUtil_Sqlite.FirstOrDefaultDapper<SylaTro.Models.Sqlite.CYNENIA>("SELECT * FROM cynenia");
            if (cynenia != null)
            {
                return DbUtil_Sqlite.FirstOrDefaultDapper<TSLC001>("SELECT * FROM tslc001 WHERE id = @id", new { id = cynenia.consum });
            }
            return null;
        }

        /// <summary>
        /// The value is wrapped in % on both sides for a substring match on name, CPF, CNPJ and id.
        /// "123" also matches id 51234, and an empty string becomes "%%", which matches every row
        /// whose compared column is not null.
        /// </summary>
        public static List<TSLC001> BuscarClientes(string valor)
        {
            return DbUtil_Sqlite.QueryDapper<TSLC001>("SELECT * FROM tslc001 WHERE clinom LIKE @valor OR CLICPF LIKE @valor OR CLICGC LIKE @valor OR id LIKE @valor", new { valor = $"%{valor}%" });
        }

        public static TSLC001 BuscarClienteCPF(string valor)
        {
            // This is an exact match, so the CPF must be formatted the same way it is stored in
            // the local table.
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSLC001>("SELECT * FROM tslc001 WHERE CLICPF = @valor", new { valor });
        }

        public static TSLC001 BuscarClienteCNPJ(string valor)
        {
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSLC001>("SELECT * FROM tslc001 WHERE CLICGC = @valor", new { valor });
        }

        public static TSLC001 BuscarCliente(long id)
        {
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSLC001>("SELECT * FROM tslc001 WHERE id = @id", new { id });
        }

        public static decimal BuscarContaClienteServidor(long id)
        {
            // COALESCE turns the NULL that SUM gives for no matching rows into 0. Because of the
            // <> comparisons, rows whose RECBAIXA or CARTAO is NULL are also left out, since a
            // comparison with NULL is not true.
            return DbUtil_Mysql.ExecuteScalar<decimal>(@"SELECT COALESCE(SUM(RECVALOR), 0) FROM tsm003 WHERE RECCLI = @id AND RECBAIXA <> 'S' AND RECEST = 0 AND CARTAO <> 'S'", p =>
            {
                p.Add("@id", MySqlDbType.Int32).Value = id;
            });
        }

        public static List<TSM003> BuscarContasAbertasCliente(long id)
        {
            // Uses the same filter as BuscarContaClienteServidor, so the recvalor of the returned
            // rows adds up to that balance.
            return DbUtil_Mysql.QueryAuto<TSM003>(@"SELECT recseq as id, reccod, rectitulo, reccli, recemiss, recpreve, recvenci, recvalor, rectotal, recvalpag, recjuros, recdatapag, reccusto, recbaixa, reccont, recdtipo, recempr, flag, seqcup, seqbx FROM tsm003 WHERE RECCLI = @id AND RECBAIXA <> 'S' AND RECEST = 0 AND CARTAO <> 'S'", p =>
            {
                p.Add("@id", MySqlDbType.Int32).Value = id;
            });
        }

        /// <summary>
        /// Settles the given receivables. Each conta's recvalpag, recdesc and recjuros must already
        /// hold the amounts to record, and caixa must carry both its local id and its server id
        /// (idexportado). One MySQL transaction and one SQLite transaction are opened and nested,
        /// and both are committed only after every write has run. An exception before the commits
        /// leaves both uncommitted, and disposing them rolls them back.
        /// </summary>
        public static void BaixarContas(List<TSM003> contas, List<TSLV010B> pagamentos, TSM005 caixa, TSLC001 cliente, decimal total, bool novaDuplicata)
        {
            using (var conn = MysqlConnectionFactory.Create())
            {
                conn.Open();

                using (var tr_mysql = conn.BeginTransaction())
                {
                    using (var connLite = SqliteConnectionFactory.Create())
                    {
                        connLite.Open();
                        SqliteConnectionFactory.ConfigureConnection(connLite);

                        using (var tr_sqlite = connLite.BeginTransaction())
                        {
                            // The server header is inserted first because its generated id,
                            // seq002a, is needed by every tsm002b and tsm003b row and by the local
                            // copy.
                            long seq002a = DbUtil_Mysql.ExecuteInsert(@"INSERT INTO tsm002a (cont,emissao,tipo,vlr,codmov,complement,empresa,seqcx,tplan) 
                                VALUES (@cont,@emissao,@tipo,@vlr,@codmov,@complement,@empresa,@seqcx,@tplan)", p =>
                            {
                                p.Add("@cont", MySqlDbType.VarString).Value = Program.cfg.terminal;
                                p.Add("@emissao", MySqlDbType.Date).Value = DateTime.Now;
                                p.Add("@tipo", MySqlDbType.VarString).Value = "C";
                                p.Add("@vlr", MySqlDbType.Decimal).Value = total;
                                p.Add("@codmov", MySqlDbType.Int32).Value = 1;
                                p.Add("@complement", MySqlDbType.VarString).Value = "PAGAMENTO";
                                p.Add("@empresa", MySqlDbType.Int32).Value = Program.cfg.empresa;
                                p.Add("@seqcx", MySqlDbType.Int32).Value = caixa.idexportado;
                                p.Add("@tplan", MySqlDbType.VarString).Value = "F";

                            }, conn, tr_mysql);

                            // The local copy points to the local cash register (caixa.id), while
                            // the server row uses caixa.idexportado. It is marked exported, with
                            // idexportado set to the server header id so it is not sent again.
                            long seq002a_local = DbUtil_Sqlite.InsertDapper(new TSM002A
                            {
                                codmov = 1,
                                cont = Program.cfg.terminal,
                                emissao = DateTime.Now,
                                tipo = "C",
                                vlr = total,
                                complement = "PAGAMENTO",
                                empresa = Program.cfg.empresa,
                                seqcx = caixa.id,
                                tplan = "F",
                                exportado = 1,
                                idexportado = seq002a
                            }, tr_sqlite, connLite);

                            foreach (var conta in contas)
                            {
                                // recvalpag is written to both recvalpag and rectotal, and
                                // recbaixa 'S' closes the bill, which removes it from the
                                // open-bill queries above.
                                DbUtil_Mysql.ExecuteNonQuery(@"UPDATE tsm003 SET recjuros = @juros, recvalpag = @total, 
                                rectotal = @total, recbaixa = 'S', recdesco = @desconto, recdatapag = @data, reccont = @conta WHERE recseq = @id",
            p =>
            {
                p.Add("@juros", MySqlDbType.Decimal).Value = conta.recjuros;
                p.Add("@total", MySqlDbType.Decimal).Value = conta.recvalpag;
                p.Add("@desconto", MySqlDbType.Decimal).Value = conta.recdesc;
                p.Add("@data", MySqlDbType.Date).Value = DateTime.Now;
                p.Add("@conta", MySqlDbType.VarString).Value = Program.cfg.terminal;
                p.Add("@id", MySqlDbType.Int32).Value = conta.id;

            }, conn, tr_mysql);

                                // This is what is still owed after discount and payment. Example:
                                // recvalor 100, recdesc 10, recvalpag 60 gives 30.
                                decimal restante = (conta.recvalor - conta.recdesc) - conta.recvalpag;

                                // A new bill is created only when the caller asks for it and
                                // something is still owed. A zero or negative remainder creates
                                // nothing.
                                if (novaDuplicata && restante > 0)
                                {
                                    DbUtil_Mysql.ExecuteInsert(@"INSERT INTO tsm003 (reccod,rectitulo,reccli,recemiss,recvenci,recvalor,reccusto,recdtipo,recempr,cod_rela,seqcup,flag)
                                    VALUES (@reccod,@rectitulo,@reccli,@recemiss,@recvenci,@recvalor,@reccusto,@recdtipo,@recempr,@cod_rela,@seqcup,@flag)", p =>
                                    {
                                        // The new bill reuses the original code and title with
                                        // "/1" appended, and cod_rela points back to the original
                                        // bill's id.
                                        p.Add("@reccod", MySqlDbType.VarString).Value = conta.reccod + "/1";
                                        p.Add("@rectitulo", MySqlDbType.VarString).Value = conta.rectitulo + "/1";
                                        p.Add("@reccli", MySqlDbType.Int32).Value = conta.reccli;
                                        // Null issue or due dates are replaced by the current
                                        // date.
                                        p.Add("@recemiss", MySqlDbType.Date).Value = conta.recemiss ?? DateTime.Now;
                                        p.Add("@recvenci", MySqlDbType.Date).Value = conta.recvenci ?? DateTime.Now;
                                        p.Add("@recvalor", MySqlDbType.Decimal).Value = restante;
                                        p.Add("@reccusto", MySqlDbType.Int32).Value = 1;
                                        p.Add("@recdtipo", MySqlDbType.VarString).Value = "REAL";
                                        p.Add("@recempr", MySqlDbType.Int32).Value = Program.cfg.empresa;
                                        p.Add("@cod_rela", MySqlDbType.Int32).Value = conta.id;
                                        p.Add("@seqcup", MySqlDbType.Int32).Value = conta.seqcup;
                                        p.Add("@flag", MySqlDbType.VarString).Value = "C";
                                    }, conn, tr_mysql);
                                }

                                // Links the original bill to the payment header, recording the
                                // amount paid on it and the customer's name.
                                DbUtil_Mysql.ExecuteNonQuery(@"INSERT INTO tsm002b (seqbx,nome,valor,recseq,reccod,tp) VALUES (@seqbx,@nome,@valor,@recseq,@reccod,@tp)",
                                p =>
                                {
                                    p.Add("@seqbx", MySqlDbType.Int32).Value = seq002a;
                                    p.Add("@nome", MySqlDbType.VarString).Value = cliente.clinom;
                                    p.Add("@valor", MySqlDbType.Decimal).Value = conta.recvalpag;
                                    p.Add("@recseq", MySqlDbType.Int32).Value = conta.id;
                                    p.Add("@reccod", MySqlDbType.VarString).Value = conta.reccod;
                                    p.Add("@tp", MySqlDbType.VarString).Value = "R";

                                }, conn, tr_mysql);
                            }

                            // Each payment method is recorded under the same header, once on the
                            // server and once locally.
                            foreach (var item in pagamentos)
                            {
                                long seq003b = DbUtil_Mysql.ExecuteInsert(@"INSERT INTO tsm003b (seq002a, codigo, valor, descricao) VALUES (@seq002a,@codigo,@valor,@descricao)", p =>
                                {
                                    p.Add("@seq002a", MySqlDbType.Int32).Value = seq002a;
                                    p.Add("@codigo", MySqlDbType.Int32).Value = item.codigo;
                                    p.Add("@valor", MySqlDbType.Decimal).Value = item.valor;
                                    p.Add("@descricao", MySqlDbType.VarString).Value = item.descricao;

                                }, conn, tr_mysql);

                                // The local row refers to the local header id (seq002a_local), not
                                // the server's, and it stores the server row id in idexportado.
                                DbUtil_Sqlite.InsertDapper(new TSM003B
                                {
                                    seq002a = seq002a_local,
                                    codigo = item.codigo,
                                    valor = item.valor,
                                    descricao = item.descricao,
                                    exportado = 1,
                                    idexportado = seq003b
                                }, tr_sqlite, connLite);
                            }

                            // The MySQL transaction is committed before the SQLite one.
                            tr_mysql.Commit();
                            tr_sqlite.Commit();
                        }
                    }
                }
            }
        }
    }


}
