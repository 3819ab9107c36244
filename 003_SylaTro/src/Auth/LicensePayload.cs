/*
 * A data class for a license record that Newtonsoft.Json fills from JSON and writes back to it.
 * Each JsonProperty attribute sets the JSON key, so renaming a C# property does not change the
 * format.
 */
using System;
using Newtonsoft.Json;

namespace SylaTro.Auth
{
    public class LicensePayload
    {
        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }
        
        [JsonProperty("clienteId")]
        public string ClienteId { get; set; }

        [JsonProperty("clienteNome")]
        public string ClienteNome { get; set; }

        [JsonProperty("moduloId")]
        public string ModuloId { get; set; }

        [JsonProperty("moduloDescricao")]
        public string ModuloDescricao { get; set; }

        [JsonProperty("emitidaEm")]
        public DateTime EmitidaEm { get; set; }

        [JsonProperty("validaDe")]
        public DateTime ValidaDe { get; set; }

        [JsonProperty("validaAte")]
        public DateTime ValidaAte { get; set; }

        [JsonProperty("competencia")]
        public string Competencia { get; set; }

        /// <summary>
        /// DiasValidade is kept as given. Nothing here checks it against ValidaDe and ValidaAte.
        /// </summary>
        [JsonProperty("diasValidade")]
        public int DiasValidade { get; set; }

        [JsonProperty("jti")]
        public string Jti { get; set; }
    }
}
