using ConfigPdv;
using SylaTro.Fiscal;
using SylaTro.Models.Sqlite;

namespace SylaTro
{
    // Provisório (montagem do build): os campos globais de src/Program.cs, que os DAL, a impressão
    // e os diálogos leem, enquanto src/Program.cs ainda está na lista <Compile Remove> por depender
    // de FormInicializar/StartupContext. Sai do projeto quando src/Program.cs entra no build.
    static class Program
    {
        public static FormInicializar formInicializar;
        public static ConfigManager.Config cfg;
        public static TSC008A empresa;
        // Em src/Program.cs é StartupContext (um ApplicationContext); ConfirmacaoImpressao lê MainForm.
        public static System.Windows.Forms.ApplicationContext AppContext;
        public static SiTefClient tef;
        public static bool tecladoInicializado = false;
        public static TSLV010 ultimoCupom;
    }
}
