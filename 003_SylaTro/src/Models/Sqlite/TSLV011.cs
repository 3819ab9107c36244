/*
 * Holds one sale item as plain settable properties, and TSLV011_TEMP inherits all of them
 * unchanged. ServicoPromocaoVenda.AplicarPromocoes reads and writes these fields. It skips items
 * whose exclui trims to "S", matches a promotion by codprod or by trimmed codbarras, and rewrites
 * desconto and total from unit and quant.
 */
namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Item da venda (tabela tslv011).
    /// </summary>
    public class TSLV011 : SqliteEntity
    {
        public long cupom { get; set; }
        public long codprod { get; set; }
        public string descricao { get; set; } = "";
        public string unidade { get; set; } = "";
        /// <summary>
        /// Only "S" after trimming marks an item as excluded for the promotion pass, and such items
        /// keep their desconto and total untouched.
        /// </summary>
        public string exclui { get; set; } = "";
        public decimal quant { get; set; }
        /// <summary>
        /// ServicoPromocaoVenda overwrites total as Math.Round(unit * quant, 2) - desconto. For
        /// unit 2.50, quant 3 and a 10% promotion, bruto is 7.50, desconto is 0.75 and total is
        /// 6.75.
        /// </summary>
        public decimal total { get; set; }
        public decimal desconto { get; set; }
        public decimal custo { get; set; }
        public decimal unit { get; set; }
        public long codemp { get; set; }
        public string codbarras { get; set; } = "";
        public string ncm { get; set; } = "";
        public string cfop { get; set; } = "";
        public string cst { get; set; } = "";
        public decimal aliicms { get; set; }
        public string cstpis { get; set; } = "";
        public string cstcof { get; set; } = "";
        public decimal bpis { get; set; }
        public decimal ppis { get; set; }
        public decimal bcof { get; set; }
        public decimal pcof { get; set; }
        public decimal reducao { get; set; }
        public string cclasstrib { get; set; } = "";
        public string cstcbs { get; set; } = "";
        public decimal alicbs { get; set; }
        public decimal redalicbs { get; set; }
        public decimal redbccbs { get; set; }
        public decimal redaliibs { get; set; }
        public decimal redbcibs { get; set; }
        public decimal ibsuf { get; set; }
        public decimal ibsmun { get; set; }
        public long usuexclu { get; set; }
        public decimal vibpt { get; set; }
        public string codanp { get; set; } = "";
        public string descanp { get; set; } = "";
        public string codif { get; set; } = "";
        public decimal pglp { get; set; }
        public decimal vpart { get; set; }
        public decimal pgni { get; set; }
        public decimal pgnn { get; set; }
        public decimal alicide { get; set; }
        public decimal bccide { get; set; }
        public string cbenef { get; set; } = "";
        public decimal peso { get; set; }
        public long seqcom01 { get; set; }
        public long seqcom02 { get; set; }
        public long seqd01 { get; set; }
        public long seqd02 { get; set; }
    }
}
