using System.Runtime.CompilerServices;

// Os testes leem e ajustam Program.cfg/Program.empresa (Program é internal).
[assembly: InternalsVisibleTo("Pdv.Tests")]
