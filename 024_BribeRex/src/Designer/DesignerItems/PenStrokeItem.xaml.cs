/*
 * Shows one handwritten ink stroke as a designer item on a page and keeps its points in step with
 * the item's position, size and rotation. InnerStroke holds the points in item-local coordinates.
 * During a resize, a scale render transform is stacked on the visual. The scale is baked into the
 * points only at the end, after which the bounds are recomputed and the item moved so the stroke
 * starts at its origin again. Rotation is baked in the same way and DblRotate is reset to zero.
 * Erasing works on a page-coordinate copy: OnEraseStarted must run before OnEraseCompleted, which
 * rebuilds the visual, shrinks this item to the one remaining piece, or swaps it for one new item
 * per piece.
 */
using BribeRex.Common;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Enumerates;
using TalmeRen.Interface.Paint;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// PenStrokeItem.xaml 的交互逻辑
    /// </summary>
    public partial class PenStrokeItem : DesignerItem, IEraser
    {
        /// <summary>
        /// 用来保存橡皮擦擦除出来的Stroke集合
        /// </summary>
        public StrokeCollection EraseingStrokes { get; set; }

        /// <summary>
        /// 外侧的Stroke
        /// </summary>
        public Stroke OutsideStroke { get; set; }

        /// <summary>
        /// 内在的Stroke
        /// </summary>
        public Stroke InnerStroke { get; set; }

        /// <summary>
        /// 橡皮擦是否擦除开始
        /// </summary>
        public bool IsEraseingStarted { get; set; }

        /// <summary>
        /// 内部笔划是否发生了有效的切割
        /// </summary>
        public bool IsModified { get; set; }

        public PenStrokeItem(SWStroke swStroke)
        {
            InitializeComponent();

            SwElement = swStroke;
            SetBinding();
        }

        public override Size GetDefaultSize()
        {
            // The default size is a square with MinSize on each side.
            return new Size(MinSize, MinSize);
        }

       public override void SetBinding()
        {
            base.SetBinding();
        }


        public override void UpdateVisual()
        {
            visual.InvalidateVisual();
        }

        /// <summary>
        /// 更新手写笔划StrokeVisual的Stroke集合,这里的更新只需要更新Strokes即可
        /// </summary>
        public virtual void UpdateStrokeVisual()
        {
            // The visual is resized to the element's stored size on every rebuild, whether or not
            // erasing is under way.
            visual.Width = SwElement.DblWidth;
            visual.Height = SwElement.DblHeight;


            // While erasing, the visual shows the page-coordinate pieces, shifted into place by
            // the render transform set in OnEraseStarted. A null collection leaves the current
            // strokes shown.
            if (IsEraseingStarted)
            {
                //更新擦除中的DesignerItem所对应的Stroke
                if (EraseingStrokes != null)
                {
                    visual.Strokes = EraseingStrokes;
                }
            }
            else
            {
                //由于笔划的数据库的Format和对象的Foarm有区别,这里转换成对象进行处理
                SWStroke swStroke = SwElement as SWStroke;
                // Outside erasing, InnerStroke is replaced by a new Stroke built from the
                // element's stored stylus points and drawing attributes, and it becomes the
                // visual's only stroke.
                InnerStroke = new Stroke(swStroke.StylusPoints, swStroke.DrawingAttributes);
                // The colour comes from the element's stored colour string, parsed by
                // ColorConverter, so that string must be a valid WPF colour.
                swStroke.DrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(swStroke.StrStrokeColor);
                visual.Strokes = new StrokeCollection();
                visual.Strokes.Add(InnerStroke);
            }

            //invoke the redraw
            UpdateVisual();
        }

        /// <summary>
        /// 按照指定比例缩放
        /// </summary>
        public void ScaleStrokeVisual(double dblScale)
        {
            Matrix scaleMatrix = Matrix.Identity;

            // Scaling composes with any transform already pending, so calls multiply: an existing
            // 2x scale followed by dblScale 1.5 gives 3x. The scale is about the visual's origin
            // and uses the same factor on both axes.
            if (visual.RenderTransform != null)
            {
                scaleMatrix = (visual.RenderTransform as MatrixTransform).Value;
                scaleMatrix.Scale(dblScale, dblScale);
            }
            else
            {
                scaleMatrix = Matrix.Identity;
                scaleMatrix.Scale(dblScale, dblScale);
            }

            visual.RenderTransform = new MatrixTransform(scaleMatrix);
        }

        /// <summary>
        /// 调整大小
        /// </summary>
        /// <param name="widthScale"></param>
        /// <param name="heightScale"></param>
        public override void OnSizeChange(double widthScale,double heightScale)
        {
            base.OnSizeChange(widthScale,heightScale);

            // Only the width ratio is used, so the stroke keeps its aspect ratio while the item is
            // dragged larger or smaller.
            ScaleStrokeVisual(widthScale);
        }

        public override void OnSizeChangeEnd()
        {
            base.OnSizeChangeEnd();

            // The scale shown during the drag is turned into real point positions once the resize
            // ends.
            ResetStrokeVisualTransform();
        }

        /// <summary>
        /// 按调整大小后的比例，对visual的transform进行重置，并对Stroke对应重新Transform
        /// </summary>
        public void ResetStrokeVisualTransform()
        {
            // Nothing is done unless a transform is pending on the visual.
            if (visual.RenderTransform != null)
            {
                //重置到最新的大小
                Matrix matrix = visual.RenderTransform.Value;
                visual.Width = SwElement.DblWidth;
                visual.Height = SwElement.DblHeight;
                // Moves the stroke's points by the pending transform, so the render transform can
                // then be dropped without the ink jumping.
                InnerStroke.Transform(matrix,false);

                visual.RenderTransform = null;

                //重新计算边框，更新DesignerItem的大小
                Rect rect = InnerStroke.GetBounds();
                // The item is moved and resized only when the bounds moved off the origin or
                // changed size. For example, bounds at (5, 3) of size 100x50 move the item by 5
                // and 3, set its size to 100x50, and shift the points back by (-5, -3).
                if ((rect.Left != 0 || rect.Top != 0)||(rect.Width!=SwElement.DblWidth)|| (rect.Height!=SwElement.DblHeight))
                {
                    SwElement.DblX += rect.Left;
                    SwElement.DblY += rect.Top;
                    SwElement.DblWidth = rect.Width;
                    SwElement.DblHeight = rect.Height;
                    visual.Width = SwElement.DblWidth;
                    visual.Height = SwElement.DblHeight;

                    matrix = Matrix.Identity;
                    matrix.Translate(-rect.Left, -rect.Top);
                    InnerStroke.Transform(matrix,false);
                }

                //更新visual
                UpdateStrokeVisual();
            }
        }

        public override void OnRotateEnd()
        {
            base.OnRotateEnd();

            // The rotation is baked into the points once the user stops rotating.
            ResetItemBoundsByRotate();
        }

        /// <summary>
        /// 丢弃旋转的 DblRotate
        /// </summary>
        public void ResetItemBoundsByRotate()
        {
            #region 按旋转更新 InnerStroke并按实际边框更新DesignerItem大小
            // For example, a 100x20 item rotated 90 degrees about its centre (50, 10) gives bounds
            // near Left 40, Top -40, size 20x100, ignoring pen width. The item then moves by (40,
            // -40) and becomes 20x100, with the points shifted to start at the origin.
            Matrix matrix = Matrix.Identity;
            //按旋转更新InnerStroke 
            matrix.RotateAt(SwElement.DblRotate, SwElement.DblWidth / 2, SwElement.DblHeight / 2);
            InnerStroke.Transform(matrix,false);

            Rect rect = InnerStroke.GetBounds();

            matrix = Matrix.Identity;
            matrix.Translate(-rect.Left, -rect.Top);
            InnerStroke.Transform(matrix,false);

            SwElement.DblX += rect.X;
            SwElement.DblY += rect.Y;
            SwElement.DblWidth =rect.Width;
            SwElement.DblHeight = rect.Height;

            visual.Width = rect.Width;
            visual.Height = rect.Height;

            #endregion

            // The rotation now lives in the points, so keeping DblRotate would apply it a second
            // time.
            SwElement.DblRotate = 0;
        }

        /// <summary>
        /// 把内侧的Stroke 转换为外侧的Stroke的的样子
        /// </summary>
        protected void TransformOutsideStroke()
        {
            // A clone is used so InnerStroke keeps its item-local points.
            OutsideStroke = InnerStroke.Clone();
            // Translate is applied first, so the RotateAt after it turns about the item's centre on
            // the page. This gives OutsideStroke in page coordinates, where the eraser works.
            Matrix matrix = Matrix.Identity;
            matrix.Translate(SwElement.DblX, SwElement.DblY);
            matrix.RotateAt(SwElement.DblRotate, SwElement.DblX + SwElement.DblWidth / 2, SwElement.DblY + SwElement.DblHeight / 2);

            OutsideStroke.Transform(matrix, false);
        }

        public virtual void OnEraseStarted()
        {
            // The flag makes UpdateStrokeVisual show EraseingStrokes instead of rebuilding
            // InnerStroke.
            IsEraseingStarted = true;

            TransformOutsideStroke();
            EraseingStrokes = new StrokeCollection();
            EraseingStrokes.Add(OutsideStroke);

            // The pieces are in page coordinates, so the visual is shifted back by the item's
            // position. With DblX 200, a point at page x 210 is drawn at x 10 inside the item.
            Matrix matrix = Matrix.Identity;
            matrix.Translate(-SwElement.DblX, -SwElement.DblY);
            visual.RenderTransform = new MatrixTransform(matrix);

            UpdateStrokeVisual();
        }


        /// <summary>
        /// 结束擦除，如果断开了，断开的段落作为新对象加入DesignerItems
        /// 如果没断开，只需要更新当前的visual的strokes
        /// 如果制空了，则把当前对象自身删除
        /// </summary>
        public virtual List<IEraser> OnEraseCompleted()
        {
            IsEraseingStarted = false;

            // The translation saved here is (-DblX, -DblY) from OnEraseStarted. It is cleared from
            // the matrix, and any other component is kept. This cast needs OnEraseStarted to have
            // run first.
            MatrixTransform tran = visual.RenderTransform as MatrixTransform;
            Matrix matrix = tran.Value;
            double offsetX = matrix.OffsetX;
            double offsetY = matrix.OffsetY;
            matrix.Translate(-offsetX, -offsetY);
            visual.RenderTransform = new MatrixTransform(matrix);


            if (IsModified)
            {
                List<IEraser> lstEraser = new List<IEraser>();
                // The number of pieces left by the eraser decides the outcome: one means trim this
                // item, several means split it, and none means delete it.
                if (EraseingStrokes.Count == 1)
                {
                    CutShort(offsetX, offsetY, lstEraser);
                }
                else if (EraseingStrokes.Count > 1)
                {
                    //创建新的DesignerItem，并且将自身删除
                    foreach (Stroke eraserStroke in EraseingStrokes)
                    {
                        // Each piece becomes its own item and takes this item's z-index, so the
                        // split ink keeps its stacking depth.
                        PenStrokeItem penstrokeItem = CurrentCanvas.currentPage.AddPenStrokeItem(eraserStroke);
                        (penstrokeItem.DataContext as SWStroke).IntZIndex = (DataContext as SWStroke).IntZIndex;
                        lstEraser.Add(penstrokeItem);
                    }
                    CurrentCanvas.currentPage.RemoveDesignerItem(this, true);
                }
                else
                {
                    // No pieces remain, so the stroke was erased completely and the item is
                    // removed.
                    CurrentCanvas.currentPage.RemoveDesignerItem(this, true);
                }

                // The caller receives the items that now hold the ink; the list is empty when
                // everything was erased.
                return lstEraser;
            }
            else
            {
                // Without a real cut, the pieces are dropped and the visual is rebuilt from the
                // unchanged element.
                UpdateStrokeVisual();
            }
            EraseingStrokes.Clear();
            EraseingStrokes = null;
            // A null return tells the caller that no items changed.
            return null;
        }

        /// <summary>
        /// 笔划的断开，把当前的改成断开的一段，并且将自己返回
        /// </summary>
        protected void CutShort(double offsetX, double offsetY, List<IEraser> lstEraser)
        {
            Matrix matrix = Matrix.Identity;
            // Applying the saved offset, which is (-DblX, -DblY), brings the piece back into
            // item-local coordinates.
            matrix.Translate(offsetX, offsetY);
            EraseingStrokes.Transform(matrix,false);

            // As after a resize, the item is moved and sized to the piece's bounds, and the piece
            // is then shifted to start at the origin.
            Rect rect = EraseingStrokes.GetBounds();
            SwElement.DblX += rect.Left;
            SwElement.DblY += rect.Top;
            SwElement.DblWidth = rect.Width;
            SwElement.DblHeight = rect.Height;

            matrix = Matrix.Identity;
            matrix.Translate(-rect.Left, -rect.Top);
            EraseingStrokes.Transform(matrix,false);

            // The trimmed points are written back to the element, because UpdateStrokeVisual
            // rebuilds InnerStroke from it.
            InnerStroke = EraseingStrokes[0].Clone();

            (SwElement as SWStroke).StylusPoints = InnerStroke.StylusPoints;
            (SwElement as SWStroke).DrawingAttributes = InnerStroke.DrawingAttributes;
            UpdateStrokeVisual();
            lstEraser.Add(this);
        }


        /// <summary>
        /// 通过SwElement，对DesignerItem进行"装配",并且反复制
        /// 需要特殊处理的属性
        /// 构建Stroke,赋值visual.Strokes
        /// 外侧Stroke由注册点控件处理
        /// </summary>
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();

            //创建InnerStroke
            InnerStroke = null;
            // When not erasing, UpdateStrokeVisual builds a fresh InnerStroke from the element's
            // stored data.
            UpdateStrokeVisual();
        }

        public override void ConvertRatio(PageConvertRatioType type)
        {
            base.ConvertRatio(type);

            // The scale is the element's new width over the stroke's current width: bounds 200
            // wide with DblWidth 100 give 0.5, which is then baked into the points.
            Rect rect = InnerStroke.GetBounds();
            ScaleStrokeVisual(SwElement.DblWidth / rect.Width);
            ResetStrokeVisualTransform();

        }
    }
}
