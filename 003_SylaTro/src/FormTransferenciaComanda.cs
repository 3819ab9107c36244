/*
 * Reads two tab numbers typed as digits and checks them. It then confirms through
 * ComandaDAL.BuscarProdutosComanda that the source tab has items, and calls
 * ComandaDAL.TransferirComanda with both numbers and the operator given to the constructor. The
 * public transferido flag is the only result: it starts false, turns true right after
 * TransferirComanda returns, and Escape and Cancel set it false again. Enter steps through the
 * fields instead of confirming, so the move starts only from the Confirm button. Database errors
 * keep the form open.
 */
using MySql.Data.MySqlClient;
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
    /// Moves every live item of one tab to another. The caller passes neither tab, so both are
    /// asked here. The caller reads transferido, which is set only after the move succeeds.
    /// </summary>
    public class FormTransferenciaComanda : Form
    {
        public bool transferido = false;

        /// <summary>
        /// Passed unchanged to TransferirComanda and not read anywhere else.
        /// </summary>
        private TSLC004 usuario;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private Label label1;
        private TextBox txtOrigem;
        private Label label2;
        private TextBox txtDestino;
        private Button btnConfirmar;
        private Button btnCancelar;

        public FormTransferenciaComanda(TSLC004 usuario)
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
            this.usuario = usuario;
        }

        private void FormTransferenciaComanda_KeyDown(object sender, KeyEventArgs e)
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
            // Enter on a text box moves focus, for example from origin to destination and then to
            // Confirm. On a button it is left alone so that the button's own click runs.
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
                transferido = false;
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
        /// Shared by both tab fields, so only digits and control characters such as Backspace reach
        /// either box.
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
            int origem, destino;
            if (!int.TryParse(txtOrigem.Text, out origem) || origem <= 0)
            {
                MessageBox.Show("Comanda de origem inválida", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtOrigem.Focus();
                return;
            }
            // A tab cannot move to itself, so origin 12 with destination 12 is rejected here. With
            // MaxLength 9 the largest typed value, 999999999, stays below int.MaxValue, so a
            // nine-digit entry never overflows.
            if (!int.TryParse(txtDestino.Text, out destino) || destino <= 0 || destino == origem)
            {
                MessageBox.Show("Comanda de destino inválida", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtDestino.Focus();
                return;
            }
            try
            {
                // TransferirComanda writes nothing for a tab without live items, so that case is
                // told apart here instead of reported as moved.
                if (ComandaDAL.BuscarProdutosComanda(origem).Count == 0)
                {
                    MessageBox.Show("Comanda " + origem + " sem produtos", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtOrigem.Focus();
                    return;
                }
                // Reached only when the source tab has items. If TransferirComanda throws,
                // transferido stays false and the form stays open.
                ComandaDAL.TransferirComanda(origem, destino, usuario);
                transferido = true;
                Close();
            }
            catch (MySqlException)
            {
                MessageBox.Show("Erro ao conectar com servidor", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            transferido = false;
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
            txtOrigem = new TextBox();
            label2 = new Label();
            txtDestino = new TextBox();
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
            label1.Size = new Size(118, 17);
            label1.TabIndex = 0;
            label1.Text = "Comanda origem";
            // 
            // txtOrigem
            // 
            txtOrigem.BorderStyle = BorderStyle.FixedSingle;
            txtOrigem.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtOrigem.Location = new Point(15, 86);
            txtOrigem.MaxLength = 9;
            txtOrigem.Name = "txtOrigem";
            txtOrigem.Size = new Size(292, 27);
            txtOrigem.TabIndex = 1;
            txtOrigem.KeyPress += txtComanda_KeyPress;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.Location = new Point(12, 122);
            label2.Name = "label2";
            label2.Size = new Size(124, 17);
            label2.TabIndex = 2;
            label2.Text = "Comanda destino";
            // 
            // txtDestino
            // 
            txtDestino.BorderStyle = BorderStyle.FixedSingle;
            txtDestino.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtDestino.Location = new Point(15, 142);
            txtDestino.MaxLength = 9;
            txtDestino.Name = "txtDestino";
            txtDestino.Size = new Size(292, 27);
            txtDestino.TabIndex = 3;
            txtDestino.KeyPress += txtComanda_KeyPress;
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
            lblCabecalho.Text = "Transferir Comanda";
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
            // FormTransferenciaComanda
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(322, 244);
            Controls.Add(btnCancelar);
            Controls.Add(btnConfirmar);
            Controls.Add(txtDestino);
            Controls.Add(label2);
            Controls.Add(txtOrigem);
            Controls.Add(label1);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormTransferenciaComanda";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Transferir Comanda";
            KeyDown += FormTransferenciaComanda_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
