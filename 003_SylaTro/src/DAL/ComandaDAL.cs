/*
 * Keeps the item rows of comandas in the MySQL table tscom02: it lists open items, adds an item,
 * marks one as excluded and moves items from one comanda to another. Rows are never deleted.
 * Columns exclui and baixa are set to 'S', and the listing queries skip any row with either flag.
 * Transfers close the source row, then insert fresh rows for the quantities. These writes run on
 * one explicit connection and transaction, so they are saved together or not at all.
 */
using MySql.Data.MySqlClient;
using SylaTro.Models.Mysql;
using SylaTro.Models.Sqlite;
using System;
using System.Collections.Generic;

namespace SylaTro.DAL
{
    public static class ComandaDAL
    {
        /// <summary>
        /// Returns the open items of comanda numero. The LEFT JOIN keeps items whose seq003 has no
        /// match in tslc003; for those, descpro and codbar come back as NULL and keep their default
        /// value, because QueryAuto skips null columns.
        /// </summary>
        public static List<TSCOM02> BuscarProdutosComanda(int numero)
        {
            return DbUtil_Mysql.QueryAuto<TSCOM02>(@"SELECT tscom02.seqcom02,tscom02.seqcom01,tscom02.seq003,tscom02.quant,tscom02.valor,tslc003.descpro,tslc003.codbar 
            FROM tscom02 LEFT JOIN tslc003 ON tslc003.codigo = tscom02.seq003
            WHERE tscom02.seqcom01 = @seqcom01 AND tscom02.exclui <> 'S' AND tscom02.baixa <> 'S'", p =>
             {
                 p.Add("@seqcom01", MySqlDbType.Int32).Value = numero;
             });
        }

        /// <summary>
        /// Inserts one item with today's date, the current time as "HH:mm", an empty obs and the
        /// user's id. It returns the auto-increment seqcom02 of the new row through ExecuteInsert.
        /// </summary>
        public static long AdicionarProdutoComanda(int comanda, TSCOM02 item, TSLC004 usuario)
        {
            return DbUtil_Mysql.ExecuteInsert(@"INSERT INTO tscom02 (seqcom01,data,seq003,quant,hora,valor,obs,seq004) 
            VALUES (@seqcom01,@data,@seq003,@quant,@hora,@valor,@obs,@seq004)", p =>
            {
                p.Add("@seqcom01", MySqlDbType.Int32).Value = item.seqcom01;
                p.Add("@data", MySqlDbType.Date).Value = DateTime.Now;
                p.Add("@seq003", MySqlDbType.Int32).Value = item.seq003;
                p.Add("@quant", MySqlDbType.Decimal).Value = item.quant;
                p.Add("@hora", MySqlDbType.VarChar).Value = DateTime.Now.ToString("HH:mm");
                p.Add("@valor", MySqlDbType.Decimal).Value = item.valor;
                p.Add("@obs", MySqlDbType.Text).Value = "";
                p.Add("@seq004", MySqlDbType.Int32).Value = usuario.id;
            });
        }

        /// <summary>
        /// Soft delete: the row stays in tscom02 with EXCLUI = 'S' and the time of exclusion, so
        /// BuscarProdutosComanda and TransferirComanda no longer pick it up.
        /// </summary>
        public static void ExcluirProdutoComanda(long seqcom02)
        {
            DbUtil_Mysql.ExecuteNonQuery(@"UPDATE tscom02 SET EXCLUI = 'S', DATAEXCLU = @dataexclu, HORAEXCLU = @horaexclu WHERE SEQCOM02 = @seqcom02", p =>
             {
                 p.Add("@seqcom02", MySqlDbType.Int32).Value = seqcom02;
                 p.Add("@dataexclu", MySqlDbType.Date).Value = DateTime.Now;
                 p.Add("@horaexclu", MySqlDbType.VarChar).Value = DateTime.Now.ToString("HH:mm");
             });
        }

        /// <summary>
        /// Moves quant units of one item to comanda destino. For example, with item.quant 5 and
        /// quant 2, the original row is closed, a row of 3 is inserted on the origin comanda and a
        /// row of 2 on destino. With quant equal to 5, no origin row is inserted.
        /// </summary>
        public static void TransferirProduto(TSCOM02 item, int destino, decimal quant, TSLC004 usuario)
        {
            // Zero or negative when quant is equal to or larger than item.quant; in that case the
            // origin gets no new row.
            decimal quantRestante = item.quant - quant;
            using (var conn = MysqlConnectionFactory.Create())
            {
                conn.Open();
                // The three writes share conn and trans. If any of them throws, Commit is never
                // reached, and disposing the uncommitted transaction rolls back the writes already
                // made.
                using (var trans = conn.BeginTransaction())
                {
                    // Closes the source row by setting both flags, and records where it went,
                    // when, and which user moved it.
                    DbUtil_Mysql.ExecuteNonQuery(@"UPDATE tscom02 SET BAIXA = 'S', EXCLUI = 'S', MESADEST = @mesadest, DATATR = @datatr, HORATR = @horatr, USUTR = @usutr 
                    WHERE SEQCOM02 = @seqcom02", p =>
                 {
                     p.Add("@mesadest", MySqlDbType.Int32).Value = destino;
                     p.Add("@datatr", MySqlDbType.Date).Value = DateTime.Now;
                     p.Add("@horatr", MySqlDbType.VarChar).Value = DateTime.Now.ToString("HH:mm");
                     p.Add("@usutr", MySqlDbType.Int32).Value = usuario.id;
                     p.Add("@seqcom02", MySqlDbType.Int32).Value = item.seqcom02;
                 }, conn, trans);
                    if (quantRestante > 0)
                    {
                        DbUtil_Mysql.ExecuteNonQuery(@"INSERT INTO tscom02 (SEQCOM01,DATA,SEQ003,QUANT,HORA,VALOR,SEQ004) 
                        VALUES (@seqcom01,@data,@seq003,@quant,@hora,@valor,@seq004)", p =>
                     {
                         p.Add("@seqcom01", MySqlDbType.Int32).Value = item.seqcom01;
                         p.Add("@data", MySqlDbType.Date).Value = DateTime.Now;
                         p.Add("@seq003", MySqlDbType.Int32).Value = item.seq003;
                         p.Add("@quant", MySqlDbType.Decimal).Value = quantRestante;
                         p.Add("@hora", MySqlDbType.VarChar).Value = DateTime.Now.ToString("HH:mm");
                         p.Add("@valor", MySqlDbType.Decimal).Value = item.valor;
                         p.Add("@seq004", MySqlDbType.Int32).Value = usuario.id;
                     }, conn, trans);
                    }

                    // The destination row keeps the same product and unit value as the original
                    // row. Only the quantity differs, and the user recorded is the one who did the
                    // transfer.
                    DbUtil_Mysql.ExecuteNonQuery(@"INSERT INTO tscom02 (SEQCOM01,DATA,SEQ003,QUANT,HORA,VALOR,SEQ004) 
                    VALUES (@seqcom01,@data,@seq003,@quant,@hora,@valor,@seq004)", p =>
                    {
                        p.Add("@seqcom01", MySqlDbType.Int32).Value = destino;
                        p.Add("@data", MySqlDbType.Date).Value = DateTime.Now;
                        p.Add("@seq003", MySqlDbType.Int32).Value = item.seq003;
                        p.Add("@quant", MySqlDbType.Decimal).Value = quant;
                        p.Add("@hora", MySqlDbType.VarChar).Value = DateTime.Now.ToString("HH:mm");
                        p.Add("@valor", MySqlDbType.Decimal).Value = item.valor;
                        p.Add("@seq004", MySqlDbType.Int32).Value = usuario.id;
                    }, conn, trans);
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Moves every open item of comanda to destino. It closes each source row and inserts a row
        /// for its full quantity on destino. When the comanda has no open items, nothing is
        /// written.
        /// </summary>
        public static void TransferirComanda(long comanda, long destino, TSLC004 usuario)
        {
            // Reads only the columns the loop needs; QueryAuto leaves the other TSCOM02 properties
            // at their defaults. This read uses its own connection, apart from the transaction
            // below.
            var produtos = DbUtil_Mysql.QueryAuto<TSCOM02>(@"SELECT seq003,quant,valor,seqcom02,seqcom01 FROM tscom02 WHERE SEQCOM01 = @seqcom01 AND EXCLUI <> 'S' AND BAIXA <> 'S'", p =>
            {
                p.Add("@seqcom01", MySqlDbType.Int32).Value = comanda;
            });

            if (produtos.Count > 0)
            {
                using (var conn = MysqlConnectionFactory.Create())
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        foreach (var item in produtos)
                        {
                            DbUtil_Mysql.ExecuteNonQuery(@"UPDATE tscom02 SET BAIXA = 'S', EXCLUI = 'S', MESADEST = @mesadest, DATATR = @datatr, HORATR = @horatr, USUTR = @usutr 
                            WHERE SEQCOM02 = @seqcom02", p =>
                            {
                                p.Add("@mesadest", MySqlDbType.Int32).Value = destino;
                                p.Add("@datatr", MySqlDbType.Date).Value = DateTime.Now;
                                p.Add("@horatr", MySqlDbType.VarChar).Value = DateTime.Now.ToString("HH:mm");
                                p.Add("@usutr", MySqlDbType.Int32).Value = usuario.id;
                                p.Add("@seqcom02", MySqlDbType.Int32).Value = item.seqcom02;
                            }, conn, trans);

                            DbUtil_Mysql.ExecuteNonQuery(@"INSERT INTO tscom02 (SEQCOM01,DATA,SEQ003,QUANT,HORA,VALOR,SEQ004)
                            VALUES (@seqcom01,@data,@seq003,@quant,@hora,@valor,@seq004)", p =>
                            {
                                p.Add("@seqcom01", MySqlDbType.Int32).Value = destino;
                                p.Add("@data", MySqlDbType.Date).Value = DateTime.Now;
                                p.Add("@seq003", MySqlDbType.Int32).Value = item.seq003;
                                p.Add("@quant", MySqlDbType.Decimal).Value = item.quant;
                                p.Add("@hora", MySqlDbType.VarChar).Value = DateTime.Now.ToString("HH:mm");
                                p.Add("@valor", MySqlDbType.Decimal).Value = item.valor;
                                p.Add("@seq004", MySqlDbType.Int32).Value = usuario.id;
                            }, conn, trans);
                        }
                        // Runs once after the loop, so all items of the comanda move together or,
                        // if any write throws, none do.
                        trans.Commit();
                    }
                }
            }

        }

    }
}
