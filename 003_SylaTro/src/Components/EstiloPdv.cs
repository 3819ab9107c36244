using ConfigPdv;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace SylaTro.Components
{
    /// <summary>
    /// Estilo visual comum às telas do PDV.
    ///
    /// Cada campo ganha destaque quando recebe o foco e cada botão é colorido pelo seu papel,
    /// para que o usuário saiba sempre onde está.
    ///
    ///<para><b>Uso.</b> Chamado pelo construtor das telas (<c>EstiloPdv.Aplicar</c>) depois do
    ///<c>InitializeComponent</c>.</para>
    /// </summary>
    public static class EstiloPdv
    {
        // Paleta base; cada cor passa por PaletaTema para seguir o tema escolhido.
        public static readonly Color Superficie      = Color.White;
        private const int EspessuraBorda = 2;
        public  const int AlturaCabecalho = 56;
        private const int BordaFoco      = 3;
        /// <summary>
        /// Each read recomputes the colour through PaletaTema. Colours already assigned to controls
        /// keep their old values until the screen is styled again.
        /// </summary>
        public static Color Navy        => PaletaTema.Aplicar(Color.FromArgb(35,  50,  82));
        public static Color NavyClaro   => PaletaTema.Aplicar(Color.FromArgb(46,  66, 112));
        public static Color Acento      => PaletaTema.Aplicar(Color.FromArgb(90, 118, 168));
        public static Color Fundo       => PaletaTema.Aplicar(Color.FromArgb(238, 241, 246));
        public static Color Borda       => PaletaTema.Aplicar(Color.FromArgb(207, 215, 228));
        public static Color Tinta       => PaletaTema.Aplicar(Color.FromArgb(28,  38,  56));
        public static Color TextoClaro  => PaletaTema.Aplicar(Color.FromArgb(154, 170, 200));
        public static Color Verde       => PaletaTema.Aplicar(Color.FromArgb(33, 140,  88));
        public static Color Vermelho    => PaletaTema.Aplicar(Color.FromArgb(178,  58,  50));
        public static Color Ardosia     => PaletaTema.Aplicar(Color.FromArgb(94,  107, 130));
        public static Color Foco        => PaletaTema.CorDeFoco(Color.FromArgb(245, 176,  43));
        private static Color CampoFoco  => PaletaTema.CorDeFoco(Color.FromArgb(255, 249, 235));

        // ----- Grades (DataGridView) -------------------------------------------------------
        public static Color GradeFundo    => PaletaTema.Aplicar(Color.FromArgb(213, 221, 233));
        public static Color GradeZebra    => PaletaTema.Aplicar(Color.FromArgb(226, 233, 244));
        public static Color GradeLinha    => PaletaTema.Aplicar(Color.FromArgb(201, 211, 226));
        public static Color GradeSelecao      => Navy;
        public static Color GradeSelecaoTexto => Color.White;
        public static Color GradeLinhaForte => PaletaTema.Aplicar(Color.FromArgb(168, 182, 205));

        // ----- Botões "comuns" (neutros) ---------------------------------------------------
        private static Color NeutroHover => PaletaTema.Aplicar(Color.FromArgb(222, 230, 243));
        private static Color NeutroPress => PaletaTema.Aplicar(Color.FromArgb(196, 209, 231));

        private static Color CampoReadOnly => PaletaTema.Aplicar(Color.FromArgb(240, 244, 250));

        // Campos que já têm os tratadores de foco.
        private static readonly ConditionalWeakTable<TextBoxBase, object> CamposEstilizados = new ConditionalWeakTable<TextBoxBase, object>();

        // ==================================================================================================
        //  Aplicação
        // ==================================================================================================

        /// <summary>
        /// Aplica o estilo em toda a árvore de controles da janela.
        /// </summary>
        public static void Aplicar(Form form) => Aplicar(form, ModoEstilo.Teclado);

        /// <summary>
        /// Como <c>Aplicar(Form)</c>, escolhendo o modo visual (teclado ou toque).
        /// </summary>
        public static void Aplicar(Form form, ModoEstilo modo)
        {
            if (form is null) return;

            // Primeiro recolore as cores definidas no programa conforme o tema; depois troca
            // o fundo do Form e estiliza os controles.
            Recolorir(form);
            // Only a form still on the default or Gainsboro background is repainted. Any other
            // colour is kept.
            if (form.BackColor == SystemColors.Control || form.BackColor == Color.Gainsboro)
                form.BackColor = Fundo;
            ContornarJanela(form);
            // Styles only the descendants. The Form itself gets just the background and border
            // above.
            AplicarNosFilhos(form, modo);
        }

        /// <summary>
        /// Aplica a paleta escolhida nas cores da árvore de controles e nos estilos das grades.
        /// No tema padrão nada é alterado.
        /// </summary>
        public static void Recolorir(Control raiz)
        {
            // In the default theme the colours already in the controls stay as they are.
            if (raiz is null || PaletaTema.Atual == ConfigPdv.TemaPdv.padrao) return;

            // Every new colour is read before any is written. A child that inherits its parent's
            // colour would otherwise read the parent's already-mapped colour and be mapped a
            // second time.
            List<Action> trocas = new List<Action>();
            Coletar(raiz, trocas);

            foreach (Action troca in trocas)
            {
                // Each change runs on its own, so one property that rejects a colour does not stop
                // the rest.
                try { troca(); } catch { }   // cada um é independente
            }
        }

        private static void Coletar(Control c, List<Action> trocas)
        {
            try { RecolorirControle(c, trocas); } catch { }

            foreach (Control filho in c.Controls)
            {
                Coletar(filho, trocas);
            }
        }

        private static void RecolorirControle(Control c, List<Action> trocas)
        {
            Trocar(c.BackColor, x => c.BackColor = x, trocas);
            Trocar(c.ForeColor, x => c.ForeColor = x, trocas);

            if (c is Button b)
            {
                FlatButtonAppearance fa = b.FlatAppearance;
                Trocar(fa.BorderColor, x => fa.BorderColor = x, trocas);
                Trocar(fa.MouseOverBackColor, x => fa.MouseOverBackColor = x, trocas);
                Trocar(fa.MouseDownBackColor, x => fa.MouseDownBackColor = x, trocas);
                // A button has no grid styles, so it stops here.
                return;
            }

            if (c is DataGridView grade)
            {
                Trocar(grade.BackgroundColor, x => grade.BackgroundColor = x, trocas);
                Trocar(grade.GridColor, x => grade.GridColor = x, trocas);
                RecolorirEstilo(grade.DefaultCellStyle, trocas);
                RecolorirEstilo(grade.AlternatingRowsDefaultCellStyle, trocas);
                RecolorirEstilo(grade.RowsDefaultCellStyle, trocas);
                RecolorirEstilo(grade.ColumnHeadersDefaultCellStyle, trocas);
                RecolorirEstilo(grade.RowHeadersDefaultCellStyle, trocas);
                foreach (DataGridViewColumn col in grade.Columns)
                {
                    RecolorirEstilo(col.DefaultCellStyle, trocas);
                }
            }
        }

        private static void RecolorirEstilo(DataGridViewCellStyle estilo, List<Action> trocas)
        {
            // A null style is skipped.
            if (estilo is null) return;
            Trocar(estilo.BackColor, x => estilo.BackColor = x, trocas);
            Trocar(estilo.ForeColor, x => estilo.ForeColor = x, trocas);
            Trocar(estilo.SelectionBackColor, x => estilo.SelectionBackColor = x, trocas);
            Trocar(estilo.SelectionForeColor, x => estilo.SelectionForeColor = x, trocas);
        }

        private static void Trocar(Color atual, Action<Color> atribuir, List<Action> trocas)
        {
            Color nova = PaletaTema.Aplicar(atual);
            // Only real changes are recorded. Writing an inherited colour that stays the same
            // would pin it on the child and stop it following its parent.
            if (nova == atual) return;
            trocas.Add(() => atribuir(nova));
        }

        /// <summary>Forms sem moldura do Windows não mostram borda; este método reserva um Padding
        /// e desenha um contorno duplo (linha de fundo por fora, Navy por dentro).</summary>
        public static void ContornarJanela(Form f)
        {
            if (f.FormBorderStyle != FormBorderStyle.None) return;
            // A form that is maximized when styled gets no Padding and no paint handler at all.
            if (f.WindowState == FormWindowState.Maximized) return;

            Padding p = f.Padding;
            // Two pixels of Padding keep docked children off the two 1-pixel lines drawn by
            // DesenharContorno.
            f.Padding = new Padding(Math.Max(p.Left, EspessuraBorda), Math.Max(p.Top, EspessuraBorda),
                                    Math.Max(p.Right, EspessuraBorda), Math.Max(p.Bottom, EspessuraBorda));

            // Removing first keeps a single handler when the same form is styled more than once.
            // Removing a handler that was never attached does nothing.
            f.Paint -= new PaintEventHandler(DesenharContorno);
            f.Paint += new PaintEventHandler(DesenharContorno);
        }

        private static void DesenharContorno(object sender, PaintEventArgs e)
        {
            if (!(sender is Form f)) return;

            // Checked again at paint time because the window can be maximized after the handler
            // was attached.
            if (f.WindowState == FormWindowState.Maximized) return;

            int w = f.ClientSize.Width;
            int h = f.ClientSize.Height;
            using (Pen externa = new Pen(Fundo, 1f))
            using (Pen interna = new Pen(Navy, 1f))
            {
                // DrawRectangle covers width + 1 pixels. With w = 400 the outer line spans columns
                // 0 to 399 and the inner one columns 1 to 398.
                e.Graphics.DrawRectangle(externa, 0, 0, w - 1, h - 1);
                e.Graphics.DrawRectangle(interna, 1, 1, w - 3, h - 3);
            }
        }

        /// <summary>Aplica o estilo nos filhos de um painel ou controle.</summary>
        public static void Aplicar(Control raiz)
        {
            if (raiz is null) return;
            // Styles only the descendants of raiz, always in keyboard mode, with no recolouring
            // and no window border.
            AplicarNosFilhos(raiz, ModoEstilo.Teclado);
        }

        private static void AplicarNosFilhos(Control raiz, ModoEstilo modo)
        {
            foreach (Control ctrl in raiz.Controls)
            {
                try { Estilizar(ctrl, modo); } catch { /* um controle que não aceita cor não pode parar os outros */ }
                // Recursion continues even when styling the parent failed.
                AplicarNosFilhos(ctrl, modo);   // estiliza também os filhos de painéis/groupBoxes
            }
        }

        private static void Estilizar(Control c, ModoEstilo modo)
        {
            switch (c)
            {
                // CheckBox and RadioButton derive from ButtonBase, not Button, so they reach their
                // own cases.
                case Button b:      EstilizarBotao(b, modo);      break;
                case DataGridView g: EstilizarGrade(g);             break;
                case TextBoxBase t: EstilizarCampo(t, modo);         break;
                case ComboBox cb:   EstilizarCombo(cb);              break;
                case ListBox lb:    EstilizarLista(lb);              break;
                case Label l:       EstilizarRotulo(l);              break;
                case GroupBox gb:   gb.ForeColor = Navy;             break;
                case CheckBox ck:   EstilizarMarcavel(ck);           break;
                case RadioButton rb: EstilizarMarcavel(rb);          break;
            }
        }

        // ----- Botões ---------------------------------------------------------------------
        private static void EstilizarBotao(Button b, ModoEstilo modo)
        {
            // Cor definida no Designer é normalizada para a paleta; sem cor própria, a cor vem do papel do botão.
            bool  decidido = !b.UseVisualStyleBackColor;
            bool  comTexto = b.ForeColor != SystemColors.ControlText
                          && b.ForeColor != SystemColors.Control
                          && b.ForeColor != Color.White;
            // A colour set in the designer (UseVisualStyleBackColor false) wins. A button with its
            // own text colour stays on Superficie so that text stays readable. Only then is the
            // role guessed from the text.
            Color papel    = decidido
                           ? Normalizar(b.BackColor)
                           : (comTexto ? Superficie : (CorDoPapel(b) ?? Superficie));

            // With the base palette, Verde gives about 0.40, Vermelho about 0.36 and Ardosia about
            // 0.41, so they take the dark branch. Superficie (white, 1.0) takes the light one.
            bool  claro    = Luminancia(papel) >= 0.55;
            bool  toque    = modo == ModoEstilo.Toque;

            b.FlatStyle                   = FlatStyle.Flat;
            b.FlatAppearance.BorderSize   = toque ? 2 : 1;
            b.UseVisualStyleBackColor     = false;
            b.BackColor                   = papel;
            b.Cursor                      = Cursors.Hand;

            double fator = toque ? 0.28 : 0.12;
            if (claro)
            {
                // Botão neutro claro.
                b.FlatAppearance.BorderColor     = toque ? Acento : Borda;
                b.FlatAppearance.MouseOverBackColor = NeutroHover;
                b.FlatAppearance.MouseDownBackColor = toque ? Escurecer(NeutroPress, 0.1) : NeutroPress;
                // A text colour set in the designer is kept on light buttons.
                if (!comTexto) b.ForeColor = Navy;
             }
            else
            {
                // Botão escuro: borda mais escura, clareia ao passar o mouse, escurece ao pressionar. Texto branco.
                b.FlatAppearance.BorderColor     = Escurecer(papel, 0.14);
                b.FlatAppearance.MouseOverBackColor = Clarear(papel, 0.12);
                b.FlatAppearance.MouseDownBackColor = Escurecer(papel, fator);
                // Dark buttons always get white text, replacing any text colour from the designer.
                b.ForeColor                      = Color.White;
             }

            // Touch mode uses thicker borders and no focus highlight.
            if (!toque) MarcarFoco(b);
        }

        /// <summary>
        /// Destaca o botão quando ele recebe o foco: borda na cor de foco e mais grossa.
        /// </summary>
        private static void MarcarFoco(Button b)
        {
            Color bordaNormal   = b.FlatAppearance.BorderColor;
            int   espessuraNormal = b.FlatAppearance.BorderSize;
            // Leave restores the border captured at styling time, not the one present when focus
            // arrives.
            b.Enter += (s, e) => { b.FlatAppearance.BorderColor = Foco; b.FlatAppearance.BorderSize = BordaFoco; };
            b.Leave += (s, e) => { b.FlatAppearance.BorderColor = bordaNormal; b.FlatAppearance.BorderSize = espessuraNormal; };
            // A control that already has focus gets no Enter event, so the highlight is applied
            // now.
            if (b.Focused) { b.FlatAppearance.BorderColor = Foco; b.FlatAppearance.BorderSize = BordaFoco; }
        }

        /// <summary>
        /// Cor do botão pelo seu papel, reconhecido pelo texto (ou, sem texto, pelo nome).
        /// Null = papel não reconhecido.
        /// </summary>
        private static Color? CorDoPapel(Button b)
        {
            string texto = Simplificar(b.Text);
            // A button with no text is matched by its name, for example "btnSalvar" becomes
            // "btnsalvar" and contains "salvar".
            if (texto.Length == 0) texto = Simplificar(b.Name);
            string normalizado = texto.Trim();

            // Short answers are compared whole so they never match inside a longer word.
            if (normalizado == "ok" || normalizado == "sim") return Verde;
            if (normalizado == "nao") return Ardosia;

            // The checks run in order, so "Confirmar cancelamento" comes out green. "cancelamento"
            // does not contain "cancelar", which is why red catches it before the grey group.
            if (Contem(texto, "confirmar", "confimar", "salvar", "gravar", "adicionar", "incluir",
                              "emitir", "aplicar", "baixar", "receber", "pagamento", "finalizar"))
                return Verde;

            if (Contem(texto, "excluir", "remover", "estornar", "cancelamento"))
                return Vermelho;

            if (Contem(texto, "cancelar", "sair", "voltar", "fechar"))
                return Ardosia;

            return null;
        }

        /// <summary>Texto em minúsculas e sem acentos.</summary>
        private static string Simplificar(string texto)
        {
            if (string.IsNullOrEmpty(texto)) return "";
            StringBuilder sb = new StringBuilder(texto.Length);
            // FormD splits "Não" into N, a, combining tilde, o. Dropping the non-spacing marks
            // leaves "nao".
            string decomposto = texto.Normalize(NormalizationForm.FormD);

            for (int i = 0; i < decomposto.Length; i++)
            {
                char c = decomposto[i];
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        private static bool Contem(string texto, params string[] termos)
        {
            foreach (string termo in termos)
                if (texto.IndexOf(termo, StringComparison.Ordinal) >= 0) return true;
            return false;
        }

        /// <summary>
        /// Troca as cores clássicas usadas nos formulários pelas equivalentes da paleta.
        /// </summary>
        private static Color Normalizar(Color cor)
        {
            // Compares by ToArgb because Color equality also compares the name, so Color.SeaGreen
            // does not equal a FromArgb colour with the same channels.
            if (cor.ToArgb() == Color.SeaGreen.ToArgb())         return Verde;
            if (cor.ToArgb() == Color.Green.ToArgb())            return Verde;
            if (cor.ToArgb() == Color.IndianRed.ToArgb())        return Vermelho;
            if (cor.ToArgb() == Color.Firebrick.ToArgb())        return Vermelho;
            if (cor.ToArgb() == Color.DarkGoldenrod.ToArgb())    return Navy;
            if (cor.ToArgb() == Color.Gainsboro.ToArgb())        return Superficie;
            if (cor.ToArgb() == Color.WhiteSmoke.ToArgb())       return Superficie;
            if (cor.ToArgb() == Color.LightGray.ToArgb())        return Superficie;
            return cor;
        }

        // ----- Campos ---------------------------------------------------------------------
        private static void EstilizarCampo(TextBoxBase t, ModoEstilo modo)
        {
            // Only the 3D border is flattened. BorderStyle.None is kept.
            if (t.BorderStyle == BorderStyle.Fixed3D) t.BorderStyle = BorderStyle.FixedSingle;
            // Read-only fields get fixed colours and never the focus highlight.
            if (t.ReadOnly)
            {
                t.BackColor = CampoReadOnly;
                t.ForeColor = Tinta;
                return;
            }
            // Only the default Window background is replaced. A colour chosen in the designer is
            // kept.
            if (t.BackColor == SystemColors.Window) { t.BackColor = Superficie; t.ForeColor = Tinta; }
            if (modo == ModoEstilo.Toque) return;
            // Campo em foco ganha fundo de destaque. The handlers and the normal background are
            // taken once, so styling again while the field has focus keeps them.
            if (!CamposEstilizados.TryGetValue(t, out _))
            {
                CamposEstilizados.Add(t, null);
                Color fundoNormal = t.BackColor;
                t.Enter += (s, e) => t.BackColor = CampoFoco;
                t.Leave += (s, e) => t.BackColor = fundoNormal;
            }
            if (t.Focused) t.BackColor = CampoFoco;
        }

        private static void EstilizarCombo(ComboBox cb)
        {
            cb.FlatStyle = FlatStyle.Flat;
            if (cb.BackColor == SystemColors.Window) { cb.BackColor = Superficie; cb.ForeColor = Tinta; }
        }

        private static void EstilizarLista(ListBox lb)
        {
            lb.BorderStyle = BorderStyle.FixedSingle;
            if (lb.BackColor == SystemColors.Window) { lb.BackColor = Superficie; lb.ForeColor = Tinta; }
        }

        /// <summary>
        /// Estilo padrão das grades do PDV (<c>DataGridView</c>): navy no cabeçalho, zebrado suave no corpo,
        /// seleção em navy com texto branco.</summary>
        public static void EstilizarGrade(DataGridView g)
        {
            // With header visual styles on, Windows draws the column headers itself and the header
            // colours below are ignored.
            g.EnableHeadersVisualStyles = false;
            g.BorderStyle               = BorderStyle.None;
            g.BackgroundColor           = GradeFundo;
            g.GridColor                 = GradeLinha;
            g.CellBorderStyle           = DataGridViewCellBorderStyle.SingleHorizontal;
            g.RowHeadersVisible         = false;

            g.ColumnHeadersDefaultCellStyle.BackColor          = Navy;
            g.ColumnHeadersDefaultCellStyle.ForeColor          = Color.White;
            g.ColumnHeadersDefaultCellStyle.SelectionBackColor = Navy;
            g.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.White;
            g.ColumnHeadersDefaultCellStyle.Alignment          = DataGridViewContentAlignment.MiddleCenter;

            g.DefaultCellStyle.BackColor          = Superficie;
            g.DefaultCellStyle.ForeColor          = Tinta;
            g.DefaultCellStyle.SelectionBackColor = GradeSelecao;
            g.DefaultCellStyle.SelectionForeColor = GradeSelecaoTexto;

            g.AlternatingRowsDefaultCellStyle.BackColor          = GradeZebra;
            g.AlternatingRowsDefaultCellStyle.SelectionBackColor = GradeSelecao;
            g.AlternatingRowsDefaultCellStyle.SelectionForeColor = GradeSelecaoTexto;

            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        // ----- Rótulos e marcáveis (CheckBox e RadioButton) --------------------------------

        private static void EstilizarRotulo(Label l)
        {
            // A label whose text colour was set in the designer is left alone.
            if (l.ForeColor != SystemColors.ControlText) return;
            l.ForeColor = FundoEscuro(l) ? Color.White : Tinta;
        }

        private static void EstilizarMarcavel(Control c)
        {
            if (c.ForeColor != SystemColors.ControlText) return;
            c.ForeColor = FundoEscuro(c) ? Color.White : Tinta;
        }

        /// <summary>Indica se o fundo efetivo do controle é escuro.</summary>
        private static bool FundoEscuro(Control c)
        {
            // Sobe pelos donos até achar uma cor de fundo não transparente.
            Color fundo = SystemColors.Control;
            // Walks up the parents to the first opaque background. With none found,
            // SystemColors.Control is used.
            for (Control dono = c; dono != null; dono = dono.Parent)
            {
                if (dono.BackColor.A > 0 && dono.BackColor != Color.Transparent)
                {
                    fundo = dono.BackColor;
                    break;
                }
            }
            // The threshold here is 0.5, while buttons use 0.55.
            return Luminancia(fundo) < 0.5;
        }

        /// <summary>Luminância da cor: 0 = preto, 1 = branco.</summary>
        private static double Luminancia(Color cor)
        {
            // Weights 0.299, 0.587 and 0.114 per channel. Navy (35, 50, 82) gives about 0.19.
            return (0.299 * cor.R + 0.587 * cor.G + 0.114 * cor.B) / 255.0;
        }

        /// <summary>
        /// Cabeçalho padrão das telas do PDV: painel navy, título em branco e, opcionalmente, uma régua na cor de acento.
        /// Os parâmetros nulos são ignorados.
        /// </summary>
        public static void EstilizarCabecalho(Panel painel, Label titulo, Panel regua = null)
        {
            if (painel != null) painel.BackColor = Navy;
            if (titulo != null) titulo.ForeColor = Color.White;
            if (regua != null) regua.BackColor = Acento;
        }

        private static Color Clarear(Color cor, double fator)
        {
            // Moves each channel the given fraction toward 255 and keeps alpha. R = 33 with 0.12
            // gives 33 + 222 × 0.12 = 59.64, rounded to 60.
            return Color.FromArgb(cor.A,
                Limitar(cor.R + (255 - cor.R) * fator),
                Limitar(cor.G + (255 - cor.G) * fator),
                Limitar(cor.B + (255 - cor.B) * fator));
        }

        private static Color Escurecer(Color cor, double fator)
        {
            // Scales each channel down by the fraction and keeps alpha. R = 33 with 0.14 gives
            // 28.38, rounded to 28.
            return Color.FromArgb(cor.A,
                Limitar(cor.R * (1 - fator)),
                Limitar(cor.G * (1 - fator)),
                Limitar(cor.B * (1 - fator)));
        }

        private static int Limitar(double valor)
        {
            if (valor < 0) return 0;
            if (valor > 255) return 255;
            // Math.Round rounds halves to even, so 28.5 becomes 28.
            return (int)Math.Round(valor);
        }
    }
}
