using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;

/// <summary>
/// ElementId型変換の拡張メソッド群
/// Revit API ElementId と ドメイン DElementId 間の相互変換を行う
/// </summary>
public static class ElementIdExt
{
    /// <summary>
    /// Element から ドメインのElementIdに変換
    /// </summary>
    /// <param name="element">変換対象のElement</param>
    /// <returns>ドメインのElementId</returns>
    public static long ToElementId(this Element element)
    {
        // Returns the raw 64-bit id value, not a DElementId wrapper.
        return element.Id.Value;
    }

    /// <summary>
    /// FamilySymbol から ドメインのElementIdに変換
    /// </summary>
    /// <param name="symbol">変換対象のFamilySymbol</param>
    /// <returns>ドメインのElementId</returns>
    public static long ToElementId(this FamilySymbol symbol)
    {
        return symbol.Id.Value;
    }

    /// <summary>
    /// Revit API ElementId から ドメインElementId に変換
    /// 拡張メソッド形式でスムーズな変換を提供
    /// </summary>
    /// <param name="revitElementId">Revit API ElementId</param>
    /// <returns>ドメインElementId</returns>
    public static DElementId ToDElementId(this Autodesk.Revit.DB.ElementId revitElementId)
    {
        // The ElementId.Value long is carried over unchanged, so converting to DElementId and back
        // gives the same id.
        return DElementId.Create(revitElementId.Value);
    }

    /// <summary>
    /// ドメインElementId から Revit API ElementId に変換
    /// Revit操作のために必要な変換
    /// </summary>
    /// <param name="dElementId">ドメインElementId</param>
    /// <returns>Revit API ElementId</returns>
    public static Autodesk.Revit.DB.ElementId ToRevitElementId(this DElementId dElementId)
    {
        // This builds a new Revit ElementId from the stored long. It only points at an element
        // when the value came from the same document.
        return new Autodesk.Revit.DB.ElementId(dElementId.Value);
    }
}
