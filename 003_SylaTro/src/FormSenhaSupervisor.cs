namespace SylaTro
{
    /// <summary>
    /// Supervisor password the TEF asks for (field type 500): the masked TEF input with at least
    /// one character. DialogResult is OK only when a password was confirmed.
    /// </summary>
    public class FormSenhaSupervisor : FormColetaTef
    {
        public string Senha => Valor;

        public FormSenhaSupervisor() : base("Senha do supervisor", 1, 0, true)
        {
        }
    }
}
