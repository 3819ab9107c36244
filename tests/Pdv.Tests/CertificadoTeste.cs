using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ACBr.NFCe;
using ACBrLib.Core.DFe;
using SylaTro.Models.Sqlite;
using MX = Mono.Security.X509;

namespace Pdv.Tests
{
    /// <summary>
    /// Certificado autoassinado (CN "RAZÃO:CNPJ") criado no repositório pessoal do usuário dos testes
    /// (CertificateRequest não existe no Mono). O XDG_CONFIG_HOME é o do BancoLocal, fixado antes
    /// do primeiro uso do repositório: o Mono guarda a pasta do repositório no primeiro uso, mas
    /// procura a chave privada na pasta do momento.
    /// </summary>
    internal sealed class CertificadoTeste : IDisposable
    {
        public const string Cnpj = "12345678000195";
        public readonly string Razao = "EMPRESA TESTE " + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly MX.X509Certificate certificado;

        public CertificadoTeste(string cnpj = Cnpj)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BancoLocal).TypeHandle);
            // O Mono perde a chave privada do certificado listado quando um número dela começa com
            // um byte zero (a BoringSSL recusa o DER): uma chave assim é trocada por outra.
            RSACryptoServiceProvider chave;
            RSAParameters numeros;
            do
            {
                chave = new RSACryptoServiceProvider(1024);
                numeros = chave.ExportParameters(true);
            }
            while (new[] { numeros.Modulus, numeros.D, numeros.P, numeros.Q, numeros.DP, numeros.DQ, numeros.InverseQ }.Any(n => n[0] == 0));
            var gerador = new MX.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray(),
                IssuerName = "CN=" + Razao + ":" + cnpj,
                SubjectName = "CN=" + Razao + ":" + cnpj,
                NotBefore = DateTime.Now.AddDays(-1),
                NotAfter = DateTime.Now.AddYears(1),
                SubjectPublicKey = chave
            };
            certificado = new MX.X509Certificate(gerador.Sign(chave)) { RSA = chave };
            MX.X509StoreManager.CurrentUser.Personal.Import(certificado);
        }

        /// <summary>
        /// Como o FormInicializar: escolhe o certificado listado e grava a configuração da NFC-e.
        /// </summary>
        public InfoCertificado Configurar(string ambiente)
        {
            using (var lib = new NfceLib())
            {
                var info = lib.ObterCertificados().Single(c => c.RazaoSocial == Razao);
                lib.ConfigurarNfce("1", "CSC-TESTE", info.NumeroSerie, 0, ambiente);
                return info;
            }
        }

        /// <summary>
        /// Empresa do CNPJ do certificado (Simples Nacional, em São Paulo), para Program.empresa.
        /// </summary>
        public static TSC008A Empresa() => new TSC008A
        {
            id = 1, empcnpj = Cnpj, empnom = "EMPRESA TESTE", empie = "ISENTO", crt = "1", coduf = "35",
            codmun = "3550308", empcidade = "SAO PAULO", empest = "SP", empend = "RUA A", empnum = "1", empbai = "CENTRO", empcep = "01001000"
        };

        public void Dispose()
        {
            MX.X509StoreManager.CurrentUser.Personal.Remove(certificado);
        }
    }
}
