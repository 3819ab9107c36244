/*
 * Lists sales in a grid filtered by fiscal status and issue date, and lets the user act on the
 * rows whose checkbox column is ticked: print the receipt, resend, view the rejection text,
 * cancel, or view the items. Atualizar rebuilds the grid and stores each sale object in its row's
 * Tag, which every action handler reads back. The executando flag is shared by all actions and
 * stops a second one from starting while another runs. Resend and cancel do their work on a
 * background task and reach the UI through BeginInvokeUI and InvokeUI. They share the progress
 * form field fp, which is disposed after the await.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ACBrLib.Core.DFe;

namespace SylaTro
{
    public partial class FormFiscal : Form
    {
        /// <summary>
        /// Set at the start of each action and cleared at its end. Any action that finds it true
        /// returns at once, so clicks during an await or a modal dialog are ignored.
        /// </summary>
        private bool executando;
        /// <summary>
        /// Progress window created on the UI thread by a queued lambda during resend or cancel. It
        /// is disposed and nulled on the UI thread once the background task completes.
        /// </summary>
        private FormProgresso fp;

        public FormFiscal()
        {
            InitializeComponent();
            // Applies the shared style after InitializeComponent, so it sees every control the
            // designer created.
            SylaTro.Components.EstiloPdv.Aplicar(this);
        }

        private void FormFiscal_Load(object sender, EventArgs e)
        {
            // Load runs before Shown, so this default filter is already in place when Shown calls
            // Atualizar for the first load.
            rbPendentes.Checked = true;
            EstilizarGrid();
        }

        private void FormFiscal_Shown(object sender, EventArgs e)
        {
            // Defaults the range to the current month so far. For example, on the 17th the range
            // runs from the 1st to the 17th of that month.
            DateTime dtIni = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            DateTime dtFin = DateTime.Now;
            txtInicial.Text = dtIni.ToString("dd/MM/yyyy");
            txtFinal.Text = dtFin.ToString("dd/MM/yyyy");
            Atualizar();
        }

        /// <summary>
        /// Runs after the shared grid style, so these settings override it for the header font,
        /// alignment, cell font and column widths.
        /// </summary>
        private void EstilizarGrid()
        {
            SylaTro.Components.EstiloPdv.EstilizarGrade(this.dtCupons);
            this.dtCupons.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            this.dtCupons.ColumnHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dtCupons.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dtCupons.DefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 11F);
            // Column 4 is total, so the formatted amounts line up on the right.
            this.dtCupons.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.dtCupons.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            // Column 5 is the selecionar checkbox. Leaving it editable lets the user tick rows for
            // GetSelecionados.
            this.dtCupons.Columns[5].ReadOnly = false;
        }

        /// <summary>
        /// Reloads the grid for the chosen filter and date range and refreshes the failed-XML
        /// counter first. Any exception, including one from the query, is shown in a message box
        /// and leaves the form open.
        /// </summary>
        private void Atualizar()
        {
            AtualizarContagemXml();
            try
            {
                // The radio buttons map to the pair passed to BuscarVendasFiscal: Autorizados
                // gives (1,1), Pendentes gives (1,2) and Não Sat gives (0,2). If none is checked,
                // both stay 0.
                int iAutorizados = 0;
                int iFiscal = 0;

                if (rbAutorizados.Checked)
                {
                    iAutorizados = 1;
                    iFiscal = 1;
                }
                else if (rbPendentes.Checked)
                {
                    iAutorizados = 1;
                    iFiscal = 2;
                }
                else if (rbNaoFsical.Checked)
                {
                    iAutorizados = 0;
                    iFiscal = 2;
                }

                // Dates are parsed with the current culture. If either date fails to parse, the
                // grid is not cleared and the old rows remain.
                if (DateTime.TryParse(this.txtInicial.Text, out DateTime dtInicio))
                {
                    if (DateTime.TryParse(this.txtFinal.Text, out DateTime dtFim))
                    {
                        // InicioDoDia and FimDoDia widen the range to whole days, so sales issued
                        // late on the final date are included.
                        List<Models.Sqlite.TSLV010> ListaVendas = DAL.VendaDAL.BuscarVendasFiscal(iAutorizados, iFiscal, InicioDoDia(dtInicio), FimDoDia(dtFim));
                        this.dtCupons.Rows.Clear();
                        foreach (Models.Sqlite.TSLV010 venda in ListaVendas)
                        {
                            string status = "";
                            // A value of 2 shows the stored fiscal return text as the status, and
                            // 1 shows "Autorizado". Any other value leaves the status cell blank.
                            if (venda.autorizado == 2)
                            {
                                status = venda.retfiscal;
                            }
                            else if (venda.autorizado == 1)
                            {
                                status = "Autorizado";
                            }

                            // The cells follow the designer's column order, and the checkbox
                            // starts unticked. venda.data.Value throws when data is null, and the
                            // outer catch reports that.
                            int rowIndex = dtCupons.Rows.Add(venda.cupom, venda.data.Value.ToString("dd/MM/yyyy"), venda.clinom, status, venda.liquido.ToString("N2"), false);
                            // The row keeps the sale object itself, and every action handler casts
                            // Tag back to TSLV010.
                            dtCupons.Rows[rowIndex].Tag = venda;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Data Final inválida", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show("Data Inicial inválida", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Atualizar();
        }

        /// <summary>
        /// Shows the count of failed XML uploads on the button, for example "Reenviar XML com falha
        /// (3)" with the button enabled. With zero the plain text shows and the button is disabled.
        /// Any error is swallowed and the button keeps its previous state.
        /// </summary>
        private void AtualizarContagemXml()
        {
            try
            {
                int iFalha = DAL.UploadXmlDAL.ContarComFalha();
                btnReenviarXml.Text = iFalha > 0 ? "Reenviar XML com falha (" + iFalha + ")" : "Reenviar XML com falha";
                btnReenviarXml.Enabled = iFalha > 0;
            }
            catch { }
        }

        private void btnReenviarXml_Click(object sender, EventArgs e)
        {
            if (executando) return;
            executando = true;
            try
            {
                // The returned number is how many entries were queued again. Zero means there was
                // nothing to resend.
                int iReenviados = DAL.UploadXmlDAL.ReenviarComFalha();
                if (iReenviados == 0)
                {
                    MessageBox.Show("Não há XML com falha de envio.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    string msgReenvio = iReenviados == 1
                        ? "1 cupom colocado na fila de envio."
                        : iReenviados + " cupons colocados na fila de envio.";

                    // ENVIO ONLINE DO XML TÁ DESLIGADO, ENTÃO AVISA
                    if (Program.cfg.envioXml != 0)
                    {
                        // Appended when Program.cfg.envioXml is nonzero, so the user knows the
                        // queued entries wait until sending is turned on.
                        msgReenvio += "\n\nAtenção: o envio de XML online está desligado neste terminal, então eles só serão enviados quando ele for ligado.";
                    }

                    MessageBox.Show(msgReenvio, "Reenvio de XML", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                executando = false;
                // Runs in finally so the counter is refreshed even after an error.
                AtualizarContagemXml();
            }
        }

        /// <summary>
        /// Prints each ticked sale in turn. A failure on one row is shown and the loop moves on to
        /// the next.
        /// </summary>
        private void btnImprimir_Click(object sender, EventArgs e)
        {
            if (executando) return;
            executando = true;

            // DANFE: IMPRIME OS CUPONS SELECIONADOS, UM A UM
            foreach (DataGridViewRow row in GetSelecionados())
            {
                Models.Sqlite.TSLV010 venda = (Models.Sqlite.TSLV010)row.Tag;
                try
                {
                    // PRODUTOS E PAGAMENTOS DO CUPOM, PRA DESCRIÇÃO DOS ITENS E DOS PAGAMENTOS NO CUPOM FISCAL
                    List<Models.Sqlite.TSLV011> produtos = DAL.VendaDAL.BuscarProdutos(venda.id);
                    List<Models.Sqlite.TSLV010B> pagamentos = DAL.VendaDAL.BuscarPagamentos(venda.id);
                    Impressao.ImpressaoNFCE.ImprimirNfce(venda, produtos, pagamentos);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Erro Impressao: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // The tick is cleared whether printing succeeded or not, so the same rows are not
                // printed twice by accident.
                row.Cells[5].Value = false;
            }

            executando = false;
        }

        private void txtInicial_Enter(object sender, EventArgs e)
        {
            ((MaskedTextBox)sender).SelectAll();
        }

        /// <summary>
        /// Drops the time part. For example, the 5th at 14:30 becomes the 5th at 00:00:00.
        /// </summary>
        public static DateTime InicioDoDia(DateTime data)
        {
            return data.Date;
        }

        /// <summary>
        /// Gives the last whole second of the day. For example, the 5th at 14:30 becomes the 5th at
        /// 23:59:59.
        /// </summary>
        public static DateTime FimDoDia(DateTime data)
        {
            return data.Date.AddDays(1).AddSeconds(-1);
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// KeyPreview is on, so the form sees these keys before the focused control does.
        /// </summary>
        private void FormFiscal_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                this.Close();
            }
            else if (e.KeyCode == Keys.F4 && e.Alt)
            {
                // Alt+F4 is marked handled and suppressed without further action.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.N && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                AlterarNumeracao();
            }
        }

        /// <summary>
        /// Opens FormNfce modally under the executando guard. The flag is cleared only after the
        /// dialog closes.
        /// </summary>
        private void AlterarNumeracao()
        {
            if (executando) return;
            executando = true;
            using (FormNfce fm = new FormNfce())
            {
                fm.ShowDialog();
            }
            executando = false;
        }

        /// <summary>
        /// Resends only when Program.cfg.modeloFiscal is 1, and only sales whose autorizado is not
        /// 1. In any other case the list is empty and the method only refreshes the grid.
        /// </summary>
        private async void btnReenviar_Click(object sender, EventArgs e)
        {
            if (executando) return;
            executando = true;

            List<Models.Sqlite.TSLV010> cupons = new List<Models.Sqlite.TSLV010>();
            foreach (DataGridViewRow row in GetSelecionados())
            {
                Models.Sqlite.TSLV010 venda = (Models.Sqlite.TSLV010)row.Tag;
                if (Program.cfg.modeloFiscal == 1 && venda.autorizado != 1)
                    cupons.Add(venda);
            }

            // LISTA DE CUPONS QUE JÁ ESTAVAM AUTORIZADOS NA SEFAZ E SÓ FORAM REGULARIZADOS (SEM REENVIAR A NFC-E)
            List<string> regularizados = new List<string>();

            // The loop runs on a thread-pool thread, so every UI touch goes through BeginInvokeUI
            // or InvokeUI.
            await System.Threading.Tasks.Task.Run(async () =>
            {
                if (cupons.Count > 0)
                {
                    // BeginInvoke queues work on the UI thread in order, so the progress form is
                    // created before the queued progress updates run.
                    BeginInvokeUI(() => { fp = new FormProgresso("Reenvio NFCe", cupons.Count); fp.Show(this); });
                    int iAtual = 0;
                    foreach (var item in cupons)
                    {
                        iAtual++;
                        BeginInvokeUI(() => { fp.AlterarProgresso($"Reenviando {iAtual}/{cupons.Count}", iAtual); });
                        try
                        {
                            // ANTES DE REENVIAR, CONFERE SE O CUPOM JÁ CONSTA COMO AUTORIZADO NA SEFAZ (EVITANDO DUPLICIDADE)
                            if (Fiscal.NFCeManager.RegularizarSeJaAutorizada(item))
                            {
                                // This sale is recorded for the summary message and skips both
                                // emission and the delay below.
                                regularizados.Add(item.cupom);
                                continue;
                            }

                            // Called before EmitirNfce, so the item data is prepared before the
                            // new emission.
                            DAL.VendaDAL.AtualizarProdutoReenvio(item.id);

                            var result = Fiscal.NFCeManager.EmitirNfce(item);
                            if (result.autorizado == 1 && !string.IsNullOrEmpty(result.arqxml))
                            {
                                // Invoke blocks the worker until printing ends, so the next
                                // emission does not start during printing.
                                InvokeUI(() =>
                                {
                                    try
                                    {
                                        var prods = DAL.VendaDAL.BuscarProdutos(result.id);
                                        var pags = DAL.VendaDAL.BuscarPagamentos(result.id);
                                        Impressao.ImpressaoNFCE.ImprimirNfce(result, prods, pags);
                                    }
                                    catch (Exception exPrinter)
                                    {
                                        MessageBox.Show("Erro Impressão: " + exPrinter.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                });
                            }

                            // A 3-second pause follows each emission attempt that does not throw,
                            // whether or not it was authorized.
                            await System.Threading.Tasks.Task.Delay(3000);
                        }
                        catch (Exception ex)
                        {
                            // Errors are only logged here and the loop continues with the next
                            // sale. The user sees no message for them.
                            new Log(LogTipo.Carga).Gravar($"Erro ao reenviar NFC-e da venda {item?.id}: {ex.Message}");
                        }
                    }
                }
            });

            // After the await, execution is back on the UI thread, so the form can be disposed
            // here.
            if (fp != null)
            {
                fp.Dispose();
                fp = null;
            }

            // AVISA O USUÁRIO QUANDO ALGUM CUPOM JÁ ESTAVA AUTORIZADO E SÓ FOI REGULARIZADO LOCALMENTE
            if (regularizados.Count > 0)
            {
                MessageBox.Show(
                    $"{regularizados.Count} cupom(ns) já estavam autorizados na SEFAZ e foram regularizados, sem novo envio:\n\n" + string.Join(", ", regularizados),
                    "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            executando = false;
            Atualizar();
        }

        /// <summary>
        /// Runs the action inline when no handle exists or when already on the UI thread. Otherwise
        /// it posts the action without waiting.
        /// </summary>
        private void BeginInvokeUI(Action a)
        {
            if (this.IsHandleCreated && this.InvokeRequired)
                this.BeginInvoke(a);
            else
                a();
        }

        /// <summary>
        /// Same as BeginInvokeUI but waits for the action to finish when it is marshalled to the UI
        /// thread.
        /// </summary>
        private void InvokeUI(Action a)
        {
            if (this.IsHandleCreated && this.InvokeRequired)
                this.Invoke(a);
            else
                a();
        }

        /// <summary>
        /// Collects the rows whose checkbox cell converts to true, keeping grid order. Rows with a
        /// null cell count as unticked.
        /// </summary>
        private List<DataGridViewRow> GetSelecionados()
        {
            List<DataGridViewRow> selecionados = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in dtCupons.Rows)
            {
                if (row.IsNewRow) continue;
                if (row.Cells[5].Value != null && Convert.ToBoolean(row.Cells[5].Value))
                {
                    selecionados.Add(row);
                }
            }
            return selecionados;
        }

        /// <summary>
        /// Opens the error dialog for the first ticked sale with autorizado not 1 and fiscal 1,
        /// then stops. Ticked rows before it are unticked, and rows after it stay ticked.
        /// </summary>
        private void btnErro_Click(object sender, EventArgs e)
        {
            if (executando) return;
            executando = true;
            foreach (DataGridViewRow row in GetSelecionados())
            {
                Models.Sqlite.TSLV010 venda = (Models.Sqlite.TSLV010)row.Tag;
                if (venda.autorizado != 1 && venda.fiscal == 1)
                {
                    using (FormErroFiscal fm = new FormErroFiscal(venda.retfiscal))
                    {
                        fm.ShowDialog();
                    }
                    row.Cells[5].Value = false;
                    break;
                }
                row.Cells[5].Value = false;
            }

            executando = false;
        }

        /// <summary>
        /// Acts only on the first ticked sale. Cancellation and receipt printing run on a
        /// background task.
        /// </summary>
        private async void btnCancelamento_Click(object sender, EventArgs e)
        {
            if (executando) return;
            executando = true;
            List<Models.Sqlite.TSLV010> cupons = new List<Models.Sqlite.TSLV010>();

            foreach (DataGridViewRow row in GetSelecionados())
            {
                var venda = (Models.Sqlite.TSLV010)row.Tag;
                cupons.Add(venda);
                break;
            }

            await System.Threading.Tasks.Task.Run(() =>
            {
                if (cupons.Count > 0)
                {
                    int iAtual = 0;
                    BeginInvokeUI(() => { fp = new FormProgresso("Cancelamento NFCe", cupons.Count); fp.Show(this); });
                    foreach (var item in cupons)
                    {
                        iAtual++;
                        BeginInvokeUI(() => { fp.AlterarProgresso($"Cancelando {iAtual}/{cupons.Count}", iAtual); });
                        try
                        {
                            bool precisaImprimirCancelamento;

                            // Authorized sales with an access key are cancelled remotely.
                            // Everything else is cancelled only in the local database.
                            if (item.autorizado == 1 && !string.IsNullOrEmpty(item.chave))
                            {
                                var ret = Fiscal.NFCeManager.CancelarNfce(item);
                                if (ret != null)
                                {
                                    // 101/135 = cancelado com sucesso, então já imprime o cupom de cancelamento
                                    precisaImprimirCancelamento = ret.CStat == 101 || ret.CStat == 135;
                                    if (!precisaImprimirCancelamento)
                                    {
                                        InvokeUI(() =>
                                        {
                                            MessageBox.Show(ret.XMotivo, "Erro Cancelamento", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        });
                                    }
                                }
                                else
                                {
                                    precisaImprimirCancelamento = false;
                                    InvokeUI(() =>
                                    {
                                        MessageBox.Show("Erro ao cancelar Nota.\nProtocolo não retornado", "Erro Cancelamento", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    });
                                }
                            }
                            else
                            {
                                // Nao autorizada, apenas cancela localmente e marca para nova exportacao
                                item.exclui = "S";
                                // exclui and exportado are saved with AtualizarVenda before
                                // CancelarVenda runs.
                                item.exportado = 0;
                                DAL.VendaDAL.AtualizarVenda(item);
                                DAL.VendaDAL.CancelarVenda(item);
                                precisaImprimirCancelamento = true;
                            }

                            if (precisaImprimirCancelamento)
                            {
                                // This runs on the worker thread. ImprimirCancelamento marshals
                                // only its error message to the UI.
                                ImprimirCancelamento(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            InvokeUI(() =>
                            {
                                MessageBox.Show("Erro: " + ex.Message, "Erro Cancelamento", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
                        }
                    }
                }
            });


            if (fp != null)
            {
                fp.Dispose();
                fp = null;
            }

            executando = false;
            Atualizar();
        }

        // IMPRIME O CUPOM DE CANCELAMENTO DA VENDA
        private void ImprimirCancelamento(Models.Sqlite.TSLV010 venda)
        {
            try
            {
                var produtos = DAL.VendaDAL.BuscarProdutos(venda.id);
                Impressao.ImpressaoNFCE.ImprimirCancelamento(venda, produtos);
            }
            catch (Exception ex)
            {
                InvokeUI(() =>
                {
                    MessageBox.Show("A venda foi cancelada, mas não foi possível imprimir o cupom de cancelamento.\n\nDetalhes: " + ex.Message,
                        "Falha na impressão", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                });
            }
        }

        /// <summary>
        /// Shows the items of the first ticked sale in a modal dialog, and only when it has at
        /// least one product.
        /// </summary>
        private void btnDetalhes_Click(object sender, EventArgs e)
        {
            if (executando) return;
            executando = true;
            var cupons = new List<Models.Sqlite.TSLV010>();
            foreach (DataGridViewRow row in GetSelecionados())
            {
                var venda = (Models.Sqlite.TSLV010)row.Tag;
                cupons.Add(venda);
                break; // apenas o primeiro selecionado
            }

            try
            {
                foreach (var item in cupons)
                {
                    var produtos = DAL.VendaDAL.BuscarProdutos(item.id);
                    if (produtos.Count > 0)
                    {
                        using (var fm = new FormProdutosCupom(produtos))
                        {
                            fm.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro Cancelamento", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            executando = false;
            // The refresh rebuilds the rows, which also clears every tick.
            Atualizar();
        }
    }
}
