using System;
using System.Collections.Generic;
using System.Text;

namespace SylaTro.Impressao
{
    /// <summary>
    /// Comandos ESC/POS da impressora térmica (80 mm). O texto vai na página de código 850,
    /// que o Init seleciona na impressora.
    /// </summary>
    public static class EscPos
    {
        private const byte ESC = 0x1B;
        private const byte GS = 0x1D;

        private static readonly Encoding Codificacao = Encoding.GetEncoding(850);

        // ESC @ reinicia a impressora; ESC t 2 seleciona a página de código 850.
        public static byte[] Init => new byte[] { ESC, 0x40, ESC, 0x74, 2 };

        public static byte[] AlignLeft => new byte[] { ESC, 0x61, 0 };
        public static byte[] AlignCenter => new byte[] { ESC, 0x61, 1 };

        public static byte[] BoldOn => new byte[] { ESC, 0x45, 1 };
        public static byte[] BoldOff => new byte[] { ESC, 0x45, 0 };

        // Fonte A (48 colunas) e fonte B (64 colunas).
        public static byte[] FontNormal => new byte[] { ESC, 0x4D, 0 };
        public static byte[] FontMenor => new byte[] { ESC, 0x4D, 1 };

        public static byte[] CutFull => new byte[] { GS, 0x56, 0 };
        public static byte[] CutPartial => new byte[] { GS, 0x56, 1 };

        public static byte[] Text(string texto)
        {
            return Codificacao.GetBytes(texto ?? "");
        }

        public static byte[] FeedLines(int linhas)
        {
            return new byte[] { ESC, 0x64, (byte)Math.Max(0, Math.Min(255, linhas)) };
        }

        /// <summary>
        /// GS ! n: nibble alto = largura, baixo = altura (17 = dupla largura e altura, 0 = normal).
        /// </summary>
        public static byte[] FontSize(int tamanho)
        {
            return new byte[] { GS, 0x21, (byte)tamanho };
        }

        /// <summary>
        /// QR Code modelo 2, correção M, módulo de 1 a 16 pontos, centralizado pelo alinhamento atual.
        /// </summary>
        public static byte[] QrCode(string dados, int tamanhoModulo)
        {
            byte[] conteudo = Encoding.UTF8.GetBytes(dados ?? "");
            int tamanho = conteudo.Length + 3;
            byte modulo = (byte)Math.Max(1, Math.Min(16, tamanhoModulo));

            var bytes = new List<byte>();
            // GS ( k pL pH cn fn ...
            bytes.AddRange(new byte[] { GS, 0x28, 0x6B, 4, 0, 0x31, 0x41, 0x32, 0 }); // modelo 2
            bytes.AddRange(new byte[] { GS, 0x28, 0x6B, 3, 0, 0x31, 0x43, modulo });  // tamanho do módulo
            bytes.AddRange(new byte[] { GS, 0x28, 0x6B, 3, 0, 0x31, 0x45, 0x31 });    // correção M
            bytes.AddRange(new byte[] { GS, 0x28, 0x6B, (byte)(tamanho & 0xFF), (byte)(tamanho >> 8), 0x31, 0x50, 0x30 });
            bytes.AddRange(conteudo);                                                  // guarda os dados
            bytes.AddRange(new byte[] { GS, 0x28, 0x6B, 3, 0, 0x31, 0x51, 0x30 });    // imprime
            return bytes.ToArray();
        }
    }
}
