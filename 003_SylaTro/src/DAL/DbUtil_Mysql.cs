/*
 * Wraps ADO.NET access to MySQL. Each helper either opens and disposes its own connection from
 * MysqlConnectionFactory, or runs on a connection and transaction that the caller passes in, so
 * several statements can share one transaction. Parameters are added by a callback that receives
 * the command's parameter collection. Abrir wraps any failure to open in an exception carrying
 * MsgErroConexao. IsConnectionError later recognizes that message, or a MySQL connection error
 * number, anywhere in an exception's chain, which lets callers tell connection failures apart from
 * other errors.
 */
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace SylaTro.DAL
{
    public static class DbUtil_Mysql
    {

        /// <summary>
        /// This text doubles as a marker: IsConnectionErrorSimples compares exception messages
        /// against it exactly, so changing it in one place changes what counts as a connection
        /// error.
        /// </summary>
        public const string MsgErroConexao = "Erro ao se conectar com servidor";

        /// <summary>
        /// Any open failure becomes an Exception with MsgErroConexao; the original exception stays
        /// as its InnerException.
        /// </summary>
        private static void Abrir(MySqlConnection conn)
        {
            try
            {
                conn.Open();
            }
            catch (Exception ex)
            {
                throw new Exception(MsgErroConexao, ex);
            }
        }

        /// <summary>
        /// Returns the affected-row count. Without connx, a new connection is opened, used and
        /// disposed in this call, and tr is not used. With connx, the connection must already be
        /// open and stays open for the caller.
        /// </summary>
        public static int ExecuteNonQuery(string sql, Action<MySqlParameterCollection> parameters = null, MySqlConnection connx = null, MySqlTransaction tr = null)
        {
            if (connx == null)
            {
                using (var conn = MysqlConnectionFactory.Create())
                {
                    Abrir(conn);
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        if (parameters != null)
                        {
                            parameters(cmd.Parameters);
                        }
                        return cmd.ExecuteNonQuery();
                    }
                }
            }
            else
            {
                using (var cmd = connx.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    if (tr != null)
                    {
                        // The transaction is attached only when one is given; a statement on connx
                        // without tr runs outside any transaction.
                        cmd.Transaction = tr;
                    }
                    if (parameters != null)
                    {
                        parameters(cmd.Parameters);
                    }
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Same two connection modes as ExecuteNonQuery. It returns the command's LastInsertedId,
        /// the auto-increment value produced by this INSERT.
        /// </summary>
        public static long ExecuteInsert(string sql, Action<MySqlParameterCollection> parameters = null, MySqlConnection connx = null, MySqlTransaction tr = null)
        {
            if (connx == null)
            {
                using (var conn = MysqlConnectionFactory.Create())
                {
                    Abrir(conn);
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        if (parameters != null)
                        {
                            parameters(cmd.Parameters);
                        }
                        cmd.ExecuteNonQuery();
                        return cmd.LastInsertedId;
                    }
                }
            }
            else
            {
                using (var cmd = connx.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    if (tr != null)
                    {
                        cmd.Transaction = tr;
                    }
                    if (parameters != null)
                    {
                        parameters(cmd.Parameters);
                    }
                    cmd.ExecuteNonQuery();
                    return cmd.LastInsertedId;
                }
            }

        }

        /// <summary>
        /// Returns the first column of the first row converted to T. Both a missing row and NULL
        /// give default(T), so for example an int result is 0 in either case. This method takes no
        /// transaction parameter.
        /// </summary>
        public static T ExecuteScalar<T>(string sql, Action<MySqlParameterCollection> parameters = null, MySqlConnection connx = null)
        {
            if (connx == null)
            {
                using (var conn = MysqlConnectionFactory.Create())
                {
                    Abrir(conn);
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        if (parameters != null)
                        {
                            parameters(cmd.Parameters);
                        }
                        var result = cmd.ExecuteScalar();
                        if (result == null || result == DBNull.Value)
                        {
                            return default(T);
                        }
                        // Convert.ChangeType bridges driver types, for example turning a long
                        // COUNT into int. It throws if the value cannot be converted to T.
                        return (T)Convert.ChangeType(result, typeof(T));
                    }
                }
            }
            else
            {
                using (var cmd = connx.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    if (parameters != null)
                    {
                        parameters(cmd.Parameters);
                    }
                    var result = cmd.ExecuteScalar();
                    if (result == null || result == DBNull.Value)
                    {
                        return default(T);
                    }
                    return (T)Convert.ChangeType(result, typeof(T));
                }
            }
        }

        /// <summary>
        /// Maps each row to a new T by matching public instance property names to column names.
        /// Properties with no matching column, NULL values and invalid MySQL dates keep their
        /// default values. An empty result gives an empty list.
        /// </summary>
        public static List<T> QueryAuto<T>(string sql, Action<MySqlParameterCollection> parameters = null) where T : new()
        {
            var result = new List<T>();
            using (var conn = MysqlConnectionFactory.Create())
            {
                Abrir(conn);
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    if (parameters != null)
                    {
                        parameters(cmd.Parameters);
                    }
                    using (var dr = cmd.ExecuteReader())
                    {
                        var properties = typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                        while (dr.Read())
                        {
                            T item = new T();

                            // Properties named hash, exportado and idexportado are never filled
                            // from the query, even when a matching column exists.
                            foreach (var prop in properties.Where(p => p.Name != "hash" && p.Name != "exportado" && p.Name != "idexportado"))
                            {
                                int idx;
                                try
                                {
                                    // GetOrdinal throws for a column the query did not select, so
                                    // the catch lets callers select only the columns they need.
                                    idx = dr.GetOrdinal(prop.Name);
                                }
                                catch
                                {
                                    continue;
                                }

                                if (prop.PropertyType == typeof(DateTime) || prop.PropertyType == typeof(DateTime?))
                                {
                                    if (!dr.IsDBNull(idx))
                                    {
                                        MySqlDateTime mySqlDate = dr.GetMySqlDateTime(idx);
                                        // MySQL dates that cannot form a DateTime, such as zero
                                        // dates, leave the property at its default rather than
                                        // throwing.
                                        if (!mySqlDate.IsValidDateTime)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            prop.SetValue(item, mySqlDate.GetDateTime());
                                        }
                                    }
                                }
                                else
                                {
                                    if (!dr.IsDBNull(idx))
                                    {
                                        // The column's value must be assignable to the property's
                                        // type, or SetValue throws.
                                        prop.SetValue(item, dr.GetValue(idx));
                                    }
                                }

                            }
                            result.Add(item);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Yields consecutive slices of at most nSize items; for example, 450 items with the
        /// default 200 give 200, 200 and 50. An empty list yields no slices.
        /// </summary>
        public static IEnumerable<List<T>> SplitList<T>(List<T> items, int nSize = 200)
        {
            for (int i = 0; i < items.Count; i += nSize)
            {
                yield return items.GetRange(i, Math.Min(nSize, items.Count - i));
            }
        }

        /// <summary>
        /// Walks the InnerException chain, so an Exception from Abrir that wraps a MySqlException
        /// is found at its first level, and a connection error wrapped deeper is found too.
        /// </summary>
        public static bool IsConnectionError(Exception ex)
        {
            while (ex != null)
            {
                if (IsConnectionErrorSimples(ex))
                {
                    return true;
                }
                ex = ex.InnerException;
            }
            return false;
        }

        /// <summary>
        /// Checks a single exception without its inner ones: either the message matches
        /// MsgErroConexao exactly, or it is a MySqlException whose Number is in the list below.
        /// </summary>
        private static bool IsConnectionErrorSimples(Exception ex)
        {
            if (ex.Message == MsgErroConexao)
            {
                return true;
            }

            if (!(ex is MySqlException mex))
            {
                return false;
            }

            // Códigos de erro MySQL relacionados a falha de conexão
            switch (mex.Number)
            {
                case 1042: // Unable to connect to any of the specified MySQL hosts
                case 1043: // Bad handshake
                case 2003: // Can't connect to MySQL server
                case 2005: // Unknown MySQL server host
                case 2006: // MySQL server has gone away
                case 2012: // Error in server handshake
                case 2013: // Lost connection to MySQL server during query
                case 2026: // SSL connection error
                case 2055: // Lost connection to MySQL server at 'reading authorization packet'
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Formats as yyyy-MM-dd; a null date gives the literal zero date "0000-00-00".
        /// </summary>
        public static string GetDate(DateTime? data)
        {
            if (data == null)
            {
                return "0000-00-00";
            }

            return data.Value.ToString("yyyy-MM-dd");
        }

    }
}
