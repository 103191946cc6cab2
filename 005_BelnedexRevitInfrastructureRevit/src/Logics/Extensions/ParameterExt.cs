using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;

/// <summary>
/// ParameterクラスからDのキータイプ情報（DParameter）への変換を行う中核となる拡張メソッドクラス
/// Revitパラメータ情報をドメインの不変オブジェクトに変換する責任を持つ
/// </summary>
public static class ParameterExt
{
    /// <summary>
    /// Revitの Parameter を D の DParameter に変換する
    /// Revitパラメータ情報をドメイン知識（キータイプ・値オブジェクト）に翻訳する主要メソッド
    /// </summary>
    /// <param name="rvtParameter">Revit の Parameter オブジェクト</param>
    /// <param name="addMode">追加モード</param>
    /// <returns>D の DParameter（パラメータ情報＋キータイプ情報＋値情報がセット）</returns>
    public static DParameter? ToDomainParameter(this Parameter rvtParameter, AddMode addMode)
    {
        // パラメータ定義が無効な場合は早期 null 返却
        var rvtDefinition = (rvtParameter?.Definition as InternalDefinition);
        if (rvtDefinition == null)
        {
            // A null parameter, or one whose definition is not an InternalDefinition, gives null
            // before anything else is read.
            return null;
        }

        // パラメータ定義のデータ型をドメインの形式に変換（整数, 小数, テキストなど）
        var defDataType = DefinitionDataTypeMapper.ToDomainDataType(rvtDefinition, rvtParameter!.StorageType);

        // 変換したパラメータ型からドメインの定義オブジェクトを作成する（一意インスタンス化指定）
        var domainDefinition = DefinitionPool.GetOrAdd(rvtDefinition, defDataType);

        // 単位情報（VO型 + 単位ID）を抽出
        (Type voType, string voUnit) = rvtParameter.ExtractVOUnitType();

        // パラメータ値を VO に変換（値を持たない場合は NullVO）
        ValueObjectBase vo = rvtParameter.HasValue ? rvtParameter.ToVO(voType, voUnit) : new NullVO();

        // パラメータタイプ情報（組込み、共有、ファミリ）を作成
        var typeInfo = CreateParameterKeyTypeInfo(rvtParameter);

        var keyType = typeInfo.GetKeyType();
        switch (keyType)
        {
            case ParameterKeyTypes.BuiltInParameter:
                {
                    return new DBuiltInParameter(
                        rvtParameter!.Id.ToDElementId(),  // パラメータ ID
                        domainDefinition,                           // パラメータ定義
                        typeInfo,                                   // キータイプ情報
                        vo,                                         // パラメータ値オブジェクト
                        addMode);                                   // 加算モード
                }
            case ParameterKeyTypes.SharedParameter:
                {
                    return new DSharedParameter(
                        rvtParameter!.Id.ToDElementId(),  // パラメータ ID
                        domainDefinition,                           // パラメータ定義
                        typeInfo,                                   // キータイプ情報
                        vo,                                         // パラメータ値オブジェクト
                        addMode);                                   // 加算モード
                }
            // Plain family parameters yield null, so callers such as TypeParameterList drop them.
            case ParameterKeyTypes.FamilyParameter:
                {
                    // ファミリパラメータは対象外
                    return null;
                }
        }

        // Only reached if GetKeyType returns a value outside the three handled cases.
        throw new Exception("いずれの分類にも判定されませんでした");
    }

    // Revit Parameter から ドメインのキータイプ情報（BuiltIn / Shared / Family）を作成する
    private static ParameterTypeInfo CreateParameterKeyTypeInfo(Parameter rvtParameter)
    {
        var def = rvtParameter.Definition as InternalDefinition;

        if (ParameterUtils.IsBuiltInParameter(def!.GetTypeId()))
        {
            // 組み込みパラメータ
            return ParameterTypeInfo.Create(new BIPKey((long)def.BuiltInParameter), null, rvtParameter.Definition.Name);
        }
        else
        {
            if (rvtParameter.IsShared)
            {
                // 共有パラメータ
                return ParameterTypeInfo.Create(BIPKey.Default, rvtParameter.GUID.ToString(), rvtParameter.Definition.Name);
            }
            else
            {
                // ファミリパラメータ
                return ParameterTypeInfo.Create(BIPKey.Default, null, rvtParameter.Definition.Name);
            }
        }
    }
    
    /// <summary>
    /// Revitのパラメータ型を D の ValueObject に変換する
    /// 手動対応必須のため、VoTypeMappingを参照しながら追加する必要がある
    /// </summary>
    /// <param name="rvtParameter">Revit の Parameter</param>
    /// <param name="voType">VO の型</param>
    /// <param name="voUnit">VO の単位ID（必要時のみ使用）</param>
    /// <returns>Dの ValueObject</returns>
    private static ValueObjectBase ToVO(this Parameter rvtParameter, Type voType, string voUnit)
    {
        // The catch below turns every failure except NotImplementedException into NullVO, so a bad
        // unit text or a read error yields an empty value rather than an exception.
        try
        {
            // VO型が NullVO の場合は NullVO を返す
            if (voType == typeof(NullVO))
            {
                return new NullVO();
            }

            // その他、個別値群が欲しい場合を手動追加
            if (voType == typeof(TextVO))
            {
                // Text VOs take AsValueString, the value as Revit formats it for display, not the
                // raw stored string.
                return new TextVO(rvtParameter.AsValueString());
            }
            if (voType == typeof(NumberVO))
            {
                // Double storage is unit-converted; integer and ElementId storage are taken as
                // stored.
                if (rvtParameter.StorageType == StorageType.Double)
                {
                    return new NumberVO(rvtParameter.ConvertedValue());
                }
                else if (rvtParameter.StorageType == StorageType.Integer)
                {
                    return new NumberVO(rvtParameter.AsInteger());
                }
                else if (rvtParameter.StorageType == StorageType.ElementId)
                {
                    // ElementId storage becomes the id's numeric value.
                    return new NumberVO(rvtParameter.AsElementId().ToDElementId().Value);
                }
                else
                {
                    // String storage cannot give a number; this exception is caught below and
                    // becomes NullVO.
                    throw new InvalidDataException("数値型でないパラメータが渡されました");
                }
            }
            if (voType == typeof(Capacity))
            {
                // The unit text from ExtractVOUnitType must match a CapacityUnit member name or
                // number. Otherwise Enum.Parse throws and the catch returns NullVO, and the same
                // holds for the unit parses below.
                return new Capacity(rvtParameter.ConvertedValue(), (CapacityUnit)Enum.Parse(typeof(CapacityUnit), voUnit));
            }
            if (voType == typeof(Dimension))
            {
                return new Dimension(rvtParameter.ConvertedValue(), (DimensionUnit)Enum.Parse(typeof(DimensionUnit), voUnit));
            }
            if (voType == typeof(FlowVolume))
            {
                return new FlowVolume(rvtParameter.ConvertedValue(), (FlowVolumeUnit)Enum.Parse(typeof(FlowVolumeUnit), voUnit));
            }
            if (voType == typeof(Frequency))
            {
                return new Frequency(rvtParameter.ConvertedValue(), (FrequencyUnit)Enum.Parse(typeof(FrequencyUnit), voUnit));
            }
            if (voType == typeof(Voltage))
            {
                return new Voltage(rvtParameter.ConvertedValue(), (VoltageUnit)Enum.Parse(typeof(VoltageUnit), voUnit));
            }
            if (voType == typeof(Weight))
            {
                return new Weight(rvtParameter.ConvertedValue(), (WeightUnit)Enum.Parse(typeof(WeightUnit), voUnit));
            }
            if (voType == typeof(Percent))
            {
                return new Percent(rvtParameter.ConvertedValue());
            }
            // An unlisted VO type throws NotImplementedException, which the exception filter lets
            // escape to the caller.
            throw new NotImplementedException("未追加のVO型を検知しました");
        }
        catch (Exception e) when (e is not NotImplementedException)
        {
            return new NullVO();
        }
    }
    
    // Revit型から現行型への変換をする。サポート型のみ現行型へと処理する。それ以外は原始型のまま
    private static double ConvertedValue(this Parameter rvtParameter)
    {
        // Revit stores numbers in internal units, feet for lengths, so an internal 1.0 with a
        // millimetre unit type returns 304.8. A parameter whose unit type cannot be read, such as
        // a plain number with no unit, throws Revit's InvalidOperationException and falls back to
        // the raw internal double.
        try
        {
            // Revit API内部ユニットから現行ユニットに変換する
            var unitTypeId = rvtParameter.GetUnitTypeId();
            return UnitUtils.ConvertFromInternalUnits(rvtParameter.AsDouble(), unitTypeId);
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            // 現行変更可能ユニット群に一致しない場合はそのまま返す
            return rvtParameter.AsDouble();
        }
    }

    /// <summary>
    /// Revit Parameter の値を取得し、適切な.NET型で返す
    /// StorageTypeに基づいてキャストを実行する
    /// </summary>
    /// <param name="rvtParameter">数値に変換したいRevit Parameter</param>
    /// <returns>変換された値（object型で返される）</returns>
    public static object GetParameterValue(this Parameter rvtParameter)
    {
        // Unlike ToVO, values are read raw: doubles stay in Revit internal units, so a 304.8 mm
        // length comes back as about 1.0.
        object returnobj;
        switch (rvtParameter.StorageType)
        {
            case StorageType.Double:
                // Casting the double to decimal throws OverflowException for NaN, infinity or
                // magnitudes beyond decimal's range.
                returnobj = (decimal)rvtParameter.AsDouble();
                break;
            case StorageType.Integer:
                returnobj = rvtParameter.AsInteger();
                break;
            case StorageType.String:
                // A parameter with no string value reads as empty text instead of null.
                returnobj = rvtParameter.AsString() ?? string.Empty;
                break;
            case StorageType.ElementId:
                // The numeric id value is returned, not an ElementId.
                returnobj = rvtParameter.AsElementId().ToDElementId().Value;
                break;
            default:
                throw new NotSupportedException($"Unsupported storage type: {rvtParameter.StorageType}");

        }
        return returnobj;
    }

}
