namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Acessos dos usuários por menu (tabela acusuarios, vinda da carga).
    /// </summary>
    public class ACUSUARIOS : SqliteEntity
    {
        public long codusu { get; set; }
        public string codmenu { get; set; } = "";
        public int acesso { get; set; }
        public int empresa { get; set; }
    }
}
