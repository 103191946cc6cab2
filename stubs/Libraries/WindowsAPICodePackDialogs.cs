// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (Windows API Code Pack common file dialogs):
// CommonOpenFileDialog, CommonSaveFileDialog, CommonFileDialogFilter, CommonFileDialogResult, with only
// the members the suite calls. There is no Windows shell here to show a dialog, so no user can pick a
// file: ShowDialog reports Cancel and FileName stays empty.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
    }

    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string rawDisplayName, string extensionList) { }
    }

    public abstract class CommonFileDialog : IDisposable
    {
        public string Title { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultDirectory { get; set; }
        public string DefaultFileName { get; set; }
        public string DefaultExtension { get; set; }
        public bool EnsureFileExists { get; set; }
        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

        /// <summary>The chosen path; empty until a dialog returns Ok.</summary>
        public string FileName { get; protected set; } = string.Empty;

        public Shell.ShellObject FileAsShellObject => new Shell.ShellObject(FileName);

        public CommonFileDialogResult ShowDialog() => ShowDialog(IntPtr.Zero);

        public CommonFileDialogResult ShowDialog(System.Windows.Window window) => ShowDialog(IntPtr.Zero);

        /// <summary>No shell dialog can be shown here, so the choice is always cancelled.</summary>
        public CommonFileDialogResult ShowDialog(IntPtr ownerWindowHandle)
        {
            FileName = string.Empty;
            return CommonFileDialogResult.Cancel;
        }

        public void Dispose() { }
    }

    public class CommonOpenFileDialog : CommonFileDialog
    {
        public bool IsFolderPicker { get; set; }
    }

    public class CommonSaveFileDialog : CommonFileDialog
    {
        public bool OverwritePrompt { get; set; } = true;
    }
}

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject
    {
        public ShellObject(string parsingName) { ParsingName = parsingName; }

        public string ParsingName { get; }
    }
}
