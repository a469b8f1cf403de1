/*
 * Supplies a Grid whose only addition is a transparent background, so its empty areas still take
 * part in WPF hit testing and receive mouse and touch input.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BribeRex.Designer.DesignerItems;
using BribeRex.Common;
using TalmeRen.Utilities;
using BribeRex.HistoryCenter;
using TalmeRen.Animation;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Enumerates;
using TalmeRen.Common;

namespace BribeRex.Designer
{
    public class ExtendPanel : System.Windows.Controls.Grid
    {
        public ExtendPanel() : base()
        {
            this.Background = Brushes.Transparent;
        }
    }
}
