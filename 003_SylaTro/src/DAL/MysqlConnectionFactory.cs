/*
 * Builds MySQL connections from the settings in Program.cfg. The connection string is composed on
 * the first Create call and reused afterwards, so later changes to Program.cfg do not reach new
 * connections. Callers open and dispose each returned connection.
 */
using MySql.Data.MySqlClient;

namespace SylaTro.DAL
{
    public static class MysqlConnectionFactory
    {
        private static string _connectionString;
        public static MySqlConnection Create()
        {
            if (_connectionString == null)
            {
                var c = Program.cfg;
                _connectionString = "Server=" + c.host + ";Port=" + c.porta + ";Database=" + c.banco + ";Uid=" + c.usuario + ";Pwd=" + c.senha + ";Pooling=true;Allow Zero Datetime=True;Convert Zero Datetime=True;";
            }
            return new MySqlConnection(_connectionString);
        }
    }
}
