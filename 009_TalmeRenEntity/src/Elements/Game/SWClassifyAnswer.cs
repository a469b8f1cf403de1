/*
 * Defines the answer piece of a classification game. It extends SWGameAnswer with normal and
 * action images, a QuestionId naming the category it belongs to, and a stored pre-move position.
 * The constructor tags it with its element type and type name.
 */
using System;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 分类游戏答案
    /// </summary>
    public class SWClassifyAnswer : SWGameAnswer
    {
        private string normalgif;
        /// <summary>
        /// 未操作时的图片
        /// </summary>
        public string StrNormalGif
        {
            get { return normalgif; }
            set { normalgif = value; 
            RaisePropertyChanged("StrNormalGif");
            }
        }

        private string actiongif;
        /// <summary>
        /// 操作时的图片
        /// </summary>
        public string StrActionGif
        {
            get { return actiongif; }
            set { actiongif = value; 
            RaisePropertyChanged("StrActionGif");
            }
        }

        /// <summary>
        /// Starts as new Guid(), the empty Guid, until a category is assigned.
        /// </summary>
        private Guid questionId = new Guid();
        /// <summary>
        /// 该答案属于哪个分类
        /// </summary>
        public Guid QuestionId
        {
            get { return questionId; }
            set { questionId = value;
            RaisePropertyChanged("QuestionId");
            }
        }
       

        /// <summary>
        /// 创建一个新的分类游戏答案对象
        /// </summary>
        public SWClassifyAnswer()
        {
            this.SwElementType = SWElementType.CLASSIFYGAMEANSWER;
            this.StrTypeName = "分类游戏答案";
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            // MemberwiseClone creates an object of the same runtime type, so the cast succeeds. It
            // copies every field, including QuestionId and the pre-move coordinates, so the copy
            // stays in the same category before SetANewID receives the newID flag.
            SWClassifyAnswer returnValue = this.MemberwiseClone() as SWClassifyAnswer;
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
