/*
 * Reads payment methods from tslc005. BuscarPagamentos lists only the active ones flagged rapida,
 * while BuscarPagamento fetches by id regardless of inativo.
 */
using SylaTro.Models.Sqlite;
using System.Collections.Generic;

namespace SylaTro.DAL
{
    public static class PagamentosDAL
    {
        public static List<TSLC005> BuscarPagamentos()
        {
            return DbUtil_Sqlite.QueryDapper<TSLC005>("SELECT * FROM tslc005 WHERE inativo = 0 AND rapida = 1");
        }

        public static TSLC005 BuscarPagamento(long id)
        {
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSLC005>("SELECT * FROM tslc005 WHERE id = @id", new { id });
        }
    }
}
