/*
 * Marks an animation playback as a history action that carries no old or new values, and
 * CheckHasChanged always returns true, so every playback is recorded.
 */
using System;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    /// <summary>
    /// 播放动画
    /// </summary>
    public class AnimationPlayerOperaterParam : OperaterParamBase
    {
        public AnimationPlayerOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.AnimationPlayer;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}
