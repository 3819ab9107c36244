using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SylaTro;
using SylaTro.DAL;
using SylaTro.Models.Mysql;
using SylaTro.Models.Sqlite;
using Xunit;

namespace Pdv.Tests
{
    /// <summary>
    /// Clientes, vendas a prazo, recebimentos e comandas, com as linhas do servidor gravadas pelo
    /// próprio teste no MariaDB local (db/servidor.sh). Os diálogos modais abertos pelo código são
    /// respondidos por um Roteiro.
    /// </summary>
    [Collection("Pdv")]
    public class ClientesComandasTests
    {
        private static T Controle<T>(Form f, string nome) where T : Control => (T)f.Controls.Find(nome, true)[0];

        private static void Clicar(Form f, string botao) => Controle<Button>(f, botao).PerformClick();

        /// <summary>
        /// Tecla entregue ao tratador do próprio formulário (ex.: "txtValor_KeyDown").
        /// </summary>
        private static void Tecla(Form f, string tratador, object origem, Keys tecla)
        {
            f.GetType().GetMethod(tratador, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(f, new object[] { origem, new KeyEventArgs(tecla) });
        }

        private static void Servidor(string sql) => DbUtil_Mysql.ExecuteNonQuery(sql);

        [Fact]
        public void ProdutoAdicionadoNaComandaETransferidoParaOutra()
        {
            BancoLocal.Recriar();
            DbUtil_Sqlite.ExecuteNonQuery(new TSLC003 { id = 9101, codbar = "0000000000009101", descpro = "REFRIGERANTE LATA", preco1 = 6.5m }.InsertImport());
            Servidor("DELETE FROM tscom02 WHERE seqcom01 IN (9101, 9102, 9103)");
            Servidor("REPLACE INTO tslc003 (codigo, codbar, descpro) VALUES (9101, '0000000000009101', 'REFRIGERANTE LATA')");

            using (var frm = new FormControleComanda(new TSLC004 { id = 3, nome = "GARCOM" }))
            using (var roteiro = new Roteiro())
            {
                frm.Show();
                frm.ActiveControl = Controle<TextBox>(frm, "txtComanda");
                Controle<TextBox>(frm, "txtComanda").Text = "9101";
                frm.ActiveControl = Controle<DataGridView>(frm, "dtProdutos");

                // F1: o produto pelo código de barras, 2 unidades ao preço do cadastro.
                roteiro.Quando<FormAdicionarProduto>(f =>
                {
                    f.ActiveControl = Controle<TextBox>(f, "txtCodigo");
                    Controle<TextBox>(f, "txtCodigo").Text = "9101";
                    f.ActiveControl = Controle<TextBox>(f, "txtQuant");
                    Controle<TextBox>(f, "txtQuant").Text = "2000";
                    Clicar(f, "btnConfirmar");
                });
                Clicar(frm, "btnNovo");
                var grade = Controle<DataGridView>(frm, "dtProdutos");
                Assert.Equal("REFRIGERANTE LATA", grade.Rows[0].Cells[1].Value);
                Assert.Equal(13m.ToString("C2"), Controle<Label>(frm, "lblValorTotal").Text);

                // F2: uma das duas unidades vai para a comanda 9102; mais do que a linha tem é recusado.
                roteiro.Quando<FormTransferenciaProduto>(f =>
                {
                    Controle<TextBox>(f, "txtComanda").Text = "9102";
                    Controle<TextBox>(f, "txtQuant").Text = "3000";
                    Clicar(f, "btnConfirmar");
                }).QuandoMensagem().Quando<FormTransferenciaProduto>(f =>
                {
                    Controle<TextBox>(f, "txtQuant").Text = "1000";
                    Clicar(f, "btnConfirmar");
                });
                Clicar(frm, "btnTransferir");
                Assert.Equal(1m, ((TSCOM02)grade.Rows[0].Tag).quant);

                // F6: a comanda 9102 inteira vai para a 9103, e a tela é limpa.
                roteiro.Quando<FormTransferenciaComanda>(f =>
                {
                    Controle<TextBox>(f, "txtOrigem").Text = "9102";
                    Controle<TextBox>(f, "txtDestino").Text = "9103";
                    Clicar(f, "btnConfirmar");
                });
                Clicar(frm, "btnTransfComanda");
                Assert.Equal(0, grade.Rows.Count);
                roteiro.Concluir();
                frm.Close();
            }

            var origem = ComandaDAL.BuscarProdutosComanda(9101).Single();
            Assert.Equal(1m, origem.quant);
            Assert.Empty(ComandaDAL.BuscarProdutosComanda(9102));
            var destino = ComandaDAL.BuscarProdutosComanda(9103).Single();
            Assert.Equal(new object[] { 9101L, 1m, 6.5m, "REFRIGERANTE LATA" }, new object[] { destino.seq003, destino.quant, destino.valor, destino.descpro });
        }
    }

    /// <summary>
    /// Responde, em ordem, aos formulários que o código abre: um Timer do WinForms olha o formulário
    /// de cima em Application.OpenForms e, quando é o próximo esperado, posta o passo (BeginInvoke),
    /// assim um passo pode abrir outro diálogo modal que o Timer também responde.
    /// </summary>
    internal sealed class Roteiro : IDisposable
    {
        private readonly Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> passos = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
        private readonly Timer timer = new Timer { Interval = 50 };
        private Exception erro;
        private DateTime limite = DateTime.Now.AddSeconds(60);

        public Roteiro()
        {
            timer.Tick += Passo;
            timer.Start();
        }

        public Roteiro Quando<T>(Action<T> acao) where T : Form
        {
            passos.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f is T, f => acao((T)f)));
            return this;
        }

        /// <summary>
        /// Fecha a próxima caixa de mensagem.
        /// </summary>
        public Roteiro QuandoMensagem()
        {
            passos.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f.GetType().FullName.Contains("MessageBox"), f => f.Close()));
            return this;
        }

        private void Passo(object sender, EventArgs e)
        {
            var abertos = Application.OpenForms;
            if (abertos.Count == 0)
                return;
            Form topo = abertos[abertos.Count - 1];
            if (DateTime.Now > limite)
            {
                // Passo não chegou: fecha o que está aberto para o teste não ficar preso.
                erro = erro ?? new TimeoutException("Roteiro parado em " + topo.GetType().Name + ", faltam " + passos.Count + " passos");
                topo.Close();
                return;
            }
            if (passos.Count == 0 || !topo.Visible || !passos.Peek().Key(topo))
                return;
            var acao = passos.Dequeue().Value;
            topo.BeginInvoke(new Action(() =>
            {
                try
                {
                    acao(topo);
                }
                catch (Exception ex)
                {
                    erro = erro ?? ex;
                    topo.Close();
                }
            }));
        }

        /// <summary>
        /// Falha se um passo deu erro ou ficou sem acontecer.
        /// </summary>
        public void Concluir()
        {
            if (erro != null)
                throw new Exception("Erro no roteiro", erro);
            Assert.Empty(passos);
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
