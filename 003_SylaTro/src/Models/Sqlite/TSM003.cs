/*
 * Holds one receivable row as plain settable properties with no logic. recemiss, recpreve,
 * recvenci and recdatapag are DateTime? and start null, so they stay unset until code fills them.
 * The string fields start as "" and the decimal and integer fields start at zero.
 */
using System;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Contas a receber (tabela tsm003).
    /// </summary>
    public class TSM003 : SqliteEntity
    {
        public string reccod { get; set; } = "";
        public string rectitulo { get; set; } = "";
        public long reccli { get; set; }
        public DateTime? recemiss { get; set; }
        public DateTime? recpreve { get; set; }
        public DateTime? recvenci { get; set; }
        public DateTime? recdatapag { get; set; }
        public decimal recvalor { get; set; }
        public decimal rectotal { get; set; }
        public decimal recvalpag { get; set; }
        public decimal recjuros { get; set; }
        public decimal recdesc { get; set; }
        public int reccusto { get; set; }
        public string recbaixa { get; set; } = "";
        public string reccont { get; set; } = "";
        public string recdtipo { get; set; } = "";
        public long recempr { get; set; }
        public string flag { get; set; } = "";
        public long seqcup { get; set; }
        public long seqbx { get; set; }
    }
}
