/*
 * Drives NfceLib directly. Nota builds a one-item homologation NFC-e, and the tests emit it,
 * cancel it, and check the key, the protocol and the XML written under Docs. Configurar selects
 * the certificate that CertificadoTeste holds, and Dispose releases it. Note numbers are random,
 * which makes a clash with earlier runs unlikely.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ACBr.NFCe;
using ACBrLib.Core.DFe;
using ACBrLib.Core.NFe;
using ACBrLib.NFe;
using SylaTro.Fiscal;
using Xunit;

namespace Pdv.Tests
{
    /// <summary>
    /// Emissão pelo NfceLib contra o substituto da ACBrLib, com um certificado autoassinado (CNPJ no CN)
    /// criado no repositório pessoal do usuário dos testes.
    /// </summary>
    [Collection("Pdv")]
    public class NfceLibTests : IDisposable
    {
        private const string Cnpj = CertificadoTeste.Cnpj;
        private readonly CertificadoTeste certificado = new CertificadoTeste();

        public void Dispose()
        {
            certificado.Dispose();
        }

        private void Configurar()
        {
            // Configurar returns the chosen certificate's CNPJ, which must match the one the notes
            // use as issuer.
            Assert.Equal(Cnpj, certificado.Configurar("1").CNPJ);
        }

        private static int NumeroNovo()
        {
            // The upper bound is exclusive, so every number fits the nine digits of nNF.
            return new Random().Next(1, 999999999);
        }

        /// <summary>
        /// Recomputes the access key from the same cUF, code, series 1, number, issuer CNPJ and
        /// current date that Nota uses. Tests can then compare it with what emission returned,
        /// without reading it from the response.
        /// </summary>
        private static string Chave(int numero, int codigo)
        {
            using (var lib = new NfceLib())
            {
                return lib.GerarChave(35, codigo, 1, numero, DateTime.Now, Cnpj);
            }
        }

        private static NotaFiscal Nota(int numero, int codigo)
        {
            // One item at 10.00 and one cash payment of 10.00 make vProd and vNF consistent.
            var nota = new NotaFiscal
            {
                Identificacao =
                {
                    cUF = 35, cNF = codigo, Serie = "1", nNF = numero, natOp = "Venda de Mercadoria", modelo = ModeloNFe.moNFCe,
                    dhEmi = DateTime.Now, tpNF = TipoNFe.tnSaida, tpImp = TipoDANFE.tiNFCe, tpAmb = TipoAmbiente.taHomologacao,
                    tpEmis = TipoEmissao.teNormal, verProc = "teste",
                },
                Emitente = { CNPJCPF = Cnpj, xNome = "EMPRESA TESTE", IE = "ISENTO", CRT = CRT.crtSimplesNacional, cMun = 3550308, UF = "SP" },
                Total = { vProd = 10m, vNF = 10m },
            };
            nota.Produtos.Add(new ProdutoNFe { cProd = "1", xProd = "PRODUTO", CFOP = "5102", uCom = "UN", qCom = 1m, vUnCom = 10m, vProd = 10m, ICMS = { CSOSN = CSOSNIcms.csosn102 } });
            nota.Pagamentos.Add(new PagamentoNFe { tPag = FormaPagamento.fpDinheiro, vPag = 10m });
            return nota;
        }

        [Fact]
        public void NotaEmitidaVoltaAutorizadaComXmlNoDisco()
        {
            Configurar();
            int numero = NumeroNovo();
            using (var lib = new NfceLib())
            {
                var envio = lib.EmitirNfce(Nota(numero, 12345678), 1);

                Assert.Equal(100, envio.Envio.CStat);
                string chave = Chave(numero, 12345678);
                // The response is line-oriented text. The XML path follows "NomeArq=" once
                // carriage returns are removed.
                string arquivo = envio.Resposta.Replace("\r", "").Split('\n').First(l => l.StartsWith("NomeArq=")).Replace("NomeArq=", "");
                // The file is stored under Docs, then the CNPJ, then the yyyyMM folder, as the key
                // plus "-nfe.xml".
                Assert.Equal(Path.Combine(AppContext.BaseDirectory, "Docs", Cnpj, DateTime.Now.ToString("yyyyMM"), chave + "-nfe.xml"), arquivo);
                var xml = NfceHelper.ObterQrCodeSeAutorizado(arquivo);
                Assert.True(xml.Autorizado);
                Assert.Equal(envio.Envio.NProt, xml.NProt);
                Assert.Contains(chave + "|2|2|1|", xml.QrCode);
            }
        }

        [Fact]
        public void MesmoNumeroComOutraChaveResponde539EPrimeiraCancelaCom135()
        {
            Configurar();
            int numero = NumeroNovo();
            using (var lib = new NfceLib())
            {
                // The first emission is authorised (status 100) under code 11111111.
                Assert.Equal(100, lib.EmitirNfce(Nota(numero, 11111111), 1).Envio.CStat);
            }
            string primeira = Chave(numero, 11111111);

            using (var lib = new NfceLib())
            {
                // The same number with a different code gives a different key, so the authoriser
                // answers 539. The message carries the existing key inside [chNFe:...], which the
                // regex pulls out.
                var envio = lib.EmitirNfce(Nota(numero, 22222222), 2);
                Assert.Equal(539, envio.Envio.CStat);
                Assert.Equal(primeira, Regex.Match(envio.Envio.Msg, @"\[chNFe:(\d+)\]").Groups[1].Value);

                // The key recovered from 539 is the one that can be cancelled. Status 135 means
                // accepted, and the answer includes the protocol and the event XML.
                var cancelamento = lib.CancelarNfce(primeira, Cnpj, 3);
                Assert.Equal(135, cancelamento.CStat);
                Assert.Equal(primeira, cancelamento.chNFe);
                Assert.False(string.IsNullOrEmpty(cancelamento.nProt));
                Assert.Contains("<procEventoNFe", cancelamento.XML);
            }
        }

        [Fact]
        public void CancelarChaveNaoAutorizadaERejeitado()
        {
            Configurar();
            using (var lib = new NfceLib())
            {
                // This key was never emitted, so cancellation is refused as nonexistent.
                var cancelamento = lib.CancelarNfce(Chave(NumeroNovo(), 33333333), Cnpj, 1);

                Assert.NotEqual(135, cancelamento.CStat);
                Assert.Contains("inexistente", cancelamento.XMotivo);
            }
        }

        [Fact]
        public void SemCertificadoDoNumeroDeSerieFalhaComMensagem()
        {
            using (var lib = new NfceLib())
            {
                // The certificate is configured with a serial that CertificadoTeste did not set
                // up. Emission then throws with the message, rather than returning a status.
                lib.ConfigurarNfce("1", "CSC-TESTE", "0BADC0DE", 0, "1");

                var erro = Assert.ThrowsAny<Exception>(() => lib.EmitirNfce(Nota(NumeroNovo(), 44444444), 1));
                Assert.Contains("Certificado digital não encontrado", erro.Message);
            }
        }
    }
}
