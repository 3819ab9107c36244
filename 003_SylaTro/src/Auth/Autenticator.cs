/*
 * Decides whether a company may use the module identified by MODULO_ID, and records the outcome on
 * the company's AUTH record. VerificarEmpresa loads the AUTH and company records. It then tries,
 * in order: requesting a first key when none is stored, accepting the stored key if it verifies,
 * requesting one replacement, and a 7-day grace period after expiry. ValidarESalvarChaveManual
 * accepts a key typed in by hand, and additionally requires the payload's CNPJ and module to
 * match. Both paths change the same AUTH fields (chave, validade, chave_ultimo_erro) and persist
 * them through AuthDAL.UpdateAuth. The helper results flow back to callers as an
 * AutenticatorResult.
 */
using Newtonsoft.Json;
using SylaTro;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using System;

namespace SylaTro.Auth
{
    /// <summary>
    /// Carries only the API client and the PEM key. Each public call reloads the AUTH and company
    /// records, so no per-company state survives between calls.
    /// </summary>
    public class Autenticator
    {

        /// <summary>
        /// Sent as the module when requesting a key. It is also compared, as an exact string, with
        /// the ModuloId in a manually entered key's payload.
        /// </summary>
        private const string MODULO_ID = "23";
        /// <summary>
        /// Number of days after auth.validade during which access is still granted, when the stored
        /// key fails and the replacement request also fails without a block.
        /// </summary>
        private const int DIAS_TOLERANCIA_LICENCA_VENCIDA = 7;


        private LicenseApiClient api;
        private string baseUrl = "https://api-licencas.example";
        private string tokenApi = "YOUR_API_TOKEN";
        /// <summary>
        /// PEM key passed to LicenseValidator.ValidarChave for every signature check, covering
        /// stored, API-generated and manually entered keys.
        /// </summary>
        private string publicKey = @"-----BEGIN PUBLIC KEY-----
MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAy/GsrFGrml7d03jZBuGg
0KE3AYTvc1hfSwb0KjJLAgDFgHUyTcLlCgi4P7GGqbdOKr2/Uqril3vdMEwa2yeP
jBfqy4DTmYfSPfQUMwlTfp3EvY4+UIzik6FQlWwN6FYvZLrJLnMblqqw7DPSJzLV
tO9wh3QI163+nBtMYZR59mJr4aqdFdmiZkGIjamydJwaahnKMjxvBW4fUP1+iH8w
94EWNTamyVjEPnd6gwI9MPDBPhmpTNJKMrLxbQCRZ4lw/EjJ/0tlVvzIZpiQwseW
0FdXp4EvjUIJhppKTW1Fgd6b7fLsTG90C32OuScVImfmnevRDzQAGCfsuYuA+Zwj
+wIDAQAB
-----END PUBLIC KEY-----";



        public Autenticator()
        {
            // Built once per instance, so every key request from this object uses the same base
            // address and token.
            api = new LicenseApiClient(baseUrl, tokenApi);
        }
        /// <summary>
        /// Returns Liberado true only when a key was generated, the stored key verified, or the
        /// grace period applies. Bloqueado is true only when the key request's response flagged a
        /// block.
        /// </summary>
        public AutenticatorResult VerificarEmpresa(long empresaId)
        {
            var result = new AutenticatorResult();

            // Both records are loaded before either is checked. The three guards below return with
            // Liberado and Bloqueado both false and write nothing.
            AUTH auth = AuthDAL.GetOrCreateAuth(empresaId);
            TSC008A empresa = EmpresaDAL.GetEmpresa(empresaId);

            if (auth == null)
            {
                result.Liberado = false;
                result.Bloqueado = false;
                result.Mensagem = "Não foi possível carregar os dados de autenticação.";
                return result;
            }

            if (empresa == null)
            {
                result.Liberado = false;
                result.Bloqueado = false;
                result.Mensagem = "Empresa não encontrada.";
                return result;
            }

            if (string.IsNullOrWhiteSpace(empresa.empcnpj))
            {
                result.Liberado = false;
                result.Bloqueado = false;
                result.Mensagem = "CNPJ da empresa não informado.";
                return result;
            }

            // 1) Nunca existiu licença, então já tenta a primeira geração
            if (string.IsNullOrWhiteSpace(auth.chave))
            {
                GeracaoLicencaResult primeiraGeracao = TentarGerarValidarESalvarChave(auth, empresa.empcnpj);

                if (primeiraGeracao.Sucesso)
                {
                    result.Liberado = true;
                    result.Bloqueado = false;
                    result.Mensagem = "Licença gerada e validada com sucesso.";
                    return result;
                }

                result.Liberado = false;
                result.Bloqueado = primeiraGeracao.Bloqueado;
                result.Mensagem = primeiraGeracao.Mensagem;
                return result;
            }

            // 2) Já existe chave salva, então valida
            LicenseValidationResult validacao = LicenseValidator.ValidarChave(auth.chave, publicKey);
            // A stored key that passes signature and date checks is accepted as is. Only its
            // validade is refreshed and the last error cleared.
            if (validacao.Sucesso)
            {
                AtualizarAuthComLicencaValida(auth, validacao.Payload);

                result.Liberado = true;
                result.Bloqueado = false;
                result.Mensagem = "Licença válida.";
                return result;
            }

            // 3) Se a chave atual falhou, tenta renovar uma única vez
            GeracaoLicencaResult renovacao = TentarGerarValidarESalvarChave(auth, empresa.empcnpj);

            // On success the helper has already replaced auth.chave and validade and saved them,
            // so nothing more is written here.
            if (renovacao.Sucesso)
            {
                result.Liberado = true;
                result.Bloqueado = false;
                result.Mensagem = "Licença renovada e validada com sucesso.";
                return result;
            }

            // Se a API disse explicitamente que não pode gerar, respeita isso
            if (renovacao.Bloqueado)
            {
                result.Liberado = false;
                result.Bloqueado = true;
                result.Mensagem = renovacao.Mensagem;
                return result;
            }

            // 4) Falhou a renovação. Decide entre bloqueio imediato e tolerância de 7 dias.
            // - se a validade da chave ainda não expirou, bloqueia normal
            // - se a chave venceu há mais de 7 dias, bloqueia normal também
            // - se a chave venceu há até 7 dias, libera temporariamente

            if (EstaDentroDoPrazoDeTolerancia(auth.validade))
            {
                // Example: validade is midnight on day 10 and now is day 14. That is past validade
                // and before day 17, so access is granted. On day 18, or with a null validade, the
                // code falls to the refusal below. The renewal error is stored even when access is
                // granted.
                auth.chave_ultimo_erro = renovacao.Mensagem;
                AuthDAL.UpdateAuth(auth);

                result.Liberado = true;
                result.Bloqueado = false;
                result.Mensagem =
                    "Licença vencida, mas liberada temporariamente dentro do prazo de tolerância de " +
                    DIAS_TOLERANCIA_LICENCA_VENCIDA + " dias.";
                return result;
            }

            // Outside the grace window Liberado is false, yet Bloqueado stays false. This
            // separates an expired or failing key from a block declared by the API.
            auth.chave_ultimo_erro = renovacao.Mensagem;
            AuthDAL.UpdateAuth(auth);

            result.Liberado = false;
            result.Bloqueado = false;
            result.Mensagem = renovacao.Mensagem;
            return result;
        }


        /// <summary>
        /// Makes one key request and, only if the returned key passes LicenseValidator, writes it
        /// into auth.chave. Every failure branch stores its message in chave_ultimo_erro and leaves
        /// the previous chave in place. Bloqueado can be true only when copied from the API result.
        /// </summary>
        private GeracaoLicencaResult TentarGerarValidarESalvarChave(AUTH auth, string cnpj)
        {
            try
            {
                // The surrounding catch turns anything thrown in this block into a non-blocking
                // failure, recorded like the others.
                GerarChaveResult genResult = api.GerarChave(cnpj, MODULO_ID);

                // A API respondeu, mas falhou
                if (!genResult.Sucesso)
                {
                    auth.chave_ultimo_erro = genResult.Mensagem;
                    AuthDAL.UpdateAuth(auth);

                    // The block flag from the API is passed through unchanged. VerificarEmpresa
                    // then refuses access without applying the grace period.
                    return GeracaoLicencaResult.Falha(genResult.Mensagem, genResult.Bloqueado);
                }

                string novaChave = genResult.Chave;

                if (string.IsNullOrWhiteSpace(novaChave))
                {
                    string mensagem = "API retornou sucesso, mas não retornou a chave.";

                    auth.chave_ultimo_erro = mensagem;
                    AuthDAL.UpdateAuth(auth);

                    return GeracaoLicencaResult.Falha(mensagem, false);
                }

                // The new key goes through the same signature and date checks as a stored key
                // before it may replace auth.chave.
                LicenseValidationResult validacao = LicenseValidator.ValidarChave(novaChave, publicKey);

                if (!validacao.Sucesso)
                {
                    string mensagem = "Chave gerada pela API, mas inválida: " + validacao.Erro;

                    auth.chave_ultimo_erro = mensagem;
                    AuthDAL.UpdateAuth(auth);

                    return GeracaoLicencaResult.Falha(mensagem, false);
                }

                // Atualiza a licença local somente depois de gerar e validar a nova chave
                auth.chave = novaChave;
                // Clearing the last error together with setting the new key marks the record as
                // holding a verified key.
                auth.chave_ultimo_erro = "";

                if (validacao.Payload != null)
                {
                    auth.validade = validacao.Payload.ValidaAte;
                }
                else
                {
                    // Falls back to the API's data.validaAte text, parsed by DateTime.TryParse
                    // with the current culture. If that text is absent or does not parse, validade
                    // keeps its previous value.
                    DateTime validaAteRetorno;
                    if (genResult.Data != null &&
                        !string.IsNullOrWhiteSpace(genResult.Data.ValidaAte) &&
                        DateTime.TryParse(genResult.Data.ValidaAte, out validaAteRetorno))
                    {
                        auth.validade = validaAteRetorno;
                    }
                }

                // A single write stores the new key, the cleared error and the validade together.
                AuthDAL.UpdateAuth(auth);

                return GeracaoLicencaResult.Ok();
            }
            catch (Exception ex)
            {
                // The same text is stored and returned. It is not flagged as a block, so
                // VerificarEmpresa may still apply the grace period.
                auth.chave_ultimo_erro = "Erro inesperado ao gerar licença: " + ex.Message;
                AuthDAL.UpdateAuth(auth);

                return GeracaoLicencaResult.Falha(
                    "Erro inesperado ao gerar licença: " + ex.Message,
                    false
                );
            }
        }

        /// <summary>
        /// Unlike the automatic path, this one also requires the payload to be non-null, its CNPJ
        /// digits to match the company's, and its ModuloId to equal MODULO_ID. Guards that fail
        /// before validation write nothing. Rejections after validation store chave_ultimo_erro. An
        /// exception anywhere returns a message and stops the remaining steps.
        /// </summary>
        public AutenticatorResult ValidarESalvarChaveManual(long empresaId, string chaveManual)
        {
            var result = new AutenticatorResult();

            try
            {
                AUTH auth = AuthDAL.GetOrCreateAuth(empresaId);
                TSC008A empresa = EmpresaDAL.GetEmpresa(empresaId);

                if (auth == null)
                {
                    result.Liberado = false;
                    result.Bloqueado = false;
                    result.Mensagem = "Não foi possível carregar os dados de autenticação.";
                    return result;
                }

                if (empresa == null)
                {
                    result.Liberado = false;
                    result.Bloqueado = false;
                    result.Mensagem = "Empresa não encontrada.";
                    return result;
                }

                if (string.IsNullOrWhiteSpace(chaveManual))
                {
                    result.Liberado = false;
                    result.Bloqueado = false;
                    result.Mensagem = "Chave manual não informada.";
                    return result;
                }

                // The key is trimmed before validation, and the same trimmed value is saved
                // further down, so the stored key is exactly the one that was verified.
                LicenseValidationResult validacao =
                    LicenseValidator.ValidarChave(chaveManual.Trim(), publicKey);

                if (!validacao.Sucesso)
                {
                    auth.chave_ultimo_erro = validacao.Erro;
                    AuthDAL.UpdateAuth(auth);

                    result.Liberado = false;
                    result.Bloqueado = false;
                    result.Mensagem = "Chave inválida: " + validacao.Erro;
                    return result;
                }

                if (validacao.Payload == null)
                {
                    auth.chave_ultimo_erro = "Payload da chave inválido.";
                    AuthDAL.UpdateAuth(auth);

                    result.Liberado = false;
                    result.Bloqueado = false;
                    result.Mensagem = "Payload da chave inválido.";
                    return result;
                }

                // valida se a chave pertence à empresa
                string cnpjEmpresa = SomenteNumeros(empresa.empcnpj);
                // Both sides are reduced to digits, so punctuation does not matter. Example:
                // "12.345.678/0001-90" and "12345678000190" both become "12345678000190" and
                // compare equal.
                string cnpjChave = SomenteNumeros(validacao.Payload.Cnpj);

                if (cnpjEmpresa != cnpjChave)
                {
                    auth.chave_ultimo_erro = "A chave informada não pertence a esta empresa.";
                    AuthDAL.UpdateAuth(auth);

                    result.Liberado = false;
                    result.Bloqueado = false;
                    result.Mensagem = "A chave informada não pertence a esta empresa.";
                    return result;
                }

                // valida módulo
                if (validacao.Payload.ModuloId != MODULO_ID)
                {
                    auth.chave_ultimo_erro = "A chave informada não pertence ao módulo correto.";
                    AuthDAL.UpdateAuth(auth);

                    result.Liberado = false;
                    result.Bloqueado = false;
                    result.Mensagem = "A chave informada não pertence ao módulo correto.";
                    return result;
                }

                // salva chave válida
                auth.chave = chaveManual.Trim();
                // Taken straight from the payload, which was checked for null above.
                auth.validade = validacao.Payload.ValidaAte;
                auth.chave_ultimo_erro = "";

                AuthDAL.UpdateAuth(auth);

                result.Liberado = true;
                result.Bloqueado = false;
                result.Mensagem = "Chave manual validada e salva com sucesso.";
                return result;
            }
            catch (Exception ex)
            {
                // An exception here is only reported. No AUTH update is attempted in this branch.
                result.Liberado = false;
                result.Bloqueado = false;
                result.Mensagem = "Erro ao validar chave manual: " + ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Keeps the characters for which char.IsDigit is true, in their original order, and
        /// returns "" for null or blank input.
        /// </summary>
        private string SomenteNumeros(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto))
                return "";

            string resultado = "";

            for (int i = 0; i < texto.Length; i++)
            {
                if (char.IsDigit(texto[i]))
                    resultado += texto[i];
            }

            return resultado;
        }



        /// <summary>
        /// A null payload leaves the previous validade untouched. The error is always cleared and
        /// the record saved, so every successful stored-key check writes to the database.
        /// </summary>
        private void AtualizarAuthComLicencaValida(AUTH auth, LicensePayload payload)
        {
            if (payload != null)
            {
                auth.validade = payload.ValidaAte;
            }

            auth.chave_ultimo_erro = "";
            AuthDAL.UpdateAuth(auth);
        }

        /// <summary>
        /// True only when the local clock (DateTime.Now) is strictly after validade and no more
        /// than DIAS_TOLERANCIA_LICENCA_VENCIDA days past it. A missing validade gives false.
        /// </summary>
        private bool EstaDentroDoPrazoDeTolerancia(DateTime? validade)
        {
            if (!validade.HasValue)
                return false;

            DateTime agora = DateTime.Now;
            DateTime dataValidade = validade.Value;

            // A key that has not yet expired failed for some other reason, so no grace period is
            // given.
            if (agora <= dataValidade)
            {
                return false;
            }

            DateTime limiteTolerancia = dataValidade.AddDays(DIAS_TOLERANCIA_LICENCA_VENCIDA);
            // The bound is inclusive: exactly seven days after validade still counts as inside the
            // window.
            return agora <= limiteTolerancia;
        }

    }

    /// <summary>
    /// Outcome returned to callers of both public methods. Mensagem is set on every path that
    /// returns one.
    /// </summary>
    public class AutenticatorResult
    {
        public bool Liberado { get; set; }
        public bool Bloqueado { get; set; }
        public string Mensagem { get; set; }
    }

    /// <summary>
    /// Outcome of one key request-and-validate attempt. It is created only through Ok and Falha.
    /// </summary>
    public class GeracaoLicencaResult
    {
        public bool Sucesso { get; set; }
        public bool Bloqueado { get; set; }
        public string Mensagem { get; set; }

        public static GeracaoLicencaResult Ok()
        {
            return new GeracaoLicencaResult
            {
                Sucesso = true,
                Bloqueado = false,
                Mensagem = "Licença gerada com sucesso."
            };
        }

        /// <summary>
        /// Bloqueado is true only when the caller passes true, which happens only when relaying a
        /// blocked API response.
        /// </summary>
        public static GeracaoLicencaResult Falha(string mensagem, bool bloqueado)
        {
            return new GeracaoLicencaResult
            {
                Sucesso = false,
                Bloqueado = bloqueado,
                Mensagem = mensagem
            };
        }
    }




}
