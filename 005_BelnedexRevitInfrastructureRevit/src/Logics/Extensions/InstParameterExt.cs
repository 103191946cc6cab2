/*
 * Converts an instance-level family parameter from a family document into a domain parameter
 * description that holds no value. The definition is mapped to a domain data type, pooled through
 * DefinitionPool and classified by FamilyParameterext. Built-in and shared keys become
 * DBuiltInParameter or DSharedParameter marked FamilyInstance.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;

/// <summary>
/// FamilyParameter（インスタンスパラメータ）の拡張メソッドを提供するクラス
/// </summary>
public static class InstParameterExt
{
    /// <summary>
    /// FamilyParameterをドメインのインスタンスパラメータエンティティに変換する
    /// </summary>
    public static DParameter? ToDomainInstParameter(this FamilyParameter rvtParameter)
    {
        // インスタンスパラメータでない場合はnullを返す
        if (!rvtParameter.IsInstance)
        {
            // Type parameters are not handled here and give null.
            return null;
        }

        // パラメータ定義を取得
        var rvtDefinition = rvtParameter.Definition as InternalDefinition;
        if (rvtDefinition == null)
        {
            // Only internal definitions can be classified, so any other definition yields null.
            return null;
        }

        // 定義データ型を変換
        var defDataType = DefinitionDataTypeMapper.ToDomainDataType(rvtDefinition, rvtParameter.StorageType);

        // ドメインの定義オブジェクトを作成
        var domainDefinition = DefinitionPool.GetOrAdd(rvtDefinition, defDataType);

        // パラメータキータイプ情報を作成
        var typeInfo = FamilyParameterext.CreateParameterKeyTypeInfo(rvtParameter);

        var keyType = typeInfo.GetKeyType();
        switch (keyType)
        {
            case ParameterKeyTypes.BuiltInParameter:
                {
                    // Instance parameters carry no value at this point (NullVO).
                    return new DBuiltInParameter(
                        rvtParameter.Id.ToDElementId(),           // パラメータID
                        domainDefinition,       // パラメータ定義
                        typeInfo,               // キータイプ情報
                        new NullVO(),                   // Nullバリューオブジェクト
                        AddMode.FamilyInstance);          // 追加モード
                }
            case ParameterKeyTypes.SharedParameter:
                {
                    return new DSharedParameter(
                        rvtParameter.Id.ToDElementId(),
                        domainDefinition,
                        typeInfo,
                        new NullVO(),
                        AddMode.FamilyInstance);
                }
            // Plain family parameters have no project or type counterpart, so they are left out
            // with null.
            case ParameterKeyTypes.FamilyParameter:
                {
                    // ファミリパラメータはプロジェクト/シンボルパラメータに影響しないためスルー
                    return null;
                }
        }
        // Reached only if GetKeyType returns a value outside the three cases above.
        throw new Exception("いずれの分類にも判定されませんでした");
    }
}
