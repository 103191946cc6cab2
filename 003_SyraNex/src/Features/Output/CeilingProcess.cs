/*
 * Exports a Revit ceiling as its element base data plus the faces of every solid in its coarse,
 * visible geometry. Each face becomes a FaceProcess numbered in the order it is met, and Dispose
 * clears that face list before the base class.
 */
namespace SyraNex.Features.Output
{
    public class CeilingProcess : Ceiling
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public CeilingProcess()
        {
        }
        public CeilingProcess(Autodesk.Revit.DB.Ceiling ceiling)
        {
            ElementBaseProcess.ElementBaseSet(this, ceiling, true);

            var options = new Autodesk.Revit.DB.Options();
            options.ComputeReferences = true;
            options.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Coarse;
            options.IncludeNonVisibleObjects = false;

            var geometryElement = ceiling.get_Geometry(options);
            // get_Geometry can return null, which leaves Geometry empty. Non-solid objects are
            // skipped, and id runs across all solids, so two solids of 6 faces give ids 0 to 11.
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
            base.Dispose();
        }
    }
}
