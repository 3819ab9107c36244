/*
 * Collects a destination tab and a quantity for one line and checks them against the line quantity
 * given to the constructor. The outcome is exposed through the public confirmado, comanda and
 * quant fields. Confirm writes all three only after both checks pass. Escape and Cancel go through
 * Sair, which resets them, so a caller that sees confirmado false also sees zeros. Nothing is
 * saved here.
 */
using SylaTro.Components;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Asks the destination tab and how much of the line moves there, from more than zero up to
    /// the line's quantity. The caller reads confirmado, comanda and quant; the source tab is not
    /// known here.
    /// </summary>
    public class FormTransferenciaProduto : Form
    {
        public bool confirmado = false;
        public int comanda = 0;
        public decimal quant = 0;

        /// <summary>
        /// The upper limit for the quantity, and also the value the field starts with.
        /// </summary>
        private decimal quantAtual;
        private MascaraMoedaTextBox mascaraQuant;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label label1;
        private TextBox txtComanda;
        private Label label2;
        private TextBox txtQuant;
        private Button btnConfirmar;
        private Button btnCancelar;

        public FormTransferenciaProduto(decimal quantAtual)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.quantAtual = quantAtual;
            mascaraQuant = new MascaraMoedaTextBox(txtQuant, 3);
            // The whole line is offered; Math.Round keeps the three places the mask shows.
            txtQuant.Text = Math.Round(quantAtual, 3).ToString("N3");
            // The label shows the limit: for example, quantAtual 2.5 reads as 2.500 under a
            // culture that uses a dot separator.
            label2.Text = "Quantidade (máx. " + quantAtual.ToString("N3") + ")";
        }

        private void FormTransferenciaProduto_KeyDown(object sender, KeyEventArgs e)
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
            // Enter moves on from a text box rather than confirming. On Confirm or Cancel it is
            // left to the button's own click.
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
                Sair();
                return;
            }
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Only digits and control keys such as Backspace reach txtComanda. txtQuant is not wired
        /// to this handler.
        /// </summary>
        private void txtComanda_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            int destino;
            // MaxLength 9 keeps a typed number below int.MaxValue, and zero is refused the same
            // way as an empty field.
            if (!int.TryParse(txtComanda.Text, out destino) || destino <= 0)
            {
                MessageBox.Show("Comanda inválida", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtComanda.Focus();
                return;
            }
            decimal valor = mascaraQuant.ObterValor();
            // The range excludes zero and includes the line quantity. With quantAtual 2.5,
            // entering 2.5 moves the whole line and 0.001 passes, while 3 or 0 is refused and the
            // field is selected for retyping.
            if (valor <= 0 || valor > quantAtual)
            {
                MessageBox.Show("Quantidade inválida", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtQuant.Focus();
                txtQuant.SelectAll();
                return;
            }
            comanda = destino;
            quant = valor;
            confirmado = true;
            Close();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            Sair();
        }

        /// <summary>
        /// Shared exit for Escape and Cancel. It clears the outputs so that no values from an
        /// unconfirmed entry reach the caller.
        /// </summary>
        private void Sair()
        {
            confirmado = false;
            comanda = 0;
            quant = 0;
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

        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            label1 = new Label();
            txtComanda = new TextBox();
            label2 = new Label();
            txtQuant = new TextBox();
            btnConfirmar = new Button();
            btnCancelar = new Button();
            pnlCabecalho.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 66);
            label1.Name = "label1";
            label1.Size = new Size(124, 17);
            label1.TabIndex = 0;
            label1.Text = "Comanda destino";
            // 
            // txtComanda
            // 
            txtComanda.BorderStyle = BorderStyle.FixedSingle;
            txtComanda.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtComanda.Location = new Point(15, 86);
            txtComanda.MaxLength = 9;
            txtComanda.Name = "txtComanda";
            txtComanda.Size = new Size(292, 27);
            txtComanda.TabIndex = 1;
            txtComanda.KeyPress += txtComanda_KeyPress;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.Location = new Point(12, 122);
            label2.Name = "label2";
            label2.Size = new Size(84, 17);
            label2.TabIndex = 2;
            label2.Text = "Quantidade";
            // 
            // txtQuant
            // 
            txtQuant.BorderStyle = BorderStyle.FixedSingle;
            txtQuant.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtQuant.Location = new Point(15, 142);
            txtQuant.Name = "txtQuant";
            txtQuant.Size = new Size(292, 27);
            txtQuant.TabIndex = 3;
            txtQuant.TextAlign = HorizontalAlignment.Right;
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = Color.SeaGreen;
            btnConfirmar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = SystemColors.Control;
            btnConfirmar.Location = new Point(15, 190);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new Size(138, 40);
            btnConfirmar.TabIndex = 4;
            btnConfirmar.Text = "Confirmar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.BackColor = Color.FromArgb(94, 107, 130);
            btnCancelar.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnCancelar.ForeColor = SystemColors.Control;
            btnCancelar.Location = new Point(169, 190);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(138, 40);
            btnCancelar.TabIndex = 5;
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
            pnlCabecalho.Size = new Size(322, 52);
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
            lblCabecalho.Size = new Size(200, 25);
            lblCabecalho.TabIndex = 0;
            lblCabecalho.Text = "Transferir Produto";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(322, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormTransferenciaProduto
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(322, 244);
            Controls.Add(btnCancelar);
            Controls.Add(btnConfirmar);
            Controls.Add(txtQuant);
            Controls.Add(label2);
            Controls.Add(txtComanda);
            Controls.Add(label1);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormTransferenciaProduto";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Transferir Produto";
            KeyDown += FormTransferenciaProduto_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
