/*
 * Prints one ticket per unit of each product in a sale. Each ticket shows the product description,
 * a QR code built from the product's hash, a running number such as 3/7, the company name and the
 * print time. Imprimir first counts all tickets with CalcularTotalFichas so every ticket can show
 * the overall total, then walks the products again in the same order and appends each ticket to
 * one shared byte list. Each ticket starts with EscPos.Init and ends with a partial cut, and the
 * whole list is sent to Impressora in one call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SylaTro.Models.Sqlite;
using QRCoder;

namespace SylaTro.Impressao
{
    public static class ImpressaoFichasVenda
    {
        /// <summary>
        /// Wrap width for text printed at the larger font size. Normal-size text wraps at
        /// ColunasTextoNormal instead.
        /// </summary>
        private const int ColunasDescricaoGrande = 24;
        private const int ColunasTextoNormal = 48;
        /// <summary>
        /// QR module size passed to GerarQrCodeEscPos, which accepts only values from 1 to 16.
        /// </summary>
        private const byte TamanhoQrCode = 5;

        public static void Imprimir(TSLV010 venda)
        {
            if (venda == null)
                throw new ArgumentNullException(nameof(venda));

            var produtos = DAL.VendaDAL.BuscarProdutos(venda.id);

            // A sale with no products, or whose products all yield zero tickets, prints nothing
            // and raises no error.
            if (produtos == null || produtos.Count == 0)
                return;

            int totalFichas = CalcularTotalFichas(produtos);

            if (totalFichas == 0)
                return;

            int numeroFichaAtual = 0;
            // Captured once, so every ticket of the sale shows the same time.
            var dataHoraImpressao = DateTime.Now;
            var bytes = new List<byte>();

            foreach (TSLV011 produto in produtos)
            {
                int quantidadeFichasProduto = ObterQuantidadeFichas(produto);

                for (int indice = 1; indice <= quantidadeFichasProduto; indice++)
                {
                    numeroFichaAtual++;

                    AdicionarFicha(
                        bytes,
                        produto,
                        numeroFichaAtual,
                        totalFichas,
                        dataHoraImpressao
                    );
                }
            }

            if (bytes.Count == 0)
                return;

            Impressora.SendBytes(
                bytes.ToArray(),
                "Fichas da venda " + venda.id
            );
        }

        private static int CalcularTotalFichas(List<TSLV011> produtos)
        {
            int totalFichas = 0;

            foreach (TSLV011 produto in produtos)
            {
                int quantidade = ObterQuantidadeFichas(produto);

                // The check runs before the addition, so the running sum can never wrap past
                // int.MaxValue.
                if (totalFichas > int.MaxValue - quantidade)
                    throw new InvalidOperationException("A quantidade total de fichas excedeu o limite permitido.");

                totalFichas += quantidade;
            }

            return totalFichas;
        }

        /// <summary>
        /// Turns a quantity into a ticket count: 0 or less gives 0, a fractional quantity such as
        /// 1.5 gives a single ticket, and a whole quantity such as 3 gives 3. A whole quantity
        /// above int.MaxValue throws, and a null product throws instead of being skipped.
        /// </summary>
        private static int ObterQuantidadeFichas(TSLV011 produto)
        {
            if (produto == null)
                throw new InvalidOperationException("A venda possui um produto inválido.");

            if (produto.quant <= 0)
                return 0;

            if (produto.quant != decimal.Truncate(produto.quant))
                return 1;

            if (produto.quant > int.MaxValue)
                throw new InvalidOperationException("A quantidade do produto '" + (produto.descricao ?? string.Empty) + "' excedeu o limite permitido.");

            return decimal.ToInt32(produto.quant);
        }

        private static void AdicionarFicha(
            List<byte> bytes,
            TSLV011 produto,
            int numeroFichaAtual,
            int totalFichas,
            DateTime dataHoraImpressao
        )
        {
            // If this throws, the tickets already built for earlier products are never sent
            // either, because sending happens only after the loop.
            if (string.IsNullOrWhiteSpace(produto.hash))
            {
                throw new InvalidOperationException(
                    "O produto '" +
                    (produto.descricao ?? string.Empty) +
                    "' não possui hash para gerar o QR Code."
                );
            }

            bytes.AddRange(EscPos.Init);
            bytes.AddRange(EscPos.AlignCenter);
            bytes.AddRange(EscPos.FontSize(17));

            foreach (string trechoDescricao in QuebrarTexto(
                produto.descricao,
                ColunasDescricaoGrande
            ))
            {
                bytes.AddRange(EscPos.Text(trechoDescricao + "\n"));
            }

            bytes.AddRange(EscPos.FontSize(0));
            bytes.AddRange(EscPos.Text("\n"));

            bytes.AddRange(GerarQrCodeEscPos(
                produto.hash,
                TamanhoQrCode
            ));

            bytes.AddRange(EscPos.Text("\n"));

            bytes.AddRange(EscPos.FontSize(17));
            // The number runs across the whole sale, not per product: 2 units of one item and 1 of
            // another print 1/3, 2/3 and 3/3.
            bytes.AddRange(EscPos.Text(
                numeroFichaAtual.ToString() + "/" +
                totalFichas.ToString() + "\n"
            ));
            bytes.AddRange(EscPos.FontSize(0));

            bytes.AddRange(EscPos.Text("\n"));

            string nomeEmpresa = string.Empty;

            if (Program.empresa != null)
                nomeEmpresa = Program.empresa.empnom ?? string.Empty;

            foreach (string linhaEmpresa in QuebrarTexto(
                nomeEmpresa,
                ColunasTextoNormal
            ))
            {
                bytes.AddRange(EscPos.Text(linhaEmpresa + "\n"));
            }

            bytes.AddRange(EscPos.Text(
                dataHoraImpressao.ToString("dd/MM/yyyy HH:mm:ss") + "\n"
            ));

            bytes.AddRange(EscPos.FeedLines(4));
            bytes.AddRange(EscPos.CutPartial);
        }

        /// <summary>
        /// Builds the printer command bytes for a QR code from the trimmed content encoded as
        /// UTF-8. The length field of the data command is the content length plus 3, split into a
        /// low and a high byte: 64 bytes give 67 (low 67, high 0), and 300 bytes give 303 (low 47,
        /// high 1). Content that would push this past 65535 is rejected. The raw content bytes
        /// follow that command directly, and the last command comes after them.
        /// </summary>
        private static byte[] GerarQrCodeEscPos(
            string conteudo,
            byte tamanhoModulo
        )
        {
            if (string.IsNullOrWhiteSpace(conteudo))
                throw new ArgumentException(
                    "O conteúdo do QR Code não foi informado.",
                    nameof(conteudo)
                );

            if (tamanhoModulo < 1 || tamanhoModulo > 16)
                throw new ArgumentOutOfRangeException(
                    nameof(tamanhoModulo),
                    "O tamanho do QR Code deve estar entre 1 e 16."
                );

            byte[] dadosQr = Encoding.UTF8.GetBytes(conteudo.Trim());
            int tamanhoPacote = dadosQr.Length + 3;

            if (tamanhoPacote > 65535)
                throw new InvalidOperationException(
                    "O conteúdo do QR Code excedeu o limite da impressora."
                );

            byte parametroPacoteBaixo = (byte)(tamanhoPacote % 256);
            byte parametroPacoteAlto = (byte)(tamanhoPacote / 256);

            var bytes = new List<byte>();

            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x04, 0x00, 0x31, 0x41, 0x32, 0x00 });
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, tamanhoModulo });
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x45, 0x31 });
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, parametroPacoteBaixo, parametroPacoteAlto, 0x31, 0x50, 0x30 });
            bytes.AddRange(dadosQr);
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 0x30 });

            return bytes.ToArray();
        }

        /// <summary>
        /// Word-wraps text into lines of at most tamanhoMaximo characters, breaking at the last
        /// space at or before that index. With 24, "REFRIGERANTE LATA GUARANA ZERO" has spaces at
        /// 12, 17 and 25, so the search from 24 finds 17 and yields "REFRIGERANTE LATA", then
        /// "GUARANA ZERO". Null or blank input yields no lines.
        /// </summary>
        private static IEnumerable<string> QuebrarTexto(
            string texto,
            int tamanhoMaximo
        )
        {
            string restante = (texto ?? string.Empty).Trim();

            while (restante.Length > tamanhoMaximo)
            {
                int posicaoQuebra = restante.LastIndexOf(' ', tamanhoMaximo);

                // With no space found, or one at index 0, a break there would yield an empty line
                // and leave the text unchanged, looping forever. Cutting hard at tamanhoMaximo
                // makes sure each pass shortens the text.
                if (posicaoQuebra <= 0)
                    posicaoQuebra = tamanhoMaximo;

                yield return restante
                    .Substring(0, posicaoQuebra)
                    .Trim();

                restante = restante
                    .Substring(posicaoQuebra)
                    .TrimStart();
            }

            if (restante.Length > 0)
                yield return restante;
        }
    }
}
