/*
 * Holds an image element's editing state: the decoded bitmap, the frame style, the clipping shape,
 * the inverted type, and a clip rectangle stored as four ratios. Each property setter raises
 * PropertyChanged with its own name, so bound views refresh on every assignment. The constructor
 * sets a square white frame of thickness 1 and clip ratios of 0, 0, 1, 1. Clone makes a shallow
 * copy and then applies SetANewID.
 */
using Newtonsoft.Json;
using TalmeRen.Enumerates;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;

namespace TalmeRen.Entity.Elements.Media
{
    /// <summary>
    /// 图片
    /// </summary>
    public class SWImage : SWMedia
    {
        public SWImage()
        {
            SwElementType = SWElementType.SWImage;
            StrTypeName = "图片";
            // The clip ratios are written to their fields, not through their properties, so no
            // PropertyChanged is raised for them during construction. The frame style and stroke
            // values below do go through their setters.
            _dblClipXRatio = 0;
            _dblClipYRatio = 0;
            _dblClipWidthRatio = 1;
            _dblClipHeightRatio = 1;

            //默认选中方形
            SwImageFrameStyle = SWImageFrameStyle.Square;
            StrStrokeColor = "White";
            IntStrokeThickness = 1;
        }

        private BitmapSource imageSource;

        /// <summary>
        /// Newtonsoft.Json skips this property, and the constructor never sets it. An SWImage
        /// rebuilt from JSON therefore has a null ImageSource.
        /// </summary>
        [JsonIgnore]
        public BitmapSource ImageSource
        {
            get { return imageSource; }
            set
            {
                imageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }

        private SWImageFrameStyle swImageFrameStyle;

        /// <summary>
        /// 图片样式(壁纸...等,无圆角或方形框样式)
        /// </summary>
        public SWImageFrameStyle SwImageFrameStyle
        {
            get { return swImageFrameStyle; }
            set
            {
                swImageFrameStyle = value;
                RaisePropertyChanged("SwImageFrameStyle");
            }
        }

        private SWClippingShape swClippingShape;

        /// <summary>
        /// 图片剪切形状
        /// </summary>
        public SWClippingShape SwClippingShape
        {
            get { return swClippingShape; }
            set
            {
                swClippingShape = value;
                RaisePropertyChanged("SwClippingShape");
            }
        }

        private InvertedType _invertedType;
        /// <summary>
        /// 倒放
        /// </summary>
        public InvertedType EnumInvertedType
        {
            get { return _invertedType; }
            set
            {
                _invertedType = value;
                RaisePropertyChanged("EnumInvertedType");
            }
        }

        private double _dblClipXRatio;
        public double DblClipXRatio
        {
            get { return _dblClipXRatio; }
            set
            {
                _dblClipXRatio = value;
                RaisePropertyChanged("DblClipXRatio");
            }
        }

        private double _dblClipYRatio;
        public double DblClipYRatio
        {
            get { return _dblClipYRatio; }
            set
            {
                _dblClipYRatio = value;
                RaisePropertyChanged("DblClipYRatio");
            }
        }

        private double _dblClipWidthRatio;
        public double DblClipWidthRatio
        {
            get { return _dblClipWidthRatio; }
            set
            {
                _dblClipWidthRatio = value;
                RaisePropertyChanged("DblClipWidthRatio");
            }
        }

        private double _dblClipHeightRatio;
        public double DblClipHeightRatio
        {
            get { return _dblClipHeightRatio; }
            set
            {
                _dblClipHeightRatio = value;
                RaisePropertyChanged("DblClipHeightRatio");
            }
        }

        /// <summary>
        /// MemberwiseClone is shallow. The clone holds the same BitmapSource instance as the
        /// source, while the enum and double fields are copied by value.
        /// </summary>
        public override SWElement Clone(bool newID = true)
        {
            var swElement = this.MemberwiseClone() as SWImage;
            swElement.SetANewID(newID);
            return swElement;
        }

    }
}
