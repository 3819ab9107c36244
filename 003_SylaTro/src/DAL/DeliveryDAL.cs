/*
 * Reads open delivery items from the MySQL database through DbUtil_Mysql.QueryAuto, joining the
 * items (tsd002) to their header (tsd001) and dropping rows whose flags are 'S'.
 */
using SylaTro.Models.Mysql;
using System;
using System.Collections.Generic;

namespace SylaTro.DAL
{
    public static class DeliveryDAL
    {
        /// <summary>
        /// Returns the items of one delivery number, or an empty list when the header is closed,
        /// excluded or absent. A NULL flag also fails the &lt;&gt; 'S' test, so such rows are left
        /// out too.
        /// </summary>
        public static List<TSD002> BuscarDelivery(long numero)
        {
            return DbUtil_Mysql.QueryAuto<TSD002>(@"SELECT tsd002.seqdel02,tsd002.seqdel01,tsd002.seq003,tsd002.quant,tsd002.unit FROM tsd002 
            INNER JOIN tsd001 ON tsd001.seqdel01 = tsd002.seqdel01 WHERE tsd001.seqdel01 = @numero AND tsd001.baixado <> 'S' AND tsd001.exclui <> 'S' 
            AND tsd002.exclui <> 'S'", p =>
             {
                 p.Add("@numero", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = numero;
             });
        }

        /// <summary>
        /// Applies the same filters to every delivery, and also requires entrega to be other than
        /// 'S' and viagem to equal 0.
        /// </summary>
        public static List<TSD002> BuscarTodosDeliverys()
        {
            return DbUtil_Mysql.QueryAuto<TSD002>(@"SELECT tsd002.seqdel02,tsd002.seqdel01,tsd002.seq003,tsd002.quant,tsd002.unit FROM tsd002 
            INNER JOIN tsd001 ON tsd001.seqdel01 = tsd002.seqdel01 WHERE tsd001.baixado <> 'S' AND tsd001.exclui <> 'S' 
            AND tsd002.exclui <> 'S' AND tsd001.entrega <> 'S' AND tsd001.viagem = 0");
        }
    }
}
