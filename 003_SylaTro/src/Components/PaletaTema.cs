using ConfigPdv;
using System;
using System.Drawing;

namespace SylaTro.Components
{
    /// <summary>
    /// Tema de cores do PDV. A paleta base é azul-marinho; cada tema troca só essa família de azuis
    /// pela sua cor, mantendo a luminosidade. Brancos, cinzas, verdes, vermelhos e âmbar ficam como estão.
    ///
    ///<para><b>Uso.</b> <c>Atual</c> é definido uma vez na inicialização (FormInicializar), antes de
    ///qualquer tela ser estilizada.</para>
    /// </summary>
    public static class PaletaTema
    {
        /// <summary>
        /// Faixa de matiz (graus) da família azul-marinho da paleta base, que vai de 216 a 223.
        /// </summary>
        private const float MatizMinima = 195f;
        private const float MatizMaxima = 250f;

        public static TemaPdv Atual { get; set; } = TemaPdv.padrao;

        /// <summary>
        /// Leva uma cor da paleta base para o tema atual. Uma cor que o tema não troca volta como o
        /// mesmo valor de <c>Color</c>, porque EstiloPdv compara com <c>==</c>.
        /// </summary>
        public static Color Aplicar(Color cor)
        {
            if (Atual == TemaPdv.padrao) return cor;
            // Transparent colours and system colours follow Windows, not the palette.
            if (cor.A == 0 || cor.IsSystemColor) return cor;

            float matiz = cor.GetHue();
            float saturacao = cor.GetSaturation();
            if (saturacao == 0 || matiz < MatizMinima || matiz > MatizMaxima) return cor;

            float novaMatiz;
            float fator;
            switch (Atual)
            {
                case TemaPdv.Grafite:  novaMatiz = matiz; fator = 0.15f; break;
                case TemaPdv.Petroleo: novaMatiz = 188f;  fator = 1.0f;  break;
                case TemaPdv.Ameixa:   novaMatiz = 300f;  fator = 0.85f; break;
                case TemaPdv.Vermelho: novaMatiz = 355f;  fator = 1.0f;  break;
                case TemaPdv.Laranja:  novaMatiz = 24f;   fator = 1.0f;  break;
                case TemaPdv.Amarelo:  novaMatiz = 45f;   fator = 1.0f;  break;
                case TemaPdv.Marrom:   novaMatiz = 25f;   fator = 0.7f;  break;
                case TemaPdv.Verde:    novaMatiz = 150f;  fator = 0.9f;  break;
                default: return cor;
            }
            return DeHsl(cor.A, novaMatiz, Math.Min(1f, saturacao * fator), cor.GetBrightness());
        }

        /// <summary>
        /// Cor do destaque de foco (âmbar na paleta base). Nos temas em que o âmbar se confunde com a
        /// cor do tema ela vira a cor oposta (azul), com a mesma luminosidade.
        /// </summary>
        public static Color CorDeFoco(Color cor)
        {
            if (Atual != TemaPdv.Amarelo && Atual != TemaPdv.Laranja && Atual != TemaPdv.Marrom) return cor;
            return DeHsl(cor.A, (cor.GetHue() + 180f) % 360f, cor.GetSaturation(), cor.GetBrightness());
        }

        /// <summary>HSL (matiz em graus, saturação e luminosidade de 0 a 1) para RGB.</summary>
        private static Color DeHsl(int alfa, float matiz, float saturacao, float luminosidade)
        {
            float c = (1f - Math.Abs(2f * luminosidade - 1f)) * saturacao;
            float x = c * (1f - Math.Abs(matiz / 60f % 2f - 1f));
            float m = luminosidade - c / 2f;
            float r, g, b;
            if (matiz < 60)       { r = c; g = x; b = 0; }
            else if (matiz < 120) { r = x; g = c; b = 0; }
            else if (matiz < 180) { r = 0; g = c; b = x; }
            else if (matiz < 240) { r = 0; g = x; b = c; }
            else if (matiz < 300) { r = x; g = 0; b = c; }
            else                  { r = c; g = 0; b = x; }
            return Color.FromArgb(alfa, Canal(r + m), Canal(g + m), Canal(b + m));
        }

        private static int Canal(float valor)
        {
            return Math.Max(0, Math.Min(255, (int)Math.Round(valor * 255f)));
        }
    }
}
