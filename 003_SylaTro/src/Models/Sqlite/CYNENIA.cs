namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Versão do esquema e número da carga local (tabela cynenia, uma linha).
    /// </summary>
    public class CYNENIA
    {
        public long id { get; set; }
        public string versao { get; set; } = "";
        public long carga { get; set; }
        public long consum { get; set; }
    }
}
