/*
 * Tests the colour theme, the percent and value discount form, the restyling of a focused field,
 * the CPF form and an icon loaded from resources. PaletaTema.Atual is static state shared by every
 * form, so the theme test resets it in a finally block. The form tests find controls by name and
 * move ActiveControl to trigger the handlers that run when a field loses focus. The discount test
 * switches the thread culture to pt-BR for comma decimals and restores it afterwards.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ConfigPdv;
using SylaTro;
using SylaTro.Components;
using Xunit;

namespace Pdv.Tests
{
    [Collection("Pdv")]
    public class TemaTests
    {
        /// <summary>
        /// Blue shades that every theme other than padrao has to recolor.
        /// </summary>
        private static readonly Color[] Azuis =
        {
            Color.FromArgb(35, 50, 82), Color.FromArgb(46, 66, 112), Color.FromArgb(90, 118, 168),
            Color.FromArgb(154, 170, 200), Color.FromArgb(213, 221, 233), Color.FromArgb(238, 241, 246),
            Color.FromArgb(207, 215, 228), Color.FromArgb(65, 86, 138)
        };

        /// <summary>
        /// Colours that no theme may change: white, transparent, the system control colour, the
        /// green, red and amber accents, and a light grey.
        /// </summary>
        private static readonly Color[] Outras =
        {
            Color.White, Color.Transparent, SystemColors.Control, Color.FromArgb(33, 140, 88),
            Color.FromArgb(178, 58, 50), Color.FromArgb(245, 176, 43), Color.FromArgb(225, 225, 225)
        };

        [Fact]
        public void TemaRecoloreAzuisEPadraoNaoMudaNada()
        {
            try
            {
                // Covers every TemaPdv value, padrao included.
                foreach (TemaPdv tema in Enum.GetValues(typeof(TemaPdv)))
                {
                    PaletaTema.Atual = tema;
                    foreach (Color cor in Azuis)
                    {
                        // Under padrao the result must be the identical Color value; the other
                        // themes only need a different ARGB.
                        if (tema == TemaPdv.padrao) Assert.True(PaletaTema.Aplicar(cor) == cor);
                        else Assert.NotEqual(cor.ToArgb(), PaletaTema.Aplicar(cor).ToArgb());
                    }
                    // EstiloPdv compares with ==, so a colour left alone must come back as the same value.
                    foreach (Color cor in Outras)
                        Assert.True(PaletaTema.Aplicar(cor) == cor, tema + " " + cor);
                }

                // The form takes the theme in its constructor: the navy header becomes petrol,
                // with the same lightness, and the green button stays green.
                PaletaTema.Atual = TemaPdv.Petroleo;
                // The theme has to be set before the constructor runs, because the form takes its
                // colours there.
                using (FormDesconto frm = new FormDesconto(80m))
                {
                    Color cabecalho = frm.Controls.Find("pnlCabecalho", true)[0].BackColor;
                    // Hue is in degrees, so the header has to fall within 180 to 196.
                    Assert.InRange(cabecalho.GetHue(), 180f, 196f);
                    Assert.Equal(Azuis[0].GetBrightness(), cabecalho.GetBrightness(), 2);
                    // Compared by ARGB, so a named colour with the same channels still passes.
                    Assert.Equal(Color.FromArgb(33, 140, 88).ToArgb(), frm.Controls.Find("btnConfirmar", true)[0].BackColor.ToArgb());
                }
            }
            finally
            {
                // Puts the default theme back so later tests in the collection build untouched
                // forms.
                PaletaTema.Atual = TemaPdv.padrao;
            }
        }

        [Fact]
        public void TelaAbreComIconeDoResx()
        {
            // FormConta reads "$this.Icon" through ComponentResourceManager(typeof(FormConta)).
            using (FormConta frm = new FormConta())
                Assert.Equal(new Size(16, 16), frm.Icon.Size);
        }

        [Fact]
        public void DescontoEmPercentualEEmValor()
        {
            CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
            // With pt-BR the comma is the decimal separator, so "12,5" parses and values are shown
            // as "10,00".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                using (FormDesconto frm = new FormDesconto(80m))
                {
                    // The form is shown so that changing ActiveControl raises the focus events the
                    // recalculation depends on.
                    frm.Show();
                    TextBox percentual = (TextBox)frm.Controls.Find("txtPercentual", true)[0];
                    TextBox valor = (TextBox)frm.Controls.Find("txtValor", true)[0];

                    // Leaving each box recomputes the other one.
                    frm.ActiveControl = percentual;
                    percentual.Text = "12,5";
                    frm.ActiveControl = valor;
                    // 12.5% of 80 is 10, written back to the value box as "10,00".
                    Assert.Equal(12.5m, frm.pordes);
                    Assert.Equal(10m, frm.desconto);
                    Assert.Equal("10,00", valor.Text);

                    valor.Text = "20";
                    frm.ActiveControl = percentual;
                    Assert.Equal(20m, frm.desconto);
                    // 20 out of 80 is 25%.
                    Assert.Equal(25m, frm.pordes);

                    ((Button)frm.Controls.Find("btnConfirmar", true)[0]).PerformClick();
                    // Confirming keeps the discount typed last.
                    Assert.True(frm.confirmado);
                    Assert.Equal(20m, frm.desconto);
                }

                // Passar de volta pelo percentual sem mudá-lo mantém o valor digitado.
                using (FormDesconto frm = new FormDesconto(1000m))
                {
                    frm.Show();
                    TextBox percentual = (TextBox)frm.Controls.Find("txtPercentual", true)[0];
                    TextBox valor = (TextBox)frm.Controls.Find("txtValor", true)[0];
                    frm.ActiveControl = valor;
                    valor.Text = "1,23";
                    // 1.23 out of 1000 is 0.123%, shown rounded as "0,12".
                    frm.ActiveControl = percentual;
                    Assert.Equal("0,12", percentual.Text);
                    frm.ActiveControl = valor;
                    // Applying the rounded 0.12% again would give 1.20, so the typed 1.23 has to
                    // survive the unchanged percent box.
                    Assert.Equal(1.23m, frm.desconto);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }

        [Fact]
        public void CampoComFocoEstilizadoDeNovoVoltaAoFundoNormal()
        {
            using (FormDesconto frm = new FormDesconto(80m))
            {
                frm.Show();
                TextBox percentual = (TextBox)frm.Controls.Find("txtPercentual", true)[0];
                TextBox valor = (TextBox)frm.Controls.Find("txtValor", true)[0];
                frm.ActiveControl = valor;
                frm.ActiveControl = percentual;
                // percentual now has focus, so its background shows the focus colour and valor
                // shows the normal one.
                Color normal = valor.BackColor;
                Assert.NotEqual(normal, percentual.BackColor);

                // Restyling while percentual is focused must not record the focus colour as its
                // normal colour; otherwise the field keeps it after losing focus.
                EstiloPdv.Aplicar(frm);
                frm.ActiveControl = valor;
                Assert.Equal(normal, percentual.BackColor);
            }
        }

        [Fact]
        public void CpfComTamanhoInvalidoRecusado()
        {
            using (FormCpf frm = new FormCpf())
            using (System.Windows.Forms.Timer fechaAviso = new System.Windows.Forms.Timer { Interval = 200 })
            {
                // The warning is a modal MessageBox: the timer closes it and records its text.
                string aviso = null;
                // The MessageBox is modal, and this timer still ticks inside its message loop, so
                // it can record the title and close it.
                fechaAviso.Tick += (s, e) =>
                {
                    foreach (Form aberto in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Only this thread's forms: other test classes may have windows open.
                        if (aberto == frm || aberto.InvokeRequired) continue;
                        aviso = aberto.Text;
                        aberto.Close();
                    }
                };
                fechaAviso.Start();
                frm.Show();
                MaskedTextBox campo = (MaskedTextBox)frm.Controls.Find("txtValor", true)[0];
                Button confirmar = (Button)frm.Controls.Find("btnConfimar", true)[0];

                // Seven digits is the wrong length: a warning appears, valor stays empty and the
                // form stays open.
                campo.Text = "1234567";
                confirmar.PerformClick();
                Assert.Equal("Aviso", aviso);
                Assert.Equal("", frm.valor);
                Assert.True(frm.Visible);

                // An eleven-digit number is accepted and copied to valor.
                campo.Text = "52998224725";
                confirmar.PerformClick();
                Assert.Equal("52998224725", frm.valor);
            }
        }
    }
}
