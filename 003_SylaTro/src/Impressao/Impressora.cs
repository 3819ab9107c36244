/*
 * Sends a finished byte buffer to the Windows spooler as one RAW print job. SendBytes opens the
 * printer named in Program.cfg.impressora, starts a document and a page, copies the bytes into
 * unmanaged memory and writes them in one WritePrinter call, then ends page and document and
 * closes the printer. A static lock runs one job at a time. etapa records the step in progress, so
 * Falha can log where a failure happened along with the Win32 message.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SylaTro.Impressao
{
    /// <summary>
    /// Envia bytes ESC/POS direto (RAW) para a impressora do Windows configurada em cfg.impressora.
    /// </summary>
    public static class Impressora
    {
        /// <summary>
        /// Held from OpenPrinter through ClosePrinter, so concurrent SendBytes calls run their jobs
        /// one after another.
        /// </summary>
        private static readonly object _lock = new object();

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)] public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)] public string pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern bool OpenPrinter(string szPrinter, out IntPtr hPrinter, IntPtr pd);

        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", ExactSpelling = true, SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern int StartDocPrinter(IntPtr hPrinter, int level, [In] DOCINFOA di);

        [DllImport("winspool.drv", EntryPoint = "EndDocPrinter", ExactSpelling = true, SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "StartPagePrinter", ExactSpelling = true, SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "EndPagePrinter", ExactSpelling = true, SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "WritePrinter", ExactSpelling = true, SetLastError = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten);

        /// <summary>
        /// Um trabalho por chamada, com o nome do documento na fila. Pode ser chamado de qualquer
        /// thread; não lança exceção: uma falha é gravada no log e retorna false.
        /// </summary>
        public static bool SendBytes(byte[] dados, string nomeDocumento)
        {
            string impressora = Program.cfg?.impressora;
            IntPtr hPrinter = IntPtr.Zero;
            IntPtr pBytes = IntPtr.Zero;
            string etapa = "OpenPrinter";

            try
            {
                lock (_lock)
                {
                    if (!OpenPrinter(impressora, out hPrinter, IntPtr.Zero))
                        return Falha(impressora, nomeDocumento, etapa, UltimoErro());

                    try
                    {
                        var di = new DOCINFOA { pDocName = nomeDocumento, pDataType = "RAW" };
                        etapa = "StartDocPrinter";
                        // StartDocPrinter returns a job id, and 0 means failure. The finally that
                        // calls EndDocPrinter is only entered after this check, so a document that
                        // never started is not ended.
                        if (StartDocPrinter(hPrinter, 1, di) == 0)
                            return Falha(impressora, nomeDocumento, etapa, UltimoErro());

                        try
                        {
                            etapa = "StartPagePrinter";
                            if (!StartPagePrinter(hPrinter))
                                return Falha(impressora, nomeDocumento, etapa, UltimoErro());

                            // WritePrinter needs an unmanaged pointer, so the array is copied to
                            // HGlobal memory; the outer finally frees it on every path. A null
                            // dados throws here and is logged with etapa still StartPagePrinter.
                            pBytes = Marshal.AllocHGlobal(dados.Length);
                            Marshal.Copy(dados, 0, pBytes, dados.Length);

                            etapa = "WritePrinter";
                            int escritos;
                            // Success needs the whole buffer written: 90 of 100 bytes counts as a
                            // failure even if WritePrinter returned true.
                            bool ok = WritePrinter(hPrinter, pBytes, dados.Length, out escritos) && escritos == dados.Length;
                            // Captured before EndPagePrinter runs, because that call can overwrite
                            // the thread's last-error value.
                            string erro = UltimoErro();

                            EndPagePrinter(hPrinter);

                            if (!ok)
                                return Falha(impressora, nomeDocumento, etapa, erro);
                        }
                        finally
                        {
                            // Runs on every path after a successful StartDocPrinter, including the
                            // early return when StartPagePrinter fails.
                            EndDocPrinter(hPrinter);
                        }
                    }
                    finally
                    {
                        ClosePrinter(hPrinter);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from any step are logged with the current etapa and returned as false
                // instead of thrown.
                return Falha(impressora, nomeDocumento, etapa, ex.Message);
            }
            finally
            {
                if (pBytes != IntPtr.Zero)
                    Marshal.FreeHGlobal(pBytes);
            }
        }

        private static string UltimoErro()
        {
            return new Win32Exception(Marshal.GetLastWin32Error()).Message;
        }

        /// <summary>
        /// Logs document, printer and failed step in one line, then returns false so callers can
        /// return its result directly.
        /// </summary>
        private static bool Falha(string impressora, string nomeDocumento, string etapa, string motivo)
        {
            new Log(LogTipo.Padrao).Gravar("Falha ao imprimir \"" + nomeDocumento + "\" na impressora \"" + impressora + "\" ("
                                           + etapa + "): " + motivo);
            return false;
        }
    }
}
