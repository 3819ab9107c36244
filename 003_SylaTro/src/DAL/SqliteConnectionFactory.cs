/*
 * Builds connections to a single SQLite database file kept in a folder under the user's roaming
 * application data folder, and applies per-connection settings. Create builds the connection
 * string on its first call and reuses it afterwards. Callers open the connection and then pass it
 * to ConfigureConnection, as CriarVenda does.
 */
using Microsoft.Data.Sqlite;
using System;
using System.IO;

namespace SylaTro.DAL
{
    public static class SqliteConnectionFactory
    {
        private static string _connectionString;

        public static SqliteConnection Create()
        {
            if (_connectionString == null)
            {
                var appData = Environment.GetFolderPath(
                    Environment.SpecialFolder.ApplicationData);

                var folder = Path.Combine(appData, "cynenia-pdv");
                // CreateDirectory returns without error when the folder already exists.
                Directory.CreateDirectory(folder);

                _connectionString = new SqliteConnectionStringBuilder
                {
                    DataSource = Path.Combine(folder, "pdv.db"),
                    Pooling = true
                }.ToString();
            }

            return new SqliteConnection(_connectionString);
        }

        public static void ConfigureConnection(SqliteConnection conn)
        {
            using (var cmd = conn.CreateCommand())
            {
                // Deve ser definido a cada nova conexão
                cmd.CommandText = @"
                PRAGMA foreign_keys = ON;
                PRAGMA journal_mode = WAL;
                PRAGMA busy_timeout = 5000;
                PRAGMA synchronous = NORMAL;
                ";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
