// Substituto (stand-in) da biblioteca SmakSkAccess: acesso ao display de cliente (2 linhas x 40
// colunas) do teclado Smak, usado por Teclados/SmakDisplay.cs. O aparelho não existe aqui: as duas
// linhas ficam em memória e o que o cliente veria é gravado em "SmakDisplay.txt" ao lado do programa.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

public static class SmakSkAccess
{
    private const int Colunas = 40;
    private const int Linhas = 2;

    private static readonly object trava = new object();
    private static readonly char[][] tela = { Branco(), Branco() };
    private static string interfaceAtual;
    private static int coluna = 1;
    private static int linha = 1;

    /// <summary>
    /// Procura o display (aqui o arquivo ao lado do programa). Retorna -1 se não achar.
    /// </summary>
    public static int Select_Interface()
    {
        return Set_Interface("ARQUIVO");
    }

    public static int Set_Interface(string iface)
    {
        if (string.IsNullOrWhiteSpace(iface))
            return -1;

        lock (trava)
        {
            interfaceAtual = iface;
            return Gravar();
        }
    }

    /// <summary>
    /// Posiciona o cursor: coluna 1..40, linha 1..2.
    /// </summary>
    public static int Gotoxy(byte col, byte row)
    {
        lock (trava)
        {
            if (interfaceAtual == null || col < 1 || col > Colunas || row < 1 || row > Linhas)
                return -1;

            coluna = col;
            linha = row;
            return 0;
        }
    }

    /// <summary>
    /// Escreve a partir do cursor; o que passa da coluna 40 se perde.
    /// </summary>
    public static int Disp(string texto)
    {
        lock (trava)
        {
            if (interfaceAtual == null)
                return -1;

            foreach (char c in texto ?? "")
            {
                if (coluna > Colunas)
                    break;
                tela[linha - 1][coluna - 1] = c;
                coluna++;
            }
            return Gravar();
        }
    }

    // O cursor não aparece no arquivo: só confere que o display foi aberto.
    public static int Cursor_On()
    {
        lock (trava)
            return interfaceAtual == null ? -1 : 0;
    }

    public static int Cursor_Blink()
    {
        return Cursor_On();
    }

    public static int Clear_Disp()
    {
        lock (trava)
        {
            if (interfaceAtual == null)
                return -1;

            tela[0] = Branco();
            tela[1] = Branco();
            coluna = 1;
            linha = 1;
            return Gravar();
        }
    }

    public static int Free_Sk_Access()
    {
        lock (trava)
        {
            interfaceAtual = null;
            return 0;
        }
    }

    /// <summary>
    /// Converte para o conjunto de caracteres do display (ASCII): tira os acentos e troca o que
    /// o display não mostra por '?'.
    /// </summary>
    public static string Decode(string texto)
    {
        var sb = new StringBuilder();
        foreach (char c in (texto ?? "").Normalize(NormalizationForm.FormD))
        {
            if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                continue;
            sb.Append(c >= ' ' && c <= '~' ? c : '?');
        }
        return sb.ToString();
    }

    private static char[] Branco()
    {
        return Enumerable.Repeat(' ', Colunas).ToArray();
    }

    // O que o cliente vê: as duas linhas de 40 colunas.
    private static int Gravar()
    {
        try
        {
            string caminho = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmakDisplay.txt");
            File.WriteAllText(caminho, new string(tela[0]) + "\n" + new string(tela[1]) + "\n");
            return 0;
        }
        catch (IOException)
        {
            return -1;
        }
        catch (UnauthorizedAccessException)
        {
            return -1;
        }
    }
}
