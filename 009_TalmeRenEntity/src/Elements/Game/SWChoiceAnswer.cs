/*
 * Option of a choice question: a SWGameAnswer with its own element type and name, cloned by a
 * memberwise copy that receives the newID flag.
 */
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 选择题的选项
    /// </summary>
    public class SWChoiceAnswer: SWGameAnswer
    {
        public SWChoiceAnswer()
        {
            this.SwElementType = SWElementType.ChoiceAnswer;
            StrTypeName = "选择题选项";
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override SWElement Clone(bool newID = true)
        {
            var result = MemberwiseClone() as SWChoiceAnswer;
            result.SetANewID(newID);
            return result;

        }
    }
}
