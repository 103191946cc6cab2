namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 座標。2D の座標は Z を持たない（null）
/// </summary>
public sealed class Coordinate : ValueObjectBase
{
    /// <summary>
    /// 2D の原点
    /// </summary>
    public static readonly Coordinate OriginOf2D = new(Dimension.Zero, Dimension.Zero);

    public Coordinate(Dimension x, Dimension y, Dimension? z = null)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public Coordinate(double x, double y, DimensionUnit unit) : this(new Dimension(x, unit), new Dimension(y, unit)) { }

    public Dimension X { get; }

    public Dimension Y { get; }

    public Dimension? Z { get; }

    /// <summary>
    /// Z を落とした 2D の座標
    /// </summary>
    public Coordinate As2D => new(X, Y);

    /// <summary>
    /// 各軸にずらした座標。dz が null なら Z はそのまま（2D は 2D のまま）
    /// </summary>
    public Coordinate Shifted(Dimension dx, Dimension dy, Dimension? dz = null)
        => new(X + dx, Y + dy, dz is null ? Z : (Z ?? Dimension.Zero) + dz);

    protected override IEnumerable<object?> GetEqualityComponents() => [X, Y, Z];

    public override string ToString() => Z is null ? $"({X}, {Y})" : $"({X}, {Y}, {Z})";
}
