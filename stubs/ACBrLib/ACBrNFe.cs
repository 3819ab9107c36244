// Substituto (stand-in) da ACBrLib: a classe ACBrNFe com os membros que o NfceLib chama. Guarda a
// configuração em INI na pasta do programa, lista e usa os certificados do repositório pessoal do usuário,
// monta e assina (XML-DSig) a NFC-e 4.00; envio, cancelamento e consulta vão ao AutorizadorSimulado.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using ACBrLib.Core;
using ACBrLib.Core.DFe;

namespace ACBrLib.NFe
{
    public class ACBrNFe
    {
        private const string ArquivoConfigPadrao = "ACBrLib.ini";

        private readonly string arqConfigInicial;
        private string arqConfig;
        private bool inicializada;
        private readonly Dictionary<string, Dictionary<string, string>> config =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        // NFC-e carregada (CarregarNFe/CarregarXML), assinada e depois trocada pela autorizada
        private XmlDocument nota;

        /// <summary>
        /// Só guarda o arquivo de configuração; a leitura acontece em Inicializar.
        /// </summary>
        public ACBrNFe(string eArqConfig, string eChaveCrypt)
        {
            // eChaveCrypt is ignored here and in Inicializar, so the INI is read and written as
            // plain text. ACBrLib uses that key to encrypt sensitive configuration values.
            arqConfigInicial = eArqConfig;
        }

        /// <summary>
        /// Lê o INI (vazio = ACBrLib.ini na pasta do programa) gravado antes por ConfigGravar.
        /// </summary>
        public void Inicializar(string eArqConfig, string eChaveCrypt)
        {
            arqConfig = CaminhoConfig(string.IsNullOrEmpty(eArqConfig) ? arqConfigInicial : eArqConfig);
            config.Clear();
            if (File.Exists(arqConfig))
            {
                string secao = "";
                foreach (string linha in File.ReadAllLines(arqConfig).Select(l => l.Trim()))
                {
                    int igual = linha.IndexOf('=');
                    if (linha.StartsWith("[") && linha.EndsWith("]"))
                    {
                        secao = linha.Substring(1, linha.Length - 2);
                    }
                    else if (igual > 0)
                    {
                        Definir(secao, linha.Substring(0, igual), linha.Substring(igual + 1));
                    }
                }
            }
            inicializada = true;
        }

        public void ConfigGravarValor(ACBrSessao eSessao, string eChave, string valor)
        {
            VerificarInicializada();
            Definir(eSessao.ToString(), eChave, valor);
        }

        public void ConfigGravar(string eArqConfig)
        {
            VerificarInicializada();
            var texto = new StringBuilder();
            foreach (var secao in config)
            {
                texto.AppendLine("[" + secao.Key + "]");
                foreach (var valor in secao.Value)
                {
                    texto.AppendLine(valor.Key + "=" + valor.Value);
                }
            }
            File.WriteAllText(string.IsNullOrEmpty(eArqConfig) ? arqConfig : CaminhoConfig(eArqConfig), texto.ToString());
        }

        /// <summary>
        /// Certificados com chave privada do repositório pessoal (My) do usuário. O CN dos certificados
        /// ICP-Brasil é "RAZÃO SOCIAL:CNPJ".
        /// </summary>
        public InfoCertificado[] ObterCertificados()
        {
            VerificarInicializada();
            return CertificadosComChave().Select(c =>
            {
                string nome = c.GetNameInfo(X509NameType.SimpleName, false) ?? "";
                int separador = nome.LastIndexOf(':');
                return new InfoCertificado
                {
                    NumeroSerie = c.SerialNumber,
                    RazaoSocial = separador < 0 ? nome : nome.Substring(0, separador),
                    CNPJ = CnpjCertificado(c)
                };
            }).ToArray();
        }

        public void CarregarNFe(NotaFiscal nfe)
        {
            VerificarInicializada();
            var ide = nfe.Identificacao;
            int serie;
            if (!int.TryParse(ide.Serie, out serie))
            {
                throw new InvalidOperationException("Série da NFC-e inválida: '" + ide.Serie + "'.");
            }
            string chave = GerarChave(ide.cUF, ide.cNF, (int)ide.modelo, serie, ide.nNF, (int)ide.tpEmis, ide.dhEmi, nfe.Emitente.CNPJCPF);
            var xml = GeradorXml.NFe(nfe, chave);
            xml.Add(GeradorXml.InfNFeSupl(chave, (int)ide.tpAmb, Valor(ACBrSessao.NFe, "IdCSC"), Valor(ACBrSessao.NFe, "CSC")));
            nota = GeradorXml.Documento(xml);
        }

        /// <summary>
        /// Aceita o caminho de um arquivo ou o próprio XML (NFe ou nfeProc).
        /// </summary>
        public void CarregarXML(string eArquivoOuXml)
        {
            VerificarInicializada();
            var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            if (eArquivoOuXml.TrimStart().StartsWith("<"))
            {
                doc.LoadXml(eArquivoOuXml);
            }
            else
            {
                doc.Load(eArquivoOuXml);
            }
            if (doc.SelectSingleNode("//n:NFe/n:infNFe", GeradorXml.Prefixos(doc)) == null)
            {
                throw new InvalidOperationException("O XML informado não é de uma NF-e.");
            }
            nota = doc;
        }

        /// <summary>
        /// Assina infNFe com o certificado cujo número de série está em [DFe] NumeroSerie.
        /// </summary>
        public void Assinar()
        {
            XmlElement infNFe = InfNFe();
            XmlNode anterior = infNFe.ParentNode.SelectSingleNode("ds:Signature", GeradorXml.Prefixos(nota));
            if (anterior != null)
            {
                infNFe.ParentNode.RemoveChild(anterior);
            }
            AssinarElemento(infNFe);
        }

        /// <summary>
        /// Only checks for the key, the emitter CNPJ, items, payment and a signature. ACBrLib
        /// validates the whole XML against the NF-e schema files.
        /// </summary>
        public void Validar()
        {
            XmlElement infNFe = InfNFe();
            var prefixos = GeradorXml.Prefixos(nota);
            string falta = null;
            if (!Regex.IsMatch(infNFe.GetAttribute("Id"), @"^NFe\d{44}$"))
            {
                falta = "a chave de acesso";
            }
            else if (!Regex.IsMatch(GeradorXml.Texto(infNFe, "n:emit/n:CNPJ"), @"^\d{14}$"))
            {
                falta = "o CNPJ do emitente";
            }
            else if (infNFe.SelectNodes("n:det", prefixos).Count == 0)
            {
                falta = "ao menos um item";
            }
            else if (infNFe.SelectNodes("n:pag/n:detPag", prefixos).Count == 0)
            {
                falta = "o pagamento";
            }
            else if (infNFe.ParentNode.SelectSingleNode("ds:Signature", prefixos) == null)
            {
                falta = "a assinatura";
            }
            if (falta != null)
            {
                throw new InvalidOperationException("NFC-e inválida: falta " + falta + ".");
            }
        }

        public EnvioRetornoResposta Enviar(int aLote, bool imprimir, bool sincrono, bool zipado)
        {
            // aLote, sincrono and zipado are ignored. ACBrLib uses them to build the batch and
            // send it to the SEFAZ web service.
            InfNFe();
            XmlDocument autorizada;
            var retorno = new AutorizadorSimulado().Autorizar(nota, TpAmbConfigurado(), out autorizada);
            if (autorizada != null)
            {
                nota = autorizada;
                if (imprimir)
                {
                    Imprimir("", 1, "", null, null, null, null);
                }
            }
            return retorno;
        }

        public CancelamentoNFeResposta Cancelar(string eChave, string eJustificativa, string eCNPJ, int aLote)
        {
            VerificarInicializada();
            // aLote is ignored and the signed event goes to AutorizadorSimulado. ACBrLib sends it
            // to the SEFAZ event service.
            var autorizador = new AutorizadorSimulado();
            var evento = GeradorXml.Documento(GeradorXml.EventoCancelamento(eChave, eCNPJ, TpAmbConfigurado(),
                autorizador.Consultar(eChave).NProt, eJustificativa));
            AssinarElemento((XmlElement)evento.DocumentElement.FirstChild);
            return autorizador.Cancelar(evento);
        }

        public ConsultaNFeResposta Consultar(string eChave, bool extrairEventos)
        {
            VerificarInicializada();
            // extrairEventos is ignored, and the answer comes from AutorizadorSimulado. ACBrLib
            // queries the SEFAZ service.
            return new AutorizadorSimulado().Consultar(eChave);
        }

        /// <summary>
        /// Sem impressora de verdade: o DANFE da nota carregada vai, em texto, para
        /// Impressao/&lt;impressora&gt;.txt na pasta do programa (vazio = [Impressora] Porta).
        /// </summary>
        public void Imprimir(string cImpressora, int nNumCopias, string cProtocolo, bool? bMostrarPreview, string cMarcaDagua,
            bool? bViaConsumidor, bool? bSimplificado)
        {
            // bMostrarPreview, bViaConsumidor and bSimplificado are ignored, and each copy is
            // appended as text to a file. ACBrLib renders the DANFE and prints it.
            XmlElement infNFe = InfNFe();
            var danfe = new StringBuilder();
            danfe.AppendLine(GeradorXml.Texto(infNFe, "n:emit/n:xNome"));
            danfe.AppendLine("CNPJ: " + GeradorXml.Texto(infNFe, "n:emit/n:CNPJ"));
            danfe.AppendLine("DANFE NFC-e - Documento Auxiliar da Nota Fiscal de Consumidor Eletrônica");
            foreach (XmlNode prod in infNFe.SelectNodes("n:det/n:prod", GeradorXml.Prefixos(nota)))
            {
                danfe.AppendLine(GeradorXml.Texto(prod, "n:xProd") + "  " + GeradorXml.Texto(prod, "n:qCom") + " x "
                    + GeradorXml.Texto(prod, "n:vUnCom") + " = " + GeradorXml.Texto(prod, "n:vProd"));
            }
            danfe.AppendLine("TOTAL R$ " + GeradorXml.Texto(infNFe, "n:total/n:ICMSTot/n:vNF"));
            danfe.AppendLine("Chave de acesso: " + infNFe.GetAttribute("Id").Substring(3));
            danfe.AppendLine("Protocolo: " + (string.IsNullOrEmpty(cProtocolo) ? GeradorXml.Texto(nota, "//n:infProt/n:nProt") : cProtocolo));
            danfe.AppendLine("Consulta: " + GeradorXml.Texto(nota, "//n:infNFeSupl/n:qrCode"));
            if (!string.IsNullOrEmpty(cMarcaDagua))
            {
                danfe.AppendLine(cMarcaDagua);
            }

            string impressora = string.IsNullOrEmpty(cImpressora) ? Valor(ACBrSessao.Impressora, "Porta") : cImpressora;
            foreach (char invalido in Path.GetInvalidFileNameChars())
            {
                impressora = impressora.Replace(invalido, '_');
            }
            string pasta = Path.Combine(AppContext.BaseDirectory, "Impressao");
            Directory.CreateDirectory(pasta);
            for (int i = 0; i < Math.Max(1, nNumCopias); i++)
            {
                File.AppendAllText(Path.Combine(pasta, (impressora == "" ? "padrao" : impressora) + ".txt"), danfe.ToString());
            }
        }

        public string GerarChave(int aCodigoUf, int aCodigoNumerico, int aModelo, int aSerie, int aNumero, int aTipoEmissao,
            DateTime aEmissao, string acpfcnpj)
        {
            VerificarInicializada();
            return GeradorXml.Chave(aCodigoUf, aCodigoNumerico, aModelo, aSerie, aNumero, aTipoEmissao, aEmissao, acpfcnpj);
        }

        public void Finalizar()
        {
            // Only clears this object's state. ACBrLib's Finalizar also releases the native
            // library instance.
            inicializada = false;
            nota = null;
            config.Clear();
        }

        // 14 dígitos depois do ':' no CN (vazio quando não há)
        internal static string CnpjCertificado(X509Certificate2 certificado)
        {
            string nome = certificado.GetNameInfo(X509NameType.SimpleName, false) ?? "";
            int separador = nome.LastIndexOf(':');
            string digitos = separador < 0 ? "" : GeradorXml.SomenteDigitos(nome.Substring(separador + 1));
            return digitos.Length > 14 ? digitos.Substring(0, 14) : digitos;
        }

        private static List<X509Certificate2> CertificadosComChave()
        {
            var repositorio = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            repositorio.Open(OpenFlags.ReadOnly);
            try
            {
                return repositorio.Certificates.Cast<X509Certificate2>().Where(c => c.HasPrivateKey).ToList();
            }
            finally
            {
                repositorio.Close();
            }
        }

        private X509Certificate2 CertificadoConfigurado()
        {
            string serie = Valor(ACBrSessao.DFe, "NumeroSerie");
            var certificado = CertificadosComChave().FirstOrDefault(c => serie != "" && string.Equals(c.SerialNumber, serie, StringComparison.OrdinalIgnoreCase));
            if (certificado == null)
            {
                throw new InvalidOperationException("Certificado digital não encontrado (número de série '" + serie + "').");
            }
            if (Valor(ACBrSessao.DFe, "VerificarValidade") == "1" && certificado.NotAfter < DateTime.Now)
            {
                throw new InvalidOperationException("Certificado digital vencido em " + certificado.NotAfter.ToString("dd/MM/yyyy") + ".");
            }
            return certificado;
        }

        // Assinatura envelopada (RSA-SHA1, C14N) do elemento pelo seu Id, gravada logo depois dele
        private void AssinarElemento(XmlElement elemento)
        {
            X509Certificate2 certificado = CertificadoConfigurado();
            var assinatura = new SignedXml(elemento.OwnerDocument) { SigningKey = certificado.PrivateKey };
            assinatura.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigC14NTransformUrl;
            assinatura.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
            var referencia = new Reference("#" + elemento.GetAttribute("Id")) { DigestMethod = SignedXml.XmlDsigSHA1Url };
            referencia.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            referencia.AddTransform(new XmlDsigC14NTransform());
            assinatura.AddReference(referencia);
            assinatura.KeyInfo = new KeyInfo();
            assinatura.KeyInfo.AddClause(new KeyInfoX509Data(certificado));
            assinatura.ComputeSignature();
            elemento.ParentNode.AppendChild(elemento.OwnerDocument.ImportNode(assinatura.GetXml(), true));
        }

        private XmlElement InfNFe()
        {
            VerificarInicializada();
            var infNFe = nota?.SelectSingleNode("//n:NFe/n:infNFe", GeradorXml.Prefixos(nota)) as XmlElement;
            if (infNFe == null)
            {
                throw new InvalidOperationException("Nenhuma NFC-e carregada.");
            }
            return infNFe;
        }

        // [NFe] Ambiente: 0 = produção (tpAmb 1), 1 = homologação (tpAmb 2)
        private int TpAmbConfigurado()
        {
            return Valor(ACBrSessao.NFe, "Ambiente") == "0" ? 1 : 2;
        }

        private string Valor(ACBrSessao sessao, string chave)
        {
            Dictionary<string, string> valores;
            string valor;
            return config.TryGetValue(sessao.ToString(), out valores) && valores.TryGetValue(chave, out valor) ? valor : "";
        }

        private void Definir(string secao, string chave, string valor)
        {
            if (!config.ContainsKey(secao))
            {
                config[secao] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }
            config[secao][chave.Trim()] = valor ?? "";
        }

        private static string CaminhoConfig(string arquivo)
        {
            return Path.Combine(AppContext.BaseDirectory, string.IsNullOrEmpty(arquivo) ? ArquivoConfigPadrao : arquivo);
        }

        private void VerificarInicializada()
        {
            if (!inicializada)
            {
                throw new InvalidOperationException("ACBrLib não inicializada.");
            }
        }
    }
}
