/*
 * Customer row brought in by the load. clicpf and clicgc are listed in SqliteIndexers, so lookups
 * on those columns are the indexed ones.
 */
namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Clientes (tabela tslc001, vinda da carga).
    /// </summary>
    public class TSLC001 : SqliteEntity
    {
        public string clinom { get; set; } = "";
        public string cliend { get; set; } = "";
        public string clibai { get; set; } = "";
        public string clicid { get; set; } = "";
        public string cliest { get; set; } = "";
        public string clicep { get; set; } = "";
        public string pessoa { get; set; } = "";
        public string clicgc { get; set; } = "";
        public string clicpf { get; set; } = "";
        public string numero { get; set; } = "";
        public string seqmun { get; set; } = "";
        /// <summary>
        /// limite is the only numeric field; the others default to empty strings, which
        /// InsertImport writes as ''.
        /// </summary>
        public decimal limite { get; set; }
        public string bloqueio { get; set; } = "";
    }
}
