namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Itens da venda em andamento (tabela tslv011_temp), com as mesmas colunas de tslv011.
    /// </summary>
    public class TSLV011_TEMP : TSLV011
    {
    }
}
