/*
 * A Grid subclass with an empty constructor, so it adds nothing beyond plain Grid behaviour.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.Designer
{
    public class DesignerRulerGauge : Grid
    {
        public DesignerRulerGauge()
        {
        }
    }

}
