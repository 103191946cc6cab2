/*
 * Conversions from loose object values to a string or an optional decimal.
 */
using System;
using System.Globalization;

namespace AlriDex.Common
{
    public static class ConvertUtility
    {
        /// <summary>
        /// object 文字列化（nullは空文字）
        /// </summary>
        public static string ConvertToString(object value) => value?.ToString() ?? string.Empty;

        /// <summary>
        /// 10進数に変換する。変換できなければnull
        /// </summary>
        public static decimal? ToNullableDecimal(object value)
        {
            // Text comes from the invariant culture and parses with NumberStyles.Number: "1,234.5"
            // gives 1234.5, "1,5" gives 15, and null or non-numeric text gives null.
            if (decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal num))
            {
                return num;
            }
            return null;
        }
    }
}
