/*
 * Touch option kinds. Nenhuma is first, so default(TipoOpcaoTouch) is Nenhuma.
 */
namespace SylaTro.Touch
{
    public enum TipoOpcaoTouch
    {
        Nenhuma,
        AbrirCaixa,
        FecharCaixa,
        CancelarItem,
        PesquisarItem,
        CancelarVenda,
        Suprimento,
        Sangria,
        Comanda,
        ControleComanda,
        ImprimirComanda,
        AbrirGaveta
    }
}
