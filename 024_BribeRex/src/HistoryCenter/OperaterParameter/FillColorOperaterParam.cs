/*
 * Marks a restore-default-color step: it sets its own action tag, reports every step as changed,
 * and keeps the base conversions.
 */
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter
{
  /// <summary>
  /// 恢复默认颜色属性参数
  /// </summary>
    public class FillColorOperaterParam : OperaterParamBase
    {
        public FillColorOperaterParam()
        {
            Action = TalmeRen.Enumerates.SWOperationAction.DefaultColor;
        }
        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}
