/*
 * Tests the domain's parameter logic against family symbols and families built in code. The
 * visitors are run by calling Accept on a symbol. DetectParameterVisitor compares the symbol with
 * an expected set, queues excess, value-change and missing events, and then dispatches them.
 * InstanceParameterValueMapVisitor collects the values to write on instances.
 * PrepareParameterVisitor passes missing shared parameters to a handler. Selectors match a symbol
 * by name and by values. UnitStringVOMapper turns value and unit text into value objects, and
 * these tests check it with worked conversions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Events;
using Belnedex.Revit.Domain.Events.Parameter;
using Belnedex.Revit.Domain.Logics;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.Shared;
using Belnedex.Revit.Domain.ValueObjects;
using Xunit;

namespace Belnedex.Revit.Domain.Tests;

public class ParameterTests
{
    /// <summary>
    /// Two GUID strings for shared parameters. Some tests give G1 in upper case on one side, which
    /// shows that GUIDs match whatever their case.
    /// </summary>
    private const string G1 = "6d2bb6a0-7a3a-4a55-9a3e-2f1b2c3d4e5f";
    private const string G2 = "0f0e0d0c-0b0a-0908-0706-050403020100";

    [Fact]
    public void DetectParameterVisitor_QueuesExcessChangesAndMissing()
    {
        // -1001 is 2.2 kW here and 2200 W on the symbol, so it is equal. -1002 is 1 m here against
        // 900 mm. G1 changes its text. G2 is not on the symbol at all.
        var expected = new DParameter[]
        {
            P.Bip(-1001, new Capacity(2.2, CapacityUnit.Kilowatt)),
            P.Bip(-1002, new Dimension(1, DimensionUnit.Meter)),
            P.Shared(G1.ToUpperInvariant(), 5, new TextVO("new")),
            P.Shared(G2, 6, new NumberVO(1)),
        };
        // -1003 and the shared parameter with the 1111… GUID are on the symbol but not expected.
        var symbol = P.Symbol(1, "A",
            P.Bip(-1001, new Capacity(2200, CapacityUnit.Watt)),  // same value in other units
            P.Bip(-1002, new Dimension(900, DimensionUnit.Millimeter)),
            P.Bip(-1003, new NumberVO(3)),
            P.Shared(G1, 5, new TextVO("old")),
            P.Shared("11111111-2222-3333-4444-555555555555", 7, new NumberVO(0)));
        var visitor = new DetectParameterVisitor(expected);

        symbol.Accept(visitor);
        visitor.CheckForMissingParameters();
        var events = visitor.GetPendingEvents();

        // Single with a predicate means only the built-in -1003 gives an excess event, so the
        // unexpected shared parameter with the 1111… GUID raises none.
        var excess = Assert.IsType<ParameterExcessFoundEventArgs>(Assert.Single(events, e => e is ParameterExcessFoundEventArgs));
        Assert.Equal(new NumberVO(3), excess.VO);
        var changes = events.OfType<ParameterValueChangingEventArgs>().ToList();
        // The new dimension comes in the symbol's unit: 1 m becomes 1000 mm. The capacity gives no
        // change event because 2.2 kW equals 2200 W.
        Assert.Equal([new Dimension(1000, DimensionUnit.Millimeter), new TextVO("new")], changes.Select(c => c.VO));
        var missing = Assert.Single(events.OfType<ParameterNotExistsEventArgs>());
        Assert.Equal(ParameterTypeInfo.Create(BIPKey.Default, G2, "other name"), missing.KeyTypeInfo);
        // DispatchEvents gives back the same symbol instance it was passed.
        Assert.Same(symbol, visitor.DispatchEvents(symbol));
    }

    [Fact]
    public void DetectParameterVisitor_MissingBuiltIn_Throws()
    {
        // A missing built-in parameter makes CheckForMissingParameters throw. A missing shared
        // parameter, like G2 above, is queued as an event instead.
        var visitor = new DetectParameterVisitor([P.Bip(-1001, new NumberVO(1))]);
        P.Symbol(1, "A").Accept(visitor);
        Assert.Throws<InvalidOperationException>(visitor.CheckForMissingParameters);
    }

    [Theory]
    [InlineData("type-a", 2.2, true)]
    [InlineData("TYPE-A", 2.2, true)]
    [InlineData("type-a", 3.0, false)]
    [InlineData("type-b", 2.2, false)]
    public void TypeParametersEqualSelector_NeedsNameAndNoValueChange(string symbolName, double kw, bool equal)
    {
        // The extra -1005 on the symbol does not stop a match.
        var symbol = P.Symbol(1, symbolName, P.Bip(-1001, new Capacity(kw, CapacityUnit.Kilowatt)), P.Bip(-1005, new NumberVO(9)));
        var selector = new TypeParametersEqualSelector("Type-A", [P.Bip(-1001, new Capacity(2200, CapacityUnit.Watt))]);

        // Names match whatever their case ("TYPE-A" matches "Type-A"). The 2.2 kW case matches
        // 2200 W, while 3.0 kW is a value change and so gives false.
        Assert.Equal(equal, selector.Equals(symbol));
        // The name-only selector ignores values, so it matches whenever the name matches.
        Assert.Equal(symbolName != "type-b", new FamilySymbolNameEqualSelector("Type-A").Equals(symbol));
        Assert.False(selector.Equals(null));
    }

    [Fact]
    public void InstanceParameterValueMapVisitor_MapsSymbolIdsToExpectedInstanceValues()
    {
        var virtualDef = new VirtualDefinition("v", "", DomainParamDataType.String);
        var expected = new HashSet<DParameter>
        {
            P.Shared(G1, 5, new TextVO("A-1"), mode: AddMode.FamilyInstance),
            P.Bip(-1001, new NumberVO(2), mode: AddMode.FamilyInstance),
            P.Shared(G2, 6, new NumberVO(3), mode: AddMode.FamilySymbol),
            P.Shared(G2, 8, new NumberVO(4), mode: AddMode.FamilyInstance, def: virtualDef),
        };
        var errors = new List<string>();
        var visitor = new InstanceParameterValueMapVisitor(expected, errors.Add);

        // Definition 5 is on the symbol; definition 6 is a type parameter; -1001 is visited as a shared one.
        P.Symbol(1, "A", P.Shared(G1, 5, new NullVO(), revitId: 900), P.Shared(G2, 6, new NullVO(), revitId: 901), P.Shared(G2, -1001, new NullVO(), revitId: 902))
            .Accept(visitor);

        // Only Revit id 900 gets a value. 901 belongs to a FamilySymbol-mode parameter, and 902 is
        // a shared entry rather than the built-in -1001. Definition 8 is not on the symbol and
        // adds neither an entry nor, as Single below shows, an error.
        Assert.Equal(new Dictionary<long, ValueObjectBase> { [900] = new TextVO("A-1") }, visitor.ValueMap.ValueMap);
        // The built-in -1001 is not on the symbol, and is reported.
        Assert.StartsWith("セット対象のパラメータがシンボルにない", Assert.Single(errors));
    }

    [Theory]
    [InlineData("2.2", "kW", DomainParamDataType.Capacity, "Watt", 2200)]
    [InlineData("500", "W", DomainParamDataType.Capacity, "Kilowatt", 0.5)]
    [InlineData("1200", "m3\\/h", DomainParamDataType.FlowVolume, "CubicMetersPerMinute", 20)]
    [InlineData("50", "Hz", DomainParamDataType.Frequency, "Hertz", 50)]
    [InlineData("2", "MHz", DomainParamDataType.Frequency, "Kilohertz", 2000)]
    [InlineData("200", "V", DomainParamDataType.Voltage, "Kilovolt", 0.2)]
    [InlineData("1500", "mm", DomainParamDataType.Dimension, "Meter", 1.5)]
    [InlineData("12", "kg", DomainParamDataType.Weight, "Gram", 12000)]
    public void UnitStringVOMapper_ConvertsUnitTextToItsValueObject(string value, string unit, DomainParamDataType type, string toUnit, double expected)
    {
        // dynamic calls GetValueInUnit on whatever value-object type comes back. For example, 1200
        // m3/h is 1200 / 60 = 20 m3/min, 2 MHz is 2000 kHz, and 1500 mm is 1.5 m.
        dynamic vo = UnitStringVOMapper.Convert(new ParameterDto { Value = value, Unit = unit }, type);
        // The values are compared to 9 decimal places.
        Assert.Equal(expected, (double)vo.GetValueInUnit(toUnit), 9);
    }

    [Fact]
    public void UnitStringVOMapper_OtherTypesAndUnits()
    {
        ValueObjectBase Convert(string value, string unit, DomainParamDataType type) => UnitStringVOMapper.Convert(new ParameterDto { Value = value, Unit = unit }, type);

        Assert.Equal(new TextVO(""), Convert("", "", DomainParamDataType.String));
        // A blank value gives NullVO even when a unit is present. A temperature gives a plain
        // NumberVO, and the ℃ is dropped.
        Assert.Equal(new NullVO(), Convert(" ", "kW", DomainParamDataType.Capacity));
        Assert.Equal(new NumberVO(3.5), Convert("3.5", "", DomainParamDataType.Number));
        Assert.Equal(new Percent(80), Convert("80", "%", DomainParamDataType.Percent));
        Assert.Equal(new NumberVO(26), Convert("26", "℃", DomainParamDataType.Temperature));
        // A unit that does not fit the data type throws. Units are matched case-sensitively, so
        // "kw" is refused where "kW" is accepted.
        Assert.Throws<NotSupportedException>(() => Convert("1", "kW", DomainParamDataType.Dimension));
        Assert.Throws<NotSupportedException>(() => Convert("1", "kw", DomainParamDataType.Capacity));
    }

    [Theory]
    [InlineData("mm", UnitTypeKeys.Millimeters)]
    [InlineData("m2K/W", UnitTypeKeys.SquareMeterKelvinsPerWatt)]
    [InlineData("", UnitTypeKeys.None)]
    [InlineData("t", UnitTypeKeys.None)]
    public void UnitStringVOMapper_ToUnitTypeKey_ByDisplayName(string unit, UnitTypeKeys expected)
    {
        // The method name is spelled as the mapper declares it. Display names it does not know,
        // such as "t", give UnitTypeKeys.None rather than throwing.
        Assert.Equal(expected, UnitStringVOMapper.ToUnitTypeKye(new ParameterDto { Unit = unit }));
    }

    [Fact]
    public void PrepareParameterVisitor_HandsOnlyMissingSharedParametersToTheHandler()
    {
        var missing = P.Shared(G2, 6, new NullVO());
        // G1 is on the symbol, given in upper case there. G2 and the built-in -1001 are not on the
        // symbol.
        var visitor = new PrepareParameterVisitor(new HashSet<DParameter> { P.Shared(G1, 5, new NullVO()), missing, P.Bip(-1001, new NullVO()) });
        P.Symbol(1, "A", P.Shared(G1.ToUpperInvariant(), 5, new TextVO("x"))).Accept(visitor);
        var handler = new Handler();
        var family = new FamilyEntity(DElementId.Create(3), FamilyName.Create("F"));

        // With no handler set, DispatchEvents returns the family it was given.
        Assert.Same(family, visitor.DispatchEvents(family));
        visitor.NeededParameterHandler = handler;

        Assert.Same(Handler.Result, visitor.DispatchEvents(family));
        // Only G2 reaches the handler: the missing built-in -1001 is not handed over, and G1
        // matched despite its case.
        Assert.Equal([missing], handler.Received);
    }

    /// <summary>
    /// Records the set it receives and returns a fixed family, so the test can see that dispatch
    /// returns the handler's result.
    /// </summary>
    private class Handler : INeededParameterHandler
    {
        public static readonly FamilyEntity Result = new(DElementId.Create(4), FamilyName.Create("F"));
        public ISet<DSharedParameter>? Received;
        public FamilyEntity Handle(object sender, ISet<DSharedParameter> neededParameters) { Received = neededParameters; return Result; }
    }
}
