/*
 * Defines the fill-in-the-blank game container. It adds no members to SWGameQuestion and differs
 * only in the element type and type name its constructor assigns.
 */
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 填空游戏容器
    /// </summary>
    public class SWFillBlankQuestion : SWGameQuestion
    {
        /// <summary>
        /// 创建一个新的填空游戏题目对象
        /// </summary>
        public SWFillBlankQuestion()
        {
            this.SwElementType = SWElementType.FILLBLANKGAMEQUESTION;
            this.StrTypeName = "填空游戏容器";
        }


        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            // Copies every field, including the inherited StrAnswer, before SetANewID applies the
            // newID flag.
            SWFillBlankQuestion returnValue = this.MemberwiseClone() as SWFillBlankQuestion;
            returnValue.SetANewID(newID);
            return returnValue;
        }
    }
}
