using SylaTro.Models.Sqlite;

namespace SylaTro.DAL
{
    public static class AuthDAL
    {
        /// <summary>
        /// Busca AUTH pela empresa.
        /// </summary>
        public static AUTH GetAuth(long empresa)
        {
            // Returns null when the company has no row. If several rows exist, the first one
            // returned is used.
            return DbUtil_Sqlite.FirstOrDefaultDapper<AUTH>(
                "SELECT * FROM auth WHERE empresa = @empresa", new { empresa });
        }

        /// <summary>
        /// Atualiza registro AUTH existente.
        /// </summary>
        public static void UpdateAuth(AUTH auth)
        {
            DbUtil_Sqlite.UpdateDapper(auth);
        }

        /// <summary>
        /// Cria novo registro AUTH e retorna o Id.
        /// </summary>
        public static long CreateAuth(AUTH auth)
        {
            return DbUtil_Sqlite.InsertDapper(auth);
        }

        /// <summary>
        /// Busca ou cria AUTH para uma empresa.
        /// </summary>
        public static AUTH GetOrCreateAuth(long empresa)
        {
            var auth = GetAuth(empresa);
            if (auth != null)
                return auth;

            // A new record starts with an empty key, an empty last error and no validity date.
            auth = new AUTH
            {
                empresa = empresa,
                chave = "",
                chave_ultimo_erro = "",
                validade = null
            };
            var id = CreateAuth(auth);
            // The id comes from the insert's return value, because the record is not read back
            // from the database.
            auth.id = id;
            return auth;
        }
    }
}
