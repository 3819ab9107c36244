/*
 * Checks the Smak customer display and the scale reader, both of which work through static state
 * on Program. Display lines are read back from SmakDisplay.txt in the test output folder. Each
 * test puts back what it changed in a finally block, and the "Pdv" collection stops them running
 * alongside other tests that use the same statics.
 */
using System;
using System.IO;
using ConfigPdv;
using SylaTro;
using SylaTro.Teclados;
using Xunit;

namespace Pdv.Tests
{
    [Collection("Pdv")]
    public class DispositivosTests
    {
        [Fact]
        public void DisplaySmakMostraAsDuasLinhasCortadasEPreenchidasEm40Colunas()
        {
            Program.tecladoInicializado = SmakDisplay.Inicializar(null);
            Assert.True(Program.tecladoInicializado);
            try
            {
                // Accents are stripped and the first line is padded to 40 columns.
                SmakDisplay.MostrarMensagem("Café com açúcar", "TOTAL A PAGAR: R$ 1.234,56 - OBRIGADO PELA PREFERÊNCIA");
                // Null leaves the first line unchanged, so it stays "Cafe com acucar". The
                // 13-character prompt is centred with 13 spaces before it and 14 after.
                SmakDisplay.MostrarMensagem(null, SmakDisplay.Centralizar("Informe o CPF"));

                string[] linhas = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmakDisplay.txt"));
                Assert.Equal(new[]
                {
                    "Cafe com acucar                         ",
                    "             Informe o CPF              "
                }, linhas);

                // Unlike null, an empty string blanks the first line to 40 spaces. The
                // 54-character second line is cut at column 40.
                SmakDisplay.MostrarMensagem("", "TOTAL A PAGAR: R$ 1.234,56 - OBRIGADO PELA PREFERÊNCIA");
                linhas = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmakDisplay.txt"));
                Assert.Equal(new string(' ', 40), linhas[0]);
                Assert.Equal("TOTAL A PAGAR: R$ 1.234,56 - OBRIGADO PE", linhas[1]);
            }
            finally
            {
                // This runs even when an assertion fails, so the next test can call Inicializar
                // again.
                SmakDisplay.Finalizar();
                Program.tecladoInicializado = false;
            }
        }

        [Fact]
        public void BalancaSemRespostaVoltaSemSucessoComAMensagem()
        {
            var cfgAnterior = Program.cfg;
            Program.cfg = new ConfigManager.Config { portaBalanca = 3, vBalanca = 9600 };
            try
            {
                var leitura = SylaTro.Balanca.Balanca.LerPesoBalanca();

                Assert.False(leitura.Sucesso);
                Assert.Equal(0m, leitura.Peso);
                // Port 3 in the config appears as COM3 in the message.
                Assert.Contains("COM3", leitura.Mensagem);
            }
            finally
            {
                Program.cfg = cfgAnterior;
            }
        }
    }
}
