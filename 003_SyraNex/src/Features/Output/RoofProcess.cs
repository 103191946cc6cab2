/*
 * Exports a Revit roof. For a footprint roof, each sketch profile is ordered into a closed curve
 * loop and extruded into a thin test solid. The profiles are then sorted into nesting levels,
 * outermost first, by bounding-box containment and by probing each profile's points against the
 * other solids. Each profile becomes a BoundaryProcess tagged with its level, oriented
 * counterclockwise on outer levels and clockwise on holes, or is exported unsorted when the
 * sorting cannot finish. For every roof the solid faces are exported, falling back to non-visible
 * geometry when the visible geometry gives none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyraNex.Features.Output
{
    public class RoofProcess : Roof
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public RoofProcess()
        {
        }
        public RoofProcess(Autodesk.Revit.DB.RoofBase roof)
        {
            ElementBaseProcess.ElementBaseSet(this, roof, true);

            var footPrintRoof = roof as Autodesk.Revit.DB.FootPrintRoof;
            if (footPrintRoof != null)
            {
                // The three dictionaries are keyed by profile. A profile gets a curve loop only if
                // its curves form a planar loop, and gets a solid and a box only if the extrusion
                // then succeeds.
                var processModelCurves = new System.Collections.Generic.List<Autodesk.Revit.DB.ModelCurveArray>();
                var solids = new System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ModelCurveArray, Autodesk.Revit.DB.Solid>();
                var bboxs = new System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ModelCurveArray, Autodesk.Revit.DB.BoundingBoxXYZ>();
                var curveLoops = new System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ModelCurveArray, Autodesk.Revit.DB.CurveLoop>();
                foreach (Autodesk.Revit.DB.ModelCurveArray modelCurve in footPrintRoof.GetProfiles())
                {
                    processModelCurves.Add(modelCurve);

                    var curves = new System.Collections.Generic.List<Autodesk.Revit.DB.Curve>();
                    // The curves of a profile may be stored in any direction, so they are put into
                    // a head-to-tail chain before CurveLoop.Create, which needs contiguous curves.
                    var prevCurve = modelCurve[0].GeometryCurve;
                    if (prevCurve.IsBound)
                    {
                        var curve = modelCurve[1].GeometryCurve;
                        // If the first curve's start touches either end of the second curve, the
                        // chain must leave from the first curve's other end, so that curve is
                        // reversed. Example: the first curve runs A→B and the second runs A→C. A
                        // touches, so the first curve becomes B→A and leads into A→C.
                        if (prevCurve.GetEndPoint(0).DistanceTo(curve.GetEndPoint(0)) < 0.001 ||
                            prevCurve.GetEndPoint(0).DistanceTo(curve.GetEndPoint(1)) < 0.001)
                        {
                            prevCurve = prevCurve.CreateReversed();
                        }
                        curves.Add(prevCurve);
                        for (var i = 1; i < modelCurve.Size; i++)
                        {
                            curve = modelCurve[i].GeometryCurve;
                            // Each following curve is reversed when its end, rather than its
                            // start, meets the end of the previous curve within 0.001.
                            if (prevCurve.GetEndPoint(1).DistanceTo(curve.GetEndPoint(1)) < 0.001)
                            {
                                curve = curve.CreateReversed();
                            }
                            curves.Add(curve);
                            prevCurve = curve;
                        }
                    }
                    else if (prevCurve.GetType() == typeof(Autodesk.Revit.DB.Arc) ||
                        prevCurve.GetType() == typeof(Autodesk.Revit.DB.Ellipse))
                    {
                        // An unbound first curve of arc or ellipse type is a full closed curve. It
                        // is split into two bound halves over 0 to π and π to 2π; any other
                        // unbound curve leaves the list empty, so the profile gets no solid.
                        var curve = prevCurve.Clone();
                        curve.MakeBound(0.0f, Math.PI);
                        curves.Add(curve);
                        curve = prevCurve.Clone();
                        curve.MakeBound(Math.PI, Math.PI * 2.0f);
                        curves.Add(curve);
                    }

                    if (0 < curves.Count)
                    {
                        Autodesk.Revit.DB.CurveLoop curveLoop = null;
                        // CurveLoop.Create throws when the curves do not join; the profile then
                        // has no curve loop, solid or box.
                        try
                        {
                            curveLoop = Autodesk.Revit.DB.CurveLoop.Create(curves);
                        }
                        catch(Exception ex)
                        {
                            var message = ex.Message;
                        }
                        if ((curveLoop != null) && curveLoop.HasPlane())
                        {
                            var solid = (Autodesk.Revit.DB.Solid)null;
                            Autodesk.Revit.DB.XYZ normal = curveLoop.GetPlane().Normal;
                            curveLoops.Add(modelCurve, curveLoop);
                            // The loop is extruded 1.0 unit along its own plane normal. The solid
                            // is used only to test whether other profiles lie inside this one.
                            solid = Autodesk.Revit.DB.GeometryCreationUtilities.CreateExtrusionGeometry(new System.Collections.Generic.List<Autodesk.Revit.DB.CurveLoop>() { curveLoop }, normal, 1.0);
                            if (null != solid)
                            {
                                solids.Add(modelCurve, solid);
                                bboxs.Add(modelCurve, solid.GetBoundingBox());
                            }
                        }
                    }
                }

                // Nesting is worked out only if every profile produced a solid; otherwise no
                // boundaries are exported for this roof.
                if (processModelCurves.Count == solids.Count)
                {
                    // convertedList is a working copy, and each nesting level is removed from it
                    // as it is found.
                    var convertedList = processModelCurves.ConvertAll(x => x);

                    var loops = new System.Collections.Generic.List<System.Collections.Generic.List<Autodesk.Revit.DB.ModelCurveArray>>();
                    // Each pass collects the profiles not enclosed by any other remaining profile.
                    // For an outline, a hole and an island inside that hole, the passes give
                    // [outline], [hole], [island].
                    while (0 < convertedList.Count)
                    {
                        var sameLoop = new System.Collections.Generic.List<Autodesk.Revit.DB.ModelCurveArray>();

                        foreach (var modelCurve in convertedList)
                        {
                            var normal = curveLoops[modelCurve].GetPlane().Normal;
                            var lines = new System.Collections.Generic.List<Autodesk.Revit.DB.Line>();
                            foreach (var curve in modelCurve)
                            {
                                foreach (var point in ((Autodesk.Revit.DB.ModelCurve)curve).GeometryCurve.Tessellate())
                                {
                                    // Each tessellated point becomes a line from 2 units above to
                                    // 2 units below the profile's plane. The line crosses the thin
                                    // extrusion of any profile that lies around that point.
                                    lines.Add(Autodesk.Revit.DB.Line.CreateBound(point + normal * 2, point + normal * (-2.0f)));
                                }
                            }

                            var bbox = bboxs[modelCurve];

                            var outer = true;
                            foreach (Autodesk.Revit.DB.ModelCurveArray inner in convertedList)
                            {
                                if (modelCurve != inner)
                                {
                                    var bboxI = bboxs[inner];
                                    // Strict bounding-box containment in X and Y is a quick test
                                    // that this profile lies inside the other one; equal extents
                                    // do not count.
                                    if ((bboxI.Min.X < bbox.Min.X) && (bboxI.Max.X > bbox.Max.X) &&
                                        (bboxI.Min.Y < bbox.Min.Y) && (bboxI.Max.Y > bbox.Max.Y))
                                    {
                                        outer = false;
                                        break;
                                    }

                                    foreach (var line in lines)
                                    {
                                        var solid = solids[inner];
                                        var intersectionOptions = new Autodesk.Revit.DB.SolidCurveIntersectionOptions();
                                        intersectionOptions.ResultType = Autodesk.Revit.DB.SolidCurveIntersectionMode.CurveSegmentsInside;
                                        // If any probe line has a segment inside another profile's
                                        // solid, that point lies within the other profile, so this
                                        // profile is not outermost.
                                        var intersect = solid.IntersectWithCurve(line, intersectionOptions);
                                        if (0 < intersect.SegmentCount)
                                        {
                                            outer = false;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (outer)
                            {
                                sameLoop.Add(modelCurve);
                            }
                        }

                        // A pass with no outer profile cannot make progress, so the nesting result
                        // is dropped and the unsorted export below is used.
                        if (sameLoop.Count == 0)
                        {
                            loops.Clear();
                            break;
                        }
                        else
                        {
                            sameLoop.ForEach(x => { convertedList.Remove(x); });
                            loops.Add(sameLoop);
                        }
                    }

                    if (0 < loops.Count)
                    {
                        // Direction is judged about the world Z axis. outer starts true for level
                        // 0 and flips at each level, while order numbers the levels 0, 1, 2.
                        var normal = Autodesk.Revit.DB.XYZ.BasisZ;
                        bool outer = true;
                        var order = 0;
                        foreach (var outers in loops)
                        {
                            foreach (var modelCurveArray in outers)
                            {
                                bool doReverse = false;
                                bool counterCurve = false;
                                var curveLoop = curveLoops[modelCurveArray];
                                // A profile is reversed when its loop direction disagrees with its
                                // level: counterclockwise is wanted on outer levels and clockwise
                                // on holes.
                                if (outer != curveLoop.IsCounterclockwise(normal))
                                {
                                    doReverse = true;
                                }
                                // A profile counts as one closed curve when it has one model
                                // curve, or two entries that share an element id. Only an unbound
                                // arc or ellipse among these can set counterCurve.
                                if ((modelCurveArray.Size == 1) ||
                                    ((modelCurveArray.Size == 2) && (modelCurveArray[0].Id == modelCurveArray[1].Id)))
                                {
                                    var counter = false;
                                    var curve = modelCurveArray[0].GeometryCurve;
                                    if (!curve.IsBound)
                                    {
                                        if (curve is Autodesk.Revit.DB.Arc arc)
                                        {
                                            // A negative normal Z marks the curve as clockwise
                                            // seen from above. counterCurve is set when that
                                            // direction is opposite to the one wanted for the
                                            // level, for example a clockwise circle on an outer
                                            // level. Reordering a one-curve array changes nothing,
                                            // so the flag is passed to BoundaryProcess.
                                            if (arc.Normal.Z < 0.0)
                                            {
                                                counter = true;
                                            }
                                        }
                                        else if (curve is Autodesk.Revit.DB.Ellipse ellipse)
                                        {
                                            if (ellipse.Normal.Z < 0.0)
                                            {
                                                counter = true;
                                            }
                                        }
                                        if (outer == counter)
                                        {
                                            counterCurve = true;
                                        }
                                    }
                                }

                                var process = (Autodesk.Revit.DB.ModelCurveArray)null;
                                if (!doReverse)
                                {
                                    process = modelCurveArray;
                                }
                                else
                                {
                                    // The reversed copy lists the model curves in opposite order,
                                    // but each curve keeps its own direction.
                                    process = new Autodesk.Revit.DB.ModelCurveArray();
                                    foreach (Autodesk.Revit.DB.ModelCurve curve in modelCurveArray)
                                    {
                                        process.Insert(curve, 0);
                                    }
                                }
                                Boundaies.Add(new BoundaryProcess(process, order, counterCurve));
                            }
                            outer = !outer;
                            order++;
                        }
                    }
                    else
                    {
                        // When the nesting could not be resolved, every profile is exported in its
                        // stored order, with order 0 and no flag.
                        var order = 0;
                        foreach (Autodesk.Revit.DB.ModelCurveArray modelCurveArray in footPrintRoof.GetProfiles())
                        {
                            Boundaies.Add(new BoundaryProcess(modelCurveArray, order, false));
                        }
                    }
                }
            }

            // Face export runs for every roof type, footprint or not.
            var options = new Autodesk.Revit.DB.Options();
            options.ComputeReferences = true;
            options.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Coarse;
            options.IncludeNonVisibleObjects = false;

            var geometryElement = roof.get_Geometry(options);
            if (null != geometryElement)
            {
                var id = 0;
                foreach (var geometryObject in geometryElement)
                {
                    var solid = geometryObject as Autodesk.Revit.DB.Solid;
                    if (null != solid)
                    {
                        foreach (Autodesk.Revit.DB.Face face in solid.Faces)
                        {
                            Geometry.Add(new FaceProcess(face, id));
                            id++;
                        }
                    }
                }
            }

            // When the visible coarse geometry gives no faces, it is read again with non-visible
            // objects included. Ids restart at 0 because Geometry is still empty.
            if (Geometry.Count == 0)
            {
                options.IncludeNonVisibleObjects = true;

                geometryElement = roof.get_Geometry(options);
                if (null != geometryElement)
                {
                    var id = 0;
                    foreach (var geometryObject in geometryElement)
                    {
                        var solid = geometryObject as Autodesk.Revit.DB.Solid;
                        if (null != solid)
                        {
                            foreach (Autodesk.Revit.DB.Face face in solid.Faces)
                            {
                                Geometry.Add(new FaceProcess(face, id));
                                id++;
                            }
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            Output.ClearList(Boundaies);
            Boundaies = null;

            Output.ClearList(Geometry);
            Geometry = null;

            base.Dispose();
        }

    }
}
