/*
 * Turns PEM public-key text into RSAParameters holding only the modulus and exponent.
 * LerChavePublica removes the marker lines and whitespace, decodes Base64, and then reads either a
 * bare RSA key sequence or a SubjectPublicKeyInfo structure that wraps one. The small DER readers
 * share an int offset passed by ref. Each reads a tag, a length and the content, then leaves the
 * offset just past what it read. They must be called in the order the structure lays out. Any
 * mismatch in tag, length or bounds throws Exception with a Portuguese message.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SylaTro.Auth
{
    public class PemPublicKeyReader
    {
        /// <summary>
        /// Throws on null or whitespace input. Text without the RSA PUBLIC KEY marker, including a
        /// body with no marker at all, is read as SubjectPublicKeyInfo.
        /// </summary>
        public static RSAParameters LerChavePublica(string publicKeyPem)
        {
            if (string.IsNullOrWhiteSpace(publicKeyPem))
                throw new Exception("Chave pública vazia.");

            string conteudo = publicKeyPem.Trim();

            // The format is decided here, before RemoverCabecalhoPem strips the marker that shows
            // it.
            bool rsaPublicKey = conteudo.Contains("-----BEGIN RSA PUBLIC KEY-----");
            string der = RemoverCabecalhoPem(conteudo);

            byte[] bytes;

            try
            {
                // FromBase64String throws on bad characters. Its message is rewrapped in a general
                // Exception.
                bytes = Convert.FromBase64String(der);
            }
            catch (Exception ex)
            {
                throw new Exception("Formato inválido da chave pública. Base64 inválido: " + ex.Message);
            }

            if (rsaPublicKey)
                return LerRsaPublicKey(bytes);

            return LerSubjectPublicKeyInfo(bytes);
        }

        /// <summary>
        /// Removes the four marker lines and any byte-order mark, then drops every whitespace
        /// character so the line breaks inside the body disappear. It throws if nothing is left.
        /// Any other marker label stays in the text and makes Base64 decoding fail.
        /// </summary>
        private static string RemoverCabecalhoPem(string pem)
        {
            string conteudo = pem
                .Replace("-----BEGIN PUBLIC KEY-----", "")
                .Replace("-----END PUBLIC KEY-----", "")
                .Replace("-----BEGIN RSA PUBLIC KEY-----", "")
                .Replace("-----END RSA PUBLIC KEY-----", "")
                .Replace("\uFEFF", "");

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < conteudo.Length; i++)
            {
                char c = conteudo[i];

                if (!char.IsWhiteSpace(c))
                    sb.Append(c);
            }

            string resultado = sb.ToString().Trim();

            if (string.IsNullOrWhiteSpace(resultado))
                throw new Exception("Conteúdo da chave pública vazio.");

            return resultado;
        }

        /// <summary>
        /// Expects an outer SEQUENCE, then an algorithm SEQUENCE that starts with an OID equal to
        /// the rsaEncryption bytes, then a BIT STRING whose content is itself a DER RSA key.
        /// </summary>
        private static RSAParameters LerSubjectPublicKeyInfo(byte[] der)
        {
            int offset = 0;

            int sequenceEnd = LerSequence(der, ref offset);

            int algorithmEnd = LerSequence(der, ref offset);

            byte[] algorithmOid = LerObjectIdentifier(der, ref offset);

            byte[] rsaEncryption = new byte[]
            {
                0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01
            };

            if (!CompararBytes(algorithmOid, rsaEncryption))
                throw new Exception("A chave pública não é RSA.");

            // If bytes remain in the algorithm sequence, a leading NULL is consumed and checked.
            // The offset then jumps to algorithmEnd, so any other parameter bytes are skipped
            // unread.
            if (offset < algorithmEnd)
            {
                if (der[offset] == 0x05)
                    LerNull(der, ref offset);

                offset = algorithmEnd;
            }

            // The bit string is copied into a new array, so LerRsaPublicKey parses it starting
            // again from offset 0.
            byte[] bitString = LerBitString(der, ref offset);

            return LerRsaPublicKey(bitString);
        }

        /// <summary>
        /// Reads a SEQUENCE holding two INTEGERs, the modulus and then the exponent. Any bytes
        /// after the exponent are not examined.
        /// </summary>
        private static RSAParameters LerRsaPublicKey(byte[] der)
        {
            int offset = 0;

            int sequenceEnd = LerSequence(der, ref offset);

            byte[] modulus = LerInteger(der, ref offset);
            byte[] exponent = LerInteger(der, ref offset);

            RSAParameters parameters = new RSAParameters();

            // DER integers are signed, so a modulus whose top bit is set carries an extra 0x00. A
            // 2048-bit modulus arrives as 257 bytes and becomes 256. An exponent such as 01 00 01
            // has no zero and is kept.
            parameters.Modulus = RemoverZeroInicial(modulus);
            parameters.Exponent = RemoverZeroInicial(exponent);

            return parameters;
        }

        /// <summary>
        /// Returns the end index of the sequence content and leaves offset at its start, so callers
        /// read the child elements next. For example, 30 82 01 22 at offset 0 gives length 290,
        /// offset 4, and a return value of 294.
        /// </summary>
        private static int LerSequence(byte[] dados, ref int offset)
        {
            byte tag = LerByte(dados, ref offset);

            if (tag != 0x30)
                throw new Exception("Formato inválido da chave pública. Sequence inválida.");

            int length = LerTamanho(dados, ref offset);

            if (offset + length > dados.Length)
                throw new Exception("Formato inválido da chave pública. Tamanho da Sequence inválido.");

            return offset + length;
        }

        /// <summary>
        /// Returns a copy of the OID content bytes without interpreting them.
        /// </summary>
        private static byte[] LerObjectIdentifier(byte[] dados, ref int offset)
        {
            byte tag = LerByte(dados, ref offset);

            if (tag != 0x06)
                throw new Exception("Formato inválido da chave pública. OID inválido.");

            int length = LerTamanho(dados, ref offset);

            if (offset + length > dados.Length)
                throw new Exception("Formato inválido da chave pública. Tamanho do OID inválido.");

            byte[] oid = new byte[length];

            Buffer.BlockCopy(dados, offset, oid, 0, length);

            offset += length;

            return oid;
        }

        /// <summary>
        /// Consumes a NULL element. This is the tag followed by a zero length; any other length
        /// throws.
        /// </summary>
        private static void LerNull(byte[] dados, ref int offset)
        {
            byte tag = LerByte(dados, ref offset);

            if (tag != 0x05)
                throw new Exception("Formato inválido da chave pública. NULL inválido.");

            int length = LerTamanho(dados, ref offset);

            if (length != 0)
                throw new Exception("Formato inválido da chave pública. NULL com tamanho inválido.");
        }

        /// <summary>
        /// The first content byte gives the count of unused bits, which must be zero. The remaining
        /// length-1 bytes are returned. The check that length is at least 1 ensures that count byte
        /// exists.
        /// </summary>
        private static byte[] LerBitString(byte[] dados, ref int offset)
        {
            byte tag = LerByte(dados, ref offset);

            if (tag != 0x03)
                throw new Exception("Formato inválido da chave pública. BitString inválido.");

            int length = LerTamanho(dados, ref offset);

            if (length < 1)
                throw new Exception("Formato inválido da chave pública. BitString vazio.");

            if (offset + length > dados.Length)
                throw new Exception("Formato inválido da chave pública. Tamanho do BitString inválido.");

            byte bitsNaoUtilizados = LerByte(dados, ref offset);

            if (bitsNaoUtilizados != 0)
                throw new Exception("Formato inválido da chave pública. BitString com bits não utilizados inválidos.");

            byte[] valor = new byte[length - 1];

            Buffer.BlockCopy(dados, offset, valor, 0, valor.Length);

            offset += valor.Length;

            return valor;
        }

        /// <summary>
        /// Returns the raw content bytes, including any leading sign byte. A zero length is
        /// rejected.
        /// </summary>
        private static byte[] LerInteger(byte[] dados, ref int offset)
        {
            byte tag = LerByte(dados, ref offset);

            if (tag != 0x02)
                throw new Exception("Formato inválido da chave pública. Integer inválido.");

            int length = LerTamanho(dados, ref offset);

            if (length <= 0)
                throw new Exception("Formato inválido da chave pública. Integer vazio.");

            if (offset + length > dados.Length)
                throw new Exception("Formato inválido da chave pública. Tamanho do Integer inválido.");

            byte[] valor = new byte[length];

            Buffer.BlockCopy(dados, offset, valor, 0, length);

            offset += length;

            return valor;
        }

        /// <summary>
        /// In short form the high bit is clear and the byte itself is the length, from 0 to 127. In
        /// long form the low seven bits give how many big-endian length bytes follow, from 1 to 4.
        /// For example, 82 01 22 reads two bytes: (0x01 &lt;&lt; 8) + 0x22 = 290. 0x80, the
        /// indefinite form, throws.
        /// </summary>
        private static int LerTamanho(byte[] dados, ref int offset)
        {
            byte primeiro = LerByte(dados, ref offset);

            if ((primeiro & 0x80) == 0)
                return primeiro;

            int bytesTamanho = primeiro & 0x7F;

            if (bytesTamanho == 0)
                throw new Exception("Formato inválido da chave pública. Tamanho indefinido inválido.");

            if (bytesTamanho > 4)
                throw new Exception("Formato inválido da chave pública. Tamanho muito grande.");

            if (offset + bytesTamanho > dados.Length)
                throw new Exception("Formato inválido da chave pública. Tamanho incompleto.");

            int length = 0;

            for (int i = 0; i < bytesTamanho; i++)
            {
                length = (length << 8) + dados[offset];
                offset++;
            }

            return length;
        }

        /// <summary>
        /// Every reader goes through this bounds check, so truncated input throws this message
        /// instead of an index error.
        /// </summary>
        private static byte LerByte(byte[] dados, ref int offset)
        {
            if (offset >= dados.Length)
                throw new Exception("Formato inválido da chave pública. Fim inesperado dos dados.");

            byte retorno = dados[offset];

            offset++;

            return retorno;
        }

        /// <summary>
        /// Strips at most one leading zero, and only when more than one byte is present. A single
        /// 0x00 is returned unchanged.
        /// </summary>
        private static byte[] RemoverZeroInicial(byte[] valor)
        {
            if (valor == null)
                return null;

            if (valor.Length > 1 && valor[0] == 0x00)
            {
                byte[] novo = new byte[valor.Length - 1];

                Buffer.BlockCopy(valor, 1, novo, 0, novo.Length);

                return novo;
            }

            return valor;
        }

        /// <summary>
        /// Returns false if either array is null. Otherwise it compares the lengths and then each
        /// byte.
        /// </summary>
        private static bool CompararBytes(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return false;

            if (a.Length != b.Length)
                return false;

            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }

            return true;
        }
    }
}
