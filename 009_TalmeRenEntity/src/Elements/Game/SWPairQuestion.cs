/*
 * Defines the question side of the knowledge-pairing game. It adds no members to SWGameQuestion
 * and only sets its element type and type name.
 */
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 知识配对游戏题目
    /// </summary>
    public class SWPairQuestion : SWGameQuestion
    {
        /// <summary>
        /// 创建一个新的知识配对游戏题目对象
        /// </summary>
        public SWPairQuestion()
        {
            this.SwElementType = SWElementType.PAIRGAMEQUESTION;
            this.StrTypeName = "配对游戏题目";
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            // The copy keeps StrAnswer and all text styling before SetANewID handles the id.
            SWPairQuestion returnValue = this.MemberwiseClone() as SWPairQuestion;
            returnValue.SetANewID(newID);
            return returnValue;
        }
    }
}
