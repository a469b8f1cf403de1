/*
 * Shows a shape stored as a list of figure strings in item coordinates, each drawn as a Path in
 * one Grid that also carries the eraser clip. Data comes either from a DrawingImage, whose
 * drawings are scaled together into the given bounds, or from one geometry offset to the bounds'
 * corner. While resizing, the paths are only scaled by a transform against _baseSize. When the
 * resize ends the scale goes to TransformGeometryDatas, and when a rotation ends the angle does,
 * with the item's rotation reset to zero. ShowGeometryDatas rebuilds the paths after each such
 * change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using BribeRex.Converters;
using TalmeRen.Entity.Elements.Shape.ErasableShape;
using TalmeRen.Utilities;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 可擦除图形：学科图标或识别出的图形，以若干几何数据（元件坐标）画出，可被橡皮擦除；
    /// 缩放、旋转结束时把变化转到几何数据上
    /// </summary>
    public class ErasableShapeItem : ClipErasableItem
    {
        /// <summary>
        /// The same object as SwElement, kept typed so the geometry list and erase state can be
        /// used directly.
        /// </summary>
        private readonly SWErasableShape _swErasableShape;

        /// <summary>
        /// The clip as a geometry; the element keeps only its string form.
        /// </summary>
        private PathGeometry _clipGeometry;

        /// <summary>
        /// Holds one Path per geometry data, and the clip is set on it so every path is cut the
        /// same way.
        /// </summary>
        private readonly Grid _shapePanel = new Grid();

        /// <summary>
        /// 几何数据对应的元件大小
        /// </summary>
        private Size _baseSize;

        public ErasableShapeItem(SWErasableShape swErasableShape)
        {
            SwElement = swErasableShape;
            _swErasableShape = swErasableShape;
            // A null list is replaced with an empty one, because the display and transform loops
            // enumerate it.
            if (_swErasableShape.GeometryDatas == null)
            {
                _swErasableShape.GeometryDatas = new List<SWErasableGeometryData>();
            }
            Content = _shapePanel;
            SetBinding();
            ShowGeometryDatas();
            // Each size change rescales the shown paths against _baseSize, so a resize drag
            // updates live without touching the stored data.
            SizeChanged += (s, e) => UpdateScale();
        }

        public override Size GetDefaultSize()
        {
            return new Size(200, 200);
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            // Paths are rebuilt from the reloaded data first. IsErased is set before
            // SetClipGeometry, which parses the clip text only when that flag is true.
            ShowGeometryDatas();
            IsErased = _swErasableShape.IsErased;
            SetClipGeometry(_swErasableShape.ClipGeometryData);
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

        /// <summary>
        /// 显示 DrawingImage 中的图形（学科图标），缩放到 bounds 并放在 bounds 处
        /// </summary>
        public void ShowGeometries(DrawingImage drawingImage, Rect bounds)
        {
            // A DrawingGroup gives only its direct GeometryDrawing children; otherwise a lone
            // GeometryDrawing is used, and anything else gives an empty list.
            var drawings = (drawingImage?.Drawing as DrawingGroup)?.Children.OfType<GeometryDrawing>().ToList()
                ?? new List<GeometryDrawing> { drawingImage?.Drawing as GeometryDrawing }.Where(d => d != null).ToList();
            if (!drawings.Any())
            {
                return;
            }
            // The union of all flattened bounds, so the drawings keep their places relative to one
            // another.
            Rect source = drawings.Select(d => d.Geometry.GetFlattenedPathGeometry().Bounds).Aggregate(Rect.Union);
            var transform = new TransformGroup();
            transform.Children.Add(new TranslateTransform(-source.X, -source.Y));
            // Example: a union of 50×25 at (10,10) and bounds of 200×100 move the union to the
            // origin and scale it by 4 both ways.
            transform.Children.Add(new ScaleTransform(bounds.Width / source.Width, bounds.Height / source.Height));
            // A drawing without a pen is stored unstroked, and one without a brush unfilled; the
            // result replaces any earlier list.
            _swErasableShape.GeometryDatas = drawings.Select(d => CreateGeometryData(d.Geometry, transform, d.Brush, d.Pen != null)).ToList();
            SetItemRect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            ShowGeometryDatas();
        }

        /// <summary>
        /// 显示一个几何图形（识别出的图形），放在 bounds 处；不忽略线宽时外框各边再放出半个线宽
        /// </summary>
        public void ShowGeometries(Geometry geometry, Brush brush, Rect bounds, bool ignoreStrokeThickness = false)
        {
            if (!ignoreStrokeThickness)
            {
                // Example: thickness 6 grows each side by 3, so bounds of 100×100 at (10,10)
                // become 106×106 at (7,7).
                bounds.Inflate(SwElement.IntStrokeThickness / 2.0, SwElement.IntStrokeThickness / 2.0);
            }
            _swErasableShape.GeometryDatas = new List<SWErasableGeometryData>
            {
                CreateGeometryData(geometry, new TranslateTransform(-bounds.X, -bounds.Y), brush, true)
            };
            SetItemRect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            ShowGeometryDatas();
        }

        private SWErasableGeometryData CreateGeometryData(Geometry geometry, Transform transform, Brush brush, bool isStroked)
        {
            // Curves are flattened into line segments, and the transform is set on a copy.
            PathGeometry pathGeometry = geometry.GetFlattenedPathGeometry().Clone();
            pathGeometry.Transform = transform;
            // IsClosed is true only when every figure is closed.
            return new SWErasableGeometryData
            {
                GeometryFigureData = PathGeometry.CreateFromGeometry(pathGeometry).Figures.ToString(),
                Brush = brush,
                IsStroked = isStroked,
                IsFilled = brush != null,
                IsClosed = pathGeometry.Figures.All(f => f.IsClosed)
            };
        }

        /// <summary>
        /// 按元素的几何数据重建显示
        /// </summary>
        private void ShowGeometryDatas()
        {
            _shapePanel.Children.Clear();
            // Entries without figure text are skipped here and in every transform.
            foreach (var data in _swErasableShape.GeometryDatas.Where(d => !string.IsNullOrEmpty(d.GeometryFigureData)))
            {
                // The clone gives each path a geometry of its own, whose Transform UpdateScale
                // then replaces.
                Path path = new Path { Data = Geometry.Parse(data.GeometryFigureData).Clone() };
                // A stored brush, such as one from an icon drawing, is used as given. A filled
                // entry without a brush follows StrFillColor, and a stroked entry follows
                // StrStrokeColor and IntStrokeThickness through bindings.
                if (data.IsFilled && data.Brush != null)
                {
                    path.Fill = data.Brush;
                }
                else if (data.IsFilled)
                {
                    BindingOperations.SetBinding(path, Shape.FillProperty, new Binding("StrFillColor") { Converter = new StringToBrushConverter() });
                }
                if (data.IsStroked)
                {
                    BindingOperations.SetBinding(path, Shape.StrokeProperty, new Binding("StrStrokeColor") { Converter = new StringToBrushConverter() });
                    BindingOperations.SetBinding(path, Shape.StrokeThicknessProperty, new Binding("IntStrokeThickness"));
                }
                _shapePanel.Children.Add(path);
            }
            // The current item size becomes the size the stored figures match, so a fresh display
            // starts at a scale of 1.
            _baseSize = new Size(SwElement.DblWidth, SwElement.DblHeight);
            UpdateScale();
        }

        /// <summary>
        /// 缩放中：几何数据按当前大小缩放显示（线宽不变）
        /// </summary>
        private void UpdateScale()
        {
            // Skipped while the base size is zero or NaN, which would give infinite or NaN
            // factors.
            if (_baseSize.Width <= 0 || _baseSize.Height <= 0 || double.IsNaN(_baseSize.Width) || double.IsNaN(_baseSize.Height))
            {
                return;
            }
            // Example: a base of 200×100 with the item now 300×100 scales by 1.5 across and 1
            // down.
            var scale = new ScaleTransform(SwElement.DblWidth / _baseSize.Width, SwElement.DblHeight / _baseSize.Height);
            foreach (Path path in _shapePanel.Children)
            {
                path.Data.Transform = scale;
            }
        }

        /// <summary>
        /// 对所有几何数据应用变换并保存
        /// </summary>
        private void TransformGeometryDatas(Transform transform)
        {
            foreach (var data in _swErasableShape.GeometryDatas.Where(d => !string.IsNullOrEmpty(d.GeometryFigureData)))
            {
                // Each entry is parsed, given the transform and written back as figure text.
                PathGeometry geometry = PathGeometry.CreateFromGeometry(Geometry.Parse(data.GeometryFigureData));
                geometry.Transform = transform;
                data.GeometryFigureData = PathGeometry.CreateFromGeometry(geometry).Figures.ToString();
            }
        }

        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);
            // The clip is scaled by the same ratios during the drag, so it stays over the same
            // part of the shape.
            if (ClipGeometry != null)
            {
                ClipGeometry = GeometryHelper.GetScaledPathGeometry(ClipGeometry, widthScale, heightScale);
            }
        }

        public override void OnSizeChangeEnd()
        {
            base.OnSizeChangeEnd();
            // Applies the overall ratio from the size at the last rebuild to the final size; the
            // rebuild then takes that final size as its base.
            if (_baseSize.Width > 0 && _baseSize.Height > 0)
            {
                TransformGeometryDatas(new ScaleTransform(SwElement.DblWidth / _baseSize.Width, SwElement.DblHeight / _baseSize.Height));
            }
            ShowGeometryDatas();
        }

        public override void OnRotateEnd()
        {
            base.OnRotateEnd();
            // The rotation from the drag goes into the data, and the item's own rotation ends at
            // zero.
            ResetItemByRotateAngle(SwElement.DblRotate);
        }

        /// <summary>
        /// 把旋转角度转到几何数据上：绕元件中心旋转后重新取外框，元件不再旋转（撤销时传入相反的角度）
        /// </summary>
        public void ResetItemByRotateAngle(double angle)
        {
            // The list holds the same data objects that TransformGeometryDatas rewrites, so the
            // bounds read below see the rotated figures.
            var datas = _swErasableShape.GeometryDatas.Where(d => !string.IsNullOrEmpty(d.GeometryFigureData)).ToList();
            if (!datas.Any())
            {
                return;
            }
            // center is in item coordinates; pageCenter is the same point on the page, kept so the
            // refitted item stays centred where it was.
            Point center = new Point(SwElement.DblWidth / 2, SwElement.DblHeight / 2);
            Point pageCenter = new Point(SwElement.DblX + center.X, SwElement.DblY + center.Y);
            TransformGeometryDatas(new RotateTransform(angle, center.X, center.Y));
            // Rotated figures can reach negative coordinates, so the union is shifted by -X,-Y to
            // start at the origin.
            Rect bounds = datas.Select(d => Geometry.Parse(d.GeometryFigureData).Bounds).Aggregate(Rect.Union);
            TransformGeometryDatas(new TranslateTransform(-bounds.X, -bounds.Y));
            if (ClipGeometry != null)
            {
                // The clip gets the same rotation about the same centre and the same shift, so it
                // stays aligned with the figures.
                ClipGeometry = GeometryHelper.GetTranslatedPathGeometry(GeometryHelper.GetRotatedPathGeometry(ClipGeometry, center, angle), -bounds.X, -bounds.Y);
            }
            _swErasableShape.RotateAngle += angle;
            SwElement.DblRotate = 0;
            // Example: a 200×100 item at (0,0) turned 90° has page centre (100,50) and new bounds
            // of 100×200, so it is placed at (50,-50).
            SetItemRect(pageCenter.X - bounds.Width / 2, pageCenter.Y - bounds.Height / 2, bounds.Width, bounds.Height);
            ShowGeometryDatas();
        }

        #region IErasableShape
        public override bool IsErased
        {
            get => _swErasableShape.IsErased;
            set => _swErasableShape.IsErased = value;
        }

        public override PathGeometry ClipGeometry
        {
            get => _clipGeometry;
            set
            {
                // The panel's clip changes with the field, IsErased follows whether a clip exists,
                // and the element stores the string form, or null once cleared.
                _clipGeometry = value;
                _shapePanel.Clip = value;
                IsErased = value != null;
                _swErasableShape.ClipGeometryData = value?.ToString();
            }
        }

        /// <summary>
        /// Eraser points are moved into the panel, the space of both the figures and the clip.
        /// </summary>
        protected override UIElement EraseTarget => _shapePanel;
        #endregion
    }
}
