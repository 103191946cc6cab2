/*
 * Exports project information with the shared unit list and the project's rotation. The rotation
 * is the angle from the active location's Y axis to global Y, measured about Z.
 */
using Autodesk.Revit.DB;

namespace SyraNex
{
    public class ProjectInformationProcess : ProjectInformation
    {
        public ProjectInformationProcess():base()
        {
        }

        public ProjectInformationProcess(ProjectInfo projectInfo)
        {
            ElementBaseProcess.ElementBaseSett(this, projectInfo, false);
            Units = RootProcess.Object.Units;
            var rotation = projectInfo.Document.ActiveProjectLocation.GetTotalTransform().BasisY.AngleOnPlaneTo(XYZ.BasisY, XYZ.BasisZ);
            Rotation = rotation;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
