/*
 * Copies cash-register records from the local SQLite models into MySQL tables and keeps stock
 * balances there, with one DbUtil_Mysql call per method. Each record kind has a Buscar lookup and
 * an insert. The lookup returns the server key, either by checking a known server id (idexportado)
 * against the hash or by finding the row whose EXPORTADO column holds the local id. The insert
 * writes that local id into EXPORTADO so later lookups find the row. Child inserts take their
 * parents' server keys as arguments, such as the cash session key or the sale key. The stock
 * methods share two constants so that ContarMovimentoEstoque matches exactly the rows
 * CriarMovimentoEstoqueSaida writes.
 */
using SylaTro.Models.Sqlite;
using System;
using System.Linq;

namespace SylaTro.DAL
{
    /// <summary>
    /// Holds no instance state and no cache. The only ordering the methods need is the
    /// parent-before-child order: a child insert needs a key that an earlier lookup or insert
    /// returned.
    /// </summary>
    public static class SincServerDAL
    {
        /// <summary>
        /// Direction value for tslc003_moves.TIPO. CriarMovimentoEstoqueSaida writes it and
        /// ContarMovimentoEstoque filters on it, so changing it in only one place would make the
        /// count miss rows that were really inserted.
        /// </summary>
        private const string TIPO_MOV_SAIDA = "S";
        /// <summary>
        /// Origin value for tslc003_moves.TIPOM, stored next to SEQMOV (the server sale key). The
        /// same pairing rule as TIPO_MOV_SAIDA applies: insert and count must use identical values.
        /// </summary>
        private const string TIPOM_CUPOM = "CU";

        /// <summary>
        /// Extracts the installment number from the part after the first '/' of the local code. It
        /// returns 0 when no usable number exists, and MontarCodigoFinanceiroServidor reads 0 as
        /// "no installment suffix".
        /// </summary>
        private static int ObterNumeroParcelaFinanceiro(TSM003 financeiro)
        {
            // reccod is preferred only when it contains a '/'. A non-empty reccod without a
            // separator, such as "0000045", still falls back to rectitulo.
            var reccod = financeiro.reccod;

            if (string.IsNullOrWhiteSpace(reccod) || !reccod.Contains("/"))
            {
                reccod = financeiro.rectitulo;
            }

            // Both values blank (null, empty or whitespace) means there is no installment, so the
            // method returns 0 before any parsing.
            if (string.IsNullOrWhiteSpace(reccod))
                return 0;

            // Checked again because the fallback rectitulo may have no '/', for example reccod
            // "ABC" with rectitulo "000123", which returns 0.
            var posicao = reccod.IndexOf('/');
            if (posicao < 0)
                return 0;

            // Everything after the first '/' is trimmed and parsed. "0000123/03" gives 3 and " 12
            // / 4 " gives 4. "1/2/3" leaves "2/3", and a suffix like "/A" is not a number, so
            // TryParse fails on both and they return 0.
            var numero = reccod.Substring(posicao + 1).Trim();
            return int.TryParse(numero, out var parcela) ? parcela : 0;
        }

        /// <summary>
        /// Builds the server RECCOD from the server sale key instead of the local code. Only the
        /// installment number survives from the local record.
        /// </summary>
        private static string MontarCodigoFinanceiroServidor(TSM003 financeiro, long vendaServidor)
        {
            // PadLeft pads to at least seven characters and never cuts: 123 becomes "0000123" and
            // 12345678 stays "12345678".
            var codigoVenda = vendaServidor.ToString().PadLeft(7, '0');
            var parcela = ObterNumeroParcelaFinanceiro(financeiro);

            // Zero or below covers "no installment found" and parsed values like "x/0" or "x/-1".
            // In those cases the code is just the padded sale key, with no slash.
            if (parcela <= 0)
                return codigoVenda;

            // The installment is padded to two digits: sale 123 with installment 3 gives
            // "0000123/03", installment 12 gives "0000123/12", and 123 stays "0000123/123".
            return $"{codigoVenda}/{parcela.ToString().PadLeft(2, '0')}";
        }
        /// <summary>
        /// The title uses the server sale key padded to six digits, one fewer than the code: 123
        /// gives "000123". It has no installment suffix, so every installment of one sale gets the
        /// same title.
        /// </summary>
        private static string MontarTituloFinanceiroServidor(long vendaServidor)
        {
            return vendaServidor.ToString().PadLeft(6, '0');
        }

        /// <summary>
        /// Resolves the server SEQCX for a local cash session. The result of ExecuteScalar is
        /// returned unchanged, including in the case where no row matches.
        /// </summary>
        public static long BuscarCaixa(TSM005 caixa)
        {
            long idServidor = 0;
            // A non-zero idexportado is accepted only if the server row with that key carries the
            // same hash. A zero value sends the search to the EXPORTADO back-reference that
            // CriarCaixa writes.
            if (caixa.idexportado != 0)
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQCX FROM tsm005 WHERE SEQCX = @seqcx AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@seqcx", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = caixa.idexportado;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.hash;
                });
            }
            else
            {
                // Only this lookup also filters on EMP. Here the local id, hash and company must
                // all match the values CriarCaixa stored; the other Busca methods in the class
                // match on EXPORTADO and HASH alone.
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQCX FROM tsm005 WHERE EXPORTADO = @exportado AND HASH = @hash AND EMP = @emp LIMIT 1", p =>
                {
                    p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = caixa.id;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.hash;
                    p.Add("@emp", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = caixa.emp;
                });
            }

            return idServidor;
        }

        /// <summary>
        /// Inserts a server cash session and returns ExecuteInsert's result. It writes caixa.id to
        /// EXPORTADO together with HASH and EMP, exactly the triple the else branch of BuscarCaixa
        /// searches for. A repeated sync can therefore find this row instead of inserting it again.
        /// </summary>
        public static long CriarCaixa(TSM005 caixa)
        {
            const string sql = @"INSERT INTO tsm005 (data,usu,hora,dataf,horaf,conta,fecha,emp,exportado,hash) VALUES 
            (@data,@usu,@hora,@dataf,@horaf,@conta,@fecha,@emp,@exportado,@hash)";
            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                // Each DateTime is split into a date column, converted by DbUtil_Mysql.GetDate,
                // and an HH:mm text column. Seconds are dropped (14:05:59 is stored as "14:05"),
                // and a null data gives an empty hora.
                p.Add("@data", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(caixa.data);
                p.Add("@usu", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = caixa.usu;
                p.Add("@hora", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.data?.ToString("HH:mm") ?? "";
                p.Add("@dataf", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(caixa.dataf);
                p.Add("@horaf", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.dataf?.ToString("HH:mm") ?? "";
                p.Add("@conta", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.conta;
                p.Add("@fecha", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.fecha;
                p.Add("@emp", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = caixa.emp;
                // EXPORTADO takes the local id, not the server key, so this is the value
                // BuscarCaixa compares against caixa.id later.
                p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = caixa.id;
                p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.hash;
            });
        }

        /// <summary>
        /// Rewrites the dates, times, user, account and closing flag of the server session whose
        /// SEQCX equals caixa.idexportado, and returns ExecuteNonQuery's result. EMP, EXPORTADO and
        /// HASH keep their inserted values. The caller must have the server key in idexportado
        /// before calling, for example a value obtained through BuscarCaixa.
        /// </summary>
        public static int AtualizarCaixa(TSM005 caixa)
        {
            const string sql = @"UPDATE tsm005 
            SET data = @data,
                usu = @usu,
                hora = @hora,
                dataf = @dataf,
                horaf = @horaf,
                conta = @conta,
                fecha = @fecha
            WHERE seqcx = @id";

            return DbUtil_Mysql.ExecuteNonQuery(sql, p =>
            {
                p.Add("@data", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(caixa.data);
                p.Add("@usu", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = caixa.usu;
                p.Add("@hora", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.data?.ToString("HH:mm") ?? "";
                p.Add("@dataf", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(caixa.dataf);
                p.Add("@horaf", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.dataf?.ToString("HH:mm") ?? "";
                p.Add("@conta", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.conta;
                p.Add("@fecha", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = caixa.fecha;
                // Keyed on the server key, not caixa.id. Binding the local id here would update
                // whichever server session happened to have that SEQCX.
                p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = caixa.idexportado;
            });
        }

        /// <summary>
        /// Uses the same two-branch lookup as BuscarCaixa, against tsm002a, and returns CONTSEQ.
        /// There is no company filter, so EXPORTADO and HASH alone must identify the row.
        /// </summary>
        public static long BuscarMovCaixa(TSM002A mov)
        {

            long idServidor = 0;
            if (mov.idexportado != 0)
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT CONTSEQ FROM tsm002a WHERE CONTSEQ = @id AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = mov.idexportado;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = mov.hash;
                });
            }
            else
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT CONTSEQ FROM tsm002a WHERE EXPORTADO = @exportado AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = mov.id;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = mov.hash;
                });
            }
            return idServidor;
        }
        /// <summary>
        /// Inserts a cash movement under the server session seqcx and the server entry seqlanc. The
        /// caller supplies both because mov only holds local keys. Rows whose CODMOV is 1 and whose
        /// SEQLANC equals a tslv010b SEQ010B are the ones ExcluirMovimentoVenda later deletes for
        /// that sale.
        /// </summary>
        public static long CriarMovCaixa(TSM002A mov,long seqcx,long seqlanc)
        {
            const string sql = @"INSERT INTO tsm002a (cont,emissao,tipo,vlr,codmov,empresa,seqcx,troco,tplan,seqlanc,complement,obs,hash,exportado,hora) VALUES 
            (@cont,@emissao,@tipo,@vlr,@codmov,@empresa,@seqcx,@troco,@tplan,@seqlanc,@complement,@obs,@hash,@exportado,@hora)";
            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                p.Add("@cont", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = mov.cont;
                p.Add("@emissao", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(mov.emissao);
                p.Add("@tipo", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = mov.tipo;
                p.Add("@vlr", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = mov.vlr;
                p.Add("@codmov", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = mov.codmov;
                p.Add("@empresa", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = mov.empresa;
                p.Add("@seqcx", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqcx;
                p.Add("@troco", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = mov.troco;
                p.Add("@tplan", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = mov.tplan;
                p.Add("@seqlanc", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqlanc;
                p.Add("@complement", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = mov.complement;
                p.Add("@obs", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = mov.obs;
                p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = mov.hash;
                p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = mov.id;
                // The time is derived from emissao as HH:mm, because mov has no separate time
                // field. A null emissao gives an empty hora.
                p.Add("@hora", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = mov.emissao?.ToString("HH:mm") ?? "";
            });
        }

        /// <summary>
        /// Uses the two-branch lookup against tsm002d and returns SEQ002D. The first branch only
        /// confirms that the stored server key still carries the same hash.
        /// </summary>
        public static long BuscarPagCaixa(TSM002D pag)
        {
            long idServidor = 0;
            if(pag.idexportado != 0)
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQ002D FROM tsm002d WHERE SEQ002D = @id AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.idexportado;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.hash;
                });
            }
            else
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQ002D FROM tsm002d WHERE EXPORTADO = @exportado AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.id;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.hash;
                });
            }
            return idServidor;
        }
        /// <summary>
        /// Inserts a cash payment line linked to the server entry seqlanc and stamps EXPORTADO with
        /// pag.id. No session key column is written here, unlike CriarMovCaixa and CriarPagVenda.
        /// </summary>
        public static long CriarPagCaixa(TSM002D pag,long seqlanc)
        {
            const string sql = @"INSERT INTO tsm002d (tipo,codigo,valor,prazo,descricao,obs,codusu,seqlanc,hash,exportado) VALUES 
            (@tipo,@codigo,@valor,@prazo,@descricao,@obs,@codusu,@seqlanc,@hash,@exportado)";
            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                // tipo is bound as Int32 in this table, whereas CriarMovCaixa binds its tipo as
                // VarChar. Keep each binding matched to its own model field.
                p.Add("@tipo", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.tipo;
                p.Add("@codigo", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.codigo;
                p.Add("@valor", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = pag.valor;
                p.Add("@prazo", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.prazo;
                p.Add("@descricao", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.descricao;
                p.Add("@obs", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.obs;
                p.Add("@codusu", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.codusu;
                p.Add("@seqlanc", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqlanc;
                p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.hash;
                p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.id;
            });
        }
        /// <summary>
        /// Uses the two-branch lookup against tsm002e and returns SEQ002E. The local variable needs
        /// no initial value because both branches assign it.
        /// </summary>
        public static long BuscarValorFechamento(TSM002E valor)
        {
            long idServidor;

            if (valor.idexportado != 0)
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"
            SELECT SEQ002E
            FROM tsm002e
            WHERE SEQ002E = @id
              AND HASH = @hash
            LIMIT 1", p =>
                {
                    p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = valor.idexportado;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = valor.hash;
                });
            }
            else
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"
            SELECT SEQ002E
            FROM tsm002e
            WHERE EXPORTADO = @exportado
              AND HASH = @hash
            LIMIT 1", p =>
                {
                    p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = valor.id;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = valor.hash;
                });
            }

            return idServidor;
        }
        /// <summary>
        /// Inserts a closing-value line and returns ExecuteInsert's result. The seqMovimento
        /// argument is written into the SEQCX column, and that value is the row's only link to a
        /// parent record, so whatever key the caller passes decides which record the line belongs
        /// to.
        /// </summary>
        public static long CriarValorFechamento(TSM002E valor, long seqMovimento)
        {
            const string sql = @"
        INSERT INTO tsm002e
        (
            HASH,
            EXPORTADO,
            CODIGO,
            VALOR,
            PRAZO,
            DESCRICAO,
            SEQCX
        )
        VALUES
        (
            @hash,
            @exportado,
            @codigo,
            @valor,
            @prazo,
            @descricao,
            @seqcx
        )";

            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = valor.hash;
                p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = valor.id;
                p.Add("@codigo", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = valor.codigo;
                p.Add("@valor", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = valor.valor;
                p.Add("@prazo", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = valor.prazo;
                // A null descricao is sent as an empty string here. The other inserts in this
                // class bind descricao as received.
                p.Add("@descricao", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = valor.descricao ?? "";
                p.Add("@seqcx", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqMovimento;
            });
        }


        /// <summary>
        /// Uses the two-branch lookup against tslv010 and returns SEQ. The item, payment and
        /// receivable inserts below store that sale key in their sale columns.
        /// </summary>
        public static long BuscarVendaCaixa(TSLV010 venda)
        {

            long idServidor = 0;
            if(venda.idexportado != 0)
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQ FROM tslv010 WHERE SEQ = @id AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.idexportado;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.hash;
                });
            }
            else
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQ FROM tslv010 WHERE EXPORTADO = @exportado AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.id;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.hash;
                });
            }
            return idServidor;
        }
        /// <summary>
        /// Inserts the sale header under the server session seqcx and returns ExecuteInsert's
        /// result. Several model fields go to differently named columns: clinom to NOME, fiscal to
        /// SAT, retfiscal to RETSAT, retfiscalcanc to RETSATCANC, protfiscal to PROTNFCE and
        /// seriefiscal to SERIENFCE. The 37 column names and the VALUES placeholders must stay in
        /// the same order when fields are added.
        /// </summary>
        public static long CriarVendaCaixa(TSLV010 venda,long seqcx)
        {
            const string sql = @"INSERT INTO tslv010 
            (cupom,data,codcli,bruto,pordes,desconto,poracre,acrescim,liquido,codven,tvenda,empresa,cpf,codimp,seqcx,nome,arqxml,
            chave,sat,autorizado,qrcode,retsat,retsatcanc,chavecanc,datacupom,nfce,protnfce,serienfce,exclui,usuexclu,hash,exportado,horaini,horafim,comprado,obs,obs2) 
            VALUES 
            (@cupom,@data,@codcli,@bruto,@pordes,@desconto,@poracre,@acrescim,@liquido,@codven,@tvenda,@empresa,@cpf,@codimp,@seqcx,@clinom,@arqxml,
            @chave,@sat,@autorizado,@qrcode,@retsat,@retsatcanc,@chavecanc,@datacupom,@nfce,@protnfce,@serienfce,@exclui,@usuexclu,@hash,@exportado,@horaini,@horaini
            ,@comprado,@obs,@obs2)";
            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                p.Add("@cupom", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.cupom;
                p.Add("@data", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(venda.data);
                // The time includes seconds (HH:mm:ss), unlike the HH:mm used for sessions and
                // movements. A null data gives an empty string.
                p.Add("@horaini", MySql.Data.MySqlClient.MySqlDbType.Text).Value = venda.data?.ToString("HH:mm:ss") ?? "";
                p.Add("@codcli", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.codcli;
                p.Add("@bruto", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = venda.bruto;
                p.Add("@pordes", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = venda.pordes;
                p.Add("@desconto", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = venda.desconto;
                p.Add("@poracre", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = venda.poracre;
                p.Add("@acrescim", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = venda.acrescim;
                p.Add("@liquido", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = venda.liquido;
                p.Add("@codven", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.codven;
                p.Add("@tvenda", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.tvenda;
                p.Add("@empresa", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.empresa;
                p.Add("@cpf", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.cpf;
                p.Add("@codimp", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.codimp;
                p.Add("@seqcx", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqcx;
                p.Add("@clinom", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.clinom;
                p.Add("@arqxml", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.arqxml;
                p.Add("@chave", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.chave;
                p.Add("@sat", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.fiscal;
                p.Add("@autorizado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.autorizado;
                p.Add("@qrcode", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.qrcode;
                p.Add("@retsat", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.retfiscal;
                p.Add("@retsatcanc", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.retfiscalcanc;
                p.Add("@chavecanc", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.chavecanc;
                p.Add("@datacupom", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(venda.datacupom);
                p.Add("@nfce", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.nfce;
                p.Add("@protnfce", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.protfiscal;
                p.Add("@serienfce", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.seriefiscal;
                p.Add("@exclui", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.exclui;
                p.Add("@usuexclu", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.usuexclu;
                p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.hash;
                // EXPORTADO receives the local id, so BuscarVendaCaixa can locate the row before
                // the local record knows its server key.
                p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.id;
                p.Add("@comprado", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.comprado;
                p.Add("@obs", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.obs;
                p.Add("@obs2", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.obs2;
            });
        }
        /// <summary>
        /// Updates only status-related fields of an existing server sale: the fiscal flag and
        /// responses, cancellation data, deletion mark and user, number, date, NFC-e data, XML file
        /// and key. The row is found by SEQ = venda.idexportado. Totals, customer, seller, payment
        /// type, observations, HASH and EXPORTADO keep their inserted values, so later changes to
        /// them are not sent by this call.
        /// </summary>
        public static int AtualizarVendaCaixa(TSLV010 venda)
        {
            const string sql = @"UPDATE tslv010 SET 
            sat = @sat,
            autorizado = @autorizado,
            qrcode = @qrcode,
            retsat = @retsat,
            retsatcanc = @retsatcanc,
            chavecanc = @chavecanc,
            exclui = @exclui,
            data = @data,
            cupom = @cupom,
            nfce = @nfce,
            protnfce = @protnfce,
            serienfce = @serienfce,
            arqxml = @arqxml,
            chave = @chave,
            usuexclu = @usuexclu
            WHERE SEQ = @id";

            return DbUtil_Mysql.ExecuteNonQuery(sql, p =>
            {
                p.Add("@cupom", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.cupom;
                // The date column is rewritten through GetDate, but HORAINI and HORAFIM are not in
                // the SET list. Only the date part of data reaches the server in this update.
                p.Add("@data", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(venda.data);
                p.Add("@arqxml", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.arqxml;
                p.Add("@chave", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.chave;
                p.Add("@sat", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.fiscal;
                p.Add("@autorizado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.autorizado;
                p.Add("@qrcode", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.qrcode;
                p.Add("@retsat", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.retfiscal;
                p.Add("@retsatcanc", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.retfiscalcanc;
                p.Add("@chavecanc", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.chavecanc;
                p.Add("@nfce", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.nfce;
                p.Add("@protnfce", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.protfiscal;
                p.Add("@serienfce", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.seriefiscal;
                p.Add("@exclui", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = venda.exclui;
                p.Add("@usuexclu", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.usuexclu;
                // The server key selects the row, so idexportado must already be set, for example
                // after BuscarVendaCaixa.
                p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda.idexportado;
            });
        }

        /// <summary>
        /// Uses the two-branch lookup against tslv011 and returns SEQ. The EXPORTADO branch does
        /// not filter by sale. If two items share both id and hash, LIMIT 1 returns one of them in
        /// no defined order.
        /// </summary>
        public static long BuscarProdutoVenda(TSLV011 produto)
        {
            long idServidor = 0;

            if (produto.idexportado != 0)
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQ FROM tslv011 WHERE SEQ = @id AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = produto.idexportado;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.hash;
                });
            }
            else
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQ FROM tslv011 WHERE EXPORTADO = @exportado AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = produto.id;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.hash;
                });
            }
            return idServidor;
        }
        /// <summary>
        /// Inserts a sale item and returns ExecuteInsert's result. The CUPOM column receives
        /// idVenda, the server sale key, rather than any field of produto. That link ties the item
        /// to the header written by CriarVendaCaixa.
        /// </summary>
        public static long InserirProdutoVenda(TSLV011 produto,long idVenda)
        {
            const string sql = @"INSERT INTO tslv011 
            (cupom,codprod,descricao,quant,total,unidade,desconto,exclui,codemp,custo,unit,codbarras,ncm,cfop,cst,aliicms,cstpis,bpis,ppis,cstcof,bcof,
            pcof,reducao,cclasstrib,ali_cbs,redali_cbs,redbc_cbs,redali_ibs,redbc_ibs,ibs_uf,ibs_mun,cst_cbs,usuexclu,hash,exportado) 
            VALUES 
            (@cupom,@codprod,@descricao,@quant,@total,@unidade,@desconto,@exclui,@codemp,@custo,@unit,@codbarras,@ncm,@cfop,@cst,@aliicms,@cstpis,@bpis,@ppis,@cstcof,
            @bcof,@pcof,@reducao,@cclasstrib,@alicbs,@redalicbs,@redbccbs,@redaliibs,@redbcibs,@ibsuf,@ibsmun,@cstcbs,@usuexclu,@hash,@exportado)";
            // The CBS/IBS parameters drop the underscores of their columns: @alicbs fills ALI_CBS,
            // @redbcibs fills REDBC_IBS, @ibsuf fills IBS_UF and @cstcbs fills CST_CBS. The 35
            // columns line up by position with the VALUES list, so a new field must go in the same
            // slot in both lists.
            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                p.Add("@cupom", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = idVenda;
                p.Add("@codprod", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = produto.codprod;
                p.Add("@descricao", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.descricao;
                p.Add("@quant", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.quant;
                p.Add("@total", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.total;
                p.Add("@unidade", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.unidade;
                p.Add("@desconto", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.desconto;
                p.Add("@exclui", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.exclui;
                p.Add("@codemp", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = produto.codemp;
                p.Add("@custo", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.custo;
                p.Add("@unit", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.unit;
                p.Add("@codbarras", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.codbarras;
                p.Add("@ncm", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.ncm;
                p.Add("@cfop", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cfop;
                p.Add("@cst", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cst;
                p.Add("@aliicms", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.aliicms;
                p.Add("@cstpis", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cstpis;
                p.Add("@bpis", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.bpis;
                p.Add("@ppis", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.ppis;
                p.Add("@cstcof", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cstcof;
                p.Add("@bcof", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.bcof;
                p.Add("@pcof", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.pcof;
                p.Add("@reducao", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.reducao;
                p.Add("@cclasstrib", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cclasstrib;
                p.Add("@alicbs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.alicbs;
                p.Add("@redalicbs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.redalicbs;
                p.Add("@redbccbs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.redbccbs;
                p.Add("@redaliibs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.redaliibs;
                p.Add("@redbcibs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.redbcibs;
                p.Add("@ibsuf", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.ibsuf;
                p.Add("@ibsmun", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.ibsmun;
                p.Add("@cstcbs", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cstcbs;
                p.Add("@usuexclu", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = produto.usuexclu;
                p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.hash;
                p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = produto.id;
            });
        }

        /// <summary>
        /// Refreshes the descriptive and tax fields of the server item whose SEQ equals
        /// produto.idexportado, and returns ExecuteNonQuery's result. CUPOM, CODPROD, QUANT, TOTAL,
        /// DESCONTO, UNIT, HASH and EXPORTADO are absent from the SET list, so they keep the values
        /// InserirProdutoVenda wrote.
        /// </summary>
        public static int AtualizarProdutoVenda(TSLV011 produto)
        {
            const string sql = @"UPDATE tslv011 SET
                descricao = @descricao,
                unidade = @unidade,
                exclui = @exclui,
                codemp = @codemp,
                custo = @custo,
                codbarras = @codbarras,
                ncm = @ncm,
                cfop = @cfop,
                cst = @cst,
                aliicms = @aliicms,
                cstpis = @cstpis,
                bpis = @bpis,
                ppis = @ppis,
                cstcof = @cstcof,
                bcof = @bcof,
                pcof = @pcof,
                reducao = @reducao,
                cclasstrib = @cclasstrib,
                ali_cbs = @alicbs,
                redali_cbs = @redalicbs,
                redbc_cbs = @redbccbs,
                redali_ibs = @redaliibs,
                redbc_ibs = @redbcibs,
                ibs_uf = @ibsuf,
                ibs_mun = @ibsmun,
                cst_cbs = @cstcbs,
                usuexclu = @usuexclu
            WHERE SEQ = @id";

            return DbUtil_Mysql.ExecuteNonQuery(sql, p =>
            {
                p.Add("@descricao", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.descricao;
                p.Add("@unidade", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.unidade;
                p.Add("@exclui", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.exclui;
                p.Add("@codemp", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = produto.codemp;
                p.Add("@custo", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.custo;
                p.Add("@codbarras", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.codbarras;
                p.Add("@ncm", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.ncm;
                p.Add("@cfop", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cfop;
                p.Add("@cst", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cst;
                p.Add("@aliicms", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.aliicms;
                p.Add("@cstpis", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cstpis;
                p.Add("@bpis", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.bpis;
                p.Add("@ppis", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.ppis;
                p.Add("@cstcof", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cstcof;
                p.Add("@bcof", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.bcof;
                p.Add("@pcof", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.pcof;
                p.Add("@reducao", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.reducao;
                p.Add("@cclasstrib", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cclasstrib;
                p.Add("@alicbs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.alicbs;
                p.Add("@redalicbs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.redalicbs;
                p.Add("@redbccbs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.redbccbs;
                p.Add("@redaliibs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.redaliibs;
                p.Add("@redbcibs", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.redbcibs;
                p.Add("@ibsuf", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.ibsuf;
                p.Add("@ibsmun", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = produto.ibsmun;
                p.Add("@cstcbs", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = produto.cstcbs;
                p.Add("@usuexclu", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = produto.usuexclu;
                p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = produto.idexportado;
            });
        }

        /// <summary>
        /// Uses the two-branch lookup against tslv010b and returns SEQ010B. ExcluirMovimentoVenda
        /// compares that key with tsm002a.SEQLANC.
        /// </summary>
        public static long BuscarPagVenda(TSLV010B pag)
        {
            long idServidor = 0;

            if(pag.idexportado != 0)
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQ010B FROM tslv010b WHERE SEQ010B = @id AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.idexportado;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.hash;
                });
            }
            else
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT SEQ010B FROM tslv010b WHERE EXPORTADO = @exportado AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.id;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.hash;
                });
            }
            return idServidor;
        }
        /// <summary>
        /// Inserts a sale payment linked to the server sale (SEQ010 = idVenda) and the server
        /// session (SEQCX = seqcx). ExcluirMovimentoVenda relies on the SEQ010 link to reach the
        /// cash movements of a sale.
        /// </summary>
        public static long CriarPagVenda(TSLV010B pag,long idVenda,long seqcx)
        {
            const string sql = @"INSERT INTO tslv010b (codigo,valor,prazo,descricao,seq010,seqcx,nsu,codcliprazo,hash,exportado) 
            VALUES 
            (@codigo,@valor,@prazo,@descricao,@seq010,@seqcx,@nsu,@codcliprazo,@hash,@exportado)";
            // EXPORTADO is stamped with pag.id, so BuscarPagVenda's else branch can find this row
            // by local id and hash.
            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                p.Add("@codigo", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.codigo;
                p.Add("@valor", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = pag.valor;
                p.Add("@prazo", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.prazo;
                p.Add("@descricao", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.descricao;
                p.Add("@seq010", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = idVenda;
                p.Add("@seqcx", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqcx;
                p.Add("@nsu", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.nsu;
                p.Add("@codcliprazo", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.codcliprazo;
                p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = pag.hash;
                p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag.id;
            });
        }

        /// <summary>
        /// Uses the two-branch lookup against tsm003 and returns RECSEQ. The match uses only the
        /// key or EXPORTADO plus HASH, never RECCOD, so rebuilding RECCOD in CriarFinanceiroPag
        /// does not affect the lookup.
        /// </summary>
        public static long BuscarFinanceiroPag(TSM003 financeiro)
        {
            long idServidor = 0;

            if (financeiro.idexportado != 0)
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT RECSEQ FROM tsm003 WHERE RECSEQ = @id AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@id", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = financeiro.idexportado;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = financeiro.hash;
                });
            }
            else
            {
                idServidor = DbUtil_Mysql.ExecuteScalar<long>(@"SELECT RECSEQ FROM tsm003 WHERE EXPORTADO = @exportado AND HASH = @hash LIMIT 1", p =>
                {
                    p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = financeiro.id;
                    p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = financeiro.hash;
                });
            }
            return idServidor;
        }
        /// <summary>
        /// Deletes every receivable whose SEQCUP equals the given sale key, which is the value
        /// CriarFinanceiroPag writes there, and returns ExecuteNonQuery's result. A sale with no
        /// receivables removes nothing. BuscarFinanceiroPag no longer finds deleted rows, so a
        /// later CriarFinanceiroPag for the same local record inserts a fresh row.
        /// </summary>
        public static int ExcluirFinanceiroVenda(long venda)
        {
            const string sql = @"DELETE FROM tsm003 WHERE seqcup = @seqcup";
            return DbUtil_Mysql.ExecuteNonQuery(sql, p =>
            {
                p.Add("@seqcup", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda;
            });
        }
        public static int ExcluirMovimentoVenda(long venda)
        {
            // This is a multi-table DELETE in MySQL syntax: tsm002a is the only table named before
            // FROM, so only movements are removed and tslv010b serves just to select them. A
            // movement goes when its SEQLANC equals the SEQ010B of a payment of the given sale and
            // its CODMOV is 1. It depends on those payment rows still existing; once a payment is
            // gone, its movements can no longer be reached this way.
            const string sql = @"DELETE tsm002a FROM tsm002a, tslv010b
            WHERE tsm002a.SEQLANC = tslv010b.SEQ010B
              AND tsm002a.CODMOV = 1
              AND tslv010b.SEQ010 = @seqcup";
            return DbUtil_Mysql.ExecuteNonQuery(sql, p =>
            {
                p.Add("@seqcup", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda;
            });
        }
        /// <summary>
        /// Inserts one receivable installment and returns ExecuteInsert's result. The server sale
        /// key venda goes to SEQCUP and also rebuilds RECCOD and RECTITULO. pag goes to SEQBX, and
        /// the rest is copied from the local record. For example, venda 123 and local reccod
        /// "0000045/02" give RECCOD "0000123/02" and RECTITULO "000123".
        /// </summary>
        public static long CriarFinanceiroPag(TSM003 financeiro, long venda,long pag)
        {
            const string sql = @"INSERT INTO tsm003 
            (reccod,rectitulo,reccli,recemiss,recpreve,recvenci,recvalor,rectotal,recvalpag,recdatapag,reccusto,recbaixa,
            reccont,recdtipo,recempr,flag,seqcup,seqbx,hash,exportado) 
            VALUES 
            (@reccod,@rectitulo,@reccli,@recemiss,@recpreve,@recvenci,@recvalor,@rectotal,@recvalpag,@recdatapag,@reccusto,@recbaixa,
            @reccont,@recdtipo,@recempr,@flag,@seqcup,@seqbx,@hash,@exportado)";
            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                // The local code is read only for its installment number. Its sale part is
                // replaced by the server key, and an unparseable suffix leaves RECCOD as the bare
                // "0000123".
                p.Add("@reccod", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = MontarCodigoFinanceiroServidor(financeiro, venda);
                p.Add("@rectitulo", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = MontarTituloFinanceiroServidor(venda);
                p.Add("@reccli", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = financeiro.reccli;
                p.Add("@recemiss", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(financeiro.recemiss);
                p.Add("@recpreve", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(financeiro.recpreve);
                p.Add("@recvenci", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(financeiro.recvenci);
                p.Add("@recvalor", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = financeiro.recvalor;
                p.Add("@rectotal", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = financeiro.rectotal;
                p.Add("@recvalpag", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = financeiro.recvalpag;
                p.Add("@recdatapag", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = DbUtil_Mysql.GetDate(financeiro.recdatapag);
                p.Add("@reccusto", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = financeiro.reccusto;
                p.Add("@recbaixa", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = financeiro.recbaixa;
                p.Add("@reccont", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = financeiro.reccont;
                p.Add("@recdtipo", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = financeiro.recdtipo;
                p.Add("@recempr", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = financeiro.recempr;
                p.Add("@flag", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = financeiro.flag;
                p.Add("@seqcup", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = venda;
                p.Add("@seqbx", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = pag;
                p.Add("@hash", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = financeiro.hash;
                // EXPORTADO is the local id, which lets BuscarFinanceiroPag find this row while
                // idexportado is still 0.
                p.Add("@exportado", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = financeiro.id;
            });
        }

        /// <summary>
        /// Verifica se já existe movimento de estoque (SAÍDA) para essa venda/produto.
        /// Retorna a quantidade de registros encontrados.
        /// </summary>
        public static long ContarMovimentoEstoque(long seqVendaServidor, long codProduto)
        {
            // The four filters equal what CriarMovimentoEstoqueSaida writes: SEQ003 is the
            // product, TIPO and TIPOM come from the class constants, and SEQMOV is the server
            // sale. The company column SEQ008A is not filtered, so a matching movement recorded
            // under any company is counted.
            const string sql = @"SELECT COUNT(*) FROM tslc003_moves
            WHERE SEQMOV = @seqmov AND TIPOM = @tipom AND TIPO = @tipo AND SEQ003 = @seq003";

            // COUNT(*) returns a row with 0 when nothing matches, so this query has a result even
            // for a sale or product with no movements.
            return DbUtil_Mysql.ExecuteScalar<long>(sql, p =>
            {
                p.Add("@seqmov", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqVendaServidor;
                p.Add("@tipom", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = TIPOM_CUPOM;
                p.Add("@tipo", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = TIPO_MOV_SAIDA;
                p.Add("@seq003", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = codProduto;
            });
        }

        /// <summary>
        /// Busca o saldo de estoque (tslc003_es.SEQ) na empresa informada.
        /// </summary>
        public static long BuscarSaldoEstoque(long codProduto, long codEmpresa)
        {
            // LIMIT 1 returns a single SEQ even if several balance rows exist for the same product
            // and company, and then it is not defined which one. When none exists, ExecuteScalar's
            // no-row result is returned, and CriarSaldoEstoque is the method here that adds such a
            // row.
            const string sql = @"SELECT SEQ FROM tslc003_es
            WHERE COD003 = @cod003 AND COD008A = @cod008a LIMIT 1";

            return DbUtil_Mysql.ExecuteScalar<long>(sql, p =>
            {
                p.Add("@cod003", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = codProduto;
                p.Add("@cod008a", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = codEmpresa;
            });
        }

        /// <summary>
        /// Busca a quantidade atual do estoque (tslc003_es.QTD) pelo seq de estoque.
        /// </summary>
        public static decimal ObterQuantidadeEstoque(long seqEstoque)
        {
            // CriarMovimentoEstoqueSaida does not read the stock table itself, so a caller that
            // wants the prior balance recorded can read it here before SubtrairSaldoEstoque runs.
            const string sql = @"SELECT QTD FROM tslc003_es WHERE SEQ = @seq";

            return DbUtil_Mysql.ExecuteScalar<decimal>(sql, p =>
            {
                p.Add("@seq", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqEstoque;
            });
        }

        /// <summary>
        /// Cria um registro de estoque para (produto, empresa) com a quantidade informada e devolve o SEQ gerado.
        /// </summary>
        public static long CriarSaldoEstoque(long codProduto, long codEmpresa, decimal qtd)
        {
            // RESERVA, EXPORTADO and SINC_WEB are written as literal zeros. Only product, company
            // and quantity come from the caller.
            const string sql = @"INSERT INTO tslc003_es (COD003,COD008A,QTD,RESERVA,EXPORTADO,SINC_WEB)
            VALUES (@cod003,@cod008a,@qtd,0,0,0)";

            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                p.Add("@cod003", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = codProduto;
                p.Add("@cod008a", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = codEmpresa;
                p.Add("@qtd", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = qtd;
            });
        }

        /// <summary>
        /// Dá baixa no estoque (saída) na tslc003_es.
        /// </summary>
        public static int SubtrairSaldoEstoque(long seqEstoque, decimal qtd)
        {
            // The subtraction runs inside the UPDATE, so it uses the QTD stored at that moment
            // rather than a value read earlier: QTD 10 with qtd 2.5 gives 7.5. No lower bound is
            // applied, so QTD 3 minus 5 stores -2, and a negative qtd raises the balance. An
            // unknown seqEstoque matches no row.
            const string sql = @"UPDATE tslc003_es SET QTD = QTD - @qtd WHERE SEQ = @seq";

            return DbUtil_Mysql.ExecuteNonQuery(sql, p =>
            {
                p.Add("@qtd", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = qtd;
                p.Add("@seq", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqEstoque;
            });
        }

        /// <summary>
        /// Registra o movimento de saída na tabela tslc003_moves.
        /// </summary>
        public static long CriarMovimentoEstoqueSaida(long codProduto, long codEmpresa, long seqVendaServidor,
            decimal qtd, decimal estoqueAnterior, decimal custo, long codUsuario, DateTime data)
        {
            // OBS is written as an empty literal. DATA and HORA come from one DateTime formatted
            // here directly, not through GetDate as the other date columns are.
            const string sql = @"INSERT INTO tslc003_moves
            (SEQ003,TIPO,TIPOM,SEQMOV,QTD,DATA,HORA,CODUSU,ESTOQUEA,SEQ008A,OBS,CUSTO)
            VALUES
            (@seq003,@tipo,@tipom,@seqmov,@qtd,@data,@hora,@codusu,@estoquea,@seq008a,'',@custo)";

            return DbUtil_Mysql.ExecuteInsert(sql, p =>
            {
                p.Add("@seq003", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = codProduto;
                p.Add("@tipo", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = TIPO_MOV_SAIDA;
                p.Add("@tipom", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = TIPOM_CUPOM;
                p.Add("@seqmov", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqVendaServidor;
                p.Add("@qtd", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = qtd;
                // In .NET custom formats ':' stands for the current culture's time separator, so
                // the HH:mm:ss text below follows the culture. The same holds for the HH:mm
                // formats used elsewhere in this class.
                p.Add("@data", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = data.ToString("yyyy-MM-dd");
                p.Add("@hora", MySql.Data.MySqlClient.MySqlDbType.VarChar).Value = data.ToString("HH:mm:ss");
                p.Add("@codusu", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = codUsuario;
                // estoqueAnterior is stored exactly as passed. This method neither reads nor
                // checks it against tslc003_es.
                p.Add("@estoquea", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = estoqueAnterior;
                p.Add("@seq008a", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = codEmpresa;
                p.Add("@custo", MySql.Data.MySqlClient.MySqlDbType.Decimal).Value = custo;
            });
        }

        /// <summary>
        /// Remove um movimento de estoque pelo SEQ003MOVES.
        /// </summary>
        public static int ExcluirMovimentoEstoque(long seqMovimento)
        {
            // Deletes only the movement row, matched by its own key, and returns ExecuteNonQuery's
            // result. The tslc003_es balance that SubtrairSaldoEstoque lowered for that movement
            // is not changed by this call.
            const string sql = @"DELETE FROM tslc003_moves WHERE SEQ003MOVES = @seq";

            return DbUtil_Mysql.ExecuteNonQuery(sql, p =>
            {
                p.Add("@seq", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = seqMovimento;
            });
        }

    }
}
