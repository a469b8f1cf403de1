/*
 * Provides the shared answer type for game elements. It adds no fields to SWGameItemBase, and its
 * constructor sets no element type, so each concrete answer subclass assigns its own.
 */
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Elements.Game.InterFace;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 游戏互动元素答案对象，下落游戏答案对象，知识配对游戏答案
    /// </summary>
    public class SWGameAnswer : SWGameItemBase
    {
        /// <summary>
        /// 创建一个游戏互动元素答案对象
        /// </summary>
        public SWGameAnswer()
        {
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            SWGameAnswer returnValue = this.MemberwiseClone() as SWGameAnswer;
            returnValue.SetANewID(newID);
            return returnValue;
        }
    }
}
