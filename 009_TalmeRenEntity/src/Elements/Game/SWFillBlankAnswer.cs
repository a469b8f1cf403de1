/*
 * Defines the answer piece of a fill-in-the-blank game, adding to SWGameAnswer a key for the blank
 * it targets and a stored pre-move position.
 */
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 填空游戏答案
    /// </summary>
    public class SWFillBlankAnswer : SWGameAnswer
    {

        /// <summary>
        /// Left null until set. This class never checks the key against any question.
        /// </summary>
        private string key;
        /// <summary>
        /// 该答案的标记，针对哪个空
        /// </summary>
        public string StrKey
        {
            get { return key; }
            set { key = value; RaisePropertyChanged("StrKey"); }
        }

        /// <summary>
        /// Assigns the element type and display type name that identify this class, since
        /// SWGameAnswer's constructor assigns neither.
        /// </summary>
        public SWFillBlankAnswer()
        {
            this.SwElementType = SWElementType.FILLBLANKGAMEANSWER;
            this.StrTypeName = "填空游戏答案";
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            // The copy keeps the same StrKey and coordinates, so it targets the same blank as the
            // original.
            SWFillBlankAnswer returnValue = this.MemberwiseClone() as SWFillBlankAnswer;
            returnValue.SetANewID(newID);
            return returnValue;
        }

        private double dblOldX;
        /// <summary>
        /// 获取或设置图片在移动之前的X坐标
        /// </summary>
        public double DblOldX
        {
            get { return dblOldX; }
            set { dblOldX = value; RaisePropertyChanged("DblOldX"); }
        }

        private double dblOldY;
        /// <summary>
        /// 获取或设置图片在移动之前的Y坐标
        /// </summary>
        public double DblOldY
        {
            get { return dblOldY; }
            set { dblOldY = value; RaisePropertyChanged("DblOldY"); }
        }
   
    }
}
