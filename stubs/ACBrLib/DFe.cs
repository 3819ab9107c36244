// Substituto (stand-in) da ACBrLib: tipos comuns de documentos fiscais (certificado, ambiente, emissão, IE).
namespace ACBrLib.Core.DFe
{
    /// <summary>
    /// Certificado com chave privada do repositório pessoal do usuário (ver ACBrNFe.ObterCertificados).
    /// </summary>
    public class InfoCertificado
    {
        public string NumeroSerie { get; set; }
        public string RazaoSocial { get; set; }
        public string CNPJ { get; set; }
    }

    // Os valores são os códigos gravados no XML
    public enum TipoAmbiente
    {
        taProducao = 1,
        taHomologacao = 2
    }

    public enum TipoEmissao
    {
        teNormal = 1
    }

    public enum IndicadorIE
    {
        inNaoContribuinte = 9
    }
}
