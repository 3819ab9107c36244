/*
 * Holds one till-session row as plain settable properties. data and dataf are nullable and start
 * empty, fecha starts as "", and the numeric fields start at zero.
 */
using System;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Sessão de caixa (tabela tsm005).
    /// </summary>
    public class TSM005 : SqliteEntity
    {
        public DateTime? data { get; set; }
        public DateTime? dataf { get; set; }
        public int usu { get; set; }
        public int conta { get; set; }
        public string fecha { get; set; } = "";
        public long emp { get; set; }
        public int clientes { get; set; }
    }
}
