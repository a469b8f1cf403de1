/*
 * Draws a teaching line (a straight line with optional arrows and dashes) for an SWTeachingLine
 * element, and lets an eraser cut pieces out of it by clipping. The constructor sets the arrow and
 * dash style from the element type, then binds a new ArrowLine in plRoot to the element's colours,
 * thickness, endpoints and styles. Erasing starts from a padded rectangle around the line, rotated
 * to the line's angle, and each eraser move subtracts a stroke from it. The result is stored
 * through ClipGeometry, which also updates plRoot.Clip, IsErased and the element's saved clip
 * data. Endpoint drags and middle-point rotations each run Start, then the move calls, then End:
 * Start records the old line, the moves transform the clip, and End shifts the clip by the item's
 * change of canvas position and adds an undo entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using BribeRex.Controls.ExArrowLine;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Enumerates;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using static BribeRex.Common.ServiceRegistry;
using BribeRex.HistoryCenter.OperaterParameter.Shape;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// TeachingArrowLineItem.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingArrowLineItem : DesignerItem, IErasableShape
    {
        #region Private Field
        /// <summary>
        /// Created only in SetLineStyle; SetBinding targets it, so the constructor calls
        /// SetLineStyle before SetBinding.
        /// </summary>
        private ArrowLine _arrowLine;
        /// <summary>
        /// Set when an eraser move actually removed area during the current stroke; OnEraseStarted
        /// clears it and OnEraseCompleted reports and clears it.
        /// </summary>
        private bool hasErased;

        /// <summary>
        /// The model element, also stored in SwElement; the two-way bindings keep it and the drawn
        /// ArrowLine in step.
        /// </summary>
        private SWTeachingLine _swTeachingLine;
        /// <summary>
        /// Padding past a line end for the clip rectangle, used at both ends for Arrow style and at
        /// the end point for Double style.
        /// </summary>
        private const double ADDITION_LENGTH = 30;
        /// <summary>
        /// Padding past a line end in the other cases; also the default item height.
        /// </summary>
        private const double NORMAL_ADDITION_LENGTH = 10;
        /// <summary>
        /// Padding above and below the line in the clip rectangle, so it is 50 units tall in total.
        /// </summary>
        private const double ADDITION_V_LENGTH = 25;

        /// <summary>
        /// Clip copy taken at point-drag start; every HandlePointDragged call transforms this copy
        /// rather than the current clip, so the changes from successive moves do not add up.
        /// </summary>
        private PathGeometry _originalClipGmtry;//原始裁剪
        private Point _originalStartPoint;//原始起始位置
        /// <summary>
        /// Width of the padded horizontal clip rectangle at drag start, not the bare line length;
        /// it divides the new width to give the stretch factor.
        /// </summary>
        private double _originalLength;
        private double _originalAngle;
        /// <summary>
        /// Item position on the canvas when a drag or rotation starts; the End methods compare it
        /// with the position afterwards.
        /// </summary>
        private Point _originalPointToCanvas;//原始点的绘图位置

        /// <summary>
        /// Undo record opened by a Start method with the old line; the matching End method fills in
        /// the new line and adds it to history.
        /// </summary>
        private TeachingLinePointOperatorParam teachingLinePointOperatorParam = null;

        /// <summary>
        /// Previous eraser point in item coordinates; it is null until the first move of a stroke
        /// and is reset when the stroke completes.
        /// </summary>
        private Point? _lastErasePoint;
        private bool isErased;
        private PathGeometry _clipGeometry;
        #endregion

        #region Ctor
        public TeachingArrowLineItem(SWTeachingLine swTeachingLine)
        {
            InitializeComponent();
            _swTeachingLine = swTeachingLine;
            // The clone is taken before SetLineStyle overwrites the styles from the element type,
            // so it still holds the styles the element arrived with.
            SWTeachingLine cloneSwTeachingLine = (_swTeachingLine.Clone(true) as SWTeachingLine);

            //element
            this.SwElement = swTeachingLine;
            #region 设置线的样式（箭头，虚线)
            // Reads SwElement.SwElementType, so SwElement must already be set; it also creates
            // _arrowLine.
            SetLineStyle();
            #endregion
            SetBinding();
            // Puts back any non-default arrow or dash style from the copy, on top of the style
            // chosen by type.
            SetLineArrowAndDottedStyleOnClone(cloneSwTeachingLine);

        }

        #endregion

        #region public Method

        /// <summary>
        /// 初始化线（初始化线的起点和终点）
        /// </summary>
        /// <param name="startPoint">起点</param>
        /// <param name="endPoint">终点</param>
        public void InitialLine(Point startPoint, Point endPoint)
        {
            // Only the endpoints change; the bindings redraw the line, and the item's position and
            // size are left as they are.
            _swTeachingLine.StartSwPoint.DblX = startPoint.X;
            _swTeachingLine.StartSwPoint.DblY = startPoint.Y;
            _swTeachingLine.EndSwPoint.DblX = endPoint.X;
            _swTeachingLine.EndSwPoint.DblY = endPoint.Y;
        }

        /// <summary>
        /// 拖拽点的时候触发
        /// </summary>
        public void HandlePointDragStart()
        {
            // Captures the line before the drag so the change can be undone.
            teachingLinePointOperatorParam = new TeachingLinePointOperatorParam
            {
                ID = _swTeachingLine.ID,
                Type = this.SwElement.SwElementType,
                OldLine = _swTeachingLine.Clone(true) as SWTeachingLine
            };

            // This is null when nothing has been erased, and then HandlePointDragged does nothing.
            _originalClipGmtry = ClipGeometry?.Clone();//拖拽点的时候，将点的原始裁剪保存下
            _originalStartPoint = _swTeachingLine.StartSwPoint.ToPoint();
            // For a 100-long line with None style this is 10 + 100 + 10 = 120.
            _originalLength = this.GetHorizonClipGmtryWidth(_originalStartPoint, _swTeachingLine.EndSwPoint.ToPoint());
            _originalAngle = _swTeachingLine.DblLineAngle;
            _originalPointToCanvas = new Point(_swTeachingLine.DblX, _swTeachingLine.DblY);
        }

        /// <summary>
        /// 拖拽点（起始点或者结束点）
        /// </summary>
        /// <param name="otherPoint"></param>
        /// <param name="newDragPoint"></param>
        /// <param name="isDragEndPoint"></param>
        public void HandlePointDragged(Point otherPoint, Point newDragPoint, bool isDragEndPoint)
        {
            //点拖拽前如果没有进行橡皮擦，那么不执行操作
            //只执行一种情况，如果拖拽只对已经橡皮擦的图形执行操作
            if (!IsErased || _originalClipGmtry == null) return;
            // The other point stays fixed and the dragged point is new; padding is included as at
            // drag start, so a None-style line stretched from 100 to 200 gives 220 / 120 ≈ 1.83.
            double newLength = GetHorizonClipGmtryWidth(otherPoint, newDragPoint);//伸缩倍数
            double scaleTimes = newLength / _originalLength;

            //裁剪区域归正
            PathGeometry regularlePathGeometry = GeometryHelper.GetRotatedPathGeometry(
                _originalClipGmtry.Clone(),
                _originalStartPoint, -_originalAngle);
            // The clip is first rotated back about the original start so the line lies horizontal.
            // Then it is stretched only along x (y factor 1), so erased holes lengthen with the
            // line but keep their thickness.
            PathGeometry scaledPathGeometry = GeometryHelper.GetScaledPathGeometry(regularlePathGeometry, scaleTimes, 1);

            //平移归正,获取平移过后的裁剪区域
            double dblXChangeAmount = scaledPathGeometry.Bounds.X - regularlePathGeometry.Bounds.X;
            // Stretching can move the rectangle's left edge; shifting by the change in Bounds.X
            // puts it back. The clip is then rotated to the line's current angle about the
            // original start.
            PathGeometry translatedPathGeometry = GeometryHelper.GetRotatedPathGeometry(
                GeometryHelper.GetTranslatedPathGeometry(scaledPathGeometry, -dblXChangeAmount, 0),
                _originalStartPoint, _swTeachingLine.DblLineAngle);

            //如果拖拽非终点
            if (!isDragEndPoint)
            {
                // Moving the start point moves the clip's anchor, so the clip is shifted by how
                // far the start moved from its position at drag start.
                double dblXDelta = newDragPoint.X - _originalStartPoint.X;
                double dblYDelta = newDragPoint.Y - _originalStartPoint.Y;
                PathGeometry finalTranslatedPathGeometry = GeometryHelper.GetTranslatedPathGeometry(
                    translatedPathGeometry,
                    dblXDelta, dblYDelta);


                ClipGeometry = finalTranslatedPathGeometry;//还有最终平移

                return;
            }

            //如果拖拽终点
            ClipGeometry = translatedPathGeometry;
        }

        /// <summary>
        /// Ends an endpoint drag. It must follow HandlePointDragStart, which sets
        /// _originalPointToCanvas and the undo record.
        /// </summary>
        public void HandleDragPointEnd()
        {
            //变换完成之后，根据拖拽起始点，原始点进行归正（此时，橡皮擦擦掉的图形还会随着拖拽的起始点移动;会闪烁）
            if (IsErased)//如果被橡皮擦，那么要变换
            {
                // The clip is in item coordinates, so a change of the item's origin is balanced by
                // shifting the clip by old minus new position. For example, if DblX went from 50
                // to 40, the clip shifts 10 to the right.
                double totalX = _originalPointToCanvas.X - _swTeachingLine.DblX;
                double totalY = _originalPointToCanvas.Y - _swTeachingLine.DblY;

                PathGeometry finalPathGeometry = GeometryHelper.GetTranslatedPathGeometry(
                    ClipGeometry,
                        totalX,
                        totalY);

                ClipGeometry = finalPathGeometry;//平移一下
            }

            // The new state is recorded next to the OldLine captured at drag start, making one
            // undo step.
            if (teachingLinePointOperatorParam != null)
            {
                teachingLinePointOperatorParam.NewLine = _swTeachingLine.Clone(true) as SWTeachingLine;
                HistoryHelper.AddHistory(teachingLinePointOperatorParam);
            }
        }

        /// <summary>
        /// 拖拽中间点（对箭头执行旋转操作）开始
        /// </summary>
        public void HandleDragMiddleRotatePointStart()
        {
            // Unlike the endpoint drag, no clip copy is kept; rotation deltas act on the current
            // clip.
            teachingLinePointOperatorParam = new TeachingLinePointOperatorParam
            {
                ID = _swTeachingLine.ID,
                Type = this.SwElement.SwElementType,
                OldLine = this._swTeachingLine.Clone(true) as SWTeachingLine
            };
            this._originalPointToCanvas = new Point(_swTeachingLine.DblX, _swTeachingLine.DblY);
        }

        /// <summary>
        /// 拖拽中间点（对箭头执行旋转操作)的增量
        /// </summary>
        /// <param name="changeAngle"></param>
        public void HandleDragMiddleRotatePointDelta(double changeAngle)
        {
            // Each call rotates the current clip again, so changeAngle must be the change since
            // the previous call, not the total angle. The pivot is the midpoint of the endpoints
            // in item coordinates.
            if (!IsErased || ClipGeometry == null) return;
            //对箭头执行旋转操作
            //先获取已经橡皮擦掉的图形
            var eraserclipGeometry = ClipGeometry.Clone();
            var middlePoint = MathHelper.GetMiddlePoint(
                _swTeachingLine.StartSwPoint.ToPoint(),
                _swTeachingLine.EndSwPoint.ToPoint());
            ClipGeometry = GeometryHelper.GetRotatedPathGeometry(eraserclipGeometry, middlePoint, changeAngle);
        }



        /// <summary>
        /// 拖拽中间点（对箭头执行旋转操作）结束
        /// </summary>
        public void HandleDragMiddleRotatePointEnd()
        {
            // Same origin correction as HandleDragPointEnd, using the position saved by
            // HandleDragMiddleRotatePointStart.
            if (IsErased)//如果被橡皮擦，那么要变换
            {
                double totalX = _originalPointToCanvas.X - _swTeachingLine.DblX;
                double totalY = _originalPointToCanvas.Y - _swTeachingLine.DblY;

                PathGeometry finalPathGeometry = GeometryHelper.GetTranslatedPathGeometry(
                    ClipGeometry,
                        totalX,
                        totalY);

                ClipGeometry = finalPathGeometry;//平移一下
            }

            if (teachingLinePointOperatorParam != null)
            {
                teachingLinePointOperatorParam.NewLine = _swTeachingLine.Clone(true) as SWTeachingLine;
                HistoryHelper.AddHistory(teachingLinePointOperatorParam);
            }
        }

        /// <summary>
        /// Line length plus the padding for both ends, which depends on the current arrow style.
        /// </summary>
        private double GetHorizonClipGmtryWidth(Point startPoint, Point endPoint)
        {
            return GetHorizonClipGeometry(startPoint, endPoint).Bounds.Width;
        }

        private void SetLineStyle()
        {
            if (_swTeachingLine == null) return;
            #region 设置线的样式
            //设置线的样式
            switch (this.SwElement.SwElementType)
            {
                // Types not listed keep whatever styles the element already had.
                case SWElementType.SingleArrowSolidLine:
                    _swTeachingLine.SwArrowStyle = SWArrowStyle.None;
                    _swTeachingLine.SwDottedStyle = SWDottedStyle.Solid;
                    break;
                case SWElementType.DoubleArrowDottedLine:
                    _swTeachingLine.SwArrowStyle = SWArrowStyle.Double;
                    _swTeachingLine.SwDottedStyle = SWDottedStyle.Dotted;
                    break;
                case SWElementType.ArrowSolidLine:
                    _swTeachingLine.SwArrowStyle = SWArrowStyle.Double;
                    _swTeachingLine.SwDottedStyle = SWDottedStyle.Solid;
                    break;
                case SWElementType.DottedLine:
                    _swTeachingLine.SwArrowStyle = SWArrowStyle.None;
                    _swTeachingLine.SwDottedStyle = SWDottedStyle.Dotted;
                    break;
                case SWElementType.BarbArrow:
                    _swTeachingLine.SwArrowStyle = SWArrowStyle.Arrow;
                    _swTeachingLine.SwDottedStyle = SWDottedStyle.Solid;
                    break;
            }
            #endregion

            // The ArrowLine is given plRoot and added as its child; plRoot.Clip is what erasing
            // sets.
            this._arrowLine = new ArrowLine(this.plRoot);
            this.plRoot.Children.Add(_arrowLine);
        }

        /// <summary>
        /// 在克隆的时候设置箭头，虚线的样式
        /// </summary>
        /// <param name="swTeachingLine"></param>
        private void SetLineArrowAndDottedStyleOnClone(SWTeachingLine swTeachingLine)
        {
            // Only non-default values are copied back, so a None arrow or Solid dash keeps the
            // type-based value. For example, a DottedLine whose copy had Arrow ends with Arrow and
            // Dotted.
            if (swTeachingLine.SwArrowStyle != SWArrowStyle.None)
                _swTeachingLine.SwArrowStyle = swTeachingLine.SwArrowStyle;
            if (swTeachingLine.SwDottedStyle != SWDottedStyle.Solid)
                _swTeachingLine.SwDottedStyle = swTeachingLine.SwDottedStyle;
        }
        #endregion

        public override Size GetDefaultSize()
        {
            // 300 wide and NORMAL_ADDITION_LENGTH (10) high.
            return new Size(300, NORMAL_ADDITION_LENGTH);
        }

        internal void DrawDefaultLine(double dblLeft, double dblTop, double dblWidth, double dblHeight)
        {
            // Then the line is laid along the top edge from (0,0) to (width,0); dblHeight affects
            // only the item rectangle.
            SetItemRect(dblLeft, dblTop, dblWidth, dblHeight);
            SWLine swL = SwElement as SWTeachingLine;
            swL.StartSwPoint.DblX = 0;
            swL.StartSwPoint.DblY = 0;
            swL.EndSwPoint.DblX = dblWidth;
            swL.EndSwPoint.DblY = 0;
        }

        #region CostomProperty Binding
        /// <summary>
        /// These bindings set no Source, so they resolve against _arrowLine's inherited
        /// DataContext; the paths are SWTeachingLine property names. TwoWay means edits on the
        /// ArrowLine also write back to the element.
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();
            //中间矩形Fill
            Binding bindingFill = new Binding();
            bindingFill.Path = new PropertyPath("StrFillColor");
            bindingFill.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(_arrowLine, Shape.FillProperty, bindingFill);

            Binding bindingStroke = new Binding();
            bindingStroke.Path = new PropertyPath("StrStrokeColor");
            bindingStroke.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(_arrowLine, Shape.StrokeProperty, bindingStroke);

            Binding bindingStokeThickness = new Binding();
            bindingStokeThickness.Path = new PropertyPath("IntStrokeThickness");
            bindingStokeThickness.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(_arrowLine, Shape.StrokeThicknessProperty, bindingStokeThickness);

            // Binding the nested start and end points is what makes InitialLine, SetItemRect and
            // DrawDefaultLine redraw the line.
            Binding bindingX1 = new Binding();
            bindingX1.Path = new PropertyPath("StartSwPoint.DblX");
            bindingX1.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(_arrowLine, ArrowLine.X1Property, bindingX1);

            Binding bindingY1 = new Binding();
            bindingY1.Path = new PropertyPath("StartSwPoint.DblY");
            bindingY1.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(_arrowLine, ArrowLine.Y1Property, bindingY1);

            Binding bindingX2 = new Binding();
            bindingX2.Path = new PropertyPath("EndSwPoint.DblX");
            bindingX2.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(_arrowLine, ArrowLine.X2Property, bindingX2);

            Binding bindingY2 = new Binding();
            bindingY2.Path = new PropertyPath("EndSwPoint.DblY");
            bindingY2.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(_arrowLine, ArrowLine.Y2Property, bindingY2);

            //箭头属性，是单只箭头，双向箭头，无箭头
            Binding bindingArrowType = new Binding();
            bindingArrowType.Path = new PropertyPath("SwArrowStyle");
            bindingArrowType.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(_arrowLine, ArrowShape.SwArrowStyleProperty, bindingArrowType);

            //虚线属性，是实线，虚线
            Binding bindingDottedStyleType = new Binding();
            bindingDottedStyleType.Path = new PropertyPath("SwDottedStyle");
            bindingDottedStyleType.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(_arrowLine, ArrowShape.SwDottedStyleProperty, bindingDottedStyleType);






        }
        #endregion

        public override void SetItemRect(Point startPoint, Point endPoint)
        {
            // Turns two canvas points into an item rectangle and local endpoints. For example,
            // start (150,80) and end (50,120) give left 50, top 80, width 100, height 40, local
            // start (100,0) and local end (0,40). Point is a struct, so the caller's points are
            // not changed.
            double left = 0, top = 0, width = 0, height = 0;
            double minX = Math.Min(startPoint.X, endPoint.X);
            double minY = Math.Min(startPoint.Y, endPoint.Y);
            startPoint.X -= minX;
            endPoint.X -= minX;
            startPoint.Y -= minY;
            endPoint.Y -= minY;

            left = minX;
            top = minY;
            width = Math.Abs(startPoint.X - endPoint.X);
            height = Math.Abs(startPoint.Y - endPoint.Y);
            //配置以及准备位置信息
            _swTeachingLine.DblX = left;
            _swTeachingLine.DblY = top;
            _swTeachingLine.DblWidth = width;
            _swTeachingLine.DblHeight = height;

            _swTeachingLine.StartSwPoint.DblX = startPoint.X;
            _swTeachingLine.StartSwPoint.DblY = startPoint.Y;
            _swTeachingLine.EndSwPoint.DblX = endPoint.X;
            _swTeachingLine.EndSwPoint.DblY = endPoint.Y;

        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            if (_swTeachingLine == null) return;
            // Rebuilds the clip from the saved string when erased; setting null through the setter
            // also clears the saved clip data.
            if (this.IsErased)//设置橡皮擦的裁剪区域
                this.ClipGeometry = GeometryHelper.ParseToPathGeomtry(_swTeachingLine.ClipGeometryData);
            else
                this.ClipGeometry = null;
        }

        #region IErasableShape
        public bool IsErased
        {
            // The setter copies the flag to the element so it is saved with it.
            get => isErased; set
            {
                isErased = value;
                if (_swTeachingLine != null)
                    _swTeachingLine.IsErased = value;
            }
        }

        /// <summary>
        /// 设置路径比例
        /// </summary>
        public PathGeometry ClipGeometry
        {
            // The one place the clip changes. Setting null marks the item not erased and stores
            // null data; any geometry marks it erased, even before anything is removed.
            get => _clipGeometry; set
            {
                _clipGeometry = value;
                plRoot.Clip = value;
                IsErased = value != null;//如果裁剪区域不为空，则表明它已经被橡皮擦
                _swTeachingLine.ClipGeometryData = ClipGeometry?.ToString();
            }
        }

        public void OnEraseStarted(EraserHandleEventArgs e)
        {
            // Resets the per-stroke flag; the first HandleErasing of a stroke only records the
            // point unless an earlier stroke was left unfinished.
            hasErased = false;
            HandleErasing(e);
        }

        public void OnErasing(EraserHandleEventArgs e)
        {
            HandleErasing(e);
        }

        public bool OnEraseCompleted(EraserHandleEventArgs e)
        {
            // Clearing the last point makes the next stroke start fresh; the result is true only
            // if this stroke removed area.
            _lastErasePoint = null;
            if (hasErased)
            {
                hasErased = false;
                return true;
            }
            return false;
        }

        public void SetClipGeometry(string gmtryData)
        {
            if (_swTeachingLine == null) return;
            // Only applies data to an item that is already erased; an empty or null string clears
            // the clip.
            if (IsErased)
                this.ClipGeometry = string.IsNullOrEmpty(gmtryData) ? null : GeometryHelper.ParseToPathGeomtry(gmtryData);
            else
                this.ClipGeometry = null;
        }

        private void HandleErasing(EraserHandleEventArgs e)
        {
            // The first erase creates a clip covering the whole padded line, because area can only
            // be excluded from an existing geometry.
            if (this.ClipGeometry == null)
            {
                ClipGeometry = GenerateClipGeometry();
            }

            //获取橡皮擦所在的点
            var erasingPoint = new Point(
                e.EraseingPoint.X - _swTeachingLine.DblX,
                e.EraseingPoint.Y - _swTeachingLine.DblY);

            // A single point defines no stroke, so the first move only records it.
            if (_lastErasePoint == null)
            {
                _lastErasePoint = erasingPoint;
            }
            else
            {
                var eraserGeometry = GeometryHelper.GetEraserGeometry(_lastErasePoint.Value, erasingPoint, e.EraseingSize);
                // Nothing is cut unless the eraser segment overlaps what is still visible. The
                // last point advances on every move, so a segment only spans where the eraser went.
                _lastErasePoint = erasingPoint;
                if (eraserGeometry != null &&
                    ClipGeometry.FillContainsWithDetail(eraserGeometry) != IntersectionDetail.Empty)
                {
                    hasErased = true;
                    // Exclude removes the eraser stroke from what is still visible. Tolerance 1
                    // (absolute) sets how finely curves are flattened, and the result becomes the
                    // new clip.
                    var combinedGeometry = Geometry.Combine(
                        ClipGeometry,
                        eraserGeometry,
                        GeometryCombineMode.Exclude,
                        null,
                        1,
                        ToleranceType.Absolute);
                    ClipGeometry = combinedGeometry;
                }
            }
        }

        private PathGeometry GenerateClipGeometry()
        {
            // The rectangle is built horizontally from the start point, then rotated about that
            // point by the line angle so it covers the drawn line.
            var horizonGeometry = GetHorizonClipGeometry(
                     _swTeachingLine.StartSwPoint.ToPoint(),
                     _swTeachingLine.EndSwPoint.ToPoint());
            return GeometryHelper.GetRotatedPathGeometry(horizonGeometry, _swTeachingLine.StartSwPoint.ToPoint(), _swTeachingLine.DblLineAngle);
        }

        private PathGeometry GetHorizonClipGeometry(Point startPoint, Point EndPoint)
        {
            Point leftPoint = startPoint, rightPoint; ;
            rightPoint = leftPoint;
            // The right end is placed one line length to the right of the start, whatever the
            // line's direction.
            rightPoint.X = leftPoint.X + MathHelper.GetLineLength(startPoint, EndPoint);

            //判断箭头样式，获取额外添加长度
            if (this._swTeachingLine.SwArrowStyle == SWArrowStyle.Arrow)
            {
                // Arrow style pads 30 at both ends. Double pads 10 at the start and 30 at the end.
                // Other styles pad 10 at both. For example, a 100-long Double line from (0,0)
                // spans x from -10 to 130.
                leftPoint = new Point(leftPoint.X - ADDITION_LENGTH, leftPoint.Y);
                rightPoint = new Point(rightPoint.X + ADDITION_LENGTH, rightPoint.Y);
            }
            else if (this._swTeachingLine.SwArrowStyle == SWArrowStyle.Double)
            {
                leftPoint = new Point(leftPoint.X - NORMAL_ADDITION_LENGTH, leftPoint.Y);
                rightPoint = new Point(rightPoint.X + ADDITION_LENGTH, rightPoint.Y);
            }
            else
            {
                leftPoint = new Point(leftPoint.X - NORMAL_ADDITION_LENGTH, leftPoint.Y);
                rightPoint = new Point(rightPoint.X + NORMAL_ADDITION_LENGTH, rightPoint.Y);
            }

            //垂直增加密度
            RectangleGeometry rectangleGeometry = new RectangleGeometry(new Rect(
                new Point(leftPoint.X, leftPoint.Y - ADDITION_V_LENGTH),
                new Point(rightPoint.X, rightPoint.Y + ADDITION_V_LENGTH)));
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.AddGeometry(rectangleGeometry);
            return pathGeometry;
        }
        #endregion
        
    }
}
