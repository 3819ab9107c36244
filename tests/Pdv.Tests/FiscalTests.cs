using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ACBr.NFCe;
using SylaTro;
using SylaTro.DAL;
using SylaTro.Fiscal;
using SylaTro.Impressao;
using SylaTro.Models.Sqlite;
using Xunit;

namespace Pdv.Tests
{
    /// <summary>
    /// NFC-e da venda pelo NFCeManager contra o substituto da ACBrLib (homologação), com o certificado
    /// de CertificadoTeste e a numeração começando num número ainda não usado no substituto.
    /// </summary>
    [Collection("Pdv")]
    public class FiscalTests : IDisposable
    {
        private readonly CertificadoTeste certificado;
        // Impressora só destes testes; o spooler substituto grava em bin/spool.
        private readonly string impressora = "fiscal-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly int numeroInicial = new Random().Next(1, 999000000);

        public FiscalTests()
        {
            BancoLocal.Recriar();
            Program.cfg.ambientefiscal = 1;
            Program.cfg.modeloFiscal = 1;
            Program.cfg.perguntaImpressao = 0;
            Program.cfg.impressora = impressora;
            Program.empresa = CertificadoTeste.Empresa();
            certificado = new CertificadoTeste();
            certificado.Configurar("1");

            DbUtil_Sqlite.ExecuteNonQuery(new TSLC003
            {
                id = 7, codbar = "0000000000000789", descpro = "COPO D'AGUA", preco1 = 10m, uni = "UN", ncm = "22011000", cfop = "5102",
                cst = "0102", tppis = "07", tpcofinss = "07", cstcbs = "000", cclasstrib = "000001"
            }.InsertImport());
            var numeracao = NfceDAL.BuscarNumeracao();
            numeracao.numero = numeroInicial;
            NfceDAL.AlterarNumeracao(numeracao);
        }

        public void Dispose()
        {
            certificado.Dispose();
        }

        // Venda fiscal de 2 x 10,00 em dinheiro, gravada como o FormCaixa.RegistrarVenda
        private static TSLV010 Venda()
        {
            var item = ProdutoDAL.BuscarProdutoCodbar("789").ProdutoVenda(2);
            return VendaDAL.CriarVenda(new TSLV010 { empresa = 1, bruto = 20m, liquido = 20m, fiscal = 1, nfce = 1 },
                new List<TSLV011> { item },
                new List<TSLV010B> { new TSLV010B { codigo = 1, descricao = "DINHEIRO", valor = 20m } });
        }

        // Cupom impresso (um só trabalho por teste) na página de código da impressora
        private string Cupom()
        {
            string pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spool");
            return Encoding.GetEncoding(850).GetString(File.ReadAllBytes(Assert.Single(Directory.GetFiles(pasta, impressora + "_*.prn"))));
        }

        [Fact]
        public void VendaFiscalEAutorizadaComAChaveCalculadaEXmlNoDiscoEOCupomTrazOQrCode()
        {
            var venda = NFCeManager.EmitirNfce(Venda());
            ImpressaoNFCE.ImprimirNfce(venda, VendaDAL.BuscarProdutos(venda.id), VendaDAL.BuscarPagamentos(venda.id));

            Assert.Equal(1, venda.autorizado);
            var gravada = VendaDAL.BuscarVendaId(venda.id);
            Assert.Equal(numeroInicial.ToString().PadLeft(6, '0'), gravada.cupom);
            // A chave que o NFCeManager montou é a do XML que o autorizador gravou.
            Assert.Equal(NfceDAL.BuscarChavesVenda(venda.id)[0].chave, gravada.chave);
            Assert.StartsWith("35" + DateTime.Now.ToString("yyMM") + CertificadoTeste.Cnpj + "65001" + numeroInicial.ToString("000000000") + "1", gravada.chave);
            Assert.Equal(Path.Combine(AppContext.BaseDirectory, "Docs", CertificadoTeste.Cnpj, DateTime.Now.ToString("yyyyMM"), gravada.chave + "-nfe.xml"), gravada.arqxml);
            var xml = NfceHelper.ObterQrCodeSeAutorizado(gravada.arqxml);
            Assert.True(xml.Autorizado);
            Assert.Equal(xml.NProt, gravada.protfiscal);
            Assert.Equal(xml.QrCode, gravada.qrcode);
            Assert.Contains(gravada.chave, gravada.qrcode);
            Assert.Equal(numeroInicial + 1, NfceDAL.BuscarNumeracao().numero);
            Assert.Contains("NFC-e n° " + gravada.cupom + " Série 001", Cupom());
            Assert.Contains(Encoding.GetEncoding(850).GetString(EscPos.QrCode(gravada.qrcode, 4)), Cupom());
        }

        [Fact]
        public void CombustivelComAcrescimoArredondadoParaCimaAutorizado()
        {
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC003
            {
                id = 8, codbar = "0000000000000808", descpro = "GASOLINA COMUM", preco1 = 3.35m, uni = "L", ncm = "27101259", cfop = "5656",
                cst = "0102", tppis = "07", tpcofinss = "07", cstcbs = "000", cclasstrib = "000001", codanp = "320102001", descanp = "GASOLINA C COMUM"
            }.InsertImport());
            // Três linhas de 3,35 com 10% de acréscimo: 1,00 na venda, mas 0,34 por linha.
            var itens = Enumerable.Range(0, 3).Select(i => ProdutoDAL.BuscarProdutoCodbar("808").ProdutoVenda(1)).ToList();
            var venda = NFCeManager.EmitirNfce(VendaDAL.CriarVenda(new TSLV010 { empresa = 1, bruto = 10.05m, poracre = 10m, acrescim = 1m, liquido = 11.05m, fiscal = 1, nfce = 1 },
                itens, new List<TSLV010B> { new TSLV010B { codigo = 1, descricao = "DINHEIRO", valor = 11.05m } }));

            Assert.Equal(1, venda.autorizado);
            string xml = File.ReadAllText(VendaDAL.BuscarVendaId(venda.id).arqxml);
            Assert.Contains("<UFCons>SP</UFCons>", xml);
            Assert.Contains("<vOutro>1.00</vOutro>", xml);
        }

        [Fact]
        public void XmlSemArquivoFicaComFalhaNoEnvio()
        {
            VendaDAL.CriarVenda(new TSLV010 { empresa = 1, fiscal = 1, autorizado = 1, arqxml = Path.Combine(AppContext.BaseDirectory, "Docs", "nao-existe-nfe.xml") },
                new List<TSLV011>(), new List<TSLV010B>());

            // Sem o arquivo a nota não vai, e sai da fila para o Reenviar do controle fiscal.
            UploadXmlDAL.EnviarXmls();
            Assert.Equal(1, UploadXmlDAL.ContarComFalha());
        }

        [Fact]
        public void NumeroJaUsadoERecuperadoPelo539()
        {
            // A primeira venda foi autorizada, mas o caixa não gravou o retorno nem avançou a numeração.
            var primeira = NFCeManager.EmitirNfce(Venda());
            string chave = primeira.chave;
            primeira.autorizado = 2;
            primeira.chave = primeira.cupom = primeira.protfiscal = primeira.qrcode = primeira.arqxml = "";
            VendaDAL.AtualizarVenda(primeira);
            var numeracao = NfceDAL.BuscarNumeracao();
            numeracao.numero = numeroInicial;
            NfceDAL.AlterarNumeracao(numeracao);

            var segunda = NFCeManager.EmitirNfce(Venda());

            // A dona da chave volta autorizada pelo XML em Docs, e a nova vai com o número seguinte.
            var recuperada = VendaDAL.BuscarVendaId(primeira.id);
            Assert.Equal(1, recuperada.autorizado);
            Assert.Equal(chave, recuperada.chave);
            Assert.Equal(numeroInicial.ToString().PadLeft(6, '0'), recuperada.cupom);
            Assert.False(string.IsNullOrEmpty(recuperada.qrcode));
            Assert.Equal(1, segunda.autorizado);
            Assert.Equal((numeroInicial + 1).ToString().PadLeft(6, '0'), VendaDAL.BuscarVendaId(segunda.id).cupom);
            Assert.Equal(numeroInicial + 2, NfceDAL.BuscarNumeracao().numero);
        }

        [Fact]
        public void VendaAutorizadaECancelada()
        {
            var venda = NFCeManager.EmitirNfce(Venda());

            var cancelamento = NFCeManager.CancelarNfce(venda);

            Assert.Equal(135, cancelamento.CStat);
            var gravada = VendaDAL.BuscarVendaId(venda.id);
            Assert.Equal("S", gravada.exclui);
            Assert.Equal(venda.chave, gravada.chavecanc);
            Assert.Equal(cancelamento.nProt, gravada.protcanc);
            Assert.Contains("<procEventoNFe", File.ReadAllText(gravada.arqxmlcanc));
            // Segundo pedido: o autorizador recusa e a venda guarda o motivo.
            Assert.Equal(573, NFCeManager.CancelarNfce(gravada).CStat);
            Assert.Contains("Duplicidade", VendaDAL.BuscarVendaId(venda.id).retfiscalcanc);
        }

        [Fact]
        public void VendaPendenteEReenviadaPeloControleFiscal()
        {
            // Sem o certificado configurado a emissão falha e a venda fica pendente com o motivo.
            using (var lib = new NfceLib())
            {
                lib.ConfigurarNfce("1", "CSC-TESTE", "0BADC0DE", 0, "1");
            }
            var venda = NFCeManager.EmitirNfce(Venda());
            Assert.Equal(2, venda.autorizado);
            Assert.Contains("Certificado digital não encontrado", venda.retfiscal);
            certificado.Configurar("1");

            // As datas da tela são dd/MM/yyyy, na cultura do caixa.
            var cultura = Thread.CurrentThread.CurrentCulture;
            var contexto = SynchronizationContext.Current;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                using (var form = new FormFiscal())
                {
                    form.Show();
                    Application.DoEvents();
                    var grade = (DataGridView)form.Controls.Find("dtCupons", true).Single();
                    Assert.Equal(venda.id, ((TSLV010)grade.Rows.Cast<DataGridViewRow>().Single().Tag).id);
                    grade.Rows[0].Cells[5].Value = true;
                    // O contexto do WinForms no Mono é preso à primeira thread de interface do processo.
                    SynchronizationContext.SetSynchronizationContext(new ContextoDoForm(form));
                    ((Button)form.Controls.Find("btnReenviar", true).Single()).PerformClick();

                    // Reenvio em segundo plano, impressão e a pausa de 3 s; ao fim a lista de pendentes é recarregada.
                    var relogio = Stopwatch.StartNew();
                    while (grade.Rows.Count > 0 && relogio.Elapsed.TotalSeconds < 30)
                        Application.DoEvents();
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
                SynchronizationContext.SetSynchronizationContext(contexto);
            }

            var gravada = VendaDAL.BuscarVendaId(venda.id);
            Assert.Equal(1, gravada.autorizado);
            Assert.Equal(numeroInicial.ToString().PadLeft(6, '0'), gravada.cupom);
            Assert.Contains(Encoding.GetEncoding(850).GetString(EscPos.QrCode(gravada.qrcode, 4)), Cupom());
        }
    }
}
