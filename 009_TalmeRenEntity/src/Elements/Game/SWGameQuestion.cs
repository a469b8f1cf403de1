/*
 * Extends the game item base with the correct-answer text for a question, plus a Clone that copies
 * this text along with every other field.
 */
namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 游戏题目
    /// </summary>
    public class SWGameQuestion : SWGameItemBase
    {
        /// <summary>
        /// Null until set. This class holds the text and never compares it with anything.
        /// </summary>
        private string answer;
        /// <summary>
        /// 正确答案
        /// </summary>
        public string StrAnswer
        {
            get { return answer; }
            set { answer = value; RaisePropertyChanged("StrAnswer"); }
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            SWGameQuestion returnValue = this.MemberwiseClone() as SWGameQuestion;
            returnValue.SetANewID(newID);
            return returnValue;
        }
    }
}
