using RestSharp;
using System;

namespace SylaTro.Services
{
    /// <summary>
    /// Client for the XML upload endpoint. One instance serves one round of UploadXmlDAL.EnviarXmls.
    /// EnviarXml never throws: transport errors and refusals all come back as
    /// Falha.
    /// </summary>
    public class XmlUploadService : IDisposable
    {
        private readonly string _baseUrl;
        private readonly string _token;
        private RestClient _client;

        public XmlUploadService(string baseUrl, string token)
        {
            _baseUrl = (baseUrl ?? "").TrimEnd('/');
            _token = token;
        }

        public XmlUploadResultado EnviarXml(string caminhoXml, string cnpjEmitente, string serie, string competenciaYYYYMM)
        {
            try
            {
                // The client is created on the first upload and kept for the rest of the round.
                if (_client == null)
                {
                    _client = new RestClient(new RestClientOptions(_baseUrl) { Timeout = TimeSpan.FromSeconds(30) });
                }

                var request = new RestRequest("/api/xml/upload", Method.Post);
                request.AddHeader("x-api-token", _token ?? "");
                request.AlwaysMultipartFormData = true;
                request.AddParameter("cnpj", cnpjEmitente ?? "");
                request.AddParameter("serie", serie ?? "");
                request.AddParameter("competencia", competenciaYYYYMM ?? "");
                request.AddFile("arquivo", caminhoXml, "application/xml");

                RestResponse response = _client.Execute(request);

                if (response == null)
                {
                    return XmlUploadResultado.Falha("O servidor de XML não retornou resposta.", 0);
                }

                int statusCode = (int)response.StatusCode;

                if (response.IsSuccessful)
                {
                    return XmlUploadResultado.Ok(statusCode);
                }

                // Transport errors have no status; the exception message tells why.
                string mensagem = response.ErrorException != null
                    ? "Erro de comunicação com o servidor de XML: " + response.ErrorException.Message
                    : (string.IsNullOrWhiteSpace(response.Content) ? response.StatusDescription : response.Content);

                return XmlUploadResultado.Falha(mensagem, statusCode);
            }
            catch (Exception ex)
            {
                return XmlUploadResultado.Falha("Erro inesperado ao enviar XML: " + ex.Message, 0);
            }
        }

        public void Dispose()
        {
            _client?.Dispose();
            _client = null;
        }
    }

    /// <summary>
    /// UploadXmlDAL only reads Sucesso; Mensagem and StatusCode say why an upload failed.
    /// </summary>
    public class XmlUploadResultado
    {
        public bool Sucesso { get; set; }
        public int StatusCode { get; set; }
        public string Mensagem { get; set; }

        public static XmlUploadResultado Ok(int statusCode)
        {
            return new XmlUploadResultado
            {
                Sucesso = true,
                StatusCode = statusCode,
                Mensagem = "XML enviado com sucesso."
            };
        }

        public static XmlUploadResultado Falha(string mensagem, int statusCode)
        {
            return new XmlUploadResultado
            {
                Sucesso = false,
                StatusCode = statusCode,
                Mensagem = mensagem
            };
        }
    }
}
