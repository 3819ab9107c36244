namespace SylaTro.Models.Mysql
{
    /// <summary>
    /// Item de comanda no servidor (tabela tscom02).
    /// </summary>
    public class TSCOM02
    {
        public long seqcom02 { get; set; }
        public long seqcom01 { get; set; }
        public long seq003 { get; set; }
        public decimal quant { get; set; }
        public decimal valor { get; set; }
        public string descpro { get; set; } = "";
        public string codbar { get; set; } = "";
    }
}
