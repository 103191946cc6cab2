/*
 * Static helpers for WPF screens: walking logical and visual trees, re-applying a DataContext with
 * extra SelectedValue handling for Selector controls, attaching event definitions to every Control
 * under a Page, positioning a popup window that closes itself when it loses activation, making a
 * ComboBox look read-only, and pumping the dispatcher. The tree-wide event helpers build on
 * OperateLogicalChildren, which visits a node before its children. The UIElement overload of
 * AddAutoCloseEvent turns the element into a screen point through GetLeftUnderPoint before
 * delegating. WindowStatus is a bit-flag set of window states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using AlriDex.Common;

namespace AlriDex.WPF
{
    public static class WPFUtility
    {
        /// <summary>
        /// 論理ツリー配下の全ての子要素を探索し任意処理を実施する。
        /// </summary>
        /// <param name="target">対象UI。</param>
        /// <param name="action">処理内容。</param>
        public static void OperateLogicalChildren(DependencyObject target, Action<DependencyObject> action)
        {
            // ターゲット自身、並びに全ての子要素に処理を実施する。
            action?.Invoke(target);
            // Depth-first pre-order recursion; logical children that are not DependencyObject,
            // such as plain strings or content objects, are skipped. A null action still walks the
            // whole tree but does nothing.
            LogicalTreeHelper.GetChildren(target).OfType<DependencyObject>().ToList().ForEach(child => OperateLogicalChildren(child, action));
        }

        /// <summary>
        /// 論理ツリー内での対象の要素の深さを取得する
        /// </summary>
        /// <param name="target">対象UI。</param>
        public static int GetDepthInLogicalTree(DependencyObject target)
        {
            // Counts ancestors until GetParent returns null, so a root gives 0 and a Button inside
            // a Grid inside a Window gives 2.
            var t = LogicalTreeHelper.GetParent(target); var r = 0;
            while (t != null) { r++; t = LogicalTreeHelper.GetParent(t); }
            return r;
        }

        /// <summary>
        /// データコンテキストの再バインドを行なう
        /// </summary>
        /// <param name="target">対象UI</param>
        public static void ReBindDataContext(FrameworkElement target)
        {
            if (target == null) return;
            var dataContext = target.DataContext;
            // Clearing first makes the following assignment a real value change even when the same
            // object is assigned back, so bindings are re-evaluated.
            target.DataContext = null;
            BindDataContext(target, dataContext);
        }

        /// <summary>
        /// データコンテキストのバインドを行なう。
        /// </summary>
        /// <param name="target">対象UI。</param>
        /// <param name="dataContext">データコンテキスト。</param>
        public static void BindDataContext(FrameworkElement target, object dataContext)
        {
            if (target == null) return;
            target.DataContext = dataContext;

            // Selector(ComboBox,ListBox,Listview)のみの特別系処理。
            // SelectedValuePathの指定方法によって、SelectedItemに設定された値のプロパティを参照して、SelectedValueにセットする。
            var selector = target as Selector;
            // Only Selectors with a non-blank SelectedValuePath get the extra step; all other
            // elements just receive the DataContext.
            if (selector != null && !string.IsNullOrWhiteSpace(selector.SelectedValuePath))
            {
                var itemBinding = BindingOperations.GetBinding(selector, Selector.SelectedItemProperty);
                if (itemBinding != null && itemBinding.Path != null)
                {
                    // Resolves the SelectedItem binding path against the new DataContext, then
                    // SelectedValuePath on that item; for a path of "Current.Item" and
                    // SelectedValuePath "Id", SelectedValue becomes DataContext.Current.Item.Id.
                    var item = ReflectionUtility.GetHierarchicalPropertyValue(selector.DataContext, itemBinding.Path.Path);
                    selector.SelectedValue = ReflectionUtility.GetHierarchicalPropertyValue(item, selector.SelectedValuePath);
                }
                try
                {
                    // When SelectedValuePath is itself bound, the path is read directly from the
                    // new dataContext and overrides the value set above; any failure is only
                    // logged.
                    var pathBinding = BindingOperations.GetBinding(selector, Selector.SelectedValuePathProperty);
                    if (pathBinding != null && pathBinding.Path != null)
                    {
                        selector.SelectedValue = ReflectionUtility.GetHierarchicalPropertyValue(dataContext, selector.SelectedValuePath);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// 親子関係のUserControlタイプを探索。
        /// </summary>
        public static UserControl GetParentUserControl(Control target)
        {
            // Starts from target's parent, so target itself is never returned; the loop ends with
            // null at the first parent that is not a Control, even if a UserControl sits higher
            // up.
            Control result = target;
            while (result != null)
            {
                result = result.Parent as Control;
                if (result is UserControl) return (UserControl)result;
            }
            return null;
        }

        /// <summary>
        /// 視覚ツリー配下から一致する名称の要素を探索する。
        /// </summary>
        public static List<T> FindChildren<T>(FrameworkElement target, string name)
        {
            // Gathers every FrameworkElement below target, then keeps those whose Name matches and
            // that are of type T; a name match of another type is dropped.
            var r = TreeHelper.FindChildren<FrameworkElement>(target);
            return r.Where(f => f.Name == name).OfType<T>().ToList();
        }

        /// <summary>
        /// 視覚ツリー配下から一致する名称の最初の要素を探索する。
        /// </summary>
        public static T FindChild<T>(FrameworkElement target, string name)
        {
            // Returns default(T) when no element matches.
            return FindChildren<T>(target, name).FirstOrDefault();
        }

        public static void AddFirstAssignableEventForControls(Page page, List<EventDefinition> definitions, List<Type> ignoreTypes = null)
        {
            // Elements that are not Control are skipped; ignoreTypes is passed through unchanged.
            OperateLogicalChildren(page, new Action<DependencyObject>(t => { var c = t as Control; if (c != null) EventUtility.AddFirstAssignableEvent(c, definitions, ignoreTypes); }));
        }

        public static void AddAllAssignableEventForControls(Page page, List<EventDefinition> definitions)
        {
            OperateLogicalChildren(page, new Action<DependencyObject>(t => { var c = t as Control; if (c != null) EventUtility.AddAllAssignableEvent(c, definitions); }));
        }

        /// <summary>
        /// A null viewBaseElement makes the window open at screen point (0, 0).
        /// </summary>
        public static void AddAutoCloseEvent(UIElement clickElement, Window closeWindow, UIElement viewBaseElement = null) 
        {
            AddAutoCloseEvent(clickElement, closeWindow, GetLeftUnderPoint(viewBaseElement));
        }

        /// <summary>
        /// 非アクティブ化時に自動で閉じるイベントを追加する。
        /// </summary>
        /// <param name="clickElement">呼び出し元UI。</param>
        /// <param name="closeWindow">閉じる対象のウィンドウ。</param>
        /// <param name="viewBasePoint">表示位置。</param>
        public static void AddAutoCloseEvent(UIElement clickElement, Window closeWindow, Point viewBasePoint)
        {
            // Without both elements no handlers are attached. Otherwise the Deactivated handler
            // closes the window and ignores any exception from Close.
            if (clickElement == null || closeWindow == null) return;
            //以下ツールウィンドウ時の処理。
            if (clickElement is Window)
            {
                (clickElement as Window).Cursor = Cursors.Arrow;
                (clickElement as Window).ForceCursor = true;
            }
            //deactiveイベント設定。
            closeWindow.Deactivated += new EventHandler((sender, e) => { if (closeWindow == null) return; try { closeWindow.Close(); } catch (System.Exception ex) { } });
            // On closing, a calling Window gets its cursor override released and focus back,
            // undoing the forced arrow cursor set above.
            closeWindow.Closing += new System.ComponentModel.CancelEventHandler((sender, e) =>
            {
                if (clickElement is Window)
                {
                    (clickElement as Window).Cursor = null;
                    (clickElement as Window).ForceCursor = false;
                    (clickElement as Window).Focus();
                }
            });
            //位置調整。
            try
            {
                // Failures when moving the window are logged and leave it where it was.
                closeWindow.Left = viewBasePoint.X;
                closeWindow.Top = viewBasePoint.Y;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }
        }

        /// <summary>
        /// 左下座標の取得メソッド
        /// </summary>
        /// <param name="element">対象UI。</param>
        public static Point GetLeftUnderPoint(UIElement element) 
        {
            if (element == null) return new Point(0, 0);
            try 
            {
                // Takes the element's top-left on screen and adds its rendered height; an element
                // at (100, 200) with height 30 gives (100, 230). If PointToScreen throws, for
                // example on an element not shown in a window, (0, 0) is returned.
                var t = element.PointToScreen(new Point(0, 0));
                t.Y += element.RenderSize.Height;
                return t;
            }
            catch (Exception ex) 
            {
                ExceptionUtility.DebugException(ex);
                return new Point(0, 0);
            }
        }

        public static void SetReadOnly(ComboBox target, bool isReadOnly)
        {
            if (target == null) return;
            target.IsReadOnly = isReadOnly;
            //以下は外見上readOnlyに見せるためにフォーカスを当てさせないようにしている。
            target.IsHitTestVisible = !isReadOnly;
            target.IsTabStop = !isReadOnly;
        }

        /// <summary>
        /// 非同期処理で行う描画の待機処理メソッド。
        /// </summary>
        public static void DoEvents()
        {
            var frame = new System.Windows.Threading.DispatcherFrame();

            // The callback ends the nested frame by clearing Continue.
            var cb = new System.Windows.Threading.DispatcherOperationCallback((obj) =>
            {
                var f = obj as System.Windows.Threading.DispatcherFrame;
                f.Continue = false;

                return null;
            });

            // 呼び出し
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
            System.Windows.Threading.DispatcherPriority.Background, cb, frame);

            // PushFrame runs a nested message loop on the current thread's dispatcher until the
            // Background-priority callback runs, so pending work of higher priority, such as
            // layout and rendering, is processed first.
            System.Windows.Threading.Dispatcher.PushFrame(frame);
        }

    }

    /// <summary>
    /// Every member is its own bit, None included, so several states can be combined and tested
    /// individually.
    /// </summary>
    [Flags]
    public enum WindowStatus {
        None = 0x0001,			        // 何の状態でもない。
        Initializing = 0x0002,	        // 初期処理中状態。
        FileLoading = 0x0004,           // ファイル読込中状態。
        Processing = 0x0008,	        // 処理中状態。
        Desposeing = 0x0010,            // 終了中状態。
        HistoryCreating = 0x0020,       // 履歴登録中状態。
        HistoryRestoring = 0x0040,        // 処理状態復元中状態。
    }
}
