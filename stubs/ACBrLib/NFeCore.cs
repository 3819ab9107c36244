// Substituto (stand-in) da ACBrLib: tipos de NF-e (modelo, tipo, DANFE, regime tributário).
namespace ACBrLib.Core.NFe
{
    // Os valores são os códigos gravados no XML
    public enum ModeloNFe
    {
        moNFCe = 65
    }

    public enum TipoNFe
    {
        tnSaida = 1
    }

    public enum TipoDANFE
    {
        tiNFCe = 4
    }

    // Convertido de int (1 a 4) pelo PDV
    public enum CRT
    {
        crtSimplesNacional = 1,
        crtSimplesExcessoReceita = 2,
        crtRegimeNormal = 3,
        crtMEI = 4
    }
}
