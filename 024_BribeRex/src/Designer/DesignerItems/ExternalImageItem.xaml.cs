/*
 * Shows an external image element as a canvas item whose image source is bound to the element's
 * path, and sizes it at creation from the image's own dimensions, scaled down so that neither side
 * exceeds 600.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.External;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Image = System.Windows.Controls.Image;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// ExternalImageItem.xaml 的交互逻辑
    /// </summary>
    public partial class ExternalImageItem : DesignerItem
    {
        public ExternalImageItem(SWExternalImage swExternalImage)
        {
            InitializeComponent();

            // 进行赋值操作
            this.SwElement = swExternalImage;

            // 进行绑定操作
            this.SetBinding();
        }
        /// <summary>
        /// 获取自己的初始化的大小.
        /// </summary>
        public override Size GetDefaultSize()
        {
            var swImage = this.SwElement as SWImage;
            // 当宽度或高度都有时候
            var size = ImageHelper.Instance.GetImageSize(swImage.StrPath);

            const double maxWidth = 600;

            // Scales down only when a side exceeds 600, keeping the aspect ratio: 1200 by 800
            // gives a factor of 0.5 and a size of 600 by 400, while smaller images keep their own
            // size.
            if (size.Width > maxWidth || size.Height > maxWidth)
            {
                var ktes = maxWidth / Math.Max(size.Width, size.Height);
                size.Width = size.Width * ktes;
                size.Height = size.Height * ktes;
            }

            return size;
        }
        /// <summary>
        /// 设置绑定的属性
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();

            // The binding sets no Source, so StrPath is resolved against the control's
            // DataContext, and its value is pushed into imgShow.Source in two-way mode.
            Binding bind = new Binding
            {
                Path = new PropertyPath(nameof(SWImage.StrPath)),
                Mode = BindingMode.TwoWay
            };

            BindingOperations.SetBinding(this.imgShow, Image.SourceProperty, bind);
        }

    }
}
