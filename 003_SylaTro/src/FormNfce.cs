/*
 * Edits the stored NFC-e numbering. On Load it reads one numbering record through NfceDAL, shows
 * its series read-only, and shows its number and batch in editable fields that accept only digits.
 * On Confirmar it checks both values, writes them back into the same record and saves it. A
 * successful save sets DialogResult to OK before closing, while Escape or Cancelar close without
 * saving. Enter walks through the fields until it reaches the buttons, where the button takes the
 * key itself.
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
    /// NFC-e numbering of the current company and series: the next number and the last batch.
    /// The series is shown only; it comes from the settings (cfg.serie) and picks the row.
    /// </summary>
    public class FormNfce : Form
    {
        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label lblSerie;
        private TextBox txtSerie;
        private Label lblNumero;
        private TextBox txtNumero;
        private Label lblLote;
        private TextBox txtLote;
        private Button btnConfirmar;
        private Button btnCancelar;

        /// <summary>
        /// Load fills this record and btnConfirmar_Click saves it, so Confirmar relies on Load
        /// having run first; its serie is never changed in this form.
        /// </summary>
        private NFCE numeracao;

        public FormNfce()
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
        }

        private void FormNfce_Load(object sender, EventArgs e)
        {
            numeracao = NfceDAL.BuscarNumeracao();
            txtSerie.Text = numeracao.serie.ToString();
            txtNumero.Text = numeracao.numero.ToString();
            txtLote.Text = numeracao.lote.ToString();
        }

        private void FormNfce_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a text box moves focus forward, wrapping at the end; on a button it is left
            // alone so the button can be pressed.
            if (e.KeyCode == Keys.Return && !(ActiveControl is Button))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, true, true, true, true);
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

        /// <summary>
        /// Both txtNumero and txtLote use this handler. Control characters pass so Backspace keeps
        /// working. Pasted text is not filtered here, and Confirmar's TryParse rejects anything
        /// that is not numeric.
        /// </summary>
        private void txtNumero_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and control keys.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// With MaxLength 9 the largest value that can be typed is 999999999, which fits in an int,
        /// so TryParse fails only on empty or pasted text. For example, a number of "0" is refused
        /// while a batch of "0" is accepted.
        /// </summary>
        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            // The number starts at 1; the batch may be 0 (no batch sent yet).
            if (!int.TryParse(txtNumero.Text, out int numero) || numero < 1)
            {
                MessageBox.Show("Número inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                txtNumero.Focus();
                return;
            }
            if (!int.TryParse(txtLote.Text, out int lote) || lote < 0)
            {
                MessageBox.Show("Lote inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                txtLote.Focus();
                return;
            }

            try
            {
                // The values go into numeracao before saving, so if AlterarNumeracao throws, the
                // record already holds them and the form stays open to retry or cancel.
                numeracao.numero = numero;
                numeracao.lote = lote;
                NfceDAL.AlterarNumeracao(numeracao);
                DialogResult = DialogResult.OK;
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            lblSerie = new Label();
            txtSerie = new TextBox();
            lblNumero = new Label();
            txtNumero = new TextBox();
            lblLote = new Label();
            txtLote = new TextBox();
            btnConfirmar = new Button();
            btnCancelar = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // lblSerie
            // 
            lblSerie.AutoSize = true;
            lblSerie.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblSerie.Location = new Point(12, 64);
            lblSerie.Name = "lblSerie";
            lblSerie.Size = new Size(56, 25);
            lblSerie.TabIndex = 0;
            lblSerie.Text = "Série";
            // 
            // txtSerie
            // 
            txtSerie.BorderStyle = BorderStyle.FixedSingle;
            txtSerie.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtSerie.Location = new Point(12, 92);
            txtSerie.Name = "txtSerie";
            txtSerie.ReadOnly = true;
            txtSerie.Size = new Size(292, 33);
            txtSerie.TabIndex = 1;
            txtSerie.TabStop = false;
            txtSerie.TextAlign = HorizontalAlignment.Right;
            // 
            // lblNumero
            // 
            lblNumero.AutoSize = true;
            lblNumero.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblNumero.Location = new Point(12, 136);
            lblNumero.Name = "lblNumero";
            lblNumero.Size = new Size(201, 25);
            lblNumero.TabIndex = 2;
            lblNumero.Text = "Próximo Número";
            // 
            // txtNumero
            // 
            txtNumero.BorderStyle = BorderStyle.FixedSingle;
            txtNumero.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtNumero.Location = new Point(12, 164);
            txtNumero.MaxLength = 9;
            txtNumero.Name = "txtNumero";
            txtNumero.Size = new Size(292, 33);
            txtNumero.TabIndex = 3;
            txtNumero.TextAlign = HorizontalAlignment.Right;
            txtNumero.KeyPress += txtNumero_KeyPress;
            // 
            // lblLote
            // 
            lblLote.AutoSize = true;
            lblLote.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblLote.Location = new Point(12, 208);
            lblLote.Name = "lblLote";
            lblLote.Size = new Size(51, 25);
            lblLote.TabIndex = 4;
            lblLote.Text = "Lote";
            // 
            // txtLote
            // 
            txtLote.BorderStyle = BorderStyle.FixedSingle;
            txtLote.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtLote.Location = new Point(12, 236);
            txtLote.MaxLength = 9;
            txtLote.Name = "txtLote";
            txtLote.Size = new Size(292, 33);
            txtLote.TabIndex = 5;
            txtLote.TextAlign = HorizontalAlignment.Right;
            txtLote.KeyPress += txtNumero_KeyPress;
            // 
            // btnConfirmar
            // 
            btnConfirmar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfirmar.Location = new Point(12, 290);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new Size(138, 40);
            btnConfirmar.TabIndex = 6;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = true;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnCancelar.Location = new Point(166, 290);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(138, 40);
            btnCancelar.TabIndex = 7;
            btnCancelar.Text = "Cancelar";
            btnCancelar.UseVisualStyleBackColor = true;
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
            pnlCabecalho.Size = new Size(316, 52);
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
            lblCabecalho.Size = new Size(160, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Numeração NFC-e";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(316, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormNfce
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(316, 342);
            Controls.Add(btnCancelar);
            Controls.Add(btnConfirmar);
            Controls.Add(txtLote);
            Controls.Add(lblLote);
            Controls.Add(txtNumero);
            Controls.Add(lblNumero);
            Controls.Add(txtSerie);
            Controls.Add(lblSerie);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormNfce";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Numeração NFC-e";
            Load += FormNfce_Load;
            KeyDown += FormNfce_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
