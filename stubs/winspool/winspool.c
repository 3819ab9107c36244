/*
 * Substituto (stand-in) do spooler do Windows (winspool.drv) para rodar o PDV no Linux/Mono.
 * Não há impressora aqui: cada trabalho RAW enviado (OpenPrinterA, StartDocPrinterA,
 * StartPagePrinter, WritePrinter, EndPagePrinter, EndDocPrinter, ClosePrinter) é gravado
 * num arquivo "<impressora>_<trabalho>_<documento>.prn" com os bytes exatos que iriam
 * para a impressora, para o cupom impresso poder ser lido de volta.
 * Pasta: $PDV_SPOOL, ou "spool" ao lado desta biblioteca (ao lado do SylaTro.dll).
 * O App.config do SylaTro mapeia winspool.drv -> libwinspool.so (dllmap do Mono).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef int BOOL;
typedef unsigned int DWORD;

/* DOC_INFO_1A */
typedef struct
{
    const char *pDocName;
    const char *pOutputFile;
    const char *pDatatype;
} DOC_INFO_1A;

typedef struct
{
    char impressora[256];
    int arquivo;      /* trabalho aberto (-1 = nenhum) */
    DWORD trabalho;
    int pagina;
} Impressora;

static pthread_mutex_t trava = PTHREAD_MUTEX_INITIALIZER;
static DWORD ultimoTrabalho = 0;

/* Troca o que não cabe num nome de arquivo por '_' */
static void NomeSeguro(char *destino, size_t tamanho, const char *origem)
{
    size_t i = 0;
    for (; origem && origem[i] && i + 1 < tamanho; i++)
    {
        char c = origem[i];
        destino[i] = (c == '/' || c == '\\' || c == ':' || (unsigned char)c < 32) ? '_' : c;
    }
    destino[i] = 0;
}

static void PastaSpool(char *pasta, size_t tamanho)
{
    const char *env = getenv("PDV_SPOOL");
    if (env && *env)
    {
        snprintf(pasta, tamanho, "%s", env);
    }
    else
    {
        Dl_info info;
        char base[PATH_MAX] = ".";
        if (dladdr((void *)PastaSpool, &info) && info.dli_fname && strchr(info.dli_fname, '/'))
        {
            snprintf(base, sizeof(base), "%s", info.dli_fname);
            *strrchr(base, '/') = 0;
        }
        snprintf(pasta, tamanho, "%s/spool", base);
    }
    mkdir(pasta, 0777);
}

BOOL OpenPrinterA(const char *pPrinterName, void **phPrinter, void *pDefault)
{
    (void)pDefault;
    if (!phPrinter || !pPrinterName || !*pPrinterName)
    {
        errno = EINVAL;
        return 0;
    }
    Impressora *imp = calloc(1, sizeof(Impressora));
    if (!imp)
        return 0;
    NomeSeguro(imp->impressora, sizeof(imp->impressora), pPrinterName);
    imp->arquivo = -1;
    *phPrinter = imp;
    return 1;
}

DWORD StartDocPrinterA(void *hPrinter, DWORD Level, DOC_INFO_1A *pDocInfo)
{
    Impressora *imp = hPrinter;
    if (!imp || Level != 1 || !pDocInfo || imp->arquivo != -1)
    {
        errno = EINVAL;
        return 0;
    }

    char pasta[PATH_MAX], documento[128], caminho[PATH_MAX + 512];
    PastaSpool(pasta, sizeof(pasta));
    NomeSeguro(documento, sizeof(documento), pDocInfo->pDocName ? pDocInfo->pDocName : "");

    /* Número do trabalho: o próximo que ainda não tem arquivo (O_EXCL vale entre processos) */
    for (int tentativas = 0; tentativas < 100000; tentativas++)
    {
        pthread_mutex_lock(&trava);
        DWORD numero = ++ultimoTrabalho;
        pthread_mutex_unlock(&trava);

        snprintf(caminho, sizeof(caminho), "%s/%s_%06u_%s.prn", pasta, imp->impressora, numero, documento);
        int fd = open(caminho, O_WRONLY | O_CREAT | O_EXCL, 0666);
        if (fd >= 0)
        {
            imp->arquivo = fd;
            imp->trabalho = numero;
            return numero;
        }
        if (errno != EEXIST)
            return 0;
    }
    return 0;
}

BOOL StartPagePrinter(void *hPrinter)
{
    Impressora *imp = hPrinter;
    if (!imp || imp->arquivo == -1)
    {
        errno = EINVAL;
        return 0;
    }
    imp->pagina = 1;
    return 1;
}

BOOL WritePrinter(void *hPrinter, const void *pBuf, DWORD cbBuf, DWORD *pcWritten)
{
    Impressora *imp = hPrinter;
    if (pcWritten)
        *pcWritten = 0;
    if (!imp || imp->arquivo == -1 || (!pBuf && cbBuf))
    {
        errno = EINVAL;
        return 0;
    }
    DWORD gravados = 0;
    while (gravados < cbBuf)
    {
        ssize_t n = write(imp->arquivo, (const char *)pBuf + gravados, cbBuf - gravados);
        if (n < 0)
        {
            if (errno == EINTR)
                continue;
            break;
        }
        gravados += (DWORD)n;
    }
    if (pcWritten)
        *pcWritten = gravados;
    return gravados == cbBuf;
}

BOOL EndPagePrinter(void *hPrinter)
{
    Impressora *imp = hPrinter;
    if (!imp || !imp->pagina)
    {
        errno = EINVAL;
        return 0;
    }
    imp->pagina = 0;
    return 1;
}

BOOL EndDocPrinter(void *hPrinter)
{
    Impressora *imp = hPrinter;
    if (!imp || imp->arquivo == -1)
    {
        errno = EINVAL;
        return 0;
    }
    int ok = close(imp->arquivo) == 0;
    imp->arquivo = -1;
    imp->pagina = 0;
    return ok;
}

BOOL ClosePrinter(void *hPrinter)
{
    Impressora *imp = hPrinter;
    if (!imp)
    {
        errno = EINVAL;
        return 0;
    }
    /* Trabalho não encerrado: o arquivo fica com o que já foi escrito */
    if (imp->arquivo != -1)
        close(imp->arquivo);
    free(imp);
    return 1;
}
