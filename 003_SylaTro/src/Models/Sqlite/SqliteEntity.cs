using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Base das tabelas importadas pela carga e das enviadas ao servidor. hash nasce com 16
    /// caracteres aleatórios, que a sincronização usa para achar a linha no servidor.
    /// </summary>
    public abstract class SqliteEntity
    {
        public long id { get; set; }
        public int exportado { get; set; }
        public long idexportado { get; set; }
        public string hash { get; set; } = RandomString.GerarStringAleatoria(16);

        /// <summary>
        /// Um INSERT completo com o id, com as mesmas colunas que SqliteSchemaDAL cria para a
        /// classe. Os valores vão como literais, pois a carga junta vários comandos num só texto.
        /// </summary>
        public string InsertImport()
        {
            var props = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .Where(p => !p.PropertyType.IsClass || p.PropertyType == typeof(string) || p.PropertyType == typeof(byte[]))
                .ToList();

            var valores = new List<string>();
            foreach (var p in props)
                valores.Add(Literal(p.GetValue(this)));

            return $"INSERT INTO {GetType().Name.ToLowerInvariant()} ({string.Join(",", props.Select(p => p.Name))}) VALUES ({string.Join(",", valores)});";
        }

        private static string Literal(object valor)
        {
            switch (valor)
            {
                case null:
                    return "NULL";
                case string s:
                    return "'" + s.Replace("'", "''") + "'";
                case DateTime d:
                    return "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                case bool b:
                    return b ? "1" : "0";
                case byte[] bytes:
                    return "X'" + BitConverter.ToString(bytes).Replace("-", "") + "'";
                case Enum e:
                    return Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture);
                default:
                    return Convert.ToString(valor, CultureInfo.InvariantCulture);
            }
        }
    }
}
