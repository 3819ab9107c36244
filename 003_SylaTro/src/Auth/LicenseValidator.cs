/*
 * Checks a license key made of three dot-separated Base64Url segments: header, payload and
 * signature. The signature is verified with RSA and SHA-256 over the first two segments, the
 * payload JSON is read into a LicensePayload, and its validity window is checked against UTC now.
 * Every rejection, including any exception, comes back as an Invalida result with a message rather
 * than an exception.
 */
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using System.Text;

namespace SylaTro.Auth
{
    public class LicenseValidator
    {
        public static LicenseValidationResult ValidarChave(string chave, string publicKeyPem)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(chave))
                    return LicenseValidationResult.Invalida("Chave vazia.");

                if (string.IsNullOrWhiteSpace(publicKeyPem))
                    return LicenseValidationResult.Invalida("Chave pública vazia.");

                // A key must split into exactly three parts. A fourth dot or a missing segment
                // rejects it before any decoding.
                string[] partes = chave.Split('.');

                if (partes.Length != 3)
                    return LicenseValidationResult.Invalida("Formato inválido da chave.");

                string encodedHeader = partes[0];
                string encodedPayload = partes[1];
                string encodedSignature = partes[2];

                // The signed bytes are the two encoded segments joined by a dot, taken as UTF-8
                // text rather than decoded bytes. The header is not decoded further.
                byte[] dadosParaVerificar =
                    Encoding.UTF8.GetBytes(encodedHeader + "." + encodedPayload);

                byte[] assinatura = Base64UrlDecode(encodedSignature);

                RSAParameters parametros = PemPublicKeyReader.LerChavePublica(publicKeyPem);

                bool assinaturaValida;

                using (RSACryptoServiceProvider rsa = CriarRsaProvider())
                {
                    // Keeps the imported public key from being stored in the provider's key
                    // container.
                    rsa.PersistKeyInCsp = false;
                    rsa.ImportParameters(parametros);

                    assinaturaValida = rsa.VerifyData(
                        dadosParaVerificar,
                        CryptoConfig.MapNameToOID("SHA256"),
                        assinatura
                    );
                }

                if (!assinaturaValida)
                    return LicenseValidationResult.Invalida("Assinatura inválida.");

                byte[] payloadBytes = Base64UrlDecode(encodedPayload);
                string payloadJson = Encoding.UTF8.GetString(payloadBytes);

                LicensePayload payload = JsonConvert.DeserializeObject<LicensePayload>(payloadJson);

                if (payload == null)
                    return LicenseValidationResult.Invalida("Payload inválido.");

                DateTime agora = DateTime.UtcNow;

                // DateTime.MinValue is treated as "not set": ValidaDe is optional, while ValidaAte
                // is required. ToUniversalTime treats a value of Unspecified kind as local time
                // before comparing it with UtcNow.
                if (payload.ValidaDe != DateTime.MinValue && agora < payload.ValidaDe.ToUniversalTime())
                    return LicenseValidationResult.Invalida("Licença ainda não está válida.");

                if (payload.ValidaAte == DateTime.MinValue)
                    return LicenseValidationResult.Invalida("Licença sem data de validade.");

                if (agora > payload.ValidaAte.ToUniversalTime())
                    return LicenseValidationResult.Invalida("Licença expirada.");


                return LicenseValidationResult.Valida(payload);
            }
            catch (Exception ex)
            {
                return LicenseValidationResult.Invalida("Erro ao validar licença: " + ex.Message);
            }
        }

        private static RSACryptoServiceProvider CriarRsaProvider()
        {
            try
            {
                // 24 = PROV_RSA_AES
                // Muito usado no .NET Framework quando o provider padrão não suporta SHA256.
                CspParameters cspParams = new CspParameters
                {
                    ProviderType = 24
                };

                return new RSACryptoServiceProvider(cspParams);
            }
            catch
            {
                // fallback para o provider padrão
                return new RSACryptoServiceProvider();
            }
        }

        /// <summary>
        /// Maps '-' to '+' and '_' to '/', then pads to a multiple of four characters. For example,
        /// a 22-character segment has 22 % 4 = 2, so it gets "==". A remainder of 1 cannot come
        /// from valid Base64Url and throws.
        /// </summary>
        private static byte[] Base64UrlDecode(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto))
                throw new Exception("Base64Url vazio.");

            string base64 = texto
                .Replace('-', '+')
                .Replace('_', '/');

            switch (base64.Length % 4)
            {
                case 2:
                    base64 += "==";
                    break;
                case 3:
                    base64 += "=";
                    break;
                case 0:
                    break;
                default:
                    throw new Exception("Base64Url inválido.");
            }

            return Convert.FromBase64String(base64);
        }
    }
}
