/*
 * Records a document's file name and the phases registered for its path. It takes the next
 * document number from RootProcess and advances the counter, so each instance gets a distinct Id.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;

namespace SyraNex
{
    public class DocumentInformationProcess : DocumentInformation
    {
        public DocumentInformationProcess():base()
        {
        }
        public DocumentInformationProcess(Document document) : base()
        {
            Id = RootProcess.Object.DocumentId;
            RootProcess.Object.DocumentId++;
            Name = System.IO.Path.GetFileName(document.PathName);

            foreach (var info in vwmSetPhase.Object.ProjectPhaseList.Where(x => x.DocumentPath == document.PathName))
            {
                PhaseNames.Add(info.PhaseName);
                PhaseGUIDs.Add(info.PhaseGuid);
            }
        }

        public override void Dispose()
        {
        }
    }
}
