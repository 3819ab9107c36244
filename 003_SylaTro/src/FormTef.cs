/*
 * Shows a borderless modal screen that runs one SiTef operation, chosen by the mode given to the
 * constructor: a sale (0), clearing pending transactions (1), administrative function 110 (2) or a
 * pinpad and communication test (3). Once the form is shown, the chosen routine yields and runs
 * the blocking SiTef call on a worker thread through Task.Run, then reports the outcome and closes
 * the form. During the call SiTef hands each step to a handler delegate on that worker thread. The
 * standard handler updates the labels and opens dialogs through BeginInvokeUI/InvokeUI, mirrors
 * text to SmakDisplay and fills comprovante. The abortar flag is set on the UI thread by Escape or
 * by cancelling the QR form, and the handler reads it at its next step to abort; results are left
 * in the public aprovado and comprovante fields.
 */
using SylaTro.Components;
using static SylaTro.Fiscal.SiTefClient;
using SylaTro.Models.Sqlite;
using SylaTro.Teclados;
using FormOpcoesTef = SylaTro.Touch.FormTouchOpcoesTef;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SylaTro
{
  public class FormTef : Form
  {
    /// <summary>
    /// Payment form read only by RodarTef; it defaults to null, so mode 0 needs a non-null value.
    /// </summary>
    private TSLC005 forma;
    /// <summary>
    /// Amount sent to SiTef by RodarTef, formatted there with two decimals.
    /// </summary>
    private decimal valor;
    /// <summary>
    /// Set to true only when the sale run returns RetSucesso; every other path leaves it false.
    /// </summary>
    public bool aprovado;
    /// <summary>
    /// Filled field by field by TratarDevolveDado while the standard handler runs.
    /// </summary>
    public ComprovanteTEF comprovante = new ComprovanteTEF();

    /// <summary>
    /// Written on the UI thread and read on the worker thread by HandlerPadraoTef, which clears it
    /// when it aborts, so each request aborts a single step.
    /// </summary>
    private bool abortar;
    /// <summary>
    /// Set by TituloMenu and cleared by LimpaTituloMenu; TratarMenuTef uses it as the title of the
    /// next menu.
    /// </summary>
    private string menuTitulo = "";
    /// <summary>
    /// At most one QR form is open; it is created and closed only inside UI-thread callbacks.
    /// </summary>
    private FormQrcode formQrcode;
    /// <summary>
    /// Used only by the sale; the other modes build their own FiscalData from the current time.
    /// </summary>
    private FiscalData fiscal;
    /// <summary>
    /// Mode from the constructor; a value outside 0..3 starts nothing, and the form stays open.
    /// </summary>
    private int tipo;
    private IContainer components = null;
    private Panel pnlCabecalho;
    private Label lblTituloTela;
    private Panel pnlCabecalhoRegua;
    private Label lblMsg;
    private Label lblCabecalho;

    public FormTef(TSLC005 forma = null, decimal valorPagar = 0, FiscalData fiscal = null, int modo = 1)
    {
      this.InitializeComponent();
      EstiloPdv.Aplicar(this);
      this.forma = forma;
      this.valor = valorPagar;
      this.aprovado = false;
      this.fiscal = fiscal;
      this.tipo = modo;
    }

    /// <summary>
    /// Work starts on Shown, not Load, so the window is already visible when the first SiTef
    /// message arrives.
    /// </summary>
    private void FormTef_Shown(object sender, EventArgs e)
    {
      if (this.tipo == 0)
        this.RealizaTransacao();
      if (this.tipo == 1)
        this.ConsultaPendentes();
      if (this.tipo == 2)
        this.ExecutarAdministrativo110();
      if (this.tipo == 3)
        this.ExecutarTeste();
    }

    private async void ExecutarTeste()
    {
      // Lets the Shown handler return so the form can paint before the checks begin.
      await Task.Yield();
      bool tudoOk = true;
      string linhaPinPad;
      try
      {
        int pp = await Task.Run<int>(() => Program.tef.VerificarPinPad());
        // A VerificarPinPad result of 1 means connected, 0 means not found, and any other value is
        // reported as a failure with its code.
        if (pp == 1)
          linhaPinPad = "PinPad: conectado";
        else
        {
          tudoOk = false;
          linhaPinPad = pp == 0 ? "PinPad: NÃO encontrado. Verifique o cabo e se ele está ligado." : "PinPad: falha na verificação (retorno " + pp.ToString() + ").";
        }
      }
      catch (Exception ex)
      {
        tudoOk = false;
        linhaPinPad = "PinPad: erro ao verificar - " + ex.Message;
      }
      string linhaSitef;
      try
      {
        // The communication test still runs when the pinpad check failed, so both lines are always
        // reported.
        RunResult teste = await Task.Run<RunResult>(() => this.RodarTesteComunicacao111());
        if (teste.Ret == RetSucesso)
          linhaSitef = "Comunicação com o SiTef: OK";
        else
        {
          tudoOk = false;
          string msg = SiTefReturnCodes.GetMessage(teste.Ret);
          linhaSitef = "Comunicação com o SiTef: FALHOU (retorno " + teste.Ret.ToString() + ")" + (string.IsNullOrWhiteSpace(msg) ? "" : "\n" + msg);
        }
      }
      catch (Exception ex)
      {
        tudoOk = false;
        linhaSitef = "Comunicação com o SiTef: erro - " + ex.Message;
      }
      // The information icon is used only when both checks passed.
      MessageBox.Show(linhaPinPad + "\n\n" + linhaSitef, "Teste do TEF", MessageBoxButtons.OK, tudoOk ? MessageBoxIcon.Asterisk : MessageBoxIcon.Exclamation);
      this.Close();
    }

    /// <summary>
    /// Runs function 111 with the standard handler and, on success, confirms it with Finish(true).
    /// The cupom is the current time to the second in yyyyMMddHHmmss form.
    /// </summary>
    private RunResult RodarTesteComunicacao111()
    {
      FiscalData fiscal = new FiscalData(DateTime.Now.ToString("yyyyMMddHHmmss"), DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString("HHmmss"), Program.cfg.terminal);
      RunResult runResult = Program.tef.StartAndRun(111, "0", fiscal, new StepHandler(this.HandlerPadraoTef));
      if (runResult.Ret == RetSucesso)
      {
        Program.tef.Finish(true, fiscal);
      }
      return runResult;
    }

    private async void ConsultaPendentes()
    {
      await Task.Yield();
      try
      {
        // The function 130 query runs off the UI thread because it blocks until SiTef finishes.
        List<PendenciaTef> lista = await Task.Run<List<PendenciaTef>>(() => this.ExecutarFuncao130());
        if (lista.Count > 0)
        {
          // Runs on a worker thread, so BeginInvokeUI posts the label change to the UI thread.
          await Task.Run(() => this.BeginInvokeUI(() => this.lblMsg.Text = "Cancelando Transações Pendentes..."));
          int sucesso = 0;
          int erro = 0;
          foreach (PendenciaTef pendencia in lista)
          {
            FiscalData fiscal = new FiscalData(pendencia.CupomFiscal, pendencia.DataFiscal, pendencia.HoraFiscal,Program.cfg.terminal);
            // Finish(false) is called with the pending item's own cupom, date and time, so each
            // pending item is ended on its own.
            int finish = Program.tef.Finish(false, fiscal);
            if (finish == RetSucesso)
            {
              ++sucesso;
            }
            else
            {
              // Each failure shows its own message, and the loop goes on to the next pending item.
              ++erro;
              MessageBox.Show("Erro ao cancelar pendência TEF.\nCupom: " + pendencia.CupomFiscal + "\nData: " + pendencia.DataFiscal + "\nHora: " + pendencia.HoraFiscal + "\nRetorno: " + finish.ToString() + " - " + SiTefReturnCodes.GetMessage(finish), "Erro TEF", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
          }
          // When every cancellation fails, no summary is shown, and the form just closes.
          if (sucesso > 0)
          {
            MessageBox.Show("Transações pendentes foram tratadas automaticamente.\nPendências canceladas: " + sucesso.ToString(), "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
        }
        this.Close();
      }
      catch (Exception ex)
      {
        MessageBox.Show("Erro consulta pendentes: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        this.Close();
      }
    }

    /// <summary>
    /// Runs function 130 with a handler that answers every yes/no with "1" and builds PendenciaTef
    /// records from DevolveDado steps. A record is closed as soon as cupom, date and time are all
    /// non-blank. For example, fields 160, 163, 1319 and then 164 close one record that includes
    /// Valor, while a 211 arriving after the 164 goes into the next record.
    /// </summary>
    private List<PendenciaTef> ExecutarFuncao130()
    {
      // This method runs on a worker thread, so the label change is only posted.
      this.BeginInvokeUI(() => this.lblMsg.Text = "Consultando Transações Pendentes...");
      List<PendenciaTef> pendencias = new List<PendenciaTef>();
      PendenciaTef atual = new PendenciaTef();
      // The cupom is left empty because the query is not tied to a sale.
      FiscalData fiscal = new FiscalData("", DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString("HHmmss"), Program.cfg.terminal);
      RunResult runResult = Program.tef.StartAndRun(130, "", fiscal, step =>
      {
        if (step.Comando == Command.SimNao)
          return StepResult.Continue("1");
        if (step.Comando == Command.DevolveDado)
        {
          if (step.TipoCampo == 160)
            atual.CupomFiscal = step.Buffer;
          if (step.TipoCampo == 163)
            atual.DataFiscal = step.Buffer;
          if (step.TipoCampo == 164)
            atual.HoraFiscal = step.Buffer;
          if (step.TipoCampo == 1319)
            atual.Valor = step.Buffer;
          if (step.TipoCampo == 211)
            atual.FuncaoOriginal = step.Buffer;
          if (!string.IsNullOrWhiteSpace(atual.CupomFiscal) && !string.IsNullOrWhiteSpace(atual.DataFiscal))
          {
            if (!string.IsNullOrWhiteSpace(atual.HoraFiscal))
            {
              pendencias.Add(atual);
              atual = new PendenciaTef();
            }
          }
        }
        return StepResult.Continue("");
      });
      // On failure the message box is shown from the worker thread, and any records already
      // gathered are still returned, so ConsultaPendentes goes on to finish them.
      if (runResult.Ret != RetSucesso)
      {
        string msg = SiTefReturnCodes.GetMessage(runResult.Ret);
        MessageBox.Show("Erro ao consultar pendências: " + msg);
        return pendencias;
      }
      return pendencias;
    }

    private async void ExecutarAdministrativo110()
    {
      await Task.Yield();
      try
      {
        RunResult runResult = await Task.Run<RunResult>(() => this.RodarAdministrativo110()) ;
        if (runResult.Ret == RetSucesso)
        {
          MessageBox.Show("Função administrativa TEF finalizada com sucesso.", "TEF", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        else
        {
          // A failure with no known message closes the form silently.
          string message = SiTefReturnCodes.GetMessage(runResult.Ret);
          if (!string.IsNullOrWhiteSpace(message))
          {
            MessageBox.Show(message, "TEF", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
        }
        this.Close();
      }
      catch (Exception ex)
      {
        MessageBox.Show("Erro ao executar função administrativa TEF: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        this.Close();
      }
    }

    /// <summary>
    /// Same pattern as the 111 test: function 110 with the standard handler, confirmed with
    /// Finish(true) only on success.
    /// </summary>
    private RunResult RodarAdministrativo110()
    {
      FiscalData fiscal = new FiscalData(DateTime.Now.ToString("yyyyMMddHHmmss"), DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString("HHmmss"), Program.cfg.terminal);
      RunResult runResult = Program.tef.StartAndRun(110, "0", fiscal, new StepHandler(this.HandlerPadraoTef));
      if (runResult.Ret == RetSucesso)
      {
        Program.tef.Finish(true, fiscal);
      }
      return runResult;
    }

    private async void RealizaTransacao()
    {
      await Task.Yield();
      try
      {
        RunResult runResult = await Task.Run<RunResult>(() => this.RodarTef());
        if (runResult.Ret == RetSucesso)
        {
          this.aprovado = true;
        }
        else
        {
          this.aprovado = false;
          string msg = SiTefReturnCodes.GetMessage(runResult.Ret);
          // The box shows runResult.LastText, but only when the return code has a non-blank known
          // message.
          if (!string.IsNullOrWhiteSpace(msg))
          {
            MessageBox.Show(runResult.LastText, "TEF", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
        }
        this.Close();
      }
      catch (Exception ex)
      {
        MessageBox.Show("Erro Realiza Transacao: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        this.aprovado = false;
        this.Close();
      }
    }

    private RunResult RodarTef()
    {
      // Credit takes precedence: credito==1 selects 3, otherwise debito==1 selects 2, and when
      // neither is set funcao stays 0.
      int funcao = 0;
      if (this.forma.credito==1)
        funcao = 3;
      else if (this.forma.debito==1)
        funcao = 2;
      // Decimal comma and no group separators, e.g. 1234.5 becomes "1234,50".
      return Program.tef.StartAndRun(funcao, this.valor.ToString("F2", System.Globalization.CultureInfo.GetCultureInfo("pt-BR")), this.fiscal, new StepHandler(this.HandlerPadraoTef));
    }

    /// <summary>
    /// Called on the worker thread once per SiTef step. The abort check comes first, so Escape or a
    /// QR cancel takes effect at the next step rather than at once.
    /// </summary>
    private StepResult HandlerPadraoTef(ContinueStep step)
    {
      if (this.abortar)
      {
        this.abortar = false;
        return StepResult.Abort("");
      }
      switch (step.Comando)
      {
        case Command.DevolveDado:
          return this.TratarDevolveDado(step);
        case Command.MsgOperador:
        case Command.MsgAmbos:
          // Operator and both-side messages go to the label and to the display; MsgCliente below
          // goes only to the display.
          this.BeginInvokeUI(() => this.lblMsg.Text = step.Buffer);
          SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar(step.Buffer));
          return StepResult.Continue("");
        case Command.MsgCliente:
          SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar(step.Buffer));
          return StepResult.Continue("");
        case Command.TituloMenu:
          this.menuTitulo = step.Buffer;
          return StepResult.Continue("");
        case Command.RemoverMsgOperador:
        case Command.RemoverMsgAmbos:
          this.BeginInvokeUI(() => this.lblMsg.Text = "");
          SmakDisplay.MostrarMensagem(null, "");
          return StepResult.Continue("");
        case Command.RemoverMsgCliente:
          SmakDisplay.MostrarMensagem(null, "");
          return StepResult.Continue("");
        case Command.LimpaTituloMenu:
          this.menuTitulo = "";
          return StepResult.Continue("");
        case Command.Cabecalho:
          this.BeginInvokeUI(() => this.lblCabecalho.Text = step.Buffer);
          // Headers go to SmakDisplay's first argument and messages to the second.
          SmakDisplay.MostrarMensagem(SmakDisplay.Centralizar(step.Buffer), null);
          return StepResult.Continue("");
        case Command.RemoveCabecalho:
          this.BeginInvokeUI(() => this.lblCabecalho.Text = "");
          SmakDisplay.MostrarMensagem("", null);
          return StepResult.Continue("");
        case Command.SimNao:
          return this.TratarSimNao(step);
        case Command.OpcoesMenu:
          return this.TratarMenuTef(step);
        case Command.ColetaCampo:
        case Command.ColetaCampoMonetario:
        case Command.ColetaCodigoBarras:
          return this.TratarColetaCampo(step);
        case Command.DevolveQrCode:
          return this.TratarQrCode(step);
        case Command.RemoveQrCode:
          return this.RemoverQrCode();
        // Unknown commands are acknowledged with an empty reply so the run keeps going.
        default:
          return StepResult.Continue("");
      }
    }

    /// <summary>
    /// Maps field-type codes to comprovante fields. Codes not listed are ignored, and a repeated
    /// code overwrites the earlier value.
    /// </summary>
    private StepResult TratarDevolveDado(ContinueStep step)
    {
      if (step.TipoCampo == 121)
        this.comprovante.cliente = step.Buffer;
      if (step.TipoCampo == 122)
        this.comprovante.caixa = step.Buffer;
      if (step.TipoCampo == 134)
        this.comprovante.nsu = step.Buffer;
      if (step.TipoCampo == 135)
        this.comprovante.autorizacao = step.Buffer;
      if (step.TipoCampo == 133)
        this.comprovante.nsusitef = step.Buffer;
      // When SiTef returns that one literal, the other literal is stored instead; any other value
      // is kept as it came.
      if (step.TipoCampo == 950)
        this.comprovante.cnpjCredenciadoraNfce = !(step.Buffer == "11223344556677") ? step.Buffer : "84071335000190";
      if (step.TipoCampo == 951)
        this.comprovante.bandeiraNfce = step.Buffer;
      if (step.TipoCampo == 952)
        this.comprovante.autorizacaoNfce = step.Buffer;
      if (step.TipoCampo == 106)
        this.comprovante.idCarteiraDigital = step.Buffer;
      if (step.TipoCampo == 107)
        this.comprovante.nomeCarteiraDigital = step.Buffer;
      if (step.TipoCampo == 108)
        this.comprovante.bandeiraCarteiraDigital = step.Buffer;
      if (step.TipoCampo == 4249)
        this.comprovante.endToEndId = step.Buffer;
      return StepResult.Continue("");
    }

    /// <summary>
    /// Shows the option list modally on the UI thread and blocks the worker until a choice is made.
    /// </summary>
    private StepResult TratarMenuTef(ContinueStep step)
    {
      SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar(this.menuTitulo));
      string opcao = this.InvokeUI<string>(() =>
      {
        using (FormOpcoesTef formOpcoesTef = new FormOpcoesTef(this.menuTitulo, step.Buffer))
        {
          // A non-OK close still counts when selecionado was filled; only a blank selection
          // returns "" and aborts.
          if (formOpcoesTef.ShowDialog(this) != DialogResult.OK && string.IsNullOrWhiteSpace(formOpcoesTef.selecionado))
            return "";
          return formOpcoesTef.selecionado;
        }
      });
      SmakDisplay.MostrarMensagem(null, "");
      if (string.IsNullOrWhiteSpace(opcao))
        return StepResult.Abort("");
      return StepResult.Continue(opcao);
    }

    private StepResult TratarSimNao(ContinueStep step)
    {
      // Yes replies "0" and No replies "1", the same "1" that ExecutarFuncao130 sends
      // automatically.
      return StepResult.Continue(this.InvokeUI<bool>(() => MessageBox.Show(this, step.Buffer, "Pergunta TEF", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ? "0" : "1");
    }

    private StepResult TratarQrCode(ContinueStep step)
    {
      string qrcode = step.Buffer;
      // Posted without waiting, so the step is acknowledged while the QR form opens; any earlier
      // QR form is closed and disposed first.
      this.BeginInvokeUI(() =>
      {
        if (this.formQrcode != null)
        {
          this.formQrcode.Close();
          this.formQrcode.Dispose();
          this.formQrcode = null;
        }
        this.formQrcode = new FormQrcode();
        this.formQrcode.TopMost = true;
        // Cancelling the QR form raises the abort flag through CancelarQrcode.
        this.formQrcode.AoCancelar = new EventHandler(this.CancelarQrcode);
        this.formQrcode.Show(this);
        this.formQrcode.SetQr(qrcode);
      });
      return StepResult.Continue("");
    }

    private StepResult RemoverQrCode()
    {
      this.BeginInvokeUI(() =>
      {
        if (this.formQrcode != null)
        {
          this.formQrcode.Close();
          this.formQrcode.Dispose();
          this.formQrcode = null;
        }
      });
      return StepResult.Continue("");
    }

    private StepResult TratarColetaCampo(ContinueStep step)
    {
      // Field type 500 asks for the supervisor password; a blank result from either form aborts
      // the transaction.
      if (step.TipoCampo == 500)
      {
        string senhaSupervisor = this.ColetarSenhaSupervisor(step);
        if (string.IsNullOrWhiteSpace(senhaSupervisor))
          return StepResult.Abort("");
        return StepResult.Continue(senhaSupervisor);
      }
      string entrada = this.ColetarCampoGenerico(step);
      if (string.IsNullOrWhiteSpace(entrada))
        return StepResult.Abort("");
      return StepResult.Continue(entrada);
    }

    private string ColetarSenhaSupervisor(ContinueStep step)
    {
      return this.InvokeUI<string>(() =>
      {
        using (FormSenhaSupervisor formSenhaSupervisor = new FormSenhaSupervisor())
        {
          if (formSenhaSupervisor.ShowDialog(this) != DialogResult.OK)
            return "";
          return formSenhaSupervisor.Senha;
        }
      });
    }

    private string ColetarCampoGenerico(ContinueStep step)
    {
      return this.InvokeUI<string>(() =>
      {
        // The prompt and the length limits come straight from the SiTef step.
        using (FormColetaTef formColetaTef = new FormColetaTef(step.Buffer, step.TamMinimo, step.TamMaximo, false))
        {
          if (formColetaTef.ShowDialog(this) != DialogResult.OK)
            return "";
          return formColetaTef.Valor;
        }
      });
    }

    /// <summary>
    /// Runs on the UI thread; the null checks cover a QR form that was already removed.
    /// </summary>
    private void CancelarQrcode(object sender, EventArgs e)
    {
      this.abortar = true;
      this.formQrcode?.Close();
      this.formQrcode?.Dispose();
      this.formQrcode = null;
    }

    private void FormTef_KeyDown(object sender, KeyEventArgs e)
    {
      // Escape does not close the form; it only asks the handler to abort at the next step.
      if (e.KeyCode == Keys.Escape)
      {
        e.Handled = true;
        e.SuppressKeyPress = true;
        this.abortar = true;
      }
      else
      {
        // Alt+F4 is swallowed so the keyboard cannot close the form while a SiTef call is running.
        if (e.KeyCode != Keys.F4 || !e.Alt)
          return;
        e.Handled = true;
        e.SuppressKeyPress = true;
      }
    }

    /// <summary>
    /// Off the UI thread the action is posted and runs later; before the handle exists, or on the
    /// UI thread, it runs inline.
    /// </summary>
    private void BeginInvokeUI(Action a)
    {
      if (this.IsHandleCreated && this.InvokeRequired)
        this.BeginInvoke(a);
      else
        a();
    }

    /// <summary>
    /// Unlike BeginInvokeUI this waits, because the dialog's answer must go back to SiTef in the
    /// same step.
    /// </summary>
    private T InvokeUI<T>(Func<T> f)
    {
      if (this.IsHandleCreated && this.InvokeRequired)
        return (T) this.Invoke(f);
      return f();
    }

    private void FormTef_Load(object sender, EventArgs e)
    {
      // Clears the customer display before the first SiTef message.
      SmakDisplay.Limpar();
      SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar("Inicializando TEF"));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// KeyPreview is set so that FormTef_KeyDown receives Escape even when a child control has
    /// focus.
    /// </summary>
    private void InitializeComponent()
    {
      this.pnlCabecalho = new Panel();
      this.lblTituloTela = new Label();
      this.pnlCabecalhoRegua = new Panel();
      this.lblMsg = new Label();
      this.lblCabecalho = new Label();
      this.pnlCabecalho.SuspendLayout();
      this.SuspendLayout();
      this.lblMsg.Font = new Font("Segoe UI Semibold", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
      this.lblMsg.Location = new Point(12, 92);
      this.lblMsg.Name = "lblMsg";
      this.lblMsg.Size = new Size(455, 124);
      this.lblMsg.TabIndex = 0;
      this.lblMsg.Text = "Inicializando TEF...";
      this.lblMsg.TextAlign = ContentAlignment.MiddleCenter;
      this.lblCabecalho.Font = new Font("Segoe UI Semibold", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
      this.lblCabecalho.Location = new Point(12, 61);
      this.lblCabecalho.Name = "lblCabecalho";
      this.lblCabecalho.Size = new Size(455, 31);
      this.lblCabecalho.TabIndex = 1;
      this.lblCabecalho.TextAlign = ContentAlignment.MiddleCenter;

      this.pnlCabecalho.BackColor = System.Drawing.Color.FromArgb(35, 50, 82);
      this.pnlCabecalho.Controls.Add(this.lblTituloTela);
      this.pnlCabecalho.Controls.Add(this.pnlCabecalhoRegua);
      this.pnlCabecalho.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlCabecalho.Location = new System.Drawing.Point(0, 0);
      this.pnlCabecalho.Name = "pnlCabecalho";
      this.pnlCabecalho.Size = new System.Drawing.Size(479, 52);
      this.pnlCabecalho.TabIndex = 100;

      this.lblTituloTela.AutoSize = true;
      this.lblTituloTela.BackColor = System.Drawing.Color.Transparent;
      this.lblTituloTela.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblTituloTela.ForeColor = System.Drawing.Color.White;
      this.lblTituloTela.Location = new System.Drawing.Point(18, 12);
      this.lblTituloTela.Name = "lblTituloTela";
      this.lblTituloTela.Size = new System.Drawing.Size(120, 25);
      this.lblTituloTela.TabIndex = 0;
      this.lblTituloTela.Text = "TEF";

      this.pnlCabecalhoRegua.BackColor = System.Drawing.Color.FromArgb(90, 118, 168);
      this.pnlCabecalhoRegua.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnlCabecalhoRegua.Location = new System.Drawing.Point(0, 49);
      this.pnlCabecalhoRegua.Name = "pnlCabecalhoRegua";
      this.pnlCabecalhoRegua.Size = new System.Drawing.Size(479, 3);
      this.pnlCabecalhoRegua.TabIndex = 1;

      this.AutoScaleDimensions = new SizeF(7f, 17f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(479, 225);
      this.ControlBox = false;
      this.Controls.Add(this.lblCabecalho);
      this.Controls.Add(this.lblMsg);
      this.Controls.Add(this.pnlCabecalho);
      this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.FormBorderStyle = FormBorderStyle.None;
      this.KeyPreview = true;
      this.Margin = new Padding(4);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormTef";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "TEF";
      this.Load += new EventHandler(this.FormTef_Load);
      this.Shown += new EventHandler(this.FormTef_Shown);
      this.KeyDown += new KeyEventHandler(this.FormTef_KeyDown);
      this.pnlCabecalho.ResumeLayout(false);
      this.pnlCabecalho.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
