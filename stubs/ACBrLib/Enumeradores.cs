// Substituto (stand-in) da ACBrLib: enumerações da NF-e usadas pelo PDV. Os valores são os códigos gravados no XML.
namespace ACBrLib.NFe
{
    /// <summary>
    /// Only the normal purpose exists in this stub; the NF-e layout also defines finNFe 2, 3 and 4
    /// (complementary, adjustment, return), which ACBrLib's enum offers as well.
    /// </summary>
    public enum FinalidadeNFe
    {
        fnNormal = 1
    }

    public enum DestinoOperacao
    {
        doInterna = 1
    }

    public enum ConsumidorFinal
    {
        cfConsumidorFinal = 1
    }

    public enum PresencaComprador
    {
        pcPresencial = 1
    }

    public enum ModalidadeFrete
    {
        mfSemFrete = 9
    }

    public enum IndicadorTotal
    {
        itSomaTotalNFe = 1
    }

    public enum DeterminacaoBaseIcmsST
    {
        dbisMargemValorAgregado = 4
    }

    public enum IndicadorPagamento
    {
        ipVista = 0,
        ipPrazo = 1
    }

    // Sem valor (0) o grupo do cartão não é gravado
    public enum TpIntegra
    {
        /// <summary>
        /// Only code 1 exists here; the NF-e layout also defines tpIntegra 2 for a card payment not
        /// integrated with the automation system, which ACBrLib also offers.
        /// </summary>
        tiPagIntegrado = 1
    }

    // bcNaoInformado (0) não grava a bandeira
    public enum BandeiraCartao
    {
        bcNaoInformado = 0,
        bcVisa = 1,
        bcMasterCard = 2,
        bcAmericanExpress = 3,
        bcSorocred = 4,
        bcDinersClub = 5,
        bcElo = 6,
        bcHipercard = 7,
        bcAura = 8,
        bcCabal = 9,
        bcAlelo = 10,
        bcBanesCard = 11,
        bcCalCard = 12,
        bcCredz = 13,
        bcDiscover = 14,
        bcGoodCard = 15,
        bcGreenCard = 16,
        bcHiper = 17,
        bcJcb = 18,
        bcMais = 19,
        bcMaxVan = 20,
        bcPolicard = 21,
        bcRedeCompras = 22,
        bcSemParar = 23,
        bcStoreCard = 24,
        bcTrousdcard = 25,
        bcUplan = 26,
        bcValeCard = 27,
        bcOutros = 99
    }

    public enum FormaPagamento
    {
        fpDinheiro = 1,
        fpCheque = 2,
        fpCartaoCredito = 3,
        fpCartaoDebito = 4,
        fpCreditoLoja = 5,
        fpValeAlimentacao = 10,
        fpValeRefeicao = 11,
        fpValePresente = 12,
        fpValeCombustivel = 13,
        fpDuplicataMercantil = 14,
        fpBoletoBancario = 15,
        fpDepositoBancario = 16,
        fpPagamentoInstantaneoPix = 17,
        fpTransferenciaCarteiraDigital = 18,
        fpProgramaFidelidade = 19,
        fpPagamentoInstantaneoPixEstatico = 20,
        fpCrediarioProprio = 21,
        fpValeCB = 22,
        fpSemPagamento = 90,
        fpOutro = 99
    }

    public enum OrigemMercadoria
    {
        oeNacional = 0,
        oeEstrangeiraImportacaoDireta = 1,
        oeEstrangeiraAdquiridaBrasil = 2,
        oeNacionalMaisDe40 = 3,
        oeNacionalProdutiva = 4,
        oeNacionalMenosDe40 = 5,
        oeEstrangeiraImportacaoDiretaSemSimilar = 6,
        oeEstrangeiraAdquiridaBrasilSemSimilar = 7,
        oeNacionalConteudoImportacaoSuperior70 = 8
    }

    public enum CSTIcms
    {
        cst00 = 0,
        cst10 = 10,
        cst20 = 20,
        cst30 = 30,
        cst40 = 40,
        cst41 = 41,
        cst50 = 50,
        cst51 = 51,
        cst60 = 60,
        cst70 = 70,
        cst90 = 90
    }

    public enum CSOSNIcms
    {
        csosn101 = 101,
        csosn102 = 102,
        csosn103 = 103,
        csosn201 = 201,
        csosn202 = 202,
        csosn203 = 203,
        csosn300 = 300,
        csosn400 = 400,
        csosn500 = 500,
        csosn900 = 900
    }

    public enum CSTPIS
    {
        pis01 = 1, pis02 = 2, pis03 = 3, pis04 = 4, pis05 = 5, pis06 = 6, pis07 = 7, pis08 = 8, pis09 = 9,
        pis49 = 49, pis50 = 50, pis51 = 51, pis52 = 52, pis53 = 53, pis54 = 54, pis55 = 55, pis56 = 56,
        pis60 = 60, pis61 = 61, pis62 = 62, pis63 = 63, pis64 = 64, pis65 = 65, pis66 = 66, pis67 = 67,
        pis70 = 70, pis71 = 71, pis72 = 72, pis73 = 73, pis74 = 74, pis75 = 75, pis98 = 98, pis99 = 99
    }

    public enum CSTCofins
    {
        cof01 = 1, cof02 = 2, cof03 = 3, cof04 = 4, cof05 = 5, cof06 = 6, cof07 = 7, cof08 = 8, cof09 = 9,
        cof49 = 49, cof50 = 50, cof51 = 51, cof52 = 52, cof53 = 53, cof54 = 54, cof55 = 55, cof56 = 56,
        cof60 = 60, cof61 = 61, cof62 = 62, cof63 = 63, cof64 = 64, cof65 = 65, cof66 = 66, cof67 = 67,
        cof70 = 70, cof71 = 71, cof72 = 72, cof73 = 73, cof74 = 74, cof75 = 75, cof98 = 98, cof99 = 99
    }

    public enum CSTIBSCBS
    {
        cst000 = 0, cst010 = 10, cst011 = 11, cst200 = 200, cst220 = 220, cst221 = 221, cst222 = 222,
        cst400 = 400, cst410 = 410, cst510 = 510, cst515 = 515, cst550 = 550, cst620 = 620,
        cst800 = 800, cst810 = 810, cst811 = 811, cst820 = 820, cst830 = 830
    }
}
