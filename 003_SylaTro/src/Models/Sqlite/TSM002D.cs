namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Forma de pagamento de um suplemento ou sangria (tabela tsm002d).
    /// </summary>
    public class TSM002D : SqliteEntity
    {
        public int tipo { get; set; }
        public long codigo { get; set; }
        public decimal valor { get; set; }
        public int prazo { get; set; }
        public string descricao { get; set; } = "";
        public string obs { get; set; } = "";
        public long codusu { get; set; }
        public long seqlanc { get; set; }
    }
}
