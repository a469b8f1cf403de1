/*
 * Marks a page layout change. Unlike the other classes here it sets no Action in its constructor,
 * reports every change, and leaves conversion and parsing to the base.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 页布局变化的操作参数
    /// </summary>
    public class LayoutUpdateOperaterParam : OperaterParamBase
    {
        public override bool CheckHasChanged()
        {
            return true;
        }
        public LayoutUpdateOperaterParam() { }
    }
}
