/*
 * A Grid subclass whose constructor is empty, so it behaves as a plain Grid.
 */
using BribeRex.Designer;
using TalmeRen.ExMessageBox;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.Designer
{
    /// <summary>
    /// 编辑工具层
    /// </summary>
    public class TopMostToolsPanel : Grid
    {
        public TopMostToolsPanel()
        {
        }
    }
}
