/*
 * Describes one placed visual element of a game layout: an image path, WPF horizontal and vertical
 * alignment, margin, size, move and resize flags, and text font size and color. As a Prism
 * NotificationObject, every setter raises PropertyChanged with its own name after storing the
 * value. Json.NET serializes it under short keys such as image, move and fontcolor. Clone returns
 * a shallow copy, and SWXiaoXiaoLeCharacter gets the same Clone through inheritance.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// 图片信息
    /// </summary>
    [JsonObject]
    public class GameImageInfo : NotificationObject
    {
        #region 属性

        /// <summary>
        /// 图片位置
        /// </summary>
        private string imagePath;

        /// <summary>
        /// 水平对齐
        /// </summary>
        private HorizontalAlignment horizontal;

        /// <summary>
        /// 垂直对齐
        /// </summary>
        private VerticalAlignment vertical;

        /// <summary>
        /// 元素边距
        /// </summary>
        private Thickness margin;

        /// <summary>
        /// 元素宽度
        /// </summary>
        private double width;

        /// <summary>
        /// 元素高度
        /// </summary>
        private double height;

        /// <summary>
        /// 元素能否移动
        /// </summary>
        private bool isMove;

        /// <summary>
        /// 元素能否改变大小
        /// </summary>
        private bool isResize;
        /// <summary>
        /// 文本字体大小
        /// </summary>
        private double fontsize;

        /// <summary>
        /// 文本字体颜色
        /// </summary>
        private Brush fontcolor;
        #endregion
        #region 接口
        /// <summary>
        /// 图片路径
        /// </summary>
        [JsonProperty(PropertyName = "image")]
        public string StrImagePath
        {
            // Only the path string is kept; no image is loaded or checked here.
            get
            {
                return imagePath;
            }
            set
            {
                imagePath = value;
                RaisePropertyChanged("StrImagePath");
            }
        }

        /// <summary>
        /// 水平对齐
        /// </summary>
        [JsonProperty(PropertyName = "horizontal")]
        public HorizontalAlignment ContentHorizontal
        {
            get
            {
                return horizontal;
            }
            set
            {
                horizontal = value;
                RaisePropertyChanged("ContentHorizontal");
            }
        }

        /// <summary>
        /// 垂直对齐
        /// </summary>
        [JsonProperty(PropertyName = "vertical")]
        public VerticalAlignment ContentVertical
        {
            get
            {
                return vertical;
            }
            set
            {
                vertical = value;
                RaisePropertyChanged("ContentVertical");
            }
        }

        /// <summary>
        /// 元素边距
        /// </summary>
        [JsonProperty(PropertyName = "margin")]
        public Thickness ContentMargin
        {
            // Thickness is a struct, so the getter returns a copy. To change one side, assign a
            // whole new Thickness, which also raises the notification.
            get
            {
                return margin;
            }
            set
            {
                margin = value;
                RaisePropertyChanged("ContentMargin");
            }
        }

        /// <summary>
        /// 元素宽度
        /// </summary>
        [JsonProperty(PropertyName = "width")]
        public double DblWidth
        {
            // Width and height are plain doubles with no range check, so zero, negative or NaN
            // values are stored as given.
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
        /// 元素高度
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
        /// 是否可移动
        /// </summary>
        [JsonProperty(PropertyName = "move")]
        public bool IsMove
        {
            // IsMove and IsResize are stored flags only; nothing in this class acts on them.
            get
            {
                return isMove;
            }
            set
            {
                isMove = value;
                RaisePropertyChanged("IsMove");
            }
        }

        /// <summary>
        /// 是否可改变大小
        /// </summary>
        [JsonProperty(PropertyName = "resize")]
        public bool IsResize
        {
            get
            {
                return isResize;
            }
            set
            {
                isResize = value;
                RaisePropertyChanged("IsResize");
            }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        [JsonProperty(PropertyName = "fontsize")]
        public double DblFontSize
        {
            get
            {
                return fontsize;
            }
            set
            {
                fontsize = value;
                RaisePropertyChanged("DblFontSize");
            }
        }

        /// <summary>
        /// 文本颜色
        /// </summary>
        [JsonProperty(PropertyName = "fontcolor")]
        public Brush FontColor
        {
            // The Brush reference is stored as given, so one brush object can be shared by several
            // elements and by every clone made from this one.
            get
            {
                return fontcolor;
            }
            set
            {
                fontcolor = value;
                RaisePropertyChanged("FontColor");
            }
        }
        #endregion
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public GameImageInfo Clone()
        {
            // MemberwiseClone copies all instance fields, inherited ones included. Enum,
            // Thickness, double and bool values become independent copies, while the path string
            // and the Brush stay shared with the original. The new object has the runtime type of
            // this instance, so called on a SWXiaoXiaoLeCharacter the as-cast yields a
            // SWXiaoXiaoLeCharacter.
            return this.MemberwiseClone() as GameImageInfo;
        }
    }
}
