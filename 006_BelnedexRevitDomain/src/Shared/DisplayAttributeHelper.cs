using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Belnedex.Revit.Domain.Shared;

/// <summary>
/// 列挙値の Display 属性を読む
/// </summary>
public static class DisplayAttributeHelper
{
    /// <summary>
    /// Display(Name) の表示名。属性が無ければ null
    /// </summary>
    public static string? DisplayName(Enum value)
        => value.GetType().GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>()?.Name;
}
