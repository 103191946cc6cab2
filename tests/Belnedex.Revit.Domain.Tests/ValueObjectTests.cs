using System;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.ValueObjects;
using Xunit;

namespace Belnedex.Revit.Domain.Tests;

public class ValueObjectTests
{
    [Fact]
    public void Quantities_CompareAndAddAcrossUnits()
    {
        Assert.True(new Dimension(1.2, DimensionUnit.Meter) == new Dimension(1200, DimensionUnit.Millimeter));
        Assert.Equal(new Dimension(12, DimensionUnit.Centimeter).GetHashCode(), new Dimension(120, DimensionUnit.Millimeter).GetHashCode());
        Assert.Equal(3000, (new Dimension(2.7, DimensionUnit.Meter) + new Dimension(300, DimensionUnit.Millimeter)).InMillimeters, 9);
        Assert.Equal(500, new Weight(0.5, WeightUnit.Kilogram).GetValueInUnit("Gram"), 9);
        Assert.NotEqual<ValueObjectBase>(new NumberVO(1), new Percent(1));
        Assert.NotEqual(new Capacity(1, CapacityUnit.Kilowatt), new Capacity(1, CapacityUnit.Watt));
        Assert.True(new NullVO() == new NullVO() && new NullVO().IsNull() && !new TextVO("").IsNull());
    }

    [Fact]
    public void Quantities_RejectUnknownUnitsAndNonFiniteValues()
    {
        Assert.Throws<ArgumentException>(() => new Capacity(1, CapacityUnit.Kilowatt).GetValueInUnit("kW"));
        Assert.Throws<ArgumentException>(() => new Voltage(1, VoltageUnit.Undefined));
        Assert.Throws<ArgumentException>(() => new NumberVO(double.NaN));
    }

    [Fact]
    public void Coordinate_ShiftKeepsTwoDimensionalPointsFlat()
    {
        var p = new Coordinate(100, 200, DimensionUnit.Millimeter);
        var mm = (double v) => new Dimension(v, DimensionUnit.Millimeter);

        Assert.Equal(new Coordinate(mm(150), mm(180)), p.Shifted(mm(50), mm(-20)));
        Assert.Equal(new Coordinate(mm(100), mm(200), mm(30)), p.Shifted(Dimension.Zero, Dimension.Zero, mm(30)));
        Assert.Equal(p, new Coordinate(mm(100), mm(200), mm(5)).As2D);
    }

    [Theory]
    [InlineData(-1001, null, "幅", -1001, "x", "Width", true)]
    [InlineData(-1, "6D2BB6A0-7A3A-4A55-9A3E-2F1B2C3D4E5F", "a", -1, "{6d2bb6a0-7a3a-4a55-9a3e-2f1b2c3d4e5f}", "b", true)]
    [InlineData(-1, null, "Fam", -1, null, "Fam", true)]
    [InlineData(-1001, null, "a", -1002, null, "a", false)]
    [InlineData(-1001, "6d2bb6a0-7a3a-4a55-9a3e-2f1b2c3d4e5f", "a", -1, "6d2bb6a0-7a3a-4a55-9a3e-2f1b2c3d4e5f", "a", false)]
    public void ParameterTypeInfo_EqualsByItsKey(long bip1, string? guid1, string name1, long bip2, string? guid2, string name2, bool equal)
    {
        Assert.Equal(equal, ParameterTypeInfo.Create(new BIPKey(bip1), guid1, name1) == ParameterTypeInfo.Create(new BIPKey(bip2), guid2, name2));
    }

    [Theory]
    [InlineData("{\"Name\":\"n\",\"AddTarget\":3}", AddMode.FamilyInstance)]
    [InlineData("{\"Name\":\"n\",\"AddTarget\":\"FamilySymbol\"}", AddMode.FamilySymbol)]
    [InlineData("{\"Name\":\"n\",\"AddTarget\":\"bad\"}", AddMode.None)]
    public void ParameterDto_ReadsAddTargetAsNumberOrName(string json, AddMode expected)
    {
        var dto = ParameterDto.FromJson(json);
        Assert.Equal(expected, dto.AddTarget);
        Assert.Contains($"\"AddTarget\":{(int)expected}", dto.ToJson());
    }
}
