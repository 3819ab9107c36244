/*
 * Builds an ACBr NotaFiscal for an NFC-e from a stored sale. GerarIni checks company data, draws
 * the random numeric code, and loads the sale's items and payments before it fills the
 * identification, issuer, recipient and totals groups. Loading items works out each item's
 * discount, surcharge, ICMS, PIS, COFINS and IBS/CBS values and adds them into instance fields.
 * The totals group then reads those fields, so the loaders must run before the note's initializer.
 * The sale-level discount is split across items in proportion to their net value, and the last
 * item with a base takes the remainder.
 */
using ACBrLib.Core.DFe;
using ACBrLib.Core.NFe;
using ACBrLib.NFe;
using SylaTro.DAL;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SylaTro.Models.Sqlite;

namespace SylaTro.Fiscal
{
    /// <summary>
    /// Holds one sale and the running totals its items produce. The accumulators are never reset
    /// between calls to GerarIni, so each call adds onto what earlier calls summed.
    /// </summary>
    public class NFCe
    {
        /// <summary>
        /// Sum of each item's gross value, which is quantity times unit price rounded to cents,
        /// before any discount. It becomes the note's vProd.
        /// </summary>
        decimal totalVenda; 
        /// <summary>
        /// Sum of the per-item discounts, covering both the item's own discount and its share of
        /// the sale discount. It becomes the note's vDesc.
        /// </summary>
        decimal vDesc;
        /// <summary>
        /// Sum of the per-item surcharge shares written as vOutro. Once at least one item has
        /// loaded, it equals the sale's acrescim, because the last item absorbs the rounding
        /// remainder.
        /// </summary>
        decimal vAcre;
        decimal desconto;
        decimal descontoTotal;
        /// <summary>
        /// Surcharge still left to spread. It starts at the sale's acrescim, shrinks by each item's
        /// share, and is zero after the last item.
        /// </summary>
        decimal acrescim;
        /// <summary>
        /// The ICMS value and base are summed only over items whose ICMS code is 00, 10, 20 or 90.
        /// </summary>
        decimal vIcmsTotal;
        decimal vBcTotal;
        /// <summary>
        /// Sum of all payment values, added while the payments load.
        /// </summary>
        decimal pagTotal;
        /// <summary>
        /// PIS and COFINS totals. Items whose PIS CST is 04 to 09 are left out of both.
        /// </summary>
        decimal vPisTotal;
        decimal vCofTotal;

        // Reforma tributária: acumuladores do IBSCBSTot (NT 2025.002)
        decimal vCbsTotal;
        /// <summary>
        /// Sums of per-item IBS values, each already rounded to cents, so the note totals match the
        /// sum of the items.
        /// </summary>
        decimal vIbsMunTotal;
        decimal vIbsUfTotal;
        /// <summary>
        /// Sum of the IBS/CBS item bases. An item adds its net total only when it has a nonzero
        /// effective CBS or IBS rate.
        /// </summary>
        decimal vBcIbsCbs;

        decimal vTotTrib;   // soma dos vTotTrib dos itens -> total/vTotTrib

        /// <summary>
        /// Source sale. Its id selects the stored items and payments, and its cpf, liquido,
        /// desconto, acrescim and poracre feed the note directly.
        /// </summary>
        TSLV010 venda;

        /// <summary>
        /// Seeds the discount and surcharge fields from the sale. Accumulators not set here, such
        /// as the PIS, COFINS and IBS/CBS totals, start at zero as default field values.
        /// </summary>
        public NFCe(TSLV010 venda) 
        {
            this.venda = venda;
            this.totalVenda = 0m;
            this.vDesc = 0m;
            this.vAcre = 0m;
            this.descontoTotal = venda.desconto;
            this.desconto = venda.desconto;
            this.vIcmsTotal = 0m;
            this.vBcTotal = 0m;
            this.pagTotal = 0m;
            this.acrescim = venda.acrescim;
            this.vTotTrib = 0m;
        }

        // Converte o valor do cadastro em número, falhando de forma clara se estiver vazio ou nao numerico
        private static int ExigirNumero(string valor, string nomeCampo)
        {
            int resultado;
            // A null value is treated as empty and surrounding spaces are ignored. So " 3 " yields
            // 3, while "" or "3a" throw with the field name in the message.
            if (!int.TryParse((valor ?? "").Trim(), out resultado))
                throw new InvalidOperationException("Não foi possível emitir a NFC-e: " + nomeCampo + " está vazio ou inválido (\"" + valor + "\").");
            return resultado;
        }

        // Gera o código numérico da chave de acesso (1 a 99999998) com gerador criptográfico
        private static int GerarCodigoNumerico()
        {
            byte[] bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            // The modulo maps the unsigned value to 0..99999997, and adding 1 shifts it to
            // 1..99999998, which always fits in an int. For example, a raw value of 99999998 gives
            // 0 and then 1.
            return (int)(BitConverter.ToUInt32(bytes, 0) % 99999998u) + 1;
        }

        public NotaFiscal GerarIni(int numeroCupom)
        {
            DateTime current_date = DateTime.Now;
            int codigoUFEmitente = 35;

            // Falls back to 35 when the company's UF code is empty or not numeric, instead of
            // failing the way CRT and municipality do below.
            if (int.TryParse(Program.empresa.coduf, out int coduf))
                codigoUFEmitente = coduf;
       
            // A new code is drawn on every call, so two notes built from the same sale get
            // different codes.
            int cNF = GerarCodigoNumerico();

            // CRT e código do município são obrigatórios; falha antes de montar a nota se estiverem vazios ou inválidos
            int regimeTributario = ExigirNumero(Program.empresa.crt, "CRT (regime tributário) da empresa");
            int codMunicipioEmitente = ExigirNumero(Program.empresa.codmun, "código do município (IBGE) da empresa");

            // Products and payments load first because the Total group below reads the fields
            // these loaders fill. Building the note before them would write zeros.
            List<ProdutoNFe> produtosIni = CarregarProdutos();
            List<PagamentoNFe> pagamentosIni = CarregarPagamentos();

            // A value of 0 selects production, and any other value selects homologation.
            int ambienteFiscal = Program.cfg.ambientefiscal;
            // The note's vNF comes from the sale's stored liquido rather than being recomputed
            // from the products, discounts and surcharges.
            var nota = new NotaFiscal()
            {
                Identificacao =
                {
                    nNF = numeroCupom,
                    cNF = cNF,
                    Serie = Program.cfg.serie.ToString(),
                    natOp = "Venda de Mercadoria",
                    indPag = 0,
                    modelo = ACBrLib.Core.NFe.ModeloNFe.moNFCe,
                    dhEmi = current_date,
                    tpNF = ACBrLib.Core.NFe.TipoNFe.tnSaida,
                    finNFe = ACBrLib.NFe.FinalidadeNFe.fnNormal,
                    idDest = ACBrLib.NFe.DestinoOperacao.doInterna,
                    indFinal = ACBrLib.NFe.ConsumidorFinal.cfConsumidorFinal,
                    indPres = ACBrLib.NFe.PresencaComprador.pcPresencial,
                    tpImp = ACBrLib.Core.NFe.TipoDANFE.tiNFCe,
                    tpAmb = (ambienteFiscal == 0 ? ACBrLib.Core.DFe.TipoAmbiente.taProducao : ACBrLib.Core.DFe.TipoAmbiente.taHomologacao),
                    tpEmis = ACBrLib.Core.DFe.TipoEmissao.teNormal, //normal
                    cUF = codigoUFEmitente,
                    verProc = "Cynenia 2.0",
                },
                Emitente =
                {
                    CNPJCPF = Program.empresa.empcnpj,
                    xNome = Program.empresa.empnom,
                    xFant = Program.empresa.empnom,
                    IE = Program.empresa.empie,
                    CRT = (ACBrLib.Core.NFe.CRT)regimeTributario,
                    xLgr = Program.empresa.empend,
                    nro = Program.empresa.empnum,
                    xBairro = Program.empresa.empbai,
                    cMun = codMunicipioEmitente,
                    xMun = Program.empresa.empcidade,
                    UF = Program.empresa.empest,
                    CEP = Program.empresa.empcep,
                },
                Destinatario =
                {
                    //Passar CPF se identificado
                    CNPJCPF = venda.cpf,
                    xNome = "",
                    indIEDest = ACBrLib.Core.DFe.IndicadorIE.inNaoContribuinte,
                },
                Total =
                {
                    vBC = vBcTotal,
                    vICMS = vIcmsTotal,
                    vProd = totalVenda,
                    vDesc = vDesc,
                    vIPI = 0m,
                    vPIS = vPisTotal,
                    vCOFINS = vCofTotal,
                    vOutro = vAcre,
                    vNF = venda.liquido,
                    vTotTrib = vTotTrib,    // total aproximado de tributos (Lei 12.741)
                    IBSCBSTot =             // Reforma tributária: totais de IBS/CBS da nota (NT 2025.002)
                    {
                        gIBS =
                        {
                            vIBS = decimal.Round(vIbsMunTotal + vIbsUfTotal, 2),    // total do IBS
                            gIBSUF = { vIBSUF = vIbsUfTotal },                      // total do IBS estadual
                            gIBSMun = { vIBSMun = vIbsMunTotal },                   // total do IBS municipal
                        },
                        vBCIBSCBS = vBcIbsCbs,                  // base de calculo total do IBS/CBS
                        gCBS = { vCBS = vCbsTotal },            // total da CBS
                    },
                },
                Transportador =
                {
                    modFrete = ACBrLib.NFe.ModalidadeFrete.mfSemFrete
                },
            };

            // Items and payments are appended after the initializer, in the order the data layer
            // returned them.
            nota.Produtos.AddRange(produtosIni);
            nota.Pagamentos.AddRange(pagamentosIni);

            return nota;
        }

        private List<ProdutoNFe> CarregarProdutos()
        {
            List<TSLV011> produtos = VendaDAL.BuscarProdutos(venda.id);
            // The trimmed CRT decides whether each item's ICMS code is sent as CST ("3") or as
            // CSOSN ("1"). Any other CRT sends both as 0.
            string crt = Program.empresa.crt.Trim();

            List<ProdutoNFe> produtosNFe = new List<ProdutoNFe>();
            // This runs before the loop overwrites item.total, so the sale discount is spread over
            // each item's original net value.
            List<decimal> descontosPorItem = CalcularDescontosVenda(produtos);

            for (int contador = 0; contador < produtos.Count; contador++)
            {
                TSLV011 item = produtos[contador];
                // The stored cst holds the origin in its first character and the ICMS code in the
                // rest. For example, "000" gives origin "0" and code "00", and "0102" gives "0"
                // and "102".
                string origem = item.cst.Length > 0 ? item.cst.Substring(0, 1) : "";
                string cstIcms = item.cst.Length > 0 ? item.cst.Substring(1) : "";
                decimal totalBruto = decimal.Round(item.quant * item.unit, 2);
                decimal valorDescontoItem = 0m;

                if (item.desconto > 0m)
                {
                    // The item's own discount is the gap between its gross value and its stored
                    // total. For example, 3 x 4.50 = 13.50 with a total of 12.00 gives 1.50.
                    decimal descontoRateadoPdv = decimal.Round(totalBruto - item.total, 2);
                    valorDescontoItem += descontoRateadoPdv;
                }

                // The count check guards the index. The list has one entry per product, with zero
                // where no sale discount falls.
                if (descontosPorItem.Count > contador && descontosPorItem[contador] > 0m)
                {
                    valorDescontoItem += descontosPorItem[contador];
                }

                if (valorDescontoItem > 0m)
                {
                    vDesc += valorDescontoItem;
                }

                // Overwrites the item's total with its net value, which every tax base below uses.
                // For example, a gross of 13.50 minus 1.50 of its own discount and 0.30 of sale
                // discount gives 11.70.
                item.total = decimal.Round(totalBruto - valorDescontoItem, 2);
                totalVenda += totalBruto;

                // soma os valores aproximados de tributos (vem do IBPT gravado na venda)
                vTotTrib += item.vibpt;

                // The surcharge is split by the sale's percentage applied to each item's gross
                // value, and acrescim counts down what is still left to spread. On the last item,
                // the remainder, positive or negative, is added. For example, a surcharge of 1.00 at
                // 10% on items of 3.33 and 6.67 gives 0.33 and 0.67, with nothing left over.
                decimal valorOutros = decimal.Round(totalBruto * (venda.poracre / 100m), 2);
                acrescim -= valorOutros;

                // When the percentage shares do not add up to acrescim, the last item absorbs the
                // difference. For example, with poracre 0 and an acrescim of 2.00, the whole 2.00
                // lands on the last item.
                if ((contador + 1) >= produtos.Count && acrescim != 0m)
                {
                    valorOutros += acrescim;
                    acrescim = 0m;
                }

                vAcre += valorOutros;

                // Only these ICMS codes produce a base and a value. For other codes, such as CSOSN
                // values under CRT 1, both stay zero.
                bool codTribIcms = cstIcms == "00" || cstIcms == "20" || cstIcms == "90" || cstIcms == "10";

                // The base is the net total, reduced by pRedBC when set, and it is not rounded.
                // For example, a total of 100.00 with a 40% reduction gives 60.00. A zero ICMS
                // rate gives a zero base.
                decimal vBcIcms = codTribIcms && item.aliicms > 0m ? (item.reducao > 0 ? item.total - (item.total * (item.reducao / 100m)) : item.total) : 0m;
                decimal vIcm = 0m;

                if (codTribIcms)
                {
                    // decimal.Round defaults to banker's rounding, so a midpoint goes to the even
                    // cent. For example, 60.00 at 18% gives 10.80, while 0.125 would round to
                    // 0.12.
                    vIcm = decimal.Round(vBcIcms * (item.aliicms / 100m), 2);
                    vIcmsTotal += vIcm;
                    vBcTotal += vBcIcms;
                }

                // CST de PIS 04 a 09 não somam nos totais de PIS e COFINS
                bool cstPisOutros = item.cstpis == "04" || item.cstpis == "05" || item.cstpis == "06" || item.cstpis == "07" || item.cstpis == "08" || item.cstpis == "09";

                // The PIS base is the net total only when a PIS rate is set, and the ICMS value is
                // taken out of it when ICMS has a base. For example, a total of 100.00 with ICMS
                // of 18.00 at 1.65% gives a base of 82.00 and PIS of 1.35.
                decimal vbpis = item.ppis > 0m ? item.total : 0m;
                decimal vPis = 0m;

                if (item.ppis > 0m)
                {
                    if (vBcIcms > 0m)
                    {
                        vbpis -= vIcm;
                    }

                    vPis = decimal.Round(vbpis * (item.ppis / 100m), 2);
                }

                // Items with PIS CST 04 to 09 still carry their computed values on the item but
                // are left out of the note total.
                if (!cstPisOutros)
                {
                    vPisTotal += vPis;
                }

                // The COFINS base follows the same rule as PIS: the net total when a rate is set,
                // minus the ICMS value when ICMS has a base.
                decimal vBcofins = item.pcof > 0m ? item.total : 0m;
                decimal vcof = 0m;

                if (item.pcof > 0m)
                {
                    if (vBcIcms > 0m)
                    {
                        vBcofins -= vIcm;
                    }

                    vcof = decimal.Round(vBcofins * (item.pcof / 100m), 2);
                }

                // The COFINS total is gated by the PIS CST, not by cstcof.
                if (!cstPisOutros)
                {
                    vCofTotal += vcof;
                }

                // Reforma tributária: alíquotas/redutor/base do IBS e CBS (NT 2025.002)
                decimal alicbs  = item.alicbs  > 0m ? item.alicbs  : 0m;
                // Rates that are zero or negative are treated as zero before reductions apply.
                decimal  aliIbsUF = item.ibsuf  > 0m ? item.ibsuf  : 0m;
                decimal  aliIbsMun = item.ibsmun > 0m ? item.ibsmun : 0m;

                // Reductions turn nominal rates into effective ones. For example, a CBS rate of
                // 0.9 with a 60% reduction becomes 0.36. The single IBS reduction applies to both
                // the state and the municipal parts.
                if (item.redalicbs > 0m) alicbs  *= 1.0m - item.redalicbs / 100m;
                if (item.redaliibs > 0m) aliIbsUF *= 1.0m - item.redaliibs / 100m;
                if (item.redaliibs > 0m) aliIbsMun *= 1.0m - item.redaliibs / 100m;

                // A 100% reduction on every rate makes all effective rates zero, so the item
                // contributes no IBS/CBS base.
                decimal vBcIbsCbsItem = (alicbs != 0m || aliIbsMun != 0m || aliIbsUF != 0m)
                                          ? item.total : 0m;
                vBcIbsCbs += vBcIbsCbsItem;

                decimal vCbs      = 0m;
                decimal vIbsUfItem = 0m;
                decimal vIbsMunItem = 0m;

                // Each value is rounded to cents per item. For example, a base of 11.70 at an
                // effective 0.36 gives 0.04212, which becomes 0.04.
                if (alicbs != 0m)    vCbs      = decimal.Round(vBcIbsCbsItem * (alicbs      / 100m), 2);
                if (aliIbsUF != 0m) vIbsUfItem = decimal.Round(vBcIbsCbsItem * (aliIbsUF / 100m), 2);
                if (aliIbsMun != 0m) vIbsMunItem = decimal.Round(vBcIbsCbsItem * (aliIbsMun / 100m), 2);

                vCbsTotal    += vCbs;
                vIbsUfTotal  += vIbsUfItem;
                vIbsMunTotal += vIbsMunItem;

                // vProd carries the gross value, with discount and surcharge reported separately
                // in vDesc and vOutro. The rate fields in IBSCBS carry the item's nominal rates,
                // while the values come from the effective ones.
                ProdutoNFe pNFe = new ProdutoNFe
                {
                    cProd = item.codprod.ToString(),
                    cEAN = "SEM GTIN",
                    xProd = item.descricao,
                    NCM = item.ncm,
                    CFOP = item.cfop,
                    uCom = item.unidade,
                    qCom = item.quant,
                    vUnCom = item.unit,
                    qTrib = item.quant,
                    vUnTrib = item.unit,
                    vProd = totalBruto,
                    cEANTrib = "SEM GTIN",
                    uTrib = item.unidade,
                    vDesc = valorDescontoItem,
                    vOutro = valorOutros,
                    vTotTrib = item.vibpt,   // valor aproximado tributos do item (IBPT)
                    indTot = ACBrLib.NFe.IndicadorTotal.itSomaTotalNFe,
                    cBenef = item.cbenef,
                    ICMS =
                    {
                        orig = ConversorFiscalAcbr.ConverterOrigem(origem),
                        CST = crt == "3" ? ConversorFiscalAcbr.ConverterCstIcms(cstIcms) : 0,
                        CSOSN = crt == "1" ? ConversorFiscalAcbr.ConverterCsosn(cstIcms) : 0,
                        modBCST = ACBrLib.NFe.DeterminacaoBaseIcmsST.dbisMargemValorAgregado,
                        vBC = vBcIcms,
                        vICMS = vIcm,
                        pICMS = item.aliicms,
                        pRedBC = item.reducao,
                    },
                    PIS =
                    {
                        CST = ConversorFiscalAcbr.ConverterCstPis(item.cstpis),
                        vBC = vbpis,
                        pPIS = item.ppis,
                        vPIS = vPis,
                    },
                    COFINS =
                    {
                        CST = ConversorFiscalAcbr.ConverterCstCofins(item.cstcof),
                        vBC = vBcofins,
                        pCOFINS = item.pcof,
                        vCOFINS = vcof,
                    },
                    // Reforma tributária: grupo IBSCBS do item (NT 2025.002)
                    IBSCBS =
                    {
                        CST = ConversorFiscalAcbr.ConverterCstIbsCbs(item.cstcbs),
                        cClassTrib = item.cclasstrib,
                        gIBSCBS =
                        {
                            vBC = vBcIbsCbsItem,
                            vIBS = decimal.Round(vIbsUfItem + vIbsMunItem, 2),      // vIBS = vIBSUF + vIBSMun
                            gIBSMun =
                            {
                                pIBSMun = item.ibsmun,      // Aliquota do IBS municipal
                                vIBSMun = vIbsMunItem       // Valor do IBS municipal
                            },
                            gIBSUF =
                            {
                                pIBSUF = item.ibsuf,        // Aliquota do IBS estadual
                                vIBSUF = vIbsUfItem,        // Valor do IBS estadual
                            },
                            gCBS =
                            {
                                pCBS = item.alicbs,         // Aliquota da CBS
                                vCBS = vCbs                 // Valor da CBS
                            }
                        }
                    },
                };

                // CST 200 (alíquota reduzida): informa o percentual de redução e a alíquota efetiva de IBS e CBS
                if (item.cstcbs.Trim() == "200")
                {
                    // Only CST 200 gets the reductions and effective rates written out, so items
                    // with other CSTs report just the nominal rates.
                    pNFe.IBSCBS.gIBSCBS.gIBSMun.pRedAliq = item.redaliibs;
                    pNFe.IBSCBS.gIBSCBS.gIBSMun.pAliqEfet = aliIbsMun;
                    pNFe.IBSCBS.gIBSCBS.gIBSUF.pRedAliq = item.redaliibs;
                    pNFe.IBSCBS.gIBSCBS.gIBSUF.pAliqEfet = aliIbsUF;
                    pNFe.IBSCBS.gIBSCBS.gCBS.pRedAliq = item.redalicbs;
                    pNFe.IBSCBS.gIBSCBS.gCBS.pAliqEfet = alicbs;
                }

                if (!string.IsNullOrEmpty(item.codanp))
                {
                    // A non-empty codanp that is not an integer stops the whole note with an
                    // exception. An empty or null codanp skips the fuel group entirely.
                    if (int.TryParse(item.codanp, out int codanp))
                        pNFe.Combustivel.cProdANP = codanp;
                    else
                        throw new Exception("CODANP inválido");

                    pNFe.Combustivel.descANP = item.descanp;
                    // The consumption UF is always the company's own state.
                    pNFe.Combustivel.UFCons = Program.empresa.empest;
                    pNFe.Combustivel.pGLP = item.pglp;
                    pNFe.Combustivel.pGNi = item.pgni;
                    pNFe.Combustivel.pGNn = item.pgnn;
                    pNFe.Combustivel.CODIF = item.codif;
                    pNFe.Combustivel.vPart = item.vpart;
                    
                    if (item.alicide > 0m)
                    {
                        // CIDE is the gross value times the base and rate percentages, and it is
                        // not rounded. For example, a gross of 200.00 with a 50% base and a 10%
                        // rate gives 10.00.
                        decimal cide = totalBruto * (item.bccide / 100m) * (item.alicide / 100m);
                        pNFe.Combustivel.CIDE.qBCprod = item.bccide;
                        pNFe.Combustivel.CIDE.vAliqProd = item.alicide;
                        pNFe.Combustivel.CIDE.vCIDE = cide;
                    }
                }

                // Items are added in loop order, so each ProdutoNFe stays aligned with the sale's
                // item order and with the discount shares.
                produtosNFe.Add(pNFe);
            }

            return produtosNFe;
        }

        /// <summary>
        /// Returns one sale-discount share per product, at the same index as its product. The first
        /// pass sets each base to gross minus the item's own discount, clamped to 0..gross. The
        /// rounded sale discount is then split, each step dividing what remains by the base not yet
        /// processed, so rounding drift carries forward to later items.
        /// </summary>
        private List<decimal> CalcularDescontosVenda(List<TSLV011> produtos)
        {
            List<decimal> descontos = new List<decimal>();
            List<decimal> bases = new List<decimal>();
            decimal totalBase = 0m;

            for (int i = 0; i < produtos.Count; i++)
            {
                descontos.Add(0m);

                TSLV011 item = produtos[i];
                decimal totalBruto = decimal.Round(item.quant * item.unit, 2);
                decimal descontoItem = 0m;

                if (item.desconto > 0m)
                {
                    descontoItem = decimal.Round(totalBruto - item.total, 2);

                    if (descontoItem < 0m)
                        descontoItem = 0m;

                    if (descontoItem > totalBruto)
                        descontoItem = totalBruto;
                }

                decimal baseRateio = decimal.Round(totalBruto - descontoItem, 2);

                if (baseRateio < 0m)
                    baseRateio = 0m;

                bases.Add(baseRateio);
                totalBase += baseRateio;
            }

            // With no sale discount, or no positive base, every share stays zero.
            if (venda.desconto <= 0m || totalBase <= 0m)
                return descontos;

            decimal descontoRestante = decimal.Round(venda.desconto, 2);

            // The discount is capped at the sum of bases. For example, a 50.00 discount on bases
            // totaling 40.00 is cut to 40.00.
            if (descontoRestante > totalBase)
                descontoRestante = totalBase;

            decimal baseRestante = totalBase;

            for (int i = 0; i < bases.Count; i++)
            {
                decimal baseRateio = bases[i];

                // Items with a zero base keep a share of 0 and leave both remainders unchanged.
                if (baseRateio <= 0m)
                    continue;

                decimal descontoRateio;

                if (EhUltimoItemComBase(bases, i))
                {
                    descontoRateio = descontoRestante;
                }
                else
                {
                    // For example, 1.00 over three bases of 3.00 gives 0.33 first. The second
                    // share is 0.67 x 3/6 = 0.335, which rounds to 0.34. The last item takes the
                    // remaining 0.33, so the shares sum to 1.00.
                    descontoRateio = decimal.Round(descontoRestante * (baseRateio / baseRestante), 2);
                }

                // A share never exceeds its own base or drops below zero.
                if (descontoRateio > baseRateio)
                    descontoRateio = baseRateio;

                if (descontoRateio < 0m)
                    descontoRateio = 0m;

                descontos[i] = descontoRateio;
                descontoRestante -= descontoRateio;
                baseRestante -= baseRateio;
            }

            return descontos;
        }

        /// <summary>
        /// True when no later entry has a positive base. Zero-base items after the index don't
        /// count, so the remainder goes to the last item that can absorb it.
        /// </summary>
        private bool EhUltimoItemComBase(List<decimal> bases, int indice)
        {
            for (int i = indice + 1; i < bases.Count; i++)
            {
                if (bases[i] > 0m)
                    return false;
            }

            return true;
        }

        private List<PagamentoNFe> CarregarPagamentos()
        {
            // Every stored payment becomes one PagamentoNFe, and its value is added to pagTotal.
            List<TSLV010B> pagamentos = VendaDAL.BuscarPagamentos(venda.id);
            List<PagamentoNFe> pagamentosNFe = new List<PagamentoNFe>();

            foreach (TSLV010B pagamento in pagamentos)
            {
                pagTotal += pagamento.valor;

                // An empty or null fsat defaults to "01". Otherwise the code is trimmed before
                // being converted and compared.
                string codigoPagamento = string.IsNullOrEmpty(pagamento.fsat) ? "01" : pagamento.fsat.Trim();
                // An ndia of 0 marks the payment as immediate, and any other value as deferred.
                // Change is stored as an absolute value, so a troco of -5.00 is reported as 5.00.
                PagamentoNFe pagamentoNFe = new PagamentoNFe
                {
                    tPag = ConversorFiscalAcbr.ConverterFormaPagamento(codigoPagamento),
                    vPag = pagamento.valor,
                    indPag = pagamento.ndia == 0 ? ACBrLib.NFe.IndicadorPagamento.ipVista : ACBrLib.NFe.IndicadorPagamento.ipPrazo,
                    xPag = "",
                    vTroco = Math.Abs(pagamento.troco),
                };

                // Any code other than "01" carries integration data: authorization, acquirer and
                // receiver CNPJ, card brand, and a terminal id padded to three digits. For
                // example, terminal 7 becomes "007".
                if (codigoPagamento != "01")
                {
                    pagamentoNFe.cAut = pagamento.codautorizacao;
                    pagamentoNFe.CNPJ = pagamento.cnpjcredenciadoranfce;
                    pagamentoNFe.CNPJReceb = pagamento.cnpjrecebedor;
                    pagamentoNFe.idTermPag = Program.cfg.TerminalNumero().ToString().PadLeft(3, '0');
                    pagamentoNFe.tBand = ConversorFiscalAcbr.ConverterBandeiraCartao(pagamento.bandeiranfce);
                    pagamentoNFe.tpIntegra = ACBrLib.NFe.TpIntegra.tiPagIntegrado;
                }

                // Code "99" replaces the empty xPag with the payment's own description.
                if (codigoPagamento == "99")
                {
                    pagamentoNFe.xPag = pagamento.descricao;
                }

                pagamentosNFe.Add(pagamentoNFe);
            }

            return pagamentosNFe;
        }
    }
}
