/*
 * Company row brought in by the load. Every field declared here is a string that defaults to
 * empty, so InsertImport writes '' rather than NULL for any field left unset. id, exportado,
 * idexportado and hash come from SqliteEntity.
 */
namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Empresas (tabela tsc008a, vinda da carga).
    /// </summary>
    public class TSC008A : SqliteEntity
    {
        public string empnom { get; set; } = "";
        public string empcnpj { get; set; } = "";
        public string empie { get; set; } = "";
        public string empcidade { get; set; } = "";
        public string empest { get; set; } = "";
        public string razao { get; set; } = "";
        public string empend { get; set; } = "";
        public string empbai { get; set; } = "";
        public string empnum { get; set; } = "";
        public string empcep { get; set; } = "";
        public string codmun { get; set; } = "";
        public string coduf { get; set; } = "";
        public string crt { get; set; } = "";
    }
}
