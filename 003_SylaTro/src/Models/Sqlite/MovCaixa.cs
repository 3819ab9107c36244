/*
 * Plain row shape for the cash-register reports; it does not derive from SqliteEntity, so it has
 * no hash or export fields.
 */
using System;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Movimento nos relatórios do caixa.
    /// </summary>
    public class MovCaixa
    {
        public string tipo { get; set; } = "";
        public decimal vlr { get; set; }
        public int codmov { get; set; }
        public long codigo { get; set; }
        public string descricao { get; set; } = "";
        public decimal troco { get; set; }
        public int count { get; set; }
        /// <summary>
        /// Nullable, so a movement without a date stays null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? emissao { get; set; }
        public string obs { get; set; } = "";
    }
}
