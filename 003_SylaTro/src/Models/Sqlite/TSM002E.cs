namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Valores conferidos no fechamento (tabela tsm002e).
    /// </summary>
    public class TSM002E : SqliteEntity
    {
        public long codigo { get; set; }
        public decimal valor { get; set; }
        public int prazo { get; set; }
        public string descricao { get; set; } = "";
        public long seqcx { get; set; }
    }
}
