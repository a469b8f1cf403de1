/*
 * Displays an arc element on the designer canvas. The constructor stores the SWArc model, passes
 * its angle, start and end points to the arc visual, and binds the visual's fill, stroke and
 * stroke thickness to source properties by name. Bounds come from the rendered arc geometry placed
 * into page space, and page resizing rescales the model's three points and then redraws.
 */
using BribeRex.Common;
using TalmeRen.Entity.Elements.Geometry;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// ArcItem.xaml 的交互逻辑
    /// </summary>
    public partial class ArcItem : DesignerItem
    {
        public ArcItem(SWArc swArc)
        {
            InitializeComponent();

            this.SwElement = swArc;
            this.arcVisual.SetAngular(swArc.AngleSwPoint, swArc.StartSwPoint, swArc.EndSwPoint);
            SetBinding();
        }
        public override void SetBinding()
        {
            base.SetBinding();

            var bindingFillColor = new Binding()
            {
                Path = new PropertyPath("StrFillColor"),
                Mode = BindingMode.TwoWay
            };

            // A two-way binding with only a Path resolves against the item's data context, so
            // fill, stroke and thickness changes travel both to and from the named source
            // properties.
            BindingOperations.SetBinding(this.arcVisual, Shape.FillProperty, bindingFillColor);

            var bindingBorderColor = new Binding()
            {
                Path = new PropertyPath("StrStrokeColor"),
                Mode = BindingMode.TwoWay
            };

            BindingOperations.SetBinding(this.arcVisual, Shape.StrokeProperty, bindingBorderColor);

            var bindingStrokeThickness = new Binding()
            {
                Path = new PropertyPath("IntStrokeThickness"),
                Mode = BindingMode.TwoWay
            };

            BindingOperations.SetBinding(this.arcVisual, Shape.StrokeThicknessProperty, bindingStrokeThickness);
        }
        #region 重写方法

        public override Rect GetBounds(double offsetX = 0, double offsetY = 0)
        {
            // Cloning gives a copy whose transform can be set without altering the geometry the
            // arc visual renders. The rotation pivots on the element's centre, then the
            // translation moves the result to the element's page position, so Bounds is the
            // axis-aligned box of the rotated arc in page coordinates.
            Geometry geometry = this.arcVisual.RenderedGeometry.Clone();
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new RotateTransform(SwElement.DblRotate, SwElement.DblWidth / 2, SwElement.DblHeight / 2));
            transformGroup.Children.Add(new TranslateTransform(SwElement.DblX, SwElement.DblY));
            geometry.Transform = transformGroup;
            return geometry.Bounds;
        }
        /// <summary>
        /// 页面大小改变时，缩放ArcItem
        /// </summary>
        /// <param name="widthScale"></param>
        /// <param name="heightScale"></param>
        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);
            // Every point's X and Y are scaled by the width factor alone, so the arc grows
            // uniformly; a factor of 2 moves a start point at (10, 5) to (20, 10).
            this.ScalePolygonSize(widthScale);
        }
        #endregion

        #region 方法
        internal void ScalePolygonSize(double dblScale)
        {
            SWArc line = this.SwElement as SWArc;
            line.AngleSwPoint.DblX = line.AngleSwPoint.DblX * dblScale;
            line.AngleSwPoint.DblY = line.AngleSwPoint.DblY * dblScale;
            line.StartSwPoint.DblX = line.StartSwPoint.DblX * dblScale;
            line.StartSwPoint.DblY = line.StartSwPoint.DblY * dblScale;
            line.EndSwPoint.DblX = line.EndSwPoint.DblX * dblScale;
            line.EndSwPoint.DblY = line.EndSwPoint.DblY * dblScale;
            // A redraw is requested because the points were changed in place on the model.
            this.arcVisual.InvalidateVisual();
        }

        #endregion
    }
}
