/*
 * Puts a line-segment element from the document model on the designer canvas and keeps the model,
 * the view and the undo history in step. The item shows one of two views. The first is
 * _singleMainLine, an ArrowLine bound to the SWLineSegment's points and style. The second is the
 * subLineSeg control, which draws a main line plus sub-lines from the model's Data.
 * ShowHideSingleMainLine switches between the views, and HasSubLine, read from the control, picks
 * the code path in most methods. A single line's changes are written to the model and recorded as
 * before-and-after snapshots, while sub-line changes go to the control, which hands back old and
 * new data strings for history. Edit modes start in a Begin or Start method that opens an
 * extension canvas and sets _editMode, and they end through EndEditState, a matching End method or
 * the control's DrawCompleted callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using BribeRex.Common;
using BribeRex.Controls.ExArrowLine;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Extension.Entity.SubLineSeg;
using TalmeRen.Enumerates;
using TalmeRen.Extension.Controls.SubLineSeg;
using TalmeRen.Extension.Interface;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using Point = System.Windows.Point;

namespace BribeRex.Designer.DesignerItems
{
    public partial class LineSegmentItem : DesignerItem
    {
        #region private field

        /// <summary>
        /// Model this item edits; the constructor also stores the same object in SwElement, so
        /// changes made through either name are seen by both.
        /// </summary>
        private SWLineSegment _swLineSegment;

        /// <summary>
        /// Current edit mode, changed only through SetEditMode, which keeps IsEditing true for
        /// every mode but None; EndEditState reads it to choose which control call closes the edit.
        /// </summary>
        private LineSegmentOprMode _editMode = LineSegmentOprMode.None;
        /// <summary>
        /// One-shot timer started on selection; its tick stops it and clears _isFirstSelect, so the
        /// first-select window lasts about 300 ms.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// True from selection until the timer ticks or a press uses it up; while true, the preview
        /// press handlers may stop one press from reaching subLineSeg.
        /// </summary>
        private bool _isFirstSelect;

        /// <summary>
        /// Start record for a single-line move, zoom or rotation, filled by
        /// SingleMainLineMoveScaleRotateStart or RotateSingleLine, then completed and reset to null
        /// by RotateSingleLine or EndZoomSingleLineSegment.
        /// </summary>
        private LineSegmentPointChangeOperatorParam _lineSegmentPointChangeOperatorParam;
        /// <summary>
        /// Style snapshot taken by the MainLineStyleSettingHistoryStarted methods and completed by
        /// EndChangeSingleLineStyle; it is only taken while the item has no sub-lines.
        /// </summary>
        private LineSegmentStyleOperatorParam _lineStyleOperaterParam;

        /// <summary>
        /// View used when there are no sub-lines; it is created in InitialLine and bound in
        /// SetBinding, so it must exist before SetBinding runs.
        /// </summary>
        private ArrowLine _singleMainLine;
        /// <summary>
        /// Fill cursor loaded from disk the first time fill mode starts and reused on later fills.
        /// </summary>
        private Cursor _fillCursor;

        /// <summary>
        /// Move records for every unlocked selected item, created when a sub-line drag starts and
        /// completed when it ends.
        /// </summary>
        private List<OperaterParamBase> _operaterParams;
        /// <summary>
        /// Unlocked selected items captured at drag start; SubLineSeg_DragDelta moves each of them
        /// by every drag step.
        /// </summary>
        private List<DesignerItem> _selectedItems;

        #endregion

        #region Property

        /// <summary>
        /// True only when the control has sub-lines and its current line is not the main line; the
        /// style getters and setters use it to choose between the model and the control's current
        /// line.
        /// </summary>
        public bool IsSelectSubLine
        {
            get
            {
                if (!subLineSeg.WithSubLines)
                    return false;
                return !subLineSeg.CurLineIsMainLine;
            }
        }

        /// <summary>
        /// Read from the control, not from _swLineSegment.HasSubLine; the model flag is brought in
        /// line by the draw, undo-redo and no-sub-line callbacks.
        /// </summary>
        public bool HasSubLine
        {
            get { return subLineSeg.WithSubLines; }
        }

        #endregion

        #region Construct

        /// <summary>
        /// Any exception during setup is shown in an error box instead of being thrown, so the item
        /// is still created even if setup stopped partway.
        /// </summary>
        public LineSegmentItem(SWLineSegment swLineSegment)
        {
            try
            {
                // Order matters: InitializeComponent creates plRoot and subLineSeg, InitialLine
                // creates _singleMainLine, which SetBinding needs as its binding target, and the
                // timer must exist before a selection change can start it.
                InitializeComponent();
                SwElement = swLineSegment;
                _swLineSegment = swLineSegment;

                InitialLine();
                SetBinding();
                AddEventHandler();
                InitialTimer();

                // A model without data gets an empty SWLineEntity and the control is left
                // uninitialized; otherwise the control loads the data at the model's position with
                // the canvas size and the teaching flag.
                if (_swLineSegment.Data == null)
                {
                    _swLineSegment.Data = new SWLineEntity();
                }
                else
                {
                    subLineSeg.Init(swLineSegment.Data, swLineSegment.DblRotate, new Point(swLineSegment.DblX, swLineSegment.DblY), ServiceRegistry.DesignerCanvas.ActualWidth, ServiceRegistry.DesignerCanvas.ActualHeight, StartupManager.Instance.IsTeaching);

                    // A stored positive angle is also passed to CtrlRotate with its second
                    // argument true; zero or negative angles are not passed here.
                    if (swLineSegment.DblRotate > 0)
                    {
                        subLineSeg.CtrlRotate(swLineSegment.DblRotate,true);
                    }

                    // The model's HasSubLine flag picks the first view: false shows the single
                    // line and collapses subLineSeg, true does the reverse.
                    ShowHideSingleMainLine(!swLineSegment.HasSubLine);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        #endregion

        #region OverRide

        /// <summary>
        /// Binds _singleMainLine to model properties by path, all TwoWay, so values changed on the
        /// line flow back to the bound properties.
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();

            // 为单线段主线条设置样式
            Binding bindingStroke = new Binding { Path = new PropertyPath("StrStrokeColor"), Mode = BindingMode.TwoWay };
            // Fill and Stroke both follow StrStrokeColor, so any filled part of the ArrowLine has
            // the same colour as its stroke.
            BindingOperations.SetBinding(_singleMainLine, Shape.FillProperty, bindingStroke);
            Binding bindingColor = new Binding { Path = new PropertyPath("StrStrokeColor"), Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(_singleMainLine, Shape.StrokeProperty, bindingColor);
            Binding bindingThick = new Binding { Path = new PropertyPath("IntStrokeThickness"), Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(_singleMainLine, Shape.StrokeThicknessProperty, bindingThick);

            // 为线段主线段设定开始和结束点
            Binding bindingX1 = new Binding { Path = new PropertyPath("StartSwPoint.DblX"), Mode = BindingMode.TwoWay };
            // The endpoints are the model's relative points, measured from the item's top-left
            // corner as SetItemRect stores them.
            BindingOperations.SetBinding(_singleMainLine, ArrowLine.X1Property, bindingX1);
            Binding bindingY1 = new Binding { Path = new PropertyPath("StartSwPoint.DblY"), Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(_singleMainLine, ArrowLine.Y1Property, bindingY1);
            Binding bindingX2 = new Binding { Path = new PropertyPath("EndSwPoint.DblX"), Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(_singleMainLine, ArrowLine.X2Property, bindingX2);
            Binding bindingY2 = new Binding { Path = new PropertyPath("EndSwPoint.DblY"), Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(_singleMainLine, ArrowLine.Y2Property, bindingY2);

            // 单线段设置样式
            Binding bindingType = new Binding { Path = new PropertyPath("SwArrowStyle"), Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(_singleMainLine, ArrowShape.SwArrowStyleProperty, bindingType);
            Binding bindingStyle = new Binding { Path = new PropertyPath("SwDottedStyle"), Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(_singleMainLine, ArrowShape.SwDottedStyleProperty, bindingStyle);
        }

        /// <summary>
        /// Stores two canvas points as a bounding box plus endpoints relative to its top-left
        /// corner, keeping which end is the start. Example: start (50,80) and end (10,20) give DblX
        /// 10, DblY 20, width 40, height 60, start (40,60) and end (0,0).
        /// </summary>
        public override void SetItemRect(Point startPoint, Point endPoint)
        {
            double outPointX = 0, outPointY = 0, outWidth = 0, outHeight = 0;
            double originPointX = Math.Min(startPoint.X, endPoint.X), originPointY = Math.Min(startPoint.Y, endPoint.Y);
            // Point is a value type, so these shifts change only the local copies. After them, one
            // endpoint has X 0 and one has Y 0, which RotateSingleLine relies on to find the ends.
            startPoint.X -= originPointX;
            endPoint.X -= originPointX;
            startPoint.Y -= originPointY;
            endPoint.Y -= originPointY;

            outPointX = originPointX; outPointY = originPointY;
            outWidth = Math.Abs(startPoint.X - endPoint.X);
            outHeight = Math.Abs(startPoint.Y - endPoint.Y);

            _swLineSegment.DblX = outPointX;
            _swLineSegment.DblY = outPointY;
            _swLineSegment.DblWidth = outWidth;
            _swLineSegment.DblHeight = outHeight;
            _swLineSegment.StartSwPoint.DblX = startPoint.X;
            _swLineSegment.StartSwPoint.DblY = startPoint.Y;
            _swLineSegment.EndSwPoint.DblX = endPoint.X;
            _swLineSegment.EndSwPoint.DblY = endPoint.Y;
        }

        /// <summary>
        /// Runs before a resize: the control begins its own zoom, or a single line takes a start
        /// record so the resize can later be recorded.
        /// </summary>
        public override void OnSizeChangeStart()
        {
            if (HasSubLine)
            {
                subLineSeg.CtrlStartZoom();
            }
            else
            {
                SingleMainLineMoveScaleRotateStart();
            }
        }

        public override void OnSizeChange(double widthScale, double heightScale)
        {
            // base.OnSizeChange runs even for an identity scale; only the line-specific work below
            // is skipped when both factors are 1.
            base.OnSizeChange(widthScale, heightScale);

            if (widthScale == 1 && heightScale == 1)
                return;

            if (HasSubLine)
            {
                // The control gets the model's current box, not the scale factors, so the model
                // must already hold the new size.
                subLineSeg.CtrlZooming(new Rect(new Point(_swLineSegment.DblX, _swLineSegment.DblY), new Size(_swLineSegment.DblWidth, _swLineSegment.DblHeight)));
            }
            else
            {
                ZoomSingleLineSegment(widthScale, heightScale);
            }
        }

        /// <summary>
        /// Moves and scales the item for a page-ratio change. AllToFour and FourToAll undo each
        /// other: Y becomes (Y + 180) × 0.75 and returns as (Y − 135) ÷ 0.75, so Y 100 becomes 210
        /// and then 100 again, while X and the size scale by 0.75 and by 1/0.75. The two Sixteen
        /// cases only shift X 240 left or right.
        /// </summary>
        public override void ConvertRatio(PageConvertRatioType type)
        {
            switch (type)
            {
                case PageConvertRatioType.AllToSixteen:
                    {
                        SwElement.DblX = SwElement.DblX - 240;
                        OnMoveEnd();

                        break;
                    }
                case PageConvertRatioType.AllToFour:
                    {
                        SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                        SwElement.DblX = SwElement.DblX * 0.75;
                        // OnMoveEnd moves the control to the new position first, and
                        // OnSizeChangeStart runs before the size is written, so a single line's
                        // start record still holds the old width and height.
                        OnMoveEnd();
                        OnSizeChangeStart();
                        SwElement.DblWidth = SwElement.DblWidth * 0.75;
                        SwElement.DblHeight = SwElement.DblHeight * 0.75;
                        OnSizeChange(0.75, 0.75);

                        break;
                    }
                case PageConvertRatioType.FourToSixteen:
                    {
                        SwElement.DblX = SwElement.DblX + 240;
                        OnMoveEnd();

                        break;
                    }
                case PageConvertRatioType.FourToAll:
                    {
                        double scale = 1 / 0.75;
                        SwElement.DblX = SwElement.DblX * scale;
                        SwElement.DblY = (SwElement.DblY - 135) * scale;
                        OnMoveEnd();
                        OnSizeChangeStart();
                        SwElement.DblWidth = SwElement.DblWidth * scale;
                        SwElement.DblHeight = SwElement.DblHeight * scale;
                        OnSizeChange(scale, scale);

                        break;
                    }
            }
        }

        /// <summary>
        /// Does nothing unless editing; otherwise hides the tip window, ends the control operation
        /// that matches _editMode and returns to None. Ending DrawSubLine also unchecks the
        /// sub-line toggle button.
        /// </summary>
        public override void EndEditState()
        {
            if (!IsEditing)
                return;

            ServiceRegistry.WinBase.HideTipWindow();
            if (_editMode == LineSegmentOprMode.DrawSubLine)
            {
                ServiceRegistry.DesignerVM.UnCheckSubLineTgBtn();
                subLineSeg.EndSublineDraw();
            }
            else if (_editMode == LineSegmentOprMode.FillRegion)
            {
                subLineSeg.ControlEndFillRegion();
            }
            else if (_editMode == LineSegmentOprMode.AdjustSubLine)
            {
                subLineSeg.ControlEndEditLines();
            }

            SetEditMode(LineSegmentOprMode.None);
        }

        public override void OnMoveEnd()
        {
            // Only the control is repositioned; without sub-lines UpdateUcSubLineSegLocation does
            // nothing.
            UpdateUcSubLineSegLocation();
        }

        #endregion

        #region Common properties

        public string BorderColorString
        {
            get
            {
                // Colour of the current target: the control's current line when a sub-line is
                // selected, which is null if the control has no brush, or else the model's stroke
                // colour.
                if (IsSelectSubLine)
                {
                    return subLineSeg.CurLineBrush?.ToString();
                }
                else
                {
                    return _swLineSegment.StrStrokeColor;
                }
            }
        }

        public double StrokeThickness
        {
            get
            {
                if (IsSelectSubLine)
                {
                    return subLineSeg.CurLineThickness;
                }
                else
                {
                    return _swLineSegment.IntStrokeThickness;
                }
            }
        }

        public SWDottedStyle DottedStyle
        {
            get
            {
                if (IsSelectSubLine)
                {
                    // Control and model use different style enums, so control values pass through
                    // the Convert helpers, which turn unlisted values into Dotted1 or
                    // JianTouBlackBegin.
                    return ConvertToSwDottedStyle(subLineSeg.CurLineStyle);
                }
                else
                {
                    return _swLineSegment.SwDottedStyle;
                }
            }
        }

        public SWArrowStyle ArrowStyle
        {
            get
            {
                if (IsSelectSubLine)
                {
                    return ConvertToSwArrowStyle(subLineSeg.CurLineType);
                }
                else
                {
                    return _swLineSegment.SwArrowStyle;
                }
            }
        }

        // 只有主线
        public double MainLineLength
        {
            get
            {
                // Measured from the model's two points only; sub-lines and the control's own lines
                // are not consulted.
                return MathHelper.GetLineLength(_swLineSegment.StartSwPoint.ToPoint(), _swLineSegment.EndSwPoint.ToPoint());
            }
        }

        #endregion

        #region Public Methods

        // 开始添加子线段
        public void BeginAddSubLine()
        {
            // Ends any edit, opens an extension canvas, enters DrawSubLine mode and hides the
            // single line. On the first call the control gets a BaseLine built from the model,
            // with endpoints moved from item-relative to canvas coordinates; for example, DblX
            // 100, DblY 50 and start (0,20) give (100,70). Later calls reopen the existing
            // sub-lines at the item's position.
            try
            {
                if (IsEditing)
                    EndEditState();

                Canvas canvas = ServiceRegistry.DesignerMode.CreateExtensionCanvas(false);
                SetEditMode(LineSegmentOprMode.DrawSubLine);

                ShowHideSingleMainLine(false);
                if (!HasSubLine)
                {
                    TalmeRen.Extension.Controls.SubLineSeg.BaseLine baseLine = new BaseLine();
                    baseLine.StartPoint = new Point(_swLineSegment.StartSwPoint.DblX + _swLineSegment.DblX,
                            _swLineSegment.StartSwPoint.DblY + _swLineSegment.DblY);
                    baseLine.EndPoint = new Point(_swLineSegment.EndSwPoint.DblX + _swLineSegment.DblX,
                        _swLineSegment.EndSwPoint.DblY + _swLineSegment.DblY);
                    baseLine.LineBrush = ColorHelper.ConvertToSolidColorBrush(_swLineSegment.StrStrokeColor);
                    baseLine.ThisLineStyle = ConvertToLineStyle(_swLineSegment.SwDottedStyle);
                    baseLine.ThisLineType = ConvertToLineType(_swLineSegment.SwArrowStyle);
                    baseLine.LineThick = _swLineSegment.IntStrokeThickness;
                    subLineSeg.NewSubline(baseLine, canvas);
                }
                else
                {
                    subLineSeg.EditSubline(canvas, new Point(_swLineSegment.DblX,_swLineSegment.DblY), StartupManager.Instance.IsTeaching);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown, not thrown; the edit mode and line visibility set before the
                // failure are not undone.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Unlike EndEditState, this ends drawing without checking IsEditing and without unchecking
        /// the toggle button.
        /// </summary>
        public void EndDrawSubLine()
        {
            ServiceRegistry.WinBase.HideTipWindow();
            SetEditMode(LineSegmentOprMode.None);
            subLineSeg.EndSublineDraw();
        }

        // 开始对封闭区域填充颜色
        public void BeginToFillGeometryColor(string strColor)
        {
            // Fill mode starts only when the control has sub-lines; otherwise the call just ends
            // any open edit. The fill brush is handed to the control before filling starts.
            try
            {
                if (IsEditing)
                    EndEditState();

                if (subLineSeg.WithSubLines)
                {
                    Cursor = Cursors.Arrow;
                    Canvas canvas = ServiceRegistry.DesignerMode.CreateExtensionCanvas(false);
                    // The cursor file sits under the application base directory; if loading it
                    // throws, the error is shown and _fillCursor stays null, so the next fill
                    // tries again.
                    if (_fillCursor == null)
                    {
                        string filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\Cursors\\youqitong.cur");
                        _fillCursor = new Cursor(filePath);
                    }
                    canvas.Cursor = _fillCursor;
                    SetEditMode(LineSegmentOprMode.FillRegion);
                    subLineSeg.SetFillRegionBrush(ColorHelper.ConvertToSolidColorBrush(strColor));
                    subLineSeg.StartFillClosedRegionSetBrush(canvas,new Point(_swLineSegment.DblX,_swLineSegment.DblY));
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        // 边框颜色
        public void SetLineBorderColor(string strColor)
        {
            // Returns early when the target line already has this colour. The brush's text form
            // and strColor are compared as plain strings, so the same colour written another way
            // counts as a change. The model changes only when the main line is the target, and the
            // control is told in every other case.
            if ((IsSelectSubLine && subLineSeg.CurLineBrush.ToString() == strColor) ||
               (!IsSelectSubLine && _swLineSegment.StrStrokeColor == strColor))
            {
                return;
            }

            if (!IsSelectSubLine)
            {
                _swLineSegment.StrStrokeColor = strColor;
            }

            subLineSeg.ChangeLineColor(ColorHelper.ConvertToSolidColorBrush(strColor));
        }

        /// <summary>
        /// Same change as SetLineBorderColor, but it returns an undo record instead of adding one,
        /// or null when nothing changes. With no sub-lines, the model is snapshotted, changed and
        /// compared, and the control is not called. With sub-lines, the control applies the colour
        /// and returns old and new data for GenerateInternalOperaterParam to wrap.
        /// </summary>
        public OperaterParamBase SetLineBorderColorReturnHistory(string strColor)
        {
            if ((IsSelectSubLine && subLineSeg.CurLineBrush.ToString() == strColor) ||
               (!IsSelectSubLine && _swLineSegment.StrStrokeColor == strColor))
            {
                return null;
            }

            OperaterParamBase paramBase = null;
            if (!HasSubLine)
            {
                MainLineStyleSettingHistoryStarted1();
                _swLineSegment.StrStrokeColor = strColor;
                paramBase = EndChangeSingleLineStyle();
            }
            else
            {
                if (!IsSelectSubLine)
                {
                    _swLineSegment.StrStrokeColor = strColor;
                }
                Tuple<string, string> tuple = subLineSeg.ChangeLineColorReturnHistory( ColorHelper.ConvertToSolidColorBrush(strColor));
                paramBase= GenerateInternalOperaterParam(tuple);
            }

            return paramBase;
        }

        public void SetLineBorderThickness(int thickness)
        {
            // Same rules as SetLineBorderColor; the control's thickness is converted to int before
            // the comparison.
            if ((IsSelectSubLine && subLineSeg.CurLineThickness.ToInt32() == thickness) ||
                (!IsSelectSubLine && _swLineSegment.IntStrokeThickness == thickness))
            {
                return;
            }

            if (!IsSelectSubLine)
            {
                _swLineSegment.IntStrokeThickness = thickness;
            }

            subLineSeg.ChangeLineThickness(thickness);
        }

        public OperaterParamBase SetLineBorderThicknessReturnHistory(int thickness)
        {
            // History form of SetLineBorderThickness, built the same way as
            // SetLineBorderColorReturnHistory.
            if ((IsSelectSubLine && subLineSeg.CurLineThickness.ToInt32() == thickness) ||
               (!IsSelectSubLine && _swLineSegment.IntStrokeThickness == thickness))
            {
                return null;
            }

            OperaterParamBase paramBase = null;
            if (!HasSubLine)
            {
                MainLineStyleSettingHistoryStarted1();
                _swLineSegment.IntStrokeThickness = thickness;
                paramBase = EndChangeSingleLineStyle();
            }
            else
            {
                if (!IsSelectSubLine)
                {
                    _swLineSegment.IntStrokeThickness = thickness;
                }
                Tuple<string, string> tuple = subLineSeg.ChangeLineThicknessReturnHistory(thickness);
                paramBase = GenerateInternalOperaterParam(tuple);
            }

            return paramBase;
        }

        public void StartAdjustLineProperty()
        {
            // Pairs with EndAdjustLineProperty. Both do nothing without sub-lines, and the end
            // call returns the control's before-and-after data as one record.
            if (IsEditing)
            {
                EndEditState();
            }

            if (!subLineSeg.WithSubLines)
            {
                return;
            }

            subLineSeg.PrepareStartAdjustLineProperty();
        }

        public OperaterParamBase EndAdjustLineProperty()
        {
            if (!subLineSeg.WithSubLines)
            {
                return null;
            }

            Tuple<string, string> tuple = subLineSeg.EndAdjustLineProperty();
            return GenerateInternalOperaterParam(tuple);
        }

        public void StartAdjustLineLength()
        {
            // Pairs with EndAdjustLineLength, whose end call returns no record, unlike
            // EndAdjustLineProperty.
            if (IsEditing)
            {
                EndEditState();
            }

            if (!subLineSeg.WithSubLines)
            {
                return;
            }

            subLineSeg.PrepareStartAdjustLineLength();
        }

        public void EndAdjustLineLength()
        {
            if (!subLineSeg.WithSubLines)
            {
                return;
            }

            subLineSeg.EndAdjustLineLength();
        }

        // 主线段长度
        public void SetMainLineLength(double lineLength)
        {
            // Keeps the start point and moves the end to the point MathHelper.GetPointInLine gives
            // for the requested length. A length within 0.001 of the current one, or a new end
            // within 1e-7 of the old one, changes nothing. No history record is written here.
            Point p1 = _swLineSegment.StartSwPoint.ToPoint();
            Point p2 = _swLineSegment.EndSwPoint.ToPoint();

            if (MathHelper.GetLineLength(p1, p2).Equal(lineLength, 0.001))
            {
                return;
            }

            if (IsEditing)
            {
                EndEditState();
            }
           
            Point newP2 = MathHelper.GetPointInLine(p1.X, p1.Y, p2.X, p2.Y, lineLength);
            if (_swLineSegment.EndSwPoint.DblX.Equal(newP2.X, 1e-07) && _swLineSegment.EndSwPoint.DblY.Equal(newP2.Y, 1e-07))
            {
                return;
            }

            _swLineSegment.EndSwPoint.DblX = newP2.X;
            _swLineSegment.EndSwPoint.DblY = newP2.Y;

            // A single line's points must stay relative to the box's top-left corner, so both are
            // shifted by the new minimum and the box moves by the same amount. Example: start
            // (40,0), old end (0,30) and length 100; if the new end is (-40,60), X shifts by -40,
            // giving start (80,0), end (0,60), box X 40 less, width 80, height 60.
            if (!HasSubLine)
            {
                // 计算新的左上角坐标
                double x = Math.Min(_swLineSegment.StartSwPoint.DblX, _swLineSegment.EndSwPoint.DblX);
                double y = Math.Min(_swLineSegment.StartSwPoint.DblY, _swLineSegment.EndSwPoint.DblY);

                _swLineSegment.StartSwPoint.DblX -= x;
                _swLineSegment.EndSwPoint.DblX -= x;
                _swLineSegment.StartSwPoint.DblY -= y;
                _swLineSegment.EndSwPoint.DblY -= y;

                double newMainlineX = _swLineSegment.DblX + x;
                double newMainlineY = _swLineSegment.DblY + y;
                double newMainlineWidth = Math.Abs(_swLineSegment.StartSwPoint.DblX - _swLineSegment.EndSwPoint.DblX);
                double newMainlineHeight = Math.Abs(_swLineSegment.StartSwPoint.DblY - _swLineSegment.EndSwPoint.DblY);

                SetItemRect(newMainlineX, newMainlineY, newMainlineWidth, newMainlineHeight);
            }

            // 通知控件主线段长度改变
            subLineSeg.ChangeLineLength(lineLength);
        }

        public void SetLineDottedStyle(SWDottedStyle dottedStyle)
        {
            // If an edit was open, it is ended and the view-model is told the new style before the
            // change.
            if (IsEditing)
            {
                EndEditState();
                ServiceRegistry.DesignerVM.SetLineSegmentDottedStyle(dottedStyle);
            }

            // For the main line the model change sits between the snapshot calls; the control is
            // told in every case.
            if (!IsSelectSubLine)
            {
                MainLineStyleSettingHistoryStarted();
                _swLineSegment.SwDottedStyle = dottedStyle;
                MainLineStyleSettingHistoryEnd();
            }
            subLineSeg.ChangeLineStyle(ConvertToLineStyle(dottedStyle));
        }

        public OperaterParamBase SetLineDottedStyleReturnHistory(SWDottedStyle dottedStyle)
        {
            // History form of SetLineDottedStyle; it returns null when the target line already has
            // the style.
            if (IsEditing)
            {
                EndEditState();
            }

            // IsSelectSubLine is only true with sub-lines, so in single-line mode only the first
            // comparison can apply.
            if ((!IsSelectSubLine && _swLineSegment.SwDottedStyle == dottedStyle) ||
                (IsSelectSubLine && subLineSeg.CurLineStyle == ConvertToLineStyle(dottedStyle)))
            {
                return null;
            }

            OperaterParamBase paramBase = null;
            if (!IsSelectSubLine)
            {
                if (!HasSubLine)
                {
                    MainLineStyleSettingHistoryStarted1();
                }
                _swLineSegment.SwDottedStyle = dottedStyle;
                if (!HasSubLine)
                {
                    paramBase = EndChangeSingleLineStyle();
                }
            }

            // The control is called even without sub-lines, but its data becomes the record only
            // when sub-lines exist; otherwise the model snapshot above supplies the record.
            Tuple<string, string> tuple = subLineSeg.ChangeLineStyleReturnHistory(ConvertToLineStyle(dottedStyle));
            if (HasSubLine)
            {
                paramBase = GenerateInternalOperaterParam(tuple);
            }

            return paramBase;
        }

        // 主线段两头样式
        public void SetLineStartEndPointStyle(SWArrowStyle headTailStyle)
        {
            // Arrow-style counterpart of SetLineDottedStyle with the same order: end the edit and
            // inform the view-model, update the model for the main line, then tell the control.
            if (IsEditing)
            {
                EndEditState();
                ServiceRegistry.DesignerVM.SetLineSegmentArrowStyle(headTailStyle);
            }

            if (!IsSelectSubLine)
            {
                MainLineStyleSettingHistoryStarted();
                _swLineSegment.SwArrowStyle = headTailStyle;
                MainLineStyleSettingHistoryEnd();
            }

            subLineSeg.ChangeLineType(ConvertToLineType(headTailStyle));
        }

        public OperaterParamBase SetLineStartEndPointStyleReturnHistory(SWArrowStyle headTailStyle)
        {
            // Arrow-style counterpart of SetLineBorderColorReturnHistory, with the same split
            // between the single-line snapshot and the control's data.
            if (IsEditing)
            {
                EndEditState();
            }

            if ((!IsSelectSubLine && _swLineSegment.SwArrowStyle == headTailStyle) ||
                (IsSelectSubLine && subLineSeg.CurLineType == ConvertToLineType(headTailStyle)))
            {
                return null;
            }

            OperaterParamBase paramBase = null;
            if (!HasSubLine)
            {
                MainLineStyleSettingHistoryStarted1();
                _swLineSegment.SwArrowStyle = headTailStyle;
                paramBase = EndChangeSingleLineStyle();
            }
            else
            {
                if (!IsSelectSubLine)
                {
                    _swLineSegment.SwArrowStyle = headTailStyle;
                }
                Tuple<string, string> tuple = subLineSeg.ChangeLineTypeReturnHistory(ConvertToLineType(headTailStyle));
                paramBase = GenerateInternalOperaterParam(tuple);
            }

            return paramBase;
        }

        /// <summary>
        /// Snapshots the model's box and relative endpoints before a single-line move, zoom or
        /// rotation; RotateSingleLine or EndZoomSingleLineSegment later fills the new values. A
        /// second call replaces any unfinished record.
        /// </summary>
        public void SingleMainLineMoveScaleRotateStart()
        {
            _lineSegmentPointChangeOperatorParam =
               new LineSegmentPointChangeOperatorParam
               {
                   ID = _swLineSegment.ID,
                   Type = _swLineSegment.SwElementType,
                   OldX = _swLineSegment.DblX,
                   OldY = _swLineSegment.DblY,
                   OldWidth = _swLineSegment.DblWidth,
                   OldHeight = _swLineSegment.DblHeight,
                   OldStartPointX = _swLineSegment.StartSwPoint.DblX,
                   OldStartPointY = _swLineSegment.StartSwPoint.DblY,
                   OldEndPointX = _swLineSegment.EndSwPoint.DblX,
                   OldEndPointY = _swLineSegment.EndSwPoint.DblY
               };
        }

        public void SingleMainLineMoveScaleRotateEnd()
        {
            // Completes the start record and adds it to history; nothing is added when no start
            // record exists.
            OperaterParamBase operaterParamBase = EndZoomSingleLineSegment();
            if (operaterParamBase != null)
            {
                ServiceRegistry.HistoryHelper.AddHistory(operaterParamBase);
            }
        }

        public void DeleteSelectedSubLine()
        {
            subLineSeg.UserControl_DeleteCurSelectedLine();
        }

        #region Adjust Line Point

        public void BeginAdjustLinePoint()
        {
            // Ends any edit, hides the selector decorator in teaching mode, then opens an
            // extension canvas in AdjustSubLine mode, which EndEditState later closes with
            // ControlEndEditLines. HasSubLine is not checked.
            if (IsEditing)
            {
                EndEditState();
            }

            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerCanvas.HideSelectorDecorator();
            }

            Canvas canvas = ServiceRegistry.DesignerMode.CreateExtensionCanvas(false);
            SetEditMode(LineSegmentOprMode.AdjustSubLine);
            subLineSeg.ControlEditLines(canvas, StartupManager.Instance.IsTeaching);
        }

        #endregion

        #endregion

        #region History


        public void MainLineStyleSettingHistoryStarted()
        {
            // Records the current style, box and end point as the old values of a single-line
            // style change; with sub-lines nothing is recorded and any earlier snapshot stays.
            if (HasSubLine)
                return;

            _lineStyleOperaterParam = new LineSegmentStyleOperatorParam
            {
                ID = _swLineSegment.ID,
                StrStrokeColorOld = _swLineSegment.StrStrokeColor,
                IntStrokeThicknessOld = _swLineSegment.IntStrokeThickness,
                SwDottedStyleOld = _swLineSegment.SwDottedStyle,
                SwArrowStyleOld = _swLineSegment.SwArrowStyle,
                OldX = _swLineSegment.DblX,
                OldY = _swLineSegment.DblY,
                OldWidth = _swLineSegment.DblWidth,
                OldHeight = _swLineSegment.DblHeight,
                OldEndPointX = _swLineSegment.EndSwPoint.DblX,
                OldEndPointY = _swLineSegment.EndSwPoint.DblY
            };
        }

        public void MainLineStyleSettingHistoryStarted1()
        {
            // Takes the same snapshot as MainLineStyleSettingHistoryStarted; the ReturnHistory
            // setters call this one.
            if (HasSubLine)
                return;

            _lineStyleOperaterParam = new LineSegmentStyleOperatorParam
            {
                ID = _swLineSegment.ID,
                StrStrokeColorOld = _swLineSegment.StrStrokeColor,
                IntStrokeThicknessOld = _swLineSegment.IntStrokeThickness,
                SwDottedStyleOld = _swLineSegment.SwDottedStyle,
                SwArrowStyleOld = _swLineSegment.SwArrowStyle,
                OldX = _swLineSegment.DblX,
                OldY = _swLineSegment.DblY,
                OldWidth = _swLineSegment.DblWidth,
                OldHeight = _swLineSegment.DblHeight,
                OldEndPointX = _swLineSegment.EndSwPoint.DblX,
                OldEndPointY = _swLineSegment.EndSwPoint.DblY
            };
        }


        public OperaterParamBase MainLineStyleSettingHistoryEnd()
        {
            // Returns the completed record or null; the caller decides whether to keep it.
            return EndChangeSingleLineStyle();
        }

        public void Undo(string strOldData)
        {
            // Undo and Redo pass data strings from a LineSegmentInternalOperaterParam back to the
            // control; when the control reports the end through OnCtrlRedoUndoEndEvent, the model
            // flag is brought in line.
            subLineSeg.Undo(strOldData);
        }

        public void Redo(string strNewData)
        {
            subLineSeg.Redo(strNewData);
        }

        #endregion

        #region Rotate

        public OperaterParamBase RotateLineSegmentItem(double angle)
        {
            // Returns null for a zero angle. With sub-lines, the control rotates and reports old
            // and new data. A single line is turned into new endpoints by RotateSingleLine.
            if (angle == 0) return null;

            // 含有辅助线情况
            if (HasSubLine)
            {
                Tuple<string, string> tuple = subLineSeg.CtrlRotate(angle);
                return GenerateInternalOperaterParam(tuple);
            }

            return RotateSingleLine(angle);
        }

        // 旋转单线段
        public OperaterParamBase RotateSingleLine(double angle)
        {
            // A start record made earlier by PrepareStartManipulation or OnSizeChangeStart is
            // kept, so the Old values are the ones from before the whole gesture, not from before
            // this step. The record is handed out once, so the next rotation starts its own.
            if (_lineSegmentPointChangeOperatorParam == null)
            {
                _lineSegmentPointChangeOperatorParam = new LineSegmentPointChangeOperatorParam
                {
                    ID = _swLineSegment.ID,
                    Type = _swLineSegment.SwElementType,
                    OldX = _swLineSegment.DblX,
                    OldY = _swLineSegment.DblY,
                    OldWidth = _swLineSegment.DblWidth,
                    OldHeight = _swLineSegment.DblHeight,
                    OldStartPointX = _swLineSegment.StartSwPoint.DblX,
                    OldStartPointY = _swLineSegment.StartSwPoint.DblY,
                    OldEndPointX = _swLineSegment.EndSwPoint.DblX,
                    OldEndPointY = _swLineSegment.EndSwPoint.DblY
                };
            }

            // The box and the relative points show where each end sits. Start at (0,0) means start
            // top-left and end bottom-right, and end at (0,0) means the reverse. Otherwise one
            // point has X 0 and the other Y 0, so a start lower than the end means start
            // bottom-left and end top-right, and if not, start top-right and end bottom-left.
            // leftTopPoint always holds the start in canvas coordinates and rightBottomPoint the
            // end.
            Point leftTopPoint;
            Point rightBottomPoint;

            if (_swLineSegment.StartSwPoint.DblX == 0 && _swLineSegment.StartSwPoint.DblY == 0)
            {
                leftTopPoint = new Point(_swLineSegment.DblX, _swLineSegment.DblY);
                rightBottomPoint = new Point(_swLineSegment.DblX + _swLineSegment.DblWidth, _swLineSegment.DblY + _swLineSegment.DblHeight);
            }
            else if (_swLineSegment.EndSwPoint.DblX == 0 && _swLineSegment.EndSwPoint.DblY == 0)
            {
                leftTopPoint = new Point(_swLineSegment.DblX + _swLineSegment.DblWidth, _swLineSegment.DblY + _swLineSegment.DblHeight);
                rightBottomPoint = new Point(_swLineSegment.DblX, _swLineSegment.DblY);
            }

            else if (_swLineSegment.StartSwPoint.DblY > _swLineSegment.EndSwPoint.DblY)
            {
                leftTopPoint = new Point(_swLineSegment.DblX, _swLineSegment.DblY + _swLineSegment.DblHeight);

                rightBottomPoint = new Point(_swLineSegment.DblX + _swLineSegment.DblWidth, _swLineSegment.DblY);
            }
            else
            {
                leftTopPoint = new Point(_swLineSegment.DblX + _swLineSegment.DblWidth, _swLineSegment.DblY);
                rightBottomPoint = new Point(_swLineSegment.DblX, _swLineSegment.DblY + _swLineSegment.DblHeight);
            }


            // Both ends turn about the box centre, so the midpoint stays put. Example: a
            // horizontal line in box (100,100) with width 40 and height 0 has centre (120,100); a
            // quarter turn gives ends (120,80) and (120,120), and SetItemRect stores X 120, Y 80,
            // width 0, height 40.
            Point p3 = new Point(_swLineSegment.DblX + _swLineSegment.DblWidth / 2, _swLineSegment.DblY + _swLineSegment.DblHeight / 2);

            Point newLeftTopPoint = MathHelper.RotatePoint(leftTopPoint, p3, angle);
            Point newRightBottomPoint = MathHelper.RotatePoint(rightBottomPoint, p3, angle);

            SetItemRect(newLeftTopPoint, newRightBottomPoint);

            // The turn now lives in the points, so no angle is left on the model.
            _swLineSegment.DblRotate = 0;

            _lineSegmentPointChangeOperatorParam.NewX = _swLineSegment.DblX;
            _lineSegmentPointChangeOperatorParam.NewY = _swLineSegment.DblY;
            _lineSegmentPointChangeOperatorParam.NewWidth = _swLineSegment.DblWidth;
            _lineSegmentPointChangeOperatorParam.NewHeight = _swLineSegment.DblHeight;
            _lineSegmentPointChangeOperatorParam.NewStartPointX = _swLineSegment.StartSwPoint.DblX;
            _lineSegmentPointChangeOperatorParam.NewStartPointY = _swLineSegment.StartSwPoint.DblY;
            _lineSegmentPointChangeOperatorParam.NewEndPointX = _swLineSegment.EndSwPoint.DblX;
            _lineSegmentPointChangeOperatorParam.NewEndPointY = _swLineSegment.EndSwPoint.DblY;
            var param = _lineSegmentPointChangeOperatorParam;
            _lineSegmentPointChangeOperatorParam = null;
            return param;
        }

        #endregion

        #region Extension Operation

        #region Move and Scale

        // 移动结束
        public void UpdateUcSubLineSegLocation()
        {
            // Without sub-lines there is nothing to reposition, since the single line's points are
            // relative to the item.
            if (HasSubLine)
            {
                subLineSeg.SetControlPosition(new Point(_swLineSegment.DblX, _swLineSegment.DblY));
            }
        }

        public void PrepareStartManipulation()
        {
            // Starts a move, zoom or rotate gesture: the control prepares its own record, or a
            // single line takes a point-change start record.
            if (HasSubLine)
            {
                subLineSeg.PrepareStartManipulation();
            }
            else
            {
                SingleMainLineMoveScaleRotateStart();
            }
        }

        public OperaterParamBase EndManipulation()
        {
            // Only the sub-line path returns a record here; a single line's start record waits in
            // _lineSegmentPointChangeOperatorParam until RotateSingleLine or
            // EndZoomSingleLineSegment completes it.
            if (HasSubLine)
            {
                Tuple<string, string> tuple = subLineSeg.EndManipulation();
                return GenerateInternalOperaterParam(tuple);
            }
            return null;
        }

        public void RotateUcSubLineSegWithoutHistory(double angle)
        {
            // Live rotation during a gesture, with no history; nothing happens without sub-lines
            // or for a zero angle.
            if (HasSubLine)
            {
                if (angle != 0)
                {
                    subLineSeg.CtrlOnlyRotate(angle);
                }
            }
        }

        public void ScaleUcSubLineSegWithoutHistory(double wScale, double hScale)
        {
            // Live zoom with no history; the control gets the model's current box, and nothing
            // happens without sub-lines or for an identity scale.
            if (!HasSubLine || (wScale == 1 && hScale == 1))
                return;

            subLineSeg.CtrlDoZoom(new Rect(new Point(_swLineSegment.DblX, _swLineSegment.DblY), new Size(_swLineSegment.DblWidth, _swLineSegment.DblHeight)));
        }

        public OperaterParamBase EndRoomCtrl()
        {
            // Ends a zoom and returns its record: from the control's before-and-after data with
            // sub-lines, or the completed single-line point record otherwise.
            if (HasSubLine)
            {
                Tuple<string, string> tuple = subLineSeg.CtrlEndZoomNotRaiseDataChangedEvent();
                return GenerateInternalOperaterParam(tuple);
            }
            else
                return EndZoomSingleLineSegment();
        }

        public void ZoomSingleLineSegment(double widthScale, double heightScale)
        {
            // Scales the relative endpoints and recomputes the size from them, leaving the box
            // position alone. Example: start (0,0), end (40,30), scales 0.5 and 2 give end
            // (20,60), width 20, height 60. Nothing happens with sub-lines.
            if (HasSubLine)
            {
                return;
            }

            _swLineSegment.StartSwPoint.DblX *= widthScale;
            _swLineSegment.StartSwPoint.DblY *= heightScale;
            _swLineSegment.EndSwPoint.DblX *= widthScale;
            _swLineSegment.EndSwPoint.DblY *= heightScale;
            Rect rect = new Rect(_swLineSegment.StartSwPoint.ToPoint(), _swLineSegment.EndSwPoint.ToPoint());

            _swLineSegment.DblWidth = rect.Width;
            _swLineSegment.DblHeight = rect.Height;
        }

        #endregion

        #endregion

        #region Private Methods

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping here makes the timer fire once per Start, closing the first-select window.
            _timer.Stop();
            _isFirstSelect = false;
        }

        #region Sublineseg Event Method

        private void SubLineSeg_OnDataChanged(string strOldData, string strNewData)
        {
            // Adds a record straight to history when the control reports a change; strings that
            // match after removing spaces and ignoring case, both null included, add nothing.
            if (strOldData?.Replace(" ", "").ToLower() == strNewData?.Replace(" ", "").ToLower())
                return;

            ServiceRegistry.HistoryHelper.AddHistory(new LineSegmentInternalOperaterParam
            {
                ID = ID,
                Type = SwElement.SwElementType,
                StrOldData = strOldData,
                StrNewData = strNewData
            });
        }

        private void SubLineSeg_OnDrawCompleted(IExtension extension, Rect drawnBounds)
        {
            // The mode is read before SetEditMode clears it, so the option panel cursor can be
            // reset after a fill. The model's box is then taken from the drawn bounds.
            bool wasFillRegion = _editMode == LineSegmentOprMode.FillRegion;
            SetEditMode(LineSegmentOprMode.None);
            ServiceRegistry.WinBase.HideTipWindow();
            ServiceRegistry.DesignerMode.ExtensionCanvasOperationFinished();
            Cursor = Cursors.Arrow;

            _swLineSegment.DblX = drawnBounds.X;
            _swLineSegment.DblY = drawnBounds.Y;
            _swLineSegment.DblWidth = drawnBounds.Width;
            _swLineSegment.DblHeight = drawnBounds.Height;

            if (extension is SubLineSeg ctrl)
            {
                // hasSubChanged is true only on the step from no sub-lines to some; the handlers
                // then move to the reporting control. Removing them first keeps each one attached
                // once, even when ctrl is already subLineSeg.
                bool hasSubChanged = !_swLineSegment.HasSubLine && ctrl.WithSubLines;
                _swLineSegment.HasSubLine = ctrl.WithSubLines;
                _swLineSegment.Data = ctrl.Data;

                if (!subLineSeg.WithSubLines)
                {
                    ShowHideSingleMainLine(true);
                }
                else
                {
                    //辅助线之前没有的，现在创建辅助线的时候把绑定取消
                    if (hasSubChanged)
                    {
                        RemoveEventHandler();
                        subLineSeg = ctrl;
                        AddEventHandler();
                    }
                    // With sub-lines, the single line is hidden only when the control is not
                    // already visible.
                    if (subLineSeg.Visibility != Visibility.Visible)
                    {
                        ShowHideSingleMainLine(false);
                    }
                }
            }
            else
            {
                // Any other extension clears the model flag, while the visible view still follows
                // the control's own WithSubLines.
                _swLineSegment.HasSubLine = false;
                ShowHideSingleMainLine(!subLineSeg.WithSubLines);
            }

            if (wasFillRegion)
            {
                ServiceRegistry.DesignerVM.SetLineSegmentOptionPanelCursor(true);
            }

            // Every finished draw reselects the item, opens the option panel if a handler is set
            // and unchecks the sub-line button.
            ServiceRegistry.SelectionService.SelectItem(this);
            ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
            ServiceRegistry.DesignerVM.UnCheckSubLineTgBtn();
        }

        private void SubLineSeg_DragStarted(DragStartedEventArgs e)
        {
            // Starts a drag of the whole selection from the control: hides the decorator, marks
            // the item working and snapshots each unlocked selected item. Line segments get a
            // LineSegmentMoveResizeOperaterParam without an angle, while other items also record
            // their rotation.
            ServiceRegistry.DesignerCanvas.HideSelectorDecorator();
            IsWorking = true;
            _selectedItems = ServiceRegistry.Selection.OfType<DesignerItem>().Where(a => !(a.IsLock)).ToList();
            _operaterParams = new List<OperaterParamBase>();
            foreach (var designerItem in _selectedItems)
            {
                if (designerItem is LineSegmentItem lineSegmentItem)
                {
                    var swLineSegment = lineSegmentItem.SwElement as SWLineSegment;
                    _operaterParams.Add(new LineSegmentMoveResizeOperaterParam
                    {
                        ID = lineSegmentItem.ID,
                        Type = swLineSegment.SwElementType,
                        DblWidthOld = swLineSegment.DblWidth,
                        DblHeightOld = swLineSegment.DblHeight,
                        DblLocationXOld = swLineSegment.DblX,
                        DblLocationYOld = swLineSegment.DblY
                    });
                }
                else
                {
                    _operaterParams.Add(new MoveResizeRotateOperaterParam
                    {
                        ID = designerItem.ID,
                        Type = designerItem.SwElement.SwElementType,
                        DblWidthOld = designerItem.SwElement.DblWidth,
                        DblHeightOld = designerItem.SwElement.DblHeight,
                        DblLocationXOld = designerItem.SwElement.DblX,
                        DblLocationYOld = designerItem.SwElement.DblY,
                        RotateAngelOld = designerItem.SwElement.DblRotate,
                        IsMovedOld = false
                    });
                }
            }
        }

        private void SubLineSeg_DragCompleted(DragCompletedEventArgs e)
        {
            // Restores the decorator before any check, so it comes back even when no history is
            // written.
            IsWorking = false;

            ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
            if (_operaterParams == null || !_operaterParams.Any())
            {
                return;
            }

            var lineSegmentMoveResizeOperaterParam = _operaterParams.FirstOrDefault(a => a.ID == ID) as LineSegmentMoveResizeOperaterParam;
            // When this item's record exists and it moved less than 5 in both X and Y, its record
            // is dropped and no history is added, though all items keep their new positions.
            // Example: a drag of 3 right and 4 down adds nothing, while 6 right adds a record.
            if (lineSegmentMoveResizeOperaterParam != null && Math.Abs(lineSegmentMoveResizeOperaterParam.DblLocationXOld - _swLineSegment.DblX) < 5 && Math.Abs(lineSegmentMoveResizeOperaterParam.DblLocationYOld - _swLineSegment.DblY) < 5)
            {
                _operaterParams.Remove(lineSegmentMoveResizeOperaterParam);
                return;
            }

            foreach (var designerItem in _selectedItems)
            {
                if (designerItem is LineSegmentItem lineSegmentItem)
                {
                    if (_operaterParams.FirstOrDefault(a => a.ID == lineSegmentItem.ID) is LineSegmentMoveResizeOperaterParam lineSegOperaterParams)
                    {
                        lineSegOperaterParams.DblLocationXNew = lineSegmentItem.SwElement.DblX;
                        lineSegOperaterParams.DblLocationYNew = lineSegmentItem.SwElement.DblY;
                        lineSegOperaterParams.DblWidthNew = lineSegmentItem.SwElement.DblWidth;
                        lineSegOperaterParams.DblHeightNew = lineSegmentItem.SwElement.DblHeight;
                        lineSegOperaterParams.IsMovedNew = lineSegOperaterParams.IsMoved;
                        // OnMoveEnd runs only for items whose record reports IsMoved, so a line
                        // item's control is moved to match.
                        if (lineSegOperaterParams.IsMoved)
                        {
                            designerItem.OnMoveEnd();
                        }
                    }
                }
                else if (_operaterParams.FirstOrDefault(a => a.ID == designerItem.ID) is MoveResizeRotateOperaterParam moveResizeRotateOperaterParams)
                {
                    moveResizeRotateOperaterParams.DblLocationXNew = designerItem.SwElement.DblX;
                    moveResizeRotateOperaterParams.DblLocationYNew = designerItem.SwElement.DblY;
                    moveResizeRotateOperaterParams.DblWidthNew = designerItem.SwElement.DblWidth;
                    moveResizeRotateOperaterParams.DblHeightNew = designerItem.SwElement.DblHeight;
                    moveResizeRotateOperaterParams.RotateAngelNew = designerItem.SwElement.DblRotate;
                    moveResizeRotateOperaterParams.IsMovedNew = moveResizeRotateOperaterParams.IsMoved;
                    if (moveResizeRotateOperaterParams.IsMoved)
                    {
                        designerItem.OnMoveEnd();
                    }
                }
            }
            ServiceRegistry.HistoryHelper.AddHistory(_operaterParams);
            _operaterParams.Clear();
        }

        private void SubLineSeg_DragDelta(DragDeltaEventArgs e)
        {
            // Applies each step to every captured item, this one included; before the first drag
            // start _selectedItems is null and steps are ignored.
            if (_swLineSegment == null || _selectedItems == null || !_selectedItems.Any())
                return;

            foreach (var selectedItem in _selectedItems)
            {
                selectedItem.SwElement.DblX += e.HorizontalChange;
                selectedItem.SwElement.DblY += e.VerticalChange;
            }
        }

        private Canvas CtrlAdjustLines()
        {
            // Callback the control uses to get an extension canvas; it also sets AdjustSubLine
            // mode so EndEditState can close the edit later.
            Canvas canvas = ServiceRegistry.DesignerMode.CreateExtensionCanvas(false);
            SetEditMode(LineSegmentOprMode.AdjustSubLine);
            return canvas;
        }

        private void CtrlLineSelected(bool bSelected)
        {
            // The selected flag is not used; any line selection in the control refreshes the
            // option panel values.
            ServiceRegistry.DesignerVM.InitialLineSegmentOptionValue();
        }

        private void CtrlRotateBack(IExtension ctrl, Rect rect)
        {
            // After the control rotates, the model keeps no angle and takes the box the control
            // reports.
            _swLineSegment.DblRotate = 0;
            _swLineSegment.DblX = rect.X;
            _swLineSegment.DblY = rect.Y;
            _swLineSegment.DblWidth = rect.Width;
            _swLineSegment.DblHeight = rect.Height;
        }

        private void OnCtrlRedoUndoEnd()
        {
            // Brings the model flag in line with the control after its undo or redo, then
            // refreshes the option values.
            _swLineSegment.HasSubLine = subLineSeg.WithSubLines;
            ServiceRegistry.DesignerVM.InitialLineSegmentOptionValue();
        }

        private void OnCtrlNoSubline(Point pStart, Point pEnd, LineType lineType, LineStyle lineStyle, Brush stroke, double thickness)
        {
            // Called when the control has no sub-lines left: the model returns to single-line form
            // with the points, data and style the control passes, and the single line is shown.
            _swLineSegment.HasSubLine = false;

            ShowHideSingleMainLine(true);

            _swLineSegment.StartSwPoint.DblX = pStart.X;
            _swLineSegment.StartSwPoint.DblY = pStart.Y;
            _swLineSegment.EndSwPoint.DblX = pEnd.X;
            _swLineSegment.EndSwPoint.DblY = pEnd.Y;

            _swLineSegment.Data = subLineSeg.Data;
            _swLineSegment.SwArrowStyle = ConvertToSwArrowStyle(lineType);
            _swLineSegment.SwDottedStyle = ConvertToSwDottedStyle(lineStyle);
            _swLineSegment.StrStrokeColor = stroke.ToString();
            _swLineSegment.IntStrokeThickness = thickness.ToInt32();

            ServiceRegistry.DesignerVM.InitialLineSegmentOptionValue();
        }

        #endregion

        private void LineSegmentItem_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ignore stylus operation
            if (e.StylusDevice != null)
                return;

            // Once the item is selected and the first-select window has closed, presses pass
            // through untouched.
            if (IsSelected && !_isFirstSelect)
            {
                return;
            }

            Path path = e.OriginalSource as Path;
            if (path != null)
            {
                // A press on the path tagged AnglePath closes the window and is left alone.
                if (path.Tag?.ToString() == "AnglePath")
                {
                    _isFirstSelect = false;
                    return;
                }
            }

            ShowSelectorDecorator();

            // Only one press per window is examined: presses on a sub-line thumb or outside
            // subLineSeg go through, and any other press inside subLineSeg is marked handled so
            // the control does not act on it.
            if (_isFirstSelect)
            {
                _isFirstSelect = false;

                // 不响应辅助线
                Thumb thumb = VisualHelper.FindParent<Thumb>(e.OriginalSource as DependencyObject);
                if (thumb != null && thumb.Tag?.ToString() == "SubLineSegThumb")
                {
                    return;
                }
                if (e.OriginalSource is Thumb orithumb && orithumb.Tag?.ToString() == "SubLineSegThumb")
                {
                    return;
                }
                if (VisualHelper.FindParent<SubLineSeg>(e.OriginalSource as DependencyObject) == null && !(e.OriginalSource is SubLineSeg))
                {
                    return;
                }
                e.Handled = true;
            }
        }

        private void LineSegmentItem_OnPreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Touch counterpart of the mouse handler: it acts only while the item is unselected,
            // selects the item directly, closes the first-select window, then stops the press
            // inside subLineSeg unless it lands on a sub-line thumb.
            if (IsSelected)
            {
                return;
            }

            Path path = e.OriginalSource as Path;
            if (path != null)
            {
                if (path.Tag?.ToString() == "AnglePath")
                {
                    _isFirstSelect = false;
                    return;
                }
            }
            ServiceRegistry.SelectionService.SelectItem(this);
            ShowSelectorDecorator();
            _isFirstSelect = false;


            // 不响应辅助线
            Thumb thumb = VisualHelper.FindParent<Thumb>(e.OriginalSource as DependencyObject);
            if (thumb != null && thumb.Tag?.ToString() == "SubLineSegThumb")
            {
                return;
            }
            if (e.OriginalSource is Thumb orithumb && orithumb.Tag?.ToString() == "SubLineSegThumb")
            {
                return;
            }
            if (VisualHelper.FindParent<SubLineSeg>(e.OriginalSource as DependencyObject) == null && !(e.OriginalSource is SubLineSeg))
            {
                return;
            }
            e.Handled = true;
        }

        private void LineSegmentItem_SelectionChanged(object sender, EventArgs e)
        {
            // Selection opens the first-select window and tells the control. Deselection first
            // ends any edit, so no edit mode outlives the selection, then tells the control and
            // resets the option panel cursor.
            if (IsSelected)
            {
                _isFirstSelect = true;
                _timer.Start();
                subLineSeg.ControlSelected();
                ShowSelectorDecorator();
            }
            else
            {
                if (IsEditing)
                {
                    EndEditState();
                }
                subLineSeg.ControlUnselected();
                ServiceRegistry.DesignerVM.SetLineSegmentOptionPanelCursor(true);
            }
        }

        private void InitialTimer()
        {
            _timer = new DispatcherTimer();
            // 300 ms interval; Timer_Tick stops the timer after its first tick.
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            _timer.Tick += Timer_Tick;
        }

        private void InitialLine()
        {
            // Added to plRoot so that ShowHideSingleMainLine, which walks plRoot's children, shows
            // and hides it.
            _singleMainLine = new ArrowLine(plRoot);
            plRoot.Children.Add(_singleMainLine);
        }

        private void RemoveEventHandler()
        {
            // Detaches only the five events; the delegate properties set in AddEventHandler are
            // simply overwritten when it runs again.
            subLineSeg.DragStarted -= SubLineSeg_DragStarted;
            subLineSeg.DragDelta -= SubLineSeg_DragDelta;
            subLineSeg.DragCompleted -= SubLineSeg_DragCompleted;
            subLineSeg.DataChanged -= SubLineSeg_OnDataChanged;
            subLineSeg.DrawCompleted -= SubLineSeg_OnDrawCompleted;
        }

        private void AddEventHandler()
        {
            // Removing before adding keeps the SelectionChanged handler attached once across
            // repeated calls; the control's events have no such guard and depend on
            // RemoveEventHandler running first.
            SelectionChanged -= LineSegmentItem_SelectionChanged;
            SelectionChanged += LineSegmentItem_SelectionChanged;
            subLineSeg.DragCompleted += SubLineSeg_DragCompleted;
            subLineSeg.DragStarted += SubLineSeg_DragStarted;
            subLineSeg.DragDelta += SubLineSeg_DragDelta;
            subLineSeg.DataChanged += SubLineSeg_OnDataChanged;
            subLineSeg.DrawCompleted += SubLineSeg_OnDrawCompleted;
            subLineSeg.OnCtrlRedoUndoEndEvent = OnCtrlRedoUndoEnd;
            subLineSeg.OnCtrlAdjustLines = CtrlAdjustLines;
            subLineSeg.OnCtrlLineSelected = CtrlLineSelected;
            subLineSeg.OnCtrlRotateBack = CtrlRotateBack;
            subLineSeg.OnCtrlNoSubline = OnCtrlNoSubline;
        }

        // 显示隐藏主线段
        private void ShowHideSingleMainLine(bool bShow)
        {
            // Each child of plRoot except subLineSeg gets the visibility bShow asks for, and
            // subLineSeg gets the opposite, so the control and the other children are never shown
            // together.
            foreach (UIElement uiElement in plRoot.Children)
            {
                if (uiElement == subLineSeg)
                {
                    subLineSeg.Visibility = bShow ? Visibility.Collapsed : Visibility.Visible;
                    continue;
                }
                uiElement.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #region Lind Convert

        private SWDottedStyle ConvertToSwDottedStyle(LineStyle lineStyle)
        {
            // StyleNone and any unlisted value become Dotted1, so StyleNone comes back as Style1
            // after a round trip.
            switch (lineStyle)
            {
                case LineStyle.StyleNone:
                case LineStyle.Style1:
                    return SWDottedStyle.Dotted1;
                case LineStyle.Style2:
                    return SWDottedStyle.Dotted2;
                case LineStyle.Style3:
                    return SWDottedStyle.Dotted3;
                case LineStyle.Style4:
                    return SWDottedStyle.Dotted4;
            }

            return SWDottedStyle.Dotted1;
        }

        private LineStyle ConvertToLineStyle(SWDottedStyle swDottedStyle)
        {
            // Unknown model styles fall back to Style1.
            switch (swDottedStyle)
            {
                case SWDottedStyle.Dotted1:
                    return LineStyle.Style1;
                case SWDottedStyle.Dotted2:
                    return LineStyle.Style2;
                case SWDottedStyle.Dotted3:
                    return LineStyle.Style3;
                case SWDottedStyle.Dotted4:
                    return LineStyle.Style4;
                default:
                    return LineStyle.Style1;
            }
        }

        private LineType ConvertToLineType(SWArrowStyle swArrowStyle)
        {
            // Unknown model arrow styles fall back to JianTouBlackBegin.
            switch (swArrowStyle)
            {
                case SWArrowStyle.JianTouBlackBegin:
                    return LineType.JianTouBlackBegin;
                case SWArrowStyle.JianTouBlackEnd:
                    return LineType.JianTouBlackEnd;
                case SWArrowStyle.Line:
                    return LineType.Line;
                case SWArrowStyle.NotJianTouEnd:
                    return LineType.NotJianTouEnd;
                case SWArrowStyle.NotJianTouStart:
                    return LineType.NotJianTouStart;
                default:
                    return LineType.JianTouBlackBegin;
            }
        }

        private SWArrowStyle ConvertToSwArrowStyle(LineType lineType)
        {
            // TuiHuaNotJianTouStart and unlisted values both map to JianTouBlackBegin, so they
            // come back as JianTouBlackBegin after a round trip.
            switch (lineType)
            {
                case LineType.TuiHuaNotJianTouStart:
                case LineType.JianTouBlackBegin:
                    return SWArrowStyle.JianTouBlackBegin;
                case LineType.JianTouBlackEnd:
                    return SWArrowStyle.JianTouBlackEnd;
                case LineType.Line:
                    return SWArrowStyle.Line;
                case LineType.NotJianTouEnd:
                    return SWArrowStyle.NotJianTouEnd;
                case LineType.NotJianTouStart:
                    return SWArrowStyle.NotJianTouStart;
                default:
                    return SWArrowStyle.JianTouBlackBegin;
            }
        }

        #endregion

        #region Else

        private bool CheckStyleChanged()
        {
            // Compares the recorded old and new colour, thickness, arrow and dotted styles,
            // position, size and end X; when it returns false, EndChangeSingleLineStyle returns no
            // record.
            return _lineStyleOperaterParam.StrStrokeColorOld != _lineStyleOperaterParam.StrStrokeColorNew ||
                _lineStyleOperaterParam.IntStrokeThicknessOld != _lineStyleOperaterParam.IntStrokeThicknessNew ||
                _lineStyleOperaterParam.SwArrowStyleOld != _lineStyleOperaterParam.SwArrowStyleNew ||
                _lineStyleOperaterParam.SwDottedStyleOld != _lineStyleOperaterParam.SwDottedStyleNew ||
                _lineStyleOperaterParam.OldX != _lineStyleOperaterParam.NewX ||
                _lineStyleOperaterParam.OldY != _lineStyleOperaterParam.NewY ||
                _lineStyleOperaterParam.OldWidth != _lineStyleOperaterParam.NewWidth ||
                _lineStyleOperaterParam.OldHeight != _lineStyleOperaterParam.NewHeight ||
                _lineStyleOperaterParam.OldEndPointX != _lineStyleOperaterParam.NewEndPointX ||
                _lineStyleOperaterParam.OldEndPointY != _lineStyleOperaterParam.OldEndPointY;
        }

        private LineSegmentInternalOperaterParam GenerateInternalOperaterParam(Tuple<string, string> tuple)
        {
            // Wraps the control's old and new data strings in an undo record. A null tuple, or
            // strings that match after removing spaces and ignoring case (for example "A b" and
            // "ab"), gives null.
            if (tuple == null)
            {
                return null;
            }

            if (tuple.Item1?.Replace(" ", "").ToLower() == tuple.Item2?.Replace(" ", "").ToLower())
            {
                return null;
            }

            return new LineSegmentInternalOperaterParam
            {
                ID = ID,
                Type = SwElement.SwElementType,
                StrOldData = tuple.Item1,
                StrNewData = tuple.Item2
            };
        }

        private void SetEditMode(LineSegmentOprMode mode)
        {
            // IsEditing is derived here from the mode, which keeps the two in step.
            IsEditing = mode != LineSegmentOprMode.None;
            _editMode = mode;
        }

        private void ShowSelectorDecorator()
        {
            // Acts only in teaching mode, where it clears IsWorking and shows the selector
            // decorator.
            if (StartupManager.Instance.IsTeaching)
            {
                IsWorking = false;
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
            }
        }

        // 结束单线段改变
        private OperaterParamBase EndZoomSingleLineSegment()
        {
            // Null here means no start record was taken, so no point-change history is produced.
            // The record is handed out once, so a later rotation does not reuse it.
            if (_lineSegmentPointChangeOperatorParam == null)
            {
                return null;
            }
            // New values are read from the model after the gesture and paired with the old ones
            // from the start record.
            _lineSegmentPointChangeOperatorParam.NewX = _swLineSegment.DblX;
            _lineSegmentPointChangeOperatorParam.NewY = _swLineSegment.DblY;
            _lineSegmentPointChangeOperatorParam.NewWidth = _swLineSegment.DblWidth;
            _lineSegmentPointChangeOperatorParam.NewHeight = _swLineSegment.DblHeight;
            _lineSegmentPointChangeOperatorParam.NewStartPointX = _swLineSegment.StartSwPoint.DblX;
            _lineSegmentPointChangeOperatorParam.NewStartPointY = _swLineSegment.StartSwPoint.DblY;
            _lineSegmentPointChangeOperatorParam.NewEndPointX = _swLineSegment.EndSwPoint.DblX;
            _lineSegmentPointChangeOperatorParam.NewEndPointY = _swLineSegment.EndSwPoint.DblY;
            var param = _lineSegmentPointChangeOperatorParam;
            _lineSegmentPointChangeOperatorParam = null;
            return param;
        }

        private OperaterParamBase EndChangeSingleLineStyle()
        {
            // Returns null when no snapshot exists or the item has sub-lines. Otherwise it fills
            // the new values from the model and returns the record only if something changed. The
            // record stays in _lineStyleOperaterParam afterwards, so each ReturnHistory setter
            // takes a fresh snapshot before its change.
            if (_lineStyleOperaterParam == null || HasSubLine)
                return null;

            _lineStyleOperaterParam.StrStrokeColorNew = _swLineSegment.StrStrokeColor;
            _lineStyleOperaterParam.IntStrokeThicknessNew = _swLineSegment.IntStrokeThickness;
            _lineStyleOperaterParam.SwDottedStyleNew = _swLineSegment.SwDottedStyle;
            _lineStyleOperaterParam.SwArrowStyleNew = _swLineSegment.SwArrowStyle;
            _lineStyleOperaterParam.NewX = _swLineSegment.DblX;
            _lineStyleOperaterParam.NewY = _swLineSegment.DblY;
            _lineStyleOperaterParam.NewWidth = _swLineSegment.DblWidth;
            _lineStyleOperaterParam.NewHeight = _swLineSegment.DblHeight;
            _lineStyleOperaterParam.NewEndPointX = _swLineSegment.EndSwPoint.DblX;
            _lineStyleOperaterParam.NewEndPointY = _swLineSegment.EndSwPoint.DblY;

            bool bChanged = CheckStyleChanged();

            return bChanged ? _lineStyleOperaterParam : null;
        }
        #endregion

        #endregion
    }
}
