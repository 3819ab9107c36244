/*
 * Issues, reconciles and cancels NFC-e receipts for a sale record (TSLV010) by driving NfceLib and
 * writing results back through VendaDAL and NfceDAL. Emission reads the shared numbering row,
 * builds the 44-digit access key locally, stores it, advances the batch id and only then sends.
 * The status code returned decides whether the sale is authorized, a duplicate key is resolved, or
 * the sale is marked rejected (autorizado = 2). A duplicate key held by another sale starts a
 * fresh emission, bounded by a countdown, and each attempt creates and disposes its own library
 * instance. Reconciliation looks for an authorized XML already on disk, and cancellation sends the
 * event and stores its XML and protocol.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ACBr.NFCe;
using ACBrLib.Core.DFe;
using ACBrLib.Core.NFe;
using ACBrLib.NFe;
using SylaTro.DAL;
using SylaTro.Fiscal;
using SylaTro.Models.Sqlite;

namespace SylaTro.Fiscal
{
    /// <summary>
    /// Holds no state besides the attempt limit; numbering and sale data are read and written
    /// through NfceDAL and VendaDAL on each call.
    /// </summary>
    public static class NFCeManager
    {
        /// <summary>
        /// Counts whole sends, not retries: the chain starts at 10 and stops when a duplicity is
        /// hit with 1 remaining, so one sale gets at most 10 sends.
        /// </summary>
        private const int MaxTentativasDuplicidade = 10;

        public static TSLV010 EmitirNfce(TSLV010 venda)
        {
            return EmitirNfce(venda, MaxTentativasDuplicidade);
        }

        private static TSLV010 ReemitirAposDuplicidade(TSLV010 venda, int tentativasRestantes, string motivo)
        {
            // With 1 left this was the last attempt; the sale is saved as rejected with the
            // authority's reason, and the fixed message is used only when that reason is blank.
            if (tentativasRestantes <= 1)
            {
                venda.autorizado = 2;
                venda.retfiscal = string.IsNullOrWhiteSpace(motivo)
                    ? "Duplicidade de chave persistente após " + MaxTentativasDuplicidade + " tentativas."
                    : motivo;
                venda.exportado = 0;
                VendaDAL.AtualizarVenda(venda);
                return venda;
            }

            // The nested call rereads numbering and builds a new key; the duplicity branch has
            // already advanced numero before getting here.
            return EmitirNfce(venda, tentativasRestantes - 1);

        }

        private static TSLV010 EmitirNfce(TSLV010 venda, int tentativasRestantes)
        {
            // Set first so they are included in whatever save ends this attempt, authorized or
            // rejected.
            venda.fiscal = 1;
            venda.nfce = 1;

            NfceLib lib = null;
            bool libFinalizada = false;

            // Disposes the library at most once. It runs before a recursive re-emission, so the
            // outer instance is released before the inner one is created, and again from finally,
            // where the flag makes it do nothing. Dispose errors are swallowed.
            Action FinalizarLib = () =>
            {
                if (lib == null || libFinalizada)
                {
                    return;
                }

                libFinalizada = true;
                try
                {
                    lib.Dispose();
                }
                catch
                {
                    // Último caminho de liberação da DLL; evita falhar operação do caixa.
                }
            };

            try
            {
                # region Emite a NFCe
                lib = new NfceLib();
                // One numbering row gives two counters: numero is the receipt number used in the
                // key and cupom, lote is the batch id sent with each request.
                var lote = NfceDAL.BuscarNumeracao();

                #region GERA O OBJ DA NFCE
                NFCe nfce = new NFCe(venda);
                #endregion

                var ini = nfce.GerarIni(lote.numero);

                // The key is computed here instead of read from the response, so it can be stored
                // before sending and matched later against a duplicity message.
                string chave = ObterChave(ini);
                // Links key, numbering and sale id so that a later 539 reply can map the
                // conflicting key back to its sale.
                NfceDAL.GravarChave(chave, lote, venda.id);


                # region Atualiza o lote e envio
                // The batch id is advanced and saved before the send, so a failed or rejected send
                // still uses it up. The receipt number only moves on authorization or duplicity,
                // so a rejected receipt's number is reused by the next emission.
                lote.lote++;
                NfceDAL.AlterarNumeracao(lote);
                var envio = lib.EmitirNfce(ini, lote.lote);
                # endregion

                // 100 and 150 are handled as authorized, 539 as a duplicate key, and any other
                // status rejects the sale with XMotivo.
                switch (envio.Envio.CStat)
                {
                    case 100:
                    case 150:

                        // The response is INI-style text whose NomeArq= line names the saved XML;
                        // carriage returns are stripped first so the value does not end in \r.
                        // Without that line, arqxml and qrcode stay as they were but the sale is
                        // still authorized.
                        var nomeArq = envio.Resposta.Replace("\r", "").Split('\n').FirstOrDefault(p => p.StartsWith("NomeArq="));
                        if (nomeArq != null)
                        {
                            venda.arqxml = nomeArq.Replace("NomeArq=", "");

                            var qrNfce = NfceHelper.ObterQrCodeSeAutorizado(venda.arqxml);
                            if (qrNfce.Autorizado)
                            {
                                venda.qrcode = qrNfce.QrCode;
                            }
                        }

                        // Set before saving so that if AtualizarVenda or a later step throws, the
                        // catch sees 1 and keeps the authorized status.
                        venda.autorizado = 1;
                        venda.protfiscal = envio.Envio.NProt;
                        venda.seriefiscal = Program.cfg.serie;
                        venda.cupom = lote.numero.ToString().PadLeft(6, '0');
                        venda.chave = chave;
                        // Advanced only after cupom took the used value: numero 42 gives cupom
                        // 000042 and stores 43.
                        lote.numero++;
                        venda.exportado = 0;

                        VendaDAL.AtualizarVenda(venda);
                        NfceDAL.AlterarNumeracao(lote);
                        break;
                    case 539:
                        // The conflicting key is expected in the message as [chNFe:digits];
                        // without it, or without a stored key or sale for it, the current sale is
                        // rejected with XMotivo.
                        var match = Regex.Match(envio.Envio.Msg, @"\[chNFe:(\d+)\]");
                        if (match.Success)
                        {
                            string chaveDupli = match.Groups[1].Value.Trim();
                            NFCE2 chaveExistente = NfceDAL.BuscarChave(chaveDupli);

                            if (chaveExistente != null)
                            {
                                // The owner may be this sale or another one. A non-authorized
                                // owner goes through recovery from the XML on disk; an owner
                                // already authorized only has its number consumed.
                                TSLV010 vendaExistente = VendaDAL.BuscarVendaId(chaveExistente.idvenda);
                                if (vendaExistente != null)
                                {
                                    
                                    //DuplicidadeChave
                                    if (vendaExistente.autorizado != 1)
                                    {
                                        //Na hipotese de uma venda de mesmo id ja ter gerado nfce e nao baixar pra gente, fica barrada por essa regra 
                                        //e o cara tem que ficar reexcluindo

                                        string arqDupliXml = vendaExistente.data.HasValue
                                            ? ObterPathXml(vendaExistente.data.Value, ini.Emitente.CNPJCPF, chaveDupli)
                                            : null;

                                        // The folder comes from the owner's sale date and the CNPJ
                                        // from the current INI. If the XML is missing or not
                                        // authorized, the owner keeps its autorizado value but
                                        // still gets key, cupom and series below.
                                        if (!string.IsNullOrEmpty(arqDupliXml))
                                        {
                                            vendaExistente.arqxml = arqDupliXml;
                                            var qrDup = NfceHelper.ObterQrCodeSeAutorizado(arqDupliXml);
                                            if (qrDup.Autorizado)
                                            {
                                                vendaExistente.qrcode = qrDup.QrCode;
                                                // Grava protocolo do XML
                                                vendaExistente.autorizado = 1;
                                                vendaExistente.retfiscal = "";
                                                if (!string.IsNullOrEmpty(qrDup.NProt))
                                                {
                                                    vendaExistente.protfiscal = qrDup.NProt;
                                                }
                                            }
                                        }

                                        vendaExistente.chave = chaveDupli;
                                        // cupom comes from the number stored with the key, not
                                        // from lote.numero.
                                        vendaExistente.cupom = chaveExistente.numero.ToString().PadLeft(6, '0');
                                        vendaExistente.seriefiscal = Program.cfg.serie;

                                        
                                        // The number behind the conflicting key is treated as
                                        // used, so the next attempt builds a different key.
                                        lote.numero++;
                                        vendaExistente.exportado = 0;

                                        VendaDAL.AtualizarVenda(vendaExistente);
                                        NfceDAL.AlterarNumeracao(lote);

                                        // If the key belonged to another sale, this sale still has
                                        // no receipt, so the library is released and emission
                                        // restarts with one attempt fewer. If it is this sale, the
                                        // owner record is returned in place of venda.
                                        if (vendaExistente.id != venda.id)
                                        {
                                            FinalizarLib();
                                            return ReemitirAposDuplicidade(venda, tentativasRestantes, envio.Envio.XMotivo);
                                        }
                                        return vendaExistente;
                                    }

                                    //DuplicidadeVenda
                                    if (vendaExistente.autorizado == 1)
                                    {
                                        // Same number skip as above, with no change to the already
                                        // authorized owner.
                                        lote.numero++;
                                        NfceDAL.AlterarNumeracao(lote);
                                        //se tiver aqui eh pq outro ja baixou na fazenda; esse aqui ja esta autorizado, so informo pro cliente
                                        if (vendaExistente.id != venda.id)
                                        {
                                            FinalizarLib();
                                            return ReemitirAposDuplicidade(venda, tentativasRestantes, envio.Envio.XMotivo);
                                        }
                                        return vendaExistente;
                                    }

                                }
                                else
                                {
                                    venda.autorizado = 2;
                                    venda.retfiscal = envio.Envio.XMotivo;
                                    venda.exportado = 0;
                                    VendaDAL.AtualizarVenda(venda);
                                }
                            }
                            else
                            {
                                venda.autorizado = 2;
                                venda.retfiscal = envio.Envio.XMotivo;
                                venda.exportado = 0;
                                VendaDAL.AtualizarVenda(venda);
                            }
                        }
                        else
                        {
                            venda.autorizado = 2;
                            venda.retfiscal = envio.Envio.XMotivo;
                            venda.exportado = 0;
                            VendaDAL.AtualizarVenda(venda);
                        }
                        break;
                    default:
                        venda.autorizado = 2;
                        venda.retfiscal = envio.Envio.XMotivo;
                        venda.exportado = 0;
                        VendaDAL.AtualizarVenda(venda);
                        break;
                }
                // Reached after authorization and after the rejection branches; resolved
                // duplicities return earlier.
                return venda;
                #endregion
            }
            catch (Exception ex)
            {
                // Se já está autorizada, qualquer erro subsequente (QrCode, banco, etc.) não deve afetar o status
                if (venda.autorizado == 1)
                {
                    // The sale was authorized before the failure, so only exportado is reset and
                    // one more save is attempted, ignoring its errors.
                    venda.exportado = 0;
                    try
                    {
                        VendaDAL.AtualizarVenda(venda);
                    }
                    catch
                    {
                    }

                    return venda;
                }

                venda.autorizado = 2;
                // The exception message becomes the reason, or the type name when it is blank. For
                // example, a key of the wrong length makes CalcularDvChaveNfe throw
                // ArgumentException, and the sale ends up rejected here.
                venda.retfiscal = string.IsNullOrWhiteSpace(ex.Message)
                    ? "Falha na emissao (" + ex.GetType().Name + ")"
                    : ex.Message;
                venda.exportado = 0;
                VendaDAL.AtualizarVenda(venda);
                return venda;
            }
            finally
            {
                // Runs after every return, including those after a recursive call, where the flag
                // has already made it do nothing.
                FinalizarLib();
            }
        }

        /// <summary>
        /// Retorna true se pode regularizar (XML autorizado encontrado e venda atualizada). False se XML não encontrado — não alterar a venda.
        /// </summary>
        public static bool RegularizarSeJaAutorizada(TSLV010 venda)
        {
            try
            {
                if (venda == null)
                {
                    return false;
                }

                // Already authorized counts as regularized without touching disk or the database.
                if (venda.autorizado == 1)
                {
                    return true;
                }

                // The sale date selects the yyyyMM folder, so without it no path can be built.
                if (!venda.data.HasValue)
                {
                    return false;
                }

                // Each candidate pairs a key with a receipt number. venda.chave goes first with 0,
                // meaning keep the current cupom. Stored keys are trimmed and deduplicated, so one
                // equal to venda.chave loses its stored number.
                var candidatas = new List<Tuple<string, int>>();
                if (!string.IsNullOrEmpty(venda.chave))
                {
                    candidatas.Add(Tuple.Create(venda.chave.Trim(), 0));
                }

                var chavesVenda = NfceDAL.BuscarChavesVenda(venda.id);
                foreach (var ch in chavesVenda)
                {
                    if (!string.IsNullOrEmpty(ch.chave))
                    {
                        var k = ch.chave.Trim();
                        if (!candidatas.Any(p => p.Item1 == k))
                        {
                            candidatas.Add(Tuple.Create(k, ch.numero));
                        }
                    }
                }

                // The first candidate whose XML exists and is authorized wins; later ones are not
                // checked.
                foreach (var cand in candidatas)
                {
                    // Uses the company CNPJ from Program.empresa, while the duplicity path in
                    // EmitirNfce uses the emitter CNPJ from the INI.
                    string path = ObterPathXml(venda.data.Value, Program.empresa.empcnpj, cand.Item1);
                    if (string.IsNullOrEmpty(path))
                    {
                        continue;
                    }

                    var r = NfceHelper.ObterQrCodeSeAutorizado(path);
                    if (!r.Autorizado)
                    {
                        continue;
                    }

                    venda.fiscal = 1;
                    venda.nfce = 1;
                    venda.autorizado = 1;
                    venda.chave = cand.Item1;
                    venda.arqxml = path;
                    venda.qrcode = r.QrCode;
                    venda.retfiscal = "";
                    if (!string.IsNullOrEmpty(r.NProt))
                    {
                        venda.protfiscal = r.NProt;
                    }

                    if (cand.Item2 > 0)
                    {
                        venda.cupom = cand.Item2.ToString().PadLeft(6, '0');
                    }

                    // The series is filled from config only while it is still 0.
                    if (venda.seriefiscal == 0)
                    {
                        venda.seriefiscal = Program.cfg.serie;
                    }

                    venda.exportado = 0;
                    VendaDAL.AtualizarVenda(venda);
                    return true;
                }

                return false;
            }
            catch
            {
                // Any exception gives false; if it came from AtualizarVenda, the in-memory venda
                // already holds the new values.
                return false;
            }
        }

        private static string ObterPathXml(DateTime recebimento, string cnpj, string chave)
        {
            string pathBase = AppContext.BaseDirectory;
            // The path is Docs/<cnpj>/<yyyyMM>/<chave>-nfe.xml under the application base
            // directory; a sale from March gives a folder of the four-digit year followed by 03.
            // It returns null when the file is absent, and callers treat null as not found.
            string envDocs = $@"Docs/{cnpj}/{recebimento.ToString("yyyy")}{recebimento.ToString("MM")}/{chave}-nfe.xml";
            string fullPath = Path.Combine(pathBase, envDocs);

            if (File.Exists(fullPath))
            {
                return fullPath;
            }
            return null;
        }

        /// <summary>
        /// Builds the 43 digits: cUF, yyMM, emitter CNPJ, model 65, 3-digit series, 9-digit number,
        /// emission type 1 and 8-digit cNF. With a 2-digit cUF and a 14-digit CNPJ this gives
        /// 2+4+14+2+3+9+1+8 = 43, and the check digit makes 44.
        /// </summary>
        private static string ObterChave(NotaFiscal ini)
        {
            // 1. Data de emissão (AAMM)
            var data = DateTime.Now;
            // The year and month come from the clock at this call, not from the INI's emission
            // date.
            string ano = data.ToString("yy"); // 2 dígitos
            string mes = data.ToString("MM");

            // 2. Série formatada com 3 dígitos (ex: "1" vira "001")
            string serieStr = ini.Identificacao.Serie.PadLeft(3, '0');

            // 3. Número da NFCe formatado com 9 dígitos
            string nNFCStr = ini.Identificacao.nNF.ToString().PadLeft(9, '0');

            // 4. Código Numérico formatado com 8 dígitos
            string cNFStr = ini.Identificacao.cNF.ToString().PadLeft(8, '0');

            string chaveSemDv = $"{ini.Identificacao.cUF}{ano}{mes}{ini.Emitente.CNPJCPF}65{serieStr}{nNFCStr}1{cNFStr}";

            // Calcula e retorna a chave com o DV correto
            return chaveSemDv + CalcularDvChaveNfe(chaveSemDv);
        }

        /// <summary>
        /// Modulo-11 check digit over the key's digits: weights 2 to 9 are applied from the
        /// rightmost digit leftwards, restarting at 2 after 9. Any length other than 43 throws
        /// ArgumentException, which EmitirNfce turns into a rejected sale.
        /// </summary>
        private static int CalcularDvChaveNfe(string chave43)
        {
            if (string.IsNullOrWhiteSpace(chave43) || chave43.Length != 43)
            {
                throw new ArgumentException("A chave deve ter 43 dígitos.", nameof(chave43));
            }

            int soma = 0;
            int peso = 2;

            for (int i = chave43.Length - 1; i >= 0; i--)
            {
                int digito = chave43[i] - '0';
                soma += digito * peso;

                peso++;
                if (peso > 9)
                {
                    peso = 2;
                }
            }

            // A remainder of 0 or 1 would give 11 or 10, and both become 0. A sum of 200 gives
            // remainder 2 and check digit 9.
            int resto = soma % 11;
            int dv = 11 - resto;

            if (dv == 10 || dv == 11)
            {
                dv = 0;
            }

            return dv;
        }

        public static CancelamentoNFeResposta CancelarNfce(TSLV010 venda)
        {
            try
            {
                // Only authorized sales with a key are sent. Null is also returned on any
                // exception, so null alone does not tell the caller which case happened.
                if (venda.autorizado != 1 || string.IsNullOrEmpty(venda.chave))
                {
                    return null;
                }

                CancelamentoNFeResposta cancelamento;
                using (var lib = new NfceLib())
                {
                    var lote = NfceDAL.BuscarNumeracao();
                    // As in emission, the batch id is used up and saved before the request.
                    lote.lote++;
                    NfceDAL.AlterarNumeracao(lote);

                    cancelamento = lib.CancelarNfce(venda.chave, Program.empresa.empcnpj, lote.lote);
                }

                // 101 and 135 are treated as a successful cancellation.
                if (cancelamento.CStat == 101 || cancelamento.CStat == 135)
                {
                    string chave = cancelamento.chNFe;
                    string protocolo = cancelamento.nProt;

                    venda.chavecanc = chave;
                    venda.protcanc = protocolo;
                    venda.exclui = "S";

                    var agora = DateTime.Now;
                    // The folder is cancelamento_nfce/<cnpj>/<yyyyMM> under the executable's
                    // folder, using the current month rather than the sale date.
                    var envDocs = Path.Combine(
                        Application.StartupPath,
                        "cancelamento_nfce",
                        Program.empresa.empcnpj,
                        agora.ToString("yyyy") + agora.ToString("MM")
                    );

                    Directory.CreateDirectory(envDocs);

                    var nomeXml = chave + "-procEventoNFe.xml";
                    var caminhoCompleto = Path.Combine(envDocs, nomeXml);

                    // A failed write is only logged, and arqxmlcanc is still set to the path
                    // below, even when no XML came back and nothing was written.
                    try
                    {
                        if (!string.IsNullOrEmpty(cancelamento.XML))
                        {
                            File.WriteAllText(caminhoCompleto, cancelamento.XML);
                        }
                    }
                    catch (Exception exXml)
                    {
                        new Log(LogTipo.Carga).Gravar($"Falha ao gravar XML de cancelamento da venda {venda.id} em {caminhoCompleto}: {exXml.Message}");
                    }

                    venda.arqxmlcanc = caminhoCompleto;
                    venda.exportado = 0;

                    // The sale is saved with the cancellation data before CancelarVenda runs.
                    VendaDAL.AtualizarVenda(venda);
                    VendaDAL.CancelarVenda(venda);
                }
                else
                {
                    // A refused cancellation leaves the sale authorized and records only the
                    // reason.
                    venda.retfiscalcanc = cancelamento.XMotivo;
                    venda.exportado = 0;
                    VendaDAL.AtualizarVenda(venda);
                }

                return cancelamento;
            }
            catch (Exception ex)
            {
                new Log(LogTipo.Carga).Gravar($"Erro ao cancelar NFC-e da venda {venda?.id}: {ex.Message}\n{ex.StackTrace}");
                return null;
            }
        }

    }
}
