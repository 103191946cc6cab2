/*
 * Base class for window view models. It raises PropertyChanged either by name or from a property
 * lambda, and WindowBehavior calls its lifecycle methods. OnLoadedEvent records the window, sets
 * the window icon from an embedded resource named by the WindowIcon system parameter, then runs
 * the OnLoaded override with Initialising set. OnClosingEvent and OnClosedEvent forward to
 * overridable hooks, and LoadBitmap turns an embedded image into a WPF BitmapSource.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

using AlriDex.WPF;

namespace SyraNex.Features.Common
{
    /// <summary>
    /// VIewModelクラス
    /// </summary>
    /// <remarks>
    /// MVVM Protocolの部品生成
    /// </remarks>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The sequential layout matches the Win32 RECT so GetWindowRect can fill it directly;
        /// Width and Height are derived, e.g. Left 100 and Right 740 give Width 640.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public RECT(int left, int top, int right, int bottom)
            {
                this.Left = left;
                this.Top = top;
                this.Right = right;
                this.Bottom = bottom;
            }
            public double Width { get { return Right - Left; } }
            public double Height { get { return Bottom - Top; } }
        }
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        public event PropertyChangedEventHandler PropertyChanged;

        public Window Window { get; protected set; }
        /// <summary>
        /// True only while OnLoaded runs, so an override can check it to tell start-up assignments
        /// apart from later changes.
        /// </summary>
        protected bool Initialising { get; private set; } = false;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> e)
        {
            RaisePropertyChanged(PropertyHelper.GetName<T>(e));
        }
        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public void OnLoadedEvent(Window window)
        {
            Window = window;

            string icon = SystemData.SystemParam("WindowIcon");
            if ("" != icon)
            {
                // Manifest resource names carry the "SyraNex." prefix; a missing resource gives
                // null and the icon is left unchanged.
                Stream? st1 = Assembly.GetExecutingAssembly().GetManifestResourceStream("SyraNex." + icon);
                if (null != st1)
                {
                    Window.Icon = BitmapFrame.Create(st1);
                }
            }
            // The flag is reset only when OnLoaded returns normally; if it throws, Initialising
            // stays true.
            Initialising = true;
            OnLoaded();
            Initialising = false;
        }

        public virtual void OnLoaded() { }

        public bool OnClosingEvent() { return OnClosing(); }
        public virtual bool OnClosing() { return false; }

        public void OnClosedEvent() { OnClosed(); }
        public virtual void OnClosed() { }

        protected BitmapSource LoadBitmap(string name)
        {
            BitmapSource bitmapSource = null;

            var st = Assembly.GetExecutingAssembly().GetManifestResourceStream("SyraNex." + name);
            var bitmap = new System.Drawing.Bitmap(st);
            // GetHbitmap creates a GDI bitmap the garbage collector does not free, so the finally
            // block deletes it whether or not conversion succeeds; a failed conversion returns
            // null.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception)
            {
            }
            finally
            {
                WPFGraphicsUtility.DeleteObject(hBitmap);
            }
            return bitmapSource;
        }
    }

    public static class PropertyHelper
    {
        public static string GetName<T>(Expression<Func<T>> e)
        {
            // The lambda body must be a plain member access such as () => Title, which yields
            // "Title"; any other expression makes this cast throw InvalidCastException.
            var memberExpression = (MemberExpression)e.Body;
            return memberExpression.Member.Name;
        }
    }
}
