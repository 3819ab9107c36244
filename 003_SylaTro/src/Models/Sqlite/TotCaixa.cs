namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Total por forma de pagamento nos relatórios do caixa.
    /// </summary>
    public class TotCaixa
    {
        public long codigo { get; set; }
        public string descricao { get; set; } = "";
        public decimal valor { get; set; }
        public decimal total { get; set; }
        public int count { get; set; }
    }
}
