// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// TaskDialog shows nothing: it records each dialog it was asked to show (TaskDialog.Shown) and answers
// with TaskDialog.Responder (by default the first of its common buttons, or Close).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }



    public partial class TaskDialog
    {
        /// <summary>Stand-in read-back: every dialog shown, oldest first.</summary>
        public static List<TaskDialog> Shown { get; } = new List<TaskDialog>();

        /// <summary>Test helper: decides the answer of a shown dialog.</summary>
        public static Func<TaskDialog, TaskDialogResult> Responder { get; set; } = DefaultAnswer;

        public TaskDialog(string title) { Title = title; }

        public string Title { get; set; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string FooterText { get; set; }
        public string ExpandedContent { get; set; }
        public bool TitleAutoPrefix { get; set; } = true;
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Close;
        public TaskDialogResult DefaultButton { get; set; }
        /// <summary>Stand-in read-back: the answer this dialog gave.</summary>
        public TaskDialogResult Result { get; private set; }


        public TaskDialogResult Show()
        {
            Shown.Add(this);
            Result = (Responder ?? DefaultAnswer)(this);
            return Result;
        }

        public static TaskDialogResult Show(string title, string mainInstruction)
            => new TaskDialog(title) { MainInstruction = mainInstruction }.Show();

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
            => new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();

        private static TaskDialogResult DefaultAnswer(TaskDialog dialog)
        {
            if (dialog.DefaultButton != TaskDialogResult.None) return dialog.DefaultButton;
            var b = dialog.CommonButtons;
            if (b.HasFlag(TaskDialogCommonButtons.Ok)) return TaskDialogResult.Ok;
            if (b.HasFlag(TaskDialogCommonButtons.Yes)) return TaskDialogResult.Yes;
            if (b.HasFlag(TaskDialogCommonButtons.No)) return TaskDialogResult.No;
            if (b.HasFlag(TaskDialogCommonButtons.Cancel)) return TaskDialogResult.Cancel;
            if (b.HasFlag(TaskDialogCommonButtons.Retry)) return TaskDialogResult.Retry;
            return TaskDialogResult.Close;
        }
    }
}
