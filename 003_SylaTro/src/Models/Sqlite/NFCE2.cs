/*
 * Records each issued NFC-e key with its number, series and company, and the id of the sale it
 * belongs to.
 */
namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Chaves emitidas (tabela nfce2).
    /// </summary>
    public class NFCE2
    {
        public long id { get; set; }
        public int numero { get; set; }
        public string chave { get; set; } = "";
        public int serie { get; set; }
        public long idvenda { get; set; }
        public long empresa { get; set; }
    }
}
