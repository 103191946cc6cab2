/*
 * Classifies a family-document FamilyParameter into a ParameterTypeInfo key, the same way
 * ParameterExt does for element parameters.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;

public static class FamilyParameterext
{
    public static ParameterTypeInfo CreateParameterKeyTypeInfo(FamilyParameter rvtParameter)
    {
        var def = rvtParameter.Definition as InternalDefinition;

        // Built-in parameters keep their BuiltInParameter number. Otherwise, shared ones get their
        // GUID as text, and the rest become family parameters with the default key and no GUID.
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
}
