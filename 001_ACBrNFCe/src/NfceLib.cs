/*
 * Wraps one ACBrNFe instance to configure, emit, cancel, print, query and key NFC-e documents.
 * Every public method except Dispose first runs the same lazy Inicializar guard, so methods can be
 * called in any order. ConfigurarNfce (or ObterCertificados) writes settings and saves them with
 * ConfigGravar. EmitirNfce and ImprimirNfce then work with the documents held by that same
 * instance. Dispose calls Finalizar only if Inicializar ran.
 */
using System;
using ACBrLib.Core.DFe;
using ACBrLib.NFe;

namespace ACBr.NFCe
{
    public class NfceLib : IDisposable
    {
        /// <summary>
        /// Single wrapper owned by this class; all configuration and loaded documents live in it
        /// between calls.
        /// </summary>
        private ACBrNFe nfe;
        /// <summary>
        /// Set by whichever method first calls Inicializar, so Inicializar runs at most once per
        /// instance; Dispose reads it to decide whether Finalizar is needed.
        /// </summary>
        private bool inicializado = false;

        public NfceLib()
        {
            // Only constructs the wrapper; Inicializar is deferred to the first public method
            // call.
            nfe = new ACBrNFe("", "");
        }

        /// <summary>
        /// Writes the same three DFe SSL values that ConfigurarNfce writes, saves them, then asks
        /// the library for the available certificates.
        /// </summary>
        public InfoCertificado[] ObterCertificados()
        {
            if (!inicializado)
            {
                nfe.Inicializar("", "");
                inicializado = true;
            }
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DFe, "SSLCryptLib", "3");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DFe, "SSLHttpLib", "2");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DFe, "SSLXmlSignLib", "4");
            // Saves the values just written before the certificate list is requested.
            nfe.ConfigGravar("");
            return nfe.ObterCertificados();
        }

        public void ConfigurarNfce(string IdCSC, string CSC, string certificado, int modeloImpressora, string ambiente)
        {
            if (!inicializado)
            {
                nfe.Inicializar("", "");
                inicializado = true;
            }
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DFe, "SSLCryptLib", "3");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DFe, "SSLHttpLib", "2");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DFe, "SSLXmlSignLib", "4");
            // The caller's certificado string is stored unchanged as NumeroSerie; ambiente below
            // is also passed through unchanged.
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DFe, "NumeroSerie", certificado);
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DFe, "VerificarValidade", "1");

            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "IdCSC", IdCSC);
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "CSC", CSC);
            
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "VersaoDF", "3");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "VersaoQRCode", "3");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "SSLType", "5");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "SepararPorCNPJ", "1");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "SepararPorAno", "1");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "SepararPorMes", "1");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "SalvarGer", "1");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "RetirarAcentos", "1");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "RetirarEspacos", "1");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.NFe, "Ambiente", ambiente);
            // Maps the caller's printer code to the Modelo value. For example, 2 gives "2", while
            // 1 and 4 through 7 all give "1". Any other input, including 0 or a negative number,
            // falls to "0".
            switch (modeloImpressora)
            {
                case 1:
                    nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "Modelo", "1");
                    break;
                case 2:
                    nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "Modelo", "2");
                    break;
                case 3:
                    nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "Modelo", "3");
                    break;
                case 4:
                    nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "Modelo", "1");
                    break;
                case 5:
                    nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "Modelo", "1");
                    break;
                case 6:
                    nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "Modelo", "1");
                    break;
                case 7:
                    nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "Modelo", "1");
                    break;
                default:
                    nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "Modelo", "0");
                    break;
            }

            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "Porta", "USB");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "EspacoEntreLinhas", "0");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.Impressora, "LinhasEntreCupons", "5");

            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DANFE, "TipoRelatorioBobina", "1");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DANFE, "FonteLinhaItem.Name", "Courier New");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DANFE, "FonteLinhaItem.Size", "8");
            nfe.ConfigGravarValor(ACBrLib.Core.ACBrSessao.DANFE, "EspacoFinal", "0");

            // Runs once after every section is written, so the whole set is saved in one call.
            nfe.ConfigGravar("");
        }

        /// <summary>
        /// Loads the given note, signs it, validates it and sends it with the caller's lote. The
        /// remaining Enviar arguments are fixed.
        /// </summary>
        public EnvioRetornoResposta EmitirNfce(ACBrLib.NFe.NotaFiscal ini, int lote)
        {
            if (!inicializado)
            {
                nfe.Inicializar("", "");
                inicializado = true;
            }
            // Order matters: validation and sending act on the note loaded and signed in the steps
            // before them.
            nfe.CarregarNFe(ini);
            nfe.Assinar();
            nfe.Validar();
            return nfe.Enviar(lote, false, true, false);
        }

        public ACBrLib.NFe.CancelamentoNFeResposta CancelarNfce(string chave, string cnpj, int lote)
        {
            if (!inicializado)
            {
                nfe.Inicializar("", "");
                inicializado = true;
            }
            // Every cancellation sends the same fixed justification text; chave, cnpj and lote
            // come from the caller unchanged.
            return nfe.Cancelar(chave, "Erro de Digitação", cnpj, lote);
        }

        public void ImprimirNfce(string impressora, string xml = "")
        {
            if (!inicializado)
            {
                nfe.Inicializar("", "");
                inicializado = true;
            }
            // With a null or empty xml nothing new is loaded, so Imprimir works with what nfe
            // already holds, such as a note just emitted.
            if (!string.IsNullOrEmpty(xml))
            {
                nfe.CarregarXML(xml);
            }
            nfe.Imprimir(impressora, 1, "", null, null, null, null);
        }

        public ACBrLib.NFe.ConsultaNFeResposta ConsultarNfce(string chave)
        {
            if (!inicializado)
            {
                nfe.Inicializar("", "");
                inicializado = true;
            }
            // Queries by access key with the second argument fixed at false.
            return nfe.Consultar(chave, false);
        }

        public string GerarChave(int codUf, int codNum, int serie, int numero, DateTime emissao, string cnpj)
        {
            if (!inicializado)
            {
                nfe.Inicializar("", "");
                inicializado = true;
            }
            // The model argument is fixed at 65 and the argument after numero at 1, so callers
            // cannot choose either.
            return this.nfe.GerarChave(codUf, codNum, 65, serie, numero, 1, emissao, cnpj);
        }

        public void Dispose()
        {
            // Skips Finalizar when no method ever initialized the library.
            if (inicializado && this.nfe != null)
            {
                this.nfe.Finalizar();
            }
        }
    }
}
