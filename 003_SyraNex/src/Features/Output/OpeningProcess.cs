/*
 * Exports a Revit opening: its element base data, the unique id of its host element when it has
 * one, and the faces of the solids in its coarse geometry. Dispose clears the face list before the
 * base class.
 */
namespace SyraNex.Features.Output
{
    public class OpeningProcess : Opening
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public OpeningProcess()
        {
        }
        public OpeningProcess(Autodesk.Revit.DB.Opening opening)
        {
            ElementBaseProcess.ElementBaseSet(this, opening, false);

            if (opening.Host != null)
            {
                // Host stays unset when the opening has no host element.
                Host = opening.Host.UniqueId;
            }

            var options = new Autodesk.Revit.DB.Options();
            options.ComputeReferences = true;
            options.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Coarse;
            // Unlike the other exported elements here, non-visible objects are included, so solids
            // that Revit hides in views also yield faces.
            options.IncludeNonVisibleObjects = true;

            var geometryElement = opening.get_Geometry(options);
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
