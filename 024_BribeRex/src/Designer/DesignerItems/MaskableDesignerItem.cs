/*
 * Lets a designer item act as a mask layer the eraser can cut away. While IsMasked is on,
 * EraseTarget is the clipped control, so base-class erasing applies; otherwise erasing is ignored.
 * The remaining area becomes the Clip of the content and is written to the element as text, and it
 * is read back when a document loads or an action is undone. Unlike the shape items, IsErased
 * lives on the item, not on the element.
 */
using System.Windows;
using System.Windows.Media;
using TalmeRen.Entity.Elements;
using TalmeRen.Utilities;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 可设为遮罩层的元件：遮罩层可被橡皮擦除，擦去后剩下的区域作为裁剪保存在元素上
    /// </summary>
    public class MaskableDesignerItem : ClipErasableItem
    {
        private PathGeometry _clipGeometry;

        /// <summary>
        /// Null when the element is not maskable; IsMasked then reads false, writes to it are
        /// dropped, and the clip text is not stored.
        /// </summary>
        private SWMaskableElement SwMaskableElement => SwElement as SWMaskableElement;

        /// <summary>
        /// 是否为遮罩层
        /// </summary>
        public bool IsMasked
        {
            get => SwMaskableElement?.IsMasked ?? false;
            set
            {
                if (SwMaskableElement != null)
                {
                    SwMaskableElement.IsMasked = value;
                }
            }
        }

        /// <summary>
        /// 是否被擦除过
        /// </summary>
        public override bool IsErased { get; set; }

        /// <summary>
        /// 擦除后剩下的区域（元件坐标）；为 null 时不裁剪
        /// </summary>
        public override PathGeometry ClipGeometry
        {
            get => _clipGeometry;
            set
            {
                _clipGeometry = value;
                // Null when Content is not a UIElement; the clip is then kept only in the field.
                if (ControlToClip != null)
                {
                    ControlToClip.Clip = value;
                }
                IsErased = value != null;
                if (SwMaskableElement != null)
                {
                    SwMaskableElement.MaskClipGeometryData = value?.ToString();
                }
            }
        }

        /// <summary>
        /// 被裁剪的控件
        /// </summary>
        public virtual UIElement ControlToClip => Content as UIElement;

        /// <summary>
        /// 整个元件的区域（第一次擦除前的裁剪区域）
        /// </summary>
        public override PathGeometry GenerateWholeAreaGeometry()
        {
            // Actual size is NaN or 0 before layout, so the stored size is used. A 300×200 item
            // not yet laid out gives a 300×200 rectangle at the origin, with no stroke margin.
            double width = double.IsNaN(ActualWidth) || ActualWidth == 0 ? SwElement.DblWidth : ActualWidth;
            double height = double.IsNaN(ActualHeight) || ActualHeight == 0 ? SwElement.DblHeight : ActualHeight;
            PathGeometry geometry = new PathGeometry();
            geometry.AddGeometry(new RectangleGeometry(new Rect(0, 0, width, height)));
            return geometry;
        }

        /// <summary>
        /// 恢复遮罩状态及擦除后的区域（读取文档、撤销时）
        /// </summary>
        public void SetIsMaskedAndClipData(bool isMasked, string clipData)
        {
            IsMasked = isMasked;
            // IsErased is set before SetClipGeometry, which parses the data only when the flag is
            // true; empty data clears the clip.
            IsErased = !string.IsNullOrEmpty(clipData);
            SetClipGeometry(clipData);
        }

        /// <summary>
        /// 元件缩放时同比缩放擦除后的区域
        /// </summary>
        public void UpdateMaskAndClipGeometry(double widthScale, double heightScale)
        {
            if (ClipGeometry != null)
            {
                // The new clip goes through the setter, so the content's clip and the element's
                // text change with it.
                ClipGeometry = GeometryHelper.GetScaledPathGeometry(ClipGeometry, widthScale, heightScale);
            }
        }

        // Only a mask layer is erased; other items keep their content.
        protected override UIElement EraseTarget => IsMasked ? ControlToClip : null;
    }
}
