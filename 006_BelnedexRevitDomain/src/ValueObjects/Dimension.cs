/*
 * Length in mm, cm or m, built from double, decimal or int values, with Zero and addition
 * expressed in millimetres.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 長さ。基準単位は mm
/// </summary>
public sealed class Dimension : QuantityVO<DimensionUnit>
{
    private static readonly Dictionary<DimensionUnit, double> Factors = new()
    {
        [DimensionUnit.Millimeter] = 1,
        [DimensionUnit.Centimeter] = 10,
        [DimensionUnit.Meter] = 1000,
    };

    public static readonly Dimension Zero = new(0.0, DimensionUnit.Millimeter);

    public Dimension(double value, DimensionUnit unit) : base(value, unit, Factors) { }

    /// <summary>
    /// The decimal is converted to double, so precision beyond double is lost.
    /// </summary>
    public Dimension(decimal value, DimensionUnit unit) : this((double)value, unit) { }

    public Dimension(int value, DimensionUnit unit) : this((double)value, unit) { }

    public double InMillimeters => In(DimensionUnit.Millimeter);

    /// <summary>
    /// The sum is always in millimetres: 1 m plus 5 cm gives 1000 + 50 = 1050 mm.
    /// </summary>
    public static Dimension operator +(Dimension left, Dimension right)
        => new(left.InMillimeters + right.InMillimeters, DimensionUnit.Millimeter);
}
