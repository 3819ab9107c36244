/*
 * Holds one cash-movement row as plain settable properties. emissao is the only nullable field,
 * the strings default to "" and the numbers to zero, and nothing here checks or computes values.
 */
using System;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Movimento de caixa (tabela tsm002a).
    /// </summary>
    public class TSM002A : SqliteEntity
    {
        public string cont { get; set; } = "";
        public DateTime? emissao { get; set; }
        public string tipo { get; set; } = "";
        public decimal vlr { get; set; }
        public decimal troco { get; set; }
        public int codmov { get; set; }
        public long empresa { get; set; }
        public long seqcx { get; set; }
        public string tplan { get; set; } = "";
        public long seqlanc { get; set; }
        public string complement { get; set; } = "";
        public string obs { get; set; } = "";
    }
}
