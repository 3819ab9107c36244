using System.Threading;
using System.Windows.Forms;
using ConfigPdv;
using SylaTro;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using Xunit;
using static Pdv.Tests.Tela;

namespace Pdv.Tests
{
    /// <summary>
    /// A partida do caixa pelo StartupContext: configuração, esquema, carga do servidor e empresa,
    /// até a licença, que recusa (não há chave e o servidor de licenças não responde).
    /// </summary>
    [Collection("Pdv")]
    public class InicializacaoTests
    {
        [Fact]
        public void PartidaParaNaLicencaERecusaChaveManualInvalida()
        {
            BancoLocal.Recriar();
            ConfigManager.storage(new ConfigManager.Config());
            DbUtil_Mysql.ExecuteNonQuery(@"REPLACE INTO tslc053 (TERMINAL, CARGA) VALUES ('0000000001', 3);
                REPLACE INTO tsc008a (EMPCOD, EMPNOM, EMPCNPJ, EMPCIDAD, CRT) VALUES (1, 'MERCADO TESTE', '12345678000190', 'SAO PAULO', '1');");

            bool autoInstalar = WindowsFormsSynchronizationContext.AutoInstall;
            WindowsFormsSynchronizationContext.AutoInstall = false;
            try
            {
                using (var roteiro = new Roteiro()
                    .Quando<FormAuth>(f =>
                    {
                        Controle<TextBox>(f, "txtChave").Text = "chave.que.nao.vale";
                        Clicar(f, "btnConfirmar");
                    })
                    .QuandoMensagem())
                {
                    var contexto = new StartupContext();
                    SynchronizationContext.SetSynchronizationContext(new ContextoDoForm(contexto.MainForm));
                    Application.Run(contexto);
                    roteiro.Concluir();
                }
            }
            finally
            {
                WindowsFormsSynchronizationContext.AutoInstall = autoInstalar;
                SynchronizationContext.SetSynchronizationContext(null);
            }

            // A carga e a empresa vieram do servidor; a chave não foi aceita e o erro ficou gravado.
            Assert.Equal(3, CargaDAL.GetCargaLocal());
            Assert.Equal("MERCADO TESTE", Program.empresa.empnom);
            AUTH auth = AuthDAL.GetAuth(1);
            Assert.Equal("", auth.chave);
            Assert.False(string.IsNullOrEmpty(auth.chave_ultimo_erro));
        }
    }
}
