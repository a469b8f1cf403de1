/*
 * Tracks one player's identity and running result: a Guid id, a score, and counts of right and
 * wrong answers. Every assignment raises PropertyChanged so bound views refresh.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;

namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// 游戏玩家
    /// </summary>
    public class SWGamePlayer : NotificationObject
    {
        /// <summary>
        /// 玩家Id
        /// </summary>
        private Guid playerId;
        /// <summary>
        /// 玩家积分
        /// </summary>
        private double score;
        /// <summary>
        /// 玩家答对个数
        /// </summary>
        private int rightCount;
        /// <summary>
        /// 玩家答错个数
        /// </summary>
        private int errorCount;

        /// <summary>
        /// 玩家Id
        /// </summary>
        public Guid PlayerId
        {
            // PlayerId is Guid.Empty until assigned. Uniqueness among players is not enforced
            // here.
            get
            {
                return playerId;
            }
            set
            {
                playerId = value;
                RaisePropertyChanged("PlayerId");
            }
        }

        /// <summary>
        /// 积分
        /// </summary>
        public double DblScore
        {
            // The score and both counts are set directly. Nothing here derives the score from the
            // counts or keeps them non-negative, so a caller must write the new total, for example
            // IntRightCount = IntRightCount + 1.
            get
            {
                return score;
            }
            set
            {
                score = value;
                RaisePropertyChanged("DblScore");
            }
        }

        /// <summary>
        /// 正确的个数
        /// </summary>
        public int IntRightCount
        {
            get
            {
                return rightCount;
            }
            set
            {
                rightCount = value;
                RaisePropertyChanged("IntRightCount");
            }
        }

        /// <summary>
        /// 错误的个数
        /// </summary>
        public int IntErrorCount
        {
            get
            {
                return errorCount;
            }
            set
            {
                errorCount = value;
                RaisePropertyChanged("IntErrorCount");
            }
        }
    }
}
