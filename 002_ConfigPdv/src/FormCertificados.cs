/*
 * Lets the user pick a digital certificate from a grid and hands its serial number back through
 * the public serial field. On load the grid is styled, then filled from
 * NfceLib.ObterCertificados(), one row per certificate with the certificate object kept in the
 * row's Tag. Enter on the current row copies that certificate's serial number and closes the form,
 * and Escape clears the field and closes, so the caller reads serial after the form closes.
 */
using ACBr.NFCe;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ConfigPdv
{
    public class FormCertificados : Form
    {
        private System.ComponentModel.IContainer components;
        private DataGridView dtCertificados;
        private DataGridViewTextBoxColumn cnpj;
        private DataGridViewTextBoxColumn razao;

        /// <summary>
        /// Empty unless Enter was pressed on a row, so an empty value after closing means no
        /// certificate was chosen.
        /// </summary>
        public string serial = "";

        public FormCertificados()
        {
            InitializeComponent();
        }

        private void FormCertificados_Load(object sender, EventArgs e)
        {
            EstilizarGrid();
            CarregarDados();
        }

        private void EstilizarGrid()
        {
            dtCertificados.EnableHeadersVisualStyles = false;
            dtCertificados.ColumnHeadersDefaultCellStyle.BackColor = Color.WhiteSmoke;
            dtCertificados.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 11, FontStyle.Bold);
            dtCertificados.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dtCertificados.AlternatingRowsDefaultCellStyle.BackColor = Color.WhiteSmoke;
            dtCertificados.DefaultCellStyle.Font = new Font("Segoe UI", 11);
        }

        /// <summary>
        /// Any exception from the library is shown in a message box, and rows added before the
        /// failure stay in the grid.
        /// </summary>
        private void CarregarDados()
        {
            try
            {
                using var lib = new NfceLib();
                var certificados = lib.ObterCertificados();
                foreach ( var item in certificados)
                {
                    // Going through UInt64 restores the leading zeros, e.g. 1234567000189 prints
                    // as 01.234.567/0001-89. A non-numeric CNPJ, such as an empty one, is listed
                    // as it is.
                    var row = dtCertificados.Rows.Add(
                        ulong.TryParse(item.CNPJ, out ulong numero) ? numero.ToString(@"00\.000\.000\/0000\-00") : item.CNPJ,
                        item.RazaoSocial
                        );
                    // Keeps the whole certificate on the row so the Enter handler can read its
                    // serial number; the cast there depends on this Tag.
                    dtCertificados.Rows[row].Tag = item;
                }

            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }

        }

        private void dtCertificados_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Swallowing Enter stops the grid from moving the selection to the next row, so
                // the row read below is the one the user picked.
                e.Handled = true;
                e.SuppressKeyPress = true;

                // With an empty grid, from no certificates or a failed load, Enter does nothing
                // and the form stays open.
                if (dtCertificados.CurrentRow != null)
                {
                    var row = dtCertificados.CurrentRow;
                    var info = (ACBrLib.Core.DFe.InfoCertificado)row.Tag;
                    serial = info.NumeroSerie;
                    Close();
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                serial = "";
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            dtCertificados = new DataGridView();
            cnpj = new DataGridViewTextBoxColumn();
            razao = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)dtCertificados).BeginInit();
            SuspendLayout();

            dtCertificados.AllowUserToAddRows = false;
            dtCertificados.AllowUserToDeleteRows = false;
            dtCertificados.AllowUserToResizeColumns = false;
            dtCertificados.AllowUserToResizeRows = false;
            dtCertificados.BackgroundColor = SystemColors.Control;
            dtCertificados.BorderStyle = BorderStyle.None;
            dtCertificados.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dtCertificados.Columns.AddRange(new DataGridViewColumn[] { cnpj, razao });
            dtCertificados.Location = new Point(12, 12);
            dtCertificados.MultiSelect = false;
            dtCertificados.Name = "dtCertificados";
            dtCertificados.ReadOnly = true;
            dtCertificados.RowHeadersVisible = false;
            dtCertificados.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtCertificados.Size = new Size(631, 298);
            dtCertificados.TabIndex = 0;
            dtCertificados.KeyDown += new KeyEventHandler(dtCertificados_KeyDown);

            cnpj.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            cnpj.HeaderText = "CNPJ";
            cnpj.MinimumWidth = 100;
            cnpj.Name = "cnpj";
            cnpj.ReadOnly = true;

            razao.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            razao.HeaderText = "Razão";
            razao.Name = "razao";
            razao.ReadOnly = true;

            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(655, 322);
            Controls.Add(dtCertificados);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            KeyPreview = true;
            Margin = new Padding(4, 4, 4, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormCertificados";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Certificados Digitais";
            Load += new EventHandler(FormCertificados_Load);
            ((System.ComponentModel.ISupportInitialize)dtCertificados).EndInit();
            ResumeLayout(false);
        }
    }
}
