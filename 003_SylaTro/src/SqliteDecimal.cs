/*
 * Converts decimal values between what SQLite stores and C# decimal or decimal?, in both
 * directions. ParseNulo does all of the reading, and Parse and both Dapper handlers build on it.
 * Formatar does all of the writing, turning each value into invariant-culture text that the
 * handlers pass as a string parameter.
 */
using Dapper;
using System;
using System.Data;
using System.Globalization;

namespace SylaTro
{
    /// <summary>
    /// Conversão centralizada entre o armazenamento decimal do SQLite
    /// e os tipos decimal/decimal? usados pelo C#.
    /// </summary>
    public static class SqliteDecimal
    {
        /// <summary>
        /// Null, DBNull and blank text all give null. Numeric CLR types are converted directly.
        /// </summary>
        public static decimal? ParseNulo(object value)
        {
            if (value == null || value is DBNull)
                return null;

            if (value is decimal dec)
                return dec;

            if (value is double dbl)
                return Convert.ToDecimal(dbl, CultureInfo.InvariantCulture);

            if (value is float flt)
                return Convert.ToDecimal(flt, CultureInfo.InvariantCulture);

            if (value is long lng)
                return lng;

            if (value is int intValue)
                return intValue;

            if (value is string texto)
            {
                texto = texto.Trim();
                if (string.IsNullOrWhiteSpace(texto))
                    return null;

                // A decimal comma becomes a dot before invariant parsing, so "12,5" becomes "12.5"
                // and then 12.5m. Text that still cannot be parsed throws a FormatException.
                texto = texto.Replace(",", ".");
                return decimal.Parse(texto, NumberStyles.Any, CultureInfo.InvariantCulture);
            }

            // Any other type goes through Convert.ToDecimal, which throws if the value cannot be
            // converted.
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public static decimal Parse(object value)
        {
            // Null, DBNull and blank text all become 0m here.
            return ParseNulo(value) ?? 0m;
        }

        public static string Formatar(decimal value)
        {
            // The invariant culture writes 12.5m as "12.5" on any machine locale, which is the
            // form ParseNulo reads back.
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public sealed class SqliteDecimalTypeHandler : SqlMapper.TypeHandler<decimal>
    {
        public override decimal Parse(object value)
        {
            return SqliteDecimal.Parse(value);
        }

        public override void SetValue(IDbDataParameter parameter, decimal value)
        {
            parameter.Value = SqliteDecimal.Formatar(value);
            parameter.DbType = DbType.String;
        }
    }

    public sealed class SqliteNullableDecimalTypeHandler : SqlMapper.TypeHandler<decimal?>
    {
        public override decimal? Parse(object value)
        {
            return SqliteDecimal.ParseNulo(value);
        }

        public override void SetValue(IDbDataParameter parameter, decimal? value)
        {
            if (value == null)
            {
                // A null value is stored as DBNull, and DbType is left unset.
                parameter.Value = DBNull.Value;
                return;
            }

            parameter.Value = SqliteDecimal.Formatar(value.Value);
            parameter.DbType = DbType.String;
        }
    }
}
