/*
 * Reads users and their per-menu access permissions from the local SQLite database.
 */
using SylaTro.Models.Sqlite;

namespace SylaTro.DAL
{
    public static class UsuarioDAL
    {
        public static TSLC004 BuscarUsuario(int id)
        {
            return DbUtil_Sqlite.FirstOrDefaultDapper<TSLC004>(
                "SELECT * FROM tslc004 WHERE id = @id",
                new { id });
        }

        public static bool BuscaAcesso(long id, TipoLiberacao tipo)
        {
            // The menu code is the enum's numeric value left-padded with zeros to four digits, so
            // 12 becomes "0012". A missing row or an acesso of 0 denies access, and any other
            // value grants it.
            ACUSUARIOS acu = DbUtil_Sqlite.FirstOrDefaultDapper<ACUSUARIOS>(
                "SELECT * FROM acusuarios WHERE codusu = @codusu AND codmenu = @codmenu AND empresa = @empresa",
                new { codusu = id, codmenu = ((int)tipo).ToString().PadLeft(4, '0'), empresa = Program.cfg.empresa });

            if (acu == null)
                return false;

            if (acu.acesso == 0)
                return false;

            return true;
        }
    }
}
