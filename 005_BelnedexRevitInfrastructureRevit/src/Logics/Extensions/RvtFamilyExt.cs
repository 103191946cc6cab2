/*
 * Builds domain FamilyEntity objects from Revit families and can also list the key info of every
 * parameter defined in the family.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;


public static class RvtFamilyExt
{
    /// <summary>
    /// Revit FamilyをDomain FamilyEntityに変換する
    /// </summary>
    /// <param name="rvtFamily">Revit Family</param>
    /// <returns>Domain FamilyEntity (nullの場合はFamilyEntity.Nullを返す)</returns>
    public static FamilyEntity ToDomainModel(this Family rvtFamily)
    {
        if (rvtFamily is null)
        {
            return FamilyEntity.Null;
        }

        var name = FamilyName.Create(rvtFamily.Name);
        return new FamilyEntity(rvtFamily.Id.ToDElementId(), name);
    }
    
    /// <summary>
    /// Revit Familyからドメインファミリエンティティを作成し、パラメータ情報も追加する
    /// </summary>
    /// <param name="document">Revitドキュメント</param>
    /// <param name="rvtFamily">Revitファミリ</param>
    /// <returns>パラメータ情報が追加されたドメインファミリエンティティ</returns>
    public static FamilyEntity ToDomainModelWithParameters(Document document, Family rvtFamily)
    {
        if (rvtFamily is null)
        {
            return FamilyEntity.Null;
        }

        // EditFamily opens a separate family document; Revit does not allow this while a
        // transaction is open in the project document.
        var familyModel = rvtFamily.ToDomainModel();

        // ファミリドキュメントを開く
        var famDoc = document.EditFamily(rvtFamily);
        try
        {
            // パラメータ情報をすべて取得してドメインモデルに追加
            var parameters = famDoc.FamilyManager.Parameters.Cast<FamilyParameter>()
                .Select(fp => FamilyParameterext.CreateParameterKeyTypeInfo(fp));
            // Select is deferred, so the parameters are actually read during this loop, while
            // famDoc is still open.
            foreach (var param in parameters)
            {
                familyModel.AddParameterTypeInfo(param);
            }
        }
        finally
        {
            // Close(false) discards the family document without saving. It sits in finally so the
            // document closes even when reading fails.
            famDoc.Close(false);
        }

        return familyModel;
    }
}
