namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Alíquotas IBPT por NCM (tabela tsibpt, vinda da carga).
    /// </summary>
    public class TSIBPT : SqliteEntity
    {
        public string ncm { get; set; } = "";
        public decimal aliqnac { get; set; }
        public decimal aliqimp { get; set; }
        public decimal aliqest { get; set; }
    }
}
