using BribeRex.Common;
using BribeRex.Controller;
using BribeRex.Designer.DataTransfer;
using BribeRex.Designer.DesignerItems.Custom;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.UI.Helper;
using BribeRex.UI.UserControls.RulerGauge;
using BribeRex.UI.Window;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.RulerGauge;
using TalmeRen.Facade;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.Designer
{
    /// <summary>
    /// Grid with only a constructor; it adds no behaviour of its own.
    /// </summary>
    public class DesignerRulerGauge : Grid
    {
        public DesignerRulerGauge()
        {
        }
    }

}
