// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// TaskDialog shows nothing: Show answers Close (the suite's dialogs have only the Close button and
// read no answer).
using System;

namespace Autodesk.Revit.UI
{
    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Close = 32 }

    public enum TaskDialogResult { None = 0, Close = 8 }

    public partial class TaskDialog
    {
        public TaskDialog(string title) { }

        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string FooterText { get; set; }
        public string ExpandedContent { get; set; }
        public bool TitleAutoPrefix { get; set; } = true;
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Close;

        public TaskDialogResult Show() => TaskDialogResult.Close;
    }
}
