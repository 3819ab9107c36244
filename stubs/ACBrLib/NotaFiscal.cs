// Substituto (stand-in) da ACBrLib: dados da NFC-e que o PDV preenche (NFCe.GerarIni) e que
// ACBrNFe.CarregarNFe transforma no XML. Os grupos já vêm criados, para o preenchimento com { ... }.
using System;
using System.Collections.Generic;
using ACBrLib.Core.DFe;
using ACBrLib.Core.NFe;

namespace ACBrLib.NFe
{
    public class NotaFiscal
    {
        public IdentificacaoNFe Identificacao { get; } = new IdentificacaoNFe();
        public EmitenteNFe Emitente { get; } = new EmitenteNFe();
        public DestinatarioNFe Destinatario { get; } = new DestinatarioNFe();
        public List<ProdutoNFe> Produtos { get; } = new List<ProdutoNFe>();
        public TotalNFe Total { get; } = new TotalNFe();
        public TransportadorNFe Transportador { get; } = new TransportadorNFe();
        public List<PagamentoNFe> Pagamentos { get; } = new List<PagamentoNFe>();
    }

    public class IdentificacaoNFe
    {
        public int cUF { get; set; }
        public int cNF { get; set; }
        public string natOp { get; set; }
        public IndicadorPagamento indPag { get; set; }
        public ModeloNFe modelo { get; set; }
        public string Serie { get; set; }
        public int nNF { get; set; }
        public DateTime dhEmi { get; set; }
        public TipoNFe tpNF { get; set; }
        public DestinoOperacao idDest { get; set; }
        public TipoDANFE tpImp { get; set; }
        public TipoEmissao tpEmis { get; set; }
        public TipoAmbiente tpAmb { get; set; }
        public FinalidadeNFe finNFe { get; set; }
        public ConsumidorFinal indFinal { get; set; }
        public PresencaComprador indPres { get; set; }
        public string verProc { get; set; }
    }

    public class EmitenteNFe
    {
        public string CNPJCPF { get; set; }
        public string xNome { get; set; }
        public string xFant { get; set; }
        public string IE { get; set; }
        public CRT CRT { get; set; }
        public string xLgr { get; set; }
        public string nro { get; set; }
        public string xBairro { get; set; }
        public int cMun { get; set; }
        public string xMun { get; set; }
        public string UF { get; set; }
        public string CEP { get; set; }
    }

    public class DestinatarioNFe
    {
        public string CNPJCPF { get; set; }
        public string xNome { get; set; }
        public IndicadorIE indIEDest { get; set; }
    }

    public class ProdutoNFe
    {
        public string cProd { get; set; }
        public string cEAN { get; set; }
        public string xProd { get; set; }
        public string NCM { get; set; }
        public string cBenef { get; set; }
        public string CFOP { get; set; }
        public string uCom { get; set; }
        public decimal qCom { get; set; }
        public decimal vUnCom { get; set; }
        public decimal vProd { get; set; }
        public string cEANTrib { get; set; }
        public string uTrib { get; set; }
        public decimal qTrib { get; set; }
        public decimal vUnTrib { get; set; }
        public decimal vDesc { get; set; }
        public decimal vOutro { get; set; }
        public IndicadorTotal indTot { get; set; }
        public decimal vTotTrib { get; set; }
        public CombustivelNFe Combustivel { get; } = new CombustivelNFe();
        public ICMSProduto ICMS { get; } = new ICMSProduto();
        public PISProduto PIS { get; } = new PISProduto();
        public COFINSProduto COFINS { get; } = new COFINSProduto();
        public IBSCBSProduto IBSCBS { get; } = new IBSCBSProduto();
    }

    public class ICMSProduto
    {
        public OrigemMercadoria orig { get; set; }
        public CSTIcms CST { get; set; }
        public CSOSNIcms CSOSN { get; set; }
        public DeterminacaoBaseIcmsST modBCST { get; set; }
        public decimal pRedBC { get; set; }
        public decimal vBC { get; set; }
        public decimal pICMS { get; set; }
        public decimal vICMS { get; set; }
    }

    public class PISProduto
    {
        public CSTPIS CST { get; set; }
        public decimal vBC { get; set; }
        public decimal pPIS { get; set; }
        public decimal vPIS { get; set; }
    }

    public class COFINSProduto
    {
        public CSTCofins CST { get; set; }
        public decimal vBC { get; set; }
        public decimal pCOFINS { get; set; }
        public decimal vCOFINS { get; set; }
    }

    // Reforma tributária (IBS/CBS) do item
    public class IBSCBSProduto
    {
        public CSTIBSCBS CST { get; set; }
        public string cClassTrib { get; set; }
        public GrupoIBSCBS gIBSCBS { get; } = new GrupoIBSCBS();
    }

    public class GrupoIBSCBS
    {
        public decimal vBC { get; set; }
        public GrupoIBSUF gIBSUF { get; } = new GrupoIBSUF();
        public GrupoIBSMun gIBSMun { get; } = new GrupoIBSMun();
        public decimal vIBS { get; set; }
        public GrupoCBS gCBS { get; } = new GrupoCBS();
    }

    // Redução de alíquota (CST 200)
    public class GrupoReducaoAliquota
    {
        public decimal pRedAliq { get; set; }
        public decimal pAliqEfet { get; set; }
    }

    public class GrupoIBSUF : GrupoReducaoAliquota
    {
        public decimal pIBSUF { get; set; }
        public decimal vIBSUF { get; set; }
    }

    public class GrupoIBSMun : GrupoReducaoAliquota
    {
        public decimal pIBSMun { get; set; }
        public decimal vIBSMun { get; set; }
    }

    public class GrupoCBS : GrupoReducaoAliquota
    {
        public decimal pCBS { get; set; }
        public decimal vCBS { get; set; }
    }

    // Só gravado quando cProdANP é informado
    public class CombustivelNFe
    {
        public int cProdANP { get; set; }
        public string descANP { get; set; }
        public decimal pGLP { get; set; }
        public decimal pGNn { get; set; }
        public decimal pGNi { get; set; }
        public decimal vPart { get; set; }
        public string CODIF { get; set; }
        public string UFCons { get; set; }
        public CIDENFe CIDE { get; } = new CIDENFe();
    }

    public class CIDENFe
    {
        public decimal qBCprod { get; set; }
        public decimal vAliqProd { get; set; }
        public decimal vCIDE { get; set; }
    }

    public class TotalNFe
    {
        public decimal vBC { get; set; }
        public decimal vICMS { get; set; }
        public decimal vProd { get; set; }
        public decimal vDesc { get; set; }
        public decimal vIPI { get; set; }
        public decimal vPIS { get; set; }
        public decimal vCOFINS { get; set; }
        public decimal vOutro { get; set; }
        public decimal vNF { get; set; }
        public decimal vTotTrib { get; set; }
        public IBSCBSTotalNFe IBSCBSTot { get; } = new IBSCBSTotalNFe();
    }

    public class IBSCBSTotalNFe
    {
        public decimal vBCIBSCBS { get; set; }
        public GrupoIBSTotal gIBS { get; } = new GrupoIBSTotal();
        public GrupoCBSTotal gCBS { get; } = new GrupoCBSTotal();
    }

    public class GrupoIBSTotal
    {
        public GrupoIBSUFTotal gIBSUF { get; } = new GrupoIBSUFTotal();
        public GrupoIBSMunTotal gIBSMun { get; } = new GrupoIBSMunTotal();
        public decimal vIBS { get; set; }
    }

    public class GrupoIBSUFTotal
    {
        public decimal vIBSUF { get; set; }
    }

    public class GrupoIBSMunTotal
    {
        public decimal vIBSMun { get; set; }
    }

    public class GrupoCBSTotal
    {
        public decimal vCBS { get; set; }
    }

    public class TransportadorNFe
    {
        public ModalidadeFrete modFrete { get; set; }
    }

    public class PagamentoNFe
    {
        public IndicadorPagamento indPag { get; set; }
        public FormaPagamento tPag { get; set; }
        public string xPag { get; set; }
        public decimal vPag { get; set; }
        public TpIntegra tpIntegra { get; set; }
        public string CNPJ { get; set; }
        public BandeiraCartao tBand { get; set; }
        public string cAut { get; set; }
        public string CNPJReceb { get; set; }
        public string idTermPag { get; set; }
        public decimal vTroco { get; set; }
    }
}
