namespace SylaTro.Util
{
    // Só para o namespace existir: ImpressaoNFCE o importa e não usa nada dele.
    internal static class Utilitarios
    {
    }
}
