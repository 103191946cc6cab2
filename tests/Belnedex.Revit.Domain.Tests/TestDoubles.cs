/*
 * In-memory versions of the domain's finders, query and repositories, plus P, a set of builders
 * for definitions, parameters, symbols and millimetre dimensions. Each class answers from the list
 * or delegate it was built with and keeps no other state. Finder methods the tests don't call
 * throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Logics;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.Services.Queries;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Tests;

// In-memory stand-ins for the finders and repositories the Revit side supplies.
internal static class P
{
    /// <summary>
    /// The definition is named "p" plus the id, so Def(7) is "p7"; the type defaults to Number.
    /// </summary>
    public static Definition Def(long id, DomainParamDataType type = DomainParamDataType.Number) => new(DElementId.Create(id), "p" + id, "", type);

    /// <summary>
    /// Both the definition id and the BIPKey come from key. revitId (default -1) is the parameter's
    /// own element id.
    /// </summary>
    public static DBuiltInParameter Bip(long key, ValueObjectBase value, long revitId = -1, AddMode mode = AddMode.FamilySymbol)
        => new(DElementId.Create(revitId), Def(key), ParameterTypeInfo.Create(new BIPKey(key), null, "p" + key), value, mode);

    /// <summary>
    /// Shared parameters carry BIPKey.Default and the guid. A def passed in replaces the one built
    /// from defId.
    /// </summary>
    public static DSharedParameter Shared(string guid, long defId, ValueObjectBase value, long revitId = -1, AddMode mode = AddMode.FamilySymbol, Definition? def = null)
        => new(DElementId.Create(revitId), def ?? Def(defId), ParameterTypeInfo.Create(BIPKey.Default, guid, "p" + defId), value, mode);

    public static FamilySymbolEntity Symbol(long id, string name, params DParameter[] parameters)
    {
        var symbol = new FamilySymbolEntity(DElementId.Create(id), name, FamilyEntity.Null);
        symbol.Parameters.AddRange(parameters);
        return symbol;
    }

    public static Dimension Mm(double v) => new(v, DimensionUnit.Millimeter);
}

internal class Query(List<PlotInstanceDto> items) : IPlotInstancesQuery
{
    /// <summary>
    /// Matches InstallationSpaceUid exactly, so plots with an empty uid come back only from the
    /// parameterless overload.
    /// </summary>
    public IReadOnlyCollection<PlotInstanceDto> GetPlotInstances(string installtionUid) => items.Where(x => x.InstallationSpaceUid == installtionUid).ToList();
    public IReadOnlyCollection<PlotInstanceDto> GetPlotInstances() => items;
}

internal class SymbolFinder(params FamilySymbolEntity[] symbols) : IFamilySymbolFinder
{
    /// <summary>
    /// Single throws when no symbol or more than one has the id, so each referenced symbol must be
    /// passed exactly once.
    /// </summary>
    public FamilySymbolEntity FindById(long revitId) => symbols.Single(s => s.RevitId.Value == revitId);
    public IReadOnlyCollection<FamilySymbolEntity> FindAll(FamilyEntity family) => throw new NotImplementedException();
    public FamilySymbolEntity Find(FamilyEntity family, IFamilySymbolEqualSelector selector) => throw new NotImplementedException();
    public FamilySymbolEntity FindAny(FamilyEntity family) => throw new NotImplementedException();
    public FamilySymbolEntity FindClosest(FamilyEntity family, IFamilySymbolEqualSelector selector, out MatchLevel matchLevel) => throw new NotImplementedException();
}

internal class InSpace(Func<Coordinate, bool> inside) : IPointsOutofSpaceGetter
{
    /// <summary>
    /// The space is ignored and the predicate alone decides, which lets a test mark points as
    /// outside by their coordinates.
    /// </summary>
    public bool IsPointInSpace(Coordinate coordinate, SpaceEntity space) => inside(coordinate);
}

internal class DefRepo(Func<ParameterDto, Definition?> find) : IParamDefinitionRepository
{
    /// <summary>
    /// The ! only silences the nullable warning, so a delegate that returns null hands null on to
    /// the caller.
    /// </summary>
    public Definition Find(ParameterDto dto) => find(dto)!;
}

internal class KeyFactory : IBIPKeyFactory
{
    /// <summary>
    /// Reads the member name as a long, so a name that is not a number throws FormatException.
    /// </summary>
    public BIPKey Create(string memberName) => new(long.Parse(memberName));
}

internal class Options : IOptionEntityRepository
{
    /// <summary>
    /// Each Find returns a new entity with the default offsets. Save discards its argument, so
    /// saved options are never read back.
    /// </summary>
    public OptionEntity Find() => new(InstallationOffsetCollection.CreateDefault());
    public void Save(OptionEntity option) { }
}
