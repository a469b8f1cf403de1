/*
 * Extends SWGameData with the group game's title styling and text, its answer and distractor
 * lists, the item images, and one item width and height. The first five properties raise
 * PropertyChanged on every assignment. The last three only store their value, so a view bound to
 * them keeps the old value after a later assignment until it reads the property again.
 */
using System.Collections.Generic;
using System.Windows.Media;

using Newtonsoft.Json;

namespace TalmeRen.Entity.Game.Group
{
    /// <summary>
    /// 游戏：分组
    /// </summary>
    public class SWGroupGameData : SWGameData
    {
        /// <summary>
        /// 标题文字大小
        /// </summary>
        public double DblTitleFontSize
        {
            get
            {
                return fontsize;
            }
            set
            {
                fontsize = value;

                RaisePropertyChanged("DblTitleFontSize");
            }
        }

        /// <summary>
        /// 标题文字颜色
        /// </summary>
        public Brush TitleFontColor
        {
            get
            {
                return fontcolor;
            }
            set
            {
                fontcolor = value;

                RaisePropertyChanged("TitleFontColor");
            }
        }

        /// <summary>
        /// 标题文字
        /// </summary>
        public string TitleContent
        {
            get
            {
                return content;
            }
            set
            {
                content = value;

                RaisePropertyChanged("TitleContent");
            }
        }

        /// <summary>
        /// 正确的答案
        /// </summary>
        public List<string> LstAnswers
        {
            get
            {
                return answer;
            }
            set
            {
                answer = value;

                RaisePropertyChanged("LstAnswers");
            }
        }

        /// <summary>
        /// 干扰项
        /// </summary>
        public List<string> LstDisturb
        {
            get
            {
                return disturb;
            }
            set
            {
                disturb = value;

                RaisePropertyChanged("LstDisturb");
            }
        }

        /// <summary>
        /// This setter raises no notification, so assign it before the view binds, or the change
        /// will not reach the screen on its own.
        /// </summary>
        public List<SWGroupItemImage> LstItemsImg 
        {
            get
            {
                return itemImgs;
            }
            set
            {
                itemImgs = value;
            }
        }

        /// <summary>
        /// Width and height are stored once for the whole object, not per item image, and both stay
        /// 0 if never set. Like LstItemsImg, neither setter notifies.
        /// </summary>
        public double DblItemWidth
        {
            get
            {
                return itemWidth;
            }
            set
            {
                itemWidth = value;
            } 
        }

        public double DblItemHeight
        {
            get
            {
                return itemHeight;
            }
            set
            {
                itemHeight = value;
            }
        }

        private double fontsize;
        private Brush fontcolor;
        private string content;

        private List<string> answer;
        private List<string> disturb;

        private List<SWGroupItemImage> itemImgs;
        private double itemWidth;
        private double itemHeight;
    }
}
