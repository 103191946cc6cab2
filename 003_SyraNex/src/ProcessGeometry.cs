/*
 * Converts Revit building elements into the program's own element classes. Each constructor first
 * copies shared fields through ElementBaseProcess.ElementBaseSett, then records placement
 * (LocationProcess, TransformProcess) and references to owners, hosts, rooms, spaces or levels as
 * UniqueId strings. For elements with solid geometry, each solid face becomes a FaceProcess and
 * each of its edge loops a LoopProcess. Each loop is tessellated, chained into one ordered point
 * ring and moved by the shared RootProcess.Object.Transform when one is set. RootProcess.Object
 * must hold its Document, and any Transform, before a constructor runs. The Dispose overrides
 * empty their child lists and drop references before calling the base Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace SyraNex
{
    /// <summary>
    /// Wall built from a Revit wall, holding its width, flip and stacked-wall flags, location and
    /// the faces of its visible solids.
    /// </summary>
    public class WallProcess : Wall
    {
        public WallProcess()
        {

        }

        public WallProcess(Autodesk.Revit.DB.Wall wall) : base()
        {

            // Shared element fields are copied first; the rest of the constructor adds only
            // wall-specific data.
            ElementBaseProcess.ElementBaseSett(this, wall);
            // The width goes through PointProcess.FormatLength and is parsed back, so the stored
            // number carries whatever rounding that formatter applies.
            this.Width = double.Parse(PointProcess.FormatLength(wall.Width));

            this.Flipped = wall.Flipped;

            this.IsStackedWall = wall.IsStackedWall;
            this.IsStackedWallMember = wall.IsStackedWallMember;

            // Only a member of a stacked wall has an owner, resolved through the root document and
            // stored as its UniqueId. Any other wall gets an empty string, so the field is never
            // left null.
            if (this.IsStackedWallMember == true)
            {
                this.StackedWallOwner = RootProcess.Object.Document.GetElement(wall.StackedWallOwnerId).UniqueId;
            }
            else
            {
                this.StackedWallOwner = "";
            }


            // Location stays unset when the wall reports none.
            if (wall.Location != null)
            {
                this.Location = new LocationProcess(wall.Location);
            }

            // Medium detail with visible objects only; floors, ceilings, columns and girders use
            // the same settings.
            Options opt = new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Medium,
                IncludeNonVisibleObjects = false
            };

            GeometryElement geomelm = wall.get_Geometry(opt);

            if (null != geomelm)
            {
                // Face ids run across all solids of the element, so two solids with 6 faces each
                // give ids 0 to 11.
                int i = 0;
                foreach (GeometryObject obj in geomelm)
                {
                    // Geometry that is not a Solid is skipped here; walls do not look inside
                    // geometry instances.
                    Solid solid = obj as Solid;

                    if (null != solid)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            this.Geometry.Add(new FaceProcess(face, i));
                            i++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Child faces are cleared before the location and the base object are disposed.
        /// </summary>
        public override void Dispose()
        {
            Output.ClearList(this.Geometry);
            this.Geometry = null;

            this.Location.Dispose();
            this.Location = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// One solid face reduced to its edge loops.
    /// </summary>
    public class FaceProcess : Face
    {
        public FaceProcess()
        {

        }

        /// <summary>
        /// id is the face's position in its element's running face counter. Loops are numbered 0,
        /// 1, 2 and so on, in the order the face returns them.
        /// </summary>
        public FaceProcess(Autodesk.Revit.DB.Face face, int id)
        {
            this.Id = id;

            int i = 0;
            foreach (EdgeArray loop in face.EdgeLoops)
            {
                this.Loops.Add(new LoopProcess(loop, i));
                i++;
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.Loops);
            this.Loops = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// One edge loop stored as an ordered ring of points, without repeating the first point at the
    /// end.
    /// </summary>
    public class LoopProcess : Loop
    {
        public LoopProcess()
        {

        }

        /// <summary>
        /// The ring is built in three stages: tessellate each edge into its own point list, chain
        /// the lists end to end, then transform and number the points.
        /// </summary>
        public LoopProcess(EdgeArray loop, int id)
        {
            this.Id = id;

            
            List<XYZ> points = null;             
            List<List<XYZ>> pVPoints = new List<List<XYZ>>();
            // Lines, arcs and any other curves each go to their own Tessellate routine.
            foreach (Edge ed in loop)
            {
                Curve curve = ed.AsCurve();
                List<XYZ> tessPoints = null;

                var line = curve as Line;
                if (line != null)
                {
                    tessPoints = Tessellate.LineTessellate(line);
                }
                else
                {
                    var arc = curve as Arc;
                    if (arc != null)
                    {
                        tessPoints = Tessellate.ArcTessellate(arc);
                    }
                    else
                    {
                        tessPoints = Tessellate.OtherTessellate(curve);
                    }
                }

                // The tessellated points are copied into a new list, so the later Reverse and
                // RemoveAt calls change only this piece.
                points = new List<XYZ>();
                foreach (XYZ tp in tessPoints)
                {
                    points.Add(tp);
                }
                pVPoints.Add(points);
            }

            // The first edge's points seed the chain, and every other piece must attach to its
            // head or its tail.
            points = new List<XYZ>();
            points.AddRange(pVPoints[0]);
            pVPoints.RemoveAt(0);

            bool ifInfinite = false;
            // Each pass attaches at most one piece, the first match searching from index 0, and
            // then starts the search again. num records the count before the pass, so a pass that
            // finds no match can be detected.
            while (0 < pVPoints.Count)
            {
                int num = pVPoints.Count;

                for (int i = 0; i < pVPoints.Count; i++)
                {
                    List<XYZ> pv = pVPoints[i];

                    // The piece starts at the chain's tail. Its first point duplicates the tail,
                    // so that point is dropped and the rest is appended. Example: chain [A,B] with
                    // piece [B,C] gives [A,B,C].
                    if (pv[0].DistanceTo(points[points.Count - 1]) < 0.01)
                    {
                        pv.RemoveAt(0);
                        points.AddRange(pv);
                        pVPoints.RemoveAt(i);
                        break;
                    }
                    else if (pv[pv.Count - 1].DistanceTo(points[points.Count - 1]) < 0.01)
                    {
                        pv.Reverse();
                        pv.RemoveAt(0);
                        points.AddRange(pv);
                        pVPoints.RemoveAt(i);
                        break;
                    }
                    else if (pv[0].DistanceTo(points[0]) < 0.01)
                    {
                        pv.Reverse();
                        pv.RemoveAt(pv.Count - 1);
                        points.InsertRange(0, pv);
                        pVPoints.RemoveAt(i);
                        break;
                    }
                    else if (pv[pv.Count-1].DistanceTo(points[0]) < 0.01)
                    {
                        pv.RemoveAt(pv.Count - 1);
                        points.InsertRange(0, pv);
                        pVPoints.RemoveAt(i);
                        break;
                    }
                }
                // No piece came within 0.01 of either end. Further passes could not change
                // anything, so the loop is left here instead of repeating forever.
                if (num == pVPoints.Count)
                {
                    ifInfinite = true;
                    break;
                }
            }
            // A loop that cannot be fully chained gives no points at all, not a partial ring.
            if (ifInfinite)
            {
                points.Clear();
            }
            else
            {
                // A closed chain ends on its first point. Edges [A,B], [B,C] and [C,A] chain to
                // [A,B,C,A], and removing the last point leaves [A,B,C].
                if (0 < points.Count)
                {
                    points.RemoveAt(points.Count - 1);
                }
            }



            int j = 0;
            foreach (XYZ p in points)
            {
                XYZ px = null;
                // Each point is moved by the shared root transform when one is set; otherwise the
                // Revit coordinates are kept as they are.
                if (RootProcess.Object.Transform != null)
                {
                    px = RootProcess.Object.Transform.OfPoint(p);
                }
                else
                {
                    px = p;
                }

                // Point ids follow ring order, starting at 0.
                this.Points.Add(new PointProcess(px, j));
                j++;
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.Points);
            this.Points = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// Floor built from shared element fields and the faces of its visible solids; unlike a wall,
    /// it stores no location.
    /// </summary>
    public class FloorProcess : Floor
    {
        public FloorProcess()
        {

        }

        public FloorProcess(Autodesk.Revit.DB.Floor floor) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, floor);

            Options opt = new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Medium,
                IncludeNonVisibleObjects = false
            };

            GeometryElement geomelm = floor.get_Geometry(opt);

            if (null != geomelm)
            {
                int i = 0;
                foreach (GeometryObject obj in geomelm)
                {
                    Solid solid = obj as Solid;

                    if (null != solid)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            this.Geometry.Add(new FaceProcess(face, i));
                            i++;
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.Geometry);
            this.Geometry = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// Ceiling built with the same steps as a floor.
    /// </summary>
    public class CeilingProcess : Ceiling
    {
        public CeilingProcess()
        {

        }

        public CeilingProcess(Autodesk.Revit.DB.Ceiling ceiling) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, ceiling);

            Options opt = new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Medium,
                IncludeNonVisibleObjects = false
            };

            GeometryElement geomelm = ceiling.get_Geometry(opt);

            if (null != geomelm)
            {
                int i = 0;
                foreach (GeometryObject obj in geomelm)
                {
                    Solid solid = obj as Solid;

                    if (null != solid)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            this.Geometry.Add(new FaceProcess(face, i));
                            i++;
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.Geometry);
            this.Geometry = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// Roof holding its footprint profiles, when it has any, and its solid faces.
    /// </summary>
    public class RoofProcess : Roof
    {
        public RoofProcess()
        {

        }

        public RoofProcess(Autodesk.Revit.DB.RoofBase roof) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, roof);

            // Only footprint roofs supply profiles; other roofs leave Boundaies empty. Each
            // profile array becomes one BoundaryProcess, numbered from 0.
            if (roof is Autodesk.Revit.DB.FootPrintRoof footPrintRoof)
            {
                int i = 0;
                foreach (ModelCurveArray mcArray in footPrintRoof.GetProfiles())
                {
                    this.Boundaies.Add(new BoundaryProcess(mcArray, i));
                    i++;
                }
            }


            Options opt = new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Medium,
                IncludeNonVisibleObjects = false
            };

            GeometryElement geomelm = roof.get_Geometry(opt);

            if (null != geomelm)
            {
                int i = 0;
                foreach (GeometryObject obj in geomelm)
                {
                    Solid solid = obj as Solid;

                    if (null != solid)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            this.Geometry.Add(new FaceProcess(face, i));
                            i++;
                        }
                    }
                }
            }

            // When the visible geometry gave no faces, the geometry is read again with hidden
            // objects included, reusing the same Options. Geometry is still empty at that point,
            // so restarting the counter at 0 keeps the ids unique.
            if (this.Geometry.Count == 0)
            {
                opt.IncludeNonVisibleObjects = true;
                geomelm = roof.get_Geometry(opt);

                if (null != geomelm)
                {
                    int i = 0;
                    foreach (GeometryObject obj in geomelm)
                    {
                        Solid solid = obj as Solid;

                        if (null != solid)
                        {
                            foreach (Face face in solid.Faces)
                            {
                                this.Geometry.Add(new FaceProcess(face, i));
                                i++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Boundaries are cleared, then faces, and only then the base object is disposed.
        /// </summary>
        public override void Dispose()
        {
            Output.ClearList(this.Boundaies);
            this.Boundaies = null;

            Output.ClearList(this.Geometry);
            this.Geometry = null;

            base.Dispose();
        }
    }



    /// <summary>
    /// Opening holding its host reference and solid faces.
    /// </summary>
    public class OpeningProcess : Opening
    {
        public OpeningProcess()
        {

        }

        public OpeningProcess(Autodesk.Revit.DB.Opening opening) : base()
        {
            // Called with an extra false argument, as the equipment, lighting, electric and
            // plumbing classes also do.
            ElementBaseProcess.ElementBaseSett(this, opening,
                false);

            // Host stays unset when the opening has no host.
            if (opening.Host != null)
            {
                this.Host = opening.Host.UniqueId;
            }

            // Unlike the other elements, hidden objects are included from the first read.
            Options opt = new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Medium,
                IncludeNonVisibleObjects = true
            };

            GeometryElement geomelm = opening.get_Geometry(opt);

            if (null != geomelm)
            {
                int i = 0;
                foreach (GeometryObject obj in geomelm)
                {
                    Solid solid = obj as Solid;

                    if (null != solid)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            this.Geometry.Add(new FaceProcess(face, i));
                            i++;
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.Geometry);
            this.Geometry = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// Column family instance holding a structural flag, its location, a combined transform and
    /// solid faces.
    /// </summary>
    public class ColumnProcess : Column
    {
        public ColumnProcess()
        {

        }

        public ColumnProcess(FamilyInstance column) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, column);

            // A column counts as structural when its category id equals the document's
            // structural-columns category id.
            this.IsStructuralColumn = column.Category.Id ==
                Category.GetCategory(column.Document, BuiltInCategory.OST_StructuralColumns).Id;

            if (column.Location != null)
            {
                this.Location = new LocationProcess(column.Location);
            }

            // The instance transform is stored combined with the root transform; see
            // TransformProcess.
            if (column.GetTotalTransform() != null)
            {
                this.Transform = new TransformProcess(column.GetTotalTransform());
            }

            Options opt = new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Medium,
                IncludeNonVisibleObjects = false
            };

            GeometryElement geomelm = column.get_Geometry(opt);

            if (null != geomelm)
            {
                int i = 0;
                foreach (GeometryObject obj in geomelm)
                {
                    Solid solid = obj as Solid;

                    if (null != solid)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            this.Geometry.Add(new FaceProcess(face, i));
                            i++;
                        }
                    }
                    else if (obj is GeometryInstance geomInst)
                    {
                        // Solids nested in a GeometryInstance are read through
                        // GetInstanceGeometry, which gives them in the instance's placed
                        // coordinates. Their faces continue the same id counter, so ids stay
                        // unique across direct and nested solids.
                        foreach (GeometryObject instObj in geomInst.GetInstanceGeometry())
                        {
                            if (instObj is Solid instSolid)
                            {
                                foreach (Face face in instSolid.Faces)
                                {
                                    this.Geometry.Add(new FaceProcess(face, i));
                                    i++;
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.Geometry);
            this.Geometry = null;

            this.Location.Dispose();
            this.Location = null;

            this.Transform = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// Revit transform stored as three basis vectors and an origin.
    /// </summary>
    public class TransformProcess : Transform
    {
        public TransformProcess()
        {

        }

        /// <summary>
        /// When a root transform is set it is multiplied on the left, so the stored result applies
        /// the element's own transform first and the root transform second. This matches how
        /// LoopProcess moves its points.
        /// </summary>
        public TransformProcess(Autodesk.Revit.DB.Transform transform)
        {
            Autodesk.Revit.DB.Transform transtemp = null;
            if (RootProcess.Object.Transform != null)
            {
                transtemp = RootProcess.Object.Transform.Multiply(transform);
            }
            else
            {
                transtemp = transform;
            }

            // The four conversions differ only in their second argument: true for the basis
            // vectors, false for the origin.
            this.BasisX = PointProcess.XYZ(transtemp.BasisX, true);

            this.BasisY = PointProcess.XYZ(transtemp.BasisY, true);

            this.BasisZ = PointProcess.XYZ(transtemp.BasisZ, true);

            this.Origin = PointProcess.XYZ(transtemp.Origin, false);
        }
    }

    /// <summary>
    /// Girder built with the same steps as a column, without the structural flag.
    /// </summary>
    public class GirderProcess : Girder
    {
        public GirderProcess()
        {

        }

        public GirderProcess(FamilyInstance girder) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, girder);

            if (girder.Location != null)
            {
                this.Location = new LocationProcess(girder.Location);
            }

            if (girder.GetTotalTransform() != null)
            {
                this.Transform = new TransformProcess(girder.GetTotalTransform());
            }

            Options opt = new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Medium,
                IncludeNonVisibleObjects = false
            };

            GeometryElement geomelm = girder.get_Geometry(opt);

            if (null != geomelm)
            {
                int i = 0;
                foreach (GeometryObject obj in geomelm)
                {
                    Solid solid = obj as Solid;

                    if (null != solid)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            this.Geometry.Add(new FaceProcess(face, i));
                            i++;
                        }
                    }
                    else if (obj is GeometryInstance geomInst)
                    {
                        foreach (GeometryObject instObj in geomInst.GetInstanceGeometry())
                        {
                            if (instObj is Solid instSolid)
                            {
                                foreach (Face face in instSolid.Faces)
                                {
                                    this.Geometry.Add(new FaceProcess(face, i));
                                    i++;
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.Geometry);
            this.Geometry = null;

            this.Location.Dispose();
            this.Location = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// Door holding its room links and placement, with no geometry.
    /// </summary>
    public class DoorProcess : Door
    {
        public DoorProcess()
        {

        }

        public DoorProcess(FamilyInstance door) : base()
        {
            ElementBaseProcess.ElementBaseSett(this, door);

            // Reading FromRoom or ToRoom may throw. Any exception is swallowed and the field keeps
            // its earlier value, and each side has its own try so that one failure does not stop
            // the other.
            try
            {
                if (door.FromRoom is Autodesk.Revit.DB.SpatialElement from)
                {
                    this.FromRoom = from.UniqueId;
                }
            }
            catch
            {

            }
            try
            {
                if (door.ToRoom is Autodesk.Revit.DB.SpatialElement to)
                {
                    this.ToRoom = to.UniqueId;
                }
            }
            catch
            {

            }

            // Location and transform are each set only when Revit supplies one.
            if (door.Location != null)
            {
                this.Location = new LocationProcess(door.Location);
            }

            if (door.GetTotalTransform() != null)
            {
                this.Transform = new TransformProcess(door.GetTotalTransform());
            }

        }

        public override void Dispose()
        {

            // Location is disposed only when one was set, since a door without a location leaves
            // it null.
            if (this.Location != null)
            {
                this.Location.Dispose();
                this.Location = null;
            }

            base.Dispose();
        }
    }

    /// <summary>
    /// Window built with the same steps as a door.
    /// </summary>
    public class OpeningWindowProcess : OpeningWindow
    {
        public OpeningWindowProcess()
        {

        }

        public OpeningWindowProcess(FamilyInstance window) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, window);

            // As for doors, a failure to read either room is swallowed and leaves that field
            // unchanged.
            try
            {
                if (window.FromRoom is Autodesk.Revit.DB.SpatialElement from)
                {
                    this.FromRoom = from.UniqueId;
                }
            }
            catch
            {

            }
            try
            {
                if (window.ToRoom is Autodesk.Revit.DB.SpatialElement to)
                {
                    this.ToRoom = to.UniqueId;
                }
            }
            catch
            {

            }

            if (window.Location != null)
            {
                this.Location = new LocationProcess(window.Location);
            }

            if (window.GetTotalTransform() != null)
            {
                this.Transform = new TransformProcess(window.GetTotalTransform());
            }
        }

        public override void Dispose()
        {

            if (this.Location != null)
            {
                this.Location.Dispose();
                this.Location = null;
            }

            base.Dispose();
        }
    }

    /// <summary>
    /// Panel holding its level reference and placement.
    /// </summary>
    public class PanelProcess : Panel
    {
        public PanelProcess()
        {

        }

        public PanelProcess(FamilyInstance panel) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, panel);

            // Only a valid level id is looked up in the root document; InvalidElementId leaves
            // Level unchanged.
            if (ElementId.InvalidElementId != panel.LevelId)
            {
                if (null != panel.LevelId)
                {
                    this.Level = RootProcess.Object.Document.GetElement(panel.LevelId).UniqueId;
                }
                else
                {
                    this.Level = null;
                }
            }

            if (panel.Location != null)
            {
                this.Location = new LocationProcess(panel.Location);
            }

            if (panel.GetTotalTransform() != null)
            {
                this.Transform = new TransformProcess(panel.GetTotalTransform());
            }

        }

        public override void Dispose()
        {

            if (this.Location != null)
            {
                this.Location.Dispose();
                this.Location = null;
            }

            base.Dispose();
        }
    }

    /// <summary>
    /// Equipment holding its placement and the ids of the room and space that contain it.
    /// </summary>
    public class EquipmentProcess : Equipment
    {
        public EquipmentProcess()
        {

        }

        public EquipmentProcess(FamilyInstance equipment) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, equipment, false);

            if (equipment.Location != null)
            {
                this.Location = new LocationProcess(equipment.Location);
            }

            if (equipment.GetTotalTransform() != null)
            {
                this.Transform = new TransformProcess(equipment.GetTotalTransform());
            }

            // A missing room or space is stored as an empty string rather than null.
            if (equipment.Room != null)
            {
                this.RoomGUID = equipment.Room.UniqueId;
            }
            else
            {
                this.RoomGUID = "";
            }
            if (equipment.Space != null)
            {
                this.SpaceGUID = equipment.Space.UniqueId;
            }
            else
            {
                this.SpaceGUID = "";
            }
        }

        public override void Dispose()
        {

            this.Location.Dispose();
            this.Location = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// Lighting fixture built with the same steps as equipment.
    /// </summary>
    public class LightingProcess : Lighting
    {
        public LightingProcess()
        {

        }

        public LightingProcess(FamilyInstance equipment) : base()
        {
            ElementBaseProcess.ElementBaseSett(this, equipment, false);

            if (equipment.Location != null)
            {
                this.Location = new LocationProcess(equipment.Location);
            }

            if (equipment.GetTotalTransform() != null)
            {
                this.Transform = new TransformProcess(equipment.GetTotalTransform());
            }


            if (equipment.Room != null)
            {
                this.RoomGUID = equipment.Room.UniqueId;
            }
            else
            {
                this.RoomGUID = "";
            }
            if (equipment.Space != null)
            {
                this.SpaceGUID = equipment.Space.UniqueId;
            }
            else
            {
                this.SpaceGUID = "";
            }
        }

        public override void Dispose()
        {
            this.Location.Dispose();
            this.Location = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// Electrical fixture built with the same steps as equipment.
    /// </summary>
    public class ElectricProcess : Electric
    {
        public ElectricProcess()
        {

        }

        public ElectricProcess(FamilyInstance equipment) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, equipment, false);

            if (equipment.Location != null)
            {
                this.Location = new LocationProcess(equipment.Location);
            }

            if (equipment.GetTotalTransform() != null)
            {
                this.Transform = new TransformProcess(equipment.GetTotalTransform());
            }

            if (equipment.Room != null)
            {
                this.RoomGUID = equipment.Room.UniqueId;
            }
            else
            {
                this.RoomGUID = "";
            }
            if (equipment.Space != null)
            {
                this.SpaceGUID = equipment.Space.UniqueId;
            }
            else
            {
                this.SpaceGUID = "";
            }
        }

        public override void Dispose()
        {
            this.Location.Dispose();
            this.Location = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// Plumbing fixture built with the same steps as equipment.
    /// </summary>
    public class PlumbingProcess : Plumbing
    {
        public PlumbingProcess()
        {

        }

        public PlumbingProcess(FamilyInstance equipment) : base()
        {
            ElementBaseProcess.ElementBaseSett(this, equipment, false);

            if (equipment.Location != null)
            {
                this.Location = new LocationProcess(equipment.Location);
            }

            if (equipment.GetTotalTransform() != null)
            {
                this.Transform = new TransformProcess(equipment.GetTotalTransform());
            }

            if (equipment.Room != null)
            {
                this.RoomGUID = equipment.Room.UniqueId;
            }
            else
            {
                this.RoomGUID = "";
            }
            if (equipment.Space != null)
            {
                this.SpaceGUID = equipment.Space.UniqueId;
            }
            else
            {
                this.SpaceGUID = "";
            }
        }

        public override void Dispose()
        {
            this.Location.Dispose();
            this.Location = null;

            base.Dispose();
        }
    }

}
