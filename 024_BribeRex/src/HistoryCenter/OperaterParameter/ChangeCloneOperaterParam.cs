/*
 * Keeps a clone flag's before and after values for the history list, stored as the text of each
 * bool and turned back into bools by Parse.
 */
using System;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class ChangeCloneOperaterParam : OperaterParamBase
    {
        public bool IsCloneOld = false;

        public bool IsCloneNew = false;

        public ChangeCloneOperaterParam()
            : base()
        {
            Action = SWOperationAction.ChangeClone;
        }

        public override bool CheckHasChanged()
        {
            // A change exists only when the two flags differ; both default to false, so an
            // untouched record reports no change.
            return !(IsCloneOld == IsCloneNew);
        }

        public override void ConvertToHistoryInfo()
        {
            // bool.ToString writes "True" or "False", which is the text Parse later hands to
            // ToBool.
            this.OldAttribute = IsCloneOld.ToString();
            this.NewAttribute = IsCloneNew.ToString();
        }

        public override void Parse()
        {
            // A failure while converting is shown to the user in an error box instead of being
            // thrown; a flag already read before the failure keeps its new value.
            try
            {
                string oldAttribute = this.OldAttribute;
                this.IsCloneOld = oldAttribute.ToBool();
                string newAttribute = this.NewAttribute;
                this.IsCloneNew = newAttribute.ToBool();
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.Message, e);
            }
        }
    }
}
