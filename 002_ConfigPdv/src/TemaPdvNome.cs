/*
 * Turns a TemaPdv value into its display name; any value without its own arm, such as an
 * out-of-range number, yields "Azul (padrão)".
 */
namespace ConfigPdv
{
    public static class TemaPdvNome
    {
        public static string De(TemaPdv tema) => tema switch
        {
            TemaPdv.Grafite => "Grafite",
            TemaPdv.Petroleo => "Petróleo",
            TemaPdv.Ameixa => "Ameixa",
            TemaPdv.Vermelho => "Vermelho",
            TemaPdv.Laranja => "Laranja",
            TemaPdv.Amarelo => "Amarelo",
            TemaPdv.Marrom => "Marrom",
            TemaPdv.Verde => "Verde",
            _ => "Azul (padrão)",
        };
    }
}
