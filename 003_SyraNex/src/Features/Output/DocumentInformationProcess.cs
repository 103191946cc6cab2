/*
 * Records one document's file name and a sequential id drawn from RootProcess.Object.DocumentId,
 * which each instance increments. It also adds the names and GUIDs of phases whose stored path
 * matches the document's path, kept in parallel order.
 */
using System.IO;
using Autodesk.Revit.DB;
namespace SyraNex.Features.Output
{
	public class DocumentInformationProcess : DocumentInformation
	{
		public DocumentInformationProcess() { }

		public DocumentInformationProcess(Document document)
		{
			Id = RootProcess.Object.DocumentId;
			RootProcess.Object.DocumentId++;
			Name = Path.GetFileName(document.PathName);
			if(vwmSetPhase.Object != null)
			{
				foreach(var x in vwmSetPhase.Object.ProjectPhaseList.Where(x => x.DocumentPath == document.PathName))
				{
					PhaseNames.Add(x.PhaseName);
					PhaseGUIDs.Add(x.PhaseGuid);
				}
			}
		}

		public override void Dispose()
		{
		}
	}
}
