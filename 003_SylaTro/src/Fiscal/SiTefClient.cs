/*
 * Wraps the CliSiTef32I native library through P/Invoke so that card-payment sessions can be
 * driven from managed code. Configure must succeed before StartAndRun will open a session.
 * StartAndRun calls the native start function, then loops on the native continue call, handing
 * each prompt to a caller-supplied StepHandler and writing its reply back. Prompts and replies
 * pass through one 20000-byte buffer that each instance owns and reuses on every run. Finish then
 * confirms or rejects the transaction with the same fiscal identifiers, and the remaining methods
 * are thin pass-throughs for queries.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SylaTro.Fiscal
{
    public class SiTefClient : IDisposable
    {
        /// <summary>
        /// Plain public string fields with no defaults, so any field left unset stays null.
        /// </summary>
        public class PendenciaTef
        {
            public string CupomFiscal;
            public string DataFiscal;
            public string HoraFiscal;
            public string Valor;
            public string FuncaoOriginal;
        }

        /// <summary>
        /// Sucesso and Continue hold the same values as RetSucesso and RetContinue declared further
        /// down.
        /// </summary>
        public static class SiTefReturnCodes
        {
            public const int Sucesso = 0;
            public const int Continue = 10000;

            /// <summary>
            /// Maps a native return code to Portuguese text. Any code without a case, including 0
            /// and 10000, falls to the default. For example, 7 yields "Erro/Retorno SiTef não
            /// mapeado: 7".
            /// </summary>
            public static string GetMessage(int code)
            {
                switch (code)
                {
                    case -100: return "Erro interno do módulo.";
                    case -50: return "Transação não segura.";
                    case -43: return "Problema na execução de alguma das rotinas no pinpad.";
                    case -42: return "Reservado";
                    case -41: return "Dados inválidos.";
                    case -40: return "Transação negada pelo servidor SiTef.";
                    case -30: return "Erro de acesso ao arquivo. Certifique-se que o usuário que roda a aplicação tem direitos de leitura/escrita.";
                    case -25: return "Erro no Correspondente Bancário: Deve realizar sangria.";
                    case -21: return "Utilizada uma palavra proibida, por exemplo SENHA, para coletar dados em aberto no pinpad. Por exemplo na função ObtemDadoPinpadDiretoEx.";
                    case -20: return "Parâmetro inválido passado para a função.";
                    case -15: return "Operação cancelada pela automação comercial.";
                    case -13: return "Documento fiscal não encontrado nos registros da CliSiTef. Retornado em funções de consulta tais como ObtemQuantidadeTransaçõesPendentes.";
                    case -12: return "Erro na execução da rotina iterativa. Provavelmente o processo iterativo anterior não foi executado até o final (enquanto o retorno for igual a 10000).";
                    case -10: return "Algum parâmetro obrigatório não foi passado pela automação comercial.";
                    case -9: return "A automação chamou a rotina ContinuaFuncaoSiTefInterativo sem antes iniciar uma função iterativa.";
                    case -8: return "A CliSiTef não possui a implementação da função necessária, provavelmente está desatualizada (a CliSiTefI é mais recente).";
                    case -7: return "Reservado";
                    case -6: return "Operação cancelada pelo usuário.";
                    case -5: return "Sem comunicação com o SiTef.";
                    case -4: return "Falta de memória no PDV.";
                    case -3: return "O parâmetro função / modalidade é inexistente/inválido.";
                    case -2: return "Operação cancelada pelo operador.";
                    case -1: return "Módulo não inicializado. O PDV tentou chamar alguma rotina sem antes executar a função configura.";
                    // The only positive code with its own message.
                    case 4: return "Transação negada pelo autorizador.";
                    default: return string.Format("Erro/Retorno SiTef não mapeado: {0}", code);
                }
            }
        }

        // ===================== NATIVE (CliSiTef32I) =====================
        private const string Dll = "CliSiTef32I.dll";

        /// <summary>
        /// Every import names the DLL by its literal file name and uses StdCall. Declaring
        /// CharSet.Ansi makes .NET marshal string arguments as ANSI byte strings.
        /// </summary>
        private static class Native
        {
            private const CallingConvention CC = CallingConvention.StdCall;

            /// <summary>
            /// Configure always passes 0 for Reservado.
            /// </summary>
            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int ConfiguraIntSiTefInterativo(
                string IPSiTef,
                string IdLoja,
                string IdTerminal,
                short Reservado);

            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int ConfiguraIntSiTefInterativoEx(
                string IPSiTef,
                string IdLoja,
                string IdTerminal,
                short Reservado,
                string ParametrosAdicionais);

            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int IniciaFuncaoSiTefInterativo(
                int Funcao,
                string Valor,
                string CupomFiscal,
                string DataFiscal,
                string HoraFiscal,
                string Operador,
                string ParamAdic);

            /// <summary>
            /// Has no CharSet because the buffer is a raw byte[] that this class encodes and
            /// decodes itself. The same array is read after each call and refilled before the next
            /// one.
            /// </summary>
            [DllImport("CliSiTef32I.dll", CallingConvention = CC)]
            internal static extern int ContinuaFuncaoSiTefInterativo(
                out int Comando,
                out int TipoCampo,
                out short TamMinimo,
                out short TamMaximo,
                byte[] Buffer,
                int TamBuffer,
                int Continua);

            /// <summary>
            /// The explicit LPStr attributes give the same ANSI marshaling that CharSet.Ansi gives
            /// the other imports.
            /// </summary>
            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int FinalizaFuncaoSiTefInterativo(
                short Confirma,
                [MarshalAs(UnmanagedType.LPStr)] string CupomFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string DataFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string HoraFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string ParamAdic);

            /// <summary>
            /// DataFiscal comes before CupomFiscal here, the reverse of FiscalData's constructor
            /// order. GetPendingCount passes them in this native order.
            /// </summary>
            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int ObtemQuantidadeTransacoesPendentes(
                string DataFiscal,
                string CupomFiscal);

            [DllImport("CliSiTef32I.dll", CallingConvention = CC)]
            internal static extern int VerificaPresencaPinPad();

            [DllImport("CliSiTef32I.dll", CallingConvention = CC)]
            internal static extern int KeepAlivePinPad();

            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int EscreveMensagemPermanentePinPad(string Mensagem);

            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int LeTrilha3(string Mensagem);

            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int LeCartaoSeguro(string Mensagem);

            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int LeSenhaInterativo(string Mensagem);

            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int LeSimNaoPinPad(string Mensagem);

            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int ValidaCampoCodigoEmBarras(string Dados, out short Tipo);

            /// <summary>
            /// The native call writes into both StringBuilders, and GetVersions gives each a
            /// capacity of 64.
            /// </summary>
            [DllImport("CliSiTef32I.dll", CallingConvention = CC, CharSet = CharSet.Ansi)]
            internal static extern int ObtemVersao(StringBuilder VersaoCliSiTef, StringBuilder VersaoCliSiTefI);
        }

        // ===================== CONSTANTES (Command) =====================
        public static class Command
        {
            /// <summary>
            /// These are the values a handler compares against ContinueStep.Comando. They are not
            /// contiguous (11–16 are the removal commands), and they are not listed in numeric
            /// order (41 precedes 34).
            /// </summary>
            public const int DevolveDado = 0;
            public const int MsgOperador = 1;
            public const int MsgCliente = 2;
            public const int MsgAmbos = 3;
            public const int TituloMenu = 4;
            public const int RemoverMsgOperador = 11;
            public const int RemoverMsgCliente = 12;
            public const int RemoverMsgAmbos = 13;
            public const int LimpaTituloMenu = 14;
            public const int Cabecalho = 15;
            public const int RemoveCabecalho = 16;
            public const int SimNao = 20;
            public const int OpcoesMenu = 21;
            public const int Interrupcao = 23;
            public const int ColetaCampo = 30;
            public const int ColetaCampoMascarado = 41;
            public const int ColetaCampoMonetario = 34;
            public const int ColetaCodigoBarras = 35;
            public const int DevolveQrCode = 50;
            public const int RemoveQrCode = 51;
            public const int ExibeQrCodeImagem = 52;
        }

        // ===================== TIPOS PÚBLICOS =====================
        public sealed class ConfigureArgs
        {
            public string IpSiTef { get; set; }
            public string IdLoja { get; set; }
            public string IdTerminal { get; set; }
            public string ParametrosAdicionais { get; set; }

            /// <summary>
            /// Null arguments become empty strings, so the native configure call never receives
            /// null. Configure chooses the Ex variant only when ParametrosAdicionais contains
            /// non-whitespace text.
            /// </summary>
            public ConfigureArgs(string ipSiTef, string idLoja, string idTerminal, string parametrosAdicionais = "")
            {
                IpSiTef = ipSiTef ?? "";
                IdLoja = idLoja ?? "";
                IdTerminal = idTerminal ?? "";
                ParametrosAdicionais = parametrosAdicionais ?? "";
            }
        }

        public sealed class FiscalData
        {
            public string CupomFiscal { get; set; }
            public string DataFiscal { get; set; }
            public string HoraFiscal { get; set; }
            public string Operador { get; set; }
            public string ParamAdic { get; set; }

            /// <summary>
            /// Nulls are turned into empty strings only here. The setters can still assign null
            /// later, and StartAndRun re-guards only ParamAdic.
            /// </summary>
            public FiscalData(string cupomFiscal, string dataFiscal, string horaFiscal, string operador, string paramAdic = "")
            {
                CupomFiscal = cupomFiscal ?? "";
                DataFiscal = dataFiscal ?? "";
                HoraFiscal = horaFiscal ?? "";
                Operador = operador ?? "";
                ParamAdic = paramAdic ?? "";
            }
        }

        /// <summary>
        /// Built fresh for each loop iteration. Buffer is the native buffer's text decoded up to
        /// the first zero byte.
        /// </summary>
        public sealed class ContinueStep
        {
            public int Comando { get; set; }
            public int TipoCampo { get; set; }
            public short TamMinimo { get; set; }
            public short TamMaximo { get; set; }
            public string Buffer { get; set; }

            public ContinueStep(int comando, int tipoCampo, short tamMinimo, short tamMaximo, string buffer)
            {
                Comando = comando;
                TipoCampo = tipoCampo;
                TamMinimo = tamMinimo;
                TamMaximo = tamMaximo;
                Buffer = buffer ?? "";
            }
        }

        /// <summary>
        /// Continua is passed unchanged as the Continua argument of the next native continue call.
        /// Response is written into the shared buffer before that call.
        /// </summary>
        public struct StepResult
        {
            public string Response;
            public int Continua;

            public StepResult(string response, int continua)
            {
                Response = response ?? "";
                Continua = continua;
            }

            /// <summary>
            /// Continue sets Continua to 0, the same value the loop uses on its first call.
            /// </summary>
            public static StepResult Continue(string response = "") => new StepResult(response, 0);
            /// <summary>
            /// Abort sends -1 on the next call.
            /// </summary>
            public static StepResult Abort(string response = "") => new StepResult(response, -1);
        }

        /// <summary>
        /// Invoked once for every native continue call that returns 10000. Its result shapes the
        /// next call.
        /// </summary>
        public delegate StepResult StepHandler(ContinueStep step);

        /// <summary>
        /// Ret is the native code that ended the session, or -1 when Configure had not succeeded.
        /// LastText is the last non-empty buffer text, or a message produced by StartAndRun itself.
        /// </summary>
        public struct RunResult
        {
            public int Ret;
            public string LastText;

            public RunResult(int ret, string lastText)
            {
                Ret = ret;
                LastText = lastText ?? "";
            }
        }

        public struct VersionsResult
        {
            public int Ret;
            public string CliSiTef;
            public string CliSiTefI;

            public VersionsResult(int ret, string cli, string cliI)
            {
                Ret = ret;
                CliSiTef = cli ?? "";
                CliSiTefI = cliI ?? "";
            }
        }

        // ===================== API PÚBLICA =====================
        public const int RetSucesso = 0;
        public const int RetContinue = 10000;

        /// <summary>
        /// If the native call returns 0, _configured becomes true. Any other result sets it to
        /// false, so a failed reconfigure blocks later runs. For example, a result of -5 leaves
        /// StartAndRun returning -1.
        /// </summary>
        public int Configure(ConfigureArgs cfg)
        {
            if (cfg == null) throw new ArgumentNullException(nameof(cfg));

            int ret = string.IsNullOrWhiteSpace(cfg.ParametrosAdicionais)
                ? Native.ConfiguraIntSiTefInterativo(cfg.IpSiTef, cfg.IdLoja, cfg.IdTerminal, 0)
                : Native.ConfiguraIntSiTefInterativoEx(cfg.IpSiTef, cfg.IdLoja, cfg.IdTerminal, 0, cfg.ParametrosAdicionais);

            _configured = (ret == RetSucesso);
            return ret;
        }

        public RunResult StartAndRun(int funcao, string valor, FiscalData fiscal, StepHandler handler)
        {
            // Runs before the null checks, so an unconfigured client returns -1 even when fiscal
            // or handler is null. The -1 matches the native "module not initialized" code.
            if (!_configured)
                return new RunResult(-1, "Módulo não inicializado (chame Configure primeiro).");

            if (fiscal == null) throw new ArgumentNullException(nameof(fiscal));
            if (handler == null) throw new ArgumentNullException(nameof(handler));

            int ret = Native.IniciaFuncaoSiTefInterativo(
                funcao,
                valor ?? "",
                fiscal.CupomFiscal,
                fiscal.DataFiscal,
                fiscal.HoraFiscal,
                fiscal.Operador,
                fiscal.ParamAdic ?? "");

            // Any other result, including 0, skips the loop and is returned as Ret together with a
            // diagnostic message.
            if (ret != RetContinue)
                return new RunResult(ret, $"IniciaFuncao não entrou em modo iterativo (ret={ret}).");

            // Clearing the buffer means the first continue call sees an empty buffer rather than
            // the previous session's last reply.
            Array.Clear(_buffer, 0, _buffer.Length);

            int cmd, tipo;
            short tmin, tmax;
            int continua = 0;
            string lastText = "";

            while (true)
            {
                // The loop ends on the first result other than 10000, and that value becomes
                // RunResult.Ret. The loop has no iteration limit of its own, so it ends only when
                // the native side stops returning 10000.
                ret = Native.ContinuaFuncaoSiTefInterativo(out cmd, out tipo, out tmin, out tmax, _buffer, _buffer.Length, continua);
                if (ret != RetContinue) break;

                string bufStr = ReadAnsiZ(_buffer);
                // Keeping only non-empty text means that steps with an empty buffer do not erase
                // earlier text.
                if (!string.IsNullOrEmpty(bufStr)) lastText = bufStr;

                var step = new ContinueStep(cmd, tipo, tmin, tmax, bufStr);
                var r = handler(step);

                continua = r.Continua;
                // Replaces the prompt with the handler's reply in place, which becomes the buffer
                // contents for the next call. Replies longer than 19999 bytes are cut.
                WriteAnsiZ(_buffer, r.Response);
            }

            return new RunResult(ret, lastText);
        }

        /// <summary>
        /// Uses the paramAdic argument, not fiscal.ParamAdic. Confirma is sent as 1 for true and 0
        /// for false.
        /// </summary>
        public int Finish(bool confirma, FiscalData fiscal, string paramAdic = "")
        {
            if (fiscal == null) throw new ArgumentNullException(nameof(fiscal));
            short conf = confirma ? (short)1 : (short)0;
            return Native.FinalizaFuncaoSiTefInterativo(conf, fiscal.CupomFiscal, fiscal.DataFiscal, fiscal.HoraFiscal, paramAdic ?? "");
        }

        public int VerificarPinPad() => Native.VerificaPresencaPinPad();

        /// <summary>
        /// Does not check _configured; the native return value is passed straight through.
        /// </summary>
        public int GetPendingCount(FiscalData fiscal)
        {
            if (fiscal == null) throw new ArgumentNullException(nameof(fiscal));
            return Native.ObtemQuantidadeTransacoesPendentes(fiscal.DataFiscal, fiscal.CupomFiscal);
        }

        public VersionsResult GetVersions()
        {
            // A 64-character capacity is all the space the native call gets for each version
            // string.
            var sbCli = new StringBuilder(64);
            var sbCliI = new StringBuilder(64);
            int ret = Native.ObtemVersao(sbCli, sbCliI);
            return new VersionsResult(ret, sbCli.ToString(), sbCliI.ToString());
        }

        // ===================== helpers internos =====================
        private readonly byte[] _buffer = new byte[BufferSize];
        /// <summary>
        /// 20000 bytes is also the TamBuffer value passed on every continue call.
        /// </summary>
        private const int BufferSize = 20000;
        /// <summary>
        /// Starts false, so StartAndRun refuses to run until Configure has returned 0.
        /// </summary>
        private bool _configured;

        /// <summary>
        /// Decodes bytes up to the first zero, or the whole array when it has none. It uses
        /// Encoding.Default, the same encoding WriteAnsiZ uses.
        /// </summary>
        private static string ReadAnsiZ(byte[] buf)
        {
            int n = Array.IndexOf(buf, (byte)0);
            if (n < 0) n = buf.Length;
            return Encoding.Default.GetString(buf, 0, n);
        }

        /// <summary>
        /// Clears the entire buffer first, so a null or empty reply leaves all zeros. At most
        /// Length−1 bytes are copied, so a zero terminator always follows. For example, a
        /// 25000-byte encoded reply copies 19999 bytes and sets buf[19999] to 0.
        /// </summary>
        private static void WriteAnsiZ(byte[] buf, string text)
        {
            Array.Clear(buf, 0, buf.Length);
            if (string.IsNullOrEmpty(text)) return;

            byte[] b = Encoding.Default.GetBytes(text);
            int n = Math.Min(b.Length, buf.Length - 1);
            Buffer.BlockCopy(b, 0, buf, 0, n);
            buf[n] = 0;
        }

        public void Dispose()
        {
            // nada nativo a fazer; não chame a DLL aqui.
        }
    }
}
