/*
 * Holds one promotion header as plain settable properties with no logic. The three DateTime?
 * fields start null and the decimal and integer fields start at zero. Only descricao and scanid
 * default to "", so neither is ever null on a new instance.
 */
using System;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Cabeçalho de promoção (tabela tspromo01, vinda da carga).
    /// </summary>
    public class TSPROMO01 : SqliteEntity
    {
        public string descricao { get; set; } = "";
        public DateTime? dtinipromo { get; set; }
        public DateTime? dtfimpromo { get; set; }
        public int tppromo { get; set; }
        public decimal levaqtd { get; set; }
        public decimal pagaqtd { get; set; }
        public decimal perdesc { get; set; }
        public decimal valorfixo { get; set; }
        public decimal descfixo { get; set; }
        public decimal limite { get; set; }
        public long seq003p { get; set; }
        public string scanid { get; set; } = "";
        public DateTime? dtalt { get; set; }
        public long usualt { get; set; }
    }
}
