/*
 * Lists the table and column pairs for the indexes of the local SQLite database. GetIndexers
 * builds a new list on every call. A table gets one entry for each indexed column, so tsm002a,
 * tsm003, tslv011, tslc001 and nfce2 each appear twice with different columns.
 */
using System.Collections.Generic;

namespace SylaTro.Models.Sqlite
{
    /// <summary>
    /// Índices do banco local, pelos campos que as consultas usam no WHERE. table é o nome da
    /// tabela em minúsculas.
    /// </summary>
    public class SqliteIndexers
    {
        /// <summary>
        /// table must be the lowercase table name, the same form InsertImport derives from the
        /// class name, e.g. TSLC003 gives tslc003.
        /// </summary>
        public class Item
        {
            public string table { get; set; } = "";
            public string campo { get; set; } = "";
        }

        public List<Item> GetIndexers()
        {
            // No pair repeats: where a table appears twice, the entries name different columns, as
            // with seqcx and seqlanc for tsm002a.
            return new List<Item>
            {
                new Item { table = "tsm002a", campo = "seqcx" },
                new Item { table = "tsm002a", campo = "seqlanc" },
                new Item { table = "tsm002d", campo = "seqlanc" },
                new Item { table = "tsm002e", campo = "seqcx" },
                new Item { table = "tsm003", campo = "seqcup" },
                new Item { table = "tsm003", campo = "seqbx" },
                new Item { table = "tslv010", campo = "seqcx" },
                new Item { table = "tslv010b", campo = "seq010" },
                new Item { table = "tslv011", campo = "cupom" },
                new Item { table = "tslv011", campo = "codprod" },
                new Item { table = "tslc003", campo = "codbar" },
                new Item { table = "tslc001", campo = "clicpf" },
                new Item { table = "tslc001", campo = "clicgc" },
                new Item { table = "tsibpt", campo = "ncm" },
                new Item { table = "tspromo02", campo = "seqpromo01" },
                new Item { table = "nfce2", campo = "chave" },
                new Item { table = "nfce2", campo = "idvenda" },
                new Item { table = "acusuarios", campo = "codusu" },
            };
        }
    }
}
