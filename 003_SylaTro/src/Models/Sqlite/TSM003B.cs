namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Pagamentos do recebimento de contas a prazo (tabela tsm003b).
    /// </summary>
    public class TSM003B : SqliteEntity
    {
        public long seq002a { get; set; }
        public int codigo { get; set; }
        public decimal valor { get; set; }
        public string descricao { get; set; } = "";
    }
}
