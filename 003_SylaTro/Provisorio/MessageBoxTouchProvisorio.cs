using System.Windows.Forms;

namespace SylaTro.Touch
{
    // Provisório (montagem do build): o MessageBoxTouch (issue L) ainda não existe e
    // Impressao/ConfirmacaoImpressao.cs o usa no modo touch; até lá pergunta com o MessageBox comum.
    // Sai do projeto quando o MessageBoxTouch de verdade entra no build.
    public class MessageBoxTouch : Form
    {
        private readonly string mensagem;
        private readonly string titulo;
        private readonly MessageBoxButtons botoes;

        public MessageBoxTouch(string mensagem, string titulo, MessageBoxButtons botoes)
        {
            this.mensagem = mensagem;
            this.titulo = titulo;
            this.botoes = botoes;
        }

        public new DialogResult ShowDialog()
        {
            return MessageBox.Show(mensagem, titulo, botoes);
        }
    }
}
