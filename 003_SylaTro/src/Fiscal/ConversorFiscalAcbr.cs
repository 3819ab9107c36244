/*
 * Converts code strings read from fiscal data into ACBrLib NFe enumerations: card brand, payment
 * form, goods origin, the ICMS, PIS, COFINS and IBS/CBS CST codes, and CSOSN. Each public
 * converter first passes its input through NormalizarCodigo, which strips every non-digit
 * character and left-pads the result with zeros to the width that converter's cases use. The
 * converter then matches that result in a switch. Empty or digit-free input always throws. An
 * unmatched code throws in every converter except ConverterBandeiraCartao, which falls back to
 * bcNaoInformado. The class holds no state, so calls may come in any order.
 */
using ACBrLib.Core.DFe;
using ACBrLib.NFe;
using System;

namespace SylaTro.Fiscal
{
    /// <summary>
    /// Every failure is reported as a plain System.Exception whose message quotes the raw input, so
    /// callers cannot catch a narrower exception type.
    /// </summary>
    public static class ConversorFiscalAcbr
    {
        /// <summary>
        /// Example: "1" becomes "01" and maps to bcVisa, and "V-07" keeps only "07" and maps to
        /// bcHipercard. Padding never shortens, so "001" stays three characters, matches no case
        /// and yields bcNaoInformado.
        /// </summary>
        public static BandeiraCartao ConverterBandeiraCartao(string tBand)
        {
            string codigo = NormalizarCodigo("Bandeira Cartão", tBand, 2);

            switch (codigo)
            {
                case "01": return BandeiraCartao.bcVisa;
                case "02": return BandeiraCartao.bcMasterCard;
                case "03": return BandeiraCartao.bcAmericanExpress;
                case "04": return BandeiraCartao.bcSorocred;
                case "05": return BandeiraCartao.bcDinersClub;
                case "06": return BandeiraCartao.bcElo;
                case "07": return BandeiraCartao.bcHipercard;
                case "08": return BandeiraCartao.bcAura;
                case "09": return BandeiraCartao.bcCabal;
                case "10": return BandeiraCartao.bcAlelo;
                case "11": return BandeiraCartao.bcBanesCard;
                case "12": return BandeiraCartao.bcCalCard;
                case "13": return BandeiraCartao.bcCredz;
                case "14": return BandeiraCartao.bcDiscover;
                case "15": return BandeiraCartao.bcGoodCard;
                case "16": return BandeiraCartao.bcGreenCard;
                case "17": return BandeiraCartao.bcHiper;
                case "18": return BandeiraCartao.bcJcb;
                case "19": return BandeiraCartao.bcMais;
                case "20": return BandeiraCartao.bcMaxVan;
                case "21": return BandeiraCartao.bcPolicard;
                case "22": return BandeiraCartao.bcRedeCompras;
                case "23": return BandeiraCartao.bcSemParar;
                case "24": return BandeiraCartao.bcStoreCard;
                case "25": return BandeiraCartao.bcTrousdcard;
                case "26": return BandeiraCartao.bcUplan;
                case "27": return BandeiraCartao.bcValeCard;
                case "99": return BandeiraCartao.bcOutros;
                // Unknown codes do not throw here, unlike in the other converters; only empty or
                // digit-free input, rejected earlier by NormalizarCodigo, raises an exception.
                default: return BandeiraCartao.bcNaoInformado;
            }
        }

        /// <summary>
        /// Codes 06 to 09 and 23 to 89 have no case, so they throw like any other unlisted value;
        /// "3" pads to "03" and gives fpCartaoCredito.
        /// </summary>
        public static FormaPagamento ConverterFormaPagamento(string tPag)
        {
            string codigo = NormalizarCodigo("Forma de Pagamento", tPag, 2);

            switch (codigo)
            {
                case "01": return FormaPagamento.fpDinheiro;
                case "02": return FormaPagamento.fpCheque;
                case "03": return FormaPagamento.fpCartaoCredito;
                case "04": return FormaPagamento.fpCartaoDebito;
                case "05": return FormaPagamento.fpCreditoLoja;
                case "10": return FormaPagamento.fpValeAlimentacao;
                case "11": return FormaPagamento.fpValeRefeicao;
                case "12": return FormaPagamento.fpValePresente;
                case "13": return FormaPagamento.fpValeCombustivel;
                case "14": return FormaPagamento.fpDuplicataMercantil;
                case "15": return FormaPagamento.fpBoletoBancario;
                case "16": return FormaPagamento.fpDepositoBancario;
                case "17": return FormaPagamento.fpPagamentoInstantaneoPix;
                case "18": return FormaPagamento.fpTransferenciaCarteiraDigital;
                case "19": return FormaPagamento.fpProgramaFidelidade;
                case "20": return FormaPagamento.fpPagamentoInstantaneoPixEstatico;
                case "21": return FormaPagamento.fpCrediarioProprio;
                case "22": return FormaPagamento.fpValeCB;
                case "90": return FormaPagamento.fpSemPagamento;
                case "99": return FormaPagamento.fpOutro;
                default:
                    // The message quotes the raw tPag rather than the normalized code, so it shows
                    // exactly what the caller passed, letters included.
                    throw new Exception("Forma de Pagamento inválida. Valor recebido: '" + ValorParaMensagem(tPag) + "'.");
            }
        }

        /// <summary>
        /// With width 1 the padding never changes a non-empty string, so only a single digit from 0
        /// to 8 can match; "00" or "9" reaches the default and throws.
        /// </summary>
        public static OrigemMercadoria ConverterOrigem(string origem)
        {
            string codigo = NormalizarCodigo("Origem ICMS", origem, 1);

            switch (codigo)
            {
                case "0": return OrigemMercadoria.oeNacional;
                case "1": return OrigemMercadoria.oeEstrangeiraImportacaoDireta;
                case "2": return OrigemMercadoria.oeEstrangeiraAdquiridaBrasil;
                case "3": return OrigemMercadoria.oeNacionalMaisDe40;
                case "4": return OrigemMercadoria.oeNacionalProdutiva;
                case "5": return OrigemMercadoria.oeNacionalMenosDe40;
                case "6": return OrigemMercadoria.oeEstrangeiraImportacaoDiretaSemSimilar;
                case "7": return OrigemMercadoria.oeEstrangeiraAdquiridaBrasilSemSimilar;
                case "8": return OrigemMercadoria.oeNacionalConteudoImportacaoSuperior70;
                default:
                    throw new Exception("Origem ICMS inválida. Valor recebido: '" + ValorParaMensagem(origem) + "'.");
            }
        }

        /// <summary>
        /// Example: "0" pads to "00" and returns cst00, while a three-digit value such as "102"
        /// stays three characters and throws, so callers must choose between this converter and
        /// ConverterCsosn themselves.
        /// </summary>
        public static CSTIcms ConverterCstIcms(string cst)
        {
            string codigo = NormalizarCodigo("CST ICMS", cst, 2);

            switch (codigo)
            {
                case "00": return CSTIcms.cst00;
                case "10": return CSTIcms.cst10;
                case "20": return CSTIcms.cst20;
                case "30": return CSTIcms.cst30;
                case "40": return CSTIcms.cst40;
                case "41": return CSTIcms.cst41;
                case "50": return CSTIcms.cst50;
                case "51": return CSTIcms.cst51;
                case "60": return CSTIcms.cst60;
                case "70": return CSTIcms.cst70;
                case "90": return CSTIcms.cst90;
                default:
                    throw new Exception("CST ICMS inválido. Valor recebido: '" + ValorParaMensagem(cst) + "'.");
            }
        }

        /// <summary>
        /// Width 3 means "101" matches directly and "1.01" or "101 " normalize to it; a two-digit
        /// "10" pads to "010" and throws.
        /// </summary>
        public static CSOSNIcms ConverterCsosn(string csosn)
        {
            string codigo = NormalizarCodigo("CSOSN ICMS", csosn, 3);

            switch (codigo)
            {
                case "101": return CSOSNIcms.csosn101;
                case "102": return CSOSNIcms.csosn102;
                case "103": return CSOSNIcms.csosn103;
                case "201": return CSOSNIcms.csosn201;
                case "202": return CSOSNIcms.csosn202;
                case "203": return CSOSNIcms.csosn203;
                case "300": return CSOSNIcms.csosn300;
                case "400": return CSOSNIcms.csosn400;
                case "500": return CSOSNIcms.csosn500;
                case "900": return CSOSNIcms.csosn900;
                default:
                    throw new Exception("CSOSN ICMS inválido. Valor recebido: '" + ValorParaMensagem(csosn) + "'.");
            }
        }

        /// <summary>
        /// Only the listed codes map; gaps such as 10 to 48 or 76 to 97 throw. Example: "1" pads to
        /// "01" and returns pis01.
        /// </summary>
        public static CSTPIS ConverterCstPis(string cstPis)
        {
            string codigo = NormalizarCodigo("CST PIS", cstPis, 2);

            switch (codigo)
            {
                case "01": return CSTPIS.pis01;
                case "02": return CSTPIS.pis02;
                case "03": return CSTPIS.pis03;
                case "04": return CSTPIS.pis04;
                case "05": return CSTPIS.pis05;
                case "06": return CSTPIS.pis06;
                case "07": return CSTPIS.pis07;
                case "08": return CSTPIS.pis08;
                case "09": return CSTPIS.pis09;
                case "49": return CSTPIS.pis49;
                case "50": return CSTPIS.pis50;
                case "51": return CSTPIS.pis51;
                case "52": return CSTPIS.pis52;
                case "53": return CSTPIS.pis53;
                case "54": return CSTPIS.pis54;
                case "55": return CSTPIS.pis55;
                case "56": return CSTPIS.pis56;
                case "60": return CSTPIS.pis60;
                case "61": return CSTPIS.pis61;
                case "62": return CSTPIS.pis62;
                case "63": return CSTPIS.pis63;
                case "64": return CSTPIS.pis64;
                case "65": return CSTPIS.pis65;
                case "66": return CSTPIS.pis66;
                case "67": return CSTPIS.pis67;
                case "70": return CSTPIS.pis70;
                case "71": return CSTPIS.pis71;
                case "72": return CSTPIS.pis72;
                case "73": return CSTPIS.pis73;
                case "74": return CSTPIS.pis74;
                case "75": return CSTPIS.pis75;
                case "98": return CSTPIS.pis98;
                case "99": return CSTPIS.pis99;
                default:
                    throw new Exception("CST PIS inválido. Valor recebido: '" + ValorParaMensagem(cstPis) + "'.");
            }
        }

        /// <summary>
        /// Accepts the same code set as ConverterCstPis, mapped to the cof members, so the two
        /// switches can be compared line by line when either one changes.
        /// </summary>
        public static CSTCofins ConverterCstCofins(string cstCofins)
        {
            string codigo = NormalizarCodigo("CST COFINS", cstCofins, 2);

            switch (codigo)
            {
                case "01": return CSTCofins.cof01;
                case "02": return CSTCofins.cof02;
                case "03": return CSTCofins.cof03;
                case "04": return CSTCofins.cof04;
                case "05": return CSTCofins.cof05;
                case "06": return CSTCofins.cof06;
                case "07": return CSTCofins.cof07;
                case "08": return CSTCofins.cof08;
                case "09": return CSTCofins.cof09;
                case "49": return CSTCofins.cof49;
                case "50": return CSTCofins.cof50;
                case "51": return CSTCofins.cof51;
                case "52": return CSTCofins.cof52;
                case "53": return CSTCofins.cof53;
                case "54": return CSTCofins.cof54;
                case "55": return CSTCofins.cof55;
                case "56": return CSTCofins.cof56;
                case "60": return CSTCofins.cof60;
                case "61": return CSTCofins.cof61;
                case "62": return CSTCofins.cof62;
                case "63": return CSTCofins.cof63;
                case "64": return CSTCofins.cof64;
                case "65": return CSTCofins.cof65;
                case "66": return CSTCofins.cof66;
                case "67": return CSTCofins.cof67;
                case "70": return CSTCofins.cof70;
                case "71": return CSTCofins.cof71;
                case "72": return CSTCofins.cof72;
                case "73": return CSTCofins.cof73;
                case "74": return CSTCofins.cof74;
                case "75": return CSTCofins.cof75;
                case "98": return CSTCofins.cof98;
                case "99": return CSTCofins.cof99;
                default:
                    throw new Exception("CST COFINS inválido. Valor recebido: '" + ValorParaMensagem(cstCofins) + "'.");
            }
        }
        /// <summary>
        /// Width 3: "10" pads to "010" and returns cst010, while "1" pads to "001" and throws
        /// because there is no case for it.
        /// </summary>
        public static CSTIBSCBS ConverterCstIbsCbs(string cstIbsCbs)
        {
            string codigo = NormalizarCodigo("CST IBS/CBS", cstIbsCbs, 3);

            switch (codigo)
            {
                case "000":
                    return CSTIBSCBS.cst000;

                case "010":
                    return CSTIBSCBS.cst010;

                case "011":
                    return CSTIBSCBS.cst011;

                case "200":
                    return CSTIBSCBS.cst200;

                case "220":
                    return CSTIBSCBS.cst220;

                case "221":
                    return CSTIBSCBS.cst221;

                case "222":
                    return CSTIBSCBS.cst222;

                case "400":
                    return CSTIBSCBS.cst400;

                case "410":
                    return CSTIBSCBS.cst410;

                case "510":
                    return CSTIBSCBS.cst510;

                case "515":
                    return CSTIBSCBS.cst515;

                case "550":
                    return CSTIBSCBS.cst550;

                case "620":
                    return CSTIBSCBS.cst620;

                case "800":
                    return CSTIBSCBS.cst800;

                case "810":
                    return CSTIBSCBS.cst810;

                case "811":
                    return CSTIBSCBS.cst811;

                case "820":
                    return CSTIBSCBS.cst820;

                case "830":
                    return CSTIBSCBS.cst830;

                default:
                    throw new Exception("CST IBS/CBS inválido. Valor recebido: '" + ValorParaMensagem(cstIbsCbs) + "'.");
            }
        }

        /// <summary>
        /// Returns the digits of valor, left-padded with '0' to tamanho. Example:
        /// NormalizarCodigo("CST ICMS", " 4-0 ", 2) keeps "40" and returns it unchanged. PadLeft
        /// never truncates, so longer digit runs pass through untouched and must be rejected by the
        /// caller's switch. nomeCampo only labels the error message.
        /// </summary>
        private static string NormalizarCodigo(string nomeCampo, string valor, int tamanho)
        {
            string somenteNumeros = SomenteNumeros(valor);

            // SomenteNumeros returns only digits or an empty string, so this check is in effect an
            // emptiness test covering null, blank and letters-only input.
            if (string.IsNullOrWhiteSpace(somenteNumeros))
            {
                throw new Exception(nomeCampo + " vazio/inválido. Valor recebido: '" + ValorParaMensagem(valor) + "'.");
            }

            return somenteNumeros.PadLeft(tamanho, '0');
        }

        /// <summary>
        /// Copies the characters for which char.IsDigit is true into a buffer, keeping their order.
        /// The buffer is sized to valor.Length because the output can never be longer, and contador
        /// tracks how many slots are filled. char.IsDigit also accepts non-ASCII decimal digits;
        /// these survive here but match no switch case.
        /// </summary>
        private static string SomenteNumeros(string valor)
        {
            // Null or whitespace input returns empty without scanning, and NormalizarCodigo then
            // reports it as an error.
            if (string.IsNullOrWhiteSpace(valor))
            {
                return string.Empty;
            }

            char[] chars = new char[valor.Length];
            int contador = 0;

            for (int i = 0; i < valor.Length; i++)
            {
                if (char.IsDigit(valor[i]))
                {
                    chars[contador] = valor[i];
                    contador++;
                }
            }

            return new string(chars, 0, contador);
        }

        /// <summary>
        /// Keeps error messages readable when the input was null, since concatenating null would
        /// leave nothing between the quotes.
        /// </summary>
        private static string ValorParaMensagem(string valor)
        {
            if (valor == null)
            {
                return "null";
            }

            return valor;
        }
    }
}
