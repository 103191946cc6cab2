/*
 * Width and depth pair built from two Dimension values. The int, decimal and double constructors
 * all wrap their numbers as millimetres, so new Rectangle(3000, 2000) means 3000 mm by 2000 mm;
 * pass Dimension values directly for any other unit.
 */
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Dto
{
    public class Rectangle
    {
        public Rectangle(int lengthX, int lengthY) : this(new Dimension(lengthX, DimensionUnit.Millimeter), new Dimension(lengthY, DimensionUnit.Millimeter)) { }

        public Rectangle(decimal lengthX, decimal lengthY) : this(new Dimension(lengthX, DimensionUnit.Millimeter), new Dimension(lengthY, DimensionUnit.Millimeter)) { }

        public Rectangle(double lengthX, double lengthY) : this(new Dimension(lengthX, DimensionUnit.Millimeter), new Dimension(lengthY, DimensionUnit.Millimeter)) { }

        public Rectangle(Dimension lengthX, Dimension lengthY)
        {
            LengthX = lengthX;
            LengthY = lengthY;
        }

        public Dimension LengthX { get; }

        public Dimension LengthY { get; }
    }
}
