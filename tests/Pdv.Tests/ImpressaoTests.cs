/*
 * Checks the bytes the printing code sends for the sale receipt, the cash-closing report and the
 * drawer pulse. Each instance has its own printer name, and the spool folder must hold exactly one
 * job file for that name, so every test prints once. Configurar sets the printer and company on
 * Program. Dispose puts back the config and company references captured when the instance was
 * built. Texto decodes the job with code page 850.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ConfigPdv;
using SylaTro;
using SylaTro.DAL;
using SylaTro.Impressao;
using SylaTro.Models.Sqlite;
using Xunit;

namespace Pdv.Tests
{
    [Collection("Pdv")]
    public class ImpressaoTests : IDisposable
    {
        private readonly ConfigManager.Config cfgAnterior = Program.cfg;
        private readonly TSC008A empresaAnterior = Program.empresa;
        // Cada teste imprime numa impressora só dele; o spooler substituto grava em bin/spool.
        private readonly string impressora = "teste-" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public void Dispose()
        {
            Program.cfg = cfgAnterior;
            Program.empresa = empresaAnterior;
        }

        /// <summary>
        /// Reuses the current config object when there is one, and only creates one when
        /// Program.cfg is null.
        /// </summary>
        private void Configurar()
        {
            Program.cfg = Program.cfg ?? new ConfigManager.Config();
            Program.cfg.impressora = impressora;
            Program.cfg.perguntaImpressao = 0;
            Program.empresa = new TSC008A { empnom = "MERCADO MODELO", empcnpj = "12345678000190", empcidade = "CURITIBA" };
        }

        /// <summary>
        /// Assert.Single fails if the spool folder holds no job, or more than one job, for this
        /// printer name.
        /// </summary>
        private byte[] Trabalho()
        {
            string pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spool");
            return File.ReadAllBytes(Assert.Single(Directory.GetFiles(pasta, impressora + "_*.prn")));
        }

        private string Texto()
        {
            return Encoding.GetEncoding(850).GetString(Trabalho());
        }

        /// <summary>
        /// Right-aligns the value so label and value fill the given width. For example, "DINHEIRO"
        /// (8 characters) at 64 columns pads "20.00" or "20,00" (the current culture decides which)
        /// to 56. The result must match the printing code's layout exactly.
        /// </summary>
        private static string Linha(string descricao, decimal valor, int colunas)
        {
            return descricao + valor.ToString("N2").PadLeft(colunas - descricao.Length);
        }

        [Fact]
        public void CupomDaVendaChegaNaImpressoraComItensPagamentosETotal()
        {
            Configurar();
            var venda = new TSLV010 { id = 42, bruto = 12.50m, liquido = 12.50m, data = DateTime.Now };
            var produtos = new List<TSLV011>
            {
                new TSLV011 { codbarras = "0007891000315", descricao = "CAFÉ TORRADO 500G", quant = 2, unit = 5m, total = 10m, unidade = "UN" },
                new TSLV011 { descricao = "PÃO FRANCÊS", quant = 0.5m, unit = 5m, total = 2.5m, unidade = "KG" },
            };
            var pagamentos = new List<TSLV010B> { new TSLV010B { descricao = "DINHEIRO", valor = 20m, troco = 7.5m } };

            ImpressaoNFCE.ImprimirNfce(venda, produtos, pagamentos);

            string cupom = Texto();
            // Leading zeros of the barcode are dropped. An item with no barcode leaves an empty
            // field, hence the two spaces after 002.
            Assert.Contains("001 7891000315 CAFÉ TORRADO 500G\n", cupom);
            Assert.Contains("002  PÃO FRANCÊS\n", cupom);
            Assert.Contains(Linha("DINHEIRO", 20m, 64), cupom);
            Assert.Contains(Linha("Troco:", 7.5m, 64), cupom);
            Assert.Contains(Linha("Valor a Pagar R$", 12.5m, 64), cupom);
            Assert.Contains("CONSUMIDOR - NÃO INDENTIFICADO", cupom);
            // Id 42 is shown zero-padded to six digits.
            Assert.Contains("Seq N° 000042", cupom);
            // Avança 7 linhas e corta.
            Assert.Equal(new byte[] { 0x1B, 0x64, 7, 0x1D, 0x56, 0 }, Trabalho().Skip(Trabalho().Length - 6));
        }

        [Fact]
        public void FechamentoImprimeOsTotaisDoCaixa()
        {
            // A fresh local database makes this cash session and sale the only data the totals can
            // draw on.
            BancoLocal.Recriar();
            Configurar();
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC005 { id = 1, descricao = "DINHEIRO" }.InsertImport());
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC005 { id = 2, descricao = "CARTAO" }.InsertImport());
            var usuario = new TSLC004 { id = 3, nome = "OPERADOR" };
            var caixa = CaixaDAL.AberturaCaixa(usuario, 100m);
            VendaDAL.CriarVenda(new TSLV010 { cupom = "000001", empresa = 1, seqcx = caixa.id, bruto = 320m, liquido = 320m }, new List<TSLV011>(),
                new List<TSLV010B>
                {
                    new TSLV010B { codigo = 1, descricao = "DINHEIRO", valor = 280m, troco = 20m },
                    new TSLV010B { codigo = 2, descricao = "CARTAO", valor = 40m },
                });
            // The declared closing amounts are 350 cash and 40 card, so the closing value is 390.
            long idFechamento = CaixaDAL.FechamentoCaixa(caixa, usuario, new List<TotCaixa>
            {
                new TotCaixa { codigo = 1, descricao = "DINHEIRO", valor = 350m },
                new TotCaixa { codigo = 2, descricao = "CARTAO", valor = 40m },
            });

            ImpressaoFechamento.ImprimirFechamento(usuario, caixa, idFechamento);

            string relatorio = Texto();
            Assert.Contains("FECHAMENTO DE CAIXA\n", relatorio);
            Assert.Contains("Usuario OPERADOR\n", relatorio);
            // Finalizadoras com o troco, como TotaisCaixa conta; abertura entra no total do caixa.
            Assert.Contains(Linha("DINHEIRO (001)", 300m, 48), relatorio);
            Assert.Contains(Linha("CARTAO (001)", 40m, 48), relatorio);
            Assert.Contains(Linha("Abertura..:", 100m, 48), relatorio);
            Assert.Contains(Linha("Total Caixa.......:", 440m, 48), relatorio);
            Assert.Contains(Linha("Valor Fechamento..:", 390m, 48), relatorio);
            Assert.Contains(Linha("Diferenca Caixa...:", -50m, 48), relatorio);
        }

        [Fact]
        public void GavetaRecebeOPulsoNoPinoConfigurado()
        {
            Configurar();
            Program.cfg.gavetaPino = 5;

            ImpressoraComando.AbrirGaveta();

            // The whole job must be this one ESC/POS drawer command (ESC p): pin setting 1 for pin
            // 5, then on and off times of 25 and 250, in 2 ms units.
            Assert.Equal(new byte[] { 0x1B, 0x70, 1, 25, 250 }, Trabalho());
        }
    }
}
