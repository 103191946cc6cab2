// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// TaskDialog shows nothing: it answers with the first of its common buttons, or Close.
using System;

namespace Autodesk.Revit.UI
{
    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8 }

    public partial class TaskDialog
    {
        public TaskDialog(string title) { }

        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string FooterText { get; set; }
        public string ExpandedContent { get; set; }
        public bool TitleAutoPrefix { get; set; } = true;
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Close;

        public TaskDialogResult Show()
        {
            var b = CommonButtons;
            if (b.HasFlag(TaskDialogCommonButtons.Ok)) return TaskDialogResult.Ok;
            if (b.HasFlag(TaskDialogCommonButtons.Yes)) return TaskDialogResult.Yes;
            if (b.HasFlag(TaskDialogCommonButtons.No)) return TaskDialogResult.No;
            if (b.HasFlag(TaskDialogCommonButtons.Cancel)) return TaskDialogResult.Cancel;
            if (b.HasFlag(TaskDialogCommonButtons.Retry)) return TaskDialogResult.Retry;
            return TaskDialogResult.Close;
        }
    }
}
