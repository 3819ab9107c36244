namespace SylaTro.Impressao
{
    public static class ImpressoraComando
    {
        /// <summary>
        /// Pulso de abertura da gaveta ligada à impressora (ESC p m t1 t2): pino 5 quando
        /// cfg.gavetaPino é 5, senão pino 2. Não lança exceção: falhas ficam no log da impressora.
        /// </summary>
        public static void AbrirGaveta()
        {
            byte pino = (byte)(Program.cfg?.gavetaPino == 5 ? 1 : 0);
            // Liga por 50 ms (t1 = 25 x 2 ms) e desliga por 500 ms (t2 = 250 x 2 ms).
            Impressora.SendBytes(new byte[] { 0x1B, 0x70, pino, 25, 250 }, "Abrir gaveta");
        }
    }
}
