/*
 * Lists credit, debit and PIX payment choices with explicit integer values 2, 3 and 4.
 */
namespace SylaTro.AutoAtendimento
{
    public enum FormaPagamentoAuto
    {
        CREDITO = 2,
        DEBITO = 3,
        PIX = 4,
    }
}
