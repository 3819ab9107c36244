using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Pdv.Tests
{
    /// <summary>
    /// Controles e tratadores dos formulários, acionados como o usuário faria.
    /// </summary>
    internal static class Tela
    {
        public static T Controle<T>(Form f, string nome) where T : Control => (T)f.Controls.Find(nome, true)[0];

        public static void Clicar(Form f, string botao) => Controle<Button>(f, botao).PerformClick();

        /// <summary>
        /// Tecla entregue ao tratador do próprio formulário (ex.: "txtValor_KeyDown").
        /// </summary>
        public static void Tecla(Form f, string tratador, object origem, Keys tecla)
        {
            f.GetType().GetMethod(tratador, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(f, new object[] { origem, new KeyEventArgs(tecla) });
        }

        /// <summary>
        /// Texto no campo de valor do FormPagamentos seguido de Enter.
        /// </summary>
        public static void Digitar(SylaTro.FormPagamentos f, string texto)
        {
            var txtValor = Controle<TextBox>(f, "txtValor");
            txtValor.Text = texto;
            Tecla(f, "txtValor_KeyDown", txtValor, Keys.Return);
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
        // Passo postado que ainda não começou: o próximo espera por ele.
        private bool postado;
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
        /// Fecha a próxima caixa de mensagem, com a resposta dada (Sim numa confirmação).
        /// </summary>
        public Roteiro QuandoMensagem(DialogResult resposta = DialogResult.Cancel)
        {
            passos.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f.GetType().FullName.Contains("MessageBox"), f =>
            {
                f.DialogResult = resposta;
                f.Close();
            }));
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
            if (postado || passos.Count == 0 || !topo.Visible || !passos.Peek().Key(topo))
                return;
            var acao = passos.Dequeue().Value;
            postado = true;
            topo.BeginInvoke(new Action(() =>
            {
                postado = false;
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
