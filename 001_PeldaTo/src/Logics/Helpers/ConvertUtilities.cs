using System;
using System.Globalization;
using log4net;

namespace PeldaTo.Logics.Helpers;

/// <summary>
/// Conversions that return defaults or null on failure instead of throwing.
/// </summary>
public static class ConvertUtilities
{
    /// <summary>
    /// 変換失敗時は、falseを返す(安全)
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool ToBool(object value)
    {
        return ToNullableBool(value).GetValueOrDefault();
    }
    public static int ToInt(this object value)
    {
        return ToNullableInt(value).GetValueOrDefault();
    }

    /// <summary>
    /// 小数型に変換する
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static double ToDouble(this object value)
    {
        try
        {
            // This uses the current culture, unlike the invariant parsing used by the int and
            // decimal conversions.
            return Convert.ToDouble(value);
        }
        catch 
        {
            return default;
        }
    }

    public static decimal ToDecimal(this object value)
    {
        return ToNullableDecimal(value).GetValueOrDefault();
    }

    /// <summary>
    /// bool値に変換する。変換できなければnull
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool? ToNullableBool(object value)
    {
        // Only "1", "true" and "t", in any case, become true; "0", "false" and "f" become false;
        // anything else gives null.
        string s = ConvertToString(value);
        if (!string.IsNullOrWhiteSpace(s))
        {
            if (s == "1" || s.ToLower() == "true" || s.ToLower() == "t")
            {
                return true;
            }
            if (s == "0" || s.ToLower() == "false" || s.ToLower() == "f")
            {
                return false;
            }
        }

        return null;
    }

    /// <summary>
    /// 整数に変換する。変換できなければnull
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int? ToNullableInt(object value)
    {
        
        // NumberStyles.Number accepts thousands separators, so "1,234" parses as 1234.
        if (int.TryParse(ConvertToString(value), NumberStyles.Number, CultureInfo.InvariantCulture, out int num))
        {
            return num;
        }

        return null;
    }

    /// <summary>
    /// 10進数に変換する。変換できなければnull
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static decimal? ToNullableDecimal(object value)
    {  
        if (decimal.TryParse(ConvertToString(value), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal num))
        {
            return num;
        }

        return null;
    }

    public static Guid ToGuid(string value)
    {
        // A null or malformed value gives Guid.Empty rather than an exception.
        if (!Guid.TryParse(value, out Guid guid))
        {
            return Guid.Empty;
        }

        return guid;
    }

    /// <summary>
    /// object 文字列化
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string ConvertToString(this object value) => value?.ToString() ?? string.Empty;

    /// <summary>
    /// 列挙型-名前で変換する
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    /// <param name="value"></param>
    /// <returns></returns>
    public static TEnum ToEnum<TEnum>(string value) where TEnum : struct
    {
        // Parsing is case-sensitive and falls back to default(TEnum) on failure; numeric strings
        // also parse, even when undefined.
        System.Enum.TryParse(value, out TEnum result);
        return result;
    }

    /// <summary>
    /// 列挙型－intで変換する
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    /// <param name="value"></param>
    /// <returns></returns>
    public static TEnum ToEnum<TEnum>(int value) where TEnum : struct
    {
        // An undefined value is not rejected, so it yields an enum value outside the declared
        // names.
        return (TEnum)Enum.ToObject(typeof(TEnum), value);
    }
}
