/*
 * Converts an element's transform into exported basis vectors and origin, expressed in the root
 * frame when a root transform is set.
 */
using System;

namespace SyraNex.Features.Output
{
    public class TransformProcess : Transform
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public TransformProcess()
        {
        }
        public TransformProcess(Autodesk.Revit.DB.Transform transform)
        {
            var rootTransform = RootProcess.Object.Transform;

            Autodesk.Revit.DB.Transform processTransform = null;
            if (rootTransform != null)
            {
                // rootTransform * transform applies the element transform first and the root
                // transform after it.
                processTransform = rootTransform * transform;
            }
            else
            {
                processTransform = transform;
            }

            BasisX = PointProcess.XYZ(processTransform.BasisX, true);
            BasisY = PointProcess.XYZ(processTransform.BasisY, true);
            BasisZ = PointProcess.XYZ(processTransform.BasisZ, true);
            Origin = PointProcess.XYZ(processTransform.Origin, false);
        }
    }
}
