using Microsoft.Data.Sqlite;
using SylaTro.Models.Sqlite;
using SylaTro.Services;
using System.Collections.Generic;
using System.IO;

namespace SylaTro.DAL
{
    /// <summary>
    /// Upload status cycle: rows start at 0, a round moves each row it reads to 1 or 2, and
    /// ReenviarComFalha moves 2 back to 0.
    /// </summary>
    public static class UploadXmlDAL
    {
        // Estados do flag xmlupload:
        //   0 = pendente, 1 = enviado, 2 = falhou
        private const int Pendente = 0;
        private const int Enviado = 1;
        private const int Falhou = 2;

        /// <summary>
        /// Every query here shares this filter, so counts, resets and uploads always cover the same
        /// rows: fiscal, authorized, with a file path, for the current company.
        /// </summary>
        private const string Elegivel =
            "fiscal = 1 AND autorizado = 1 AND arqxml <> '' AND empresa = @empresa";

        // Até quantas notas por rodada.
        private const int LimitePorRodada = 50;

        /// <summary>
        /// Oldest rows come first, by id, and at most LimitePorRodada rows are taken per call.
        /// </summary>
        private static List<TSLV010> XmlsNaoEnviados(int status)
        {
            return DbUtil_Sqlite.QueryAuto<TSLV010>(
                "SELECT * FROM tslv010 WHERE " + Elegivel
                + " AND xmlupload = @status ORDER BY id LIMIT " + LimitePorRodada,
                p =>
                {
                    p.Parameters.Add("@empresa", SqliteType.Integer).Value = Program.empresa.id;
                    p.Parameters.Add("@status", SqliteType.Integer).Value = status;
                });
        }

        private static void AtualizarStatus(TSLV010 item, int status)
        {
            DbUtil_Sqlite.ExecuteNonQuery(
                "UPDATE tslv010 SET xmlupload = @status WHERE id = @id",
                p =>
                {
                    p.Parameters.Add("@status", SqliteType.Integer).Value = status;
                    p.Parameters.Add("@id", SqliteType.Integer).Value = item.id;
                });
        }

        /// <summary>
        /// Returns 0 when no company is loaded.
        /// </summary>
        public static int ContarComFalha()
        {
            if (Program.empresa == null) return 0;

            return DbUtil_Sqlite.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM tslv010 WHERE " + Elegivel
                + " AND xmlupload = @status",
                p =>
                {
                    p.Parameters.Add("@empresa", SqliteType.Integer).Value = Program.empresa.id;
                    p.Parameters.Add("@status", SqliteType.Integer).Value = Falhou;
                });
        }

        /// <summary>
        /// Returns the number of failed rows put back to pending; they go out in a later round of
        /// EnviarXmls.
        /// </summary>
        public static int ReenviarComFalha()
        {
            if (Program.empresa == null) return 0;

            return DbUtil_Sqlite.ExecuteNonQuery(
                "UPDATE tslv010 SET xmlupload = @novo WHERE " + Elegivel
                + " AND xmlupload = @falhou",
                p =>
                {
                    p.Parameters.Add("@novo", SqliteType.Integer).Value = Pendente;
                    p.Parameters.Add("@falhou", SqliteType.Integer).Value = Falhou;
                    p.Parameters.Add("@empresa", SqliteType.Integer).Value = Program.empresa.id;
                });
        }

        /// <summary>
        /// Uma rodada: envia até LimitePorRodada notas pendentes e marca o
        /// resultado como enviado ou com falha.
        /// </summary>
        public static void EnviarXmls()
        {
            if (Program.empresa == null) return;

            List<TSLV010> pendentes = XmlsNaoEnviados(Pendente);
            if (pendentes.Count == 0) return;

            using (var service = new XmlUploadService(
                "https://xml-upload.example", "YOUR_UPLOAD_TOKEN"))
            {
                foreach (TSLV010 item in pendentes)
                {
                    // Rows without a date or whose file is missing are marked as failed, so they do not
                    // hold back the next rounds. The date is needed for the competence month.
                    if (item.data == null || !File.Exists(item.arqxml))
                    {
                        AtualizarStatus(item, Falhou);
                        continue;
                    }

                    // Competence is the year and month of the sale date in yyyy-MM form, e.g. a
                    // March sale gives "...-03".
                    XmlUploadResultado resultado = service.EnviarXml(
                        item.arqxml,
                        Program.empresa.empcnpj,   // cnpj do emitente
                        item.seriefiscal.ToString(), // serie
                        item.data.Value.ToString("yyyy-MM")); // competencia

                    // Each result is written right after its upload, so a round that stops midway
                    // keeps the statuses already recorded.
                    AtualizarStatus(item, resultado.Sucesso ? Enviado : Falhou);
                }
            }
        }
    }
}
