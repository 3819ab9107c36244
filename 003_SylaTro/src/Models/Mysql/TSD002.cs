namespace SylaTro.Models.Mysql
{
    /// <summary>
    /// Item de delivery no servidor (tabela tsd002).
    /// </summary>
    public class TSD002
    {
        public long seqdel02 { get; set; }
        public long seqdel01 { get; set; }
        public long seq003 { get; set; }
        public decimal quant { get; set; }
        public decimal unit { get; set; }
    }
}
