// Substituto (stand-in) da ACBrLib: seções do arquivo de configuração usadas pelo NfceLib.
namespace ACBrLib.Core
{
    public enum ACBrSessao
    {
        DFe,
        NFe,
        Impressora,
        DANFE
    }
}
