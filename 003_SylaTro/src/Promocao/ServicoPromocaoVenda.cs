using SylaTro.DAL;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaTro.Promocao
{
    /// <summary>
    /// Applies the promotions in force to the sale's items. Each call recomputes every active item's
    /// discount from scratch, so calling it again gives the same result.
    /// </summary>
    public class ServicoPromocaoVenda
    {
        /// <summary>
        /// data defaults to today. The kiosk passes autoAtendimento = true; both fronts apply the
        /// same rule.
        /// </summary>
        public List<TSLV011> AplicarPromocoes(List<TSLV011> itens, DateTime? data = null, bool autoAtendimento = false)
        {
            if (itens == null || itens.Count == 0)
            {
                return itens;
            }

            List<ProdutoPromocaoVigenteDTO> promocoes = ScanTechDAL.ObterProdutosEmPromocaoVigente(data ?? DateTime.Now);

            foreach (TSLV011 item in itens)
            {
                if ((item.exclui ?? "").Trim() == "S")
                {
                    continue;
                }

                // The first promotion found for the product (by code or barcode) wins.
                ProdutoPromocaoVigenteDTO promocao = promocoes.FirstOrDefault(p =>
                    (p.Seq003 > 0 && p.Seq003 == item.codprod) ||
                    (!string.IsNullOrWhiteSpace(p.Codbar) && p.Codbar.Trim() == (item.codbarras ?? "").Trim()));

                decimal bruto = Math.Round(item.unit * item.quant, 2);
                item.desconto = promocao != null && promocao.PorDes > 0
                    ? Math.Round(bruto * (promocao.PorDes / 100m), 2)
                    : 0m;
                item.total = bruto - item.desconto;
            }

            return itens;
        }
    }
}
