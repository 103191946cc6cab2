using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace SyraNex
{
    /// <summary>
    /// Message boxes owned by a native window (Revit's main window handle or a WPF window), shown
    /// through user32. The WPF button, image and result values are the Win32 ones.
    /// </summary>
    public static class MessageBox
    {
        [DllImport("user32.dll", EntryPoint = "MessageBoxW", CharSet = CharSet.Unicode)]
        private static extern int NativeMessageBox(IntPtr hWnd, string text, string caption, uint type);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        public static MessageBoxResult Show(IntPtr owner, string text, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return (MessageBoxResult)NativeMessageBox(owner, text, caption, (uint)button | (uint)image);
        }

        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return Show(owner == null ? IntPtr.Zero : new WindowInteropHelper(owner).Handle, text, caption, button, image);
        }

        public static MessageBoxResult Show(string text)
        {
            return Show(IntPtr.Zero, text, "", MessageBoxButton.OK, MessageBoxImage.None);
        }
    }
}
