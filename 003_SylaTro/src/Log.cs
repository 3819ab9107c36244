using System;
using System.IO;

namespace SylaTro
{
    public enum LogTipo
    {
        Padrao = 1,
        Carga = 0
    }

    public class Log
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// Before each write, a file at or over 5 MB is renamed to ".old", replacing any earlier
        /// backup. The size check comes first, so the last entry can push a file past the limit.
        /// </summary>
        private const long TamanhoMaximoBytes = 5 * 1024 * 1024; // 5 MB
        private LogTipo _tipo;

        public Log(LogTipo tipo) { _tipo = tipo; }

        private string NomeArquivo()
        {
            return _tipo == LogTipo.Carga ? "log_carga.txt" : "log.txt";
        }

        public void Gravar(string text)
        {
            try
            {
                string caminho = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, NomeArquivo());
                // Rotation and append share one static lock across all instances, so one thread
                // cannot move the file while another appends.
                lock (_lock) // thread-safe (catch-all em error handlers chama de qualquer thread)
                {
                    Rotacionar(caminho);
                    string linha = DateTime.Now.ToString("dd/MM/yy HH:mm:ss") + " - " + text + "\n\n";
                    File.AppendAllText(caminho, linha);
                }
            }
            catch
            {
                // Falha no log não deve derrubar o app
            }
        }

        // rotaciona quando ultrapassa o tamanho máximo, mantendo um backup (.old)
        private static void Rotacionar(string caminho)
        {
            try
            {
                var info = new FileInfo(caminho);
                if (!info.Exists || info.Length < TamanhoMaximoBytes) return;

                string backup = caminho + ".old";
                if (File.Exists(backup)) File.Delete(backup);
                File.Move(caminho, backup);
            }
            catch
            {
                // Rotação com falha: segue gravando no arquivo atual
            }
        }
    }
}
