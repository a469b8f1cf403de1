/*
 * Extends GameImageInfo with two more image states for a character element, a selected image and a
 * right image, each with its own width and height. Because it inherits the base JSON keys, one
 * serialized object holds image, width, height and the other base keys together with selected,
 * selectedwidth, selectedheight, right, rightwidth and rightheight.
 */
using Newtonsoft.Json;
using System.Windows;

namespace TalmeRen.Entity.Game.XiaoXiaoLe
{
    /// <summary>
    /// Clone, inherited from GameImageInfo, copies this whole subtype but returns it typed as
    /// GameImageInfo. Cast the result back to SWXiaoXiaoLeCharacter to reach the extra properties.
    /// </summary>
    [JsonObject]
    public class SWXiaoXiaoLeCharacter : GameImageInfo
    {
        /// <summary>
        /// 选中图片
        /// </summary>
        private string selected;
        /// <summary>
        /// 选中宽度
        /// </summary>
        private double selectedWidth;
        /// <summary>
        /// 选中高度
        /// </summary>
        private double selectedHeight;

        /// <summary>
        /// 正确图片
        /// </summary>
        private string right;
        /// <summary>
        /// 正确宽度
        /// </summary>
        private double rightWidth;
        /// <summary>
        /// 正确高度
        /// </summary>
        private double rightHeight;

        /// <summary>
        /// 选中图片
        /// </summary>
        [JsonProperty(PropertyName = "selected")]
        public string StrSelectedImagePath
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                RaisePropertyChanged("StrSelectedImagePath");
            }
        }
        /// <summary>
        /// 选中宽度
        /// </summary>
        [JsonProperty(PropertyName = "selectedwidth")]
        public double DblSelectedWidth
        {
            // The selected size is stored apart from the base DblWidth and DblHeight; changing one
            // pair leaves the other untouched.
            get
            {
                return selectedWidth;
            }
            set
            {
                selectedWidth = value;
                RaisePropertyChanged("DblSelectedWidth");
            }
        }
        /// <summary>
        /// 选中高度
        /// </summary>
        [JsonProperty(PropertyName = "selectedheight")]
        public double DblSelectedHeight
        {
            get
            {
                return selectedHeight;
            }
            set
            {
                selectedHeight = value;
                RaisePropertyChanged("DblSelectedHeight");
            }
        }

        /// <summary>
        /// 正确图片
        /// </summary>
        [JsonProperty(PropertyName = "right")]
        public string StrRightImagePath
        {
            // StrRightImagePath is only a path string; no file is loaded or checked here.
            get
            {
                return right;
            }
            set
            {
                right = value;
                RaisePropertyChanged("StrRightImagePath");
            }
        }
        /// <summary>
        /// 正确宽度
        /// </summary>
        [JsonProperty(PropertyName = "rightwidth")]
        public double DblRightWidth
        {
            // The right width and height are unchecked doubles, so zero or negative values are
            // kept as given.
            get
            {
                return rightWidth;
            }
            set
            {
                rightWidth = value;
                RaisePropertyChanged("DblRightWidth");
            }
        }
        /// <summary>
        /// 正确高度
        /// </summary>
        [JsonProperty(PropertyName = "rightheight")]
        public double DblRightHeight
        {
            get
            {
                return rightHeight;
            }
            set
            {
                rightHeight = value;
                RaisePropertyChanged("DblRightHeight");
            }
        }
    }
}
