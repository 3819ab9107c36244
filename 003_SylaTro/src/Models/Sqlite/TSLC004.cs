namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Usuários (tabela tslc004, vinda da carga).
    /// </summary>
    public class TSLC004 : SqliteEntity
    {
        public string nome { get; set; } = "";
        public string senha { get; set; } = "";
        public string gerente { get; set; } = "";
    }
}
