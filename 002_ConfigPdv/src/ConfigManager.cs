/*
 * Keeps the point-of-sale configuration as one Config object, serialized to JSON with Newtonsoft,
 * AES-encrypted and written as Base64 text to a file in the application's base directory. Reading
 * goes through getStorage, which first calls initConfig so that a missing file is replaced by a
 * defaulted Config, then reads, decrypts and deserializes it. storage is the only write path and
 * overwrites the whole file. Encrypt and Decrypt share the static key and the same IV, so a file
 * only round-trips when both use identical settings.
 */
using Newtonsoft.Json;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;

namespace ConfigPdv
{
    public class ConfigManager
    {

        /// <summary>
        /// Turned into bytes with UTF-8 by Encrypt and Decrypt; AES accepts only 16, 24 or 32 byte
        /// keys, so a string of another byte length makes setting Key throw.
        /// </summary>
        private static string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
        /// <summary>
        /// Relative name; CaminhoArquivo anchors it to AppContext.BaseDirectory, so the location
        /// does not depend on the current working directory.
        /// </summary>
        private static string pathFile = "config.enc";

        /// <summary>
        /// The property initializers act as defaults: a new instance saved by initConfig carries
        /// them, and properties absent from the stored JSON keep them on deserialization.
        /// </summary>
        public class Config
        { 
            public string host { get; set; } = "127.0.0.1";
            public string usuario { get; set; } = "quasaren";
            public string senha { get; set; } = "1234";
            public string banco {  get; set; } = "cynenia";
            public string terminal { get; set; } = "0000000001";
            /// <summary>
            /// Trims terminal and parses it as an int, so "0000000001" gives 1; null is treated as
            /// empty, and any text that does not parse throws instead of returning a fallback.
            /// </summary>
            public int TerminalNumero()
            {
                if (!int.TryParse((terminal ?? "").Trim(), out int n))
                {
                    throw new InvalidOperationException(
                        "Número do terminal inválido na configuração do PDV: \"" + terminal + "\". Corrija no ConfigPdv.");
                }

                return n;
            }
            public string porta {  get; set; } = "3306";
            public int empresa { get; set; } = 1;
            public string conta { get; set; } = "0000000010";
            public int balanca {  get; set; } = 1;
            public int tipoBalanca { get; set; } = 1;
            public string idCsc {  get; set; } = "";
            public string csc { get; set; } = "";
            public int serie { get; set; } = 1;
            public string certificado { get; set; } = "";
            public string impressora { get; set; } = "tstisat";
            public string ipSitef { get; set; } = "127.0.0.1";
            public string lojaSitef { get; set; } = "00000000";
            public string terminalSitef { get; set; } = "00000001";
            public int vBalanca { get; set; } = 9600;
            public int viasPrazo { get; set; } = 1;
            public int perguntaImpressao { get; set; } = 1;
            public int formaDinheiro { get; set; } = 1;
            public int formaCredito { get; set; } = 2;
            public int formaDebito { get; set; } = 3;
            public int formaConvenio { get; set; } = 5;
            public int formaPix { get; set; } = 4;
            public int formaVoucher { get; set; } = 6;
            public int modeloFiscal { get; set; }
            public int modeloImpressora { get; set; }
            public int qrcodeTela { get; set; }
            public int tef { get; set; }
            public int tecladoSmak { get; set; }
            public decimal totSat { get; set; }
            public decimal acrescim { get; set; }
            public int portaBalanca { get; set; }
            public int modo { get; set; }
            public int ambientefiscal { get; set; }
            public int perguntaCpf { get; set; }
            public int envioXml { get; set; }
            public int inativaComanda { get; set; }
            public int totalFechamento { get; set; }
            public int modeloPrazo { get; set; }
            public int transferencia { get; set; }
            public int ficha { get; set; }
            public long diversos { get; set; }
            public int pagamentoRapido { get; set; }
            public int buscaCodigoInt { get; set; }
            public int logoMcr { get; set; }
            public int desligarEncerrar { get; set; }
            public int tema { get; set; }
            public int gavetaPino { get; set; }
            public int pesquisaRapida { get; set; }
        }

        private static string CaminhoArquivo()
        {
            return Path.Combine(AppContext.BaseDirectory, pathFile);
        }

        private static void initConfig()
        {
            // Creates the file only when it is absent; an existing file that cannot be read is
            // left alone and fails later in getStorage.
            if (!File.Exists(CaminhoArquivo()))
            {
                storage(new ConfigManager.Config());
            }
        }

        public static void storage(ConfigManager.Config config) 
        {
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(config);
            string encrypted = Encrypt(json, key);
            // WriteAllText replaces the previous content, so each call stores the full object
            // rather than merging with it.
            File.WriteAllText(CaminhoArquivo(), encrypted);
        }

        public static ConfigManager.Config getStorage()
        {
            // Must run before the read so that a first launch finds a file to decrypt.
            initConfig();
            string encrypted = File.ReadAllText(CaminhoArquivo());
            string decrypted = Decrypt(encrypted, key);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ConfigManager.Config>(decrypted);
        }


        private static string Encrypt(string text, string key) 
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = new byte[16]; // IV zero (não recomendado para produção, mas aceitável para muitos casos simples)

                using (var encryptor = aes.CreateEncryptor())
                using (var ms = new MemoryStream())
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                using (var writer = new StreamWriter(cs))
                {
                    writer.Write(text);
                    // Closing the writer flushes it and the CryptoStream, which writes the final
                    // padded block; reading ms before this would miss that block.
                    writer.Close();
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        private static string Decrypt(string encryptedText, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = new byte[16]; // Mesmo IV usado na criptografia

                using (var decryptor = aes.CreateDecryptor())
                using (var ms = new MemoryStream(Convert.FromBase64String(encryptedText)))
                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                using (var reader = new StreamReader(cs))
                {
                    // A different key or a damaged file usually fails at padding removal with a
                    // CryptographicException instead of returning text.
                    return reader.ReadToEnd();
                }
            }
        }


    }
}
