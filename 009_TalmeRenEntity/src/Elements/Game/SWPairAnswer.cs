/*
 * Defines the answer piece of a knowledge-pairing game. QuestionId links each answer to its
 * question, and the class also keeps a pre-move position.
 */
using System;
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 知识配对游戏答案
    /// </summary>
    public class SWPairAnswer : SWGameAnswer
    {

        /// <summary>
        /// Begins as new Guid(), the empty Guid. Each assignment raises QuestionId, so bindings
        /// pick up a new pairing.
        /// </summary>
        private Guid questionId = new Guid();
        /// <summary>
        /// 该答案属于哪个Question
        /// </summary>
        public Guid QuestionId
        {
            get { return questionId; }
            set { questionId = value;
            RaisePropertyChanged("QuestionId");
            }
        }

        /// <summary>
        /// 创建一个新的知识配对游戏答案对象
        /// </summary>
        public SWPairAnswer()
        {
            this.SwElementType = SWElementType.PAIRGAMEANSWER;
            this.StrTypeName = "知识配对游戏答案";
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            // The copy keeps the original's QuestionId, so it stays paired with the same question
            // unless reassigned.
            SWPairAnswer returnValue = this.MemberwiseClone() as SWPairAnswer;
            returnValue.SetANewID(newID);
            return returnValue;
        }

        /// <summary>
        /// These coordinates are only stored and announced here. Nothing in this class reads or
        /// restores them.
        /// </summary>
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
