/*
 * Starts the ancestor search at the visual parent, so the child itself is never returned even when
 * it is a T; the upward walk is left to VisualHelper.FindParent.
 */
using System.Windows;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace TalmeRen.WritingPaper.Utility
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// 最近的 T 类型祖先，不含自身：在 Canvas 上调用得到外一层的 Canvas
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            return VisualHelper.FindParent<T>(VisualTreeHelper.GetParent(child));
        }
    }
}
