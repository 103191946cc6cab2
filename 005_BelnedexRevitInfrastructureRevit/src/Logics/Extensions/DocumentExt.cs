/*
 * Looks up Revit elements in a document by domain element id: the DElementId is converted to a
 * Revit ElementId and the result is then narrowed to the wanted type.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;

/// <summary>
/// ドキュメント拡張メソッド
/// </summary>
public static class DocumentExt
{
    /// <summary>
    /// DElementId を使用してRevit要素を取得する拡張メソッド
    /// </summary>
    /// <param name="document">対象ドキュメント</param>
    /// <param name="dElementId">ドメインElementId</param>
    /// <returns>対応するRevit要素、存在しない場合はnull</returns>
    public static Element? GetElementByDElementId(this Document document, DElementId dElementId)
    {
        var revitElementId = dElementId.ToRevitElementId();
        // Document.GetElement returns null when no element in this document has the id.
        return document.GetElement(revitElementId);
    }

    /// <summary>
    /// DElementId を使用してFamilyInstanceを取得する拡張メソッド
    /// </summary>
    /// <param name="document">対象ドキュメント</param>
    /// <param name="dElementId">ドメインElementId</param>
    /// <returns>対応するFamilyInstance、FamilyInstanceでない場合はnull</returns>
    public static FamilyInstance? GetInstanceByDElementId(this Document document, DElementId dElementId)
    {
        return GetElementByDElementId(document, dElementId) as FamilyInstance;
    }

    /// <summary>
    /// DElementId を使用して指定した型のRevit要素を取得する拡張メソッド（無いか別の型のときはnull）
    /// </summary>
    public static T? GetRevitElementByDElementId<T>(this Document document, DElementId dElementId) where T : Element
    {
        // The as cast turns a wrong element type into null instead of an exception. Callers such
        // as the parameter event handler must check for null, which covers both a missing element
        // and one of another type.
        return GetElementByDElementId(document, dElementId) as T;
    }
}
