/*
 * Builds a Revit spatial element's location, level height, area and a flat extruded solid from its
 * boundary loops, optionally moved by a transform. The constructor gathers the boundary curves,
 * drops each one to Z = 0 and passes the loops to CreateSolid. CreateSolid bridges gaps between
 * consecutive curves, closes each loop and extrudes it. Failures are recorded as a code in
 * ErroNumber instead of being thrown, and Solid and BoundingBox then stay null.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace SyraNex.Features.AreaNameSet;

public class SpatialData
{
    /// <summary>
    /// Gaps between curve ends longer than this, in Revit's internal feet, get a bridging line;
    /// shorter gaps count as closed.
    /// </summary>
    public const double Tolrerance = 0.0001;  // 閉じているチェックは0.0001フィート（0.03mm）まで認める

    public Document Document { get; }
    public ElementId ElementId { get; } = ElementId.InvalidElementId;
    public BoundingBoxXYZ BoundingBox { get; }
    public Solid Solid { get; }
    public XYZ position { get; }
    public double LevelHeight { get; }
    public double Area { get; }

    /// <summary>
    /// 0 on success, 1 if a bridging line could not be created, 2 if the extrusion failed, 3 if no
    /// curves came in, 4 if the element has no point location.
    /// </summary>
    public int ErroNumber { get; }

    public SpatialData(SpatialElement element, Transform transform)
    {
        ElementId = element.Id;
        Document = element.Document;
        int errorNumber = 0;
        if (element.Location is LocationPoint location)
        {
            position = location.Point;
            LevelHeight = element.Level.ProjectElevation;
            if (transform != null)
            {
                position = transform.OfPoint(position);
                // Only the Z of the transformed point is kept, so a transform that lifts by 2
                // turns a level elevation of 10 into 12.
                LevelHeight = transform.OfPoint(new XYZ(0, 0, LevelHeight)).Z;
            }
            var options = new SpatialElementBoundaryOptions();
            options.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Center;
            options.StoreFreeBoundaryFaces = true;
            var boundaries = element.GetBoundarySegments(options);
            var controusList = new List<List<Curve>>();
            foreach (var boundary in boundaries)
            {
                var curves = new List<Curve>();
                foreach (var segment in boundary)
                {
                    var curve = segment.GetCurve();
                    if (transform != null)
                    {
                        curve = curve.CreateTransformed(transform);
                    }
                    var loc = curve.GetEndPoint(0);
                    // Each segment is dropped by its own start Z onto Z = 0, so a segment starting
                    // at Z 3.5 is shifted by -3.5.
                    var t = Transform.CreateTranslation(XYZ.BasisZ * (loc.Z * -1));
                    curves.Add(curve.CreateTransformed(t));
                }
                controusList.Add(curves);
            }
            Solid = CreateSolid(controusList, 0, XYZ.BasisZ, ref errorNumber);
            if (Solid != null)
            {
                // GetBoundingBox gives Min and Max in the box's own frame, so both corners are
                // mapped through its Transform into model coordinates.
                var bbx = Solid.GetBoundingBox();
                BoundingBox = new BoundingBoxXYZ();
                BoundingBox.Min = bbx.Transform.OfPoint(bbx.Min);
                BoundingBox.Max = bbx.Transform.OfPoint(bbx.Max);
            }
            Area = element.Area;
        }
        else
        {
            errorNumber = 4;
        }
        ErroNumber = errorNumber;
    }

    /// <summary>
    /// Bridged loops are extruded along direction, using its length as the height; an errorNumber
    /// that is already nonzero on entry skips the extrusion and returns null.
    /// </summary>
    public static Solid CreateSolid(List<List<Curve>> curvesList, double bottom, XYZ direction, ref int errorNumber)
    {
        Solid solid = null;
        var controusList = new List<List<Curve>>();
        foreach (var curves in curvesList)
        {
            var newcurve = new List<Curve>();
            foreach (var curve in curves)
            {
                if (0 < newcurve.Count)
                {
                    var end = newcurve.LastOrDefault();
                    // A gap of 0.002 ft exceeds Tolrerance, so a straight line from the previous
                    // curve's end to this curve's start is inserted before the curve.
                    if (Tolrerance < end.GetEndPoint(1).DistanceTo(curve.GetEndPoint(0)))
                    {

                        try
                        {
                            newcurve.Add(Line.CreateBound(end.GetEndPoint(1), curve.GetEndPoint(0)));
                        }
                        catch
                        {
                            errorNumber = 1;
                        }
                    }
                }
                newcurve.Add(curve);
            }
            if (newcurve.Any())
            {
                var start = newcurve.LastOrDefault();
                if (Tolrerance < start.GetEndPoint(1).DistanceTo(newcurve[0].GetEndPoint(0)))
                {
                    try
                    {
                        newcurve.Add(Line.CreateBound(start.GetEndPoint(1), newcurve[0].GetEndPoint(0)));
                    }
                    catch
                    {
                        errorNumber = 1;
                    }
                }
            }
            controusList.Add(newcurve);
        }
        if (0 == errorNumber)
        {
            if (0 < curvesList.Count && 0 < curvesList[0].Count)
            {
                // Moves the start of the first original curve to Z = bottom; the constructor's
                // flattened curves already sit at 0, so with bottom 0 this moves nothing.
                var t = Transform.CreateTranslation(XYZ.BasisZ * (curvesList[0][0].GetEndPoint(0).Z * -1 + bottom));
                try
                {
                    var curveLoop = new List<CurveLoop>();
                    foreach (var curve in controusList)
                    {
                        var contour = new CurveLoop();
                        curve.ForEach(x => contour.Append(x.CreateTransformed(t)));
                        curveLoop.Add(contour);
                    }
                    solid = GeometryCreationUtilities.CreateExtrusionGeometry(curveLoop, direction.Normalize(), direction.GetLength());
                }
                catch
                {
                    errorNumber = 2;
                }
            }
            else
            {
                errorNumber = 3;
            }
        }

        return solid;
    }
}
