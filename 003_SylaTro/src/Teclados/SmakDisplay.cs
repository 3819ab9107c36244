/*
 * Static helpers drive a two-line, 40-column display through SmakSkAccess. Inicializar selects the
 * interface, either automatically or by a fixed name. Every other public method except Centralizar
 * returns silently unless Program.tecladoInicializado is set. Text is decoded, then cut or padded
 * to exactly 40 characters before it is shown.
 */
namespace SylaTro.Teclados
{
    public static class SmakDisplay
    {
        public static bool Inicializar(string interfaceFixa = null)
        {
            int result;

            if (string.IsNullOrWhiteSpace(interfaceFixa))
            {
                // modo automático
                result = SmakSkAccess.Select_Interface();
            }
            else
            {
                // modo fixo
                result = SmakSkAccess.Set_Interface(interfaceFixa);
            }

            // Only -1 counts as failure; any other return value means the interface was set.
            return result != -1;
        }

        public static void MostrarMensagem(string linha1 = null, string linha2 = null)
        {
            if (!Program.tecladoInicializado)
                return;

            if (linha1 != null)
            {
                SmakSkAccess.Gotoxy(1, 1);
                SmakSkAccess.Disp(AjustarTexto(linha1, 40));
                // The cursor column comes from the length of linha1 before Decode, so for "ABC" it
                // goes to column 3.
                SmakSkAccess.Gotoxy((byte)ObterColunaFinal(linha1, 40), 1);
                SmakSkAccess.Cursor_On();
                SmakSkAccess.Cursor_Blink();
            }

            if (linha2 != null)
            {
                SmakSkAccess.Gotoxy(1, 2);
                SmakSkAccess.Disp(AjustarTexto(linha2, 40));
            }
        }

        /// <summary>
        /// An empty text gives column 1, and anything longer than largura gives 40 whatever largura
        /// is.
        /// </summary>
        private static int ObterColunaFinal(string texto, int largura)
        {
            if (string.IsNullOrEmpty(texto))
                return 1;

            if (texto.Length > largura)
                return 40; // não coloca mais que 40

            return texto.Length;
        }

        public static void Limpar()
        {
            if (Program.tecladoInicializado)
                SmakSkAccess.Clear_Disp();
        }

        public static void Finalizar()
        {
            if (Program.tecladoInicializado)
                SmakSkAccess.Free_Sk_Access();
        }

        private static string AjustarTexto(string texto, int max)
        {
            if (texto == null) texto = string.Empty;
            texto = SmakSkAccess.Decode(texto);
            // Padding short text with spaces makes each write cover all 40 columns, so no leftover
            // characters from an earlier message stay on screen.
            if (texto.Length > max)
                return texto.Substring(0, max);
            return texto.PadRight(max);
        }

        public static string Centralizar(string texto)
        {
            if (texto == null) texto = string.Empty;

            int largura = 40;
            if (texto.Length > largura)
                texto = texto.Substring(0, largura);

            // Integer division rounds down, so 10 characters get 15 leading spaces and 11 get 14.
            // No trailing spaces are added.
            int espacos = (largura - texto.Length) / 2;

            // Não fazer TRIM! Quero visualizar imediatamente onde a msg vai aparecer.
            return new string(' ', espacos) + texto;
        }
    }
}
