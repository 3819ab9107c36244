/*
 * Takes a positive cash amount from a masked text box. On confirmation it passes the amount to
 * CaixaDAL.SuplementoCaixa, together with the register, the operator and the note received in the
 * constructor. Those three values are kept in fields for that one call. Key handling runs at form
 * level through KeyPreview, so Enter, the arrows and Escape act before the focused control sees
 * them. A failed save leaves the form open for another try.
 */
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Records cash added to the open register. Nothing is handed back; Escape records nothing.
    /// </summary>
    public class FormSuplemento : Form
    {
        private TSM005 caixa;
        private TSLC004 usuario;
        private string obs;
        /// <summary>
        /// Wraps txtValor, and the amount is read back through ObterValor rather than parsed from
        /// Text.
        /// </summary>
        private MascaraMoedaTextBox mascaraValor;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblOperador;
        private Label label1;
        private TextBox txtValor;
        private Button btnConfirmar;
        private Button btnCancelar;

        public FormSuplemento(TSM005 caixa, TSLC004 usuario, string obs)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.caixa = caixa;
            this.usuario = usuario;
            this.obs = obs;
            mascaraValor = new MascaraMoedaTextBox(txtValor, 2);
            // Reads usuario.nome directly, so the constructor needs a non-null usuario.
            lblOperador.Text = "Operador: " + usuario.nome;
        }

        private void FormSuplemento_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter on the amount confirms; on a button the click fires.
                if (!(ActiveControl is Button))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    btnConfirmar.PerformClick();
                }
                return;
            }
            // The arrows move focus instead of the caret, wrapping around the tab order, so they
            // also move focus out of txtValor.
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
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close();
                return;
            }
            // Alt+F4 gets no close handling here: the key is marked handled and suppressed, so
            // this handler offers only Escape and the two buttons as ways out.
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            decimal valor = mascaraValor.ObterValor();
            // Zero and negative amounts stop here, with focus back on the field, before anything
            // is written.
            if (valor <= 0)
            {
                MessageBox.Show("Informe o valor do suplemento", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtValor.Focus();
                return;
            }
            try
            {
                CaixaDAL.SuplementoCaixa(caixa, usuario, valor, obs);
                // Close comes after the save, so the form goes away only once SuplementoCaixa has
                // returned. On an exception the message shows and the amount stays in the field
                // for a retry.
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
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

        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            lblOperador = new Label();
            label1 = new Label();
            txtValor = new TextBox();
            btnConfirmar = new Button();
            btnCancelar = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // lblOperador
            // 
            lblOperador.AutoSize = true;
            lblOperador.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblOperador.Location = new Point(12, 64);
            lblOperador.Name = "lblOperador";
            lblOperador.Size = new Size(80, 20);
            lblOperador.TabIndex = 0;
            lblOperador.Text = "Operador:";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 94);
            label1.Name = "label1";
            label1.Size = new Size(175, 25);
            label1.TabIndex = 1;
            label1.Text = "Valor do Suplemento";
            // 
            // txtValor
            // 
            txtValor.BorderStyle = BorderStyle.FixedSingle;
            txtValor.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtValor.Location = new Point(12, 122);
            txtValor.Name = "txtValor";
            txtValor.Size = new Size(342, 33);
            txtValor.TabIndex = 2;
            txtValor.TextAlign = HorizontalAlignment.Right;
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = Color.SeaGreen;
            btnConfirmar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = SystemColors.Control;
            btnConfirmar.Location = new Point(12, 176);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new Size(163, 40);
            btnConfirmar.TabIndex = 3;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.BackColor = Color.FromArgb(94, 107, 130);
            btnCancelar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnCancelar.ForeColor = SystemColors.Control;
            btnCancelar.Location = new Point(191, 176);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(163, 40);
            btnCancelar.TabIndex = 4;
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
            pnlCabecalho.Size = new Size(366, 52);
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
            lblCabecalho.Size = new Size(180, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Suplemento";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(366, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormSuplemento
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(366, 230);
            Controls.Add(btnCancelar);
            Controls.Add(btnConfirmar);
            Controls.Add(txtValor);
            Controls.Add(label1);
            Controls.Add(lblOperador);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSuplemento";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Suplemento";
            KeyDown += FormSuplemento_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
