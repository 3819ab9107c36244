namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Numeração da NFC-e por empresa e série (tabela nfce).
    /// </summary>
    public class NFCE
    {
        public long id { get; set; }
        public int numero { get; set; }
        public long empresa { get; set; }
        public int serie { get; set; }
        public int lote { get; set; }
    }
}
