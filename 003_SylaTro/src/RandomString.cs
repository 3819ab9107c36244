/*
 * Generates random alphanumeric strings from a cryptographic random number generator. Each
 * character is drawn from 62 symbols by rejection sampling, so every symbol is equally likely.
 */
using System;
using System.Security.Cryptography;

namespace SylaTro
{
    public static class RandomString
    {
        private const string Caracteres = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public static string GerarStringAleatoria(int tamanho = 16)
        {
            if (tamanho <= 0)
                throw new ArgumentException("O tamanho deve ser maior que zero.");

            char[] resultado = new char[tamanho];

            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                // One 4-byte buffer is reused for every draw.
                byte[] buffer = new byte[4];

                for (int i = 0; i < tamanho; i++)
                {
                    int indice = NextInt(rng, Caracteres.Length, buffer);
                    resultado[i] = Caracteres[indice];
                }
            }

            return new string(resultado);
        }

        private static int NextInt(RandomNumberGenerator rng, int maxExclusive, byte[] uintBuffer)
        {
            if (maxExclusive <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxExclusive));

            // limite is the largest multiple of maxExclusive that fits in uint. For 62, 4294967295
            // % 62 is 3, so limite is 4294967292 and the top four values are redrawn.
            uint limite = uint.MaxValue - (uint.MaxValue % (uint)maxExclusive);

            uint valor;

            do
            {
                rng.GetBytes(uintBuffer);
                valor = BitConverter.ToUInt32(uintBuffer, 0);
            }
            while (valor >= limite);

            // Below limite, every remainder occurs the same number of times, so there is no modulo
            // bias.
            return (int)(valor % maxExclusive);
        }
    }
}
