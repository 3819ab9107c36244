using System;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Itens de promoção (tabela tspromo02, vinda da carga).
    /// </summary>
    public class TSPROMO02 : SqliteEntity
    {
        public long seqpromo01 { get; set; }
        public long seq003 { get; set; }
        public string codbar { get; set; } = "";
        public decimal pordes { get; set; }
        public DateTime? dtalt { get; set; }
        public long usualt { get; set; }
    }
}
