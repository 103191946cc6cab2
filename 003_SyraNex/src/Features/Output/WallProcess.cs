/*
 * Exports a Revit wall: its element base data, width, flip and stacked-wall flags, the unique id
 * of the owning stacked wall, its location, and the faces of the solids in its coarse visible
 * geometry. Dispose clears the faces and disposes the location before the base class.
 */
using System;

namespace SyraNex.Features.Output
{
    public class WallProcess : Wall
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public WallProcess()
        {
        }
        public WallProcess(Autodesk.Revit.DB.Wall wall)
        {
            ElementBaseProcess.ElementBaseSet(this, wall, true);

            // Width is formatted by PointProcess.FormatLength and then parsed back, so the stored
            // number carries whatever rounding FormatLength applies.
            Width = double.Parse(PointProcess.FormatLength(wall.Width));
            Flipped = wall.Flipped;
            IsStackedWall = wall.IsStackedWall;
            IsStackedWallMember = wall.IsStackedWallMember;
            if (IsStackedWallMember)
            {
                // Only members of a stacked wall have an owner. The owner is looked up in the root
                // document to get its unique id, and other walls store an empty string.
                StackedWallOwner = RootProcess.Object.Document.GetElement(wall.StackedWallOwnerId).UniqueId;
            }
            else
            {
                StackedWallOwner = "";
            }


            if (wall.Location != null)
            {
                Location = new LocationProcess(wall.Location);
            }

            var options = new Autodesk.Revit.DB.Options();
            options.ComputeReferences = true;
            options.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Coarse;
            options.IncludeNonVisibleObjects = false;

            var geometryElement = wall.get_Geometry(options);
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

        public override void Dispose()
        {
            Output.ClearList(Geometry);
            Geometry = null;
            Location.Dispose();
            Location = null;
            base.Dispose();
        }
    }
}
