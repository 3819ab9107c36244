/*
 * License data kept per company: the key, the text of the key's last error, and an expiry date
 * that may be absent.
 */
using System;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Licença por empresa (tabela auth).
    /// </summary>
    public class AUTH
    {
        public long id { get; set; }
        public long empresa { get; set; }
        public string chave { get; set; } = "";
        public string chave_ultimo_erro { get; set; } = "";
        public DateTime? validade { get; set; }
    }
}
