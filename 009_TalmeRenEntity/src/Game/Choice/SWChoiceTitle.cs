/*
 * Extends GameImageInfo with the child questions of a choice title, read from "children", plus the
 * font size and brush for option text. The setters use the inherited RaisePropertyChanged.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using System.Windows.Media;


namespace TalmeRen.Entity.Game.Choice
{
    [JsonObject]
    public class SWChoiceTitle : GameImageInfo
    {
        #region 构造函数

        public SWChoiceTitle()
        {
        }

        #endregion

        #region 公共属性

        [JsonProperty(PropertyName = "children")]
        public List<SWChoiceTitleChildren> LstChildren
        {
            get
            {
                return children;
            }
            set
            {
                children = value;

                // This fires only when the whole list is replaced; adding to or removing from the
                // existing List<T> raises no event.
                RaisePropertyChanged("LstChildren");
            }
        }

        /// <summary>
        ///  选项文字大小
        /// </summary>
        [JsonProperty(PropertyName = "itemfontsize")]
        public double DblItemFontSize
        {
            get
            {
                return itemfontsize;
            }
            set
            {
                itemfontsize = value;

                RaisePropertyChanged("DblItemFontSize");
            }
        }

        /// <summary>
        ///  选项文字颜色
        /// </summary>
        [JsonProperty(PropertyName = "itemfontcolor")]
        public Brush ItemFontColor
        {
            get
            {
                return itemfontcolor;
            }
            set
            {
                itemfontcolor = value;

                RaisePropertyChanged("ItemFontColor");
            }
        }

        #endregion

        #region 私有属性

        private List<SWChoiceTitleChildren> children;

        private double itemfontsize;
        /// <summary>
        /// The brush stays null and the font size stays 0 until set; this class supplies no
        /// defaults.
        /// </summary>
        private Brush itemfontcolor;

        #endregion

    }
}
