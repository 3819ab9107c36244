/*
 * Shows a splash window that runs the point-of-sale startup sequence and then opens either the
 * cashier or the self-service screen. When the form is first shown, Inicializar loads the stored
 * configuration and theme. It then runs the slow steps on a worker thread: a schema check, syncing
 * the carga from the server, loading and authorizing the company, configuring NFC-e, and
 * optionally TEF and the Smak keyboard. Progress text reaches the label through Log, and dialogs
 * go through InvokeUI, both of which marshal to the UI thread. Results are shared through static
 * fields on Program, so each later step depends on the earlier ones having filled them.
 */
using ACBr.NFCe;
using ConfigPdv;
using SylaTro.Auth;
using SylaTro.Components;
using SylaTro.DAL;
using SylaTro.DAL.Local;
using SylaTro.Fiscal;
using SylaTro.Teclados;
using SylaTro.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace SylaTro
{
    /// <summary>
    /// The startup window has no control box and swallows Alt+F4, so it closes only through the
    /// Close calls in Inicializar.
    /// </summary>
    public class FormInicializar : Form
    {
        private IContainer components = null;

        private PictureBox logo;

        private Label lblTexto;
        public FormInicializar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Can be called from any thread. It does nothing once the form is disposed or before its
        /// handle exists, and it ignores the disposal and invalid-operation errors that a form
        /// closing mid-call can raise.
        /// </summary>
        public void Log(string text)
        {
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }

            try
            {
                // Calls come from the Task.Run worker, so the label update is marshalled with a
                // blocking Invoke.
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        lblTexto.Text = text;
                    }));
                }
                else
                {
                    lblTexto.Text = text;
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Starting from Shown rather than from the constructor ensures the window handle exists,
        /// which Log and InvokeUI need in order to marshal.
        /// </summary>
        private void FormInicializar_Shown(object sender, EventArgs e)
        {
            Inicializar();
        }

        /// <summary>
        /// This is async void so the Shown handler is not blocked; every exception must be caught
        /// inside, because none can reach a caller.
        /// </summary>
        private async void Inicializar()
        {
            try
            {
                Text = "CYNENIA - PDV V: 1.0.190";

                Program.cfg = ConfigManager.getStorage();

                // Aplica o tema salvo nas configurações; default: claro.
                PaletaTema.Atual = Enum.IsDefined(typeof(TemaPdv), Program.cfg.tema)
                    ? (TemaPdv)Program.cfg.tema
                    : TemaPdv.Claro;

                // Everything in this block runs off the UI thread so the splash stays responsive,
                // and any UI work inside must go through Log or InvokeUI.
                await Task.Run(() =>
                {
                    SqliteSchemaDAL dal = new SqliteSchemaDAL();

                    dal.CheckUpdate();

                    Log("Verificando Carga...");
                    var local = CargaDAL.GetCargaLocal();
                    try
                    {
                        var server = CargaDAL.GetCargaServer();

                        // The carga is pulled only when the server is ahead. For example, local 3
                        // and server 5 loads carga 5, while local 5 and server 5 does nothing.
                        if (server > local)
                        {
                            Log("Sincronizando Carga...");
                            CargaDAL.PuxarCarga(server);
                        }
                        else if (local == 0)
                            throw new Exception("Não há cargas disponiveis. Envie uma carga para utilizar o caixa!");
                    }
                    catch (Exception ex)
                    {
                        // A failed server check is tolerated whenever a local carga exists (local
                        // above 0), so the till can start offline. With no local carga, a
                        // connection error becomes a generic message, and anything else is
                        // rethrown with the sync prefix, including the no-cargas exception thrown
                        // just above.
                        if (DbUtil_Mysql.IsConnectionError(ex) && local == 0)
                        {
                            throw new Exception("Não foi possivel conectar com servidor");
                        }

                        if (local == 0)
                            throw new Exception("Erro ao sincronizar carga: " + ex.Message);
                    }


                    // Carregando dados da empresa.
                    var empresa = EmpresaDAL.GetEmpresa(Program.cfg.empresa);

                    if (empresa == null)
                    {
                        throw new Exception("Empresa Informada não encontrada");
                    }

                    // This must be set before the TEF setup below, which reads
                    // Program.empresa.empcnpj.
                    Program.empresa = empresa;

                    Log("Verificando Dados...");
                    var autenticador = new Autenticator();

                    var resultado = autenticador.VerificarEmpresa(empresa.id);
                    if (!resultado.Liberado)
                    {
                        var liberado = false;

                        // A blocked company only gets an error box and then aborts, because
                        // liberado stays false.
                        if (resultado.Bloqueado)
                        {
                            InvokeUI(() =>
                            {
                                MessageBox.Show("101 - Erro ao conectar dados.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
                        }
                        else
                        {
                            // Invoke runs the delegate synchronously on the UI thread, so the
                            // liberado flag it sets is visible right after this call.
                            InvokeUI(() =>
                            {
                                // Empresa sem chave: libera via chave manual.
                                using (var f = new FormAuth())
                                {
                                    f.ShowDialog();

                                    // Cancelling the dialog or entering an empty key leaves
                                    // liberado false, which aborts startup.
                                    if (string.IsNullOrEmpty(f.chave))
                                    {
                                        return;
                                    }

                                    // Valida a chave e salva para a empresa.
                                    var resultadoValidacao = autenticador.ValidarESalvarChaveManual(empresa.id, f.chave);

                                    if (!resultadoValidacao.Liberado)
                                    {
                                        MessageBox.Show(resultadoValidacao.Mensagem, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return;
                                    }

                                    liberado = true;
                                }
                            });
                        }

                        if (!liberado)
                        {
                            // This is caught separately below so the form closes without a second
                            // error message.
                            throw new InicializacaoAbortada();
                        }
                    }

                    // Configurando NFC-e.
                    using (var nfce = new NfceLib())
                        nfce.ConfigurarNfce(Program.cfg.idCsc, Program.cfg.csc, Program.cfg.certificado, Program.cfg.modeloImpressora, Program.cfg.ambientefiscal.ToString());


                    if (Program.cfg.tef == 1)
                    {
                        Log("Configurando TEF...");
                        Program.tef = new SiTefClient();
                        var retorno = Program.tef.Configure(new SiTefClient.ConfigureArgs(Program.cfg.ipSitef, Program.cfg.lojaSitef, Program.cfg.terminalSitef, $"[ParamsClient=1={Program.empresa.empcnpj};2=00000000000000]"));
                        // A TEF configuration failure is only reported, and startup continues.
                        if (retorno != SiTefClient.RetSucesso)
                        {
                            InvokeUI(() =>
                            {
                                MessageBox.Show($"Erro ao configurar TEF: {retorno}", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
                        }
                    }

                    // Inicializando teclado smak
                    if (Program.cfg.tecladoSmak == 1)
                    {
                        Log("Iniciando teclado Smak...");
                        if (SmakDisplay.Inicializar(null))
                        {
                            Program.tecladoInicializado = true;
                        }
                        else
                        {
                            // On failure Program.tecladoInicializado keeps its prior value, and
                            // startup still continues.
                            InvokeUI(() =>
                            {
                                MessageBox.Show("Erro ao inicializar teclado smak", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
                        }
                    }
                });

                // This is reached only after the worker finished without throwing. A modo other
                // than 0 or 1 opens no screen and just closes the splash.
                if (Program.cfg.modo == 0) Program.AppContext.AbrirCaixa();
                else if (Program.cfg.modo == 1) Program.AppContext.AbrirAutoAtendimento();

                Close();
            }
            catch (InicializacaoAbortada)
            {
                Close();
            }
            catch (Exception e)
            {
                // Shows whatever message the failing step threw, then closes the form.
                MessageBox.Show(e.Message ?? "", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it to finish. If already on that thread,
        /// or if the handle does not exist yet, it runs inline.
        /// </summary>
        private void InvokeUI(Action a)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(a);
            }
            else
            {
                a();
            }
        }

        /// <summary>
        /// Marker exception for an authorization that was declined or failed; it carries no
        /// message.
        /// </summary>
        private class InicializacaoAbortada : Exception { }

        private void FormInicializar_KeyDown(object sender, KeyEventArgs e)
        {
            // Blocks Alt+F4 so the splash cannot be closed in the middle of startup.
            if(e.KeyCode == Keys.F4 && e.Alt)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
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

        /// <summary>
        /// Designer layout places the logo above a centered status label, and KeyPreview lets the
        /// form's KeyDown see Alt+F4 before any child control does.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormInicializar));
            logo = new PictureBox();
            lblTexto = new Label();
            ((ISupportInitialize)logo).BeginInit();
            SuspendLayout();
            // 
            // logo
            // 
            logo.BackColor = Color.Transparent;
            logo.Image = Resources.cynenia_logo2;
            logo.Location = new Point(13, 16);
            logo.Margin = new Padding(4);
            logo.Name = "logo";
            logo.Size = new Size(546, 107);
            logo.SizeMode = PictureBoxSizeMode.Zoom;
            logo.TabIndex = 0;
            logo.TabStop = false;
            // 
            // lblTexto
            // 
            lblTexto.BackColor = Color.Transparent;
            lblTexto.Font = new Font("Segoe UI", 18F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTexto.Location = new Point(13, 127);
            lblTexto.Margin = new Padding(4, 0, 4, 0);
            lblTexto.Name = "lblTexto";
            lblTexto.Size = new Size(546, 144);
            lblTexto.TabIndex = 1;
            lblTexto.Text = "Verificando Atualizações...";
            lblTexto.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // FormInicializar
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(572, 272);
            ControlBox = false;
            Controls.Add(lblTexto);
            Controls.Add(logo);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormInicializar";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "CYNENIA - PDV";
            Shown += new EventHandler(FormInicializar_Shown);
            KeyDown += new KeyEventHandler(FormInicializar_KeyDown);
            ((ISupportInitialize)logo).EndInit();
            ResumeLayout(false);
        }
    }
}
