/*
 * Runs SQL against the local SQLite database and maps the results to objects. The query and write
 * methods share one shape. With no connection given, they create one through
 * SqliteConnectionFactory, open it, apply ConfigureConnection, run, and dispose it. With a
 * caller's connection and optional transaction, they run on that connection and leave its lifetime
 * to the caller, so several calls can share one transaction. Typed reads and entity inserts and
 * updates go through Dapper and Dapper.Contrib. The raw-command methods take a callback that adds
 * parameters, and QueryAuto maps rows by reflection through LerLista and TrySetProperty.
 */
using Dapper;
using Dapper.Contrib.Extensions;
using Microsoft.Data.Sqlite;
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SylaTro.DAL
{
    public static class DbUtil_Sqlite
    {

        /// <summary>
        /// Returns the first row mapped to T, or default(T) when the query yields no rows, so a
        /// class type gives null.
        /// </summary>
        public static T FirstOrDefaultDapper<T>(
                  string sql,
                  object param = null,
                  SqliteTransaction tr = null,
                  SqliteConnection connTr = null)
        {
            // A null connection means a private connection is opened for this call alone, and the
            // transaction argument is then ignored.
            if (connTr == null)
            {
                using (var conn = SqliteConnectionFactory.Create())
                {

                    conn.Open();
                    SqliteConnectionFactory.ConfigureConnection(conn);

                    return conn.QueryFirstOrDefault<T>(sql, param, null);
                }
            }
            else
            {
                // The caller's connection is used as it is; tr may be null, in which case the
                // query runs outside any transaction.
                return connTr.QueryFirstOrDefault<T>(sql, param, tr);
            }
        }

        public static List<T> QueryDapper<T>(
                  string sql,
                  object param = null,
                  SqliteTransaction tr = null,
                  SqliteConnection connTr = null)
        {
            if (connTr == null)
            {
                using (var conn = SqliteConnectionFactory.Create())
                {

                    conn.Open();
                    SqliteConnectionFactory.ConfigureConnection(conn);
                    // Rows are fully read and copied into a list before the connection is disposed
                    // at the end of the using block.
                    return conn.Query<T>(sql, param, null, true).ToList();
                }
            }
            else
            {
                return connTr.Query<T>(sql, param, tr, true).ToList();
            }
        }

        /// <summary>
        /// Inserts the entity through Dapper.Contrib, which maps T to its table, and returns the
        /// new row's key value; NfceDAL stores that value as the entity id.
        /// </summary>
        public static long InsertDapper<T>(
                   T objeto,
                   SqliteTransaction tr = null,
                   SqliteConnection connTr = null) where T : class
        {
            if (connTr == null)
            {
                using (var conn = SqliteConnectionFactory.Create())
                {

                    conn.Open();
                    SqliteConnectionFactory.ConfigureConnection(conn);
                    return conn.Insert(objeto, null);
                }
            }
            else
            {
                return connTr.Insert(objeto, tr);
            }
        }

        /// <summary>
        /// Updates the row matching the entity's key with all its mapped properties and returns
        /// whether a row was changed.
        /// </summary>
        public static bool UpdateDapper<T>(
                   T objeto,
                   SqliteTransaction tr = null,
                   SqliteConnection connTr = null) where T : class
        {
            if (connTr == null)
            {
                using (var conn = SqliteConnectionFactory.Create())
                {

                    conn.Open();
                    SqliteConnectionFactory.ConfigureConnection(conn);
                    return conn.Update(objeto, null);
                }
            }
            else
            {
                return connTr.Update(objeto, tr);
            }
        }

        /// <summary>
        /// Runs a statement that returns no rows and returns the affected-row count; parameters are
        /// added by the configure callback, for example with AddParam.
        /// </summary>
        public static int ExecuteNonQuery(string sql,
        Action<SqliteCommand> configure = null,
        SqliteTransaction tx = null,
        SqliteConnection connTx = null)
        {
            if (connTx == null)
            {
                using (var conn = SqliteConnectionFactory.Create())
                {
                    conn.Open();
                    SqliteConnectionFactory.ConfigureConnection(conn);

                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        // The callback runs after the text and type are set, so it may still
                        // change them, and before execution, so its parameters are bound.
                        configure?.Invoke(cmd);

                        return cmd.ExecuteNonQuery();
                    }
                }
            }
            else
            {
                // Unlike the Dapper path, a raw command needs connTx to be open already; this
                // branch never opens it.
                using (var cmd = connTx.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    // Without tx, the command runs on the connection outside any transaction.
                    if (tx != null)
                        cmd.Transaction = tx;

                    configure?.Invoke(cmd);

                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row converted to T; no row or SQL NULL gives
        /// default(T), so MAX(id) on an empty table gives 0 for long and null for long?.
        /// </summary>
        public static T ExecuteScalar<T>(string sql,
        Action<SqliteCommand> configure = null, SqliteTransaction tr = null,
        SqliteConnection connTr = null)
        {
            if (connTr == null)
            {
                using (var conn = SqliteConnectionFactory.Create())
                {
                    conn.Open();
                    SqliteConnectionFactory.ConfigureConnection(conn);

                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        configure?.Invoke(cmd);
                        var v = cmd.ExecuteScalar();
                        // SQLite returns integers as long, so ExecuteScalar<int> over a COUNT(*)
                        // goes through ConvertTo, which narrows the long with Convert.ChangeType.
                        return (v == null || v == DBNull.Value) ? default(T) : ConvertTo<T>(v);
                    }
                }
            }
            else
            {
                using (var cmd = connTr.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    if (tr != null) cmd.Transaction = tr;

                    configure?.Invoke(cmd);

                    var v = cmd.ExecuteScalar();
                    return (v == null || v == DBNull.Value) ? default(T) : ConvertTo<T>(v);
                }
            }
        }

        /// <summary>
        /// Maps each row to a new T by matching column names to writable public properties, without
        /// Dapper; columns that have no matching property are ignored.
        /// </summary>
        public static List<T> QueryAuto<T>(string sql,
                          Action<SqliteCommand> configure = null,
                          SqliteTransaction tr = null,
                          SqliteConnection connTr = null) where T : new()
        {
            if (connTr == null)
            {
                using (var conn = SqliteConnectionFactory.Create())
                {
                    conn.Open();
                    SqliteConnectionFactory.ConfigureConnection(conn);
                    return LerLista<T>(conn, sql, configure, null);
                }
            }
            else
            {
                return LerLista<T>(connTr, sql, configure, tr);
            }
        }

        private static List<T> LerLista<T>(SqliteConnection conn, string sql,
                  Action<SqliteCommand> configure,
                  SqliteTransaction tr) where T : new()
        {
            var list = new List<T>();

            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.CommandType = CommandType.Text;
                if (tr != null) cmd.Transaction = tr;

                configure?.Invoke(cmd);

                using (var reader = cmd.ExecuteReader())
                {
                    // The property list and each property's column position are resolved once per
                    // query, not once per row.
                    var props = typeof(T)
                        .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.CanWrite)
                        .ToArray();

                    var ordinals = new int[props.Length];
                    for (int i = 0; i < props.Length; i++)
                    {
                        // GetOrdinal throws when the result has no such column; -1 marks that
                        // property to be skipped for every row.
                        try { ordinals[i] = reader.GetOrdinal(props[i].Name); }
                        catch { ordinals[i] = -1; }
                    }

                    while (reader.Read())
                    {
                        var item = new T();

                        for (int i = 0; i < props.Length; i++)
                        {
                            int ord = ordinals[i];
                            if (ord < 0) continue;
                            // NULL columns leave the property at whatever value the T constructor
                            // gave it.
                            if (reader.IsDBNull(ord)) continue;

                            TrySetProperty(item, props[i], reader.GetValue(ord));
                        }
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Adds a named parameter and returns it so the caller can set more on it; null becomes
        /// DBNull.Value so that it is sent as SQL NULL.
        /// </summary>
        public static SqliteParameter AddParam(SqliteCommand cmd, string name, object value)
        {
            var p = cmd.CreateParameter();
            p.ParameterName = name;
            p.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(p);
            return p;
        }

        /// <summary>
        /// Splits a list into consecutive chunks of at most nSize items, yielded lazily as copies.
        /// With the default of 200, 450 items give chunks of 200, 200 and 50, and an empty list
        /// gives none.
        /// </summary>
        public static IEnumerable<List<T>> SplitList<T>(List<T> items, int nSize = 200)
        {
            for (int i = 0; i < items.Count; i += nSize)
            {
                yield return items.GetRange(i, Math.Min(nSize, items.Count - i));
            }
        }
        /// <summary>
        /// Converts a raw SQLite value to the property's type; nullable properties use their
        /// underlying type, so an int? is set the same way as an int.
        /// </summary>
        private static void TrySetProperty<TObj>(TObj obj, PropertyInfo prop, object value)
        {
            if (value == null || value == DBNull.Value) return;

            Type t = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

            // Direct assignment comes first, such as a long into a long property or a string into
            // a string property; the conversions below handle everything else.
            if (t.IsAssignableFrom(value.GetType()))
            {
                prop.SetValue(obj, value);
                return;
            }

            if (t == typeof(int)) { prop.SetValue(obj, Convert.ToInt32(value, CultureInfo.InvariantCulture)); return; }
            if (t == typeof(long)) { prop.SetValue(obj, Convert.ToInt64(value, CultureInfo.InvariantCulture)); return; }
            // Decimal parsing is left to SqliteDecimal.Parse.
            if (t == typeof(decimal)) { prop.SetValue(obj, SqliteDecimal.Parse(value)); return; }
            if (t == typeof(double)) { prop.SetValue(obj, Convert.ToDouble(value, CultureInfo.InvariantCulture)); return; }
            // Booleans are stored as integers: 0 gives false, and any other value, such as 1 or 2,
            // gives true.
            if (t == typeof(bool)) { prop.SetValue(obj, Convert.ToInt32(value, CultureInfo.InvariantCulture) != 0); return; }

            if (t == typeof(DateTime))
            {
                if (value is string s)
                {
                    // An empty text date leaves the property unset instead of failing in Parse.
                    if (s.Length == 0) return;
                    // RoundtripKind keeps a trailing Z or offset if one is stored; text written by
                    // GetDateTime has neither, so it is read back with an unspecified kind.
                    prop.SetValue(obj, DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
                }
                else
                {
                    prop.SetValue(obj, Convert.ToDateTime(value, CultureInfo.InvariantCulture));
                }
                return;
            }

            // Any other type falls back to Convert.ChangeType, which throws if the value cannot be
            // converted.
            prop.SetValue(obj, Convert.ChangeType(value, t, CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Uses the same nullable unwrapping and direct-cast check as TrySetProperty, but with only
        /// the generic Convert.ChangeType fallback.
        /// </summary>
        private static T ConvertTo<T>(object value)
        {
            Type t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (t.IsAssignableFrom(value.GetType())) return (T)value;
            return (T)Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Anything that is not a DateTime, including null, gives the current time in the same
        /// format. The time is local, as the sales are stored, with no UTC marker.
        /// </summary>
        public static string GetDateTime(object data = null)
        {
            if (data != null && data is DateTime)
            {
                // Fixed-width fields make the text sort in time order and give the form that
                // TrySetProperty parses back.
                return ((DateTime)data).ToString("yyyy-MM-dd'T'HH:mm:ss.fff");
            }
            return DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fff");
        }
    }
}
