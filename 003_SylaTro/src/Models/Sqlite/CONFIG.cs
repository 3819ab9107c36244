namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Tabela config.
    /// </summary>
    public class CONFIG
    {
        public long id { get; set; }
    }
}
