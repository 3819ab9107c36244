using System;
using System.Globalization;
using System.IO.Ports;
using System.Text;

namespace SylaTro.Balanca
{
    /// <summary>
    /// Balança serial (protocolo Toledo/Filizola): envia ENQ e a balança responde STX + peso + ETX,
    /// o peso em 5 dígitos de gramas (00250 = 0,250 kg) ou já com separador decimal.
    /// </summary>
    public static class Balanca
    {
        private const byte ENQ = 0x05;
        private const char STX = '\x02';
        private const char ETX = '\x03';
        private const int TempoEspera = 500;

        /// <summary>
        /// Uma leitura na porta COM{cfg.portaBalanca} a cfg.vBalanca bauds. Nunca retorna null nem
        /// lança exceção: falhas voltam com Sucesso = false e a Mensagem.
        /// </summary>
        public static ResultadoBalanca LerPesoBalanca()
        {
            var resultado = new ResultadoBalanca();
            string porta = "";

            try
            {
                porta = "COM" + Program.cfg.portaBalanca;

                using (var serial = new SerialPort(porta, Program.cfg.vBalanca, Parity.None, 8, StopBits.One))
                {
                    serial.ReadTimeout = TempoEspera;
                    serial.WriteTimeout = TempoEspera;
                    serial.Open();
                    serial.DiscardInBuffer();
                    serial.Write(new[] { ENQ }, 0, 1);

                    var resposta = new StringBuilder();
                    try
                    {
                        // Lê até o ETX; sem mais nada no tempo de espera, fica com o que chegou.
                        while (true)
                        {
                            char c = (char)serial.ReadByte();
                            resposta.Append(c);
                            if (c == ETX)
                                break;
                        }
                    }
                    catch (TimeoutException)
                    {
                    }

                    resultado.TextoRetornado = resposta.ToString();
                }

                if (resultado.TextoRetornado.Length == 0)
                {
                    resultado.Mensagem = "A balança não respondeu na porta " + porta + ".";
                    return resultado;
                }

                decimal peso;
                if (!InterpretarPeso(resultado.TextoRetornado, out peso))
                {
                    resultado.Mensagem = "Resposta da balança não reconhecida.";
                    return resultado;
                }

                resultado.Peso = peso;
                resultado.Sucesso = true;
                resultado.Mensagem = "Peso lido.";
            }
            catch (Exception ex)
            {
                resultado.Mensagem = "Falha ao ler a balança na porta " + porta + ": " + ex.Message;
            }

            return resultado;
        }

        private static bool InterpretarPeso(string resposta, out decimal peso)
        {
            peso = 0;

            int inicio = resposta.LastIndexOf(STX);
            int fim = resposta.IndexOf(ETX, inicio + 1);
            if (inicio < 0 || fim < 0)
                return false;

            string texto = resposta.Substring(inicio + 1, fim - inicio - 1).Trim().Replace(',', '.');
            if (texto.Length == 0)
                return false;

            foreach (char c in texto)
            {
                if (!char.IsDigit(c) && c != '.')
                    return false; // IIIII instável, NNNNN negativo, SSSSS sobrecarga
            }

            if (!decimal.TryParse(texto, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out peso))
                return false;

            // Sem separador, o valor vem em gramas.
            if (texto.IndexOf('.') < 0)
                peso = peso / 1000m;

            return true;
        }
    }
}
