/*
 * Declares an entry mode whose only member is Venda, and the release types. Each release type has
 * an explicit, non-sequential integer code.
 */
using System.Windows.Forms;

namespace SylaTro
{
    public enum EntradaModo
    {
        Venda
    }

    /// <summary>
    /// Casting a member to int gives these codes, so editing a value changes every conversion.
    /// </summary>
    public enum TipoLiberacao
    {
        Abertura = 806,
        CancelamentoVenda = 713,
        CancelamentoItem = 710,
        Sangria = 811,
        Suplemento = 810,
        ControleComanda = 702,
        ControleSat = 722,
        Fechamento = 809,
        AdmTef = 719,
        AberturaGaveta = 718,
        DescontoTotal = 717,
        ClienteAPrazo = 840
    }
}
