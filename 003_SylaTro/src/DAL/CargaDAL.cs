/*
 * Pulls reference data from the MySQL server into the till's local SQLite copy and records which
 * load number the till now holds. GetCargaServer and GetCargaLocal read the server's load number
 * for this terminal and the local one, so a caller can compare them. PuxarCarga then runs
 * ImportarTabela once per table in a fixed order. Each table is queried on the server, turned into
 * insert commands and rewritten in its own SQLite transaction. The local load number is written
 * only after every table has been imported.
 */
using Dapper;
using Dapper.Contrib.Extensions;
using System.Collections.Generic;
using System.Linq;
using SylaTro.Models.Sqlite;
using MySql.Data.MySqlClient;
using System.Windows.Forms;

namespace SylaTro.DAL
{
    public static class CargaDAL
    {
        /// <summary>
        /// Number of insert commands requested per SplitList group; each group is joined into one
        /// command text and run in a single ExecuteNonQuery call.
        /// </summary>
        private const int TamanhoLote = 500;

        /// <summary>
        /// The aliases rename server columns to the local model's property names, such as empcod to
        /// id and empcidad to empcidade, so QueryAuto can map rows by name.
        /// </summary>
        private const string SqlEmpresas = @"
            SELECT empcod as id,empnom,empcnpj,empie,empcidad as empcidade,empest,razao,empend,
                   empbai,empnum,empcep,codmun,coduf,crt
            FROM tsc008a";

        private const string SqlClientes = @"
            SELECT clicod as id,clinom,cliend,clibai,clicid,cliest,clicep,pessoa,clicgc,clicpf,
                   numero,seqmun,limite,bloqueio
            FROM tslc001";

        private const string SqlFuncionarios = @"
            SELECT codigo as id,nome,senha2 as senha,gerente
            FROM tslc004";

        private const string SqlAcUsuarios = @"
            SELECT seqacu as id,cod_usu as codusu,cod_menu as codmenu,acesso,empresa
            FROM acusuarios";

        private const string SqlFormasPagamento = @"
            SELECT codigo as id,descricao,parcelas,rapida,ndias,ndia1,tef,cheque,prazo,
                   credito,debito,voucher,fsat,inativo,emsat
            FROM tslc005";

        /// <summary>
        /// Every join is a LEFT JOIN, so a product with no fiscal group, CST, CFOP or product group
        /// still loads, with those columns left null.
        /// </summary>
        private const string SqlProdutos = @"
            SELECT tslc003.codigo as id, tslc003.codbar, tslc003.descpro, tslc003.descpdv, tslc003.preco1,
            tslc003.preco2, tslc003.frete, tslc003.desconto, tslc003.codst, tslc003.cfnc, tslc003.kit, tslc003.preco3, tslc003.custo, tslc003.ncm, tslc003.inativo,
            tslc003.uni, tslc003.tppis, tslc003.tpcofinss, tslc003.promocao, tslc003.precopromo, tslc003.promocaoi, tslc003.alipis, tslc003.alicofins, tslc036.codigo as cst,
            tslc006.cfop, tslc003.aliicms, tslc003.cest, tslc003.reducao, gpfiscal.cclasstrib, gpfiscal.ali_cbs as alicbs, gpfiscal.ali_is as aliis,
            gpfiscal.ibs_uf as ibsuf, gpfiscal.ibs_mun as ibsmun, gpfiscal.cst_cbs as cstcbs, gpfiscal.redali_cbs as redalicbs, gpfiscal.redbc_cbs as redbccbs,
            gpfiscal.redali_ibs as redaliibs, gpfiscal.redbc_ibs as redbcibs, tslc003.codanp, tslc003.descanp, tslc003.codif, tslc003.pglp, tslc003.vpart,
            tslc003.pgni, tslc003.pgnn, tslc003.alicide, tslc003.bccide, tslc033.descricao as grupo, tslc003.pesado, tslc003.pbruto, tslc003.cbenef FROM tslc003
            LEFT JOIN gpfiscal ON tslc003.idfiscal = gpfiscal.idfiscal LEFT JOIN tslc036 ON tslc003.cst = tslc036.seq LEFT JOIN tslc006 ON tslc003.cfop = tslc006.seq
            LEFT JOIN tslc033 ON tslc033.codigo = tslc003.grupo";

        private const string SqlIbpt = @"
            SELECT seqibpt as id,ncm,aliqnac,aliqimp,aliqest
            FROM tsibpt";

        private const string SqlPromo01 = @"
            SELECT seqpromo01 as id,descpromo as descricao,dtinipromo,dtfimpromo,tppromo,levaqtd,
                   pagaqtd,perdesc,valorfixo,seq003p,descfixo,scanid,limite,dtalt,usualt
            FROM tspromo01";

        private const string SqlPromo02 = @"
            SELECT seqpromo02 as id,seqpromo01,seq003,codbar,pordes,dtalt,usualt
            FROM tspromo02";

        private const string SqlContas = @"
            SELECT seq as id, codcc, tipo, titular
            FROM tsci031";

        public static long GetCargaServer()
        {
            var sql = "SELECT CARGA FROM tslc053 WHERE TERMINAL = @terminal";
            return DbUtil_Mysql.ExecuteScalar<long>(sql, p =>
            {
                // The terminal column is matched as text padded with zeros to 10 characters, so
                // terminal number 7 is sent as "0000000007".
                p.Add("@terminal", MySqlDbType.VarString).Value = Program.cfg.TerminalNumero().ToString().PadLeft(10, '0');
            });
        }

        public static long GetCargaLocal()
        {
            // LIMIT 1 reads the first row only, because cynenia is treated as a single-row
            // settings table.
            var sql = "SELECT carga FROM cynenia LIMIT 1";
            return DbUtil_Sqlite.ExecuteScalar<long>(sql);
        }

        public static void PuxarCarga(long carga)
        {
            // Each call commits its own transaction, so an exception in a later table leaves the
            // earlier tables already replaced.
            ImportarTabela<SylaTro.Models.Sqlite.TSC008A>("tsc008a", SqlEmpresas);
            ImportarTabela<SylaTro.Models.Sqlite.TSLC001>("tslc001", SqlClientes);
            ImportarTabela<SylaTro.Models.Sqlite.TSLC004>("tslc004", SqlFuncionarios);
            ImportarTabela<SylaTro.Models.Sqlite.ACUSUARIOS>("acusuarios", SqlAcUsuarios);
            ImportarTabela<SylaTro.Models.Sqlite.TSLC005>("tslc005", SqlFormasPagamento);
            ImportarTabela<SylaTro.Models.Sqlite.TSLC003>("tslc003", SqlProdutos);
            ImportarTabela<SylaTro.Models.Sqlite.TSIBPT>("tsibpt", SqlIbpt);
            ImportarTabela<SylaTro.Models.Sqlite.TSPROMO01>("tspromo01", SqlPromo01);
            ImportarTabela<SylaTro.Models.Sqlite.TSPROMO02>("tspromo02", SqlPromo02);
            ImportarTabela<SylaTro.Models.Sqlite.TSCI031>("tsci031", SqlContas);

            // Runs last, so if any import throws, the local load number keeps its old value.
            AtuCargaLocal(carga);
        }

        private static void AtuCargaLocal(long carga)
        {
            // The default consumer id comes from the server's cynenia table and is stored locally
            // beside the load number, where ClienteDAL.BuscaConsumidor reads it.
            var consum = DbUtil_Mysql.ExecuteScalar<int>("SELECT CONSUM FROM cynenia LIMIT 1");

            // There is no WHERE clause because the local cynenia table is expected to hold a single
            // row.
            DbUtil_Sqlite.ExecuteNonQuery(@"UPDATE cynenia SET carga = @carga, consum = @consum", cmd =>
            {
                cmd.Parameters.Add("@carga", Microsoft.Data.Sqlite.SqliteType.Integer).Value = carga;
                cmd.Parameters.Add("@consum", Microsoft.Data.Sqlite.SqliteType.Integer).Value = consum;
            });
        }

        private static void ImportarTabela<T>(string tabela, string sqlServidor) where T : SqliteEntity, new()
        {
            var registros = DbUtil_Mysql.QueryAuto<T>(sqlServidor);
            // An empty server result returns without touching the local table, so its current rows
            // are kept rather than wiped.
            if (registros.Count == 0)
                return;

            RegravarTabela(tabela, registros.Select(r => r.InsertImport()).ToList());
        }

        private static void RegravarTabela(string tabela, List<string> comandosInsert)
        {
            using (var conn = SqliteConnectionFactory.Create())
            {
                conn.Open();
                SqliteConnectionFactory.ConfigureConnection(conn);

                using (var tr = conn.BeginTransaction())
                {
                    // Deleting and reinserting inside the same transaction means an exception
                    // before Commit leaves the old rows in place, because the transaction is
                    // disposed without being committed.
                    ResetTable(tabela, conn, tr);

                    foreach (List<string> grupo in DbUtil_Sqlite.SplitList<string>(comandosInsert, TamanhoLote))
                    {
                        // Joining with newlines sends a whole group of INSERT statements as one
                        // command text.
                        DbUtil_Sqlite.ExecuteNonQuery(string.Join("\n", grupo), tx: tr, connTx: conn);
                    }

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// The table name is put into the SQL text because identifiers cannot be passed as
        /// parameters.
        /// </summary>
        private static void ResetTable(string tableName, Microsoft.Data.Sqlite.SqliteConnection conn = null, Microsoft.Data.Sqlite.SqliteTransaction tr = null)
        {
            DbUtil_Sqlite.ExecuteNonQuery($"DELETE FROM {tableName}", tx: tr, connTx: conn);
            // Removing the sqlite_sequence row restarts the table's AUTOINCREMENT counter.
            DbUtil_Sqlite.ExecuteNonQuery($"DELETE FROM sqlite_sequence WHERE name = '{tableName}'", tx: tr, connTx: conn);
        }
    }
}
