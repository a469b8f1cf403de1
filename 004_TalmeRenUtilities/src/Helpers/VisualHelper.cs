/*
 * Walks up from an element toward the root, looking for ancestors of a given type. Both searches
 * step with GetParent, which prefers the visual parent and falls back to the logical parent, so
 * the walk continues through content elements that have no visual parent. FindParent stops at the
 * first match, while FindVisualParent collects every match on the way up.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 可视树查找
    /// </summary>
    public static class VisualHelper
    {
        /// <summary>
        /// 最近的 T 类型祖先（含自身），找不到时返回 null
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject current = child;
            while (current != null)
            {
                // The start element is tested first, so a child that is already a T is itself
                // returned.
                if (current is T)
                {
                    return (T)current;
                }
                current = GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// 所有 T 类型的祖先（含自身），由近及远
        /// </summary>
        public static List<T> FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            var result = new List<T>();
            DependencyObject current = child;
            while (current != null)
            {
                if (current is T)
                {
                    result.Add((T)current);
                }
                current = GetParent(current);
            }
            return result;
        }

        /// <summary>
        /// 可视树上的父级；不在可视树中的元素（如文档内容）取逻辑父级
        /// </summary>
        private static DependencyObject GetParent(DependencyObject child)
        {
            // VisualTreeHelper.GetParent accepts only Visual or Visual3D, so other objects, such
            // as a Run, go straight to the logical tree.
            if (child is Visual || child is Visual3D)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(child);
                if (parent != null)
                {
                    return parent;
                }
            }
            // A null here ends the loop in both callers.
            return LogicalTreeHelper.GetParent(child);
        }
    }
}
