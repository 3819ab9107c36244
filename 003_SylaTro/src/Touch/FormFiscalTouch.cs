/*
 * Shows a touch-screen list of fiscal sales (TSLV010 records) filtered by situation and period,
 * and lets the operator view items, read the SEFAZ refusal reason, reprint, resend or cancel the
 * selected one. On load the grid is styled, drag-scrolling is wired and Atualizar queries VendaDAL
 * and fills the grid, storing each record in its row's Tag, which the action handlers read back
 * through CupomSelecionado. The executando flag is shared by every action handler and filter
 * change, so a second tap is ignored while one action runs. Resending and cancelling do their
 * SEFAZ and database work inside Task.Run, then show the result and reload the list.
 */
using ACBrLib.NFe;
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.Fiscal;
using SylaTro.Impressao;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaTro.Touch
{
    public class FormFiscalTouch : Form
    {
        /// <summary>
        /// Each value is turned into query arguments for VendaDAL.BuscarVendasFiscal in Atualizar,
        /// and into a start date in the case of the period.
        /// </summary>
        private enum FiltroSituacao { Pendentes, Autorizados, NaoFiscal }
        private enum FiltroPeriodo { Hoje, Semana, Mes }

        private FiltroSituacao _situacao = FiltroSituacao.Pendentes;
        private FiltroPeriodo _periodo = FiltroPeriodo.Hoje;
        /// <summary>
        /// Set to true once an action has passed its checks, and cleared when it ends. Every action
        /// handler and filter change returns at once while it is set.
        /// </summary>
        private bool executando = false;

        // Arrastar no DataGridView (suporta toque)
        private bool _arrastando;
        /// <summary>
        /// Pointer Y and first visible row captured on MouseDown; MouseMove scrolls by the distance
        /// from this starting point, not from the previous move.
        /// </summary>
        private int _mouseYInicial;
        private int _primeiraLinhaInicial;

        /// <summary>
        /// Filter buttons go through AlterarSituacao and AlterarPeriodo, so they update state,
        /// repaint and reload in one step.
        /// </summary>
        public FormFiscalTouch()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the style is applied to controls that must
            // already exist.
            EstiloPdv.Aplicar(this, ModoEstilo.Toque);

            btnPendentes.Click += delegate { AlterarSituacao(FiltroSituacao.Pendentes); };
            btnAutorizados.Click += delegate { AlterarSituacao(FiltroSituacao.Autorizados); };
            btnNaoFiscal.Click += delegate { AlterarSituacao(FiltroSituacao.NaoFiscal); };
            btnHoje.Click += delegate { AlterarPeriodo(FiltroPeriodo.Hoje); };
            btnSemana.Click += delegate { AlterarPeriodo(FiltroPeriodo.Semana); };
            btnMes.Click += delegate { AlterarPeriodo(FiltroPeriodo.Mes); };
            btnDetalhes.Click += btnDetalhes_Click;
            btnErro.Click += btnErro_Click;
            btnImprimir.Click += btnImprimir_Click;
            btnReenviar.Click += btnReenviar_Click;
            btnCancelar.Click += btnCancelar_Click;
            btnVoltar.Click += delegate { Close(); };
        }

        /// <summary>
        /// Styling comes before the first fill, and the filter buttons are painted before Atualizar
        /// so the default Pendentes and Hoje appear selected.
        /// </summary>
        private void FormFiscalTouch_Load(object sender, EventArgs e)
        {
            EstilizarGrid();
            ConfigurarScrollTouchGrid();
            MarcarFiltros();
            Atualizar();
        }

        // ------------------------ Visual -------------------------
        private void EstilizarGrid()
        {
            EstiloPdv.EstilizarGrade(dtCupons);
            // Header and row heights are larger than the designer defaults to give rows a bigger
            // touch target; MouseMove also uses RowTemplate.Height as its scroll step.
            dtCupons.ColumnHeadersHeight = 52;
            dtCupons.RowTemplate.Height = 56;
            dtCupons.RowTemplate.MinimumHeight = 56;
            dtCupons.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 13f, FontStyle.Bold);
            dtCupons.DefaultCellStyle.Font = new Font("Segoe UI", 13f);
            dtCupons.DefaultCellStyle.Padding = new Padding(10, 0, 10, 0);
            dtCupons.AllowUserToResizeColumns = false;
            dtCupons.AllowUserToResizeRows = false;
            dtCupons.MultiSelect = false;
            dtCupons.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtCupons.DefaultCellStyle.SelectionBackColor = EstiloPdv.NavyClaro;
            dtCupons.DefaultCellStyle.SelectionForeColor = Color.White;
            dtCupons.AlternatingRowsDefaultCellStyle.SelectionBackColor = EstiloPdv.NavyClaro;
            dtCupons.AlternatingRowsDefaultCellStyle.SelectionForeColor = Color.White;
            // Sorting and resizing are turned off on every column, and all columns share the width
            // in Fill mode, weighted below.
            foreach (DataGridViewColumn c in dtCupons.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.Resizable = DataGridViewTriState.False;
                c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            // Indexes follow the column order from InitializeComponent: cupom, data, cliente,
            // situacao, valor. The weights add up to 100 (12+14+26+33+15), so each acts as a
            // percentage of the grid width.
            dtCupons.Columns[0].FillWeight = 12f;
            dtCupons.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtCupons.Columns[0].DefaultCellStyle.Font = new Font("Segoe UI", 13f, FontStyle.Bold);
            dtCupons.Columns[1].FillWeight = 14f;
            dtCupons.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtCupons.Columns[2].FillWeight = 26f;
            dtCupons.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dtCupons.Columns[3].FillWeight = 33f;
            dtCupons.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dtCupons.Columns[4].FillWeight = 15f;
            dtCupons.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dtCupons.Columns[4].DefaultCellStyle.Font = new Font("Segoe UI", 13f, FontStyle.Bold);
        }

        private void ConfigurarScrollTouchGrid()
        {
            // Only a vertical bar is shown; the mouse handlers add finger-drag scrolling on top of
            // it.
            dtCupons.ScrollBars = ScrollBars.Vertical;
            dtCupons.MouseDown += dtCupons_MouseDown;
            dtCupons.MouseMove += dtCupons_MouseMove;
            dtCupons.MouseUp += dtCupons_MouseUp;
            // MouseLeave shares the MouseUp handler, so dragging out of the grid ends the drag
            // instead of leaving it stuck on.
            dtCupons.MouseLeave += dtCupons_MouseUp;
        }

        private void dtCupons_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            _arrastando = true;
            _mouseYInicial = e.Y;
            // Any exception while reading the first visible row falls back to row 0.
            try { _primeiraLinhaInicial = dtCupons.FirstDisplayedScrollingRowIndex; }
            catch { _primeiraLinhaInicial = 0; }
        }

        private void dtCupons_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_arrastando || dtCupons.Rows.Count == 0) return;
            int alturaLinha = Math.Max(1, dtCupons.RowTemplate.Height);
            // The drag distance is converted to whole rows by integer division. With a 56-pixel
            // row, moving the finger up 170 pixels gives 170/56 = 3, so the list advances three
            // rows; a move of under 56 pixels scrolls nothing.
            int deslocamento = (_mouseYInicial - e.Y) / alturaLinha;
            int nova = _primeiraLinhaInicial + deslocamento;
            // Clamped to 0..Count-1, so dragging past either end stops at the first or last row.
            nova = Math.Max(0, Math.Min(dtCupons.Rows.Count - 1, nova));
            // Any exception from the setter is ignored so the drag simply continues.
            try { dtCupons.FirstDisplayedScrollingRowIndex = nova; }
            catch { }
        }

        /// <summary>
        /// Takes plain EventArgs so the same method can handle both MouseUp and MouseLeave.
        /// </summary>
        private void dtCupons_MouseUp(object sender, EventArgs e)
        {
            _arrastando = false;
        }

        /// <summary>
        /// Exactly one button in each group matches the current value and is painted active.
        /// </summary>
        private void MarcarFiltros()
        {
            PintarFiltro(btnPendentes, _situacao == FiltroSituacao.Pendentes);
            PintarFiltro(btnAutorizados, _situacao == FiltroSituacao.Autorizados);
            PintarFiltro(btnNaoFiscal, _situacao == FiltroSituacao.NaoFiscal);
            PintarFiltro(btnHoje, _periodo == FiltroPeriodo.Hoje);
            PintarFiltro(btnSemana, _periodo == FiltroPeriodo.Semana);
            PintarFiltro(btnMes, _periodo == FiltroPeriodo.Mes);
        }

        private static void PintarFiltro(Button b, bool ativo)
        {
            // Active: navy fill, white text and a navy border; inactive: surface fill, navy text
            // and an accent border.
            b.BackColor = ativo ? EstiloPdv.Navy : EstiloPdv.Superficie;
            b.ForeColor = ativo ? Color.White : EstiloPdv.Navy;
            b.FlatAppearance.BorderColor = ativo ? EstiloPdv.Navy : EstiloPdv.Acento;
        }

        private void AlterarSituacao(FiltroSituacao situacao)
        {
            if (executando) return;
            _situacao = situacao;
            MarcarFiltros();
            Atualizar();
        }

        private void AlterarPeriodo(FiltroPeriodo periodo)
        {
            if (executando) return;
            _periodo = periodo;
            MarcarFiltros();
            Atualizar();
        }

        private void Atualizar()
        {
            try
            {
                int autorizado;
                int retFiscalVazio;
                // Pendentes is the default branch. It sends autorizado 1 like Autorizados and
                // differs only in the second argument (2 instead of 1); NaoFiscal sends 0 and 2.
                switch (_situacao)
                {
                    case FiltroSituacao.Autorizados:
                        autorizado = 1;
                        retFiscalVazio = 1;
                        break;
                    case FiltroSituacao.NaoFiscal:
                        autorizado = 0;
                        retFiscalVazio = 2;
                        break;
                    default:
                        autorizado = 1;
                        retFiscalVazio = 2;
                        break;
                }

                DateTime agora = DateTime.Now;
                DateTime ini;
                switch (_periodo)
                {
                    // Semana is today plus the six days before it; on the 15th it starts at 00:00
                    // on the 9th. Mes starts on the 1st of the current month.
                    case FiltroPeriodo.Semana: ini = agora.Date.AddDays(-6); break;
                    case FiltroPeriodo.Mes: ini = new DateTime(agora.Year, agora.Month, 1); break;
                    default: ini = agora.Date; break;
                }

                // The range always ends at the last tick of today, whatever the period.
                List<TSLV010> cupons = VendaDAL.BuscarVendasFiscal(autorizado, retFiscalVazio, ini.Date, FimDoDia(agora));
                // If the query throws, the grid keeps the old rows. If filling throws, it holds
                // only the rows added so far.
                dtCupons.Rows.Clear();
                foreach (TSLV010 v in cupons)
                {
                    // Unauthorized rows show the raw SEFAZ return text, which is blank when
                    // retfiscal is empty.
                    string situacaoTxt = v.autorizado == 1 ? "Autorizado" : v.retfiscal;
                    // The values must follow the column order. A null date becomes an empty cell,
                    // and the amount uses N2 with the current culture.
                    int linha = dtCupons.Rows.Add(
                        v.cupom,
                        v.data.HasValue ? v.data.Value.ToString("dd/MM/yyyy HH:mm") : "",
                        v.clinom,
                        situacaoTxt,
                        v.liquido.ToString("N2"));
                    // Actions read the model from Tag, not from the cell text.
                    dtCupons.Rows[linha].Tag = v;
                }
                dtCupons.ClearSelection();
                // With an empty result nothing is selected, and the actions then ask the user to
                // pick a cupom.
                if (dtCupons.Rows.Count > 0) dtCupons.Rows[0].Selected = true;
            }
            catch (Exception ex)
            {
                Avisar("Erro ao carregar: " + ex.Message, "Erro");
            }
        }

        public static DateTime FimDoDia(DateTime data)
        {
            // The last tick of the given day: 14:30 on any day becomes 23:59:59.9999999 of that
            // same day.
            return data.Date.AddDays(1).AddTicks(-1);
        }

        private TSLV010 CupomSelecionado()
        {
            // Returns null when there is no current row or its Tag is not a TSLV010.
            if (dtCupons.CurrentRow == null) return null;
            return dtCupons.CurrentRow.Tag as TSLV010;
        }

        private void Avisar(string mensagem, string titulo)
        {
            using (MessageBoxTouch m = new MessageBoxTouch(mensagem, titulo, MessageBoxButtons.OK))
                m.ShowDialog();
        }

        private bool Confirmar(string mensagem, string titulo)
        {
            // True only when the user answers Yes; closing the dialog any other way counts as No.
            using (MessageBoxTouch m = new MessageBoxTouch(mensagem, titulo, MessageBoxButtons.YesNo))
                return m.ShowDialog() == DialogResult.Yes;
        }

        // ----------------------- Ações ---------------------------
        private void btnDetalhes_Click(object sender, EventArgs e)
        {
            if (executando) return;
            TSLV010 cupom = CupomSelecionado();
            if (cupom == null) { Avisar("Selecione um cupom na lista.", "Aviso"); return; }
            // Set only after the selection check, so the early return above never leaves the flag
            // on.
            executando = true;
            try
            {
                List<TSLV011> produtos = VendaDAL.BuscarProdutos(cupom.id);
                if (produtos.Count == 0) { Avisar("Este cupom não tem itens para mostrar.", "Aviso"); }
                else using (FormProdutosCupom f = new FormProdutosCupom(produtos)) f.ShowDialog();
            }
            catch (Exception ex) { Avisar("Erro: " + ex.Message, "Erro"); }
            executando = false;
        }

        private void btnErro_Click(object sender, EventArgs e)
        {
            if (executando) return;
            TSLV010 cupom = CupomSelecionado();
            if (cupom == null) { Avisar("Selecione um cupom na lista.", "Aviso"); return; }
            // The reason is shown only for unauthorized cupons whose retfiscal is not blank.
            if (cupom.autorizado == 1) { Avisar("Este cupom está autorizado, não há motivo de recusa.", "Aviso"); return; }
            if (string.IsNullOrWhiteSpace(cupom.retfiscal))
            {
                Avisar("A SEFAZ não devolveu motivo para este cupom.", "Aviso");
                return;
            }
            executando = true;
            using (FormErroFiscal f = new FormErroFiscal(cupom.retfiscal)) f.ShowDialog();
            executando = false;
        }

        private void btnImprimir_Click(object sender, EventArgs e)
        {
            if (executando) return;
            TSLV010 cupom = CupomSelecionado();
            if (cupom == null) { Avisar("Selecione um cupom na lista.", "Aviso"); return; }
            executando = true;
            try
            {
                // Items and payments are read fresh from the database by id rather than taken from
                // the grid.
                List<TSLV011> produtos = VendaDAL.BuscarProdutos(cupom.id);
                List<TSLV010B> pagamentos = VendaDAL.BuscarPagamentos(cupom.id);
                ImpressaoNFCE.ImprimirNfce(cupom, produtos, pagamentos);
            }
            catch (Exception ex) { Avisar("Erro de impressão: " + ex.Message, "Erro"); }
            executando = false;
        }

        private async void btnReenviar_Click(object sender, EventArgs e)
        {
            if (executando) return;
            TSLV010 cupom = CupomSelecionado();
            if (cupom == null) { Avisar("Selecione um cupom na lista.", "Aviso"); return; }
            // Checks run in this order: selection, NFC-e model configured (modeloFiscal 1), not
            // already authorized, then confirmation.
            if (Program.cfg.modeloFiscal != 1) { Avisar("Este PDV não está configurado para NFC-e.", "Aviso"); return; }
            if (cupom.autorizado == 1) { Avisar("Este cupom já está autorizado.", "Aviso"); return; }
            if (!Confirmar("Reenviar o cupom " + cupom.cupom + " para a SEFAZ?", "Reenvio")) return;

            // The UI thread stays free while Task.Run works, so this flag is what blocks further
            // taps during the resend.
            executando = true;
            // These locals are written inside the background lambda and read only after the await
            // has completed.
            bool regularizado = false;
            bool autorizou = false;
            string erro = null;
            await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // Before emitting again, the cupom is checked for an existing authorization at
                    // SEFAZ; if it is regularized, no new emission is made.
                    if (NFCeManager.RegularizarSeJaAutorizada(cupom)) { regularizado = true; return; }
                    VendaDAL.AtualizarProdutoReenvio(cupom.id);
                    TSLV010 r = NFCeManager.EmitirNfce(cupom);
                    // Success is read from the record that EmitirNfce returns; on refusal its
                    // retfiscal becomes the error text.
                    autorizou = r.autorizado == 1;
                    if (!autorizou) erro = r.retfiscal;
                }
                catch (Exception ex) { erro = ex.Message; }
            });
            // The code after the await resumes on the UI thread's synchronization context, so the
            // dialogs and the grid reload run there.
            executando = false;
            if (regularizado)
                Avisar("O cupom " + cupom.cupom + " já constava autorizado na SEFAZ e foi regularizado.", "Reenvio");
            else if (autorizou)
                Avisar("Cupom " + cupom.cupom + " autorizado.", "Reenvio");
            else
                Avisar("Não foi autorizado.\n\n" + erro, "Reenvio");
            // The list is reloaded whatever the outcome, so the row's new situation appears.
            Atualizar();
        }

        private async void btnCancelar_Click(object sender, EventArgs e)
        {
            if (executando) return;
            TSLV010 cupom = CupomSelecionado();
            if (cupom == null) { Avisar("Selecione um cupom na lista.", "Aviso"); return; }
            // The cancellation goes to SEFAZ only when the cupom is authorized and has a chave;
            // otherwise the sale is cancelled locally.
            bool naSefaz = cupom.autorizado == 1 && !string.IsNullOrEmpty(cupom.chave);
            string pergunta = naSefaz
                ? "Cancelar a NFC-e do cupom " + cupom.cupom + " na SEFAZ?\n\nEsta operação não tem volta."
                : "Cancelar a venda do cupom " + cupom.cupom + "?\n\nEsta operação não tem volta.";
            if (!Confirmar(pergunta, "Cancelamento")) return;

            executando = true;
            string erro = null;
            await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    if (naSefaz)
                    {
                        CancelamentoNFeResposta resposta = NFCeManager.CancelarNfce(cupom);
                        // A null response and any CStat other than 101 or 135 count as failure; in
                        // the second case XMotivo becomes the error text.
                        if (resposta == null) erro = "A SEFAZ não devolveu protocolo.";
                        else if (resposta.CStat != 101 && resposta.CStat != 135) erro = resposta.XMotivo;
                    }
                    else
                    {
                        // The flags are set on the in-memory record before AtualizarVenda saves
                        // it, and CancelarVenda runs after that save.
                        cupom.exclui = "S";
                        cupom.exportado = 0;
                        VendaDAL.AtualizarVenda(cupom);
                        VendaDAL.CancelarVenda(cupom);
                    }
                }
                catch (Exception ex) { erro = ex.Message; }
            });
            executando = false;

            // On success the cancellation receipt is printed. A print failure gets its own
            // message, does not undo the cancellation, and the success message still follows.
            if (erro != null)
            {
                Avisar("Não foi possível cancelar.\n\n" + erro, "Cancelamento");
            }
            else
            {
                try
                {
                    ImpressaoNFCE.ImprimirCancelamento(cupom, VendaDAL.BuscarProdutos(cupom.id));
                }
                catch (Exception ex)
                {
                    Avisar("A venda foi cancelada, mas não foi possível imprimir o cupom de cancelamento.\n\nDetalhes: " + ex.Message, "Falha na impressão");
                }
                Avisar("Cupom " + cupom.cupom + " cancelado.", "Cancelamento");
            }
            Atualizar();
        }

        // ------------------------ Designer ------------------------
        private IContainer components;
        /// <summary>
        /// The order in which the five columns are added fixes the indexes used by EstilizarGrid
        /// and by Rows.Add in Atualizar.
        /// </summary>
        private DataGridView dtCupons;
        private DataGridViewTextBoxColumn cupom;
        private DataGridViewTextBoxColumn data;
        private DataGridViewTextBoxColumn cliente;
        private DataGridViewTextBoxColumn situacao;
        private DataGridViewTextBoxColumn valor;
        private Panel panelCabecalho;
        private Label lblTitulo;
        private Label lblSubtitulo;
        private Panel panelFiltros;
        private Label lblSituacao;
        private Button btnPendentes;
        private Button btnAutorizados;
        private Button btnNaoFiscal;
        private Label lblPeriodo;
        private Button btnHoje;
        private Button btnSemana;
        private Button btnMes;
        private Panel panelRodape;
        private Button btnVoltar;
        private Button btnDetalhes;
        private Button btnErro;
        private Button btnImprimir;
        private Button btnReenviar;
        private Button btnCancelar;

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container before the base form disposes its
            // controls.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            dtCupons = new DataGridView();
            cupom = new DataGridViewTextBoxColumn();
            data = new DataGridViewTextBoxColumn();
            cliente = new DataGridViewTextBoxColumn();
            situacao = new DataGridViewTextBoxColumn();
            valor = new DataGridViewTextBoxColumn();
            panelCabecalho = new Panel();
            lblSubtitulo = new Label();
            lblTitulo = new Label();
            panelFiltros = new Panel();
            lblPeriodo = new Label();
            btnHoje = new Button();
            btnSemana = new Button();
            btnMes = new Button();
            lblSituacao = new Label();
            btnPendentes = new Button();
            btnAutorizados = new Button();
            btnNaoFiscal = new Button();
            panelRodape = new Panel();
            btnVoltar = new Button();
            btnDetalhes = new Button();
            btnErro = new Button();
            btnImprimir = new Button();
            btnReenviar = new Button();
            btnCancelar = new Button();
            ((ISupportInitialize)dtCupons).BeginInit();
            panelCabecalho.SuspendLayout();
            panelFiltros.SuspendLayout();
            panelRodape.SuspendLayout();
            SuspendLayout();
            // 
            // dtCupons
            // 
            dtCupons.AllowUserToAddRows = false;
            dtCupons.AllowUserToDeleteRows = false;
            dtCupons.BackgroundColor = Color.White;
            dtCupons.BorderStyle = BorderStyle.None;
            dtCupons.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dtCupons.Columns.AddRange(new DataGridViewColumn[] { cupom, data, cliente, situacao, valor });
            dtCupons.Dock = DockStyle.Fill;
            dtCupons.Location = new Point(0, 180);
            dtCupons.Name = "dtCupons";
            dtCupons.ReadOnly = true;
            dtCupons.RowHeadersVisible = false;
            dtCupons.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dtCupons.Size = new Size(1280, 468);
            dtCupons.TabIndex = 2;
            // 
            // cupom
            // 
            cupom.HeaderText = "Cupom";
            cupom.Name = "cupom";
            cupom.ReadOnly = true;
            // 
            // data
            // 
            data.HeaderText = "Data";
            data.Name = "data";
            data.ReadOnly = true;
            // 
            // cliente
            // 
            cliente.HeaderText = "Cliente";
            cliente.Name = "cliente";
            cliente.ReadOnly = true;
            // 
            // situacao
            // 
            situacao.HeaderText = "Situação";
            situacao.Name = "situacao";
            situacao.ReadOnly = true;
            // 
            // valor
            // 
            valor.HeaderText = "Valor";
            valor.Name = "valor";
            valor.ReadOnly = true;
            // 
            // panelCabecalho
            // 
            panelCabecalho.BackColor = Color.FromArgb(35, 50, 82);
            panelCabecalho.Controls.Add(lblSubtitulo);
            panelCabecalho.Controls.Add(lblTitulo);
            panelCabecalho.Dock = DockStyle.Top;
            panelCabecalho.Location = new Point(0, 0);
            panelCabecalho.Name = "panelCabecalho";
            panelCabecalho.Size = new Size(1280, 88);
            panelCabecalho.TabIndex = 0;
            // 
            // lblSubtitulo
            // 
            lblSubtitulo.AutoSize = true;
            lblSubtitulo.BackColor = Color.Transparent;
            lblSubtitulo.Font = new Font("Segoe UI", 12F);
            lblSubtitulo.ForeColor = Color.FromArgb(154, 170, 200);
            lblSubtitulo.Location = new Point(30, 51);
            lblSubtitulo.Name = "lblSubtitulo";
            lblSubtitulo.Size = new Size(330, 21);
            lblSubtitulo.TabIndex = 1;
            lblSubtitulo.Text = "Toque no cupom e escolha a ação desejada";
            // 
            // lblTitulo
            // 
            lblTitulo.AutoSize = true;
            lblTitulo.BackColor = Color.Transparent;
            lblTitulo.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold);
            lblTitulo.ForeColor = Color.White;
            lblTitulo.Location = new Point(28, 12);
            lblTitulo.Name = "lblTitulo";
            lblTitulo.Size = new Size(228, 37);
            lblTitulo.TabIndex = 0;
            lblTitulo.Text = "Controle Fiscal";
            // 
            // panelFiltros
            // 
            panelFiltros.BackColor = Color.FromArgb(238, 241, 246);
            panelFiltros.Controls.Add(btnNaoFiscal);
            panelFiltros.Controls.Add(btnAutorizados);
            panelFiltros.Controls.Add(btnPendentes);
            panelFiltros.Controls.Add(lblSituacao);
            panelFiltros.Controls.Add(btnMes);
            panelFiltros.Controls.Add(btnSemana);
            panelFiltros.Controls.Add(btnHoje);
            panelFiltros.Controls.Add(lblPeriodo);
            panelFiltros.Dock = DockStyle.Top;
            panelFiltros.Location = new Point(0, 88);
            panelFiltros.Name = "panelFiltros";
            panelFiltros.Size = new Size(1280, 92);
            panelFiltros.TabIndex = 1;
            // 
            // lblPeriodo
            // 
            lblPeriodo.AutoSize = true;
            lblPeriodo.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold);
            lblPeriodo.ForeColor = Color.FromArgb(93, 103, 117);
            lblPeriodo.Location = new Point(660, 10);
            lblPeriodo.Name = "lblPeriodo";
            lblPeriodo.Size = new Size(64, 17);
            lblPeriodo.TabIndex = 4;
            lblPeriodo.Text = "PERÍODO";
            // 
            // btnHoje
            // 
            btnHoje.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold);
            btnHoje.ForeColor = Color.FromArgb(35, 50, 82);
            btnHoje.Location = new Point(660, 32);
            btnHoje.Name = "btnHoje";
            btnHoje.Size = new Size(150, 48);
            btnHoje.TabIndex = 5;
            btnHoje.Text = "Hoje";
            // 
            // btnSemana
            // 
            btnSemana.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold);
            btnSemana.ForeColor = Color.FromArgb(35, 50, 82);
            btnSemana.Location = new Point(818, 32);
            btnSemana.Name = "btnSemana";
            btnSemana.Size = new Size(150, 48);
            btnSemana.TabIndex = 6;
            btnSemana.Text = "7 dias";
            // 
            // btnMes
            // 
            btnMes.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold);
            btnMes.ForeColor = Color.FromArgb(35, 50, 82);
            btnMes.Location = new Point(976, 32);
            btnMes.Name = "btnMes";
            btnMes.Size = new Size(150, 48);
            btnMes.TabIndex = 7;
            btnMes.Text = "Mês";
            // 
            // lblSituacao
            // 
            lblSituacao.AutoSize = true;
            lblSituacao.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold);
            lblSituacao.ForeColor = Color.FromArgb(93, 103, 117);
            lblSituacao.Location = new Point(28, 10);
            lblSituacao.Name = "lblSituacao";
            lblSituacao.Size = new Size(70, 17);
            lblSituacao.TabIndex = 0;
            lblSituacao.Text = "SITUAÇÃO";
            // 
            // btnPendentes
            // 
            btnPendentes.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold);
            btnPendentes.ForeColor = Color.FromArgb(35, 50, 82);
            btnPendentes.Location = new Point(28, 32);
            btnPendentes.Name = "btnPendentes";
            btnPendentes.Size = new Size(180, 48);
            btnPendentes.TabIndex = 1;
            btnPendentes.Text = "Pendentes";
            // 
            // btnAutorizados
            // 
            btnAutorizados.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold);
            btnAutorizados.ForeColor = Color.FromArgb(35, 50, 82);
            btnAutorizados.Location = new Point(216, 32);
            btnAutorizados.Name = "btnAutorizados";
            btnAutorizados.Size = new Size(180, 48);
            btnAutorizados.TabIndex = 2;
            btnAutorizados.Text = "Autorizados";
            // 
            // btnNaoFiscal
            // 
            btnNaoFiscal.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold);
            btnNaoFiscal.ForeColor = Color.FromArgb(35, 50, 82);
            btnNaoFiscal.Location = new Point(404, 32);
            btnNaoFiscal.Name = "btnNaoFiscal";
            btnNaoFiscal.Size = new Size(180, 48);
            btnNaoFiscal.TabIndex = 3;
            btnNaoFiscal.Text = "Não Fiscal";
            // 
            // panelRodape
            // 
            panelRodape.BackColor = Color.FromArgb(35, 50, 82);
            panelRodape.Controls.Add(btnCancelar);
            panelRodape.Controls.Add(btnReenviar);
            panelRodape.Controls.Add(btnImprimir);
            panelRodape.Controls.Add(btnErro);
            panelRodape.Controls.Add(btnDetalhes);
            panelRodape.Controls.Add(btnVoltar);
            panelRodape.Dock = DockStyle.Bottom;
            panelRodape.Location = new Point(0, 648);
            panelRodape.Name = "panelRodape";
            panelRodape.Size = new Size(1280, 120);
            panelRodape.TabIndex = 3;
            // 
            // btnVoltar
            // 
            btnVoltar.BackColor = Color.FromArgb(94, 107, 130);
            btnVoltar.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            btnVoltar.ForeColor = SystemColors.Control;
            btnVoltar.Location = new Point(24, 22);
            btnVoltar.Name = "btnVoltar";
            btnVoltar.Size = new Size(170, 76);
            btnVoltar.TabIndex = 0;
            btnVoltar.Text = "Voltar";
            btnVoltar.UseVisualStyleBackColor = false;
            // 
            // btnDetalhes
            // 
            btnDetalhes.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDetalhes.BackColor = Color.FromArgb(46, 66, 112);
            btnDetalhes.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            btnDetalhes.ForeColor = SystemColors.Control;
            btnDetalhes.Location = new Point(268, 22);
            btnDetalhes.Name = "btnDetalhes";
            btnDetalhes.Size = new Size(170, 76);
            btnDetalhes.TabIndex = 1;
            btnDetalhes.Text = "Itens";
            btnDetalhes.UseVisualStyleBackColor = false;
            // 
            // btnErro
            // 
            btnErro.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnErro.BackColor = Color.FromArgb(46, 66, 112);
            btnErro.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            btnErro.ForeColor = SystemColors.Control;
            btnErro.Location = new Point(448, 22);
            btnErro.Name = "btnErro";
            btnErro.Size = new Size(170, 76);
            btnErro.TabIndex = 2;
            btnErro.Text = "Motivo";
            btnErro.UseVisualStyleBackColor = false;
            // 
            // btnImprimir
            // 
            btnImprimir.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnImprimir.BackColor = Color.FromArgb(46, 66, 112);
            btnImprimir.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            btnImprimir.ForeColor = SystemColors.Control;
            btnImprimir.Location = new Point(628, 22);
            btnImprimir.Name = "btnImprimir";
            btnImprimir.Size = new Size(190, 76);
            btnImprimir.TabIndex = 3;
            btnImprimir.Text = "Imprimir";
            btnImprimir.UseVisualStyleBackColor = false;
            // 
            // btnReenviar
            // 
            btnReenviar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnReenviar.BackColor = Color.FromArgb(33, 140, 88);
            btnReenviar.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            btnReenviar.ForeColor = SystemColors.Control;
            btnReenviar.Location = new Point(828, 22);
            btnReenviar.Name = "btnReenviar";
            btnReenviar.Size = new Size(200, 76);
            btnReenviar.TabIndex = 4;
            btnReenviar.Text = "Reenviar";
            btnReenviar.UseVisualStyleBackColor = false;
            // 
            // btnCancelar
            // 
            btnCancelar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancelar.BackColor = Color.FromArgb(178, 58, 50);
            btnCancelar.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            btnCancelar.ForeColor = SystemColors.Control;
            btnCancelar.Location = new Point(1038, 22);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new Size(218, 76);
            btnCancelar.TabIndex = 5;
            btnCancelar.Text = "Cancelar NFC-e";
            btnCancelar.UseVisualStyleBackColor = false;
            // 
            // FormFiscalTouch
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(1280, 768);
            ControlBox = false;
            Controls.Add(dtCupons);
            Controls.Add(panelRodape);
            Controls.Add(panelFiltros);
            Controls.Add(panelCabecalho);
            Font = new Font("Segoe UI", 9.75F);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormFiscalTouch";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Controle Fiscal";
            WindowState = FormWindowState.Maximized;
            Load += FormFiscalTouch_Load;
            ((ISupportInitialize)dtCupons).EndInit();
            panelCabecalho.ResumeLayout(false);
            panelCabecalho.PerformLayout();
            panelFiltros.ResumeLayout(false);
            panelFiltros.PerformLayout();
            panelRodape.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
