/*
 * Plans where family instances are placed and which instance parameter values they get.
 * CreateBySpace reads the plot instances queued for a space and computes one XY point per instance
 * across the whole space. It then groups the instances by family symbol and gives each group the
 * next consecutive slice of points. Z comes from the host offset for the installation type and the
 * space's ceiling height. Each instance's parameter DTOs are turned into DParameters, kept only
 * when their add mode is FamilyInstance, and run through a visitor over the family symbol to build
 * one value map per instance. CreateByFloor follows the same flow, but uses a fixed grid and Z of
 * zero.
 */
#nullable enable


using Belnedex.Revit.Domain.Community;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.Services.Queries;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Services.FamilyInstance;

/// <summary>
/// FamilySymbolPlotGroupを生成するクラス
/// </summary>
public class SymbolPlotGroupFactory
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="familySymbolFinder"></param>
    /// <param name="plotInstancesQuery"></param>
    /// <param name="hostOffsetCalculator"></param>
    /// <param name="pointsOutofSpaceGetter"></param>
    /// <param name="parameterFactory"></param>
    /// <param name="onError">シンボルにないインスタンスパラメータの通知先</param>
    public SymbolPlotGroupFactory(
        IFamilySymbolFinder familySymbolFinder,
        IPlotInstancesQuery plotInstancesQuery,
        IHostOffsetCalculator hostOffsetCalculator,
        IPointsOutofSpaceGetter pointsOutofSpaceGetter,
        ParameterFactory parameterFactory,
        Action<string>? onError = null)
    {
        // May be null; it is handed unchanged to every InstanceParameterValueMapVisitor.
        _onError = onError;
        _familySymbolFinder = familySymbolFinder;
        _plotInstancesQuery = plotInstancesQuery;
        _hostOffsetCalculator = hostOffsetCalculator;
        _pointsOutofSpaceGetter = pointsOutofSpaceGetter;
        _parameterFactory = parameterFactory;
    }

    /// <summary>
    /// 指定されたSpaceEntityに基づいて、FamilySymbolPlotGroupのコレクションを生成します。
    /// </summary>
    /// <param name="space">配置先の部屋</param>
    /// <returns>FamilySymbolPlotGroupのコレクション</returns>
    public IReadOnlyCollection<FamilySymbolPlotGroup> CreateBySpace(SpaceEntity space)
    {
        // The Null sentinel space yields an empty list instead of querying.
        if (space == SpaceEntity.Null)
        {
            return new List<FamilySymbolPlotGroup>();
        }

        var plotInstances = _plotInstancesQuery.GetPlotInstances(space.Uid);
        if (plotInstances.Count == 0)
        {
            return new List<FamilySymbolPlotGroup>();
        }

        // Points are computed once for all instances, before grouping, so groups of different
        // symbols spread over one shared layout.
        IList<Coordinate> pointsInSpace = DistributeXYBySpace(space, plotInstances.Count);
        //XYを均等する

        var groups = new List<FamilySymbolPlotGroup>();
        // Offset into pointsInSpace already used by earlier groups. Example: groups of 3 and 2
        // instances take points 0–2 and then 3–4.
        int takenCount = 0;

        foreach (var group in plotInstances.GroupBy(x => x.FamilySymbolId))
        {
            FamilySymbolEntity familySymbol = _familySymbolFinder.FindById(group.Key);
            int itemCount = group.Count();

            var newLocations = new List<LocationEntity>();
            IEnumerable<Coordinate> sliced = pointsInSpace.Skip(takenCount).Take(itemCount);

            // Zip stops at the shorter sequence. If fewer points than instances remain, the extra
            // instances get no location here, but each of them still gets a value map below.
            foreach (var (plotInstance, point) in group.Zip(sliced, (i, p) => (i, p)))
            {
                //Zの計算
                Dimension offset = _hostOffsetCalculator.CalculateHostOffset(plotInstance.InstallationType, space.CeilingHeight);
                // Uses the distributed XY with the computed host offset as Z, placed on the
                // space's floor.
                var newLocation = new LocationEntity(
                    new Coordinate(point.X, point.Y, offset),
                    space.Floor);
                newLocations.Add(newLocation);
            }

            //パラメータ取得
            var map = new List<FamilyInstanceValueMap>();
            foreach (var plot in group)
            {
                // Drops null DTOs and null factory results, then keeps only parameters added per
                // instance. ToHashSet uses reference equality, because DParameter does not
                // override Equals.
                var visitor = new InstanceParameterValueMapVisitor(
                    plot.InstanceParameters
                    .Where(p =>  p is not null)
                    .Select(p => _parameterFactory?.Create(p))
                    .OfType<DParameter>()
                    .Where(p => p.AddMode == AddMode.FamilyInstance)
                    .ToHashSet(), _onError);

                // The value map is read only after Accept has walked the symbol. Per the
                // constructor docs, instance parameters the symbol lacks are reported through
                // onError.
                familySymbol.Accept(visitor);
                // Value maps follow the group's order, which is also the order of newLocations, so
                // index i in both lists refers to the same instance.
                map.Add(visitor.ValueMap);  

            }

            var familySymbolPlot = new FamilySymbolPlotGroup(
                familySymbol,
                newLocations,
                map);

            groups.Add(familySymbolPlot);
            // Moves the offset past this group's points so the next symbol starts at fresh ones.
            takenCount += itemCount;
        }
        return groups;
    }

    /// <summary>
    /// Spreads count points evenly over the space boundary. Any point outside the space is replaced
    /// by the space centre shifted diagonally. The result always has as many points as the
    /// distributor returned.
    /// </summary>
    private IList<Coordinate> DistributeXYBySpace(SpaceEntity space, int count)
    {
        int bonus = 0;
        // Keeps only the centre's X and Y; Z is set later from the host offset.
        Coordinate centerPoint = new Coordinate(space.CenterPoint.X, space.CenterPoint.Y);

        var points = CoordinateDistributor.DistributeXYEvenly(space.BasePoint, space.Boundary, count);
        var result = new List<Coordinate>();

        foreach (var p in points)
        {
            if (_pointsOutofSpaceGetter.IsPointInSpace(p, space))
            {
                result.Add(p);
            }
            else
            {
                //部屋の外部にある場合は部屋の中心点を起点としてずらした点を入れる。
                Coordinate offsetPoint = centerPoint.Shifted(
                    new Dimension(PLOT_DISTANCE_OUT_OF_SPACE * bonus, DimensionUnit.Millimeter),
                    new Dimension(PLOT_DISTANCE_OUT_OF_SPACE * bonus, DimensionUnit.Millimeter));
                // The bonus multiplier grows only for outside points. The first outside point goes
                // on the centre, the second 1000 mm along X and Y, and the third 2000 mm, so
                // replacements do not overlap.
                result.Add(new Coordinate(offsetPoint.X, offsetPoint.Y));
                bonus++;
            }
        }

        return result;
    }

    /// <summary>
    /// Diagonal step, in millimetres, between successive replacement points for outside positions.
    /// </summary>
    private const double PLOT_DISTANCE_OUT_OF_SPACE = 1000;//mm

    private IFamilySymbolFinder _familySymbolFinder;
    private IPlotInstancesQuery _plotInstancesQuery;
    private IHostOffsetCalculator _hostOffsetCalculator;
    private IPointsOutofSpaceGetter _pointsOutofSpaceGetter;
    private ParameterFactory _parameterFactory;
    private Action<string>? _onError;

    /// <summary>
    /// テスト用
    /// </summary>
    /// <param name="floor"></param>
    /// <returns></returns>
    public IReadOnlyCollection<FamilySymbolPlotGroup> CreateByFloor(FloorEntity floor)
    {
        var groups = new List<FamilySymbolPlotGroup>();
        // Keeps only instances whose installation level is this floor.
        var plotInstances = _plotInstancesQuery.GetPlotInstances().Where(x => x.InstallationLevelUid == floor.Uid);
        List<Coordinate> points = new List<Coordinate>();
        for (int i = 0; i < plotInstances.Count(); i++)
        {
            // Lays the points out in rows of 5 with a 4600 mm pitch. Example: i = 7 gives row 1,
            // column 2, which is (9200, 4600) mm.
            int row = i / 5;
            int column = i % 5;
            Coordinate p = new Coordinate(column * 4600, row * 4600, DimensionUnit.Millimeter);
            points.Add(p);
        }

        int takenCount = 0;

        foreach (var group in plotInstances.GroupBy(x => x.FamilySymbolId))
        {
            FamilySymbolEntity familySymbol = _familySymbolFinder.FindById(group.Key);
            int itemCount = group.Count();


            var newLocations = new List<LocationEntity>();
            IEnumerable<Coordinate> sliced = points.Skip(takenCount).Take(itemCount);

            foreach (var (plotInstance, point) in group.Zip(sliced, (i, p) => (i, p)))
            {
                // No host offset here: Z is zero on the given floor.
                var newLocation = new LocationEntity(
                    new Coordinate(point.X, point.Y, Dimension.Zero),
                    floor);
                newLocations.Add(newLocation);
            }

            //パラメータ取得
            var map = new List<FamilyInstanceValueMap>();
            foreach (var plot in group)
            {
                // Same parameter filtering and visitor pass as in CreateBySpace.
                var visitor = new InstanceParameterValueMapVisitor(
                    plot.InstanceParameters.Where(p => p is not null)
                    .Select(p => _parameterFactory?.Create(p))
                    .OfType<DParameter>()
                    .Where(p => p.AddMode == AddMode.FamilyInstance)
                    .ToHashSet(), _onError);

                familySymbol.Accept(visitor);
                map.Add(visitor.ValueMap);
            }

            var familySymbolPlot = new FamilySymbolPlotGroup(
                familySymbol,
                newLocations,
                map);

            groups.Add(familySymbolPlot);
            takenCount += itemCount;
        }
        return groups;
    }
}
