/*
 * Lenient converters from object or string to bool, numbers, Guid and enums. Most of them return a
 * fallback for null or unparsable input (false, 0, null, Guid.Empty or the enum's zero value)
 * instead of throwing. Text goes through ConvertToString, which turns null into an empty string.
 */
using System;
using System.Globalization;

namespace PeldaTo
{
    public static class ConvertUtilities
    {
        public static bool ToBool(object value)
        {
            return ConvertUtilities.ToNullableBool(value) ?? false;
        }

        public static int ToInt(object value)
        {
            return ConvertUtilities.ToNullableInt(value) ?? 0;
        }

        public static double ToDouble(object value)
        {
            try
            {
                return Convert.ToDouble(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static decimal ToDecimal(object value)
        {
            return ConvertUtilities.ToNullableDecimal(value) ?? 0;
        }

        /// <summary>
        /// Only "1", "true" and "t" (any case) give true; "0", "false" and "f" give false. Every
        /// other value gives null.
        /// </summary>
        public static bool? ToNullableBool(object value)
        {
            // Input is not trimmed, so " true" gives null.
            var tmpValue = ConvertUtilities.ConvertToString(value);

            if (!string.IsNullOrWhiteSpace(tmpValue))
            {
                if (tmpValue == "1")
                {
                    return true;
                }

                if (tmpValue.ToLower() == "true")
                {
                    return true;
                }

                if (tmpValue.ToLower() == "t")
                {
                    return true;
                }

                if (tmpValue == "0" || tmpValue.ToLower() == "false" || tmpValue.ToLower() == "f")
                {
                    return false;
                }
            }

            return default(bool?);
        }

        public static int? ToNullableInt(object value)
        {
            int result;

            // NumberStyles.Number allows thousands separators and a sign: "1,234" gives 1234,
            // while "1.5" fails and gives null.
            if (int.TryParse(ConvertUtilities.ConvertToString(value), NumberStyles.Number, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            return default(int?);
        }

        public static decimal? ToNullableDecimal(object value)
        {
            decimal result;

            if (decimal.TryParse(ConvertUtilities.ConvertToString(value), NumberStyles.Number, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            return default(decimal?);
        }

        /// <summary>
        /// Null or malformed text gives Guid.Empty, which callers cannot tell apart from a real
        /// empty Guid.
        /// </summary>
        public static Guid ToGuid(string value)
        {
            if (!Guid.TryParse(value, out var guid))
            {
                return Guid.Empty;
            }

            return guid;
        }

        public static string ConvertToString(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString();
        }

        /// <summary>
        /// 文字列値から列挙体に変換します。
        /// </summary>
        /// <typeparam name="TEnum">列挙体の型。</typeparam>
        /// <param name="value">文字列値。</param>
        /// <returns>変換された列挙体。</returns>
        public static TEnum ToEnum<TEnum>(string value) where TEnum : struct
        {
            TEnum result;

            // The return value of TryParse is ignored; on failure, result keeps its default, the
            // enum's zero value.
            Enum.TryParse(value, out result);

            return result;
        }

        /// <summary>
        /// 数値から列挙体に変換します。
        /// </summary>
        /// <typeparam name="TEnum">列挙体の型。</typeparam>
        /// <param name="value">数値。</param>
        /// <returns>変換された列挙体。</returns>
        public static TEnum ToEnum<TEnum>(int value) where TEnum : struct
        {
            // There is no check that the number is a defined member; 99 casts to an enum value of
            // 99.
            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }
    }
}
