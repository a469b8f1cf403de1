/*
 * A Canvas used as a container keyed by type. Add inserts an element only if no child of type T,
 * or a type derived from it, is already present. Get returns the first such child or null, and
 * Clear removes all children.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.Designer
{
    /// <summary>
    /// 页面扩展Panel面板
    /// </summary>
    public class PageExtendPanel : Canvas
    {
        public PageExtendPanel()
        {            
        }

        public void Add<T>(T action) where T : FrameworkElement
        {
            var act = this.Children.OfType<T>().FirstOrDefault();
            if (act == null)
                this.Children.Add(action);
        }
        public T Get<T>() where T : FrameworkElement
        {
            return this.Children.OfType<T>().FirstOrDefault();
        }
        public void Clear()
        {
            this.Children.Clear();
        }

    }
}
