/*
 * Defines the answer piece of a group competition game. It adds image paths for the right and
 * wrong outcomes and implements IAnswerImage.
 */
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 分组竞争游戏答案
    /// </summary>
    public class SWGroupAnswer : SWGameAnswer, IAnswerImage
    {

        /// <summary>
        /// Paths are stored exactly as given, with no existence check.
        /// </summary>
        private string rightPath;
        /// <summary>
        /// 答对时的图片路径
        /// </summary>
        public string StrRightImagePath
        {
            get { return rightPath; }
            set { rightPath = value; RaisePropertyChanged("StrRightImagePath"); }
        }

        private string wrongPath;
        /// <summary>
        /// 答错时的图片路径
        /// </summary>
        public string StrWrongImagePath
        {
            get { return wrongPath; }
            set { wrongPath = value; RaisePropertyChanged("StrWrongImagePath"); }
        }

        /// <summary>
        /// 创建一个新的分组竞争游戏答案对象
        /// </summary>
        public SWGroupAnswer()
        {
            // Unlike the classify, fill-blank and pair answers, it sets IsHiddenInTeaching to
            // true, so every new group answer starts hidden in that mode. A clone copies whatever
            // value that setting holds.
            this.SwElementType = SWElementType.GROUPGAMEANSWER;
            this.IsHiddenInTeaching = true;
            this.StrTypeName = "分组竞争游戏答案";
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            SWGroupAnswer returnValue = this.MemberwiseClone() as SWGroupAnswer;
            returnValue.SetANewID(newID);
            return returnValue;
        }
    }
}
