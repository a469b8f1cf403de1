/*
 * Keeps the map tree style before and after a reset, stored as enum names in the old and new
 * attribute strings.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    /// <summary>
    /// 导图视图 样式参数
    /// </summary>
    public class MapTreeStyleOperaterParam : OperaterParamBase
    {
        public SWMapTreeStyle OldStyle;
        public SWMapTreeStyle NewStyle;
        public MapTreeStyleOperaterParam()
        {
            this.Action = SWOperationAction.ResetMapTreeStyle;
        }

        /// <summary>
        /// Always reports a change, so a reset is recorded even when the old and new style are the
        /// same.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = this.OldStyle.ToString();
            this.NewAttribute = this.NewStyle.ToString();
        }
        /// <summary>
        /// Each attribute is one whole enum name with no splitting, and a bad name shows an error
        /// box.
        /// </summary>
        public override void Parse()
        {
            try
            {
                this.OldStyle = OldAttribute.StringToEnum<SWMapTreeStyle>();
                this.NewStyle = NewAttribute.StringToEnum<SWMapTreeStyle>();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
