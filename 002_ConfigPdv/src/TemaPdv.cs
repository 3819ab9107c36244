namespace ConfigPdv
{
    /// <summary>
    /// Tema do PDV, gravado como int em Config.tema. Claro é o mesmo tema que padrao (azul),
    /// o que nada altera na paleta.
    /// </summary>
    public enum TemaPdv
    {
        padrao = 0,
        Claro = padrao,
        Grafite,
        Petroleo,
        Ameixa,
        Vermelho,
        Laranja,
        Amarelo,
        Marrom,
        Verde
    }
}
