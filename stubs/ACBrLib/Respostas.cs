// Substituto (stand-in) da ACBrLib: respostas do envio, do cancelamento e da consulta da NFC-e.
namespace ACBrLib.NFe
{
    public class EnvioRetornoResposta
    {
        public EnvioResposta Envio { get; } = new EnvioResposta();

        // Resposta em texto INI; a linha NomeArq= traz o XML autorizado
        public string Resposta { get; set; } = "";
    }

    public class EnvioResposta
    {
        public int CStat { get; set; }
        public string XMotivo { get; set; } = "";
        public string Msg { get; set; } = "";
        public string NProt { get; set; } = "";
    }

    public class CancelamentoNFeResposta
    {
        public int CStat { get; set; }
        public string XMotivo { get; set; } = "";
        public string chNFe { get; set; } = "";
        public string nProt { get; set; } = "";
        public string XML { get; set; } = "";
    }

    public class ConsultaNFeResposta
    {
        public int CStat { get; set; }
        public string XMotivo { get; set; } = "";
        public string NProt { get; set; } = "";
    }
}
