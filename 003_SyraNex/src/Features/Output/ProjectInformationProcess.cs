/*
 * Writes project information with the collected unit list and the project's rotation.
 */
using Autodesk.Revit.DB;
namespace SyraNex.Features.Output
{
	public class ProjectInformationProcess : ProjectInformation
	{
		public ProjectInformationProcess() { }

		public ProjectInformationProcess(ProjectInfo projectInfo)
		{
			ElementBaseProcess.ElementBaseSet(this, projectInfo, false);
			Units = RootProcess.Object.Units;

			//地球と真オフ座標から現在回転が算出できるのか確認できないのでここだけは変換して処理する
			var project = projectInfo.Document.ActiveProjectLocation;
			var transform = project.GetTotalTransform();
			// The angle lies in [0, 2π) and runs from the location's Y axis to world Y about Z; a
			// Y axis turned 30° counterclockwise gives 330°.
			Rotation = transform.BasisY.AngleOnPlaneTo(XYZ.BasisY, XYZ.BasisZ);
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
