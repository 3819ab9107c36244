/*
 * Creates and migrates the local SQLite schema from model classes by reflection: each class
 * becomes a table named after the lowercased class name, and each readable and writable public
 * scalar property becomes a column. CheckUpdate is the entry point. It reads the stored schema
 * version from the cynenia table and decides whether to run EnsureAllTables, which passes every
 * type in _types through EnsureTable. EnsureTable creates a missing table, adds missing columns
 * with ALTER TABLE, then rebuilds the configured indexes. It is additive only: columns are never
 * dropped or retyped. All SQL goes through DbUtil_Sqlite, and the index list is loaded once per
 * instance on first use.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using SylaTro;
using SylaTro.Models.Sqlite;
using static SylaTro.Models.Sqlite.SqliteIndexers;
using SylaTro.Sincronizacao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace SylaTro.DAL.Local
{
    public class SqliteSchemaDAL
    {
        /// <summary>
        /// Index definitions, loaded on the first EnsureTable call and reused afterwards;
        /// EnsureTable filters them by the lowercased table name.
        /// </summary>
        private List<Item> indexers;

        private class PragmaTableInfoRow
        {
            public string name { get; set; }
        }

        /// <summary>
        /// Progress messages are dropped silently when the initialization form does not exist, so
        /// migration also runs without a UI.
        /// </summary>
        private void LogUpdate(string text)
        {
            if(Program.formInicializar != null) { Program.formInicializar.Log(text); }
        }

        public void EnsureTable<T>()
        {
            EnsureTable(typeof(T));
        }
        /// <summary>
        /// Tables migrated by EnsureAllTables, in this order; the order only affects the progress
        /// counter.
        /// </summary>
        private Type[] _types = new Type[]
        {
            typeof(CYNENIA),
            typeof(TSC008A),
            typeof(TSLC004),
            typeof(TSLC001),
            typeof(TSLC003),
            typeof(TSLC005),
            typeof(TSLV010),
            typeof(TSLV010B),
            typeof(TSLV011),
            typeof(TSM002A),
            typeof(TSM002D),
            typeof(TSM002E),
            typeof(TSM003),
            typeof(TSM005),
            typeof(ACUSUARIOS),
            typeof(NFCE),
            typeof(NFCE2),
            typeof(TSLV011_TEMP),
            typeof(TSIBPT),
            typeof(CONFIG),
            typeof(TSPROMO01),
            typeof(TSPROMO02),
            typeof(AUTH),
            typeof(TSCI031),
            typeof(TSM003B),
        };

        /// <summary>
        /// For the 25 types listed, the log shows "Atualizando 1/25" through "Atualizando 25/25"
        /// before each table is ensured.
        /// </summary>
        private void EnsureAllTables()
        {
            int i = 0;
            foreach (var type in _types)
            {
                LogUpdate($"Atualizando {i + 1}/{_types.Length}");
                EnsureTable(type);
                i++;
            }
        }

        /// <summary>
        /// A full migration runs when the cynenia table or its row is missing, when the stored
        /// version does not parse, or when it is lower than the app version. An equal or newer
        /// version skips it. cynenia is always ensured first so the version can be read.
        /// </summary>
        public void CheckUpdate()
        {
            var type = typeof(CYNENIA);
            var tableName = GetTableName(type);
            if (!TableExists(tableName))
            {
                EnsureTable(type);
                CreateVersionRegister();
                EnsureAllTables();
                return;
            }
            else
            {
                EnsureTable(type);
                // Only the first row is read; any further rows are ignored when deciding on
                // migration.
                var registers = DbUtil_Sqlite.QueryAuto<CYNENIA>("SELECT * FROM cynenia LIMIT 1");
                if (registers.Count == 0)
                {
                    CreateVersionRegister();
                    EnsureAllTables();
                    return;
                }
                else
                {

                    var result = Version.TryParse(registers[0].versao ?? "", out var versao);
                    if(!result)
                    {
                        // A stored version that cannot be parsed, including null (read as an empty
                        // string), is treated as outdated; tables are migrated before the version
                        // is rewritten, so a failure while migrating leaves the old value in
                        // place.
                        EnsureAllTables();
                        UpdateVersionRegister();
                        return;
                    }

                    if (versao < AppVersion.GetAppVersion())
                    {
                        EnsureAllTables();
                        UpdateVersionRegister();
                        return;
                    }
                }
            }
        }

        private void CreateVersionRegister()
        {
            // Inserir uma linha na tabela cynenia
            string querySchemaVersion = $"INSERT INTO cynenia (versao) VALUES (@versao)";
            DbUtil_Sqlite.ExecuteNonQuery(querySchemaVersion, p =>
            {
                // The version stored is this fixed literal, not the value returned by
                // AppVersion.GetAppVersion.
                p.Parameters.Add("@versao", SqliteType.Text).Value = "1.0.190";
            });
        }

        private void UpdateVersionRegister()
        {
            // Atualizar a linha na tabela cynenia
            string querySchemaVersion = $"UPDATE cynenia SET versao = @versao";
            DbUtil_Sqlite.ExecuteNonQuery(querySchemaVersion, p =>
            {
                p.Parameters.Add("@versao", SqliteType.Text).Value = "1.0.190"; ;
            });
        }

        /// <summary>
        /// Can be called repeatedly on the same type: an existing table is not recreated, existing
        /// columns are skipped, and the index is created with IF NOT EXISTS, so a second run only
        /// adds whatever is still missing.
        /// </summary>
        private void EnsureTable(Type type)
        {
            if (indexers == null)
            {
                indexers = new SqliteIndexers().GetIndexers();
            }
            var tableName = GetTableName(type);
            // OrderByDescending on a bool puts true first, so an "id" property becomes the first
            // column of a new table.
            var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                            .Where(p => p.CanRead && p.CanWrite)
                            .Where(p => !ShouldIgnore(p))
                            .OrderByDescending(p => IsPrimaryKey(p))
                            .ToList();

            // --- garante tabela
            if (!TableExists(tableName))
            {
                var ddl = BuildCreateTableSql(tableName, props);
                DbUtil_Sqlite.ExecuteNonQuery(ddl);
            }

            // --- migra faltantes
            var cols = GetColumns(tableName);
            foreach (var p in props)
            {
                var columnName = GetColumnName(p);
                // The comparison ignores case, so a property Nome matches an existing column nome
                // and is not added again.
                if (!cols.Contains(columnName, StringComparer.OrdinalIgnoreCase))
                {
                    var colDef = BuildColumnDefinitionSql(p, forAlterAddColumn: true);
                    DbUtil_Sqlite.ExecuteNonQuery($"ALTER TABLE {tableName} ADD COLUMN {colDef};");
                }
            }

            var itens = indexers.Where(i => i.table == tableName).ToList();
            if(itens.Count > 0)
            {
                foreach (var item in itens)
                {

                    // For a table tslv011 and campo codprod, the index is named
                    // idx_tslv011_codprod. Any index on the same table named exactly after the
                    // field is dropped first, then the prefixed index is created.
                    var indexName = "idx_" + tableName + "_" + item.campo;
                    RemoverIndiceLegado(item.campo, tableName);
                    DbUtil_Sqlite.ExecuteNonQuery($"CREATE INDEX IF NOT EXISTS {indexName} ON {tableName}({item.campo})");


                }
            }
        }

        private void RemoverIndiceLegado(string nomeLegado, string tableName)
        {
            // The lookup matches both the index name and the owning table, so an index with that
            // name on another table is left alone.
            var findSqlExists = @"SELECT 1 FROM sqlite_master WHERE type='index' AND name=@name AND tbl_name=@tbl LIMIT 1;";

            var exists = DbUtil_Sqlite.ExecuteScalar<int>(findSqlExists, cmd =>
            {
                DbUtil_Sqlite.AddParam(cmd, "@name", nomeLegado);
                DbUtil_Sqlite.AddParam(cmd, "@tbl", tableName);
            });

            if (exists == 1)
            {
                DbUtil_Sqlite.ExecuteNonQuery($"DROP INDEX IF EXISTS {nomeLegado}");
            }
        }

        /// <summary>
        /// Table names are lowercased (TSLV010B becomes tslv010b), but column names keep the
        /// property's casing.
        /// </summary>
        private string GetTableName(Type t) => t.Name.ToLowerInvariant();
        private string GetColumnName(PropertyInfo p) => p.Name;

        /// <summary>
        /// Any property named id, in any casing, becomes the primary key, whatever its CLR type.
        /// </summary>
        private bool IsPrimaryKey(PropertyInfo p) => string.Equals(p.Name, "id", StringComparison.OrdinalIgnoreCase);

        private bool ShouldIgnore(PropertyInfo p)
        {
            // Ignorar quando é propriedade de navegação (objeto de classe não-primitiva) ou indexado
            if (p.GetIndexParameters().Length > 0) return true;
            // Strings and byte arrays are kept because they map to TEXT and BLOB; structs such as
            // DateTime are kept as well.
            if (p.PropertyType.IsClass && p.PropertyType != typeof(string) && p.PropertyType != typeof(byte[]))
                return true; // geralmente relação; ignore por padrão
            return false;
        }

        private string BuildCreateTableSql(string tableName, List<PropertyInfo> props)
        {
            var cols = new List<string>();
            var pk = props.FirstOrDefault(IsPrimaryKey);

            foreach (var p in props)
            {
                if (pk != null && p == pk)
                {
                    // INTEGER PRIMARY KEY AUTOINCREMENT garante ROWID (SQLite)
                    cols.Add(BuildPrimaryKeySql(p));
                }
                else
                {
                    cols.Add(BuildColumnDefinitionSql(p, forAlterAddColumn: false));
                }
            }

            var body = string.Join(",\n  ", cols);
            // For a class with int id and string nome, the result is "CREATE TABLE IF NOT EXISTS x
            // (\n  id INTEGER PRIMARY KEY AUTOINCREMENT,\n  nome TEXT NOT NULL DEFAULT ''\n);".
            return $"CREATE TABLE IF NOT EXISTS {tableName} (\n  {body}\n);";
        }

        private string BuildPrimaryKeySql(PropertyInfo p)
        {
            var name = GetColumnName(p);
            // SQLite: pra auto-incremento e ROWID, use exatamente este título:
            return $"{name} INTEGER PRIMARY KEY AUTOINCREMENT";
        }

        private string BuildColumnDefinitionSql(PropertyInfo p, bool forAlterAddColumn)
        {
            var name = GetColumnName(p);
            var type = MapToSqliteType(p.PropertyType);
            // Nullable value types and DateTime are the only types left without NOT NULL; string,
            // byte[] and every other type get it.
            var isNullable = Nullable.GetUnderlyingType(p.PropertyType) != null || p.PropertyType == typeof(DateTime);
            var notNull = !isNullable;

            var sql = new List<string> { name, type };

            // Observação: em ADD COLUMN, se houver NOT NULL, precisa ter DEFAULT.
            if (notNull)
                sql.Add("NOT NULL");

            // Examples: int? qtd gives "qtd INTEGER DEFAULT 0", decimal preco gives "preco NUMERIC
            // NOT NULL DEFAULT 0", and DateTime data gives "data TEXT" with no default.
            var def = GetDefaultByType(p.PropertyType);
            if (def != null) sql.Add($"DEFAULT {def}");

            return string.Join(" ", sql);
        }

        private string GetDefaultByType(Type t)
        {
            // Nullable wrappers are unwrapped, so int and int? share the default 0; types without
            // a known default return null and get no DEFAULT clause.
            var nt = Nullable.GetUnderlyingType(t) ?? t;
            if (nt == typeof(string)) return "''";
            if (nt == typeof(int) || nt == typeof(long) ||
                nt == typeof(short) || nt == typeof(byte) ||
                nt == typeof(float) || nt == typeof(double) ||
                nt == typeof(decimal)) return "0";
            if (nt == typeof(bool)) return "0"; // SQLite usa INTEGER 0/1
            if (nt.IsEnum) return "0";
            return null;
        }

        private string MapToSqliteType(Type t)
        {
            var nt = Nullable.GetUnderlyingType(t) ?? t;

            // Numéricos
            if (nt == typeof(int) || nt == typeof(long) || nt == typeof(short) || nt == typeof(byte) || nt == typeof(bool))
                return "INTEGER"; // bool em 0/1
            if (nt == typeof(float) || nt == typeof(double))
                return "REAL";
            if (nt == typeof(decimal))
                return "NUMERIC";

            // Datas
            if (nt == typeof(DateTime))
                return "TEXT"; // data como TEXT (ISO); armazene texto vindo da API

            // Bytes
            if (nt == typeof(byte[]))
                return "BLOB";

            // Enums
            if (nt.IsEnum)
                return "INTEGER";

            // Anything not matched above, including string and Guid, falls back to TEXT.
            return "TEXT";
        }

        private bool TableExists(string tableName)
        {
            var sql = @"SELECT 1 FROM sqlite_master WHERE type='table' AND name=@name LIMIT 1;";
            var exists = DbUtil_Sqlite.ExecuteScalar<int>(sql, cmd =>
            {
                DbUtil_Sqlite.AddParam(cmd, "@name", tableName);
            });
            // Only a scalar of exactly 1 counts as an existing table; any other result is read as
            // absent.
            return exists == 1;
        }

        private HashSet<string> GetColumns(string tableName)
        {
            var list = DbUtil_Sqlite.QueryAuto<PragmaTableInfoRow>($"PRAGMA table_info({tableName});");
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var r in list)
                if (!string.IsNullOrWhiteSpace(r.name))
                    set.Add(r.name);
            return set;
        }
    }
}
