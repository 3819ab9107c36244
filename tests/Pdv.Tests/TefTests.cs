using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SylaTro;
using SylaTro.Fiscal;
using SylaTro.Models.Sqlite;
using Xunit;

namespace Pdv.Tests
{
    /// <summary>
    /// TEF pelo FormTef com o substituto da CliSiTef (stubs/clisitef), configurado como o
    /// FormInicializar faz.
    /// </summary>
    [Collection("Pdv")]
    public class TefTests
    {
        private readonly SiTefClient tef = new SiTefClient();

        public TefTests()
        {
            Assert.Equal(0, tef.Configure(new SiTefClient.ConfigureArgs("127.0.0.1", "00000000", "00000001", "[ParamsClient=1=11222333000181;2=00000000000000]")));
            Type program = typeof(FormTef).Assembly.GetType("SylaTro.Program");
            program.GetField("tef").SetValue(null, tef);
            if (program.GetField("cfg").GetValue(null) == null)
                program.GetField("cfg").SetValue(null, new ConfigPdv.ConfigManager.Config());
        }

        [Fact]
        public void DebitoAprovadoComComprovantesENsu()
        {
            var fiscal = DadosFiscais();
            var (frm, janelas) = Mostrar(() => new FormTef(new TSLC005 { debito = 1 }, 25.90m, fiscal, 0));

            Assert.Empty(janelas);
            Assert.True(frm.aprovado);
            Assert.Contains("25,90", frm.comprovante.cliente);
            Assert.Contains("25,90", frm.comprovante.caixa);
            Assert.NotEqual(frm.comprovante.cliente, frm.comprovante.caixa);
            Assert.NotEmpty(frm.comprovante.nsu);
            Assert.Equal(frm.comprovante.autorizacao, frm.comprovante.autorizacaoNfce);
            // o CNPJ de teste da credenciadora é trocado pelo real
            Assert.Equal("84071335000190", frm.comprovante.cnpjCredenciadoraNfce);
            Assert.Equal(0, tef.Finish(true, fiscal, ""));
        }

        [Fact]
        public void SairDoMenuCancelaOPagamento()
        {
            var (frm, janelas) = Mostrar(() => new FormTef(new TSLC005(), 10m, DadosFiscais(), 0));

            Assert.False(frm.aprovado);
            Assert.Equal("", frm.comprovante.nsu);
            // o menu e a mensagem do TEF com o último texto
            Assert.Equal(2, janelas.Count);
        }

        [Fact]
        public void PendenteSemConfirmacaoEDesfeitoNaConsulta()
        {
            // venda interrompida: aprovado, mas sem Finish
            Assert.True(Mostrar(() => new FormTef(new TSLC005 { debito = 1 }, 7.5m, DadosFiscais(), 0)).frm.aprovado);

            var (_, avisos) = Mostrar(() => new FormTef());
            Assert.Contains(avisos, a => a.Contains("Pendências canceladas"));
            Assert.Empty(Mostrar(() => new FormTef()).janelas);
        }

        [Fact]
        public void TesteDoTefResponde()
        {
            var (_, janelas) = Mostrar(() => new FormTef(valorPagar: 0, modo: 3));

            Assert.Contains("PinPad: conectado", Assert.Single(janelas));
            Assert.Contains("Comunicação com o SiTef: OK", janelas[0]);
        }

        private static SiTefClient.FiscalData DadosFiscais()
        {
            var d = DateTime.Now;
            return new SiTefClient.FiscalData(d.ToString("yyyyMMddHHmmss"), d.ToString("yyyyMMdd"), d.ToString("HHmmss"), "00000001");
        }

        /// <summary>
        /// ShowDialog numa thread de interface, como o caixa; um timer nela fecha as janelas que o
        /// FormTef abre (sai do menu, fecha as mensagens) e guarda o texto de cada uma.
        /// </summary>
        private static (FormTef frm, List<string> janelas) Mostrar(Func<FormTef> criar)
        {
            FormTef frm = null;
            var janelas = new List<string>();
            Exception erro = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (frm = criar())
                    using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                    {
                        timer.Tick += (s, e) =>
                        {
                            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != frm && f.Visible).ToList())
                            {
                                janelas.Add(f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) as string ?? f.Text);
                                f.Close();
                            }
                        };
                        // O contexto do WinForms no Mono é estático (preso à primeira thread de
                        // interface do processo): os awaits do FormTef voltam por este form.
                        SynchronizationContext.SetSynchronizationContext(new ContextoDoForm(frm));
                        timer.Start();
                        frm.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    erro = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "o FormTef não fechou");
            if (erro != null)
                throw erro;
            return (frm, janelas);
        }
    }
}
