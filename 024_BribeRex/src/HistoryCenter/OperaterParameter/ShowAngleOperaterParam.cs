/*
 * Records whether an angle is shown and which point it belongs to, before and after a change, as a
 * flag and a GUID joined by SP. The constructor fixes the action to CHANGE_SHOW_ANGLE.
 */
using System;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 显示角度历史参数类
    /// </summary>
    public class ShowAngleOperaterParam : OperaterParamBase
    {
       
        public ShowAngleOperaterParam()
        {

            this.Action = SWOperationAction.CHANGE_SHOW_ANGLE;
        }

        /// <summary>
        /// 是否显示角度 旧
        /// </summary>
        public bool OldShowAngle;

        /// <summary>
        /// 是否显示角度 新
        /// </summary>
        public bool NewShowAngle;
        /// <summary>
        /// 归属点 旧
        /// </summary>
        public Guid OldPointID;

        /// <summary>
        /// 归属点 新
        /// </summary>
        public Guid NewPointID;

        public override bool CheckHasChanged()
        {
            return true;
        }
        //showangleparam
        public override void ConvertToHistoryInfo()
        {
            // Guid.ToString writes the default hyphenated form, which Guid.Parse below accepts.
            this.OldAttribute = OldShowAngle + SP + OldPointID;
            this.NewAttribute = NewShowAngle + SP + NewPointID;
        }

        public override void Parse()
        {

            try
            {
                string[] arrold = OldAttribute.SplitArray();
                OldShowAngle = arrold[0].ToBool();
                // A malformed or empty ID makes Guid.Parse throw. The catch shows the message, and
                // the new side stays unread.
                OldPointID = Guid.Parse(arrold[1]);
                string[] arrnew = NewAttribute.SplitArray();
                NewShowAngle = arrnew[0].ToBool();
                NewPointID = Guid.Parse(arrnew[1]);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }


    }
}
