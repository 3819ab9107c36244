using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SylaTro;
using SylaTro.Auth;
using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using SylaTro.Promocao;
using Xunit;

namespace Pdv.Tests
{
    [Collection("Pdv")]
    public class CaixaTests
    {
        [Fact]
        public void PromocaoVigenteDaDescontoIgualACadaChamada()
        {
            BancoLocal.Recriar();
            long promo = DbUtil_Sqlite.InsertDapper(new TSPROMO01 { descricao = "SEMANA", tppromo = 1, dtinipromo = DateTime.Today.AddDays(-1), dtfimpromo = DateTime.Today });
            DbUtil_Sqlite.InsertDapper(new TSPROMO02 { seqpromo01 = promo, seq003 = 7, pordes = 10m });
            DbUtil_Sqlite.InsertDapper(new TSPROMO02 { seqpromo01 = promo, codbar = "789", pordes = 50m });
            long vencida = DbUtil_Sqlite.InsertDapper(new TSPROMO01 { tppromo = 1, dtfimpromo = DateTime.Today.AddDays(-1) });
            DbUtil_Sqlite.InsertDapper(new TSPROMO02 { seqpromo01 = vencida, seq003 = 8, pordes = 30m });

            var itens = new List<TSLV011>
            {
                new TSLV011 { codprod = 7, unit = 3.50m, quant = 3, exclui = "" },
                new TSLV011 { codprod = 9, codbarras = "789", unit = 2m, quant = 1, exclui = "" },
                new TSLV011 { codprod = 8, unit = 10m, quant = 1, exclui = "" },
                new TSLV011 { codprod = 7, unit = 3.35m, quant = 1, exclui = "S", desconto = 0 },
            };

            var servico = new ServicoPromocaoVenda();
            for (int i = 0; i < 2; i++)
            {
                itens = servico.AplicarPromocoes(itens);
                Assert.Equal(new[] { 1.05m, 1m, 0m, 0m }, itens.Select(x => x.desconto));
                Assert.Equal(9.45m, itens[0].total);
            }
        }

        [Fact]
        public void ChaveManualInvalidaERecusadaEOErroGravado()
        {
            BancoLocal.Recriar();
            long empresa = DbUtil_Sqlite.InsertDapper(new TSC008A { empnom = "MERCADO TESTE", empcnpj = "12345678000190" });

            using (var form = new FormAuth())
            {
                form.Show();
                form.Controls.Find("txtChave", true)[0].Text = "  chave.que.nao.vale  ";
                ((Button)form.Controls.Find("btnConfirmar", true)[0]).PerformClick();
                Assert.Equal("chave.que.nao.vale", form.chave);

                var resultado = new Autenticator().ValidarESalvarChaveManual(empresa, form.chave);

                Assert.False(resultado.Liberado);
                Assert.StartsWith("Chave inválida", resultado.Mensagem);
                AUTH auth = AuthDAL.GetAuth(empresa);
                Assert.Equal("", auth.chave);
                Assert.False(string.IsNullOrEmpty(auth.chave_ultimo_erro));
            }
        }
    }
}
