/*
 * Marks a stroke color edit with the CHANGE_STROKE_COLOR action. It always reports a change and
 * keeps the base class's empty conversion and parsing.
 */
using System;
using TalmeRen.Entity.Pages.Background;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 边框颜色历史操作类
    /// </summary>
    public class StrokeColorOperaterParam : OperaterParamBase
    {
        public StrokeColorOperaterParam()
        {
            this.Action = SWOperationAction.CHANGE_STROKE_COLOR;
        }
        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}
