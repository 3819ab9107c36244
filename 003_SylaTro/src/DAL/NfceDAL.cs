/*
 * Keeps NFC-e numbering and issued keys in SQLite. BuscarNumeracao finds, or creates starting at
 * 1, the numbering row for the current company (Program.empresa) and series (Program.cfg.serie),
 * and AlterarNumeracao writes that row back whole. GravarChave records a key against a sale with
 * that row's number, series and company. The lookup methods find keys by key text or by sale, the
 * latter newest first by id.
 */
using Dapper;
using SylaTro.Models.Sqlite;

namespace SylaTro.DAL
{
    public static class NfceDAL
    {
        public static NFCE BuscarNumeracao()
        {
            var nfce = DbUtil_Sqlite.FirstOrDefaultDapper<NFCE>("SELECT * FROM nfce WHERE empresa = @empresa AND serie = @serie",
                              new { empresa = Program.empresa.id, serie = Program.cfg.serie });

            if (nfce == null)
            {
                nfce = new NFCE { numero = 1, empresa = Program.empresa.id, serie = Program.cfg.serie };
                // Keeping the id returned by the insert lets AlterarNumeracao later update this
                // same row.
                nfce.id = DbUtil_Sqlite.InsertDapper(nfce);
            }

            return nfce;
        }

        public static void AlterarNumeracao(NFCE nfce)
        {
            DbUtil_Sqlite.UpdateDapper(nfce);
        }

        public static void GravarChave(string chave, NFCE item, long vendaId)
        {
            DbUtil_Sqlite.InsertDapper(new NFCE2
            {
                numero = item.numero,
                chave = chave,
                serie = item.serie,
                idvenda = vendaId,
                empresa = item.empresa
            });
        }

        public static NFCE2 BuscarChave(string chave)
        {
            return DbUtil_Sqlite.FirstOrDefaultDapper<NFCE2>("SELECT * FROM nfce2 WHERE chave = @chave", new { chave });
        }
        public static System.Collections.Generic.List<NFCE2> BuscarChavesVenda(long idvenda)
        {
            return DbUtil_Sqlite.QueryDapper<NFCE2>("SELECT * FROM nfce2 WHERE idvenda = @idvenda ORDER BY id DESC", new { idvenda });
        }
    }
}
