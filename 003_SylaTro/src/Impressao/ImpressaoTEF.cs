using System;
using System.Collections.Generic;

namespace SylaTro.Impressao
{
    public static class ImpressaoTEF
    {
        /// <summary>
        /// Imprime as vias do TEF num só trabalho, com corte entre elas. Não lança exceção: a venda
        /// já está gravada quando os comprovantes saem.
        /// </summary>
        public static void ImprimirComprovantes(List<string> comprovantes)
        {
            try
            {
                var bytes = new List<byte>();

                foreach (string via in comprovantes)
                {
                    if (string.IsNullOrWhiteSpace(via))
                        continue;

                    bytes.AddRange(EscPos.Init);
                    bytes.AddRange(EscPos.AlignLeft);
                    bytes.AddRange(EscPos.Text(via.Replace("\r\n", "\n").TrimEnd('\n') + "\n"));
                    bytes.AddRange(EscPos.FeedLines(6));
                    bytes.AddRange(EscPos.CutPartial);
                }

                if (bytes.Count > 0)
                    Impressora.SendBytes(bytes.ToArray(), "Comprovante TEF");
            }
            catch (Exception ex)
            {
                new Log(LogTipo.Padrao).Gravar("Falha ao imprimir os comprovantes do TEF: " + ex.Message);
            }
        }
    }
}
