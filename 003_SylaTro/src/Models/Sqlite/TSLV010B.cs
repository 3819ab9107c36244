/*
 * Holds one payment line of a sale as plain settable properties. All string fields default to ""
 * and all numeric fields to zero, so a new instance carries no nulls; no member checks or derives
 * a value.
 */
namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Pagamento da venda (tabela tslv010b).
    /// </summary>
    public class TSLV010B : SqliteEntity
    {
        /// <summary>
        /// codigo is an int here, while TSM002D.codigo and TSM002E.codigo are long, so copying a
        /// code from those rows into this one needs an explicit cast.
        /// </summary>
        public int codigo { get; set; }
        public decimal valor { get; set; }
        public decimal troco { get; set; }
        public int prazo { get; set; }
        public int parcelas { get; set; }
        public int ndia { get; set; }
        public int ndia1 { get; set; }
        public string descricao { get; set; } = "";
        public string nsu { get; set; } = "";
        public long seq010 { get; set; }
        public long seqcx { get; set; }
        public long codcliprazo { get; set; }
        public string comprador { get; set; } = "";
        public string obs { get; set; } = "";
        public string obs2 { get; set; } = "";
        public string fsat { get; set; } = "";
        public string cupomtef { get; set; } = "";
        public string comprovantecliente { get; set; } = "";
        public string comprovantecaixa { get; set; } = "";
        public string codautorizacao { get; set; } = "";
        public string nsusitef { get; set; } = "";
        public string cnpjcredenciadoranfce { get; set; } = "";
        public string cnpjrecebedor { get; set; } = "";
        public string autorizacaonfce { get; set; } = "";
        public string bandeiranfce { get; set; } = "";
        public string bandeiracarteiradigital { get; set; } = "";
        public string endtoendid { get; set; } = "";
    }
}
