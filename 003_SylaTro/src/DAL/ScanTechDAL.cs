/*
 * Reads promotion data from SQLite: the products whose promotion is in force on a date, one
 * promotion header, and all items of a promotion. The column aliases in the first query match the
 * DTO property names so that Dapper can fill the DTO.
 */
using Dapper;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;

namespace SylaTro.DAL
{
    /// <summary>
    /// Holds one product entry of an active promotion: its promotion id, product sequence, barcode
    /// and the value stored in pordes.
    /// </summary>
    public class ProdutoPromocaoVigenteDTO
    {
        public long SeqPromo01 { get; set; }
        public int Seq003 { get; set; }
        public string Codbar { get; set; }
        public decimal PorDes { get; set; }
    }
    public static class ScanTechDAL
    {
        public static List<ProdutoPromocaoVigenteDTO> ObterProdutosEmPromocaoVigente(DateTime data)
        {
            string sql = @"
            SELECT
                p2.seqpromo01 AS SeqPromo01,
                p2.seq003     AS Seq003,
                p2.codbar     AS Codbar,
                p2.pordes     AS PorDes
            FROM tspromo02 p2
            INNER JOIN tspromo01 p1 ON p1.id = p2.seqpromo01
            WHERE
                (p1.dtinipromo IS NULL OR date(p1.dtinipromo) <= date(@Data))
                AND (p1.dtfimpromo IS NULL OR date(p1.dtfimpromo) >= date(@Data))
                AND IFNULL(p1.tppromo, 0) > 0
            ORDER BY p2.seqpromo01, p2.seq003;";

            return DbUtil_Sqlite.QueryDapper<ProdutoPromocaoVigenteDTO>(
                sql,
                new { Data = data.Date.ToString("yyyy-MM-dd") }
            );
        }

        public static TSPROMO01 ObterPromocao(long idPromocao)
        {
            const string sql = @"
            SELECT *
            FROM tspromo01
            WHERE id = @Id
            LIMIT 1;";

            // Returns null when no promotion has that id.
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSPROMO01>(sql, new { Id = idPromocao });
        }

        /// <summary>
        /// Returns every item of the promotion whatever its dates, ordered by product sequence and
        /// then by barcode.
        /// </summary>
        public static List<TSPROMO02> ObterProdutosDaPromocao(long idPromocao)
        {
            const string sql = @"
            SELECT *
            FROM tspromo02
            WHERE seqpromo01 = @SeqPromo01
            ORDER BY seq003, codbar;";

            return DbUtil_Sqlite.QueryDapper<TSPROMO02>(sql, new { SeqPromo01 = idPromocao });
        }
    }
}
