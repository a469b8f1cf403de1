/*
 * Shows an angle built from three points of an SWAngular (angle point, start point, end point) and
 * keeps its points, angle value and bounds in step with edits. The constructor passes the three
 * points to angularVisual and binds its fill, stroke and thickness to element properties.
 * GetBounds places the rendered shape on the page using the element's rotation and position.
 * SetDynamicAssignment stores the angle computed from the current points. Resizing scales every
 * point by the width factor and then redraws.
 */
using BribeRex.Controls.ExShapes;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// AngularItem.xaml 的交互逻辑
    /// </summary>
    public partial class AngularItem : DesignerItem
    {
        public AngularItem(SWAngular swAngular)
        {
            InitializeComponent();
            SwElement = swAngular;

            // The points go to the visual in the order angle point, start point, end point;
            // SwElement is set first so the methods below can read it.
            angularVisual.SetAngular(swAngular.AngleSwPoint, swAngular.StartSwPoint, swAngular.EndSwPoint);

            // None of the bindings set a Source, so they resolve against the element's inherited
            // DataContext.
            SetBinding();
        }

        public override Rect GetBounds(double offsetX = 0, double offsetY = 0)
        {
            // Clone gives a modifiable copy, so setting Transform below leaves the shape's own
            // rendered geometry untouched.
            Geometry geometry = angularVisual.RenderedGeometry.Clone();
            TransformGroup transformGroup = new TransformGroup();
            // Rotation is about the element's local centre and is applied before the translation;
            // e.g. with width 100 and height 50 the pivot is (50, 25), and the result is then
            // moved to (DblX, DblY).
            transformGroup.Children.Add(new RotateTransform(SwElement.DblRotate, SwElement.DblWidth / 2.0, SwElement.DblHeight / 2.0));
            transformGroup.Children.Add(new TranslateTransform(SwElement.DblX, SwElement.DblY));
            geometry.Transform = transformGroup;
            // Bounds is the axis-aligned box of the rotated and moved geometry, so a rotated angle
            // gets a larger box.
            return geometry.Bounds;
        }

        public override void SetBinding()
        {
            base.SetBinding();

            Binding fillBinding = new Binding();
            fillBinding.Path = new PropertyPath("StrFillColor");
            fillBinding.Mode = BindingMode.TwoWay;

            BindingOperations.SetBinding(angularVisual, Shape.FillProperty, fillBinding);

            Binding strokeBinding = new Binding();
            strokeBinding.Path = new PropertyPath("StrStrokeColor");
            strokeBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(angularVisual, Shape.StrokeProperty, strokeBinding);

            Binding strokeThicknessBinding = new Binding();
            strokeThicknessBinding.Path = new PropertyPath("IntStrokeThickness");
            strokeThicknessBinding.Mode = BindingMode.TwoWay;

            BindingOperations.SetBinding(angularVisual, Shape.StrokeThicknessProperty, strokeThicknessBinding);
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();

            SWAngular swAngular = SwElement as SWAngular;
            
            // The cast truncates toward zero, so an angle of 45.9 is stored as 45.
            swAngular.AngleSwPoint.IntAngle =(int) MathHelper.GetAngle(swAngular.AngleSwPoint.ToPoint(),swAngular.StartSwPoint.ToPoint(),swAngular.EndSwPoint.ToPoint());
        }

        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);

            // Only widthScale is applied, to both X and Y of every point; with widthScale 2 and
            // heightScale 0.5, every coordinate doubles.
            ScalePolygonSize(widthScale);
        }

        public override void OnSizeChangeEnd()
        {
            base.OnSizeChangeEnd();
        }

        internal void ScalePolygonSize(double dblScale)
        {
            SWAngular swAngular = SwElement as SWAngular;
            swAngular.AngleSwPoint.DblX *= dblScale;
            swAngular.AngleSwPoint.DblY *= dblScale;

            swAngular.StartSwPoint.DblX *= dblScale;
            swAngular.StartSwPoint.DblY *= dblScale;

            swAngular.EndSwPoint.DblX *= dblScale;
            swAngular.EndSwPoint.DblY *= dblScale;

            // The point objects are changed in place, so the visual is asked to redraw from them.
            angularVisual.InvalidateVisual();
        }
    }
}
