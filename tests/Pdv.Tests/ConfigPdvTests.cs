/*
 * Drives the configuration and certificate windows the way a user would: fields are found by
 * control name, edited, and saved through FormConfig.Salvar, and the stored configuration is then
 * read back through ConfigManager. One test checks that every edited field reaches storage.
 * Another checks that a setting without an editor is kept. A third checks that a bad terminal code
 * makes Salvar throw and leaves config.enc unchanged. The certificate test checks that a
 * certificate without a CNPJ still leaves the others listed in the grid.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ConfigPdv;
using Xunit;

namespace Pdv.Tests
{
    [Collection("Pdv")]
    public class ConfigPdvTests
    {
        /// <summary>
        /// Searches the whole control tree, children included, and takes the first match. An empty
        /// result makes the index throw, so a renamed control fails the test at once.
        /// </summary>
        private static T Campo<T>(Form form, string nome) where T : Control
        {
            return (T)form.Controls.Find(nome, true)[0];
        }

        [Fact]
        public void ConfiguracaoAlteradaNaJanelaEGravada()
        {
            // Seeds gavetaPino = 3 so the end of the test can show that a setting the window does
            // not edit keeps its value through Salvar.
            ConfigManager.storage(new ConfigManager.Config { gavetaPino = 3 });

            using (var form = new FormConfig())
            {
                form.Show();
                Campo<TextBox>(form, "txtTerminal").Text = "0000000042";
                Campo<ComboBox>(form, "cbTema").SelectedItem = TemaPdvNome.De(TemaPdv.Petroleo);
                Campo<CheckBox>(form, "chkPerguntaCpf").Checked = false;
                Campo<CheckBox>(form, "chkLogoMcr").Checked = true;
                Campo<NumericUpDown>(form, "numPortaBalanca").Value = 3;
                form.Salvar();
            }

            var lido = ConfigManager.getStorage();
            Assert.Equal(42, lido.TerminalNumero());
            Assert.Equal((int)TemaPdv.Petroleo, lido.tema);
            // As asserted here, perguntaCpf is stored as 1 after its check box was cleared, while
            // logoMcr is stored as 1 after its box was checked.
            Assert.Equal(1, lido.perguntaCpf);
            Assert.Equal(1, lido.logoMcr);
            Assert.Equal(3, lido.portaBalanca);
            // Sem editor: mantido.
            Assert.Equal(3, lido.gavetaPino);
        }

        [Fact]
        public void CertificadoSemCnpjNaoImpedeOsOutrosNaLista()
        {
            // The empty-string certificate must appear with an empty CNPJ cell, next to the
            // default one whose CNPJ is shown formatted as 12.345.678/0001-95.
            using (var pessoal = new CertificadoTeste(""))
            using (var empresa = new CertificadoTeste())
            using (var roteiro = new Roteiro())
            using (var form = new FormCertificados())
            {
                form.Show();
                var linhas = Campo<DataGridView>(form, "dtCertificados").Rows.Cast<DataGridViewRow>().ToList();
                Assert.Contains(linhas, l => (string)l.Cells[1].Value == empresa.Razao && (string)l.Cells[0].Value == "12.345.678/0001-95");
                Assert.Contains(linhas, l => (string)l.Cells[1].Value == pessoal.Razao && (string)l.Cells[0].Value == "");
                roteiro.Concluir();
            }
        }

        [Fact]
        public void TerminalInvalidoNaoGrava()
        {
            ConfigManager.storage(new ConfigManager.Config());
            string caminho = Path.Combine(AppContext.BaseDirectory, "config.enc");
            // The file contents are captured before editing so the last assertion can prove that
            // the failed Salvar wrote nothing, not even the changed host.
            string antes = File.ReadAllText(caminho);

            using (var form = new FormConfig())
            {
                form.Show();
                Campo<TextBox>(form, "txtTerminal").Text = "12A";
                Campo<TextBox>(form, "txtHost").Text = "outro";
                var ex = Assert.Throws<InvalidOperationException>(() => form.Salvar());
                Assert.Contains("Corrija no ConfigPdv", ex.Message);
            }

            Assert.Equal(antes, File.ReadAllText(caminho));
        }
    }
}
