/*
 * Extends SWGameData with the logo image and connecting-line art for the classify game; each
 * setter replaces its field and raises PropertyChanged. With no JSON attributes, both would be
 * written under their C# names if this object is serialized.
 */
namespace TalmeRen.Entity.Game.Classify
{
    public class SWClassifyGameData : SWGameData
    {
        public SWFixImage FixImg
        {
            get
            {
                return fixImg;
            }
            set
            {
                fixImg = value;

                RaisePropertyChanged("FixImg");
            }
        }


        public SWConnectionLine ConnectionLine
        {
            get
            {
                return connectionLine;
            }
            set
            {
                connectionLine = value;

                RaisePropertyChanged("ConnectionLine");
            }
        }
        #region 可变属性

        private SWFixImage fixImg;

        private SWConnectionLine connectionLine;

        #endregion
    }
}
