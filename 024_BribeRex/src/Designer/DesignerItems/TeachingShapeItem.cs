/*
 * Draws a teaching shape from key points, built by TeachingShapeBase for the element's type. Fill,
 * stroke and thickness are bound to the element, and erasing is cut out as a clip on the shape.
 * During a resize only the clip is scaled; when a resize or rotation ends, the key points are
 * refitted to the item size and written back to the element. At the end of a rotation the angle
 * also moves into the key points and the clip, and the item is re-centred with a rotation of zero.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using BribeRex.Controls.ExShapes.TeachingShape;
using BribeRex.Converters;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Utilities;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 教学图形：由关键点拟合的形状（模板取自资源 PathGeometry_类型），可被橡皮擦除；旋转结束时把角度转到关键点上
    /// </summary>
    public class TeachingShapeItem : ClipErasableItem
    {
        /// <summary>
        /// The same object as SwElement, kept typed for key points and erase state.
        /// </summary>
        private readonly SWTeachingShape _swTeachingShape;

        private PathGeometry _clipGeometry;

        /// <summary>
        /// 图形
        /// </summary>
        public TeachingShapeBase ContentShape { get; }

        public TeachingShapeItem(SWTeachingShape swTeachingShape)
        {
            SwElement = swTeachingShape;
            _swTeachingShape = swTeachingShape;
            // The element's type selects which shape template is built.
            ContentShape = new TeachingShapeBase(swTeachingShape.SwElementType);
            // A saved shape brings its own key points; a new one keeps the template's.
            if (swTeachingShape.KeyPoints != null && swTeachingShape.KeyPoints.Count > 0)
            {
                ContentShape.KeyPoints = swTeachingShape.KeyPoints;
            }
            else
            {
                swTeachingShape.KeyPoints = ContentShape.KeyPoints;
            }
            Content = new Grid { Children = { ContentShape } };
            SetBinding();
        }

        public override Size GetDefaultSize()
        {
            return new Size(200, 200);
        }

        public override void SetBinding()
        {
            base.SetBinding();
            // The same converter as the other items, so the fill may be colour text or an image
            // path.
            BindingOperations.SetBinding(ContentShape, Shape.FillProperty, new Binding("StrFillColor") { Converter = new StringToBrushConverter() });
            BindingOperations.SetBinding(ContentShape, Shape.StrokeProperty, new Binding("StrStrokeColor") { Converter = new StringToBrushConverter() });
            BindingOperations.SetBinding(ContentShape, Shape.StrokeThicknessProperty, new Binding("IntStrokeThickness"));
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            // IsErased is set before SetClipGeometry, which parses the data only when the flag is
            // true.
            IsErased = _swTeachingShape.IsErased;
            SetClipGeometry(_swTeachingShape.ClipGeometryData);
        }

        /// <summary>
        /// 点击（未拖动）时使用默认大小
        /// </summary>
        public void SetDefaultItemSize()
        {
            Size size = GetDefaultSize();
            Width = size.Width;
            Height = size.Height;
        }

        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);
            // The clip follows the resize by the same ratios, so it stays over the same part of
            // the shape.
            if (ClipGeometry != null)
            {
                ClipGeometry = GeometryHelper.GetScaledPathGeometry(ClipGeometry, widthScale, heightScale);
            }
        }

        public override void OnSizeChangeEnd()
        {
            base.OnSizeChangeEnd();
            // Refitting at the end makes the stored key points match the stretched display.
            FitKeyPointsToSize();
        }

        public override void OnRotateEnd()
        {
            base.OnRotateEnd();
            ResetItemByRotateAngle(SwElement.DblRotate);
        }

        /// <summary>
        /// 把旋转角度转到关键点上：图形绕中心旋转后重新取外框，元件不再旋转（撤销时传入相反的角度）
        /// </summary>
        public void ResetItemByRotateAngle(double angle)
        {
            if (ContentShape.KeyPoints == null || ContentShape.KeyPoints.Count == 0)
            {
                return;
            }
            // Refitting first makes the key points match the item's current size before they are
            // rotated.
            FitKeyPointsToSize();
            // This centre is on the page, and the re-fitted item is placed around it again.
            Point center = new Point(SwElement.DblX + SwElement.DblWidth / 2, SwElement.DblY + SwElement.DblHeight / 2);
            Rect bounds = ContentShape.Bounds;
            // The shape turns about its own centre, and the clip turns by the same angle about the
            // same point.
            Point shapeCenter = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            ContentShape.RotateShape(angle, shapeCenter);
            if (ClipGeometry != null)
            {
                ClipGeometry = GeometryHelper.GetRotatedPathGeometry(ClipGeometry, shapeCenter, angle);
            }
            bounds = ContentShape.Bounds;
            // Rotated points may reach negative coordinates, so the shape and the clip are shifted
            // by -X,-Y to start at the origin.
            ContentShape.TranslateShape(-bounds.X, -bounds.Y);
            if (ClipGeometry != null)
            {
                ClipGeometry = GeometryHelper.GetTranslatedPathGeometry(ClipGeometry, -bounds.X, -bounds.Y);
            }
            SwElement.DblRotate = 0;
            // Example: a 100×40 item at (20,30) that the shape fills, turned 90°, has centre
            // (70,50) and bounds of 40×100, so it is placed at (50,0).
            SetItemRect(center.X - bounds.Width / 2, center.Y - bounds.Height / 2, bounds.Width, bounds.Height);
            _swTeachingShape.KeyPoints = ContentShape.KeyPoints;
        }

        /// <summary>
        /// 关键点缩放到元件的大小（图形以 Stretch.Fill 显示，缩放后保存的关键点与显示一致）
        /// </summary>
        private void FitKeyPointsToSize()
        {
            if (ContentShape.KeyPoints == null || ContentShape.KeyPoints.Count == 0)
            {
                return;
            }
            // The shape's points are scaled to the item size, and the element then takes the
            // shape's list.
            ContentShape.ChangeShapeBySize(SwElement.DblWidth, SwElement.DblHeight);
            _swTeachingShape.KeyPoints = ContentShape.KeyPoints;
        }

        #region IErasableShape
        public override bool IsErased
        {
            get => _swTeachingShape.IsErased;
            set => _swTeachingShape.IsErased = value;
        }

        public override PathGeometry ClipGeometry
        {
            get => _clipGeometry;
            set
            {
                _clipGeometry = value;
                // The clip is set on the shape, not the Grid, matching EraseTarget, and IsErased
                // follows whether a clip exists.
                ContentShape.Clip = value;
                IsErased = value != null;
                _swTeachingShape.ClipGeometryData = value?.ToString();
            }
        }

        /// <summary>
        /// Eraser points are moved into the shape's coordinates, the space of both the key points
        /// and the clip.
        /// </summary>
        protected override UIElement EraseTarget => ContentShape;
        #endregion
    }
}
