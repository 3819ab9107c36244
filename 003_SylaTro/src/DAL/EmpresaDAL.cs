/*
 * Reads company rows from the local SQLite table tsc008a through Dapper; GetEmpresa returns null
 * when the id has no row.
 */
using SylaTro.Models.Sqlite;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace SylaTro.DAL
{
    public static class EmpresaDAL
    {
        public static List<TSC008A> GetEmpresas()
        {
            return DbUtil_Sqlite.QueryDapper<TSC008A>("SELECT * FROM tsc008a");
        }
        public static TSC008A GetEmpresa(long id)
        {
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSC008A>("SELECT * FROM tsc008a WHERE id = @id", new { id });
        }
    }
}
