using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro.Components
{
    /// <summary>
    /// Faixa da última venda no painel do subtotal: cupom, formas de pagamento, troco e total.
    /// Só aparece com o caixa livre; FormCaixa amplia o painel e liga <c>Ampliado</c>.
    /// </summary>
    public class PainelUltimaVenda : Control
    {
        private const int Margem = 4;

        private readonly List<TSLV010B> pagamentos = new List<TSLV010B>();
        private decimal total;
        private string cupom;
        private bool ampliado;

        private Panel painel;
        private Label rotulo;
        private Label valor;
        private Label[] linhas;
        private PictureBox icone;
        private Font fonteTexto;
        private Font fonteValor;

        public PainelUltimaVenda()
        {
            // Created before InitializeComponent: no parent is touched here.
            Visible = false;
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>Há uma venda carregada (entre Carregar e Limpar).</summary>
        public bool TemVenda { get; private set; }

        /// <summary>
        /// O painel do subtotal cresceu para mostrar a faixa. Sem ampliação a faixa não ocupa espaço.
        /// </summary>
        public bool Ampliado
        {
            set
            {
                ampliado = value;
                Posicionar();
            }
        }

        /// <summary>
        /// Coloca a faixa dentro do painel, abaixo da última linha. Posição do texto, fontes e cores vêm
        /// das linhas do painel (já recoloridas pelo tema) e a do ícone, de <paramref name="icone"/>.
        /// </summary>
        public void Encaixar(Panel painel, Label rotulo, Label valor, Label[] linhas, PictureBox icone)
        {
            this.painel = painel;
            this.rotulo = rotulo;
            this.valor = valor;
            this.linhas = linhas;
            this.icone = icone;

            fonteTexto?.Dispose();
            fonteValor?.Dispose();
            fonteTexto = new Font(rotulo.Font.FontFamily, rotulo.Font.Size * 0.7f, FontStyle.Bold);
            fonteValor = new Font(valor.Font.FontFamily, valor.Font.Size * 0.7f, FontStyle.Bold);
            BackColor = painel.BackColor;

            painel.Controls.Add(this);
            // The rows are anchored Left or Right only, so they move when the panel grows; the strip
            // follows both the panel and its last row.
            painel.SizeChanged += (s, e) => Posicionar();
            linhas[linhas.Length - 1].LocationChanged += (s, e) => Posicionar();
            Posicionar();
        }

        /// <summary>Guarda a venda que acabou de ser registrada e a mostra na faixa.</summary>
        public void Carregar(List<TSLV010B> pagamentos, decimal total, string cupom)
        {
            this.pagamentos.Clear();
            if (pagamentos != null) this.pagamentos.AddRange(pagamentos);
            this.total = total;
            this.cupom = cupom;
            TemVenda = true;
            Invalidate();
        }

        public void Limpar()
        {
            pagamentos.Clear();
            total = 0;
            cupom = null;
            TemVenda = false;
            Invalidate();
        }

        private void Posicionar()
        {
            if (painel == null) return;

            int esquerda = icone.Left;
            int largura = Math.Max(0, valor.Right - esquerda);
            int topo = linhas.Max(l => l.Bottom) + Margem;
            int altura = ampliado ? Math.Max(0, painel.ClientSize.Height - topo - Margem) : 0;
            Rectangle area = new Rectangle(esquerda, topo, largura, altura);
            if (Bounds != area) Bounds = area;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (painel == null || !TemVenda || Height <= 0) return;

            Graphics g = e.Graphics;
            using (Pen linha = new Pen(rotulo.ForeColor))
            {
                g.DrawLine(linha, 0, 0, Width - 1, 0);
            }

            if (icone.Image != null)
            {
                int lado = Math.Min(icone.Height, Height - 2);
                g.DrawImage(icone.Image, new Rectangle(0, 1 + (Height - 1 - lado) / 2, lado, lado));
            }

            string textoTotal = total.ToString("C2");
            Size tamanhoTotal = TextRenderer.MeasureText(g, textoTotal, fonteValor);
            Rectangle areaTotal = new Rectangle(Width - tamanhoTotal.Width, 1, tamanhoTotal.Width, Height - 1);
            TextRenderer.DrawText(g, textoTotal, fonteValor, areaTotal, valor.ForeColor,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

            int x = rotulo.Left - icone.Left;
            Rectangle areaTexto = new Rectangle(x, 1, Math.Max(0, areaTotal.Left - x - Margem), Height - 1);
            TextRenderer.DrawText(g, Descricao(), fonteTexto, areaTexto, rotulo.ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
        }

        /// <summary>Ex.: "Última venda 000123 · Troco 2,70 · Dinheiro 50,00". O troco vem antes dos
        /// pagamentos para não ser cortado quando a linha não cabe.</summary>
        private string Descricao()
        {
            string texto = "Última venda" + (string.IsNullOrEmpty(cupom) ? "" : " " + cupom);
            // Change is kept on the last payment as zero or a negative amount.
            decimal troco = pagamentos.Count > 0 ? pagamentos.Last().troco : 0;
            if (troco < 0)
                texto += " · Troco " + Math.Abs(troco).ToString("N2");
            if (pagamentos.Count > 0)
                texto += " · " + string.Join(" + ", pagamentos.Select(p => p.descricao + " " + p.valor.ToString("N2")));
            return texto;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                fonteTexto?.Dispose();
                fonteValor?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
