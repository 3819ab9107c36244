/*
 * Builds a 48-column ESC/POS order summary (comanda) as a byte list and sends it to the printer
 * named "TSTISAT". Rows are merged per product code, followed by subtotal, optional surcharge and
 * grand-total lines. The surcharge percentage comes from Program.cfg.
 */
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaTro.Impressao
{
    public static class ImpressaoComanda
    {
        public static void ResumoComanda(List<TSLV011> produtos, int comanda)
        {
            const int colunas = 48;

            // data/hora alinhadas
            var now = DateTime.Now;
            var data = now.ToString("dd/MM/yyyy");
            var hora = now.ToString("HH:mm:ss");

            // constrói o cupom
            var bytes = new List<byte>();
            bytes.AddRange(EscPos.Init);
            bytes.AddRange(EscPos.Text("\n"));
            // The date takes 10 characters and the time is padded to 38, which right-aligns it to
            // column 48.
            bytes.AddRange(EscPos.Text(data + hora.PadLeft(colunas - data.Length, ' ') + "\n\n"));

            // Título
            bytes.AddRange(EscPos.AlignCenter);
            bytes.AddRange(EscPos.Text("< R E S U M O   C O M A N D A >\n\n"));
            bytes.AddRange(EscPos.AlignLeft);
            bytes.AddRange(EscPos.Text($"Comanda: {comanda}\n"));
            bytes.AddRange(EscPos.Text(new string('-', colunas) + "\n"));

            var header = $"Descricao            Qtde   Vlr Unit";
            // The 36-character header is padded with "Vlr Total" to the full 48 columns.
            var headerTotal = "Vlr Total".PadLeft(colunas - header.Length, ' ');
            bytes.AddRange(EscPos.Text(header + headerTotal));
            bytes.AddRange(EscPos.Text(new string('-', colunas) + "\n"));

            // Rows sharing a codprod merge into one, keeping the first row's description and unit
            // price and summing quantity and total. For example, quantities 1 and 2 with totals
            // 5.00 and 10.00 become quant 3 and total 15.00.
            produtos = produtos
                     .GroupBy(i => i.codprod)
                     .Select(g => new TSLV011
                     {
                         codprod = g.First().codprod,
                         descricao = g.First().descricao,
                         unit = g.First().unit,
                         quant = g.Sum(x => x.quant),
                         total = g.Sum(x => x.total)
                     })
                     .ToList();

            foreach (var ci in produtos)
            {
                // Columns are 18 for the description (cut or padded), 7 for quantity and 11 for
                // unit price, which is 36 characters; the line total is right-aligned in the
                // remaining 12.
                var descricao = ci.descricao.Length > 18 ? ci.descricao.Substring(0, 18) : ci.descricao.PadRight(18, ' ');
                var qtde = ci.quant.ToString("N3").PadLeft(7);
                var valUni = ci.unit.ToString("N2").PadLeft(11);
                var desc = descricao + qtde + valUni;
                var totalLinha = ci.total.ToString("N2").PadLeft(colunas - desc.Length) ?? "";

                bytes.AddRange(EscPos.Text(desc + totalLinha + "\n"));
            }

            bytes.AddRange(EscPos.Text(new string('-', colunas) + "\n"));

            // Total geral
            var totalCompra = produtos.Sum(i => i.total);
            var taxa = Program.cfg.acrescim;
            // The surcharge is a percentage of the subtotal: with a decimal taxa of 10 and a
            // subtotal of 100.00, acrescimo is 10.00 and the grand total is 110.00. Only the grand
            // total is rounded to two places.
            var acrescimo = produtos.Sum(i => i.total) * (taxa / 100);
            var totalGeral = decimal.Round(totalCompra + acrescimo, 2);

            var rotuloSubtotal = $"Valor Subtotal:";
            var valueTotal = totalCompra.ToString("N2").PadLeft(colunas - rotuloSubtotal.Length, ' ');

            // "Taxa 10%" is padded with dots to 14 characters and followed by ":", giving 15
            // characters, the same width as "Valor Subtotal:" and "Valor Total...:", so the values
            // line up at column 48.
            var rotuloTaxa = $"Taxa {taxa.ToString("0.##")}%".PadRight(14, '.') + ":";
            var valueTaxa = acrescimo.ToString("N2").PadLeft(colunas - rotuloSubtotal.Length, ' ');

            var rotuloTotal = "Valor Total...:";
            var valueTotalGeral = totalGeral.ToString("N2").PadLeft(colunas - rotuloTotal.Length, ' ');

            bytes.AddRange(EscPos.Text("\n\n"));
            bytes.AddRange(EscPos.Text(rotuloSubtotal + valueTotal));
            if(taxa > 0) { bytes.AddRange(EscPos.Text(rotuloTaxa + valueTaxa)); }
            bytes.AddRange(EscPos.BoldOn);
            bytes.AddRange(EscPos.Text(rotuloTotal + valueTotalGeral));
            bytes.AddRange(EscPos.BoldOff);
            // Ten blank lines are fed before the full cut.
            bytes.AddRange(EscPos.FeedLines(10));
            bytes.AddRange(EscPos.CutFull);



            Impressora.SendBytes(bytes.ToArray(), "TSTISAT");
        }
    }
}
