// Stand-in for MahApps.Metro's WindowCommands (not served by any registry here): the buttons and
// boxes a MetroWindow shows in its title row, laid out in one horizontal row.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class WindowCommands : ItemsControl
    {
        public WindowCommands()
        {
            var panel = new System.Windows.FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }
    }
}
