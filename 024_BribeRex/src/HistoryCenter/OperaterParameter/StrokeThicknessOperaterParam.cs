/*
 * Marks a stroke thickness edit with the CHANGE_STROKE_THICKNESS action. It always reports a
 * change and keeps the base class's empty conversion and parsing.
 */
using System;
using TalmeRen.Entity.Pages.Background;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 边框宽度历史参数类
    /// </summary>
    public class StrokeThicknessOperaterParam : OperaterParamBase
    {

        public StrokeThicknessOperaterParam()
        {
            this.Action = SWOperationAction.CHANGE_STROKE_THICKNESS;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}
