/*
 * Shows a borderless grid of point-of-sale options and reports the one chosen through
 * OpcaoSelecionada and DialogResult. Each option button carries its TipoOpcaoTouch value in Tag
 * and shares one click handler, and a form-level key handler maps shortcut keys to the same
 * values. Both paths end in SelecionarOpcao, which records the choice, sets OK and closes. The ESC
 * key and the Voltar button instead go through Voltar, which resets the choice to Nenhuma and
 * returns Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro.Touch
{
    public class FormOpcoesTouch : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel panelHeader;
        private Label lblTitulo;
        private Label lblSubtitulo;
        private Panel panelAcento;
        private TableLayoutPanel tableOpcoes;
        private Button btnAbrirCaixa;
        private Button btnFecharCaixa;
        private Button btnCancelarItem;
        private Button btnPesquisarItem;
        private Button btnCancelarVenda;
        private Button btnSuprimento;
        private Button btnSangria;
        private Button btnComanda;
        private Button btnControleComanda;
        private Button btnResumoComanda;
        private Button btnAbrirGaveta;
        private Button btnVoltar;

        /// <summary>
        /// Starts as Nenhuma and is written only just before the form closes, so a value other than
        /// Nenhuma comes with DialogResult.OK.
        /// </summary>
        public TipoOpcaoTouch OpcaoSelecionada { get; private set; }

        public FormOpcoesTouch()
        {
            // InitializeComponent must run first, because it creates the buttons that
            // ConfigurarBotao and the Voltar handler attach to.
            InitializeComponent();
            Components.EstiloPdv.Recolorir(this);
            Components.EstiloPdv.ContornarJanela(this);
            OpcaoSelecionada = TipoOpcaoTouch.Nenhuma;

            ConfigurarBotao(btnAbrirCaixa, TipoOpcaoTouch.AbrirCaixa);
            ConfigurarBotao(btnFecharCaixa, TipoOpcaoTouch.FecharCaixa);
            ConfigurarBotao(btnCancelarItem, TipoOpcaoTouch.CancelarItem);
            ConfigurarBotao(btnPesquisarItem, TipoOpcaoTouch.PesquisarItem);
            ConfigurarBotao(btnCancelarVenda, TipoOpcaoTouch.CancelarVenda);
            ConfigurarBotao(btnSuprimento, TipoOpcaoTouch.Suprimento);
            ConfigurarBotao(btnSangria, TipoOpcaoTouch.Sangria);
            ConfigurarBotao(btnComanda, TipoOpcaoTouch.Comanda);
            ConfigurarBotao(btnControleComanda, TipoOpcaoTouch.ControleComanda);
            ConfigurarBotao(btnResumoComanda, TipoOpcaoTouch.ImprimirComanda);
            ConfigurarBotao(btnAbrirGaveta, TipoOpcaoTouch.AbrirGaveta);
            btnVoltar.Click += ButtonVoltar_Click;
        }

        /// <summary>
        /// The value is stored in Tag so that one shared handler serves every option button.
        /// </summary>
        private void ConfigurarBotao(Button botao, TipoOpcaoTouch opcao)
        {
            botao.Tag = opcao;
            botao.Click += ButtonOpcao_Click;
        }

        private void ButtonOpcao_Click(object sender, EventArgs e)
        {
            Button botao = sender as Button;
            // Skips any sender that is not a button or has no TipoOpcaoTouch in its Tag.
            if (botao == null || !(botao.Tag is TipoOpcaoTouch))
            {
                return;
            }

            SelecionarOpcao((TipoOpcaoTouch)botao.Tag);
        }

        private void ButtonVoltar_Click(object sender, EventArgs e)
        {
            Voltar();
        }

        /// <summary>
        /// This runs even when a button has focus, because InitializeComponent sets KeyPreview. For
        /// example, Alt+B gives ControleComanda and Ctrl+G gives nothing.
        /// </summary>
        private void FormOpcoesTouch_KeyDown(object sender, KeyEventArgs e)
        {
            TipoOpcaoTouch opcao = TipoOpcaoTouch.Nenhuma;

            if (e.Modifiers == Keys.None)
            {
                switch (e.KeyCode)
                {
                    case Keys.F1:
                        opcao = TipoOpcaoTouch.AbrirCaixa;
                        break;
                    case Keys.F2:
                        opcao = TipoOpcaoTouch.FecharCaixa;
                        break;
                    case Keys.F3:
                        opcao = TipoOpcaoTouch.CancelarItem;
                        break;
                    case Keys.F4:
                        opcao = TipoOpcaoTouch.PesquisarItem;
                        break;
                    case Keys.F5:
                        opcao = TipoOpcaoTouch.CancelarVenda;
                        break;
                    case Keys.F6:
                        opcao = TipoOpcaoTouch.Suprimento;
                        break;
                    case Keys.F7:
                        opcao = TipoOpcaoTouch.Sangria;
                        break;
                    case Keys.F10:
                        opcao = TipoOpcaoTouch.Comanda;
                        break;
                    case Keys.G:
                        opcao = TipoOpcaoTouch.AbrirGaveta;
                        break;
                    // ESC returns at once, because Voltar does not set an option value.
                    case Keys.Escape:
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        Voltar();
                        return;
                }
            }
            else if (e.Alt && !e.Control && !e.Shift)
            {
                // These shortcuts count only with Alt alone, so Alt+Shift+B does nothing.
                if (e.KeyCode == Keys.B)
                {
                    opcao = TipoOpcaoTouch.ControleComanda;
                }
                else if (e.KeyCode == Keys.U)
                {
                    opcao = TipoOpcaoTouch.ImprimirComanda;
                }
            }

            // Keys with no mapping are left unhandled and pass on to the focused control.
            if (opcao == TipoOpcaoTouch.Nenhuma)
            {
                return;
            }

            // A key that matches an option is consumed before the form closes, so its keystroke is
            // not passed on.
            e.Handled = true;
            e.SuppressKeyPress = true;
            SelecionarOpcao(opcao);
        }

        /// <summary>
        /// The choice is stored before Close, so it is already set when the caller gets the dialog
        /// result.
        /// </summary>
        private void SelecionarOpcao(TipoOpcaoTouch opcao)
        {
            OpcaoSelecionada = opcao;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Voltar()
        {
            OpcaoSelecionada = TipoOpcaoTouch.Nenhuma;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The shortcut shown in each button's Text must match the keys in FormOpcoesTouch_KeyDown,
        /// because the labels are the only on-screen hint.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOpcoesTouch));
            this.panelHeader = new Panel();
            this.lblSubtitulo = new Label();
            this.lblTitulo = new Label();
            this.panelAcento = new Panel();
            this.tableOpcoes = new TableLayoutPanel();
            this.btnAbrirCaixa = new Button();
            this.btnFecharCaixa = new Button();
            this.btnCancelarItem = new Button();
            this.btnPesquisarItem = new Button();
            this.btnCancelarVenda = new Button();
            this.btnSuprimento = new Button();
            this.btnSangria = new Button();
            this.btnComanda = new Button();
            this.btnControleComanda = new Button();
            this.btnResumoComanda = new Button();
            this.btnAbrirGaveta = new Button();
            this.btnVoltar = new Button();
            this.panelHeader.SuspendLayout();
            this.tableOpcoes.SuspendLayout();
            this.SuspendLayout();

            this.panelHeader.BackColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.panelHeader.Controls.Add(this.lblSubtitulo);
            this.panelHeader.Controls.Add(this.lblTitulo);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(780, 78);
            this.panelHeader.TabIndex = 0;

            this.lblSubtitulo.AutoSize = true;
            this.lblSubtitulo.Font = new Font("Segoe UI", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSubtitulo.ForeColor = System.Drawing.Color.FromArgb(154, 169, 196);
            this.lblSubtitulo.Location = new Point(26, 47);
            this.lblSubtitulo.Name = "lblSubtitulo";
            this.lblSubtitulo.Size = new Size(315, 19);
            this.lblSubtitulo.TabIndex = 1;
            this.lblSubtitulo.Text = "Toque na opção desejada ou use o atalho do teclado";

            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitulo.ForeColor = System.Drawing.Color.White;
            this.lblTitulo.Location = new Point(24, 10);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(111, 37);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "Opções";

            this.panelAcento.BackColor = System.Drawing.Color.FromArgb(90, 118, 168);
            this.panelAcento.Dock = DockStyle.Top;
            this.panelAcento.Location = new Point(0, 78);
            this.panelAcento.Name = "panelAcento";
            this.panelAcento.Size = new Size(780, 3);
            this.panelAcento.TabIndex = 1;

            this.tableOpcoes.BackColor = System.Drawing.Color.FromArgb(238, 241, 246);
            this.tableOpcoes.ColumnCount = 3;
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableOpcoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            this.tableOpcoes.Controls.Add(this.btnAbrirCaixa, 0, 0);
            this.tableOpcoes.Controls.Add(this.btnFecharCaixa, 1, 0);
            this.tableOpcoes.Controls.Add(this.btnCancelarItem, 2, 0);
            this.tableOpcoes.Controls.Add(this.btnPesquisarItem, 0, 1);
            this.tableOpcoes.Controls.Add(this.btnCancelarVenda, 1, 1);
            this.tableOpcoes.Controls.Add(this.btnSuprimento, 2, 1);
            this.tableOpcoes.Controls.Add(this.btnSangria, 0, 2);
            this.tableOpcoes.Controls.Add(this.btnComanda, 1, 2);
            this.tableOpcoes.Controls.Add(this.btnControleComanda, 2, 2);
            this.tableOpcoes.Controls.Add(this.btnResumoComanda, 0, 3);
            this.tableOpcoes.Controls.Add(this.btnAbrirGaveta, 1, 3);
            this.tableOpcoes.Controls.Add(this.btnVoltar, 2, 3);
            this.tableOpcoes.Dock = DockStyle.Fill;
            this.tableOpcoes.Location = new Point(0, 81);
            this.tableOpcoes.Name = "tableOpcoes";
            this.tableOpcoes.Padding = new Padding(18);
            this.tableOpcoes.RowCount = 4;
            this.tableOpcoes.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            this.tableOpcoes.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            this.tableOpcoes.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            this.tableOpcoes.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            this.tableOpcoes.Size = new Size(780, 507);
            this.tableOpcoes.TabIndex = 2;

            this.btnAbrirCaixa.BackColor = System.Drawing.Color.White;
            this.btnAbrirCaixa.Cursor = Cursors.Hand;
            this.btnAbrirCaixa.Dock = DockStyle.Fill;
            this.btnAbrirCaixa.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnAbrirCaixa.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnAbrirCaixa.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnAbrirCaixa.FlatStyle = FlatStyle.Flat;
            this.btnAbrirCaixa.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnAbrirCaixa.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnAbrirCaixa.Location = new Point(25, 25);
            this.btnAbrirCaixa.Margin = new Padding(7);
            this.btnAbrirCaixa.Name = "btnAbrirCaixa";
            this.btnAbrirCaixa.Size = new Size(234, 104);
            this.btnAbrirCaixa.TabIndex = 0;
            this.btnAbrirCaixa.Text = "F1\r\nAbrir Caixa";
            this.btnAbrirCaixa.UseVisualStyleBackColor = false;

            this.btnFecharCaixa.BackColor = System.Drawing.Color.White;
            this.btnFecharCaixa.Cursor = Cursors.Hand;
            this.btnFecharCaixa.Dock = DockStyle.Fill;
            this.btnFecharCaixa.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnFecharCaixa.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnFecharCaixa.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnFecharCaixa.FlatStyle = FlatStyle.Flat;
            this.btnFecharCaixa.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnFecharCaixa.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnFecharCaixa.Location = new Point(273, 25);
            this.btnFecharCaixa.Margin = new Padding(7);
            this.btnFecharCaixa.Name = "btnFecharCaixa";
            this.btnFecharCaixa.Size = new Size(234, 104);
            this.btnFecharCaixa.TabIndex = 1;
            this.btnFecharCaixa.Text = "F2\r\nFechar Caixa";
            this.btnFecharCaixa.UseVisualStyleBackColor = false;

            this.btnCancelarItem.BackColor = System.Drawing.Color.White;
            this.btnCancelarItem.Cursor = Cursors.Hand;
            this.btnCancelarItem.Dock = DockStyle.Fill;
            this.btnCancelarItem.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnCancelarItem.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnCancelarItem.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnCancelarItem.FlatStyle = FlatStyle.Flat;
            this.btnCancelarItem.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelarItem.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnCancelarItem.Location = new Point(521, 25);
            this.btnCancelarItem.Margin = new Padding(7);
            this.btnCancelarItem.Name = "btnCancelarItem";
            this.btnCancelarItem.Size = new Size(234, 104);
            this.btnCancelarItem.TabIndex = 2;
            this.btnCancelarItem.Text = "F3\r\nCancelar Item";
            this.btnCancelarItem.UseVisualStyleBackColor = false;

            this.btnPesquisarItem.BackColor = System.Drawing.Color.White;
            this.btnPesquisarItem.Cursor = Cursors.Hand;
            this.btnPesquisarItem.Dock = DockStyle.Fill;
            this.btnPesquisarItem.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnPesquisarItem.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnPesquisarItem.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnPesquisarItem.FlatStyle = FlatStyle.Flat;
            this.btnPesquisarItem.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnPesquisarItem.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnPesquisarItem.Location = new Point(25, 143);
            this.btnPesquisarItem.Margin = new Padding(7);
            this.btnPesquisarItem.Name = "btnPesquisarItem";
            this.btnPesquisarItem.Size = new Size(234, 104);
            this.btnPesquisarItem.TabIndex = 3;
            this.btnPesquisarItem.Text = "F4\r\nPesquisar Item";
            this.btnPesquisarItem.UseVisualStyleBackColor = false;

            this.btnCancelarVenda.BackColor = System.Drawing.Color.White;
            this.btnCancelarVenda.Cursor = Cursors.Hand;
            this.btnCancelarVenda.Dock = DockStyle.Fill;
            this.btnCancelarVenda.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnCancelarVenda.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnCancelarVenda.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnCancelarVenda.FlatStyle = FlatStyle.Flat;
            this.btnCancelarVenda.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelarVenda.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnCancelarVenda.Location = new Point(273, 143);
            this.btnCancelarVenda.Margin = new Padding(7);
            this.btnCancelarVenda.Name = "btnCancelarVenda";
            this.btnCancelarVenda.Size = new Size(234, 104);
            this.btnCancelarVenda.TabIndex = 4;
            this.btnCancelarVenda.Text = "F5\r\nCancelar Venda";
            this.btnCancelarVenda.UseVisualStyleBackColor = false;

            this.btnSuprimento.BackColor = System.Drawing.Color.White;
            this.btnSuprimento.Cursor = Cursors.Hand;
            this.btnSuprimento.Dock = DockStyle.Fill;
            this.btnSuprimento.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnSuprimento.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnSuprimento.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnSuprimento.FlatStyle = FlatStyle.Flat;
            this.btnSuprimento.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnSuprimento.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnSuprimento.Location = new Point(521, 143);
            this.btnSuprimento.Margin = new Padding(7);
            this.btnSuprimento.Name = "btnSuprimento";
            this.btnSuprimento.Size = new Size(234, 104);
            this.btnSuprimento.TabIndex = 5;
            this.btnSuprimento.Text = "F6\r\nSuprimento";
            this.btnSuprimento.UseVisualStyleBackColor = false;

            this.btnSangria.BackColor = System.Drawing.Color.White;
            this.btnSangria.Cursor = Cursors.Hand;
            this.btnSangria.Dock = DockStyle.Fill;
            this.btnSangria.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnSangria.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnSangria.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnSangria.FlatStyle = FlatStyle.Flat;
            this.btnSangria.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnSangria.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnSangria.Location = new Point(25, 261);
            this.btnSangria.Margin = new Padding(7);
            this.btnSangria.Name = "btnSangria";
            this.btnSangria.Size = new Size(234, 104);
            this.btnSangria.TabIndex = 6;
            this.btnSangria.Text = "F7\r\nSangria";
            this.btnSangria.UseVisualStyleBackColor = false;

            this.btnComanda.BackColor = System.Drawing.Color.White;
            this.btnComanda.Cursor = Cursors.Hand;
            this.btnComanda.Dock = DockStyle.Fill;
            this.btnComanda.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnComanda.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnComanda.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnComanda.FlatStyle = FlatStyle.Flat;
            this.btnComanda.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnComanda.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnComanda.Location = new Point(273, 261);
            this.btnComanda.Margin = new Padding(7);
            this.btnComanda.Name = "btnComanda";
            this.btnComanda.Size = new Size(234, 104);
            this.btnComanda.TabIndex = 7;
            this.btnComanda.Text = "F10\r\nComanda";
            this.btnComanda.UseVisualStyleBackColor = false;

            this.btnControleComanda.BackColor = System.Drawing.Color.White;
            this.btnControleComanda.Cursor = Cursors.Hand;
            this.btnControleComanda.Dock = DockStyle.Fill;
            this.btnControleComanda.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnControleComanda.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnControleComanda.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnControleComanda.FlatStyle = FlatStyle.Flat;
            this.btnControleComanda.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnControleComanda.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnControleComanda.Location = new Point(521, 261);
            this.btnControleComanda.Margin = new Padding(7);
            this.btnControleComanda.Name = "btnControleComanda";
            this.btnControleComanda.Size = new Size(234, 104);
            this.btnControleComanda.TabIndex = 8;
            this.btnControleComanda.Text = "ALT + B\r\nControle de Comanda";
            this.btnControleComanda.UseVisualStyleBackColor = false;

            this.btnResumoComanda.BackColor = System.Drawing.Color.White;
            this.btnResumoComanda.Cursor = Cursors.Hand;
            this.btnResumoComanda.Dock = DockStyle.Fill;
            this.btnResumoComanda.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnResumoComanda.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnResumoComanda.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnResumoComanda.FlatStyle = FlatStyle.Flat;
            this.btnResumoComanda.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnResumoComanda.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnResumoComanda.Location = new Point(25, 379);
            this.btnResumoComanda.Margin = new Padding(7);
            this.btnResumoComanda.Name = "btnResumoComanda";
            this.btnResumoComanda.Size = new Size(234, 105);
            this.btnResumoComanda.TabIndex = 9;
            this.btnResumoComanda.Text = "ALT + U\r\nResumo da Comanda";
            this.btnResumoComanda.UseVisualStyleBackColor = false;

            this.btnAbrirGaveta.BackColor = System.Drawing.Color.White;
            this.btnAbrirGaveta.Cursor = Cursors.Hand;
            this.btnAbrirGaveta.Dock = DockStyle.Fill;
            this.btnAbrirGaveta.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(207, 215, 228);
            this.btnAbrirGaveta.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(196, 209, 231);
            this.btnAbrirGaveta.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(222, 230, 243);
            this.btnAbrirGaveta.FlatStyle = FlatStyle.Flat;
            this.btnAbrirGaveta.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnAbrirGaveta.ForeColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.btnAbrirGaveta.Location = new Point(273, 379);
            this.btnAbrirGaveta.Margin = new Padding(7);
            this.btnAbrirGaveta.Name = "btnAbrirGaveta";
            this.btnAbrirGaveta.Size = new Size(234, 105);
            this.btnAbrirGaveta.TabIndex = 10;
            this.btnAbrirGaveta.Text = "G\r\nAbrir Gaveta";
            this.btnAbrirGaveta.UseVisualStyleBackColor = false;

            this.btnVoltar.BackColor = System.Drawing.Color.White;
            this.btnVoltar.Cursor = Cursors.Hand;
            this.btnVoltar.Dock = DockStyle.Fill;
            this.btnVoltar.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(224, 191, 188);
            this.btnVoltar.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(240, 207, 204);
            this.btnVoltar.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(248, 231, 229);
            this.btnVoltar.FlatStyle = FlatStyle.Flat;
            this.btnVoltar.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnVoltar.ForeColor = System.Drawing.Color.FromArgb(178, 58, 50);
            this.btnVoltar.Location = new Point(521, 379);
            this.btnVoltar.Margin = new Padding(7);
            this.btnVoltar.Name = "btnVoltar";
            this.btnVoltar.Size = new Size(234, 105);
            this.btnVoltar.TabIndex = 11;
            this.btnVoltar.Text = "ESC\r\nVoltar";
            this.btnVoltar.UseVisualStyleBackColor = false;

            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(35, 50, 82);
            this.ClientSize = new Size(780, 588);
            this.ControlBox = false;
            this.Controls.Add(this.tableOpcoes);
            this.Controls.Add(this.panelAcento);
            this.Controls.Add(this.panelHeader);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOpcoesTouch";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Opções";
            this.KeyDown += new KeyEventHandler(this.FormOpcoesTouch_KeyDown);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.tableOpcoes.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
