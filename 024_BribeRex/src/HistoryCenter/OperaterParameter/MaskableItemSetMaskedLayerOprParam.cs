/*
 * Records whether an item's layer is masked before and after an erase step, storing each flag as
 * True or False text.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 台书擦除操作参数
    /// </summary>
   public class MaskableItemSetMaskedLayerOprParam : OperaterParamBase
    {
        public bool OldIsMasked { get; set; }
        public bool NewIsMasked { get; set; }

        public MaskableItemSetMaskedLayerOprParam()
        {
            Action = SWOperationAction.ClearLayer;
        }

        /// <summary>
        /// Only a flip of the flag counts as a change.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return OldIsMasked != NewIsMasked;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldIsMasked.ToString();
            NewAttribute = NewIsMasked.ToString();
        }

        /// <summary>
        /// Both flags are read through ToBool. An exception shows an error box and does not reach
        /// the caller.
        /// </summary>
        public override void Parse()
        {
            try
            {
                OldIsMasked = OldAttribute.ToBool();
                NewIsMasked = NewAttribute.ToBool();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}
