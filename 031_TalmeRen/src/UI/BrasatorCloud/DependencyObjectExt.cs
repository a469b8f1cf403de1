/*
 * Extension helpers that walk the WPF visual tree through VisualTreeHelper. GetAncestor climbs the
 * parent chain. FindVisualChildren lazily yields descendants of a type in depth-first pre-order.
 * FindVisualChild returns the first item of that sequence.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.UI.BrasatorCloud
{
    /// <summary>
    /// 扩展DependencyObject 帮助类，暂时用作与UI相关的对象查找
    /// </summary>
    public static class DependencyObjectExt
    {
        /// <summary>
        /// Tests the starting element itself first, so it is returned when it already is a T.
        /// Reaching the root without a match returns default(T), which is null for reference types.
        /// </summary>
        public static T GetAncestor<T>(this DependencyObject element)
        {
            while (element != null && !(element is T))
            {
                element = VisualTreeHelper.GetParent(element);
            }

            if (element != null && element is T)
            {
                return (T)(object)element;
            }

            return default(T);
        }

        /// <summary>
        /// 找到指定范围内指定类型的对象
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // The loop rereads the child count on every pass, and it yields once for each
                // direct child.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Each child is yielded before its own descendants. A match nested inside
                    // another match therefore comes after it.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// 取得模版控件
        /// </summary>
        /// <typeparam name="childItem">控件类型</typeparam>
        /// <param name="obj">对象</param>
        /// <returns>控件</returns>
        public static childItem FindVisualChild<childItem>(this DependencyObject obj) where childItem : DependencyObject
        {
            // The iterator is lazy, so the walk stops at the first match instead of visiting the
            // whole subtree.
            foreach (childItem child in FindVisualChildren<childItem>(obj))
            {
                return child;
            }

            return null;
        }

    }// class end
}
