using SylaTro.DAL;
using System;
using System.Threading;

namespace SylaTro
{
    /// <summary>
    /// Sends the till's records to the central server in the background while FormCaixa is open.
    /// Each cycle runs SincDAL.SincronizarDadosServidor and, when online sending is on
    /// (cfg.envioXml == 0), one round of UploadXmlDAL.EnviarXmls. Cycles never overlap.
    /// </summary>
    public class SincronizadorPdv
    {
        private const int IntervaloMs = 30000;

        private readonly object _lock = new object();
        private Timer _timer;
        private int _executando = 0;
        private volatile bool _encerrado = false;

        /// <summary>
        /// Starts the timer; the first cycle runs at once on a pool thread. Calling it again while
        /// running does nothing.
        /// </summary>
        public void Iniciar()
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    return;
                }

                _encerrado = false;
                _timer = new Timer(_ => Ciclo(), null, 0, IntervaloMs);
            }
        }

        /// <summary>
        /// Stops the timer and waits at most 2 seconds for a running cycle. A cycle stuck on a
        /// server timeout ends later on its own thread, so closing the form never hangs.
        /// </summary>
        public void Encerrar()
        {
            lock (_lock)
            {
                _encerrado = true;
                _timer?.Dispose();
                _timer = null;
            }

            SpinWait.SpinUntil(() => Volatile.Read(ref _executando) == 0, 2000);
        }

        private void Ciclo()
        {
            // A tick that arrives while the previous cycle is still running is skipped: the
            // Buscar-then-Criar steps of the sync would otherwise create server duplicates.
            if (Interlocked.CompareExchange(ref _executando, 1, 0) != 0)
            {
                return;
            }

            try
            {
                if (_encerrado)
                {
                    return;
                }

                SincDAL.SincronizarDadosServidor();

                if (!_encerrado && Program.cfg.envioXml == 0)
                {
                    UploadXmlDAL.EnviarXmls();
                }
            }
            catch (Exception ex)
            {
                new Log(LogTipo.Carga).Gravar("Erro no sincronizador \n" + ex.Message + "\n");
            }
            finally
            {
                Interlocked.Exchange(ref _executando, 0);
            }
        }
    }
}
