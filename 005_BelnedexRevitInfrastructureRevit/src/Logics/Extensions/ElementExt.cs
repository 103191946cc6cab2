using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;

/// <summary>
/// Resolves a domain ParameterTypeInfo key to a live Parameter on a Revit element.
/// </summary>
public static class ElementExt
{
    public static Parameter? GetParameterByTypeInfo(this Element element, ParameterTypeInfo parameterTypeInfo)
    {
        // The key comes back as a string: the BuiltInParameter number as text for built-in
        // parameters (Enum.TryParse reads it) and a GUID text for shared parameters.
        var keyType = parameterTypeInfo.GetKeyType(out var key);

        switch (keyType)
        {
            case ParameterKeyTypes.BuiltInParameter:
                if (Enum.TryParse(key, out BuiltInParameter bip))
                {
                    return element.get_Parameter(bip);
                }
                // Falling out of the switch after a failed parse ends in the
                // InvalidOperationException below, never in a null return.
                break;
            case ParameterKeyTypes.SharedParameter:
                if (Guid.TryParse(key, out var guid))
                {
                    return element.get_Parameter(guid);
                }
                break;
            case ParameterKeyTypes.FamilyParameter:
                throw new NotImplementedException("ファミリパラメータの取得は未実装です: " + key);
            default:
                throw new NotSupportedException($"Unsupported parameter key type: {keyType}");
        }

        // This is reached only when the key text could not be parsed for its key type.
        throw new InvalidOperationException("無効な キー: " + key);
    }
}
