/*
 * Reads an NFC-e XML file from disk and reports whether it carries an authorization protocol,
 * returning the QR code only when the protocol status is 100. ObterQrCodeSeAutorizado fills a
 * RetornoQrCodeNfce step by step and never throws, so callers must inspect its flags instead of
 * catching errors.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
namespace SylaTro.Fiscal
{
    public static class NfceHelper
    {
        public class RetornoQrCodeNfce
        {
            public bool XmlValido { get; set; }
            public bool TemProtocolo { get; set; }
            public bool Autorizado { get; set; }

            public string CStat { get; set; }
            public string Motivo { get; set; }
            public string QrCode { get; set; }
            public string NProt { get; set; }
        }

        public static RetornoQrCodeNfce ObterQrCodeSeAutorizado(string caminhoXml)
        {
            var ret = new RetornoQrCodeNfce();

            // An empty path returns the all-false default result without opening anything.
            if (string.IsNullOrWhiteSpace(caminhoXml))
                return ret;

            try
            {
                XDocument doc;
                // DTD processing is prohibited and no resolver is set, so the parser fetches no
                // external entities.
                var settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null,
                    IgnoreWhitespace = true
                };
                using (XmlReader reader = XmlReader.Create(caminhoXml, settings))
                {
                    doc = XDocument.Load(reader);
                }
                ret.XmlValido = true;

                // Elements are matched by LocalName, ignoring namespaces, and the first qrCode
                // anywhere in the document is taken.
                string qrCode =
                    doc.Descendants()
                       .FirstOrDefault(x => x.Name.LocalName == "qrCode")?.Value;

                var infProt =
                    doc.Descendants()
                       .FirstOrDefault(x => x.Name.LocalName == "infProt");

                ret.TemProtocolo = (infProt != null);

                if (infProt != null)
                {
                    // Only direct children of infProt are searched for cStat, xMotivo and nProt.
                    ret.CStat =
                        infProt.Elements()
                               .FirstOrDefault(x => x.Name.LocalName == "cStat")?.Value;

                    ret.Motivo =
                        infProt.Elements()
                               .FirstOrDefault(x => x.Name.LocalName == "xMotivo")?.Value;

                    ret.NProt =
                        infProt.Elements()
                               .FirstOrDefault(x => x.Name.LocalName == "nProt")?.Value;

                    // 100 = Autorizado
                    ret.Autorizado = (ret.CStat == "100");
                }

                // The status comparison is exact, so a cStat with surrounding whitespace leaves
                // Autorizado false and QrCode null.
                if (ret.Autorizado)
                    ret.QrCode = qrCode;

                return ret;
            }
            catch
            {
                // Any failure returns the partly filled result; XmlValido stays false if loading
                // failed.
                return ret;
            }
        }
    }
}
