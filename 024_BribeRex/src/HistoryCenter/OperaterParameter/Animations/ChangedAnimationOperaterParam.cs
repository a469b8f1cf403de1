/*
 * Records the replacement of an item's animation by keeping the whole old and new ItemAnimation
 * objects. Each object is stored as one JSON string in its attribute. Parse converts the first
 * field of each split string back into an ItemAnimation, and CheckHasChanged always returns true.
 */
using System;
using TalmeRen.Animation.Entity;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    /// <summary>
    /// 替换动画
    /// </summary>
    public class ChangedAnimationOperaterParam : OperaterParamBase
    {
        //替换动画时，需要记录的动画
        public ItemAnimation AnimationOld;
        public ItemAnimation AnimationNew;

        public ChangedAnimationOperaterParam()
            : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.AnimationEffect;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // Each attribute holds a single JSON value with no separator added, which is why Parse
            // reads only index 0.
            this.OldAttribute = JsonHelper.ToJson(AnimationOld);
            this.NewAttribute = JsonHelper.ToJson(AnimationNew);
        }

        public override void Parse()
        {
            try
            {
                string[] strOldAttribute = this.OldAttribute.SplitArray();
                AnimationOld = JsonHelper.ToObject<ItemAnimation>(strOldAttribute[0]);

                string[] strNewAttribute = this.NewAttribute.SplitArray();
                AnimationNew = JsonHelper.ToObject<ItemAnimation>(strNewAttribute[0]);
            }
            catch (Exception e)
            {
                // A failed conversion is reported to the user; animation fields not yet reached
                // keep their earlier values.
                ShowMessageBox.ShowError(e.Message, e, "", "", "");
            }
        }
    }
}
