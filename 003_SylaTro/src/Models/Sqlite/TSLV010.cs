/*
 * Holds one sale header as plain settable properties with no logic of its own. Every string field
 * starts as "", so a new instance gives empty text rather than null. The two DateTime? fields
 * start null, the numeric fields start at zero, and System is imported only for DateTime.
 */
using System;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Cabeçalho da venda (tabela tslv010).
    /// </summary>
    public class TSLV010 : SqliteEntity
    {
        /// <summary>
        /// cupom is text here, while TSLV011.cupom is a long, so any code that pairs a header with
        /// its items by cupom has to convert one side.
        /// </summary>
        public string cupom { get; set; } = "";
        /// <summary>
        /// data and datacupom are nullable, so code reading them must handle a header that has no
        /// date yet, which is the state of any newly built instance.
        /// </summary>
        public DateTime? data { get; set; }
        public DateTime? datacupom { get; set; }
        public long codcli { get; set; }
        public decimal bruto { get; set; }
        public decimal pordes { get; set; }
        public decimal desconto { get; set; }
        public decimal poracre { get; set; }
        public decimal acrescim { get; set; }
        public decimal liquido { get; set; }
        public long codven { get; set; }
        public string tvenda { get; set; } = "";
        public long empresa { get; set; }
        public string cpf { get; set; } = "";
        public string clinom { get; set; } = "";
        public int codimp { get; set; }
        public long seqcx { get; set; }
        public string arqxml { get; set; } = "";
        public string arqxmlcanc { get; set; } = "";
        public string chave { get; set; } = "";
        public string chavecanc { get; set; } = "";
        public string qrcode { get; set; } = "";
        public int fiscal { get; set; }
        public int autorizado { get; set; }
        public string retfiscal { get; set; } = "";
        public string retfiscalcanc { get; set; } = "";
        public string protfiscal { get; set; } = "";
        public string protcanc { get; set; } = "";
        public int nfce { get; set; }
        public int seriefiscal { get; set; }
        public string exclui { get; set; } = "";
        public long usuexclu { get; set; }
        public string comprado { get; set; } = "";
        public string obs { get; set; } = "";
        public string obs2 { get; set; } = "";
        public int xmlupload { get; set; }
    }
}
