/*
 * A percentage kept as given, so 80 means 80 %. NaN and infinity are rejected, and equality rounds
 * to six decimals.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 百分率。値はパーセントのまま持つ（80 は 80%）
/// </summary>
public sealed class Percent : ValueObjectBase
{
    public Percent(double percent)
    {
        InPercent = CheckValue(percent);
    }

    public double InPercent { get; }

    protected override IEnumerable<object?> GetEqualityComponents() => [ForCompare(InPercent)];

    public override string ToString() => $"{InPercent} %";
}
