// Substituto (stand-in) do serviço de autorização da SEFAZ, servidor do governo que não existe aqui: decide
// pela própria nota (assinatura, CNPJ do certificado, ambiente, total, duplicidade), guarda as notas
// autorizadas e canceladas em Docs/autorizacoes.txt na pasta do programa e grava o XML autorizado em
// Docs/<CNPJ>/<AAAAMM da emissão>/<chave>-nfe.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace ACBrLib.NFe
{
    internal class AutorizadorSimulado
    {
        internal const string UrlConsulta = "https://nfce.sefaz.invalid/consulta";
        private const string VerAplic = "ACBrLib-Substituto";

        private readonly string pastaDocs = Path.Combine(AppContext.BaseDirectory, "Docs");

        // Uma linha por decisão: "A|chave|nProt|arquivo" (autorizada) ou "C|chave|nProt" (cancelada)
        private string ArquivoRegistro
        {
            get { return Path.Combine(pastaDocs, "autorizacoes.txt"); }
        }

        internal EnvioRetornoResposta Autorizar(XmlDocument nota, int tpAmb, out XmlDocument autorizada)
        {
            autorizada = null;
            var prefixos = GeradorXml.Prefixos(nota);
            var nfe = (XmlElement)nota.SelectSingleNode("//n:NFe", prefixos);
            var infNFe = (XmlElement)nfe.SelectSingleNode("n:infNFe", prefixos);
            string chave = infNFe.GetAttribute("Id").Replace("NFe", "");
            string cnpj = GeradorXml.Texto(infNFe, "n:emit/n:CNPJ");
            X509Certificate2 certificado = CertificadoDaAssinatura(nfe, infNFe.GetAttribute("Id"));
            var registros = Registros();
            // Mesmo CNPJ, modelo, série e número (posições 7 a 34 da chave)
            string[] anterior = chave.Length == 44 ? registros.FirstOrDefault(r => r[0] == "A" && r[1].Substring(6, 28) == chave.Substring(6, 28)) : null;

            // The rejections from here down to the duplicate checks are all the refusals this stub
            // gives; the real SEFAZ service also validates the XML against the schema and applies
            // many further rules, so a note accepted here can still be rejected there.
            if (!Regex.IsMatch(chave, @"^\d{44}$") || GeradorXml.DigitoVerificador(chave.Substring(0, 43)) != chave[43] - '0')
            {
                return Retorno(236, "Rejeição: Chave de Acesso com dígito verificador inválido");
            }
            if (certificado == null)
            {
                return Retorno(297, "Rejeição: Assinatura difere do calculado");
            }
            string cnpjCertificado = ACBrNFe.CnpjCertificado(certificado);
            if (cnpjCertificado.Length < 8 || cnpj.Length < 8 || cnpjCertificado.Substring(0, 8) != cnpj.Substring(0, 8))
            {
                return Retorno(213, "Rejeição: CNPJ-Base do Emitente difere do CNPJ-Base do Certificado Digital");
            }
            if (GeradorXml.Texto(infNFe, "n:ide/n:tpAmb") != tpAmb.ToString())
            {
                return Retorno(252, "Rejeição: Ambiente informado diverge do Ambiente de recebimento");
            }
            Func<string, decimal> total = campo => GeradorXml.Valor(GeradorXml.Texto(infNFe, "n:total/n:ICMSTot/n:" + campo));
            if (total("vNF") != total("vProd") - total("vDesc") + total("vOutro"))
            {
                return Retorno(610, "Rejeição: Total da NF difere do somatório dos Valores compõe o valor Total da NF");
            }
            if (anterior != null && anterior[1] == chave)
            {
                return Retorno(204, "Rejeição: Duplicidade de NF-e [nProt:" + anterior[2] + "]");
            }
            if (anterior != null)
            {
                return Retorno(539, "Rejeição: Duplicidade de NF-e com diferença na Chave de Acesso [chNFe:" + anterior[1] + "]");
            }

            string nProt = NovoProtocolo(tpAmb, chave, registros.Count);
            string motivo = "Autorizado o uso da NF-e";
            var proc = new XElement(GeradorXml.Ns + "nfeProc", new XAttribute("versao", "4.00"),
                XElement.Parse(nfe.OuterXml),
                new XElement(GeradorXml.Ns + "protNFe", new XAttribute("versao", "4.00"),
                    new XElement(GeradorXml.Ns + "infProt",
                        GeradorXml.E("tpAmb", tpAmb), GeradorXml.E("verAplic", VerAplic), GeradorXml.E("chNFe", chave),
                        GeradorXml.E("dhRecbto", GeradorXml.Data(DateTime.Now)), GeradorXml.E("nProt", nProt),
                        GeradorXml.E("digVal", GeradorXml.Texto(nfe, "ds:Signature/ds:SignedInfo/ds:Reference/ds:DigestValue")),
                        GeradorXml.E("cStat", 100), GeradorXml.E("xMotivo", motivo))));

            DateTimeOffset emissao = DateTimeOffset.Parse(GeradorXml.Texto(infNFe, "n:ide/n:dhEmi"), System.Globalization.CultureInfo.InvariantCulture);
            string pasta = Path.Combine(pastaDocs, cnpj, emissao.ToString("yyyyMM"));
            string arquivo = Path.Combine(pasta, chave + "-nfe.xml");
            Directory.CreateDirectory(pasta);
            proc.Save(arquivo, SaveOptions.DisableFormatting);
            Registrar("A", chave, nProt, arquivo);
            autorizada = GeradorXml.Documento(proc);

            var retorno = Retorno(100, motivo);
            retorno.Envio.NProt = nProt;
            retorno.Resposta += "\r\nNProt=" + nProt + "\r\n[NFe" + GeradorXml.Texto(infNFe, "n:ide/n:nNF") + "]\r\nchDFe=" + chave
                + "\r\nnProt=" + nProt + "\r\nNomeArq=" + arquivo;
            return retorno;
        }

        internal CancelamentoNFeResposta Cancelar(XmlDocument evento)
        {
            var infEvento = (XmlElement)evento.DocumentElement.FirstChild;
            string chave = GeradorXml.Texto(infEvento, "n:chNFe");
            var registros = Registros();
            string[] autorizacao = registros.FirstOrDefault(r => r[0] == "A" && r[1] == chave);
            var resposta = new CancelamentoNFeResposta { chNFe = chave };

            // No time limit is checked anywhere in this chain of rejections, whereas SEFAZ refuses
            // a cancellation sent after the period allowed for it.
            if (autorizacao == null)
            {
                resposta.CStat = 494;
                resposta.XMotivo = "Rejeição: Chave de Acesso inexistente";
            }
            else if (registros.Any(r => r[0] == "C" && r[1] == chave))
            {
                resposta.CStat = 573;
                resposta.XMotivo = "Rejeição: Duplicidade de Evento";
            }
            else if (CertificadoDaAssinatura(evento.DocumentElement, infEvento.GetAttribute("Id")) == null)
            {
                resposta.CStat = 297;
                resposta.XMotivo = "Rejeição: Assinatura difere do calculado";
            }
            else if (GeradorXml.Texto(infEvento, "n:CNPJ") != chave.Substring(6, 14))
            {
                resposta.CStat = 574;
                resposta.XMotivo = "Rejeição: O autor do evento diverge do emissor da NF-e";
            }
            else
            {
                int tpAmb = int.Parse(GeradorXml.Texto(infEvento, "n:tpAmb"));
                resposta.CStat = 135;
                resposta.XMotivo = "Evento registrado e vinculado a NF-e";
                resposta.nProt = NovoProtocolo(tpAmb, chave, registros.Count);
                resposta.XML = new XElement(GeradorXml.Ns + "procEventoNFe", new XAttribute("versao", "1.00"),
                    XElement.Parse(evento.DocumentElement.OuterXml),
                    new XElement(GeradorXml.Ns + "retEvento", new XAttribute("versao", "1.00"),
                        new XElement(GeradorXml.Ns + "infEvento",
                            GeradorXml.E("tpAmb", tpAmb), GeradorXml.E("verAplic", VerAplic), GeradorXml.E("cOrgao", chave.Substring(0, 2)),
                            GeradorXml.E("cStat", resposta.CStat), GeradorXml.E("xMotivo", resposta.XMotivo), GeradorXml.E("chNFe", chave),
                            GeradorXml.E("tpEvento", "110111"), GeradorXml.E("xEvento", "Cancelamento registrado"), GeradorXml.E("nSeqEvento", 1),
                            GeradorXml.E("dhRegEvento", GeradorXml.Data(DateTime.Now)), GeradorXml.E("nProt", resposta.nProt))))
                    .ToString(SaveOptions.DisableFormatting);
                Registrar("C", chave, resposta.nProt, "");
            }
            return resposta;
        }

        internal ConsultaNFeResposta Consultar(string chave)
        {
            var registros = Registros();
            string[] autorizacao = registros.FirstOrDefault(r => r[0] == "A" && r[1] == chave);
            if (autorizacao == null)
            {
                return new ConsultaNFeResposta { CStat = 217, XMotivo = "Rejeição: NF-e não consta na base de dados da SEFAZ" };
            }
            bool cancelada = registros.Any(r => r[0] == "C" && r[1] == chave);
            return new ConsultaNFeResposta
            {
                CStat = cancelada ? 101 : 100,
                XMotivo = cancelada ? "Cancelamento de NF-e homologado" : "Autorizado o uso da NF-e",
                NProt = autorizacao[2]
            };
        }

        // Certificado da assinatura quando ela confere e referencia o Id esperado; senão null
        private static X509Certificate2 CertificadoDaAssinatura(XmlElement pai, string id)
        {
            var elemento = pai.SelectSingleNode("ds:Signature", GeradorXml.Prefixos(pai)) as XmlElement;
            if (elemento == null)
            {
                return null;
            }
            var assinatura = new SignedXml(pai.OwnerDocument);
            assinatura.LoadXml(elemento);
            X509Certificate2 certificado = assinatura.KeyInfo.OfType<KeyInfoX509Data>()
                .SelectMany(d => d.Certificates.Cast<X509Certificate>()).Select(c => new X509Certificate2(c)).FirstOrDefault();
            bool referencia = assinatura.SignedInfo.References.Cast<Reference>().All(r => r.Uri == "#" + id);
            // CheckSignature with verifySignatureOnly set to true checks the signature against the
            // certificate's public key only, not its chain or validity dates; SEFAZ also rejects
            // notes signed with an expired or untrusted certificate.
            return certificado != null && referencia && assinatura.CheckSignature(certificado, true) ? certificado : null;
        }

        private static EnvioRetornoResposta Retorno(int cStat, string motivo)
        {
            var retorno = new EnvioRetornoResposta();
            retorno.Envio.CStat = cStat;
            retorno.Envio.XMotivo = motivo;
            retorno.Envio.Msg = motivo;
            retorno.Resposta = "[Envio]\r\nVersao=4.00\r\nVerAplic=" + VerAplic + "\r\nCStat=" + cStat + "\r\nXMotivo=" + motivo;
            return retorno;
        }

        // tpAmb(1) + cUF(2) + ano(2) + sequencial(10)
        private static string NovoProtocolo(int tpAmb, string chave, int decisoes)
        {
            return tpAmb + chave.Substring(0, 2) + DateTime.Now.ToString("yy") + (decisoes + 1).ToString("0000000000");
        }

        private List<string[]> Registros()
        {
            if (!File.Exists(ArquivoRegistro))
            {
                return new List<string[]>();
            }
            return File.ReadAllLines(ArquivoRegistro).Where(l => l != "").Select(l => l.Split('|')).ToList();
        }

        private void Registrar(string tipo, string chave, string nProt, string arquivo)
        {
            Directory.CreateDirectory(pastaDocs);
            File.AppendAllText(ArquivoRegistro, tipo + "|" + chave + "|" + nProt + "|" + arquivo + Environment.NewLine);
        }
    }
}
