namespace SylaTro.Balanca
{
    /// <summary>
    /// Uma leitura da balança. Sucesso indica que um peso foi lido (mesmo zero).
    /// </summary>
    public class ResultadoBalanca
    {
        public bool Sucesso { get; set; }
        /// <summary>
        /// Peso em kg.
        /// </summary>
        public decimal Peso { get; set; }
        public string Mensagem { get; set; } = "";
        /// <summary>
        /// Resposta bruta da balança, como chegou pela serial.
        /// </summary>
        public string TextoRetornado { get; set; } = "";
    }
}
