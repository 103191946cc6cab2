/*
 * Walks the WPF visual tree to collect descendants of a requested type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace AlriDex.WPF
{
    public static class TreeHelper
    {
        /// <summary>
        /// 視覚ツリー配下の全ての子孫要素のうち、T型のものを深さ優先で返す（対象自身は含まない）。
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(DependencyObject target) where T : DependencyObject
        {
            // Lazy iterator: nothing is walked until enumeration, and a null target yields an
            // empty sequence.
            if (target == null) yield break;
            // Depth-first: each matching child is yielded, then all of its descendants, before the
            // next sibling; a non-matching child is still searched below.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(target); i++)
            {
                var child = VisualTreeHelper.GetChild(target, i);
                if (child is T t) yield return t;
                foreach (var descendant in FindChildren<T>(child)) yield return descendant;
            }
        }
    }
}
