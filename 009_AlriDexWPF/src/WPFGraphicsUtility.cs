/*
 * Exposes GDI's DeleteObject, which returns true once the handle is freed; each handle takes
 * exactly one call.
 */
using System;
using System.Runtime.InteropServices;

namespace AlriDex.WPF
{
    public static class WPFGraphicsUtility
    {
        /// <summary>
        /// Bitmap.GetHbitmapで作成したGDIオブジェクトを解放する。
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
