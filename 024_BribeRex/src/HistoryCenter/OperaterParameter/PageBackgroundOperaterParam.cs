/*
 * Stores a page background change as two SWBackground objects. ConvertToHistoryInfo serializes
 * them to JSON strings and Parse deserializes them back; the constructor fixes the action to
 * CHANGE_BACKGROUND.
 */
using System;
using TalmeRen.Enumerates;
using System.Windows;
using TalmeRen.Utilities;
using TalmeRen.Entity.Table;
using TalmeRen.ExMessageBox;
using System.Runtime.Serialization.Json;
using TalmeRen.Entity.Pages.Background;
namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 换背景历史参数类
    /// </summary>
    public class PageBackgroundOperaterParam : OperaterParamBase
    {
        public PageBackgroundOperaterParam()
        {
            this.Action = SWOperationAction.CHANGE_BACKGROUND;
        }

        /// <summary>
        /// 背景老参数
        /// </summary>
        public SWBackground OldBackground { get; set; }
        /// <summary>
        /// 背景新参数
        /// </summary>
        public SWBackground NewBackground { get; set; }
        /// <summary>
        /// Reports a change on every call without comparing the two backgrounds.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }
        //changebackgroundparam
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = this.OldBackground.ToJson();
            this.NewAttribute = this.NewBackground.ToJson();
        }

        public override void Parse()
        {
            // No try/catch surrounds the deserialization, so an exception from a malformed string
            // propagates to the caller.
            OldBackground = JsonHelper.ToObject<SWBackground>(OldAttribute);
            NewBackground = JsonHelper.ToObject<SWBackground>(NewAttribute);

        }
    }
}
