/*
 * Runs the register closing. On load it fetches the expected total for each payment method and
 * builds one currency box per total inside pnlValores. On confirm it copies the typed amounts into
 * those totals, records the closing and prints the report for the returned id. The totais and
 * valores lists are paired by index, so the confirm loop relies on MontarValores returning the
 * boxes in the same order and count as totais. Printing is reached only after the closing has been
 * stored without an exception.
 */
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Impressao;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Closing: the amount counted for each payment method is recorded, the register closed and
    /// the closing report printed. The expected totals are shown only with cfg.totalFechamento;
    /// otherwise the count is blind. Escape leaves the register open.
    /// </summary>
    public class FormFechamento : Form
    {
        /// <summary>
        /// caixa and usuario feed both the DAL calls and the printed report; conta is used only in
        /// FechamentoCaixa.
        /// </summary>
        private TSM005 caixa;
        private TSLC004 usuario;
        private TSCI031 conta;
        private List<TotCaixa> totais = new List<TotCaixa>();
        private List<MascaraMoedaTextBox> valores = new List<MascaraMoedaTextBox>();

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Panel pnlValores;
        private Button btnConfirmar;
        private Button btnCancelar;

        public FormFechamento(TSM005 caixa, TSLC004 usuario, TSCI031 conta)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.caixa = caixa;
            this.usuario = usuario;
            this.conta = conta;
        }

        private void FormFechamento_Load(object sender, EventArgs e)
        {
            try
            {
                // On failure the message is shown and the form stays open; if this first call
                // throws, both lists keep their empty starting values.
                totais = CaixaDAL.TotaisCaixa(caixa, isSangria: false);
                valores = FormSangria.MontarValores(pnlValores, totais, Program.cfg.totalFechamento == 1);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Arrow keys walk the tab order, entering nested controls and wrapping at the ends, so the
        /// operator can move between the boxes inside pnlValores without Tab. Enter also moves
        /// forward except on a button, where the button's own click applies.
        /// </summary>
        private void FormFechamento_KeyDown(object sender, KeyEventArgs e)
        {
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
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < totais.Count; i++)
            {
                // Each typed amount overwrites the expected value in the same TotCaixa object, so
                // from here on totais holds the counted figures.
                totais[i].valor = valores[i].ObterValor();
            }
            long id;
            try
            {
                // Every method goes in, zero ones included, so the report lists each count.
                id = CaixaDAL.FechamentoCaixa(caixa, usuario, totais, conta);
            }
            catch (Exception ex)
            {
                // A failed closing keeps the form open with the typed amounts, so the operator can
                // retry or cancel.
                MessageBox.Show(ex.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                ImpressaoFechamento.ImprimirFechamento(usuario, caixa, id);
            }
            catch (Exception ex)
            {
                // The register is already closed; only the report is missing.
                MessageBox.Show("Erro ao imprimir o fechamento: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Close();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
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

        /// <summary>
        /// KeyPreview lets FormFechamento_KeyDown see keys before the focused box. With no border
        /// the form has no close box, so Escape and the two buttons close it.
        /// </summary>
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
            lblCabecalho.Text = "Fechamento de Caixa";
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
            // FormFechamento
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
            Name = "FormFechamento";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Fechamento de Caixa";
            Load += FormFechamento_Load;
            KeyDown += FormFechamento_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
