/*
 * Turns the QR string into a bitmap with QRCoder and shows it in a zoomed picture box. SetQr may
 * be called again; each call swaps in a new bitmap and disposes the previous one, and Dispose
 * releases whichever bitmap is current. The form never closes itself: both Cancelar and Escape
 * only invoke AoCancelar.
 */
using QRCoder;
using SylaTro.Components;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro
{
    /// <summary>
    /// Shows the QR code the TEF returns (command 50) while the payment is awaited. Cancelar and
    /// Escape raise AoCancelar; the owner closes the window.
    /// </summary>
    public class FormQrcode : Form
    {
        /// <summary>
        /// This is a public delegate field, not an event, so outside code can replace or invoke it.
        /// If it is left null, cancelling does nothing.
        /// </summary>
        public EventHandler AoCancelar;

        private IContainer components = null;
        private Panel pnlCabecalho;
        private Label lblCabecalho;
        private Panel pnlCabecalhoRegua;
        private PictureBox picQrcode;
        private Label lblMensagem;
        private Button btnCancelar;

        public FormQrcode()
        {
            InitializeComponent();
            EstiloPdv.Aplicar(this);
        }

        public void SetQr(string qrcode)
        {
            // The generator, the QR data and the renderer are disposed after rendering. The bitmap
            // from GetGraphic is not disposed here, because the picture box keeps it.
            using (QRCodeGenerator gerador = new QRCodeGenerator())
            using (QRCodeData dados = gerador.CreateQrCode(qrcode, QRCodeGenerator.ECCLevel.M))
            using (QRCode codigo = new QRCode(dados))
            {
                // The old image is taken before the swap, so the box never holds a disposed image.
                Image anterior = picQrcode.Image;
                // Six pixels per module; Zoom mode then scales the bitmap into the 300×300 box.
                picQrcode.Image = codigo.GetGraphic(6);
                anterior?.Dispose();
            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            AoCancelar?.Invoke(this, EventArgs.Empty);
        }

        private void FormQrcode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // Escape is routed through the button so both paths share one handler.
                btnCancelar.PerformClick();
                return;
            }
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                // Alt+F4 is consumed, so the owner alone decides when this window closes.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the last bitmap set by SetQr.
                picQrcode.Image?.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pnlCabecalho = new Panel();
            lblCabecalho = new Label();
            pnlCabecalhoRegua = new Panel();
            picQrcode = new PictureBox();
            lblMensagem = new Label();
            btnCancelar = new Button();
            pnlCabecalho.SuspendLayout();
            ((ISupportInitialize)picQrcode).BeginInit();
            SuspendLayout();
            // 
            // picQrcode
            // 
            picQrcode.BackColor = Color.White;
            picQrcode.Location = new Point(40, 64);
            picQrcode.Name = "picQrcode";
            picQrcode.Size = new Size(300, 300);
            picQrcode.SizeMode = PictureBoxSizeMode.Zoom;
            picQrcode.TabIndex = 2;
            picQrcode.TabStop = false;
            // 
            // lblMensagem
            // 
            lblMensagem.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblMensagem.Location = new Point(12, 370);
            lblMensagem.Name = "lblMensagem";
            lblMensagem.Size = new Size(356, 28);
            lblMensagem.TabIndex = 3;
            lblMensagem.Text = "Aguardando pagamento...";
            lblMensagem.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnCancelar
            // 
            btnCancelar.BackColor = Color.Firebrick;
            btnCancelar.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnCancelar.ForeColor = SystemColors.Control;
            btnCancelar.Location = new Point(138, 404);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(103, 37);
            btnCancelar.TabIndex = 0;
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
            pnlCabecalho.Size = new Size(380, 52);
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
            lblCabecalho.Text = "QR Code";
            // 
            // pnlCabecalhoRegua
            // 
            pnlCabecalhoRegua.BackColor = Color.FromArgb(90, 118, 168);
            pnlCabecalhoRegua.Dock = DockStyle.Bottom;
            pnlCabecalhoRegua.Location = new Point(0, 49);
            pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
            pnlCabecalhoRegua.Size = new Size(380, 3);
            pnlCabecalhoRegua.TabIndex = 1;
            // 
            // FormQrcode
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(380, 453);
            Controls.Add(btnCancelar);
            Controls.Add(lblMensagem);
            Controls.Add(picQrcode);
            Controls.Add(pnlCabecalho);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormQrcode";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "QR Code";
            KeyDown += FormQrcode_KeyDown;
            pnlCabecalho.ResumeLayout(false);
            pnlCabecalho.PerformLayout();
            ((ISupportInitialize)picQrcode).EndInit();
            ResumeLayout(false);
        }
    }
}
