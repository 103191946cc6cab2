using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Dto;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;

/// <summary>
/// FamilySymbolからドメインのパラメータ情報を取得する拡張メソッドクラス
/// </summary>
public static class RvtFamilySymbolExt
{
    /// <summary>
    /// Revit の FamilySymbol から、D の DParameter のリストを返す
    /// </summary>
    /// <param name="rvtFamilySymbol">Revit の FamilySymbol オブジェクト</param>
    /// <returns>D の DParameter のリスト</returns>
    public static List<DParameter> TypeParameterList(this FamilySymbol rvtFamilySymbol)
    {
        // Builds domain type parameters from every parameter on the symbol.
        var returnList = new List<DParameter>();

        foreach (var obj in rvtFamilySymbol.Parameters)
        {

            // パラメーターを D の DParameter に変換する
            if (obj is Parameter rvtParameter)
            {
                // FamilySymbol mode marks these as type parameters. Null results, such as family-only or
                // non-internal parameters, are dropped.
                var domainParameter = rvtParameter.ToDomainParameter(AddMode.FamilySymbol);
                if (domainParameter is not null)
                {
                    returnList.Add(domainParameter);
                }
            }
        }

        return returnList;
    }
}
