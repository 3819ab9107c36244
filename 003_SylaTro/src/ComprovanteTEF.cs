namespace SylaTro
{
    /// <summary>
    /// Data returned by a TEF transaction (FormTef.TratarDevolveDado). Fields stay "" when the
    /// library does not send them.
    /// </summary>
    public class ComprovanteTEF
    {
        public string cliente = "";
        public string caixa = "";
        public string nsu = "";
        public string nsusitef = "";
        public string autorizacao = "";
        public string cnpjCredenciadoraNfce = "";
        public string bandeiraNfce = "";
        public string autorizacaoNfce = "";
        public string idCarteiraDigital = "";
        public string nomeCarteiraDigital = "";
        public string bandeiraCarteiraDigital = "";
        public string endToEndId = "";
    }
}
