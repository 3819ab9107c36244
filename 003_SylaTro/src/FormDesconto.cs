/*
 * Lets the operator set a discount on a given total either as a percentage or as an amount,
 * keeping the two in step. Leaving the percentage box recomputes the amount from total, leaving
 * the amount box recomputes the percentage, and both handlers then rewrite the two boxes from the
 * fields through AtualizarValores. Confirm sets confirmado and closes; Cancel and Escape zero
 * pordes and desconto before closing. The caller therefore reads the public fields once the dialog
 * is gone. Both boxes share one key filter that admits digits, one comma and at most two digits
 * after it.
 */
using SylaTro.Components;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro
{
    public class FormDesconto : Form
    {
        /// <summary>
        /// pordes is the percentage and desconto the amount; total, set by the constructor, is the
        /// base both are derived from. confirmado turns true only through btnConfirmar_Click.
        /// </summary>
        public decimal pordes = 0;
        public decimal desconto = 0;
        public decimal total = 0;
        public bool confirmado = false;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label label1;
        private TextBox txtPercentual;
        private TextBox txtValor;
        private Label label2;
        private Button btnConfirmar;
        private Button btnCancelar;

        public FormDesconto(decimal total)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.total = total;
        }

        /// <summary>
        /// Navigation matches the CPF dialog, except that each move selects the new box's text so
        /// typing replaces it. Moving focus off a box fires its Leave handler, which is where
        /// recalculation happens.
        /// </summary>
        private void FormDesconto_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, true, true, true, true);
                SelectAllTextControl();
                return;
            }
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SelectNextControl(ActiveControl, false, true, true, true);
                SelectAllTextControl();
                return;
            }
            if (e.KeyCode == Keys.Return)
            {
                if (!(ActiveControl is Button))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    SelectNextControl(ActiveControl, true, true, true, true);
                    SelectAllTextControl();
                }
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // Escape goes through Sair, so it zeroes the discount just as Cancel does.
                Sair();
                return;
            }
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }


        private void SelectAllTextControl()
        {
            // Buttons are left alone; only a focused TextBox has its text selected.
            if (ActiveControl is TextBox textBox)
            {
                textBox.SelectAll();
            }
        }
        private void AtualizarValores()
        {
            // Both boxes are rewritten with two decimal places, so a typed 10 comes back with two
            // zero decimals.
            this.txtPercentual.Text = this.pordes.ToString("N2");
            this.txtValor.Text = this.desconto.ToString("N2");
        }

        /// <summary>
        /// The two-decimal limit applies only when the caret is after the comma and nothing is
        /// selected. Example: in 12,34 with the caret at the end, SelectionStart 5 is past index 2
        /// and numDecimals is 5 - 2 - 1 = 2, so a third decimal is rejected. With text selected,
        /// the digit replaces the selection and is allowed. A comma is taken only when the text has
        /// none.
        /// </summary>
        private void txtValor_KeyPress(object sender, KeyPressEventArgs e)
        {
            var textBox = (TextBox)sender;
            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            else if (char.IsDigit(e.KeyChar))
            {
                int decimalPointIndex = textBox.Text.IndexOf(',');
                if (decimalPointIndex >= 0 && textBox.SelectionStart > decimalPointIndex)
                {
                    int numDecimals = textBox.Text.Length - decimalPointIndex - 1;
                    int decimalPlaces = 2;
                    if (textBox.SelectionLength == 0 && numDecimals >= decimalPlaces)
                    {
                        e.Handled = true;
                    }
                }
                return;
            }
            else if (e.KeyChar == ',' && !textBox.Text.Contains(","))
            {
                return;
            }
            e.Handled = true;
        }

        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            // Nothing is recomputed here; the focused box's Leave handler runs as the button takes
            // focus, so the fields already hold the last entry.
            confirmado = true;
            Close();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            Sair();
        }
        /// <summary>
        /// Zeroing both fields means a caller that reads them without checking confirmado still
        /// applies no discount.
        /// </summary>
        private void Sair()
        {
            pordes = 0;
            desconto = 0;
            Close();
        }

        private void txtPercentual_Leave(object sender, EventArgs e)
        {
            // On a parse failure the fields are kept, and AtualizarValores below overwrites the
            // bad text with their previous values. An empty box clears both percentage and amount.
            if (!string.IsNullOrEmpty(this.txtPercentual.Text))
            {
                decimal percentual;
                if (decimal.TryParse(this.txtPercentual.Text, out percentual))
                {
                    // Example: total 80.00 at 12.5 gives 10.00. Decimal.Round rounds half to even,
                    // so total 0.50 at 5 gives 0.025, which becomes 0.02. An unchanged percentage
                    // keeps the amount, which may have been typed.
                    if (percentual != this.pordes)
                        this.desconto = Decimal.Round((percentual / 100) * this.total, 2);
                    this.pordes = percentual;
                }
                else
                {
                    MessageBox.Show("Percentual inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.txtPercentual.Focus();
                }
            }
            else
            {
                this.pordes = 0;
                this.desconto = 0;
            }
            AtualizarValores();
        }

        private void txtValor_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtValor.Text))
            {
                decimal valor;
                if (decimal.TryParse(this.txtValor.Text, out valor))
                {
                    this.desconto = valor;
                    // Example: amount 10 on total 80 gives 12.50, and amount 1 on total 3 gives
                    // 33.333… rounded to 33.33. A total of zero gives 0 rather than dividing by
                    // it. The amount itself is stored as typed.
                    this.pordes = (this.total > 0) ? Decimal.Round((valor / this.total) * 100, 2) : 0;
                }
                else
                {
                    MessageBox.Show("Valor inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.txtValor.Focus();
                }
            }
            else
            {
                this.pordes = 0;
                this.desconto = 0;
            }
            AtualizarValores();
        }

        private void FormDesconto_Shown(object sender, EventArgs e)
        {
            // Fills the boxes from whatever the fields hold when the form appears, then selects
            // the focused box's text.
            this.AtualizarValores();
            this.SelectAllTextControl();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, if one was created, before the base form.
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
            this.pnlCabecalho = new System.Windows.Forms.Panel();
            this.lblCabecalho = new System.Windows.Forms.Label();
            this.pnlCabecalhoRegua = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            txtPercentual = new System.Windows.Forms.TextBox();
            txtValor = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            btnConfirmar = new System.Windows.Forms.Button();
            btnCancelar = new System.Windows.Forms.Button();
            pnlCabecalho.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            label1.Location = new System.Drawing.Point(12, 82);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(106, 25);
            label1.TabIndex = 0;
            label1.Text = "Percentual";
            // 
            // txtPercentual
            // 
            txtPercentual.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            txtPercentual.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txtPercentual.Location = new System.Drawing.Point(12, 110);
            txtPercentual.Name = "txtPercentual";
            txtPercentual.Size = new System.Drawing.Size(292, 33);
            txtPercentual.TabIndex = 1;
            txtPercentual.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtPercentual.KeyPress += txtValor_KeyPress;
            txtPercentual.Leave += txtPercentual_Leave;
            // 
            // txtValor
            // 
            txtValor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            txtValor.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txtValor.Location = new System.Drawing.Point(12, 187);
            txtValor.Name = "txtValor";
            txtValor.Size = new System.Drawing.Size(292, 33);
            txtValor.TabIndex = 3;
            txtValor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtValor.KeyPress += txtValor_KeyPress;
            txtValor.Leave += txtValor_Leave;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            label2.Location = new System.Drawing.Point(12, 159);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(59, 25);
            label2.TabIndex = 2;
            label2.Text = "Valor";
            // 
            // btnConfirmar
            // 
            btnConfirmar.BackColor = System.Drawing.Color.SeaGreen;
            btnConfirmar.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnConfirmar.ForeColor = System.Drawing.SystemColors.Control;
            btnConfirmar.Location = new System.Drawing.Point(12, 274);
            btnConfirmar.Name = "btnConfirmar";
            btnConfirmar.Size = new System.Drawing.Size(138, 40);
            btnConfirmar.TabIndex = 4;
            btnConfirmar.Text = "Confimar";
            btnConfirmar.UseVisualStyleBackColor = false;
            btnConfirmar.Click += btnConfirmar_Click;
            // 
            // btnCancelar
            // 
            btnCancelar.BackColor = System.Drawing.Color.FromArgb(94, 107, 130);
            btnCancelar.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnCancelar.ForeColor = System.Drawing.SystemColors.Control;
            btnCancelar.Location = new System.Drawing.Point(166, 274);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new System.Drawing.Size(138, 40);
            btnCancelar.TabIndex = 5;
            btnCancelar.Text = "Cancelar";
            btnCancelar.UseVisualStyleBackColor = false;
            btnCancelar.Click += btnCancelar_Click;
            // 
            // pnlCabecalho
            // 
            this.pnlCabecalho.BackColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.pnlCabecalho.Controls.Add(this.lblCabecalho);
            this.pnlCabecalho.Controls.Add(this.pnlCabecalhoRegua);
            this.pnlCabecalho.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCabecalho.Location = new System.Drawing.Point(0, 0);
            this.pnlCabecalho.Name = "pnlCabecalho";
            this.pnlCabecalho.Size = new System.Drawing.Size(316, 52);
            this.pnlCabecalho.TabIndex = 100;
            // 
            // lblCabecalho
            // 
            this.lblCabecalho.AutoSize = true;
            this.lblCabecalho.BackColor = System.Drawing.Color.Transparent;
            this.lblCabecalho.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblCabecalho.ForeColor = System.Drawing.Color.White;
            this.lblCabecalho.Location = new System.Drawing.Point(18, 12);
            this.lblCabecalho.Name = "lblCabecalho";
            this.lblCabecalho.Size = new System.Drawing.Size(120, 25);
            this.lblCabecalho.TabIndex = 0;
            this.lblCabecalho.Text = "Desconto";
            // 
            // pnlCabecalhoRegua
            // 
            this.pnlCabecalhoRegua.BackColor = System.Drawing.Color.FromArgb(90, 118, 168);
            this.pnlCabecalhoRegua.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlCabecalhoRegua.Location = new System.Drawing.Point(0, 49);
            this.pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            this.pnlCabecalhoRegua.Size = new System.Drawing.Size(316, 3);
            this.pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormDesconto
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(316, 326);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnConfirmar);
            this.Controls.Add(txtValor);
            this.Controls.Add(label2);
            this.Controls.Add(txtPercentual);
            this.Controls.Add(label1);
            this.Controls.Add(this.pnlCabecalho);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDesconto";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Desconto";
            this.Shown += new System.EventHandler(FormDesconto_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormDesconto_KeyDown);
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
