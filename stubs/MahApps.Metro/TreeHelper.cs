// Stand-in for MahApps.Metro's TreeHelper (not served by any registry here): FindChild, which walks
// the visual tree below a parent for the first child of a type with the given name, and FindChildren,
// every child of a type below it.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    public static class TreeHelper
    {
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
                return null;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && (string.IsNullOrEmpty(childName) || (child as FrameworkElement)?.Name == childName))
                    return found;
                var deeper = FindChild<T>(child, childName);
                if (deeper != null)
                    return deeper;
            }
            return null;
        }

        public static IEnumerable<T> FindChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                yield break;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                    yield return found;
                foreach (var deeper in FindChildren<T>(child))
                    yield return deeper;
            }
        }
    }
}
