/*
 * Builds ESC/POS byte sequences for thermal receipts and hands them to Impressora.SendBytes with a
 * job name. The receipts are sale coupons, cancellation coupons, a credit payment receipt and two
 * promissory-note layouts. Each public entry point either asks ConfirmacaoImpressao.PodeImprimir
 * or validates its input, then assembles a List<byte>. The two coupons share
 * MontarCabecalhoEmpresa and MontarLinhasProdutos, and every document ends with FinalizarDocumento
 * for the feed and the cut. Company data comes from Program.empresa, and installment and client
 * data come from VendaDAL and ClienteDAL. Columns are aligned by padding text to NumeroColunas
 * characters.
 */
using SylaTro.DAL;
using SylaTro.Impressao;
using SylaTro.Models.Sqlite;
using SylaTro.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaTro.Impressao
{
    public static class ImpressaoNFCE
    {
        #region Campos e Constantes

        /// <summary>
        /// Line width the padding arithmetic targets: a label plus a left-padded value adds up to
        /// exactly 64, so lines without "\n" rely on wrapping at that width. For example, "Valor
        /// Total R$" has 14 characters, so its value is padded to 50.
        /// </summary>
        private const int NumeroColunas = 64;

        #endregion

        #region Cupom de Venda

        /// <summary>
        /// Trims the barcode, then reprints it as a number when the whole text parses as a long,
        /// which drops leading zeros ("00123" becomes "123"). Null becomes empty, and non-numeric
        /// text or text too long for a long is printed trimmed but otherwise unchanged.
        /// </summary>
        private static string CodigoBarrasImpressao(string codbarras)
        {
            string digitos = (codbarras ?? "").Trim();
            if (long.TryParse(digitos, out long valor))
                return valor.ToString();
            return digitos;
        }
        /// <summary>
        /// Nothing is built if the user declines. Otherwise the full coupon gets 7 feed lines and a
        /// cut and is sent once. Null arguments throw ArgumentNullException from MontarCupomVenda,
        /// only after the user has confirmed.
        /// </summary>
        public static void ImprimirNfce(TSLV010 venda, List<TSLV011> produtos, List<TSLV010B> pagamentos)
        {
            if (!ConfirmacaoImpressao.PodeImprimir("Deseja imprimir o cupom?"))
                return;

            var bytes = MontarCupomVenda(venda, produtos, pagamentos);
            FinalizarDocumento(bytes, 7);
            Impressora.SendBytes(bytes.ToArray(), "Cupom de venda");
        }

        #endregion

        #region Cupom de Cancelamento

        /// <summary>
        /// Same confirm, build, finalize and send sequence as ImprimirNfce, using the cancellation
        /// layout, which has no payment section.
        /// </summary>
        public static void ImprimirCancelamento(TSLV010 venda, List<TSLV011> produtos)
        {
            if (!ConfirmacaoImpressao.PodeImprimir("Deseja imprimir o cupom de cancelamento?"))
                return;

            var bytes = MontarCupomCancelamento(venda, produtos);
            FinalizarDocumento(bytes, 7);
            Impressora.SendBytes(bytes.ToArray(), "Cupom de cancelamento");
        }

        #endregion

        #region Prazo

        /// <summary>
        /// Prints one centered receipt without a confirmation prompt and without selecting the
        /// smaller font. The total uses "C2", the current culture's currency format. Each account
        /// is listed by code and emission date; recemiss.Value throws InvalidOperationException for
        /// an account without that date.
        /// </summary>
        public static void ComprovantePagamentoPrazo(List<TSM003> contas, decimal total, TSLC001 cliente)
        {
            var bytes = new List<byte>();

            bytes.AddRange(EscPos.Init);
            bytes.AddRange(EscPos.AlignCenter);

            bytes.AddRange(EscPos.Text("Recebimento do(a) Sr.(a)\n"));
            bytes.AddRange(EscPos.Text(cliente.clinom + "\n\n"));

            bytes.AddRange(EscPos.Text("A Quantia de " + total.ToString("C2") + "\n\n"));
            bytes.AddRange(EscPos.Text("Referente a\n\n"));

            foreach (var c in contas)
            {
                bytes.AddRange(EscPos.Text(
                    c.reccod + "  " +
                    c.recemiss.Value.ToString("dd/MM/yyyy") + "\n"));
            }

            bytes.AddRange(EscPos.Text("\n"));
            // The long date takes its month name from the current culture. The company name that
            // follows has no newline, so it is directly followed by the 10 feed lines.
            bytes.AddRange(EscPos.Text(
                Program.empresa.empcidade + ", " +
                DateTime.Now.ToString("d 'de' MMMM 'de' yyyy") + "\n"));

            bytes.AddRange(EscPos.Text(Program.empresa.empnom ?? ""));

            FinalizarDocumento(bytes, 10);
            Impressora.SendBytes(bytes.ToArray(), "Comprovante de Pagamento");
        }

        /// <summary>
        /// When the sale has no credit installments, BuscarDadosPrazo returns null and nothing is
        /// printed. The note builder already appends the feed and the cut, so the bytes are sent as
        /// they are, once per copy.
        /// </summary>
        public static void ComprovantePrazoModelo1(TSLV010 venda, int via)
        {
            ValidarVendaEVias(venda, via);

            var dadosPrazo = BuscarDadosPrazo(venda);
            if (dadosPrazo == null)
                return;

            var bytes = MontarComprovantePrazoModelo1(dadosPrazo);
            ImprimirVias(bytes, via, "Comprovante a prazo - modelo 1");
        }

        /// <summary>
        /// Products and payments are reloaded from VendaDAL by sale id. The promissory section is
        /// appended to the unfinished coupon, and FinalizarDocumento runs once after it, so the
        /// single cut falls below the signature. Every copy is identical.
        /// </summary>
        public static void ComprovantePrazoModelo2(TSLV010 venda, int via)
        {
            ValidarVendaEVias(venda, via);

            var dadosPrazo = BuscarDadosPrazo(venda);
            if (dadosPrazo == null)
                return;

            var produtos = VendaDAL.BuscarProdutos(venda.id);
            var pagamentos = VendaDAL.BuscarPagamentos(venda.id);

            var bytes = MontarCupomVenda(venda, produtos, pagamentos);
            AdicionarDadosPrazoModelo2(bytes, venda, dadosPrazo);
            FinalizarDocumento(bytes, 10);

            ImprimirVias(bytes, via, "Comprovante a prazo - modelo 2");
        }
        /// <summary>
        /// Init resets the printer, so this must write the first bytes of a coupon. It leaves the
        /// smaller font and left alignment active for the product lines that follow. The bold
        /// company name shares its line with the CNPJ.
        /// </summary>
        private static void MontarCabecalhoEmpresa(List<byte> bytes, DateTime dataVenda)
        {
            var emp = Program.empresa;

            bytes.AddRange(EscPos.Init);
            bytes.AddRange(EscPos.FontMenor);
            bytes.AddRange(EscPos.AlignCenter);

            bytes.AddRange(EscPos.Text("\n"));

            bytes.AddRange(EscPos.Text("CNPJ: " + FormatarCpfCnpj(emp.empcnpj) + " "));
            bytes.AddRange(EscPos.BoldOn);
            bytes.AddRange(EscPos.Text(emp.empnom));
            bytes.AddRange(EscPos.BoldOff);
            bytes.AddRange(EscPos.Text("\n"));
            bytes.AddRange(EscPos.Text(
                emp.empend + ", " +
                emp.empnum + " " +
                emp.empbai + " " +
                emp.empcidade + "\n"));
            bytes.AddRange(EscPos.Text("I.E.: " + emp.empie + "\n"));
            bytes.AddRange(EscPos.Text(dataVenda.ToString("dd/MM/yyyy HH:mm:ss") + "\n\n"));
            bytes.AddRange(EscPos.AlignLeft);
        }
        /// <summary>
        /// The totals are passed by ref so the caller's running discount and tax include every
        /// item. The header is 50 characters, so "Vlr Total" is padded to 14 to fill 64 columns.
        /// Each item takes two lines, plus a discount line when it has one.
        /// </summary>
        private static void MontarLinhasProdutos(List<byte> bytes, List<TSLV011> produtos, ref decimal descontoTotal, ref decimal vibptTotal)
        {
            string headerProd = "#   Codigo   Descricao    Qtde    UN     Vlr Unit.";
            string headerValor = "Vlr Total".PadLeft(NumeroColunas - headerProd.Length, ' ');

            bytes.AddRange(EscPos.Text(headerProd + headerValor));

            for (int i = 0; i < produtos.Count; i++)
            {
                var item = produtos[i];
                vibptTotal += item.vibpt;
                string unidade = string.IsNullOrWhiteSpace(item.unidade) ? "UN" : item.unidade;

                // The quantity is left-justified in 16 columns, followed by six spaces, the unit,
                // " X " and the unit price. With unit "UN" and a 4-character price the line is 33
                // characters long, so the item total is padded to 31.
                string linhaProduto =
                    item.quant.ToString().PadRight(16, ' ') +
                    "      " +
                    unidade +
                    "   X " +
                    item.unit.ToString("N2");

                string valorTotalProduto =
                    item.total.ToString("N2")
                    .PadLeft(NumeroColunas - linhaProduto.Length, ' ');

                // The item number is zero-padded to three digits (the first item prints "001"),
                // followed by the normalized barcode and the description.
                bytes.AddRange(EscPos.Text(
                    (i + 1).ToString().PadLeft(3, '0') +
                    " " +
                    CodigoBarrasImpressao(item.codbarras) +
                    " " +
                    item.descricao + "\n"));

                bytes.AddRange(EscPos.Text(linhaProduto + valorTotalProduto));

                // A discount line appears only for a positive item discount. The value is printed
                // negated and padded to 20, and only these positive discounts add to
                // descontoTotal.
                if (item.desconto > 0)
                {
                    bytes.AddRange(EscPos.Text(
                        "Desconto" +
                        (item.desconto * -1).ToString("N2").PadLeft(20, ' ') +
                        "\n"));

                    descontoTotal += item.desconto;
                }
            }
        }
        /// <summary>
        /// Throws ArgumentNullException for null arguments before anything is built. The fiscal
        /// block is printed only when autorizado is 1 and cupom is non-empty, and each protocol
        /// line only when its text is non-empty. The cancellation time printed is the time of
        /// printing. The method ends with FontMenor selected again after the banner.
        /// </summary>
        private static List<byte> MontarCupomCancelamento(TSLV010 venda, List<TSLV011> produtos)
        {
            if (venda == null)
                throw new ArgumentNullException(nameof(venda));
            if (produtos == null)
                throw new ArgumentNullException(nameof(produtos));

            // Sale date precedence: data, then datacupom, then the current time.
            DateTime dataVenda = venda.data ?? venda.datacupom ?? DateTime.Now;

            var bytes = new List<byte>();

            MontarCabecalhoEmpresa(bytes, dataVenda);

            decimal descontoTotal = 0;
            decimal vibptTotal = 0;

            MontarLinhasProdutos(bytes, produtos, ref descontoTotal, ref vibptTotal);

            bytes.AddRange(EscPos.AlignCenter);
            bytes.AddRange(EscPos.Text("\n"));

            bytes.AddRange(EscPos.BoldOn);
            // The sequence number is the sale id zero-padded to six digits: id 42 prints "000042".
            bytes.AddRange(EscPos.Text("Seq N° " + venda.id.ToString().PadLeft(6, '0') + "\n"));
            bytes.AddRange(EscPos.BoldOff);

            if (venda.autorizado == 1 && !string.IsNullOrEmpty(venda.cupom))
            {
                bytes.AddRange(EscPos.Text(
                    "NFC-e n° " + venda.cupom +
                    " Série " + venda.seriefiscal.ToString().PadLeft(3, '0') + "\n"));

                if (!string.IsNullOrEmpty(venda.protfiscal))
                {
                    bytes.AddRange(EscPos.Text(
                        "Protocolo de Autorização: " +
                        venda.protfiscal + "\n"));
                }

                if (!string.IsNullOrEmpty(venda.protcanc))
                {
                    bytes.AddRange(EscPos.Text(
                        "Protocolo de Cancelamento: " +
                        venda.protcanc + "\n"));
                }
            }

            bytes.AddRange(EscPos.Text(
                "Data da Venda " + dataVenda.ToString("dd/MM/yyyy HH:mm:ss") + "\n"));

            bytes.AddRange(EscPos.Text(
                "Data do Cancelamento " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "\n\n"));

            // The banner is printed in the normal font, and the smaller font is selected again
            // afterwards.
            bytes.AddRange(EscPos.FontNormal);

            bytes.AddRange(EscPos.BoldOn);
            bytes.AddRange(EscPos.Text("*** CUPOM DE CANCELAMENTO ***\n"));
            bytes.AddRange(EscPos.Text("SEM VALOR FISCAL\n"));
            bytes.AddRange(EscPos.BoldOff);

            bytes.AddRange(EscPos.FontMenor);

            return bytes;
        }
        /// <summary>
        /// Writes the header, items, totals, payment table, change and consumer identification. It
        /// then writes a non-fiscal sequence block when autorizado is not 1, and otherwise the
        /// access key, NFC-e number, protocol, QR code and tax total. It does not feed or cut,
        /// which lets model 2 append the promissory note before finalizing.
        /// </summary>
        private static List<byte> MontarCupomVenda(
            TSLV010 venda,
            List<TSLV011> produtos,
            List<TSLV010B> pagamentos)
        {
            if (venda == null)
                throw new ArgumentNullException(nameof(venda));
            if (produtos == null)
                throw new ArgumentNullException(nameof(produtos));
            if (pagamentos == null)
                throw new ArgumentNullException(nameof(pagamentos));

            DateTime dataVenda = venda.data ?? venda.datacupom ?? DateTime.Now;
            // The authorization date reverses the sale date's precedence and prefers datacupom.
            DateTime dataAutorizacao = venda.datacupom ?? venda.data ?? DateTime.Now;
            var bytes = new List<byte>();
            MontarCabecalhoEmpresa(bytes, dataVenda);


            decimal descontoTotal = 0;
            decimal vibptTotal = 0;
            MontarLinhasProdutos(bytes, produtos, ref descontoTotal, ref vibptTotal);

            // The sale-level discount is added on top of the item discounts. The "Desconto Total"
            // line is printed only when the sum is positive.
            if (venda.desconto > 0)
                descontoTotal += venda.desconto;

            string linhaValorTotal = "Valor Total R$";
            string valorTotalFormatado =
                venda.bruto.ToString("N2")
                .PadLeft(NumeroColunas - linhaValorTotal.Length, ' ');

            string linhaDescontoTotal = "Desconto Total";
            string descontoTotalFormatado =
                (descontoTotal * -1).ToString("N2")
                .PadLeft(NumeroColunas - linhaDescontoTotal.Length, ' ');

            string linhaValorAPagar = "Valor a Pagar R$";
            string valorAPagarFormatado =
                venda.liquido.ToString("N2")
                .PadLeft(NumeroColunas - linhaValorAPagar.Length, ' ');
            decimal totalTroco = 0;
            bytes.AddRange(EscPos.Text("\n"));
            bytes.AddRange(EscPos.Text(linhaValorTotal + valorTotalFormatado));

            if (descontoTotal > 0)
                bytes.AddRange(EscPos.Text(linhaDescontoTotal + descontoTotalFormatado));

            bytes.AddRange(EscPos.BoldOn);
            bytes.AddRange(EscPos.Text(linhaValorAPagar + valorAPagarFormatado));
            bytes.AddRange(EscPos.BoldOff);

            bytes.AddRange(EscPos.Text("\n"));

            string headerForma = "FORMA DE PAGAMENTO";
            string headerPago = "VALOR PAGO R$";
            string headerLinha =
                headerForma +
                headerPago.PadLeft(NumeroColunas - headerForma.Length, ' ');

            bytes.AddRange(EscPos.Text(headerLinha));

            // Change is summed as absolute values over all payments and printed once, only when
            // nonzero. A null description counts as empty, and the value is padded to the full 64
            // columns. A description longer than 64 characters makes the width negative, and
            // PadLeft throws ArgumentOutOfRangeException.
            foreach (var item in pagamentos)
            {
                if (item.troco != 0)
                    totalTroco += Math.Abs(item.troco);

                string desc = item.descricao ?? string.Empty;
                string valorPago =
                    item.valor.ToString("N2")
                    .PadLeft(NumeroColunas - desc.Length, ' ');

                // A full-width line wraps on its own, as the header above.
                bytes.AddRange(EscPos.Text(desc + valorPago));
            }

            if (totalTroco != 0)
            {
                // "Troco:" has 6 characters, so the amount is right-aligned in 58.
                bytes.AddRange(EscPos.Text("Troco:" + totalTroco.ToString("N2").PadLeft(NumeroColunas - 6)));
            }

            // Bold stays on from here. The blocks below turn it off for each value and back on for
            // the next label.
            bytes.AddRange(EscPos.AlignCenter);
            bytes.AddRange(EscPos.BoldOn);
            
            bytes.AddRange(EscPos.Text("\n"));

            if (!string.IsNullOrEmpty(venda.cpf))
            {
                // The label is chosen from the raw text length: exactly 11 characters gives "CPF"
                // and any other length gives "CNPJ". The mask itself is applied by
                // FormatarCpfCnpj.
                string tipoDocumento =
                    venda.cpf.Length == 11 ? "CPF" : "CNPJ";

                bytes.AddRange(EscPos.Text(
                    "CONSUMIDOR - " +
                    tipoDocumento +
                    " " +
                    FormatarCpfCnpj(venda.cpf) + "\n\n"));
            }
            else
            {
                bytes.AddRange(EscPos.Text(
                    "CONSUMIDOR - NÃO INDENTIFICADO\n\n"));
            }
            
            // Unauthorized sales print only the sequence number and sale date, with no trailing
            // newline before the final feed.
            if (venda.autorizado != 1)
            {
                bytes.AddRange(EscPos.Text(
                    "Seq N° " +
                    venda.id.ToString().PadLeft(6, '0') + "\n"));

                bytes.AddRange(EscPos.Text("Data da Venda "));
                bytes.AddRange(EscPos.BoldOff);

                bytes.AddRange(EscPos.Text(
                    dataVenda.ToString("dd/MM/yyyy HH:mm:ss")));
            }
            else
            {
                bytes.AddRange(EscPos.AlignCenter);

                // The qrcode text is printed under the access-key label and rendered again as a QR
                // image further down. Both are skipped when it is empty.
                if (!string.IsNullOrEmpty(venda.qrcode))
                {
                    bytes.AddRange(EscPos.Text(
                        "Consulte pela Chave de Acesso em\n"));
                    bytes.AddRange(EscPos.BoldOff);

                    bytes.AddRange(EscPos.Text(venda.qrcode + "\n\n"));
                    bytes.AddRange(EscPos.BoldOn);
                }

                bytes.AddRange(EscPos.Text(
                    "NFC-e n° " + venda.cupom +
                    " Série " +
                    venda.seriefiscal.ToString().PadLeft(3, '0') + "\n"));

                bytes.AddRange(EscPos.Text("Protocolo de Autorização: "));
                bytes.AddRange(EscPos.BoldOff);
                bytes.AddRange(EscPos.Text(venda.protfiscal + "\n"));
                bytes.AddRange(EscPos.BoldOn);

                bytes.AddRange(EscPos.Text("Data Autorização: "));
                bytes.AddRange(EscPos.BoldOff);
                bytes.AddRange(EscPos.Text(
                    dataAutorizacao.ToString("dd/MM/yyyy HH:mm:ss") + "\n\n"));

                if (!string.IsNullOrEmpty(venda.qrcode))
                {
                    bytes.AddRange(
                        EscPos.QrCode(
                            venda.qrcode,
                            4));
                }

                // The tax total from the items is printed in "C2" only when positive.
                if (vibptTotal > 0)
                {
                    bytes.AddRange(EscPos.BoldOff);
                    bytes.AddRange(EscPos.Text("\n\n"));

                    bytes.AddRange(EscPos.Text(
                        "Tributos Totais Incidentes(Lei Federal 12.741/12): " +
                        vibptTotal.ToString("C2")));
                }
            }
            return bytes;
        }
        #endregion

        #region Comprovantes de Prazo

        /// <summary>
        /// Builds a standalone note and finalizes it here with 10 lines and a cut. Its date and
        /// time are those of printing, not of the sale. It lists each installment, then a dashed
        /// rule, a right-aligned grand total and a signature block showing only the client's
        /// street.
        /// </summary>
        private static List<byte> MontarComprovantePrazoModelo1(DadosComprovantePrazo dadosPrazo)
        {
            var emp = Program.empresa;
            var bytes = new List<byte>();

            bytes.AddRange(EscPos.Init);
            bytes.AddRange(EscPos.FontMenor);
            bytes.AddRange(EscPos.AlignCenter);

            bytes.AddRange(EscPos.Text("\n"));
            bytes.AddRange(EscPos.Text("NOTA PROMISSORIA\n"));
            bytes.AddRange(EscPos.Text("REPUBLICA FEDERATIVA DO BRASIL\n"));

            var hoje = DateTime.Now;

            bytes.AddRange(EscPos.Text(
                "Data: " + hoje.ToString("dd/MM/yyyy") +
                "    Hora: " + hoje.ToString("HH:mm:ss") + "\n"));

            bytes.AddRange(EscPos.Text(
                "PAGAREI POR ESTA NOTA PROMISSORIA DO DEVIDO VCTO O VALOR DEVIDO A " +
                emp.empnom + "\n\n"));

            bytes.AddRange(EscPos.AlignLeft);

            foreach (var item in dadosPrazo.Prazos)
            {
                // Emission prefers recemiss over recpreve, and a missing due date falls back to
                // now.
                var emissao = item.recemiss ?? item.recpreve ?? DateTime.Now;
                var vencimento = item.recvenci ?? item.recpreve ?? DateTime.Now;

                bytes.AddRange(EscPos.Text(
                    "EMISSAO: " + emissao.ToString("dd/MM/yyyy") +
                    "    VCTO: " + vencimento.ToString("dd/MM/yyyy") + "\n"));

                bytes.AddRange(EscPos.Text(
                    "VALOR:   " + item.recvalor.ToString("N2") + "\n"));
            }

            bytes.AddRange(EscPos.Text("\n"));
            bytes.AddRange(EscPos.Text(new string('-', NumeroColunas) + "\n"));

            // The total is the sum of recvalor over all installments. It is right-aligned to 64
            // with no newline, and the signature block starts with blank lines.
            string totalGeral = "Total Geral: " +
                dadosPrazo.Prazos.Sum(item => item.recvalor).ToString("N2");

            bytes.AddRange(EscPos.Text(totalGeral.PadLeft(NumeroColunas, ' ')));

            AdicionarEmitenteEAssinatura(
                bytes,
                dadosPrazo.Cliente,
                enderecoCompleto: false);

            FinalizarDocumento(bytes, 10);
            return bytes;
        }

        /// <summary>
        /// Appends a separator, a bold title, the installments, the total and a signature block
        /// with the full address. The emission date falls back to the sale's datacupom, then data,
        /// then now. The due date falls back to recpreve and then to that emission date.
        /// </summary>
        private static void AdicionarDadosPrazoModelo2(
            List<byte> bytes,
            TSLV010 venda,
            DadosComprovantePrazo dadosPrazo)
        {
            bytes.AddRange(EscPos.Text("\n\n"));
            bytes.AddRange(EscPos.Text(new string('-', NumeroColunas) + "\n"));
            bytes.AddRange(EscPos.AlignCenter);
            bytes.AddRange(EscPos.BoldOn);
            bytes.AddRange(EscPos.Text("NOTA PROMISSORIA\n"));
            bytes.AddRange(EscPos.BoldOff);
            bytes.AddRange(EscPos.AlignLeft);

            foreach (var item in dadosPrazo.Prazos)
            {
                var emissao = item.recemiss ?? venda.datacupom ?? venda.data ?? DateTime.Now;
                var vencimento = item.recvenci ?? item.recpreve ?? emissao;

                bytes.AddRange(EscPos.Text(
                    "EMISSAO: " + emissao.ToString("dd/MM/yyyy") +
                    "    VCTO: " + vencimento.ToString("dd/MM/yyyy") + "\n"));

                bytes.AddRange(EscPos.Text(
                    "VALOR:   " + item.recvalor.ToString("N2") + "\n"));
            }

            string totalPrazo = "TOTAL A PRAZO: " +
                dadosPrazo.Prazos.Sum(item => item.recvalor).ToString("N2");

            bytes.AddRange(EscPos.Text(
                totalPrazo.PadLeft(NumeroColunas, ' ') + "\n"));

            AdicionarEmitenteEAssinatura(
                bytes,
                dadosPrazo.Cliente,
                enderecoCompleto: true);
        }

        /// <summary>
        /// Installments are fetched by sale id, and null or empty yields null so callers print
        /// nothing. The client is looked up from the first installment's reccli only. A missing
        /// client throws InvalidOperationException, which leaves the public methods unprinted.
        /// </summary>
        private static DadosComprovantePrazo BuscarDadosPrazo(TSLV010 venda)
        {
            var prazos = VendaDAL.BuscarPrazosFinanceiro(venda.id);

            if (prazos == null || prazos.Count == 0)
                return null;

            var cliente = ClienteDAL.BuscarCliente(prazos.First().reccli);

            if (cliente == null)
                throw new InvalidOperationException("Não foi possível localizar o cliente da venda a prazo.");

            return new DadosComprovantePrazo
            {
                Prazos = prazos,
                Cliente = cliente
            };
        }

        /// <summary>
        /// A null client name prints as empty. The address is either the street alone or the
        /// comma-joined full address, depending on enderecoCompleto.
        /// </summary>
        private static void AdicionarEmitenteEAssinatura(List<byte> bytes, TSLC001 cliente, bool enderecoCompleto)
        {
            bytes.AddRange(EscPos.Text("\n\n\n"));
            bytes.AddRange(EscPos.Text("ASSINATURA:_______________________________________\n"));

            bytes.AddRange(EscPos.Text(
                "EMITENTE: " + (cliente.clinom ?? string.Empty) + "\n"));

            bytes.AddRange(EscPos.Text(
                "CPF/CNPJ: " + FormatarCpfCnpj(cliente) + "\n"));

            string endereco = enderecoCompleto
                ? MontarEnderecoCompleto(cliente)
                : (cliente.cliend ?? string.Empty);

            bytes.AddRange(EscPos.Text("ENDERECO: " + endereco + "\n"));
        }

        /// <summary>
        /// Uses clicpf when it has non-blank text, otherwise clicgc. The digits are then masked the
        /// same way as in the string overload, and any other digit count returns the chosen text
        /// unchanged.
        /// </summary>
        private static string FormatarCpfCnpj(TSLC001 cliente)
        {
            var documento = !string.IsNullOrWhiteSpace(cliente.clicpf)
                ? cliente.clicpf
                : cliente.clicgc;

            if (string.IsNullOrWhiteSpace(documento))
                return string.Empty;

            var digitos = new string(documento.Where(char.IsDigit).ToArray());

            if (digitos.Length == 11)
            {
                return digitos.Substring(0, 3) + "." +
                       digitos.Substring(3, 3) + "." +
                       digitos.Substring(6, 3) + "-" +
                       digitos.Substring(9, 2);
            }

            if (digitos.Length == 14)
            {
                return digitos.Substring(0, 2) + "." +
                       digitos.Substring(2, 3) + "." +
                       digitos.Substring(5, 3) + "/" +
                       digitos.Substring(8, 4) + "-" +
                       digitos.Substring(12, 2);
            }

            return documento;
        }

        /// <summary>
        /// Joins only the non-blank parts with ", ". A blank neighbourhood yields "street, number,
        /// city, state", and all blank yields an empty string.
        /// </summary>
        private static string MontarEnderecoCompleto(TSLC001 cliente)
        {
            var partes = new[]
            {
                cliente.cliend,
                cliente.numero,
                cliente.clibai,
                cliente.clicid,
                cliente.cliest
            }.Where(parte => !string.IsNullOrWhiteSpace(parte));

            return string.Join(", ", partes);
        }

        /// <summary>
        /// The array is built once and sent via times. The jobs are named "... - via 1 de 2", then
        /// "... - via 2 de 2".
        /// </summary>
        private static void ImprimirVias(List<byte> bytes, int via, string nomeDocumento)
        {
            var conteudo = bytes.ToArray();

            for (int i = 1; i <= via; i++)
            {
                Impressora.SendBytes(
                    conteudo,
                    nomeDocumento + " - via " + i + " de " + via);
            }
        }

        #endregion

        #region Métodos Auxiliares

        /// <summary>
        /// Pairs the installments with the client that BuscarDadosPrazo resolved. When created
        /// there, Prazos is never empty.
        /// </summary>
        private sealed class DadosComprovantePrazo
        {
            public List<TSM003> Prazos { get; set; }
            public TSLC001 Cliente { get; set; }
        }

        /// <summary>
        /// Non-digits are stripped first. Eleven digits get the 3.3.3-2 mask ("12345678901" becomes
        /// "123.456.789-01"), and fourteen get the 2.3.3/4-2 mask. Any other count returns the
        /// input unchanged, and null or blank returns empty.
        /// </summary>
        private static string FormatarCpfCnpj(string documento)
        {
            if (string.IsNullOrWhiteSpace(documento))
                return string.Empty;

            var digitos = new string(documento.Where(char.IsDigit).ToArray());

            if (digitos.Length == 11)
            {
                return digitos.Substring(0, 3) + "." +
                       digitos.Substring(3, 3) + "." +
                       digitos.Substring(6, 3) + "-" +
                       digitos.Substring(9, 2);
            }

            if (digitos.Length == 14)
            {
                return digitos.Substring(0, 2) + "." +
                       digitos.Substring(2, 3) + "." +
                       digitos.Substring(5, 3) + "/" +
                       digitos.Substring(8, 4) + "-" +
                       digitos.Substring(12, 2);
            }

            return documento;
        }

        /// <summary>
        /// This must be the last append, since anything added afterwards would print past the cut.
        /// Callers pass 7 feed lines for coupons and 10 for the other documents.
        /// </summary>
        private static void FinalizarDocumento(List<byte> bytes, int linhas)
        {
            bytes.AddRange(EscPos.FeedLines(linhas));
            bytes.AddRange(EscPos.CutFull);
        }

        /// <summary>
        /// Both checks run before any database access, so bad arguments fail without querying
        /// VendaDAL.
        /// </summary>
        private static void ValidarVendaEVias(TSLV010 venda, int via)
        {
            if (venda == null)
                throw new ArgumentNullException(nameof(venda));

            if (via <= 0)
                throw new ArgumentOutOfRangeException(nameof(via), "A quantidade de vias deve ser maior que zero.");
        }

        #endregion
    }
}
