/*
 * A transparent-background Grid used as a container keyed by type. Add inserts an element only
 * when no child of type T, or a derived type, is present. Get returns the first such child or
 * null, and Clear removes all children.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BribeRex.Designer
{
    /// <summary>
    /// 第三方扩展Panel面板
    /// </summary>
    public class ThirdpartyExtendPanel : Grid
    {
        public ThirdpartyExtendPanel()
        {
            this.Background = Brushes.Transparent;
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
