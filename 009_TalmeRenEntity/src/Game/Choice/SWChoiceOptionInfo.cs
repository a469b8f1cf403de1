/*
 * Describes an answer image's size and clickable region as notifying properties: DblWidth and
 * DblHeight from "width" and "height", and a WPF Thickness from "clickarea". The values are plain
 * storage with no checks, so zero, negative or NaN sizes pass through unchanged to whatever reads
 * them.
 */
using Newtonsoft.Json;

using Microsoft.Practices.Prism.ViewModel;
using System.Windows;

namespace TalmeRen.Entity.Game.Choice
{
    [JsonObject]
    public class SWChoiceOptionInfo : NotificationObject
    {
        #region 构造函数

        public SWChoiceOptionInfo()
        { }

        #endregion

        #region 公共属性

        /// <summary>
        /// 宽度
        /// </summary>
        [JsonProperty(PropertyName = "width")]
        public double DblWidth
        {
            get
            {
                return width;
            }
            set
            {
                width = value;

                RaisePropertyChanged("DblWidth");
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        [JsonProperty(PropertyName = "height")]
        public double DblHeight
        {
            get
            {
                return height;
            }
            set
            {
                height = value;

                RaisePropertyChanged("DblHeight");
            }
        }

        /// <summary>
        /// 点击区域
        /// </summary>
        [JsonProperty(PropertyName = "clickarea")]
        public Thickness ClickArea 
        {
            get
            {
                return clickarea;
            }
            set
            {
                clickarea = value;

                RaisePropertyChanged("ClickArea");
            }
        }

        #endregion

        #region 私有属性

        private double width;
        private double height;
        /// <summary>
        /// Thickness is a struct, so an unset click area is 0 on all four sides. To change one
        /// side, assign a whole new Thickness; that assignment is also what raises the
        /// notification.
        /// </summary>
        private Thickness clickarea;

        #endregion

    }
}
