/*
 * Checks the placement side of the domain. SymbolPlotGroupFactory groups a space's or floor's plot
 * instances by family symbol, spreads the units over grid points, sets heights by installation
 * type and collects instance parameter values. HostOffsetCalculator and CoordinateDistributor are
 * also checked on their own. The factory runs over the in-memory finders, where a predicate
 * decides whether a point lies in the space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.FamilyInstance;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.ValueObjects;
using Xunit;

namespace Belnedex.Revit.Domain.Tests;

public class PlacementTests
{
    /// <summary>
    /// Rounds X and Y to 0.1 mm so grid points such as 666.67 compare exactly. Z is kept as it is
    /// and may be null.
    /// </summary>
    private static (double, double, double?) Xyz(Coordinate c) => (Math.Round(c.X.InMillimeters, 1), Math.Round(c.Y.InMillimeters, 1), c.Z?.InMillimeters);

    private const string Guid1 = "6d2bb6a0-7a3a-4a55-9a3e-2f1b2c3d4e5f";

    /// <summary>
    /// Built-in definition lookups find nothing. Every shared parameter resolves to one string
    /// definition with id 500, which matches the shared parameter the ceiling symbol carries.
    /// </summary>
    private static SymbolPlotGroupFactory Factory(List<PlotInstanceDto> plots, Func<Coordinate, bool> inside, params FamilySymbolEntity[] symbols)
    {
        var shared = new DefRepo(dto => new Definition(DElementId.Create(500), dto.Name, "", DomainParamDataType.String));
        var parameterFactory = new ParameterFactory(new DefRepo(_ => null), shared, new KeyFactory());
        return new SymbolPlotGroupFactory(new SymbolFinder(symbols), new Query(plots), new HostOffsetCalculator(new Options()), new InSpace(inside), parameterFactory);
    }

    [Fact]
    public void CreateBySpace_GroupsBySymbol_PlacesOnGridWithHeightAndCollectsInstanceValues()
    {
        var floor = new FloorEntity(1, "L1", "1F");
        // The space is on floor L1, 2700 mm high and centred at (5000, 5000). Its box from the 2D
        // origin is 4000 x 2000.
        var space = new SpaceEntity(2, "S1", "Room", floor, P.Mm(2700), new Coordinate(5000, 5000, DimensionUnit.Millimeter));
        space.SetBoundaryBox(Coordinate.OriginOf2D, new Rectangle(4000, 2000));
        var number = new ParameterDto { Name = "No", GUID = Guid1, Value = "A-1", AddTarget = AddMode.FamilyInstance };
        var typeOnly = new ParameterDto { Name = "T", GUID = Guid1, Value = "x", AddTarget = AddMode.FamilySymbol };
        // Three plots sit in S1 on L1, two with symbol 10 and one with symbol 20. The S2 plot must
        // be left out.
        var plots = new List<PlotInstanceDto>
        {
            new("g", 10, InstallationType.天吊, "S1", "L1", [number, typeOnly]),
            new("g", 20, InstallationType.床置, "S1", "L1", []),
            new("g", 10, InstallationType.天吊, "S1", "L1", []),
            new("g", 10, InstallationType.天吊, "S2", "L1", []),
        };
        // Only the first plot's FamilyInstance parameter should reach the value map under revit id
        // 900; its FamilySymbol parameter should not.
        var ceilingSymbol = P.Symbol(10, "A", P.Shared(Guid1, 500, new NullVO(), revitId: 900));
        // The third grid point (x = 3333) lies outside the room and falls back to the room centre.
        var factory = Factory(plots, c => c.X.InMillimeters < 3000, ceilingSymbol, P.Symbol(20, "B"));

        var groups = factory.CreateBySpace(space).ToList();

        Assert.Equal([10L, 20L], groups.Select(g => g.Symbol.RevitId.Value));
        // Trace: the three S1 units share one grid on 4000 x 2000. That gives 3 columns of 1333.3,
        // with centres at x 666.7, 2000 and 3333.3 and y 1000. The two symbol-10 units take the
        // first two points, at 2400 for the 天吊 type.
        Assert.Equal([(666.7, 1000.0, (double?)2400.0), (2000.0, 1000.0, 2400.0)], groups[0].Locations.Select(l => Xyz(l.Coordinate)));
        // The symbol-20 unit gets the third point, x 3333.3, which the predicate puts outside. It
        // is placed at the space coordinate (5000, 5000), with height 0 for 床置.
        Assert.Equal([(5000.0, 5000.0, (double?)0.0)], groups[1].Locations.Select(l => Xyz(l.Coordinate)));
        Assert.All(groups.SelectMany(g => g.Locations), l => Assert.Same(floor, l.Floor));
        var maps = groups[0].InstanceValueMap;
        // There is one map per instance, in plot order. The first holds only the FamilyInstance
        // value; the second holds NullVO under the same id, because that plot gave no value.
        Assert.Equal(new TextVO("A-1"), maps[0][900]);
        Assert.Single(maps[0].ValueMap);
        Assert.IsType<NullVO>(maps[1][900]);
        Assert.Empty(factory.CreateBySpace(SpaceEntity.Null));
    }

    [Fact]
    public void CreateByFloor_TakesTheFloorsInstancesOnAFiveColumnGrid()
    {
        var plots = Enumerable.Range(0, 7).Select(_ => new PlotInstanceDto("g", 10, InstallationType.床置, "", "L1", [])).ToList();
        plots.Add(new PlotInstanceDto("g", 10, InstallationType.床置, "", "L2", []));
        // Seven plots are on L1 and one is on L2. Only the seven on L1 are placed, all in one
        // group because they share symbol 10.
        var groups = Factory(plots, _ => true, P.Symbol(10, "A")).CreateByFloor(new FloorEntity(1, "L1", "1F"));

        var locations = Assert.Single(groups).Locations;
        Assert.Equal(7, locations.Count);
        // On five columns, index 6 is the second cell of the second row, which gives equal X and
        // Y.
        Assert.Equal((4600.0, 4600.0, (double?)0.0), Xyz(locations[6].Coordinate));
    }

    [Theory]
    [InlineData(InstallationType.床置, 0)]
    [InlineData(InstallationType.天埋, 2700)]
    [InlineData(InstallationType.その他, 0)]
    public void HostOffset_FollowsTheOptionBaseSurface(InstallationType type, double expectedMm)
    {
        // With the default options, 床置 and その他 sit at 0 and 天埋 sits at the full 2700 mm height.
        Assert.Equal(expectedMm, new HostOffsetCalculator(new Options()).CalculateHostOffset(type, P.Mm(2700)).InMillimeters);
    }

    [Fact]
    public void HostOffset_TypeWithoutOptionEntry_Throws()
    {
        // None has no entry in the default offsets, so the lookup throws.
        Assert.Throws<InvalidOperationException>(() => new HostOffsetCalculator(new Options()).CalculateHostOffset(InstallationType.None, P.Mm(2700)));
    }

    [Theory]
    // 6 on 2000x1000: 3 columns x 2 rows, filled row by row.
    [InlineData(2000, 1000, 6, "333.3,250;1000,250;1666.7,250;333.3,750;1000,750;1666.7,750")]
    // Taller than wide: filled column by column.
    [InlineData(1000, 2000, 6, "250,333.3;250,1000;250,1666.7;750,333.3;750,1000;750,1666.7")]
    // A zero length puts every unit on one line.
    [InlineData(0, 900, 3, "0,150;0,450;0,750")]
    [InlineData(1000, 1000, 0, "")]
    public void DistributeXYEvenly_PutsUnitsAtCellCentresFromTheBasePoint(int x, int y, int count, string expected)
    {
        var basePoint = new Coordinate(P.Mm(100), P.Mm(200), P.Mm(3000));
        // Trace for the first case: 6 units on 2000 x 1000 make 3 x 2 cells of 666.7 x 500, so
        // centres lie at x 333.3, 1000 and 1666.7 and y 250 and 750 from the base point. Z comes
        // out null even though the base point has one.
        var points = CoordinateDistributor.DistributeXYEvenly(basePoint, new Rectangle(x, y), count);

        // Subtracting the base point (100, 200) makes the expected values offsets within the
        // rectangle.
        Assert.Equal(expected, string.Join(";", points.Select(p => $"{Math.Round(p.X.InMillimeters - 100, 1)},{Math.Round(p.Y.InMillimeters - 200, 1)}")));
        Assert.All(points, p => Assert.Null(p.Z));
    }

    [Fact]
    public void DistributeXYEvenly_KeepsEveryUnitInsideALongNarrowRectangle()
    {
        // 14 units on 8000x1000: the rounded grid (11 x 1) with one more column still has too few cells.
        var points = CoordinateDistributor.DistributeXYEvenly(new Coordinate(P.Mm(0), P.Mm(0), P.Mm(0)), new Rectangle(8000, 1000), 14);

        // Only the count and the bounds are checked here, not the exact grid positions.
        Assert.Equal(14, points.Count);
        Assert.All(points, p => Assert.InRange(p.X.InMillimeters, 0, 8000));
        Assert.All(points, p => Assert.InRange(p.Y.InMillimeters, 0, 1000));
    }
}
