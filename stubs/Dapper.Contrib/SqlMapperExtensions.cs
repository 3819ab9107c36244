// Substituto (stand-in) do Dapper.Contrib, que o NuGet não serve. Tem só o que DbUtil_Sqlite
// chama: Insert e Update. A tabela é o nome da classe em minúsculas, como em SqliteSchemaDAL.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Dapper.Contrib.Extensions
{
    public static class SqlMapperExtensions
    {
        /// <summary>
        /// Insere todas as colunas menos a chave id, mesmo que o objeto traga um id, e devolve o
        /// rowid gerado.
        /// </summary>
        public static long Insert<T>(this IDbConnection connection, T entityToInsert, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var colunas = Colunas(entityToInsert.GetType()).Where(p => !EhChave(p)).ToList();
            string sql = $"INSERT INTO {Tabela(entityToInsert.GetType())} ({string.Join(",", colunas.Select(p => p.Name))}) " +
                         $"VALUES ({string.Join(",", colunas.Select(p => "@" + p.Name))})";

            connection.Execute(sql, Parametros(entityToInsert, colunas), transaction, commandTimeout);
            return connection.ExecuteScalar<long>("SELECT last_insert_rowid()", null, transaction, commandTimeout);
        }

        /// <summary>
        /// Grava todas as colunas menos a chave na linha de mesmo id. Devolve false se nenhuma
        /// linha foi alterada.
        /// </summary>
        public static bool Update<T>(this IDbConnection connection, T entityToUpdate, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var todas = Colunas(entityToUpdate.GetType());
            var chave = todas.FirstOrDefault(EhChave);
            if (chave == null)
                throw new ArgumentException("Entidade sem a chave id: " + entityToUpdate.GetType().Name);

            var colunas = todas.Where(p => !EhChave(p)).ToList();
            string sql = $"UPDATE {Tabela(entityToUpdate.GetType())} SET {string.Join(",", colunas.Select(p => p.Name + " = @" + p.Name))} " +
                         $"WHERE {chave.Name} = @{chave.Name}";

            colunas.Add(chave);
            return connection.Execute(sql, Parametros(entityToUpdate, colunas), transaction, commandTimeout) > 0;
        }

        private static string Tabela(Type tipo) => tipo.Name.ToLowerInvariant();

        private static bool EhChave(PropertyInfo p) => string.Equals(p.Name, "id", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// As mesmas propriedades que viram colunas no esquema local: leitura e escrita, sem
        /// indexador, e de tipo valor, string ou byte[].
        /// </summary>
        private static List<PropertyInfo> Colunas(Type tipo)
        {
            return tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .Where(p => !p.PropertyType.IsClass || p.PropertyType == typeof(string) || p.PropertyType == typeof(byte[]))
                .ToList();
        }

        /// <summary>
        /// Strings nulas vão como "", pois as colunas de texto são NOT NULL.
        /// </summary>
        private static DynamicParameters Parametros(object entidade, List<PropertyInfo> colunas)
        {
            var parametros = new DynamicParameters();
            foreach (var p in colunas)
            {
                object valor = p.GetValue(entidade);
                if (valor == null && p.PropertyType == typeof(string))
                    valor = "";
                parametros.Add(p.Name, valor);
            }
            return parametros;
        }
    }
}
