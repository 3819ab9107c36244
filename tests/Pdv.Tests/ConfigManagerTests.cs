/*
 * Checks that the PDV configuration survives a save and load through config.enc in the test
 * binaries folder, and that a non-numeric terminal code is refused. The Pdv collection keeps these
 * tests from running alongside other tests that use the same file.
 */
using System;
using System.IO;
using ConfigPdv;
using Xunit;

namespace Pdv.Tests
{
    [Collection("Pdv")]
    public class ConfigManagerTests
    {
        [Fact]
        public void GravaELeConfiguracaoCifrada()
        {
            var cfg = new ConfigManager.Config { host = "localhost", terminal = "0000000007", totSat = 150.25m, tema = 3 };
            ConfigManager.storage(cfg);

            // Reading the raw file shows the host value is not stored as plain text.
            string bruto = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config.enc"));
            Assert.DoesNotContain("localhost", bruto);

            var lido = ConfigManager.getStorage();
            Assert.Equal("localhost", lido.host);
            // The ten-character terminal text 0000000007 comes back from TerminalNumero as the
            // number 7.
            Assert.Equal(7, lido.TerminalNumero());
            Assert.Equal(150.25m, lido.totSat);
            Assert.Equal(3, lido.tema);
        }

        [Fact]
        public void TerminalInvalidoLancaErro()
        {
            var cfg = new ConfigManager.Config { terminal = "12A" };
            Assert.Throws<InvalidOperationException>(() => cfg.TerminalNumero());
        }
    }
}
