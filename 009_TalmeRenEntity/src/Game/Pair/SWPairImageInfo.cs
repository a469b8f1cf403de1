/*
 * Extends GameImageInfo with a current position (DblX, DblY) and a second stored pair (DblOldX,
 * DblOldY), all of them notifying. No JSON attributes apply, so if serialized the C# names become
 * the keys.
 */
namespace TalmeRen.Entity.Game.Pair
{
    /// <summary>
    /// 游戏：搭配
    /// </summary>
    public class SWPairImageInfo : GameImageInfo
    {
        #region 可变属性

        /// <summary>
        /// X轴
        /// </summary>
        private double dblX;

        public double DblX
        {
            get { return dblX; }
            set 
            {
                dblX = value;

                RaisePropertyChanged("DblX");
            }
        }

        /// <summary>
        /// Y轴
        /// </summary>
        private double dblY;

        public double DblY
        {
            get { return dblY; }
            set
            {
                dblY = value;

                RaisePropertyChanged("DblY");
            }
        }


        /// <summary>
        /// Setting DblX or DblY leaves the Old pair untouched. A caller that wants the Old pair to
        /// hold the previous position must copy the values before assigning new ones.
        /// </summary>
        private double dblOldX;

        public double DblOldX
        {
            get { return dblOldX; }
            set
            {
                dblOldX = value;

                RaisePropertyChanged("DblOldX");
            }
        }

        private double dblOldY;

        public double DblOldY
        {
            get { return dblOldY; }
            set
            {
                dblOldY = value;

                RaisePropertyChanged("DblOldY");
            }
        }

        #endregion
    }
}
