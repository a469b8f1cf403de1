/*
 * Records the removal of an item animation by holding the animation before and after as
 * ItemAnimation objects, each stored as a whole JSON string. Parse converts each attribute back
 * directly, without splitting and without a try/catch, so any exception from JsonHelper is not
 * caught here.
 */
using System;
using TalmeRen.Animation.Entity;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    /// <summary>
    /// 删除动画
    /// </summary>
    public class RemoveItemAnimationOperaterParam : OperaterParamBase
    {
        public RemoveItemAnimationOperaterParam()
            : base()
        {
            this.Action = SWOperationAction.RemoveItemAnimation;
        }

        public ItemAnimation OldItem { get; set; }

        public ItemAnimation NewItem { get; set; }

        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = JsonHelper.ToJson(OldItem);
            this.NewAttribute = JsonHelper.ToJson(NewItem);
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void Parse()
        {
            this.OldItem = JsonHelper.ToObject<ItemAnimation>(this.OldAttribute);
            this.NewItem = JsonHelper.ToObject<ItemAnimation>(this.NewAttribute);
        }
    }
}
