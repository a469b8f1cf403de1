/*
 * A Grid with a transparent background, so it receives hits over its whole area, and no other
 * behaviour.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BribeRex.Designer
{
    public class InkPanel : Grid
    {
        public InkPanel() : base()
        {
            this.Background = Brushes.Transparent;
        }
        
    }
}
