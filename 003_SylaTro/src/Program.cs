/*
 * Program entry point. It allows only one instance through a named mutex, registers crash logging,
 * and registers Dapper's decimal handlers for SQLite. It then starts the SQLite provider and runs
 * the WinForms message loop under StartupContext. The public static fields hold state shared by
 * the rest of the application.
 */
using System;
using System.Threading;
using ConfigPdv;
using Dapper;
using SylaTro.Fiscal;
using SylaTro.Models.Sqlite;
using SQLitePCL;

namespace SylaTro
{
    static class Program
    {
        /// <summary>
        /// The "Global\" prefix makes the mutex visible across all user sessions on the machine,
        /// not only the current one.
        /// </summary>
        private static readonly string mutexName = "Global\\Quasaren.SylaTro";

        public static FormInicializar formInicializar;
        public static ConfigManager.Config cfg;
        public static TSC008A empresa;
        public static StartupContext AppContext;
        public static SiTefClient tef;
        public static bool tecladoInicializado = false;
        public static TSLV010 ultimoCupom;

        [STAThread]
        static void Main()
        {
            bool createdNew;
            // The mutex is not owned; its existence alone marks a running instance, so createdNew
            // is false when another process created the name.
            Mutex mutex = new Mutex(false, mutexName, out createdNew);

            try
            {
                if (!createdNew)
                {
                    System.Windows.Forms.MessageBox.Show("Há um processo em execução. Feche-o e tente novamente.");
                    return;
                }

                // Registered first so that failures during the rest of startup are also logged.
                RegistrarCapturaDeErros();

                // Dapper type handlers apply globally, so they must be registered before any query
                // runs.
                Dapper.SqlMapper.AddTypeHandler(new SqliteDecimalTypeHandler());
                Dapper.SqlMapper.AddTypeHandler(new SqliteNullableDecimalTypeHandler());

                // Initializes the SQLite native provider, which must happen before the first
                // connection opens.
                Batteries.Init();

                System.Windows.Forms.Application.EnableVisualStyles();
                // This must be called before any window is created, or WinForms throws.
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

                AppContext = new StartupContext();
                // Blocks until the application context exits, and the mutex stays alive for that
                // whole time.
                System.Windows.Forms.Application.Run(AppContext);
            }
            finally
            {
                // Disposing only here keeps the mutex referenced for the whole run.
                mutex?.Dispose();
            }
        }

        /// <summary>
        /// Loga exceções não tratadas (qualquer thread) antes do processo morrer,
        /// preservando o stack trace para diagnóstico de campo (log usa o tipo Carga por histórico).
        /// </summary>
        private static void RegistrarCapturaDeErros()
        {
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                var ex = e.ExceptionObject as Exception;
                new Log(LogTipo.Carga).Gravar("ERRO NÃO TRATADO" + (e.IsTerminating ? " (encerrando)" : "")
                                              + ": " + (ex != null ? ex.Message + "\n" + ex.StackTrace : e.ExceptionObject?.ToString()));
            };

            System.Windows.Forms.Application.ThreadException += (s, e) =>
            {
                new Log(LogTipo.Carga).Gravar("ERRO NA INTERFACE: " + e.Exception.Message + "\n" + e.Exception.StackTrace);
            };

            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                new Log(LogTipo.Carga).Gravar("ERRO EM TAREFA NÃO OBSERVADA: " + e.Exception.Message + "\n" + e.Exception.StackTrace);
                // Marks the exception as observed once it is logged, so it is not escalated
                // further.
                e.SetObserved();
            };
        }
    }
}
