/*
 * Holds one payment-method row as plain settable properties with no logic. descricao and fsat
 * start as "", so a new instance never carries null text, and every integer field starts at zero.
 */
namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Formas de pagamento (tabela tslc005, vinda da carga).
    /// </summary>
    public class TSLC005 : SqliteEntity
    {
        public string descricao { get; set; } = "";
        public int parcelas { get; set; }
        public int rapida { get; set; }
        public int ndias { get; set; }
        public int ndia1 { get; set; }
        public int tef { get; set; }
        public int cheque { get; set; }
        public int prazo { get; set; }
        public int credito { get; set; }
        public int debito { get; set; }
        public int voucher { get; set; }
        public int inativo { get; set; }
        public int emsat { get; set; }
        public string fsat { get; set; } = "";
    }
}
