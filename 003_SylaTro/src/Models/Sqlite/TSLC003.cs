/*
 * Product row from the load, holding prices, tax fields and flags, plus the two methods the sale
 * flow uses. ProdutoVenda calls PrecoAtual for the unit price, multiplies it by the quantity,
 * rounds the total to two places and copies the tax fields into a TSLV011 under the item's own
 * names. The bpis and bcof bases take the total only when their rates are above zero. The item's
 * company comes from Program.cfg.empresa, so cfg must be loaded before an item is built.
 */
using System;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Produtos (tabela tslc003, vinda da carga).
    /// </summary>
    public class TSLC003 : SqliteEntity
    {
        public string codbar { get; set; } = "";
        public string descpro { get; set; } = "";
        public string descpdv { get; set; } = "";
        public decimal preco1 { get; set; }
        public decimal preco2 { get; set; }
        public decimal preco3 { get; set; }
        public decimal frete { get; set; }
        public decimal desconto { get; set; }
        public decimal custo { get; set; }
        public string codst { get; set; } = "";
        public string cfnc { get; set; } = "";
        public string kit { get; set; } = "";
        public string ncm { get; set; } = "";
        public int inativo { get; set; }
        public string uni { get; set; } = "";
        public string tppis { get; set; } = "";
        public string tpcofinss { get; set; } = "";
        /// <summary>
        /// Compared after Trim against exactly "S", so " S " turns the promotion on, while "s" or
        /// "N" leave it off.
        /// </summary>
        public string promocao { get; set; } = "";
        public decimal precopromo { get; set; }
        public string promocaoi { get; set; } = "";
        public decimal alipis { get; set; }
        public decimal alicofins { get; set; }
        public decimal aliicms { get; set; }
        public decimal reducao { get; set; }
        public string cst { get; set; } = "";
        public string cfop { get; set; } = "";
        public string cest { get; set; } = "";
        public string cclasstrib { get; set; } = "";
        public string cstcbs { get; set; } = "";
        public decimal alicbs { get; set; }
        public decimal aliis { get; set; }
        public decimal ibsuf { get; set; }
        public decimal ibsmun { get; set; }
        public decimal redalicbs { get; set; }
        public decimal redbccbs { get; set; }
        public decimal redaliibs { get; set; }
        public decimal redbcibs { get; set; }
        public string codanp { get; set; } = "";
        public string descanp { get; set; } = "";
        public string codif { get; set; } = "";
        public decimal pglp { get; set; }
        public decimal vpart { get; set; }
        public decimal pgni { get; set; }
        public decimal pgnn { get; set; }
        public decimal alicide { get; set; }
        public decimal bccide { get; set; }
        public string grupo { get; set; } = "";
        public int pesado { get; set; }
        public decimal pbruto { get; set; }
        public string cbenef { get; set; } = "";

        /// <summary>
        /// Preço de promoção quando a promoção está ativa ("S" com preço maior que zero); senão preco1.
        /// </summary>
        public decimal PrecoAtual()
        {
            // Both conditions must hold. With preco1 10.00, promocao "S" and precopromo 8.50 the
            // result is 8.50, but with precopromo 0 it is 10.00.
            if (promocao.Trim() == "S" && precopromo > 0)
                return precopromo;
            return preco1;
        }

        /// <summary>
        /// Item de venda deste produto, com os campos fiscais copiados e total arredondado em 2 casas.
        /// </summary>
        public TSLV011 ProdutoVenda(decimal quant = 1, long seqcom02 = 0, long seqcom01 = 0, long seqd01 = 0, long seqd02 = 0)
        {
            decimal unit = PrecoAtual();
            // Only the total is rounded; the unit keeps its full precision. For example, 3 x 2.999
            // = 8.997 gives 9.00. Math.Round with no mode rounds halves to even, so 0.125 gives
            // 0.12.
            decimal total = Math.Round(unit * quant, 2);

            // descricao takes descpdv when it has non-whitespace text, else descpro. codprod is
            // this product's id. A zero rate leaves its base at 0: with a total of 9.00, alipis
            // 1.65 gives bpis 9.00, while alipis 0 gives bpis 0. The seq arguments pass through
            // unchanged and default to 0.
            return new TSLV011
            {
                codprod = id,
                descricao = !string.IsNullOrWhiteSpace(descpdv) ? descpdv : descpro,
                quant = quant,
                unit = unit,
                total = total,
                unidade = uni,
                codbarras = codbar,
                exclui = "",
                custo = custo,
                codemp = Program.cfg.empresa,
                ncm = ncm,
                cfop = cfop,
                cst = cst,
                aliicms = aliicms,
                reducao = reducao,
                cstpis = tppis,
                ppis = alipis,
                bpis = alipis > 0 ? total : 0,
                cstcof = tpcofinss,
                pcof = alicofins,
                bcof = alicofins > 0 ? total : 0,
                cclasstrib = cclasstrib,
                cstcbs = cstcbs,
                alicbs = alicbs,
                redalicbs = redalicbs,
                redbccbs = redbccbs,
                redaliibs = redaliibs,
                redbcibs = redbcibs,
                ibsuf = ibsuf,
                ibsmun = ibsmun,
                codanp = codanp,
                descanp = descanp,
                codif = codif,
                pglp = pglp,
                vpart = vpart,
                pgni = pgni,
                pgnn = pgnn,
                alicide = alicide,
                bccide = bccide,
                cbenef = cbenef,
                seqcom01 = seqcom01,
                seqcom02 = seqcom02,
                seqd01 = seqd01,
                seqd02 = seqd02
            };
        }
    }
}
