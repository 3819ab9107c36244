namespace SylaTro
{
    // Provisório (montagem do build): só o Log de src/FormInicializar.cs, que SqliteSchemaDAL chama
    // por Program.formInicializar, enquanto src/FormInicializar.cs está na lista <Compile Remove>.
    // Sai do projeto quando src/FormInicializar.cs entra no build.
    public class FormInicializar
    {
        public void Log(string text)
        {
        }
    }
}
