/*
 * Looks up active products in tslc003 by exact barcode, by id, by barcode substring or by
 * description substring. It also reads the tsibpt row for an NCM, optionally inside a caller's
 * connection and transaction.
 */
using Dapper;
using SylaTro.Models.Sqlite;
using System.Collections.Generic;

namespace SylaTro.DAL
{
    public static class ProdutoDAL
    {
        public static TSLC003 BuscarProdutoCodbar(string codbar)
        {
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSLC003>("SELECT * FROM tslc003 WHERE codbar = @codbar AND inativo = 0", new
            {
                codbar = codbar.PadLeft(16, '0')
            });
        }

        public static TSLC003 BuscarProdutoId(long codigo)
        {
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSLC003>("SELECT * FROM tslc003 WHERE id = @id AND inativo = 0", new
            {
                id = codigo
            });
        }

        public static List<TSLC003> BuscarProdutosCodbar(string valor)
        {
            // The typed digits are searched as a substring of the stored (zero-padded) code.
            return DbUtil_Sqlite.QueryDapper<TSLC003>("SELECT * FROM tslc003 WHERE codbar LIKE '%' || @codbar || '%' AND inativo = 0 ORDER BY codbar", new
            {
                codbar = valor
            });
        }
        /// <summary>
        /// SQLite's LIKE ignores ASCII case by default, so the description search is
        /// case-insensitive for unaccented letters.
        /// </summary>
        public static List<TSLC003> BuscarProdutoDesc(string valor)
        {
            return DbUtil_Sqlite.QueryDapper<TSLC003>("SELECT * FROM tslc003 WHERE descpro LIKE '%' || @valor || '%' AND inativo = 0 ORDER BY descpro", new
            {
                valor
            });
        }

        public static TSIBPT BuscarIbptProduto(string ncm, Microsoft.Data.Sqlite.SqliteConnection conn = null, Microsoft.Data.Sqlite.SqliteTransaction tr = null)
        {
            // The caller's transaction and connection are passed through so that the read sees
            // that transaction's uncommitted rows; with both null, a private connection is used.
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSIBPT>("SELECT * FROM tsibpt WHERE NCM = @ncm",
                              new { ncm }, tr, conn);
        }
    }
}
