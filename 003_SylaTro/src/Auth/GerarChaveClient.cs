/*
 * Sends a POST with the CNPJ and module as JSON to the key-generation endpoint. It turns every
 * outcome into a GerarChaveResult and never throws. A success requires a 2xx status, an "ok" flag
 * and a non-empty key. Every other case yields a failure carrying a message, the status code (0
 * when none exists), and any block flag, block type and code read from the body. The response body
 * is mapped through GerarChaveResponse and GerarChaveData. When the typed fields give no error
 * text, ExtrairMensagemErro looks in the raw JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;

namespace SylaTro.Auth
{
    /// <summary>
    /// Holds only the base address and token. A new RestClient is built for each request.
    /// </summary>
    public class LicenseApiClient
    {
        private readonly string _baseUrl;
        private readonly string _apiToken;

        public LicenseApiClient(string baseUrl, string apiToken)
        {
            _baseUrl = baseUrl.TrimEnd('/');
            _apiToken = apiToken;
        }

        public GerarChaveResult GerarChave(string cnpj, string modulo)
        {
            try
            {
                var client = new RestClient(_baseUrl);

                var request = new RestRequest("/api/licencas/gerar-chave", Method.Post);
                request.AddHeader("x-api-token", _apiToken);
                request.AddHeader("Content-Type", "application/json");

                string jsonBody = JsonConvert.SerializeObject(new
                {
                    cnpj = cnpj,
                    modulo = modulo
                });

                request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);

                // RestSharp's Execute returns error statuses and transport failures inside the
                // response (ErrorException) rather than throwing. That is why the checks below
                // inspect the response.
                RestResponse response = client.Execute(request);

                if (response == null)
                {
                    return GerarChaveResult.Falha(
                        "A API não retornou resposta.",
                        0,
                        false,
                        null,
                        null
                    );
                }

                int statusCode = (int)response.StatusCode;
                string rawContent = response.Content;

                // With no body, a transport exception message is reported if one exists, otherwise
                // a generic empty-response message.
                if (string.IsNullOrWhiteSpace(rawContent))
                {
                    if (response.ErrorException != null)
                    {
                        return GerarChaveResult.Falha(
                            "Erro de comunicação com a API: " + response.ErrorException.Message,
                            statusCode,
                            false,
                            null,
                            null
                        );
                    }

                    return GerarChaveResult.Falha(
                        "A API retornou resposta vazia.",
                        statusCode,
                        false,
                        null,
                        null
                    );
                }

                GerarChaveResponse retorno = null;

                try
                {
                    // Invalid JSON produces a failure whose message includes the raw body. A body
                    // of literal null deserializes to null without throwing, and the retorno null
                    // checks below handle it.
                    retorno = JsonConvert.DeserializeObject<GerarChaveResponse>(rawContent);
                }
                catch
                {
                    return GerarChaveResult.Falha(
                        "A API retornou um JSON inválido: " + rawContent,
                        statusCode,
                        false,
                        null,
                        null
                    );
                }

                // All three conditions must hold. For example, 200 with "ok": false, or 500 with
                // "ok": true, both take the error path below.
                if (statusCode >= 200 && statusCode <= 299 && retorno != null && retorno.Ok)
                {
                    if (retorno.Data == null || string.IsNullOrWhiteSpace(retorno.Data.Chave))
                    {
                        return GerarChaveResult.Falha(
                            "A API retornou sucesso, mas não retornou a chave.",
                            statusCode,
                            false,
                            null,
                            null
                        );
                    }

                    return GerarChaveResult.Ok(
                        retorno.Data.Chave,
                        retorno.Data,
                        statusCode
                    );
                }

                // Error text falls back in order: body fields, then the HTTP StatusDescription,
                // then a fixed message.
                string mensagem = ExtrairMensagemErro(rawContent, retorno);

                if (string.IsNullOrWhiteSpace(mensagem))
                {
                    mensagem = response.StatusDescription;
                }

                if (string.IsNullOrWhiteSpace(mensagem))
                {
                    mensagem = "Não foi possível gerar a chave.";
                }

                // Block flag, block type and code come only from a parsed body. A null body yields
                // false, null and null.
                bool bloqueado = retorno != null && retorno.Bloqueado;
                string tipoBloqueio = retorno != null ? retorno.TipoBloqueio : null;
                string code = retorno != null ? retorno.Code : null;

                return GerarChaveResult.Falha(
                    mensagem,
                    statusCode,
                    bloqueado,
                    tipoBloqueio,
                    code
                );
            }
            catch (Exception ex)
            {
                // Status 0 here, as in the no-response case, means no HTTP status was obtained.
                return GerarChaveResult.Falha(
                    "Erro inesperado ao requisitar chave: " + ex.Message,
                    0,
                    false,
                    null,
                    null
                );
            }
        }

        /// <summary>
        /// Checks the typed fields in the fixed order mensagem, message, erro, error, details. It
        /// then reads the same keys from the raw JSON. Any parse exception returns null, so
        /// GerarChave falls back to StatusDescription.
        /// </summary>
        private string ExtrairMensagemErro(string json, GerarChaveResponse retorno)
        {
            try
            {
                if (retorno != null)
                {
                    if (!string.IsNullOrWhiteSpace(retorno.Mensagem))
                        return retorno.Mensagem;

                    if (!string.IsNullOrWhiteSpace(retorno.Message))
                        return retorno.Message;

                    if (!string.IsNullOrWhiteSpace(retorno.Erro))
                        return retorno.Erro;

                    if (!string.IsNullOrWhiteSpace(retorno.Error))
                        return retorno.Error;

                    if (!string.IsNullOrWhiteSpace(retorno.Details))
                        return retorno.Details;
                }

                JObject obj = JObject.Parse(json);

                string mensagem =
                    Convert.ToString(obj["mensagem"]) ??
                    Convert.ToString(obj["message"]) ??
                    Convert.ToString(obj["erro"]) ??
                    Convert.ToString(obj["error"]) ??
                    Convert.ToString(obj["details"]);

                return mensagem;
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Ok fills Chave and Data, and Falha sets both to null. Callers should read Data only when
    /// Sucesso is true, as Autenticator does.
    /// </summary>
    public class GerarChaveResult
    {
        public bool Sucesso { get; set; }
        public int StatusCode { get; set; }
        public string Mensagem { get; set; }

        public string Chave { get; set; }
        public GerarChaveData Data { get; set; }

        public bool Bloqueado { get; set; }
        public string TipoBloqueio { get; set; }
        public string Code { get; set; }

        public static GerarChaveResult Ok(string chave, GerarChaveData data, int statusCode)
        {
            return new GerarChaveResult
            {
                Sucesso = true,
                StatusCode = statusCode,
                Mensagem = "Chave gerada com sucesso.",
                Chave = chave,
                Data = data,
                Bloqueado = false,
                TipoBloqueio = null,
                Code = null
            };
        }

        public static GerarChaveResult Falha(string mensagem, int statusCode, bool bloqueado, string tipoBloqueio, string code)
        {
            return new GerarChaveResult
            {
                Sucesso = false,
                StatusCode = statusCode,
                Mensagem = mensagem,
                Bloqueado = bloqueado,
                TipoBloqueio = tipoBloqueio,
                Code = code,
                Chave = null,
                Data = null
            };
        }
    }

    /// <summary>
    /// Maps the API's JSON keys onto properties. A missing "ok" or "bloqueado" deserializes as
    /// false, so a body without "ok" is treated as a failure.
    /// </summary>
    public class GerarChaveResponse
    {
        [JsonProperty("ok")]
        public bool Ok { get; set; }

        [JsonProperty("bloqueado")]
        public bool Bloqueado { get; set; }

        [JsonProperty("tipoBloqueio")]
        public string TipoBloqueio { get; set; }

        [JsonProperty("mensagem")]
        public string Mensagem { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("erro")]
        public string Erro { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("details")]
        public string Details { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("data")]
        public GerarChaveData Data { get; set; }
    }

    /// <summary>
    /// Dates arrive as strings. Autenticator parses only ValidaAte, and only when the key's own
    /// payload is null.
    /// </summary>
    public class GerarChaveData
    {
        [JsonProperty("chave")]
        public string Chave { get; set; }

        [JsonProperty("emitidaEm")]
        public string EmitidaEm { get; set; }

        [JsonProperty("validaDe")]
        public string ValidaDe { get; set; }

        [JsonProperty("validaAte")]
        public string ValidaAte { get; set; }

        [JsonProperty("competencia")]
        public string Competencia { get; set; }
    }
}
