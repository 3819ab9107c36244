namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Contas de caixa e banco (tabela tsci031, vinda da carga).
    /// </summary>
    public class TSCI031 : SqliteEntity
    {
        public string codcc { get; set; } = "";
        public string tipo { get; set; } = "";
        public string titular { get; set; } = "";
    }
}
