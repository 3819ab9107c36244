/*
 * Substituto (stand-in) da CliSiTef32I.dll, a biblioteca do TEF que Fiscal/SiTefClient.cs importa.
 * Não fala com servidor SiTef nem com pinpad: faz o papel do terminal e conduz o laço de comandos
 * (ContinuaFuncaoSiTefInterativo) para crédito (3), débito (2), menu genérico (0, com Pix por QR
 * code nos comandos 50/51), funções administrativas (110), teste de comunicação (111) e consulta de
 * pendências (130). NSU e autorização saem de um contador próprio; o contador e as transações ficam
 * em CliSiTef/clisitef.dat, ao lado desta biblioteca, para que outro processo veja as pendências.
 * Uma transação aprovada fica pendente até FinalizaFuncaoSiTefInterativo (1 confirma, 0 desfaz).
 * Compilado com gcc para libclisitef.so; o App.config mapeia CliSiTef32I.dll para ela.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define CONTINUA 10000

typedef struct
{
    char st;            /* P pendente, C confirmada, D desfeita, X cancelada depois */
    int funcao;         /* função iniciada (2, 3, 0 ou 110) */
    int modalidade;     /* 2 débito, 3 crédito, 4 pix, 5 cancelamento */
    long nsu, original; /* original: NSU cancelado por esta */
    long centavos;
    int bandeira, parcelas;
    char cupom[32], data[16], hora[16];
} Transacao;

typedef struct
{
    int cmd, tipo, min, max;
    char *texto;
} Passo;

static const char *bandeiras[][2] = { { "01", "VISA" }, { "02", "MASTERCARD" }, { "06", "ELO" }, { "07", "HIPERCARD" }, { "03", "AMEX" } };

static int configurado;
static char loja[16], terminal[16], cnpj[20];
static long contador;
static Transacao *trans;
static int ntrans;

static struct
{
    int ativa, funcao, fase, modalidade, parcelas, devolveQr, esperas, alvo;
    long centavos;
    char cupom[32], data[16], hora[16];
    Passo *fila;
    int ini, n, cap;
    int temFim, fim;
} s;

enum { F_MENU0 = 1, F_MENU_CREDITO, F_PARCELAS, F_PIX, F_ADM_MENU, F_ADM_SENHA, F_ADM_NSU, F_ADM_CONFIRMA };

/* ---------- arquivo de estado ---------- */

static const char *arquivo(void)
{
    static char caminho[4096];
    if (!caminho[0])
    {
        Dl_info info;
        char nome[4000] = "./x";
        if (dladdr((void *)arquivo, &info) && info.dli_fname)
            snprintf(nome, sizeof nome, "%s", info.dli_fname);
        snprintf(caminho, sizeof caminho, "%s/CliSiTef", dirname(nome));
        mkdir(caminho, 0755);
        strcat(caminho, "/clisitef.dat");
    }
    return caminho;
}

static void carregar(void)
{
    FILE *f = fopen(arquivo(), "r");
    char linha[512];
    ntrans = 0;
    contador = 0;
    if (!f)
        return;
    if (fgets(linha, sizeof linha, f))
        contador = atol(linha);
    while (fgets(linha, sizeof linha, f))
    {
        Transacao t;
        memset(&t, 0, sizeof t);
        char *p = linha, *c[12];
        int k = 0;
        while (k < 12 && (c[k] = strsep(&p, "|\n")) != NULL)
            k++;
        if (k < 12)
            continue;
        t.st = c[0][0];
        t.funcao = atoi(c[1]);
        t.modalidade = atoi(c[2]);
        t.nsu = atol(c[3]);
        t.original = atol(c[4]);
        t.centavos = atol(c[5]);
        t.bandeira = atoi(c[6]);
        t.parcelas = atoi(c[7]);
        snprintf(t.cupom, sizeof t.cupom, "%s", c[8]);
        snprintf(t.data, sizeof t.data, "%s", c[9]);
        snprintf(t.hora, sizeof t.hora, "%s", c[10]);
        trans = realloc(trans, sizeof(Transacao) * (ntrans + 1));
        trans[ntrans++] = t;
    }
    fclose(f);
}

static int salvar(void)
{
    char tmp[4200];
    snprintf(tmp, sizeof tmp, "%s.tmp", arquivo());
    FILE *f = fopen(tmp, "w");
    if (!f)
        return -1;
    fprintf(f, "%ld\n", contador);
    for (int i = 0; i < ntrans; i++)
    {
        Transacao *t = &trans[i];
        fprintf(f, "%c|%d|%d|%ld|%ld|%ld|%d|%d|%s|%s|%s|\n", t->st, t->funcao, t->modalidade, t->nsu, t->original,
                t->centavos, t->bandeira, t->parcelas, t->cupom, t->data, t->hora);
    }
    if (fclose(f) != 0)
        return -1;
    return rename(tmp, arquivo());
}

/* ---------- fila de passos da sessão ---------- */

static void passo(int cmd, int tipo, int min, int max, const char *fmt, ...)
{
    char texto[4096];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(texto, sizeof texto, fmt, ap);
    va_end(ap);
    if (s.ini + s.n == s.cap)
    {
        s.cap = s.cap ? s.cap * 2 : 32;
        s.fila = realloc(s.fila, sizeof(Passo) * s.cap);
    }
    Passo *p = &s.fila[s.ini + s.n++];
    p->cmd = cmd;
    p->tipo = tipo;
    p->min = min;
    p->max = max;
    p->texto = strdup(texto);
}

static void msg(const char *texto) { passo(3, 0, 0, 0, "%s", texto); }

static void campo(int tipo, const char *valor) { passo(0, tipo, 0, 0, "%s", valor); }

static void encerrar(int ret)
{
    s.temFim = 1;
    s.fim = ret;
}

static void limparSessao(void)
{
    for (int i = s.ini; i < s.ini + s.n; i++)
        free(s.fila[i].texto);
    free(s.fila);
    memset(&s, 0, sizeof s);
}

/* ---------- textos ---------- */

static const char *valorTexto(long centavos)
{
    static char out[32];
    char inteiro[24], grupo[32] = "";
    snprintf(inteiro, sizeof inteiro, "%ld", centavos / 100);
    int len = strlen(inteiro), k = 0;
    for (int i = 0; i < len; i++)
    {
        if (i > 0 && (len - i) % 3 == 0)
            grupo[k++] = '.';
        grupo[k++] = inteiro[i];
    }
    grupo[k] = 0;
    snprintf(out, sizeof out, "%s,%02ld", grupo, centavos % 100);
    return out;
}

static long autorizacao(long nsu) { return 100000 + (nsu * 7919 + 4271) % 900000; }

static const char *nomeModalidade(int m)
{
    switch (m)
    {
        case 2: return "CARTAO DE DEBITO";
        case 3: return "CARTAO DE CREDITO";
        case 4: return "PIX";
        default: return "CANCELAMENTO";
    }
}

static void comprovante(int tipoCampo, const Transacao *t, const char *titulo)
{
    char linhas[2048];
    int k = snprintf(linhas, sizeof linhas, "%s\n%s\nLOJA %s  TERM %s\n%.2s/%.2s/%.4s %.2s:%.2s:%.2s\n%s", titulo,
                     tipoCampo == 121 ? "VIA DO CLIENTE" : "VIA DO ESTABELECIMENTO", loja, terminal, t->data + 6,
                     t->data + 4, t->data, t->hora, t->hora + 2, t->hora + 4, nomeModalidade(t->modalidade));
    if (t->modalidade == 2 || t->modalidade == 3)
        k += snprintf(linhas + k, sizeof linhas - k, " %s\n************%04ld", bandeiras[t->bandeira][1],
                      (t->nsu * 7177) % 10000);
    if (t->parcelas > 1)
        k += snprintf(linhas + k, sizeof linhas - k, "\nPARCELADO EM %d VEZES", t->parcelas);
    if (t->original)
        k += snprintf(linhas + k, sizeof linhas - k, "\nNSU ORIGINAL: %06ld", t->original);
    k += snprintf(linhas + k, sizeof linhas - k, "\nVALOR: R$ %s\nNSU: %06ld  AUT: %06ld%s", valorTexto(t->centavos),
                  t->nsu, autorizacao(t->nsu), t->modalidade == 2 ? "\nTRANSACAO AUTORIZADA MEDIANTE\nUSO DE SENHA PESSOAL" : "");
    campo(tipoCampo, linhas);
}

/* Código Pix copia-e-cola (BR Code) com o valor, a chave (CNPJ da loja) e o NSU como identificador. */
static void qrPix(char *out, size_t tam, long nsu)
{
    char conta[128], adicional[64], *p = out;
    snprintf(conta, sizeof conta, "0014br.gov.bcb.pix01%02d%s", (int)strlen(cnpj), cnpj);
    snprintf(adicional, sizeof adicional, "0512SITEF%07ld", nsu);
    char valor[24];
    snprintf(valor, sizeof valor, "%ld.%02ld", s.centavos / 100, s.centavos % 100);
    char nome[32];
    snprintf(nome, sizeof nome, "LOJA %s", loja);
    p += snprintf(p, tam, "000201010212" "26%02d%s" "52040000" "5303986" "54%02d%s" "5802BR" "59%02d%s" "6006BRASIL"
                  "62%02d%s" "6304", (int)strlen(conta), conta, (int)strlen(valor), valor, (int)strlen(nome), nome,
                  (int)strlen(adicional), adicional);
    unsigned crc = 0xFFFF;
    for (char *c = out; *c; c++)
    {
        crc ^= (unsigned char)*c << 8;
        for (int b = 0; b < 8; b++)
            crc = (crc & 0x8000) ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
    }
    snprintf(p, tam - (p - out), "%04X", crc);
}

/* ---------- fluxos ---------- */

static void menuCredito(void)
{
    passo(4, 0, 0, 0, "Forma de pagamento");
    passo(21, 0, 0, 0, "1:A vista;2:Parcelado pelo estabelecimento;3:Parcelado pela administradora;");
    s.fase = F_MENU_CREDITO;
}

static Transacao *registrar(int modalidade)
{
    carregar();
    Transacao t;
    memset(&t, 0, sizeof t);
    t.st = 'P';
    t.funcao = s.funcao;
    t.modalidade = modalidade;
    t.nsu = ++contador;
    t.centavos = s.centavos;
    t.bandeira = (int)(t.nsu % (sizeof bandeiras / sizeof bandeiras[0]));
    t.parcelas = s.parcelas;
    snprintf(t.cupom, sizeof t.cupom, "%s", s.cupom);
    snprintf(t.data, sizeof t.data, "%s", s.data);
    snprintf(t.hora, sizeof t.hora, "%s", s.hora);
    trans = realloc(trans, sizeof(Transacao) * (ntrans + 1));
    trans[ntrans++] = t;
    return &trans[ntrans - 1];
}

static void dadosTransacao(const Transacao *t, const char *titulo)
{
    char n[24];
    passo(13, 0, 0, 0, "%s", "");
    comprovante(121, t, titulo);
    comprovante(122, t, titulo);
    snprintf(n, sizeof n, "%06ld", t->nsu);
    campo(133, n);
    snprintf(n, sizeof n, "%09ld", 100000000 + t->nsu);
    campo(134, n);
    snprintf(n, sizeof n, "%06ld", autorizacao(t->nsu));
    campo(135, n);
    if (t->modalidade >= 2 && t->modalidade <= 4)
    {
        campo(950, "11223344556677");
        campo(951, t->modalidade == 4 ? "99" : bandeiras[t->bandeira][0]); /* Pix não tem bandeira: 99, outros */
        campo(952, n);
    }
}

static void autorizarCartao(void)
{
    passo(15, 0, 0, 0, "%s R$ %s", nomeModalidade(s.modalidade), valorTexto(s.centavos));
    msg("Insira ou passe o cartao");
    passo(2, 0, 0, 0, "Digite a senha");
    msg("Aguarde, em processamento...");
    Transacao *t = registrar(s.modalidade);
    if (salvar() != 0)
    {
        msg("Erro ao gravar a transacao");
        encerrar(-30);
        return;
    }
    msg("Transacao aprovada");
    passo(16, 0, 0, 0, "%s", "");
    dadosTransacao(t, "COMPROVANTE DE PAGAMENTO");
    encerrar(0);
}

static void iniciarPix(void)
{
    char qr[512];
    qrPix(qr, sizeof qr, contador + 1);
    if (s.devolveQr)
        passo(50, 0, 0, 0, "%s", qr);
    else
        msg("Leia o QR Code no pinpad");
    s.esperas = 0;
    s.fase = F_PIX;
}

static void aguardarPix(void)
{
    /* o pagamento "chega" depois de algumas consultas; cada uma deixa a automação desistir */
    if (s.esperas++ < 4)
    {
        usleep(400000);
        msg("Aguardando pagamento do Pix...");
        return;
    }
    if (s.devolveQr)
        passo(51, 0, 0, 0, "%s", "");
    Transacao *t = registrar(4);
    if (salvar() != 0)
    {
        encerrar(-30);
        return;
    }
    char e2e[40];
    snprintf(e2e, sizeof e2e, "E00000000%.8s%.4s%011ld", t->data, t->hora, t->nsu);
    msg("Pix recebido");
    dadosTransacao(t, "COMPROVANTE PIX");
    campo(107, "PIX");
    campo(4249, e2e);
    encerrar(0);
}

static void testeComunicacao(void)
{
    msg("Testando comunicacao com o SiTef...");
    carregar();
    if (salvar() != 0)
    {
        msg("Falha de comunicacao com o SiTef");
        encerrar(-5);
        return;
    }
    passo(3, 0, 0, 0, "Comunicacao OK - loja %s terminal %s", loja, terminal);
    encerrar(0);
}

static void consultaPendencias(void)
{
    int qtd = 0;
    char v[24];
    msg("Consultando transacoes pendentes...");
    carregar();
    for (int i = 0; i < ntrans; i++)
    {
        Transacao *t = &trans[i];
        if (t->st != 'P')
            continue;
        qtd++;
        campo(1319, valorTexto(t->centavos));
        snprintf(v, sizeof v, "%d", t->funcao);
        campo(211, v);
        campo(160, t->cupom);
        campo(163, t->data);
        campo(164, t->hora);
    }
    passo(3, 0, 0, 0, "%d transacao(oes) pendente(s)", qtd);
    encerrar(0);
}

static int ultimaConfirmada(void)
{
    carregar();
    for (int i = ntrans - 1; i >= 0; i--)
        if (trans[i].st == 'C' || trans[i].st == 'X')
            return i;
    return -1;
}

/* Decide os próximos passos a partir da fase e da resposta da automação ao último passo. */
static void avancar(const char *resp)
{
    int op = atoi(resp);
    switch (s.fase)
    {
        case 0:
            if (s.funcao == 0)
            {
                passo(4, 0, 0, 0, "Selecione a forma de pagamento");
                passo(21, 0, 0, 0, "1:Cartao de Credito;2:Cartao de Debito;3:Carteira Digital (Pix);");
                s.fase = F_MENU0;
            }
            else if (s.funcao == 3)
            {
                s.modalidade = 3;
                menuCredito();
            }
            else if (s.funcao == 2)
            {
                s.modalidade = 2;
                s.parcelas = 1;
                autorizarCartao();
            }
            else if (s.funcao == 110)
            {
                passo(4, 0, 0, 0, "Funcoes administrativas");
                passo(21, 0, 0, 0, "1:Cancelamento de transacao;2:Reimpressao do ultimo comprovante;3:Teste de comunicacao;");
                s.fase = F_ADM_MENU;
            }
            else if (s.funcao == 111)
                testeComunicacao();
            else
                consultaPendencias();
            break;
        case F_MENU0:
            passo(14, 0, 0, 0, "%s", "");
            if (op == 1)
            {
                s.modalidade = 3;
                menuCredito();
            }
            else if (op == 2)
            {
                s.modalidade = 2;
                s.parcelas = 1;
                autorizarCartao();
            }
            else if (op == 3)
                iniciarPix();
            else
            {
                msg("Opcao invalida");
                s.fase = 0;
                avancar("");
            }
            break;
        case F_MENU_CREDITO:
            if (op == 1)
            {
                s.parcelas = 1;
                autorizarCartao();
            }
            else if (op == 2 || op == 3)
            {
                passo(14, 0, 0, 0, "%s", "");
                passo(30, 505, 1, 2, "Forneca o numero de parcelas (2 a 12)");
                s.fase = F_PARCELAS;
            }
            else
            {
                msg("Opcao invalida");
                menuCredito();
            }
            break;
        case F_PARCELAS:
            if (op >= 2 && op <= 12)
            {
                s.parcelas = op;
                autorizarCartao();
            }
            else
            {
                msg("Numero de parcelas invalido");
                passo(30, 505, 1, 2, "Forneca o numero de parcelas (2 a 12)");
            }
            break;
        case F_PIX:
            aguardarPix();
            break;
        case F_ADM_MENU:
            passo(14, 0, 0, 0, "%s", "");
            if (op == 1)
            {
                passo(30, 500, 4, 8, "Senha do supervisor");
                s.fase = F_ADM_SENHA;
            }
            else if (op == 2)
            {
                int i = ultimaConfirmada();
                if (i < 0)
                {
                    msg("Nao ha comprovante para reimprimir");
                    encerrar(-41);
                    break;
                }
                dadosTransacao(&trans[i], "REIMPRESSAO");
                encerrar(0);
            }
            else if (op == 3)
                testeComunicacao();
            else
            {
                msg("Opcao invalida");
                s.fase = 0;
                avancar("");
            }
            break;
        case F_ADM_SENHA:
            if (strlen(resp) < 4 || strlen(resp) > 8)
            {
                msg("Senha invalida");
                passo(30, 500, 4, 8, "Senha do supervisor");
                break;
            }
            passo(30, 516, 1, 9, "Forneca o NSU da transacao a cancelar");
            s.fase = F_ADM_NSU;
            break;
        case F_ADM_NSU:
            carregar();
            s.alvo = -1;
            for (int i = 0; i < ntrans; i++)
                if (trans[i].st == 'C' && trans[i].modalidade != 5 && trans[i].nsu == atol(resp))
                    s.alvo = i;
            if (s.alvo < 0)
            {
                msg("Transacao nao encontrada");
                encerrar(-41);
                break;
            }
            passo(20, 0, 0, 0, "Cancelar a transacao NSU %06ld de R$ %s?", trans[s.alvo].nsu, valorTexto(trans[s.alvo].centavos));
            s.fase = F_ADM_CONFIRMA;
            break;
        case F_ADM_CONFIRMA:
            if (op != 0)
            {
                msg("Cancelamento nao realizado");
                encerrar(-6);
                break;
            }
            {
                long original = trans[s.alvo].nsu;
                s.centavos = trans[s.alvo].centavos;
                Transacao *t = registrar(5);
                t->original = original;
                if (salvar() != 0)
                {
                    encerrar(-30);
                    break;
                }
                msg("Cancelamento aprovado");
                dadosTransacao(t, "CANCELAMENTO");
                encerrar(0);
            }
            break;
    }
}

/* ---------- funções exportadas ---------- */

int ConfiguraIntSiTefInterativoEx(const char *ip, const char *idLoja, const char *idTerminal, short reservado,
                                  const char *parametros)
{
    (void)reservado;
    configurado = 0;
    if (!ip || !*ip)
        return 1;
    if (!idLoja || !*idLoja || strlen(idLoja) > 8)
        return 2;
    if (!idTerminal || !*idTerminal || strlen(idTerminal) > 8)
        return 3;
    snprintf(loja, sizeof loja, "%s", idLoja);
    snprintf(terminal, sizeof terminal, "%s", idTerminal);
    snprintf(cnpj, sizeof cnpj, "%s", idLoja);
    const char *p = parametros ? strstr(parametros, "ParamsClient=1=") : NULL;
    if (p)
    {
        p += 15;
        int k = 0;
        while (*p && *p != ';' && *p != ']' && k < 18)
            cnpj[k++] = *p++;
        cnpj[k] = 0;
    }
    carregar();
    configurado = 1;
    return 0;
}

int ConfiguraIntSiTefInterativo(const char *ip, const char *idLoja, const char *idTerminal, short reservado)
{
    return ConfiguraIntSiTefInterativoEx(ip, idLoja, idTerminal, reservado, "");
}

int IniciaFuncaoSiTefInterativo(int funcao, const char *valor, const char *cupom, const char *data, const char *hora,
                                const char *operador, const char *paramAdic)
{
    (void)operador;
    if (!configurado)
        return -1;
    if (funcao != 0 && funcao != 2 && funcao != 3 && funcao != 110 && funcao != 111 && funcao != 130)
        return -3;
    limparSessao();
    /* valor com duas casas ("1.234,50" ou "1,234.50"); sem separador decimal são reais inteiros */
    const char *sep = NULL;
    for (const char *c = valor ? valor : ""; *c; c++)
        if (*c == ',' || *c == '.')
            sep = c;
    int casas = sep ? (int)strlen(sep + 1) : 0;
    for (const char *c = valor ? valor : ""; *c; c++)
        if (*c >= '0' && *c <= '9')
            s.centavos = s.centavos * 10 + (*c - '0');
    if (casas == 0 || casas > 2)
        s.centavos *= 100;
    else if (casas == 1)
        s.centavos *= 10;
    if ((funcao == 0 || funcao == 2 || funcao == 3) && s.centavos <= 0)
        return -20;
    if ((funcao == 0 || funcao == 2 || funcao == 3) && (!data || strlen(data) != 8 || !hora || strlen(hora) != 6))
        return -10;
    s.ativa = 1;
    s.funcao = funcao;
    s.devolveQr = paramAdic && strstr(paramAdic, "DevolveStringQRCode=1") != NULL;
    snprintf(s.cupom, sizeof s.cupom, "%s", cupom ? cupom : "");
    snprintf(s.data, sizeof s.data, "%s", data ? data : "");
    snprintf(s.hora, sizeof s.hora, "%s", hora ? hora : "");
    return CONTINUA;
}

int ContinuaFuncaoSiTefInterativo(int *comando, int *tipoCampo, short *tamMinimo, short *tamMaximo, char *buffer,
                                  int tamBuffer, int continua)
{
    *comando = 0;
    *tipoCampo = 0;
    *tamMinimo = 0;
    *tamMaximo = 0;
    if (!s.ativa)
        return -9;
    if (continua == -1)
    {
        /* desistência: o que já foi aprovado continua pendente */
        limparSessao();
        return -2;
    }
    char resp[512];
    snprintf(resp, sizeof resp, "%s", buffer ? buffer : "");
    if (s.n == 0 && !s.temFim)
        avancar(resp);
    if (s.n == 0)
    {
        int ret = s.fim;
        limparSessao();
        return ret;
    }
    Passo *p = &s.fila[s.ini++];
    s.n--;
    *comando = p->cmd;
    *tipoCampo = p->tipo;
    *tamMinimo = (short)p->min;
    *tamMaximo = (short)p->max;
    snprintf(buffer, tamBuffer, "%s", p->texto);
    free(p->texto);
    if (s.n == 0)
        s.ini = 0;
    return CONTINUA;
}

int FinalizaFuncaoSiTefInterativo(short confirma, const char *cupom, const char *data, const char *hora,
                                  const char *paramAdic)
{
    (void)paramAdic;
    if (!configurado)
        return -1;
    carregar();
    for (int i = 0; i < ntrans; i++)
    {
        Transacao *t = &trans[i];
        if (t->st != 'P' || strcmp(t->cupom, cupom ? cupom : "") || strcmp(t->data, data ? data : "") ||
            strcmp(t->hora, hora ? hora : ""))
            continue;
        t->st = confirma ? 'C' : 'D';
        for (int j = 0; confirma && t->original && j < ntrans; j++)
            if (trans[j].nsu == t->original)
                trans[j].st = 'X';
    }
    return salvar() == 0 ? 0 : -30;
}

int ObtemQuantidadeTransacoesPendentes(const char *data, const char *cupom)
{
    if (!configurado)
        return -1;
    int qtd = 0;
    carregar();
    for (int i = 0; i < ntrans; i++)
        if (trans[i].st == 'P' && !strcmp(trans[i].data, data ? data : "") &&
            (!cupom || !*cupom || !strcmp(trans[i].cupom, cupom)))
            qtd++;
    return qtd;
}

/* O pinpad é simulado: presente depois de configurar. */
int VerificaPresencaPinPad(void) { return configurado ? 1 : -1; }

int KeepAlivePinPad(void) { return configurado ? 0 : -1; }

int EscreveMensagemPermanentePinPad(const char *mensagem)
{
    (void)mensagem;
    return configurado ? 0 : -1;
}

/* Leituras diretas do pinpad: o programa só as declara; aqui respondem "função não implementada". */
int LeTrilha3(const char *mensagem) { (void)mensagem; return -8; }
int LeCartaoSeguro(const char *mensagem) { (void)mensagem; return -8; }
int LeSenhaInterativo(const char *mensagem) { (void)mensagem; return -8; }
int LeSimNaoPinPad(const char *mensagem) { (void)mensagem; return -8; }
int ValidaCampoCodigoEmBarras(const char *dados, short *tipo)
{
    (void)dados;
    *tipo = 0;
    return -8;
}

int ObtemVersao(char *versaoCliSiTef, char *versaoCliSiTefI)
{
    snprintf(versaoCliSiTef, 64, "substituto 1.0");
    snprintf(versaoCliSiTefI, 64, "substituto 1.0");
    return 0;
}
