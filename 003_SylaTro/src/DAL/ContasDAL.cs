using Dapper;
using SylaTro.Models.Sqlite;
using System.Collections.Generic;

namespace SylaTro.DAL
{
    public static class ContasDAL
    {
        /// <summary>
        /// Busca Uma Conta Que Tem O Mesmo Codigo Que o Numero Passado
        /// </summary>
        /// <param name="codcc"></param>
        /// <returns></returns>
        public static TSCI031 BuscarConta(string codcc)
        {
            // codcc is left-padded with zeros to 10 characters to match the stored format, e.g.
            // "123" becomes "0000000123". Longer values are passed unchanged. A null codcc throws
            // before any query runs.
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSCI031>(@"SELECT * FROM tsci031 WHERE codcc = @codcc", new { codcc = codcc.PadLeft(10, '0') });
        }

        public static List<TSCI031> BuscarContasTransferencia()
        {
            // The tipo match ignores case and surrounding spaces, so " conta " also qualifies.
            return DbUtil_Sqlite.QueryDapper<TSCI031>("SELECT * FROM tsci031 WHERE UPPER(TRIM(tipo)) = 'CONTA' ORDER BY codcc");
        }

    }
}
