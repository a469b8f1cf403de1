/*
 * Shows a free curve shape whose anchor points, each with front and after control points, come
 * from the SWCurveShape model and are given to the curve visual at construction. Resizing and
 * ratio conversion scale those points in place on the model and redraw the visual. Mirroring
 * clones the item, adds the clone to the page and reflects its points within the element width.
 * IsClosed on the visual is bound two-way, so opening or closing the curve reaches the source
 * property.
 */
using BribeRex.Common;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Shape;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BribeRex.Designer.DesignerItems
{
    public class CurveShapeItem : ShapeItem
    {
        public CurveShapeItem(SWShape swShape) : base(swShape)
        {
            // SwCurveShape and CurveShape are typed views of SwElement and ContentShape. The
            // visual is handed the model's point list to draw from.
            this.SwCurveShape = swShape as SWCurveShape;
            this.CurveShape = this.ContentShape as Controls.ExShapes.CurveShape;
            this.CurveShape.LstPoint = this.SwCurveShape.LstPoint;
        }
        public SWCurveShape SwCurveShape { get; set; }
        public Controls.ExShapes.CurveShape CurveShape { get; set; }
        #region 重写DesignerItem的虚方法
        public override void SetBinding()
        {
            base.SetBinding();

            Binding bindingIsClosed = new Binding()
            {
                Path = new PropertyPath("IsClosed"),
                Mode = BindingMode.TwoWay
            };

            BindingOperations.SetBinding(this.ContentShape, Controls.ExShapes.CurveShape.IsClosedProperty, bindingIsClosed);
        }
        /// <summary>
        /// 页面大小改变时，缩放CurveShapeItem
        /// </summary>
        /// <param name="widthScale"></param>
        /// <param name="heightScale"></param>
        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);
            // Points are scaled per axis; factors of 2 and 0.5 move an anchor at (10, 40) to (20,
            // 20).
            this.ScaleCurveShapeSize(widthScale, heightScale);
        }
        public override void OnSizeChangeEnd()
        {
            base.OnSizeChangeEnd();

        }
        internal void ScaleCurveShapeSize(double widthScale, double heightScale)
        {
            // Each anchor and its non-null front and after control points get the same per-axis
            // factors, so the control handles stretch together with the curve.
            foreach (var item in this.SwCurveShape.LstPoint)
            {
                item.DblX = item.DblX * widthScale;
                item.DblY = item.DblY * heightScale;
                if (item.FrontPoint != null)
                {
                    item.FrontPoint.DblX = item.FrontPoint.DblX * widthScale;
                    item.FrontPoint.DblY = item.FrontPoint.DblY * heightScale;
                }
                if (item.AfterPoint != null)
                {
                    item.AfterPoint.DblX = item.AfterPoint.DblX * widthScale;
                    item.AfterPoint.DblY = item.AfterPoint.DblY * heightScale;
                }

            }
            this.CurveShape.InvalidateVisual();
        }
 
 
        internal void ReDraw()
        {
            this.CurveShape.InvalidateVisual();
 
        }

        /// <summary>
        /// 水平镜像操作
        /// </summary>
        public override DesignerItem MirrorHorizontal()
        {
            CurveShapeItem newItem = this.Clone() as CurveShapeItem;

            ServiceRegistry.DesignerPage.AddDesignerItem(newItem);

            SWCurveShape swCurveShape = newItem.SwElement as SWCurveShape;
            Rect bound = base.GetBounds();

            // The clone's rotation is negated, and then its points are reflected so that the
            // outline itself is flipped.
            swCurveShape.DblRotate = 0 - this.SwElement.DblRotate;
            swCurveShape.IsMirror = !swCurveShape.IsMirror;
            this.TransformCurveShape(swCurveShape);
            base.SetMirrorHorizontalOffset(newItem);
            return newItem;
        }
        /// <summary>
        /// Reflects every anchor and control point across the element's vertical centre line, so x
        /// becomes DblWidth - x; with width 200, an x of 50 becomes 150. Y is unchanged.
        /// </summary>
        private void TransformCurveShape(SWCurveShape swCurveShape)
        {
            swCurveShape.LstPoint.ForEach(point =>
            {
                point.DblX = swCurveShape.DblWidth - point.DblX;
                if (point.FrontPoint != null)
                {
                    point.FrontPoint.DblX = swCurveShape.DblWidth - point.FrontPoint.DblX;
                }
                if (point.AfterPoint != null)
                {
                    point.AfterPoint.DblX = swCurveShape.DblWidth - point.AfterPoint.DblX;
                }
            });
        }
        /// <summary>
        /// 垂直镜像操作
        /// </summary>
        public override DesignerItem MirrorVertically()
        {
            CurveShapeItem newItem = this.Clone() as CurveShapeItem;
            ServiceRegistry.DesignerPage.AddDesignerItem(newItem);

            SWCurveShape swCurveShape = newItem.SwElement as SWCurveShape;
            Rect bound = base.GetBounds();

            // A vertical mirror is the horizontal point reflection plus a half turn, hence
            // rotation 180 - r with the same TransformCurveShape call.
            swCurveShape.DblRotate = 180 - this.SwElement.DblRotate;
            swCurveShape.IsMirror = !swCurveShape.IsMirror;
            this.TransformCurveShape(swCurveShape);
            this.SetMirrorVerticallyOffset(newItem);
            return newItem;
        }
        #endregion
        /// <summary>
        /// The cases come in inverse pairs. sixteenToTen and tenToSixteen shift X by -240 and +240,
        /// and sixteenToNine and nineToSixteen undo each other.
        /// </summary>
        public override void ConvertRatio(TalmeRen.Enumerates.PageConvertRatioType type)
        {
            switch (type)
            {
                case TalmeRen.Enumerates.PageConvertRatioType.sixteenToTen:
                    this.SwElement.DblX = SwElement.DblX - 240;
                    break;
                case TalmeRen.Enumerates.PageConvertRatioType.sixteenToNine:
                    this.SwElement.DblWidth = SwElement.DblWidth * 0.75;
                    this.SwElement.DblHeight = SwElement.DblHeight * 0.75;
                    // Y is shifted by 180 before scaling, so Y 100 becomes (100 + 180) * 0.75 =
                    // 210. nineToSixteen then maps 210 back to (210 - 135) * 4 / 3 = 100.
                    this.SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    this.SwElement.DblX = SwElement.DblX * 0.75;
                    this.ScaleCurveShapeSize(0.75, 0.75);
                    // The font factor is applied separately from the point scale. The 0.73 used
                    // here is reversed in nineToSixteen by 1.36986301369863, its reciprocal.
                    this.ScaleFontSize(0.73);

                    break;
                case TalmeRen.Enumerates.PageConvertRatioType.tenToSixteen:
                    this.SwElement.DblX = SwElement.DblX + 240;
                    break;
                case TalmeRen.Enumerates.PageConvertRatioType.nineToSixteen:
                    this.SwElement.DblX = SwElement.DblX * 4 / 3;
                    this.SwElement.DblY = (SwElement.DblY - 135)* 4 / 3;
                    this.SwElement.DblWidth = SwElement.DblWidth * 4 / 3;
                    this.SwElement.DblHeight = SwElement.DblHeight * 4 / 3;
                    // 4.0/3 keeps the factor in floating point. This point scale reverses the 0.75
                    // applied by sixteenToNine.
                    this.ScaleCurveShapeSize(4.0/3, 4.0/3);
                    this.ScaleFontSize(1.36986301369863);
                    break;
                default:
                    break;
            }
        }
        public override void ScaleFontSize(double scale)
        {
            // Edit notifications are off while the text box rescales, and the result is then
            // written back to the model as XML.
            RemoveDocumentChangedHandler();
            this.txtContent.ScaleFontSize(scale);
            this.SwCurveShape.SwText.StrDocument = this.txtContent.GetDocumentXmlString();
            AddDocumentChangedHandler();
        }
    }
}
