/*
 * Names three help requests: cancelling an item, going back, or cancelling the sale.
 */
namespace SylaTro.AutoAtendimento
{
    public enum TipoAjuda
    {
        CancelamentoItem,
        Voltar,
        CancelarVenda
    }
}
