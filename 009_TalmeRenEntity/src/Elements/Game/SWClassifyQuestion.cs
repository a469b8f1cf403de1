/*
 * Defines the container of a classification game. It is a game question that also stores a
 * pre-move position and a dictionary of its answers keyed by Guid.
 */
using System;
using System.Collections.Generic;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 分类游戏容器
    /// </summary>
    public class SWClassifyQuestion : SWGameQuestion
    {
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

        /// <summary>
        /// Null until assigned. Replacing the dictionary raises DicAnswer, but adding or removing
        /// entries does not, because Dictionary has no change notification.
        /// </summary>
        private Dictionary<Guid, string> dicAnswer;

      
        /// <summary>
        /// 该分类下的所有答案
        /// </summary>
        public Dictionary<Guid, string> DicAnswer
        {
            get { return dicAnswer; }
            set { dicAnswer = value;
            RaisePropertyChanged("DicAnswer");
            }
        }


        /// <summary>
        /// 创建一个新的分类游戏题目对象
        /// </summary>
        public SWClassifyQuestion()
        {
            this.SwElementType = SWElementType.CLASSIFYGAMEQUESTION;
            this.StrTypeName = "分类游戏容器";
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            // The shallow copy shares the same DicAnswer instance with the original, so changing
            // entries through either object changes both.
            SWClassifyQuestion returnValue = this.MemberwiseClone() as SWClassifyQuestion;
            returnValue.SetANewID(newID);
            return returnValue;
        }
    }
}
