using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro.Touch
{
    /// <summary>
    /// Touch keypad (digits, Limpar, Apagar) that types into the TextBox in Alvo. Used by
    /// FormTouchLiberacao and FormTecladoTouch, which have no keyboard on the kiosk.
    /// </summary>
    public class TecladoNumericoTouch : TableLayoutPanel
    {
        /// <summary>
        /// Box that receives the keys. The form sets it when a box gets focus; null ignores the
        /// keys.
        /// </summary>
        public TextBox Alvo { get; set; }

        public TecladoNumericoTouch()
        {
            string[] teclas = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "Limpar", "0", "Apagar" };

            this.BackColor = Color.FromArgb(238, 241, 246);
            this.ColumnCount = 3;
            this.RowCount = 4;
            for (int i = 0; i < 3; i++)
            {
                this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            }
            for (int i = 0; i < 4; i++)
            {
                this.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            }

            for (int i = 0; i < teclas.Length; i++)
            {
                Button botao = new Button();
                botao.BackColor = Color.White;
                botao.Cursor = Cursors.Hand;
                botao.Dock = DockStyle.Fill;
                botao.FlatAppearance.BorderColor = Color.FromArgb(207, 215, 228);
                botao.FlatStyle = FlatStyle.Flat;
                botao.Font = new Font("Segoe UI", teclas[i].Length > 1 ? 12F : 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                botao.ForeColor = teclas[i].Length > 1 ? Color.FromArgb(178, 58, 50) : Color.FromArgb(35, 50, 82);
                botao.Margin = new Padding(5);
                botao.Name = "btnTecla" + teclas[i];
                botao.TabStop = false;
                botao.Tag = teclas[i];
                botao.Text = teclas[i];
                botao.UseVisualStyleBackColor = false;
                botao.Click += Tecla_Click;
                this.Controls.Add(botao, i % 3, i / 3);
            }
        }

        private void Tecla_Click(object sender, EventArgs e)
        {
            if (Alvo == null)
            {
                return;
            }

            string tecla = (string)((Button)sender).Tag;
            if (tecla == "Limpar")
            {
                Alvo.Text = "";
            }
            else if (tecla == "Apagar")
            {
                if (Alvo.Text.Length > 0)
                {
                    Alvo.Text = Alvo.Text.Substring(0, Alvo.Text.Length - 1);
                    // Setting Text puts the caret at the start; the next digit goes at the end.
                    Alvo.SelectionStart = Alvo.Text.Length;
                }
            }
            // Like typing: the digit replaces the selection (the code selected after a refusal)
            // and MaxLength holds.
            else if (Alvo.Text.Length - Alvo.SelectionLength < Alvo.MaxLength)
            {
                Alvo.SelectedText = tecla;
            }

            Alvo.Focus();
        }
    }
}
