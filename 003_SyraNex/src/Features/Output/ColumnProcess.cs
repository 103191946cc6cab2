/*
 * Exports a Revit column family instance: its element base data, whether it is a structural
 * column, its location and total transform as exported objects, and the faces of the solids in its
 * coarse visible geometry. Dispose clears the faces, disposes the location and drops the transform
 * before the base class.
 */
namespace SyraNex.Features.Output
{
    public class ColumnProcess : Column
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public ColumnProcess()
        {
        }
        public ColumnProcess(Autodesk.Revit.DB.FamilyInstance column)
        {
            ElementBaseProcess.ElementBaseSet(this, column, true);

            // This is true only when the category id equals the document's structural columns
            // category; any other category gives false.
            IsStructuralColumn = column.Category.Id == Autodesk.Revit.DB.Category.GetCategory(column.Document, Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns).Id;

            if (column.Location != null)
            {
                Location = new LocationProcess(column.Location);
            }

            if (column.GetTotalTransform() != null)
            {
                // TransformProcess combines this total transform with the root transform, if one
                // is set.
                Transform = new TransformProcess(column.GetTotalTransform());
            }

            var options = new Autodesk.Revit.DB.Options();
            options.ComputeReferences = true;
            options.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Coarse;
            options.IncludeNonVisibleObjects = false;
                        
            var geometryElement = column.get_Geometry(options);
            if (null != geometryElement)
            {
                var id = 0;
                // Geometry objects are read through ElementBaseProcess.WithInstanceGeometry before
                // the solid filter, and face ids keep counting across all solids.
                foreach (var geometryObject in ElementBaseProcess.WithInstanceGeometry(geometryElement))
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
            Transform = null;
            base.Dispose();
        }
    }
}
