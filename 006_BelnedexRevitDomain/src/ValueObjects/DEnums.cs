namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// パラメータのキー
/// </summary>
public enum ParameterKeyTypes
{
    /// <summary>
    /// 不明
    /// </summary>
    Unknown,

    /// <summary>
    /// 組み込みパラメータ。ビルトイン製のパラメータです。パラメータのキーは列挙型です。
    /// </summary>
    BuiltInParameter,

    /// <summary>
    /// プロジェクトに初めて設定する際に配置する共有パラメータです。パラメータのキーはGUIDの文字列
    /// </summary>
    SharedParameter,

    /// <summary>
    /// ファミリ内のパラメータです。パラメータのキーは名前の文字列
    /// </summary>
    FamilyParameter
}

/// <summary>
/// 長さの単位
/// </summary>
public enum DimensionUnit
{
    /// <summary>
    /// Undefined is first and so equals 0, the default of an unset field; a unit left unassigned
    /// reads as Undefined.
    /// </summary>
    Undefined,

    /// <summary>
    /// Values are implicit, so inserting a member above shifts every later number.
    /// </summary>
    Millimeter,

    Centimeter,

    Meter
}

/// <summary>
/// 体積流量の単位
/// </summary>
public enum FlowVolumeUnit
{
    /// <summary>
    /// As with DimensionUnit, the first member is the zero default.
    /// </summary>
    Undefined,

    CubicMetersPerHour,

    CubicMetersPerMinute,

    CubicMetersPerSecond
}

/// <summary>
/// 重さの単位
/// </summary>
public enum WeightUnit
{
    Undefined,

    Kilogram,

    Gram,

    Pound,

    Ounce
}

/// <summary>
/// 電源、機器などの容量の単位
/// </summary>
public enum CapacityUnit
{
    Undefined,

    Kilowatt,

    Watt,

    Megawatt
}

/// <summary>
/// 周波数の単位
/// </summary>
public enum FrequencyUnit
{
    Undefined,

    Hertz,

    Kilohertz,

    Megahertz
}

/// <summary>
/// 電圧の単位
/// </summary>
public enum VoltageUnit
{
    Undefined,

    Volt,

    Millivolt,

    Kilovolt
}
