/*
 * Forms the base of the game elements here, adding to SWElement the owning player, text content, a
 * background key and text layout settings. Each property raises its own notification when set.
 * Clone makes a shallow copy and passes the newID flag to SetANewID, a pattern that each subclass
 * repeats for its own type.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 游戏互动元素基类
    /// </summary>
    [Serializable]
    public class SWGameItemBase : SWElement
    {

        /// <summary>
        /// Starts as the empty Guid until a player is assigned.
        /// </summary>
        private Guid player;
        /// <summary>
        /// 游戏玩家本人
        /// </summary>
        public Guid BelongPlayerId
        {
            get { return player; }
            set { player = value; RaisePropertyChanged("BelongPlayerId");
            }
        }


        private string content;
        /// <summary>
        /// 获取或设置文本内容
        /// </summary>
        public string StrContent
        {
            get { return content; }
            set { content = value; RaisePropertyChanged("StrContent"); }
        }

        private string backgroundKey;
        /// <summary>
        /// 背景元素在字典中的唯一标识
        /// </summary>
        public string StrBackgroundKey
        {
            get { return backgroundKey; }
            set { backgroundKey = value; RaisePropertyChanged("StrBackgroundKey");
            }
        }

        /// <summary>
        /// 文字的水平方向
        /// </summary>
        public HorizontalAlignment horizontal;
        /// <summary>
        /// 文字的水平方向
        /// </summary>
        public HorizontalAlignment TextHorizontal
        {
            // The public fields horizontal and vertical can be written directly, which skips the
            // notifications these properties raise. Their defaults are Left and Top, the zero
            // values of the enums.
            get { return horizontal; }
            set { horizontal = value; RaisePropertyChanged("TextHorizontal");
            }
        }
        /// <summary>
        /// 文字的垂直方向
        /// </summary>
        public VerticalAlignment vertical;
        /// <summary>
        /// 文字的垂直方向
        /// </summary>
        public VerticalAlignment TextVertical
        {
            get { return vertical; }
            set { vertical = value; RaisePropertyChanged("TextVertical");
            }
        }

        /// <summary>
        /// Thickness is a struct, so a clone gets its own copy of the margin.
        /// </summary>
        private Thickness textMargin;
        /// <summary>
        /// 获取或设置文本的边距
        /// </summary>
        public Thickness TextMargin
        {
            get { return textMargin; }
            set { textMargin = value; RaisePropertyChanged("TextMargin"); }
        }

        private double textFontSize;
        /// <summary>
        /// 获取或设置字体大小
        /// </summary>
        public double DblTextFontSize
        {
            get { return textFontSize; }
            set { textFontSize = value; RaisePropertyChanged("DblTextFontSize"); }
        }

        /// <summary>
        /// Null until set. Brush is a reference type, so a clone shares the same brush object with
        /// the original.
        /// </summary>
        private Brush textForeground;
        /// <summary>
        /// 获取或设置文本的前景色
        /// </summary>
        public Brush TextForeground
        {
            get { return textForeground; }
            set { textForeground = value; RaisePropertyChanged("TextForeground"); }
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            // MemberwiseClone returns the runtime type, so the as cast succeeds even for a
            // subclass that does not override Clone.
            SWGameItemBase returnValue = this.MemberwiseClone() as SWGameItemBase;
            returnValue.SetANewID(newID);
            return returnValue;
        }
    }
}
