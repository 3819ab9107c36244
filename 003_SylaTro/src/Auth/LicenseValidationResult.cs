/*
 * Carries the result of a check. It is either a success holding a payload or a failure holding an
 * error message. The two factory methods set Sucesso, Erro and Payload together so they agree.
 */
namespace SylaTro.Auth
{
    public class LicenseValidationResult
    {
        public bool Sucesso { get; set; }

        public string Erro { get; set; }

        public LicensePayload Payload { get; set; }

        public static LicenseValidationResult Valida(LicensePayload payload)
        {
            return new LicenseValidationResult
            {
                Sucesso = true,
                Erro = null,
                Payload = payload
            };
        }

        /// <summary>
        /// Payload is null here, so callers must test Sucesso before reading it.
        /// </summary>
        public static LicenseValidationResult Invalida(string erro)
        {
            return new LicenseValidationResult
            {
                Sucesso = false,
                Erro = erro,
                Payload = null
            };
        }
    }
}
