// Substituto (stand-in) da ACBrLib: monta a chave de acesso, o XML da NFC-e 4.00 (a partir da NotaFiscal),
// o QR Code (infNFeSupl) e o evento de cancelamento.
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using ACBrLib.Core.NFe;

namespace ACBrLib.NFe
{
    internal static class GeradorXml
    {
        internal static readonly XNamespace Ns = "http://www.portalfiscal.inf.br/nfe";
        internal const string NsAssinatura = "http://www.w3.org/2000/09/xmldsig#";

        /// <summary>
        /// cUF(2) + AAMM da emissão + CNPJ(14) + modelo(2) + série(3) + número(9) + tpEmis(1) + cNF(8) + DV.
        /// </summary>
        internal static string Chave(int cUF, int cNF, int modelo, int serie, int nNF, int tpEmis, DateTime emissao, string cnpj)
        {
            string chave = cUF.ToString("00") + emissao.ToString("yyMM") + SomenteDigitos(cnpj).PadLeft(14, '0')
                + modelo.ToString("00") + serie.ToString("000") + nNF.ToString("000000000") + tpEmis + cNF.ToString("00000000");
            return chave + DigitoVerificador(chave);
        }

        // Módulo 11 com pesos 2 a 9 da direita para a esquerda; restos 0 e 1 dão dígito 0
        internal static int DigitoVerificador(string chave43)
        {
            int soma = 0;
            int peso = 2;
            for (int i = chave43.Length - 1; i >= 0; i--)
            {
                soma += (chave43[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }
            int dv = 11 - soma % 11;
            return dv >= 10 ? 0 : dv;
        }

        internal static XElement NFe(NotaFiscal nota, string chave)
        {
            var ide = nota.Identificacao;
            var emit = nota.Emitente;
            return new XElement(Ns + "NFe",
                new XElement(Ns + "infNFe", new XAttribute("versao", "4.00"), new XAttribute("Id", "NFe" + chave),
                    new XElement(Ns + "ide",
                        E("cUF", ide.cUF.ToString("00")), E("cNF", ide.cNF.ToString("00000000")), E("natOp", ide.natOp),
                        E("mod", (int)ide.modelo), E("serie", ide.Serie), E("nNF", ide.nNF), E("dhEmi", Data(ide.dhEmi)),
                        E("tpNF", (int)ide.tpNF), E("idDest", (int)ide.idDest), E("cMunFG", emit.cMun), E("tpImp", (int)ide.tpImp),
                        E("tpEmis", (int)ide.tpEmis), E("cDV", chave.Substring(chave.Length - 1)), E("tpAmb", (int)ide.tpAmb),
                        E("finNFe", (int)ide.finNFe), E("indFinal", (int)ide.indFinal), E("indPres", (int)ide.indPres),
                        E("procEmi", 0), E("verProc", ide.verProc)),
                    new XElement(Ns + "emit",
                        E("CNPJ", SomenteDigitos(emit.CNPJCPF)), E("xNome", emit.xNome), E("xFant", emit.xFant),
                        new XElement(Ns + "enderEmit",
                            E("xLgr", emit.xLgr), E("nro", emit.nro), E("xBairro", emit.xBairro), E("cMun", emit.cMun),
                            E("xMun", emit.xMun), E("UF", emit.UF), E("CEP", SomenteDigitos(emit.CEP))),
                        E("IE", emit.IE), E("CRT", (int)emit.CRT)),
                    Destinatario(nota.Destinatario),
                    nota.Produtos.Select((p, i) => Item(p, i + 1, emit.CRT)),
                    Total(nota.Total),
                    new XElement(Ns + "transp", E("modFrete", (int)nota.Transportador.modFrete)),
                    new XElement(Ns + "pag",
                        nota.Pagamentos.Select(Pagamento),
                        Opcional("vTroco", nota.Pagamentos.Sum(p => p.vTroco)))));
        }

        private static XElement Destinatario(DestinatarioNFe dest)
        {
            string documento = SomenteDigitos(dest.CNPJCPF);
            if (documento == "")
            {
                return null;
            }
            return new XElement(Ns + "dest", E(documento.Length == 11 ? "CPF" : "CNPJ", documento), E("xNome", dest.xNome),
                E("indIEDest", (int)dest.indIEDest));
        }

        private static XElement Item(ProdutoNFe p, int numero, CRT crt)
        {
            return new XElement(Ns + "det", new XAttribute("nItem", numero),
                new XElement(Ns + "prod",
                    E("cProd", p.cProd), E("cEAN", p.cEAN), E("xProd", p.xProd), E("NCM", p.NCM), E("cBenef", p.cBenef),
                    E("CFOP", p.CFOP), E("uCom", p.uCom), E("qCom", Q(p.qCom)), E("vUnCom", U(p.vUnCom)), E("vProd", V(p.vProd)),
                    E("cEANTrib", p.cEANTrib), E("uTrib", p.uTrib), E("qTrib", Q(p.qTrib)), E("vUnTrib", U(p.vUnTrib)),
                    Opcional("vDesc", p.vDesc), Opcional("vOutro", p.vOutro), E("indTot", (int)p.indTot),
                    Combustivel(p.Combustivel)),
                new XElement(Ns + "imposto",
                    E("vTotTrib", V(p.vTotTrib)),
                    Icms(p.ICMS, crt),
                    PisCofins("PIS", (int)p.PIS.CST, p.PIS.vBC, p.PIS.pPIS, p.PIS.vPIS),
                    PisCofins("COFINS", (int)p.COFINS.CST, p.COFINS.vBC, p.COFINS.pCOFINS, p.COFINS.vCOFINS),
                    IbsCbs(p.IBSCBS)));
        }

        // Regime normal (CRT 3) usa o CST; os demais, o CSOSN do Simples Nacional
        private static XElement Icms(ICMSProduto icms, CRT crt)
        {
            XElement grupo;
            if (crt == CRT.crtRegimeNormal)
            {
                int cst = (int)icms.CST;
                // Only orig, CST and the own ICMS fields are written, with modBC fixed at 3;
                // ACBrLib writes the modBC set on the item and, for CST 10, 30 and 70, the ST
                // fields that this stub leaves out.
                grupo = new XElement(Ns + (cst == 41 || cst == 50 ? "ICMS40" : "ICMS" + cst.ToString("00")),
                    E("orig", (int)icms.orig), E("CST", cst.ToString("00")),
                    icms.vBC > 0m
                        ? new[] { E("modBC", 3), Opcional("pRedBC", icms.pRedBC), E("vBC", V(icms.vBC)), E("pICMS", P(icms.pICMS)), E("vICMS", V(icms.vICMS)) }
                        : null);
            }
            else
            {
                int csosn = (int)icms.CSOSN;
                string nome = csosn == 103 || csosn == 300 || csosn == 400 ? "102" : csosn == 203 ? "202" : csosn.ToString();
                // Each Simples Nacional group gets only orig and CSOSN here; ACBrLib also writes
                // the credit fields of CSOSN 101 (pCredSN, vCredICMSSN), the ST fields of 201, 202
                // and 203, and the fields of 500 and 900.
                grupo = new XElement(Ns + ("ICMSSN" + nome), E("orig", (int)icms.orig), E("CSOSN", csosn));
            }
            return new XElement(Ns + "ICMS", grupo);
        }

        // CST 01/02: tributado pela alíquota; 04 a 09: não tributado; demais: outras operações
        private static XElement PisCofins(string tributo, int cst, decimal vBC, decimal aliquota, decimal valor)
        {
            // CST 03 (taxed by quantity) lands in the Outr group here; the NF-e layout defines
            // PISQtde and COFINSQtde for it, with qBCProd and vAliqProd instead of vBC and the
            // rate, and ACBrLib writes those groups.
            string grupo = cst <= 2 ? "Aliq" : cst >= 4 && cst <= 9 ? "NT" : "Outr";
            return new XElement(Ns + tributo,
                new XElement(Ns + (tributo + grupo), E("CST", cst.ToString("00")),
                    grupo == "NT" ? null : new[] { E("vBC", V(vBC)), E("p" + tributo, P(aliquota)), E("v" + tributo, V(valor)) }));
        }

        private static XElement IbsCbs(IBSCBSProduto ibscbs)
        {
            var g = ibscbs.gIBSCBS;
            return new XElement(Ns + "IBSCBS", E("CST", ((int)ibscbs.CST).ToString("000")), E("cClassTrib", ibscbs.cClassTrib),
                new XElement(Ns + "gIBSCBS", E("vBC", V(g.vBC)),
                    new XElement(Ns + "gIBSUF", E("pIBSUF", P(g.gIBSUF.pIBSUF)), Reducao(g.gIBSUF), E("vIBSUF", V(g.gIBSUF.vIBSUF))),
                    new XElement(Ns + "gIBSMun", E("pIBSMun", P(g.gIBSMun.pIBSMun)), Reducao(g.gIBSMun), E("vIBSMun", V(g.gIBSMun.vIBSMun))),
                    E("vIBS", V(g.vIBS)),
                    new XElement(Ns + "gCBS", E("pCBS", P(g.gCBS.pCBS)), Reducao(g.gCBS), E("vCBS", V(g.gCBS.vCBS)))));
        }

        private static XElement Reducao(GrupoReducaoAliquota g)
        {
            return g.pRedAliq > 0m ? new XElement(Ns + "gRed", E("pRedAliq", P(g.pRedAliq)), E("pAliqEfet", P(g.pAliqEfet))) : null;
        }

        private static XElement Combustivel(CombustivelNFe c)
        {
            if (c.cProdANP == 0)
            {
                return null;
            }
            return new XElement(Ns + "comb", E("cProdANP", c.cProdANP), E("descANP", c.descANP), Opcional("pGLP", c.pGLP),
                Opcional("pGNn", c.pGNn), Opcional("pGNi", c.pGNi), Opcional("vPart", c.vPart), E("CODIF", c.CODIF), E("UFCons", c.UFCons),
                c.CIDE.vCIDE > 0m
                    ? new XElement(Ns + "CIDE", E("qBCProd", Q(c.CIDE.qBCprod)), E("vAliqProd", Q(c.CIDE.vAliqProd)), E("vCIDE", V(c.CIDE.vCIDE)))
                    : null);
        }

        private static XElement Total(TotalNFe t)
        {
            var ibscbs = t.IBSCBSTot;
            return new XElement(Ns + "total",
                new XElement(Ns + "ICMSTot", E("vBC", V(t.vBC)), E("vICMS", V(t.vICMS)), E("vProd", V(t.vProd)), E("vDesc", V(t.vDesc)),
                    E("vIPI", V(t.vIPI)), E("vPIS", V(t.vPIS)), E("vCOFINS", V(t.vCOFINS)), E("vOutro", V(t.vOutro)), E("vNF", V(t.vNF)),
                    E("vTotTrib", V(t.vTotTrib))),
                new XElement(Ns + "IBSCBSTot", E("vBCIBSCBS", V(ibscbs.vBCIBSCBS)),
                    new XElement(Ns + "gIBS",
                        new XElement(Ns + "gIBSUF", E("vIBSUF", V(ibscbs.gIBS.gIBSUF.vIBSUF))),
                        new XElement(Ns + "gIBSMun", E("vIBSMun", V(ibscbs.gIBS.gIBSMun.vIBSMun))),
                        E("vIBS", V(ibscbs.gIBS.vIBS))),
                    new XElement(Ns + "gCBS", E("vCBS", V(ibscbs.gCBS.vCBS)))));
        }

        // O grupo do cartão só vai quando tpIntegra é informado
        private static XElement Pagamento(PagamentoNFe p)
        {
            return new XElement(Ns + "detPag", E("indPag", (int)p.indPag), E("tPag", ((int)p.tPag).ToString("00")), E("xPag", p.xPag),
                E("vPag", V(p.vPag)),
                p.tpIntegra == 0
                    ? null
                    : new XElement(Ns + "card", E("tpIntegra", (int)p.tpIntegra), E("CNPJ", SomenteDigitos(p.CNPJ)),
                        p.tBand == BandeiraCartao.bcNaoInformado ? null : E("tBand", ((int)p.tBand).ToString("00")),
                        E("cAut", p.cAut), E("CNPJReceb", SomenteDigitos(p.CNPJReceb)), E("idTermPag", p.idTermPag)));
        }

        /// <summary>
        /// QR Code 2.00 (emissão normal): chave|2|tpAmb|idCSC|hash, hash = SHA-1 em hexadecimal de "chave|2|tpAmb|idCSC" + CSC.
        /// </summary>
        internal static XElement InfNFeSupl(string chave, int tpAmb, string idCsc, string csc)
        {
            string token = (idCsc ?? "").Trim().TrimStart('0');
            string dados = chave + "|2|" + tpAmb + "|" + (token == "" ? "0" : token);
            string hash;
            using (var sha1 = SHA1.Create())
            {
                hash = BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(dados + csc))).Replace("-", "");
            }
            // Both qrCode and urlChave point at the fixed UrlConsulta; ACBrLib uses the NFC-e
            // query URLs defined for the emitter's state and environment.
            return new XElement(Ns + "infNFeSupl", E("qrCode", AutorizadorSimulado.UrlConsulta + "?p=" + dados + "|" + hash),
                E("urlChave", AutorizadorSimulado.UrlConsulta));
        }

        internal static XElement EventoCancelamento(string chave, string cnpj, int tpAmb, string nProt, string justificativa)
        {
            return new XElement(Ns + "evento", new XAttribute("versao", "1.00"),
                new XElement(Ns + "infEvento", new XAttribute("Id", "ID110111" + chave + "01"),
                    E("cOrgao", chave.Length >= 2 ? chave.Substring(0, 2) : chave), E("tpAmb", tpAmb), E("CNPJ", SomenteDigitos(cnpj)),
                    E("chNFe", chave), E("dhEvento", Data(DateTime.Now)), E("tpEvento", "110111"), E("nSeqEvento", 1), E("verEvento", "1.00"),
                    new XElement(Ns + "detEvento", new XAttribute("versao", "1.00"), E("descEvento", "Cancelamento"), E("nProt", nProt),
                        E("xJust", justificativa))));
        }

        internal static XmlDocument Documento(XElement xml)
        {
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(xml.ToString(SaveOptions.DisableFormatting));
            return doc;
        }

        // Prefixos "n" (NF-e) e "ds" (assinatura) para as consultas XPath
        internal static XmlNamespaceManager Prefixos(XmlNode no)
        {
            var prefixos = new XmlNamespaceManager((no as XmlDocument ?? no.OwnerDocument).NameTable);
            prefixos.AddNamespace("n", Ns.NamespaceName);
            prefixos.AddNamespace("ds", NsAssinatura);
            return prefixos;
        }

        internal static string Texto(XmlNode no, string xpath)
        {
            return no.SelectSingleNode(xpath, Prefixos(no))?.InnerText ?? "";
        }

        // Elemento da NF-e; valor nulo ou vazio não gera elemento
        internal static XElement E(string nome, object valor)
        {
            string texto = Convert.ToString(valor, CultureInfo.InvariantCulture);
            return string.IsNullOrEmpty(texto) ? null : new XElement(Ns + nome, texto.Trim());
        }

        private static XElement Opcional(string nome, decimal valor)
        {
            return valor > 0m ? E(nome, V(valor)) : null;
        }

        internal static string Data(DateTime data)
        {
            return data.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
        }

        internal static decimal Valor(string texto)
        {
            decimal valor;
            decimal.TryParse(texto, NumberStyles.Number, CultureInfo.InvariantCulture, out valor);
            return valor;
        }

        private static string V(decimal valor) => valor.ToString("0.00", CultureInfo.InvariantCulture);
        private static string Q(decimal valor) => valor.ToString("0.0000", CultureInfo.InvariantCulture);
        private static string U(decimal valor) => valor.ToString("0.00########", CultureInfo.InvariantCulture);
        private static string P(decimal valor) => valor.ToString("0.00##", CultureInfo.InvariantCulture);

        internal static string SomenteDigitos(string texto)
        {
            return new string((texto ?? "").Where(c => c >= '0' && c <= '9').ToArray());
        }
    }
}
