/*
 * Prints the closing report of a cash register session as one block of printer bytes. The two
 * reprint entry points look up the register's closing movement through CaixaDAL, and all three
 * public methods end in the private Imprimir. Imprimir checks that the movement id belongs to the
 * register, loads sales totals, payment-method totals, cash movements, receipts and counted
 * values, then lays them out section by section. The layout helpers append to the same byte list
 * and build value lines Colunas characters wide with the amount on the right. The finished list
 * goes to Impressora in a single call, so nothing is printed if any lookup or check throws first.
 */
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaTro.Impressao
{
    public static class ImpressaoFechamento
    {
        /// <summary>
        /// Paper width in characters: Separador draws this many dashes and LinhaValor pads each
        /// value line to it.
        /// </summary>
        private const int Colunas = 48;

        /// <summary>
        /// Prints the first copy for a closing movement the caller already knows. Imprimir still
        /// reloads the register's closing movement and rejects an idFechamento that does not match
        /// it.
        /// </summary>
        public static void ImprimirFechamento(TSLC004 usuario, TSM005 caixa, long idFechamento)
        {
            Imprimir(usuario, caixa, idFechamento, false);
        }

        /// <summary>
        /// Reprints from the register alone. The closing movement id comes from CaixaDAL, and when
        /// no user is found for the closing, a placeholder user is built from caixa.usu so the
        /// report still prints; for example, usu 7 gives the name "USUARIO 7".
        /// </summary>
        public static void ReimprimirFechamento(TSM005 caixa)
        {
            if (caixa == null)
                throw new ArgumentNullException(nameof(caixa));

            TSM002A movimento = CaixaDAL.BuscarMovimentoFechamento(caixa.id);

            if (movimento == null)
                throw new InvalidOperationException("Não foi encontrado um fechamento para este caixa.");

            TSLC004 usuario = CaixaDAL.BuscarUsuarioFechamento(caixa);

            if (usuario == null)
            {
                usuario = new TSLC004
                {
                    id = caixa.usu,
                    nome = "USUARIO " + caixa.usu
                };
            }

            Imprimir(usuario, caixa, movimento.id, true);
        }

        /// <summary>
        /// Reprints with a caller-supplied user. There is no placeholder here, so a null usuario is
        /// rejected by Imprimir with ArgumentNullException.
        /// </summary>
        public static void ReimprimirFechamento(TSM005 caixa, TSLC004 usuario)
        {
            if (caixa == null)
                throw new ArgumentNullException(nameof(caixa));

            TSM002A movimento = CaixaDAL.BuscarMovimentoFechamento(caixa.id);

            if (movimento == null)
                throw new InvalidOperationException("Não foi encontrado um fechamento para este caixa.");

            Imprimir(usuario, caixa, movimento.id, true);
        }

        /// <summary>
        /// Validates the inputs and loads every figure before any byte is built, then writes the
        /// sections in a fixed order and sends them. The reimpressao flag only changes the heading
        /// and the job name.
        /// </summary>
        private static void Imprimir(TSLC004 usuario, TSM005 caixa, long idFechamento, bool reimpressao)
        {
            if (usuario == null)
                throw new ArgumentNullException(nameof(usuario));

            if (caixa == null)
                throw new ArgumentNullException(nameof(caixa));

            TSM002A movimento = CaixaDAL.BuscarMovimentoFechamento(caixa.id);

            // The closing movement is looked up again from the register, so an id belonging to
            // another register's closing is refused.
            if (movimento == null || movimento.id != idFechamento)
                throw new InvalidOperationException("O movimento de fechamento informado não pertence a este caixa.");

            List<TotCaixa> conferidos = CaixaDAL.BuscarValoresConferidos(idFechamento);

            // A closing without counted values throws here instead of printing an empty VALORES
            // CONFERIDOS section.
            if (conferidos.Count == 0)
                throw new InvalidOperationException("Os valores conferidos deste fechamento não foram encontrados.");

            // The terminal recorded on the movement is used for both the queries and the header.
            // Only a blank value falls back to this machine's configured terminal.
            string terminal = string.IsNullOrWhiteSpace(movimento.cont)
                ? Program.cfg.terminal
                : movimento.cont;

            List<TotCaixa> totaisVenda = CaixaDAL.TotalVendaCaixa(caixa);

            List<MovCaixa> movimentacoes = CaixaDAL.MovimentacoesCaixa(caixa, terminal);

            // The two TotaisCaixa calls differ only in the third flag: this one feeds
            // FINALIZADORAS and the next one feeds SALDO EM CAIXA.
            List<TotCaixa> finalizadoras = CaixaDAL.TotaisCaixa(caixa, false, false, terminal);

            List<TotCaixa> saldoCaixa = CaixaDAL.TotaisCaixa(caixa, false, true, terminal);

            TotCaixa recebimentos = CaixaDAL.RecebimentosCaixa(caixa, terminal);

            // Takes the movement's emission time first, then the register's closing date, then the
            // current time, so the header always has a date.
            DateTime dataHoraFechamento = movimento.emissao ?? caixa.dataf ?? DateTime.Now;

            List<byte> bytes = new List<byte>();

            bytes.AddRange(EscPos.Init);
            bytes.AddRange(EscPos.AlignCenter);
            bytes.AddRange(EscPos.Text("\n"));
            bytes.AddRange(EscPos.Text(Program.empresa?.empnom + "\n"));
            bytes.AddRange(EscPos.BoldOn);
            bytes.AddRange(EscPos.Text(reimpressao ? "REIMPRESSAO DE FECHAMENTO\n" : "FECHAMENTO DE CAIXA\n"));
            bytes.AddRange(EscPos.BoldOff);

            bytes.AddRange(EscPos.Text("Caixa " + terminal + "\n"));
            bytes.AddRange(EscPos.Text("Usuario " + Texto(usuario.nome) + "\n"));
            bytes.AddRange(EscPos.Text(
                "Data " + dataHoraFechamento.ToString("dd/MM/yyyy") +
                " - Hora " + dataHoraFechamento.ToString("HH:mm:ss") + "\n"
            ));

            bytes.AddRange(EscPos.Text(
                "Caixa #" + caixa.id +
                " - Movimento #" + idFechamento + "\n"
            ));

            bytes.AddRange(EscPos.AlignLeft);

            Separador(bytes);

            bytes.AddRange(EscPos.BoldOn);
            // Sales lines read named rows from totaisVenda by case-insensitive description. A
            // missing row prints 0.00, and its quantity prints as 000.
            LinhaValor(
                bytes,
                "VENDA BRUTA",
                ObterTotal(totaisVenda, "bruto")
            );
            bytes.AddRange(EscPos.BoldOff);

            LinhaValor(
                bytes,
                "Cancelamentos (" + ObterQuantidade(totaisVenda, "cancelamentos").ToString("000") + ")",
                ObterTotal(totaisVenda, "cancelamentos")
            );

            LinhaValor(
                bytes,
                "Descontos (" + ObterQuantidade(totaisVenda, "descontos").ToString("000") + ")",
                ObterTotal(totaisVenda, "descontos")
            );

            bytes.AddRange(EscPos.BoldOn);
            LinhaValor(
                bytes,
                "VENDA LIQUIDA",
                ObterTotal(totaisVenda, "liquido")
            );
            bytes.AddRange(EscPos.BoldOff);

            LinhaValor(
                bytes,
                "Recebimentos (" + recebimentos.count.ToString("000") + ")",
                recebimentos.total
            );

            Titulo(bytes, "FINALIZADORAS");

            foreach (TotCaixa item in finalizadoras)
            {
                LinhaValor(
                    bytes,
                    Texto(item.descricao) + " (" + item.count.ToString("000") + ")",
                    item.total
                );
            }

            Separador(bytes);

            // The sub-total is the sum of the payment-method rows listed above; for example,
            // 600.00 + 280.00 = 880.00.
            decimal subtotalFinalizadoras = finalizadoras.Sum(i => i.total);

            LinhaValor(
                bytes,
                "SUB-TOTAL ==>",
                subtotalFinalizadoras
            );

            Titulo(bytes, "MOVIMENTACOES");

            // Only codes 3 and 4 are listed one by one, each as a date-and-type line followed by
            // its note and amount. A movement without an emission date prints dashes. Code 2 is
            // not listed here but is summed below as the opening amount.
            foreach (MovCaixa mov in movimentacoes.Where(i => i.codmov == 3 || i.codmov == 4))
            {
                string tipo = mov.codmov == 3 ? "Suplemento" : "Sangria";

                string emissao = mov.emissao == null
                    ? "--/--/---- --:--"
                    : mov.emissao.Value.ToString("dd/MM/yyyy HH:mm");

                bytes.AddRange(EscPos.Text(Ajustar(emissao + " " + tipo, Colunas) + "\n"));

                LinhaValor(
                    bytes,
                    Texto(mov.obs),
                    mov.vlr
                );
            }

            decimal abertura = movimentacoes.Where(i => i.codmov == 2).Sum(i => i.vlr);
            decimal suplemento = movimentacoes.Where(i => i.codmov == 3).Sum(i => i.vlr);
            decimal sangria = movimentacoes.Where(i => i.codmov == 4).Sum(i => i.vlr);
            // Withdrawals subtract: an opening of 100 plus a supplement of 50 minus a withdrawal
            // of 30 gives 120, and with 880 from payment methods the register total is 1000.
            // Movements with any other code affect neither figure.
            decimal totalMovimentacoes = abertura + suplemento - sangria;
            decimal totalCaixa = subtotalFinalizadoras + totalMovimentacoes;

            bytes.AddRange(EscPos.Text("\n"));
            LinhaValor(bytes, "Abertura..:", abertura);
            LinhaValor(bytes, "Suplemento:", suplemento);
            LinhaValor(bytes, "Sangria...:", sangria);

            Separador(bytes);

            LinhaValor(
                bytes,
                "TOTAL ==>",
                totalCaixa
            );

            Titulo(bytes, "SALDO EM CAIXA");

            foreach (TotCaixa item in saldoCaixa)
            {
                LinhaValor(
                    bytes,
                    Texto(item.descricao),
                    item.total
                );
            }

            Separador(bytes);

            LinhaValor(
                bytes,
                "TOTAL ==>",
                totalCaixa
            );

            Titulo(bytes, "VALORES CONFERIDOS");

            // Counted rows print their valor field rather than total, and the section total sums
            // those same values.
            foreach (TotCaixa item in conferidos)
            {
                LinhaValor(
                    bytes,
                    Texto(item.descricao),
                    item.valor
                );
            }

            Separador(bytes);

            decimal totalConferido = conferidos.Sum(i => i.valor);

            LinhaValor(
                bytes,
                "TOTAL ==>",
                totalConferido
            );

            Titulo(bytes, "DETALHES");

            LinhaValor(
                bytes,
                "Total Caixa.......:",
                totalCaixa
            );

            LinhaValor(
                bytes,
                "Valor Fechamento..:",
                totalConferido
            );

            // A positive result means more was counted than expected. For example, 950 counted
            // against a total of 1000 prints -50.00.
            LinhaValor(
                bytes,
                "Diferenca Caixa...:",
                totalConferido - totalCaixa
            );

            bytes.AddRange(EscPos.Text("\n"));
            bytes.AddRange(EscPos.BoldOn);
            bytes.AddRange(EscPos.Text("* Formas de pagamento a prazo nao contabilizam nos valores recebidos.\n"));
            bytes.AddRange(EscPos.BoldOff);

            bytes.AddRange(EscPos.FeedLines(6));
            bytes.AddRange(EscPos.CutFull);

            // The job name handed to SendBytes tells a first print from a reprint.
            string tarefa = reimpressao
                ? "Reimpressao de fechamento"
                : "Fechamento de caixa";

            Impressora.SendBytes(
                bytes.ToArray(),
                tarefa
            );
        }

        /// <summary>
        /// Returns the total of the first row whose descricao matches case-insensitively, or 0 when
        /// none matches. Any later duplicate rows are ignored.
        /// </summary>
        private static decimal ObterTotal(IEnumerable<TotCaixa> itens, string descricao)
        {
            TotCaixa encontrado = itens.FirstOrDefault(i =>
                string.Equals(
                    i.descricao,
                    descricao,
                    StringComparison.OrdinalIgnoreCase
                )
            );

            if (encontrado != null)
                return encontrado.total;

            return 0;
        }

        /// <summary>
        /// Same lookup as ObterTotal, but returns the row's count, again 0 when nothing matches.
        /// </summary>
        private static int ObterQuantidade(IEnumerable<TotCaixa> itens, string descricao)
        {
            TotCaixa encontrado = itens.FirstOrDefault(i =>
                string.Equals(
                    i.descricao,
                    descricao,
                    StringComparison.OrdinalIgnoreCase
                )
            );

            if (encontrado != null)
                return encontrado.count;

            return 0;
        }

        /// <summary>
        /// Prints the section heading in bold, after an empty line.
        /// </summary>
        private static void Titulo(List<byte> bytes, string titulo)
        {
            bytes.AddRange(EscPos.BoldOn);
            bytes.AddRange(EscPos.Text("\n" + titulo + "\n"));
            bytes.AddRange(EscPos.BoldOff);
        }

        private static void Separador(List<byte> bytes)
        {
            bytes.AddRange(EscPos.Text(new string(
                '-',
                Colunas
            ) + "\n"));
        }

        /// <summary>
        /// Writes one line: description on the left, amount formatted with N2 on the right. For
        /// example, 1234.5 formats to 8 characters such as 1,234.50 or 1.234,50 depending on the
        /// current culture, so the description is cut to 48 - 8 - 1 = 39 characters and "TOTAL
        /// ==&gt;" (9 characters) gets 48 - 9 - 8 = 31 spaces. Both Max(1, ...) guards keep at
        /// least one description character and one space, so an oversized amount makes the line
        /// longer than Colunas instead of overlapping the text.
        /// </summary>
        private static void LinhaValor(
            List<byte> bytes,
            string descricao,
            decimal valor
        )
        {
            string texto = valor.ToString("N2");

            string esquerda = Ajustar(
                descricao,
                Math.Max(
                    1,
                    Colunas - texto.Length - 1
                )
            );

            int espacos = Math.Max(
                1,
                Colunas - esquerda.Length - texto.Length
            );

            bytes.AddRange(EscPos.Text(
                esquerda +
                new string(' ', espacos) +
                texto + "\n"
            ));
        }

        /// <summary>
        /// Turns null into an empty string, replaces line breaks with spaces and trims the edges
        /// before truncating to tamanho, so a multi-line note stays on one printed line.
        /// </summary>
        private static string Ajustar(
            string texto,
            int tamanho = Colunas
        )
        {
            texto = Texto(texto)
                .Replace("\r", " ")
                .Replace("\n", " ")
                .Trim();

            if (texto.Length > tamanho)
                return texto.Substring(0, tamanho);

            return texto;
        }

        /// <summary>
        /// Turns null into an empty string so that concatenation and the calls and Length checks in
        /// Ajustar work on null text.
        /// </summary>
        private static string Texto(string texto)
        {
            return texto ?? "";
        }
    }
}
