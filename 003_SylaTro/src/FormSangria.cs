/*
 * On Load it fetches one TotCaixa per payment method for the given caixa from CaixaDAL (sangria
 * flag set) and builds one money box per entry. totais and valores are parallel lists matched by
 * index. Confirmar copies each box's value into its TotCaixa, keeps the positive ones and passes
 * them to CaixaDAL.SangriaCaixa with the user, note and account. The form closes only when that
 * call returns. Load or save errors appear in a message box and leave the form open. KeyDown, seen
 * first because of KeyPreview, moves focus with the arrows and Enter.
 */
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Withdrawal: one amount per immediate-payment method. Only the methods given an amount are
    /// recorded. Nothing is handed back; Escape records nothing.
    /// </summary>
    public class FormSangria : Form
    {
        /// <summary>
        /// Used at Load for the totals; it, usuario, obs and conta are passed unchanged to
        /// SangriaCaixa.
        /// </summary>
        private TSM005 caixa;
        private TSLC004 usuario;
        private string obs;
        private TSCI031 conta;
        /// <summary>
        /// Starts empty, so if Load fails the confirm loop runs zero times and shows the warning
        /// instead of failing on null.
        /// </summary>
        private List<TotCaixa> totais = new List<TotCaixa>();
        /// <summary>
        /// Index i edits totais[i]; both lists come from the same Load.
        /// </summary>
        private List<MascaraMoedaTextBox> valores = new List<MascaraMoedaTextBox>();

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Panel pnlValores;
        private Button btnConfirmar;
        private Button btnCancelar;

        public FormSangria(TSM005 caixa, TSLC004 usuario, string obs, TSCI031 conta)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.caixa = caixa;
            this.usuario = usuario;
            this.obs = obs;
            this.conta = conta;
        }

        private void FormSangria_Load(object sender, EventArgs e)
        {
            try
            {
                totais = CaixaDAL.TotaisCaixa(caixa, isSangria: true);
                // With false, no expected totals are shown and each method name gets a 250-wide
                // label.
                valores = MontarValores(pnlValores, totais, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// One row per payment method: its name, the expected total when mostrarTotal, and a money
        /// box named "txtValor" plus the method code. The boxes come back in the order of totais.
        /// Shared with FormFechamento.
        /// </summary>
        internal static List<MascaraMoedaTextBox> MontarValores(Panel painel, List<TotCaixa> totais, bool mostrarTotal)
        {
            List<MascaraMoedaTextBox> mascaras = new List<MascaraMoedaTextBox>();
            // Rows are 40 pixels apart: the third row's box is at y 80 and its labels at y 85.
            int y = 0;
            foreach (TotCaixa total in totais)
            {
                painel.Controls.Add(new Label
                {
                    AutoEllipsis = true,
                    AutoSize = false,
                    Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0),
                    Location = new Point(0, y + 5),
                    Size = new Size(mostrarTotal ? 160 : 250, 25),
                    Text = total.descricao
                });
                // With totals shown, the name shrinks to 160 and the total fills x 160–250. Boxes
                // sit at x 260 either way.
                if (mostrarTotal)
                {
                    painel.Controls.Add(new Label
                    {
                        AutoSize = false,
                        Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0),
                        Location = new Point(160, y + 5),
                        Size = new Size(90, 25),
                        Text = total.total.ToString("N2"),
                        TextAlign = ContentAlignment.MiddleRight
                    });
                }
                // For example, method code 3 gives the name "txtValor3". TabIndex equals the row's
                // position, so Tab follows the order of totais.
                TextBox txt = new TextBox
                {
                    BorderStyle = BorderStyle.FixedSingle,
                    Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0),
                    Location = new Point(260, y),
                    Name = "txtValor" + total.codigo,
                    Size = new Size(150, 33),
                    TabIndex = mascaras.Count,
                    TextAlign = HorizontalAlignment.Right
                };
                painel.Controls.Add(txt);
                mascaras.Add(new MascaraMoedaTextBox(txt, 2));
                y += 40;
            }
            // Styling is applied again because the constructor's EstiloPdv.Aplicar ran before
            // these runtime controls existed.
            EstiloPdv.Aplicar(painel);
            return mascaras;
        }

        private void FormSangria_KeyDown(object sender, KeyEventArgs e)
        {
            // SelectNextControl moves among tab stops, including nested ones, and wraps from last
            // to first; Left and Up do the same backwards.
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, true, true, true, true);
                return;
            }
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, false, true, true, true);
                return;
            }
            if (e.KeyCode == Keys.Return)
            {
                // On a button, Enter is left alone so it presses the button; elsewhere it advances
                // focus.
                if (!(ActiveControl is Button))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    SelectNextControl(ActiveControl, true, true, true, true);
                }
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
                return;
            }
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                // Alt+F4 is consumed, so only Escape, Cancelar or a successful Confirmar closes
                // the form.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < totais.Count; i++)
            {
                // Values are written into the TotCaixa objects themselves; a retry after a failed
                // save overwrites them again.
                totais[i].valor = valores[i].ObterValor();
            }
            // SangriaCaixa writes a detail row for every entry, so the zero ones are left out.
            List<TotCaixa> retirados = totais.Where(t => t.valor > 0).ToList();
            // For example, amounts of 50.00, 0 and 20.00 leave two entries; if every amount is
            // zero, nothing is saved.
            if (retirados.Count == 0)
            {
                MessageBox.Show("Informe o valor da sangria", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                // Close runs only when SangriaCaixa returns; on an exception the typed amounts
                // stay for another try.
                CaixaDAL.SangriaCaixa(caixa, usuario, retirados, obs, conta);
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            // Closes without recording anything.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            pnlValores = new Panel();
            btnConfirmar = new Button();
            btnCancelar = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // pnlValores
            // 
            pnlValores.AutoScroll = true;
            pnlValores.Location = new Point(12, 64);
            pnlValores.Name = "pnlValores";
            pnlValores.Size = new Size(436, 250);
            pnlValores.TabIndex = 0;
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = Color.SeaGreen;
            btnConfirmar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = SystemColors.Control;
            btnConfirmar.Location = new Point(12, 326);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new Size(210, 40);
            btnConfirmar.TabIndex = 1;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.BackColor = Color.FromArgb(94, 107, 130);
            btnCancelar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnCancelar.ForeColor = SystemColors.Control;
            btnCancelar.Location = new Point(238, 326);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(210, 40);
            btnCancelar.TabIndex = 2;
            btnCancelar.Text = "Cancelar";
            btnCancelar.UseVisualStyleBackColor = false;
            btnCancelar.Click += btnCancelar_Click;
            // 
            // pnlCabecalho
            // 
            pnlCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            pnlCabecalho.Controls.Add(lblCabecalho);
            pnlCabecalho.Controls.Add(pnlCabecalhoRegua);
            pnlCabecalho.Dock = DockStyle.Top;
            pnlCabecalho.Location = new Point(0, 0);
            pnlCabecalho.Name = "pnlCabecalho";
            pnlCabecalho.Size = new Size(460, 52);
            pnlCabecalho.TabIndex = 100;
            // 
            // lblCabecalho
            // 
            lblCabecalho.AutoSize = true;
            lblCabecalho.BackColor = Color.Transparent;
            lblCabecalho.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblCabecalho.ForeColor = Color.White;
            lblCabecalho.Location = new Point(18, 12);
            lblCabecalho.Name = "lblCabecalho";
            lblCabecalho.Size = new Size(120, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Sangria";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(460, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormSangria
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(460, 380);
            Controls.Add(btnCancelar);
            Controls.Add(btnConfirmar);
            Controls.Add(pnlValores);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSangria";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Sangria";
            Load += FormSangria_Load;
            KeyDown += FormSangria_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
