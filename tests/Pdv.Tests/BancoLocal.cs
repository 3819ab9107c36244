using System;
using System.IO;
using ConfigPdv;
using Microsoft.Data.Sqlite;
using SylaTro;
using SylaTro.DAL.Local;

namespace Pdv.Tests
{
    /// <summary>
    /// Banco SQLite local dos testes: o ApplicationData aponta para uma pasta na saída dos testes
    /// antes da primeira conexão (SqliteConnectionFactory guarda o caminho), e Program.cfg recebe a
    /// configuração padrão. Os testes que o usam ficam na coleção "Pdv".
    /// </summary>
    internal static class BancoLocal
    {
        public static readonly string Pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "home-testes");

        static BancoLocal()
        {
            // Mono tira o ApplicationData de XDG_CONFIG_HOME ou de $HOME/.config.
            Environment.SetEnvironmentVariable("HOME", Pasta);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Pasta, ".config"));
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Pasta, "AppData"));

            // Como Program.Main faz antes da primeira conexão.
            Dapper.SqlMapper.AddTypeHandler(new SqliteDecimalTypeHandler());
            Dapper.SqlMapper.AddTypeHandler(new SqliteNullableDecimalTypeHandler());
            SQLitePCL.Batteries.Init();
        }

        public static string Arquivo => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "cynenia-pdv", "pdv.db");

        /// <summary>
        /// Apaga o banco, define Program.cfg e cria o esquema como na inicialização.
        /// </summary>
        public static void Recriar()
        {
            SqliteConnection.ClearAllPools();
            foreach (var sufixo in new[] { "", "-wal", "-shm" })
                File.Delete(Arquivo + sufixo);

            // Program é interno ao SylaTro.
            typeof(Log).Assembly.GetType("SylaTro.Program").GetField("cfg").SetValue(null, new ConfigManager.Config());

            new SqliteSchemaDAL().CheckUpdate();
        }
    }
}
