/*
 * Edits a composite line figure (a main line with sub-lines, angle marks and filled closed
 * regions) inside a WPF user control, and turns each change into undoable history. All figure
 * state lives in dataContext.lineData, while controlMode decides which mouse handlers and format
 * calls are active. An operation snapshots lineData into oldLd when it starts, and at its end
 * turns that snapshot and the current data into an old/new history pair. Drawing and endpoint
 * adjusting run on an external canvas against a second copy, subLineCanvasData, which is converted
 * back afterwards. History strings have the form key!json, and Undo and Redo feed them to
 * ExecuteHistory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.Entity.Extension;
using TalmeRen.Extension.Entity.SubLineSeg;
using TalmeRen.Extension.Enums;
using TalmeRen.Extension.Interface;
using TalmeRen.Utilities;

namespace TalmeRen.Extension.Controls.SubLineSeg
{
    public partial class SubLineSeg : UserControl, IExtension, IDrawCanvas
    {
        #region Extern member variables
        /// <summary>
        /// Typed view of Data whose lineData holds the main line, sub-lines, angles and fill
        /// regions; almost every method reads it. Init(SWExtensionBase, EditMode) sets it with a
        /// cast that throws on a wrong type, while the other Init uses "as" and stops quietly.
        /// </summary>
        private SWLineEntity dataContext;
        /// <summary>
        /// Dashed bounding rectangle shown on the external canvas while drawing or filling.
        /// CtrlAddLines resizes it after each added line, and clearing that canvas removes it.
        /// </summary>
        private Rectangle ctrlRectangle;
        /// <summary>
        /// External canvas supplied by the caller for drawing, adjusting or filling. Mouse handlers
        /// are attached to it when a session starts and detached by the matching end handler, so a
        /// session left open keeps receiving its mouse events.
        /// </summary>
        private Canvas subLineCanvas;
        /// <summary>
        /// Overlay created for each fill session and sized to the line bounds. It gets the same
        /// rotation as the figure, and BuildAllClosedRegion draws the regions onto it.
        /// </summary>
        private Canvas fillCanvas;

        /// <summary>
        /// In drawing mode, the preview line between the first and second click. In adjust mode,
        /// the line whose handle was grabbed. Null means no line is in progress.
        /// </summary>
        private BaseLine curDrawingLine;
        /// <summary>
        /// Lines committed during the current drawing session. At the end, a non-empty list selects
        /// the branch that skips the rotation history, and the list is then cleared.
        /// </summary>
        private List<BaseLine> newAddSubLines = new List<BaseLine>();

        /// <summary>
        /// Current state. MODE_FOCUSED is the idle state; zoom, drawing, adjusting and filling each
        /// set their own mode and return to MODE_FOCUSED when they end. Thickness changes and zoom
        /// start are refused outside MODE_FOCUSED.
        /// </summary>
        private CtrlMode controlMode = CtrlMode.MODE_FOCUSED;

        /// <summary>
        /// Loaded from the "sublineContextMenu" resource and attached to the line canvas only while
        /// a line is selected. OnCtrlLineSelectedChangedProcess toggles its items 0 and 2.
        /// </summary>
        private ContextMenu lineMenu;

        /// <summary>
        /// Second copy of the figure, in external-canvas coordinates. Drawing snaps and hit-tests
        /// against its AllLines, CtrlAddLines keeps it in step with lineData, and EndLineAdjust
        /// copies it back into lineData.
        /// </summary>
        private LineDatas subLineCanvasData;
        /// <summary>
        /// Single before-snapshot shared by zoom, rotation, delete, length, manipulation, drawing
        /// and editing. Because there is one field, only one such operation can be pending;
        /// starting another overwrites the snapshot. End methods that find it null register
        /// nothing.
        /// </summary>
        private LineDatas oldLd;

        /// <summary>
        /// Last pointer position, in screen coordinates, during a drag on the line canvas. NaN
        /// means no drag is in progress, and LinesegmentCanvas_MouseMove checks for that before
        /// moving the figure.
        /// </summary>
        private Point dragStartPoint = new Point(Double.NaN, Double.NaN);
        /// <summary>
        /// True when the grabbed handle is the end point, false for the start point. It is fixed at
        /// mouse down and passed to every DrawLine call of that adjustment.
        /// </summary>
        private bool lineAdjustPointIsEnd = true;
        /// <summary>
        /// Shortest segment, in canvas units, that drawing commits. A finished line of length 25 is
        /// discarded, one of 40 is kept.
        /// </summary>
        private double dminLineLength = 30;
        /// <summary>
        /// Clone of the selected (or main) line taken by PrepareStartAdjustLineThickness or
        /// PrepareStartAdjustLineProperty. The matching End call consumes it and clears it.
        /// </summary>
        private BaseLine oldLineForAdjustProperty = null;
        #endregion

        #region Datas for control extern.
        /// <summary>
        /// Asked by Menu_Edit_Click for the canvas to edit on. It must return a non-null canvas,
        /// because the result is used at once.
        /// </summary>
        public delegate Canvas CtrlAdjustLines();
        public CtrlAdjustLines OnCtrlAdjustLines;

        /// <summary>
        /// Forwarded from OnCtrlLineSelectedChangedProcess after the context menu has been updated.
        /// </summary>
        public delegate void CtrlLineSelected(bool bSelected);
        public CtrlLineSelected OnCtrlLineSelected;

        /// <summary>
        /// Raised by CtrlRotateBackProcess with the unrotated bounds so the host can adjust its own
        /// frame. The rotation degree is reset to zero only when this delegate has a subscriber.
        /// </summary>
        public delegate void CtrlRotateBack(IExtension ctrl, Rect rect);
        public CtrlRotateBack OnCtrlRotateBack;

        /// <summary>
        /// Raised at the end of ExecuteHistory for every entry that passes the split check,
        /// including entries whose key is unknown.
        /// </summary>
        public delegate void CtrlRedoUndoEndEvent();
        public CtrlRedoUndoEndEvent OnCtrlRedoUndoEndEvent;

        /// <summary>
        /// Raised when the figure loses its last sub-line. It passes the main line's endpoints,
        /// type, style, brush and thickness so the host can show a single line; the main line is
        /// set to null afterwards.
        /// </summary>
        public delegate void CtrlNoSubline(Point pStart, Point pEnd, LineType enType, LineStyle enStyle, Brush lineBrush, double dThick);
        public CtrlNoSubline OnCtrlNoSubline;
        #endregion

        #region History keys.
        /// <summary>
        /// Prefixes of history strings. ExecuteHistory switches on them to choose how the JSON
        /// after the "!" is restored.
        /// </summary>
        private const string szHistoryLineKey = "baseline";
        private const string szHistoryAngleKey = "angle";
        private const string szHistoryFillKey = "filledregion";
        private const string szHistoryDatasKey = "linedatas";
        #endregion

        #region Some controls.
        /// <summary>
        /// Stroke settings for ctrlRectangle: red, 1 unit wide, dashes of 4 on and 4 off.
        /// </summary>
        private Brush ctrlRectStroke = Brushes.Red;
        private DoubleCollection ctrlRectDashArray = new DoubleCollection { 4, 4 };
        private double ctrlRectStokeThickness = 1;
        #endregion

        public SubLineSeg()
        {
            this.InitializeComponent();
        }

        #region For format usage
        /// <summary>
        /// Sets the type of the main line only, whichever line is selected, and raises the history
        /// at once through DataChanged. Without a main line nothing changes and no history is
        /// raised.
        /// </summary>
        public void ChangeLineType(LineType lineType)
        {
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine blOld = dataContext.lineData.mainLine.Clone();
                dataContext.lineData.mainLine.SetLineType(lineType);

                // Register history.
                RegisterLineHistory(blOld, dataContext.lineData.mainLine);
            }
        }

        /// <summary>
        /// Makes the same change as ChangeLineType but returns the old/new pair for the caller to
        /// register. Returns null when there is no main line.
        /// </summary>
        public Tuple<string, string> ChangeLineTypeReturnHistory(LineType lineType)
        {
            Tuple<string, string> history = null;
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine blOld = dataContext.lineData.mainLine.Clone();
                dataContext.lineData.mainLine.SetLineType(lineType);

                // Register history.
                history = ConvertLineHistory(blOld, dataContext.lineData.mainLine);
            }

            return history;
        }

        /// <summary>
        /// Colours the selected line, or the main line when nothing is selected. A new main-line
        /// brush is passed on to the sub-lines through MainLineBrushChanged. No history is recorded
        /// here; the ReturnHistory variant records it when the colour change is finished.
        /// </summary>
        public void ChangeLineColor(Brush brush)
        {
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if ( bl == null )
                {
                    bl = dataContext.lineData.mainLine;
                }

                bl.SetLineBrush(brush);

                if (!bl.IsSubLine)
                {
                    // Change all subline along with main line not selected.
                    dataContext.lineData.MainLineBrushChanged(brush);
                }
            }
        }

        /// <summary>
        /// This function will be called each time when user finish color changing.
        /// </summary>
        /// <param name="brush"></param>
        /// <returns></returns>
        public Tuple<string, string> ChangeLineColorReturnHistory(Brush brush)
        {
            Tuple<string, string> history = null;
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    bl = dataContext.lineData.mainLine;
                }

                // The clone taken before the change becomes the old half of the returned pair. The
                // new half is the edited line itself.
                BaseLine blOld = bl.Clone();
                bl.SetLineBrush(brush);

                if (!bl.IsSubLine)
                {
                    // Change all subline along with main line not selected.
                    dataContext.lineData.MainLineBrushChanged(brush);
                }

                // Register history.
                history = ConvertLineHistory(blOld, bl);
            }

            return history;
        }

        /// <summary>
        /// Chooses the line the same way as ChangeLineColor, but registers the style change as
        /// history at once.
        /// </summary>
        public void ChangeLineStyle(LineStyle lineStyle)
        {
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    bl = dataContext.lineData.mainLine;
                }

                BaseLine blOld = bl.Clone();
                bl.SetLineStyle(lineStyle);

                // Register history.
                RegisterLineHistory(blOld, bl);
            }
        }

        /// <summary>
        /// This function will be called each time when user finish style choosing.
        /// </summary>
        /// <param name="lineStyle"></param>
        /// <returns></returns>
        public Tuple<string, string> ChangeLineStyleReturnHistory(LineStyle lineStyle)
        {
            Tuple<string, string> history = null;
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    bl = dataContext.lineData.mainLine;
                }

                BaseLine blOld = bl.Clone();
                bl.SetLineStyle(lineStyle);

                // Register history.
                history = ConvertLineHistory(blOld, bl);
            }

            return history;
        }

        /// <summary>
        /// Meant to be called repeatedly while a thickness control is dragged, so no history is
        /// raised per step. PrepareStartAdjustLineThickness and EndAdjustLineThickness bracket the
        /// drag and register one entry. Ignored outside MODE_FOCUSED.
        /// </summary>
        public void ChangeLineThickness(double thickness)
        {
            if (controlMode != CtrlMode.MODE_FOCUSED)
            {
                // Not focused, thickness can't be changed.
                return;
            }

            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    bl = dataContext.lineData.mainLine;
                }

                bl.SetLineThickness(thickness);

                // Do not support undo && redo for line thickness. Only finish drag event to do the that.
            }
        }

        /// <summary>
        /// Change the thickness and return the history to the caller instead of registering it.
        /// </summary>
        /// <param name="thickness"></param>
        /// <returns></returns>
        public Tuple<string, string> ChangeLineThicknessReturnHistory(double thickness)
        {
            // Returns null outside MODE_FOCUSED or when there is no main line; otherwise returns
            // the before/after pair of the changed line.
            Tuple<string, string> history = null;
            if (controlMode != CtrlMode.MODE_FOCUSED)
            {
                // Not focused, thickness can't be changed.
                return history;
            }

            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    bl = dataContext.lineData.mainLine;
                }

                BaseLine blOld = bl.Clone();
                bl.SetLineThickness(thickness);

                // Register history.
                history = ConvertLineHistory(blOld, bl);
            }

            return history;
        }

        public void ChangeMainLineLength(double dLength)
        {
            // Forwards to ChangeLineLength, which also acts on the main line only.
            ChangeLineLength(dLength);
        }

        /// <summary>
        /// Always resizes the main line, not the selected line, and then reports the new bounds
        /// through DrawCompleted. GetRetRect also moves this control back to 0,0 on its parent
        /// canvas. History comes from the PrepareStartAdjustLineLength/EndAdjustLineLength pair.
        /// </summary>
        public void ChangeLineLength(double dLength)
        {
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                dataContext.lineData.ChangeLineLength(dataContext.lineData.mainLine, dLength);

                // Calculate and notify caller that we are changed.
                if (( DrawCompleted != null ) )
                {
                    Rect rect = GetRetRect();
                    DrawCompleted(this, rect);
                }
            }
        }

        /// <summary>
        /// Starts a zoom session, but only from MODE_FOCUSED. lineData is snapshotted into oldLd
        /// for the history raised at the end. dataContext must already be set.
        /// </summary>
        public void CtrlStartZoom()
        {
            if (controlMode != CtrlMode.MODE_FOCUSED)
            {
                return;
            }

            oldLd = dataContext.lineData.Clone();

            dataContext.lineData.DataPrepareZoom();
            controlMode = CtrlMode.MODE_ZOOM;
        }

        /// <summary>
        /// Ends a zoom session and resizes the line canvas to the new bounds. History is registered
        /// only when the data differs from the snapshot, so a zoom that changed nothing leaves no
        /// undo step.
        /// </summary>
        public void CtrlEndZoom()
        {
            if (controlMode != CtrlMode.MODE_ZOOM)
            {
                return;
            }

            dataContext.lineData.DataEndZoom();

            Rect rect = GetRetRect();
            this.linesegmentCanvas.Width = rect.Width;
            this.linesegmentCanvas.Height = rect.Height;

            // Register history.
            if (!dataContext.lineData.IsSameDatas(oldLd))
            {
                RegisterDataHistory(oldLd, dataContext.lineData);
            }

            oldLd = null;
            controlMode = CtrlMode.MODE_FOCUSED;

        }

        /// <summary>
        /// Variant of CtrlEndZoom that returns the pair instead of raising DataChanged. Returns
        /// null when not zooming or when nothing changed. Both variants clear oldLd and return to
        /// MODE_FOCUSED.
        /// </summary>
        public Tuple<string, string> CtrlEndZoomNotRaiseDataChangedEvent()
        {
            if (controlMode != CtrlMode.MODE_ZOOM)
            {
                return null;
            }

            dataContext.lineData.DataEndZoom();

            Rect rect = GetRetRect();
            this.linesegmentCanvas.Width = rect.Width;
            this.linesegmentCanvas.Height = rect.Height;

            // Register history.
            Tuple<string, string> history = null;
            if (!dataContext.lineData.IsSameDatas(oldLd))
            {
                history = ConvertDataHistory(oldLd, dataContext.lineData);
            }

            oldLd = null;
            controlMode = CtrlMode.MODE_FOCUSED;

            return history;
        }

        /// <summary>
        /// Applies one intermediate zoom step. It is accepted only between CtrlStartZoom and an end
        /// call.
        /// </summary>
        public void CtrlZooming(Rect rect)
        {
            if (controlMode != CtrlMode.MODE_ZOOM)
            {
                return;
            }

            // no need register for history.

            dataContext.lineData.DataZooming(rect);
        }

        /// <summary>
        /// Applies a zoom rectangle in any mode, with no snapshot and no history.
        /// </summary>
        public void CtrlDoZoom(Rect rect)
        {
            // not used for history, no interaction.
            dataContext.lineData.DataZooming(rect);
        }

        /// <summary>
        /// This and the following Cur* properties read the selected line and fall back to the main
        /// line. Without data they return the Invalid enum values, null or 0.0.
        /// </summary>
        public LineType CurLineType
        {
            get
            {
                if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
                {
                    BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                    if ( bl == null)
                    {
                        bl = dataContext.lineData.mainLine;
                    }

                    return bl.ThisLineType;
                }

                return LineType.TypeInvalid;
            }
        }

        public LineStyle CurLineStyle
        {
            get
            {
                if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
                {
                    BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                    if (bl == null)
                    {
                        bl = dataContext.lineData.mainLine;
                    }

                    return bl.ThisLineStyle;
                }

                return LineStyle.StyleInvalid;
            }
        }

        /// <summary>
        /// Brush of the focused fill region, read from lineData. Null without data.
        /// </summary>
        public Brush CurFillBrush
        {
            get
            {
                if (dataContext != null && dataContext.lineData != null)
                {
                    return dataContext.lineData.GetFillFocusedRegionBrush();
                }

                return null;
            }
        }

        public Brush CurLineBrush
        {
            get
            {
                if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
                {
                    BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                    if (bl == null)
                    {
                        bl = dataContext.lineData.mainLine;
                    }

                    return bl.LineBrush;
                }

                return null;
            }
        }

        public double CurLineThickness
        {
            get
            {
                if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
                {
                    BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                    if (bl == null)
                    {
                        bl = dataContext.lineData.mainLine;
                    }

                    return bl.LineThick;
                }

                return 0.0;
            }
        }

        public double CurLineLength
        {
            get
            {
                if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
                {
                    BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                    if (bl == null)
                    {
                        bl = dataContext.lineData.mainLine;
                    }

                    return bl.LineLength;
                }

                return 0.0;
            }
        }

        /// <summary>
        /// True when the main line is selected or nothing is selected, since an empty selection
        /// falls back to the main line. False without data.
        /// </summary>
        public bool CurLineIsMainLine
        {
            get
            {
                if (dataContext == null || dataContext.lineData == null)
                {
                    return false;
                }

                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    return true;
                }

                return !bl.IsSubLine;
            }
        }

        /// <summary>
        /// True only when at least one sub-line exists. Init and EditSubline do nothing useful
        /// without one.
        /// </summary>
        public bool WithSubLines
        {
            get
            {
                if (dataContext != null
                    && dataContext.lineData != null
                    && dataContext.lineData.subLines != null
                    && dataContext.lineData.subLines.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Writes each line's endpoints and intersection table to the console. Assumes dataContext
        /// and lineData are set.
        /// </summary>
        public void DebugOutputData()
        {
            if (dataContext.lineData.mainLine != null)
            {
                outputDataInfo(dataContext.lineData.mainLine);
            }

            if (dataContext.lineData.subLines != null
                && dataContext.lineData.subLines.Count > 0)
            {
                foreach (BaseLine bl in dataContext.lineData.subLines)
                {
                    outputDataInfo(bl);
                }
            }
        }

        /// <summary>
        /// Each dictionary entry is an intersection point together with the lines that meet there,
        /// printed by name.
        /// </summary>
        private void outputDataInfo(BaseLine bl)
        {
            System.Console.WriteLine("Line: {0} StartPoint: [{1}] EndPoint: [{2}]"
                , bl.LineName
                , bl.StartPoint.ToString()
                , bl.EndPoint.ToString());

            System.Console.WriteLine("                 Total intersection points: {0}", bl.DicIntersectionPoint.Count);
            foreach (KeyValuePair<Point, List<BaseLine>> kp in bl.DicIntersectionPoint)
            {
                System.Console.Write("                 Point: [{0}] with line count: {1}, names: ", kp.Key.ToString(), kp.Value.Count);

                foreach ( BaseLine tempBl in kp.Value )
                {
                    System.Console.Write("{0}, ", tempBl.LineName);
                }

                System.Console.WriteLine("");
                System.Console.WriteLine("");
            }
        }
        #endregion

        #region For interface usage
        public event Action<IExtension, Rect> ControlCreated;
        #endregion

        
        public void EndSublineDraw()
        {
            // Ends a drawing or adjusting session from outside by running the drawing-end handler
            // with null arguments. That handler checks its event argument for null before marking
            // it handled.
            if ( controlMode == CtrlMode.MODE_ADJUST_SUBLINE ||
                (controlMode == CtrlMode.MODE_DRAWING_SUBLINE) )
            {
                DrawingSubLine_SubLineCanvas_MouseRightButtonDown(null, null);
            }
        }

        #region IExtension Members

        public EditMode Mode { get; set; }

        public SWExtensionBase Data { get; set; }

        public event Action<string, string> DataChanged;

        public event Action<DragStartedEventArgs> DragStarted;

        public event Action<DragDeltaEventArgs> DragDelta;

        public event Action<DragCompletedEventArgs> DragCompleted;

        public event Action<Rect> BoundsChanged;

        public event Action<string> ErrorTipChanged;

        /// <summary>
        /// Restores the control from stored data. Without a main line and at least one sub-line it
        /// returns after setting Data, leaving menu, callbacks and position unset. Otherwise it
        /// wires the lineData callbacks to this control, records position, canvas size and
        /// rotation, unselects any line, clears the canvas and builds the visuals.
        /// </summary>
        public void Init(SWExtensionBase sWExtension, double dRotate, Point pPos, double dSubLineCanvasWidth, double dSubLineCanvasHeight, bool bPlayMode)
        {
            Data = sWExtension;
            this.DataContext = sWExtension;

            dataContext = sWExtension as SWLineEntity;
            if (dataContext == null 
                || dataContext.lineData == null
                || dataContext.lineData.mainLine == null
                || dataContext.lineData.subLines == null
                || dataContext.lineData.subLines.Count <= 0)
            {
                return;
            }

            dataContext.lineData.IsPlayMode = bPlayMode;

            lineMenu = (ContextMenu)this.FindResource("sublineContextMenu");
            lineMenu.Visibility = Visibility.Visible;
            // PreRemoveLineMenu needs lineData, so it runs only after the guard above.
            this.PreRemoveLineMenu();

            dataContext.lineData.OnCtrlLineSelectedChanged = this.OnCtrlLineSelectedChangedProcess;
            dataContext.lineData.OnCtrlAngleMarked = this.OnCtrlAngleMarkedProcess;
            dataContext.lineData.OnCtrlFilledRegionMarked = this.OnCtrlFilledRegionMarkedProcess;
            dataContext.lineData.OnCtrlLineRotated = this.OnCtrlLineRotatedProcess;

            dataContext.lineData.CtrlPos = pPos;
            dataContext.lineData.SublineCanvasSize = new Size(dSubLineCanvasWidth, dSubLineCanvasHeight);
            dataContext.lineData.CtrlRotateDegree = dRotate;

            this.controlMode = CtrlMode.MODE_FOCUSED;
            this.ControlCanvsClear();

            dataContext.lineData.InitControlLines(linesegmentCanvas);
        }

        /// <summary>
        /// Starts drawing sub-lines on a copy of an existing plain line. The copy is shifted so its
        /// bounds start at the origin, and the old bounds position becomes CtrlPos. For example, if
        /// the bounds begin at (100,40), a start point of (100,50) becomes (0,10) and CtrlPos
        /// becomes (100,40). The mouse handlers attached to canvas stay until the drawing
        /// right-click handler removes them.
        /// </summary>
        public void NewSubline(BaseLine mainLine, Canvas canvas)
        {
            if (mainLine == null || canvas == null)
            {
                return;
            }

            this.ControlCanvsClear();

            dataContext = new SWLineEntity();
            dataContext.lineData.mainLine = mainLine.Clone();
            Data = dataContext;
            this.DataContext = dataContext;

            lineMenu = (ContextMenu)this.FindResource("sublineContextMenu");
            lineMenu.Visibility = Visibility.Visible;

            Rect rectClose = dataContext.lineData.GetLinesRect();
            dataContext.lineData.mainLine.StartPoint = new Point(dataContext.lineData.mainLine.StartPoint.X - rectClose.X,
                dataContext.lineData.mainLine.StartPoint.Y - rectClose.Y);
            dataContext.lineData.mainLine.EndPoint = new Point(dataContext.lineData.mainLine.EndPoint.X - rectClose.X,
                dataContext.lineData.mainLine.EndPoint.Y - rectClose.Y);

            dataContext.lineData.CtrlPos = new Point(rectClose.X, rectClose.Y);
            dataContext.lineData.SublineCanvasSize = new Size(canvas.Width, canvas.Height);
            // Baseline for the per-line history raised in
            // DrawingSubLine_SubLineCanvas_MouseLeftButtonDown; each committed line moves it
            // forward.
            oldLd = dataContext.lineData.Clone();

            dataContext.lineData.ConvertControlDataToSublineCanvasData(linesegmentCanvas, false, true);

            dataContext.lineData.OnCtrlLineSelectedChanged = this.OnCtrlLineSelectedChangedProcess;
            dataContext.lineData.OnCtrlAngleMarked = this.OnCtrlAngleMarkedProcess;
            dataContext.lineData.OnCtrlFilledRegionMarked = this.OnCtrlFilledRegionMarkedProcess;
            dataContext.lineData.OnCtrlLineRotated = this.OnCtrlLineRotatedProcess;

            subLineCanvas = canvas;
            subLineCanvas.Name = "subLineCanvas";
            // External-canvas copy that drawing snaps against. It is taken after the conversion
            // above, so it holds the converted data.
            subLineCanvasData = dataContext.lineData.Clone();

            subLineCanvas.Cursor = Cursors.Pen;
            controlMode = CtrlMode.MODE_DRAWING_SUBLINE;

            ctrlRectangle = new Rectangle();
            ctrlRectangle.Width = rectClose.Width;
            ctrlRectangle.Height = rectClose.Height;
            ctrlRectangle.Fill = Brushes.Transparent;
            ctrlRectangle.Stroke = ctrlRectStroke;
            ctrlRectangle.StrokeDashArray = ctrlRectDashArray;
            ctrlRectangle.StrokeThickness = ctrlRectStokeThickness;

            Canvas.SetLeft(ctrlRectangle, rectClose.X);
            Canvas.SetTop(ctrlRectangle, rectClose.Y);

            // When the executing assembly's path contains the name tested here, the control stays
            // at 0,0. Otherwise it is moved by minus the bounds origin, so its content lines up
            // with the drawing on the external canvas. The same test appears in EditSubline and
            // DoRealEditLines.
            string strExePath = Assembly.GetExecutingAssembly().Location;
            if (strExePath.Contains("SkyLine"))
            {
                Canvas.SetLeft(this, 0);
                Canvas.SetTop(this, 0);
            }
            else
            {
                Canvas.SetLeft(this, rectClose.X * (-1));
                Canvas.SetTop(this, rectClose.Y * (-1));
            }

            subLineCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(DrawingSubLine_SubLineCanvas_MouseLeftButtonDown);
            subLineCanvas.MouseLeftButtonUp += new MouseButtonEventHandler(DrawingSubLine_SubLineCanvas_MouseLeftButtonUp);
            subLineCanvas.MouseMove += new MouseEventHandler(DrawingSubLine_SubLineCanvas_MouseMove);
            subLineCanvas.MouseRightButtonDown += new MouseButtonEventHandler(DrawingSubLine_SubLineCanvas_MouseRightButtonDown);

            subLineCanvas.Children.Add(ctrlRectangle);

        }

        /// <summary>
        /// Resumes drawing on an existing figure and needs sub-lines and a top-left point that is
        /// not NaN. The figure is rotated back to unrotated data before the canvas size is set and
        /// the data converted. The snapshot taken before that rotation lets the drawing-end handler
        /// register the rotation as history.
        /// </summary>
        public void EditSubline(Canvas canvas, Point pLeftTop, bool bPlayMode)
        {
            if (dataContext == null
                || dataContext.lineData == null 
                || dataContext.lineData.mainLine == null
                || canvas == null
                || dataContext.lineData.subLines == null
                || dataContext.lineData.subLines.Count <= 0)
            {
                return;
            }

            if ( Double.IsNaN(pLeftTop.X) || Double.IsNaN(pLeftTop.Y) )
            {
                return;
            }


            this.PreRemoveLineMenu();

            dataContext.lineData.CtrlPos = pLeftTop;
            dataContext.lineData.IsPlayMode = bPlayMode;
            this.ControlCanvsClear();
            oldLd = dataContext.lineData.Clone();

            this.CtrlRotateBackProcess();

            dataContext.lineData.SublineCanvasSize = new Size(canvas.Width, canvas.Height);
            dataContext.lineData.ConvertControlDataToSublineCanvasData(linesegmentCanvas, false, true);

            dataContext.lineData.OnCtrlLineSelectedChanged = this.OnCtrlLineSelectedChangedProcess;
            dataContext.lineData.OnCtrlAngleMarked = this.OnCtrlAngleMarkedProcess;
            dataContext.lineData.OnCtrlFilledRegionMarked = this.OnCtrlFilledRegionMarkedProcess;
            dataContext.lineData.OnCtrlLineRotated = this.OnCtrlLineRotatedProcess;

            Rect rectClose = dataContext.lineData.GetLinesRect();
            subLineCanvas = canvas;
            subLineCanvas.Name = "subLineCanvas";

            // Control rectangle.
            ctrlRectangle = new Rectangle();
            ctrlRectangle.Width = rectClose.Width;
            ctrlRectangle.Height = rectClose.Height;
            ctrlRectangle.Fill = Brushes.Transparent;
            ctrlRectangle.Stroke = ctrlRectStroke;
            ctrlRectangle.StrokeDashArray = ctrlRectDashArray;
            ctrlRectangle.StrokeThickness = ctrlRectStokeThickness;

            Canvas.SetLeft(ctrlRectangle, rectClose.X);
            Canvas.SetTop(ctrlRectangle, rectClose.Y);

            string strExePath = Assembly.GetExecutingAssembly().Location;
            if (strExePath.Contains("SkyLine"))
            {
                Canvas.SetLeft(this, 0);
                Canvas.SetTop(this, 0);
            }
            else
            {
                Canvas.SetLeft(this, rectClose.X * (-1));
                Canvas.SetTop(this, rectClose.Y * (-1));
            }

            subLineCanvasData = dataContext.lineData.Clone();
            subLineCanvas.Children.Add(ctrlRectangle); 
            
            subLineCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(DrawingSubLine_SubLineCanvas_MouseLeftButtonDown);
            subLineCanvas.MouseLeftButtonUp += new MouseButtonEventHandler(DrawingSubLine_SubLineCanvas_MouseLeftButtonUp);
            subLineCanvas.MouseMove += new MouseEventHandler(DrawingSubLine_SubLineCanvas_MouseMove);
            subLineCanvas.MouseRightButtonDown += new MouseButtonEventHandler(DrawingSubLine_SubLineCanvas_MouseRightButtonDown);

            subLineCanvas.Cursor = Cursors.Pen;
            controlMode = CtrlMode.MODE_DRAWING_SUBLINE;
        }

        /// <summary>
        /// Set fill region's color.
        /// </summary>
        /// <param name="brush"></param>
        public void SetFillRegionBrush(Brush brush)
        {
            // The selection is cleared and the context menu detached before the brush is given to
            // the focused region. dataContext must be set.
            this.PreRemoveLineMenu();
            dataContext.lineData.SetFillFocusedRegionBrush(brush);
        }

        /// <summary>
        /// Enters fill mode on the external canvas. A dashed rectangle and a transparent overlay
        /// with the figure's size are placed at pPos and rotated about their centre by the stored
        /// degree, and BuildAllClosedRegion fills the overlay. A left or right click that reaches
        /// either canvas ends the session.
        /// </summary>
        public void StartFillClosedRegionSetBrush(Canvas canvas, Point pPos)
        {
            if (dataContext == null || dataContext.lineData.subLines == null
                || dataContext.lineData.subLines.Count <= 0)
            {
                return;
            }

            controlMode = CtrlMode.MODE_FILL_CLOSED_REGION;

            dataContext.lineData.CtrlPos = pPos;
            subLineCanvas = canvas;
            fillCanvas = new Canvas();

            Rect rect = dataContext.lineData.GetLinesRect();
            ctrlRectangle = new Rectangle();
            ctrlRectangle.Width = rect.Width;
            ctrlRectangle.Height = rect.Height;
            ctrlRectangle.Fill = Brushes.Transparent;
            ctrlRectangle.Stroke = ctrlRectStroke;
            ctrlRectangle.StrokeDashArray = ctrlRectDashArray;
            ctrlRectangle.StrokeThickness = ctrlRectStokeThickness;
            if (dataContext.lineData.CtrlRotateDegree != 0)
            {
                RotateTransform rotateTransform = new RotateTransform(dataContext.lineData.CtrlRotateDegree, rect.Width / 2, rect.Height / 2);
                ctrlRectangle.RenderTransform = rotateTransform;
            }

            fillCanvas.Width = rect.Width;
            fillCanvas.Height = rect.Height;
            Canvas.SetLeft(fillCanvas, pPos.X);
            Canvas.SetTop(fillCanvas, pPos.Y);

            Canvas.SetLeft(ctrlRectangle, pPos.X);
            Canvas.SetTop(ctrlRectangle, pPos.Y);
            if (dataContext.lineData.CtrlRotateDegree != 0)
            {
                RotateTransform rotateTransform = new RotateTransform(dataContext.lineData.CtrlRotateDegree, rect.Width / 2, rect.Height / 2);
                ctrlRectangle.RenderTransform = rotateTransform;
                fillCanvas.RenderTransform = rotateTransform;
            }

            subLineCanvas.Children.Add(ctrlRectangle);
            subLineCanvas.Children.Add(fillCanvas);

            // Handlers go on both the external canvas and the overlay. Only the external canvas
            // handlers are removed at the end; the overlay is dropped when that canvas is cleared.
            subLineCanvas.MouseLeftButtonDown += FillClosedRegion_SublineCanvasMouseLeftButtonDown;
            subLineCanvas.MouseRightButtonDown += FillClosedRegion_SubLineCanvas_MouseRightButtonDown;
            fillCanvas.MouseLeftButtonDown += FillClosedRegion_SublineCanvasMouseLeftButtonDown;
            fillCanvas.MouseRightButtonDown += FillClosedRegion_SubLineCanvas_MouseRightButtonDown;

            dataContext.lineData.BuildAllClosedRegion(fillCanvas);
        }

        /// <summary>
        /// Moves the figure only when lineData has more than one line, that is, a main line with at
        /// least one sub-line.
        /// </summary>
        public void SetControlPosition(Point pPos)
        {
            if (dataContext != null
                && dataContext.lineData != null
                && dataContext.lineData.AllLines != null
                && dataContext.lineData.AllLines.Count > 1)
            {
                dataContext.lineData.CtrlPos = pPos;
            }
        }

        /// <summary>
        /// Rotates all data about its current bounds, then reports the bounds measured after the
        /// rotation. No history is raised.
        /// </summary>
        public void RotateLines(double dRotate, Point pPos)
        {
            if (dataContext == null || dataContext.lineData.subLines == null
                || dataContext.lineData.subLines.Count <= 0)
            {
                return;
            }

            dataContext.lineData.CtrlPos = pPos;
            Rect rect = dataContext.lineData.GetLinesRect();

            dataContext.lineData.RotateAllData(dRotate, rect, linesegmentCanvas);
            Rect rect2 = dataContext.lineData.GetLinesRect();

            if ( DrawCompleted != null )
            {
                DrawCompleted(this, rect2);
            }
        }

        /// <summary>
        /// With bRotate false, only the degree is stored and the angle marks follow it. With true,
        /// the rotation is baked into the data, marks and regions are refreshed, and history is
        /// registered. A one-argument call binds to the CtrlRotate(double) overload below, because
        /// C# prefers the candidate that needs no default argument, so this version runs only with
        /// an explicit second argument.
        /// </summary>
        public void CtrlRotate(double dRotate, bool bRotate = false)
        {
            if (dataContext == null 
                || dataContext.lineData.subLines == null
                || dataContext.lineData.subLines.Count <= 0)
            {
                return;
            }

            dataContext.lineData.CtrlRotateDegree = dRotate;

            // We need do real rotate to subDataContext.
            if (!bRotate)
            {
                dataContext.lineData.RotateAngleMark(dRotate);
            }
            else
            {
                this.ControlCanvsClear();

                oldLd = dataContext.lineData.Clone();

                this.CtrlRotateBackProcess();
                
                dataContext.lineData.RefreshAllAngleAndFilledRegion();


                // Register history.
                RegisterDataHistory(oldLd, dataContext.lineData);
                oldLd = null;
            }
        }

        /// <summary>
        /// Second version, will return history and delay register.
        /// </summary>
        /// <param name="dRotate"></param>
        /// <returns></returns>
        public Tuple<string, string> CtrlRotate(double dRotate)
        {
            // Always bakes the rotation in, as the bool version does with true, but returns the
            // pair instead of raising it. Returns null without sub-lines.
            if (dataContext == null
                || dataContext.lineData.subLines == null
                || dataContext.lineData.subLines.Count <= 0)
            {
                return null;
            }

            dataContext.lineData.CtrlRotateDegree = dRotate;

            this.ControlCanvsClear();

            oldLd = dataContext.lineData.Clone();

            this.CtrlRotateBackProcess();


            dataContext.lineData.RefreshAllAngleAndFilledRegion();

            Tuple<string, string> history = ConvertDataHistory(oldLd, dataContext.lineData);

            oldLd = null;

            return history;
        }

        /// <summary>
        /// Only do following rotate, without history.
        /// </summary>
        /// <param name="dRotate"></param>
        public void CtrlOnlyRotate(double dRotate)
        {
            // A degree of 0 returns early, so that case neither stores the degree nor redraws
            // anything.
            if (dRotate == 0 || dataContext == null
                || dataContext.lineData.subLines == null
                || dataContext.lineData.subLines.Count <= 0)
            {
                return;
            }

            dataContext.lineData.CtrlRotateDegree = dRotate;

            this.ControlCanvsClear();

            this.CtrlRotateBackProcess();

            dataContext.lineData.RefreshAllAngleAndFilledRegion();
        
        }

        /// <summary>
        /// Hard cast: an argument that is not an SWLineEntity throws, while null is accepted. Only
        /// data and edit mode are bound; no visuals are built.
        /// </summary>
        public void Init(SWExtensionBase swExtension, EditMode mode = EditMode.Default)
        {
            Data = swExtension;
            this.DataContext = swExtension;
            this.dataContext = (SWLineEntity)swExtension;
            this.BorderThickness = new Thickness(0);

            this.Mode = mode;
        }

        public void Release()
        {
        }

        public void Redo(string newData)
        {
            // Undo and Redo share ExecuteHistory because each history string carries a complete
            // state to restore; which half the caller passes decides the direction. Empty strings
            // are ignored.
            if (String.IsNullOrEmpty(newData))
            {
                return;
            }
            
            // real processing.
            ExecuteHistory(newData);
        }

        public void Undo(string oldData)
        {
            if (String.IsNullOrEmpty(oldData))
            {
                return;
            }

            // real processing.
            ExecuteHistory(oldData);

        }

        public Size GetDefaultSize()
        {
            // Returns the control's explicit Width and Height, which WPF leaves as NaN when they
            // were never set.
            return new Size(this.Width, this.Height);
        }

        public string CheckCanSave()
        {
            return null;
        }

        public void ControlUnselected()
        {
            // Collapses the drag thumb so the canvas no longer starts drags, then clears the line
            // selection and its menu.
            this.linesegmentCanvas.Background = null;
            this.linesegmentCanvas.Focusable = false;
            this.linesegmentCanvas.Cursor = Cursors.Arrow;
            this.ctrl_thumb.Background = null;
            this.ctrl_thumb.Cursor = Cursors.Arrow;
            this.ctrl_thumb.Opacity = 0;

            this.ctrl_thumb.Visibility = Visibility.Collapsed;

            if (dataContext != null && dataContext.lineData != null)
            {
                PreRemoveLineMenu();
            }
        }

        public void ControlSelected()
        {
            // Sizes the thumb to the line canvas and makes its area draggable with a transparent
            // background.
            this.linesegmentCanvas.Background = Brushes.Transparent;
            this.linesegmentCanvas.Focusable = true;
            this.linesegmentCanvas.Cursor = Cursors.SizeAll;
            this.ctrl_thumb.Width = this.linesegmentCanvas.Width;
            this.ctrl_thumb.Height = this.linesegmentCanvas.Height;
            this.ctrl_thumb.Background = Brushes.Transparent;
            this.ctrl_thumb.Cursor = Cursors.SizeAll;
            this.ctrl_thumb.Opacity = 0.001;

            this.ctrl_thumb.Visibility = Visibility.Visible;

            if (!linesegmentCanvas.Children.Contains(ctrl_thumb))
            {
                // Inserting at index 0 puts the thumb before existing line visuals, so they draw
                // above it and stay clickable.
                linesegmentCanvas.Children.Insert(0, ctrl_thumb);
            }

            if (dataContext != null && dataContext.lineData != null)
            {
                PreRemoveLineMenu();
            }

        }

        public void UserControl_DeleteCurSelectedLine()
        {
            // Only sub-lines can be deleted; with the main line selected or nothing selected,
            // nothing happens.
            BaseLine bl = dataContext.lineData.GetCurSelectedLine();
            if (bl != null && bl.IsSubLine)
            {
                this.Menu_Delete_Click(null, null);
            }
        }

        /// <summary>
        /// Enters endpoint-adjust mode on a canvas supplied by the caller, whereas Menu_Edit_Click
        /// asks OnCtrlAdjustLines for it.
        /// </summary>
        public void ControlEditLines(Canvas canvas, bool bIsPlayMode)
        {
            this.subLineCanvas = canvas;
            dataContext.lineData.IsPlayMode = bIsPlayMode;

            this.PreRemoveLineMenu();
            this.controlMode = CtrlMode.MODE_ADJUST_SUBLINE;
            this.DoRealEditLines();
        }

        public void ControlEndEditLines()
        {
            // Closes an adjust session as a right-click would, then forces MODE_FOCUSED whatever
            // the mode was.
            if (controlMode == CtrlMode.MODE_ADJUST_SUBLINE)
            {
                this.AdjustSubLine_SubLineCanvas_MouseRightButtonDown(null, null);
            }

            this.controlMode = CtrlMode.MODE_FOCUSED;
        }

        public void ControlEndFillRegion()
        {
            // Closes a fill session as a click would, then forces MODE_FOCUSED.
            if (controlMode == CtrlMode.MODE_FILL_CLOSED_REGION)
            {
                this.FillClosedRegion_SubLineCanvas_MouseRightButtonDown(null, null);
            }

            this.controlMode = CtrlMode.MODE_FOCUSED;
        }

        public void ControlSetPos(Point pPos, double dRotate)
        {
            if (dataContext != null && dataContext.lineData != null)
            {
                dataContext.lineData.CtrlPos = pPos;
                dataContext.lineData.CtrlRotateDegree = dRotate;
            }
        }

        public void PrepareStartAdjustLineThickness()
        {
            // Opens the thickness bracket with a clone of the line that ChangeLineThickness will
            // change. EndAdjustLineThickness then registers the clone and the current line as one
            // history step.
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    bl = dataContext.lineData.mainLine;
                }

                oldLineForAdjustProperty = bl.Clone();
            }
        }

        public void EndAdjustLineThickness()
        {
            if (oldLineForAdjustProperty != null
                && dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    bl = dataContext.lineData.mainLine;
                }

                // Register history.
                RegisterLineHistory(oldLineForAdjustProperty, bl);
                oldLineForAdjustProperty = null;
            }
        }

        public void PrepareStartAdjustLineLength()
        {
            // Snapshot for length changes. It is taken only when the figure has more than one
            // line.
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.AllLines.Count > 1)
            {
                oldLd = dataContext.lineData.Clone();
            }
        }

        public void EndAdjustLineLength()
        {
            // Registers only if the prepare call left a snapshot, then clears it, so a second end
            // call registers nothing.
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.AllLines.Count > 1 && oldLd != null)
            {
                // Register history.
                RegisterDataHistory(oldLd, dataContext.lineData);
                oldLd = null;
            }
        }

        public void PrepareStartAdjustLineProperty()
        {
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    bl = dataContext.lineData.mainLine;
                }

                oldLineForAdjustProperty = bl.Clone();
            }
        }

        public Tuple<string, string> EndAdjustLineProperty()
        {
            // Returns the pair instead of raising it. Returns null when no prepare call preceded
            // it.
            if (oldLineForAdjustProperty != null
                && dataContext != null && dataContext.lineData != null && dataContext.lineData.mainLine != null)
            {
                BaseLine bl = dataContext.lineData.GetCurSelectedLine();
                if (bl == null)
                {
                    bl = dataContext.lineData.mainLine;
                }

                Tuple<string, string> history = ConvertLineHistory(oldLineForAdjustProperty, bl);
                oldLineForAdjustProperty = null;

                return history;
            }

            return null;
        }

        public void PrepareStartAdjustControlData()
        {
            // Same snapshot rule as PrepareStartAdjustLineLength, used when the host adjusts the
            // control's data directly.
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.AllLines.Count > 1)
            {
                oldLd = dataContext.lineData.Clone();
            }
        }

        public void EndAdjustControlData()
        {
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.AllLines.Count > 1 && oldLd != null)
            {
                // Register history.
                RegisterDataHistory(oldLd, dataContext.lineData);
                oldLd = null;
            }
        }

        public void PrepareStartManipulation()
        {
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.AllLines.Count > 1)
            {
                oldLd = dataContext.lineData.Clone();
            }
        }

        public Tuple<string, string> EndManipulation()
        {
            // Returns the whole-data pair of a manipulation instead of raising it. Returns null
            // without a snapshot from PrepareStartManipulation.
            if (dataContext != null && dataContext.lineData != null && dataContext.lineData.AllLines.Count > 1 && oldLd != null)
            {
                Tuple<string, string> history = ConvertDataHistory(oldLd, dataContext.lineData);
                oldLd = null;

                return history;
            }

            return null;
        }

        #endregion

        #region IDrawCanvas implementation.
        public event Action<IExtension, Rect> DrawCompleted;
        #endregion

        /// <summary>
        /// Commits a drawn line to both copies. The external copy gets a null canvas; the control
        /// copy gets the line canvas and returns the line object used for its intersection
        /// calculation. The rectangle takes the new bounds, and intersections are recomputed in
        /// both copies so later snapping sees the new crossings.
        /// </summary>
        private void CtrlAddLines(BaseLine subline)
        {
            // Make sure sub line canvas and control line canvas are consistent.
            subLineCanvasData.AddSublineCanvasDataToControlData(subline, null);

            // Real return line to caller.
            BaseLine newAddedSubLine = dataContext.lineData.AddSublineCanvasDataToControlData(subline, linesegmentCanvas);

            Rect rect = dataContext.lineData.GetLinesRect();

            dataContext.lineData.CalculateNewAddedLineIntersectionPoints(newAddedSubLine);

            ctrlRectangle.Width = rect.Width;
            ctrlRectangle.Height = rect.Height;
            Canvas.SetLeft(ctrlRectangle, rect.X);
            Canvas.SetTop(ctrlRectangle, rect.Y);

            subLineCanvasData.CalculateNewAddedLineIntersectionPoints(subline);
        }

        private void CtrlRotateBackProcess()
        {
            // Need rotate back old datas.
            dataContext.lineData.PreProcessControlRotateData(linesegmentCanvas);


            // Call back extern to adjust slide rect.
            if (dataContext.lineData.CtrlRotateDegree != 0
            && OnCtrlRotateBack != null)
            {
                Rect rect = dataContext.lineData.GetLinesRect();
                OnCtrlRotateBack(this, rect);

                dataContext.lineData.CtrlRotateDegree = 0;
            }

        }

        private void LinesegmentCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Console.WriteLine("Maybe start drag");

            // The pointer is stored in screen coordinates, and the mouse is captured so moves
            // outside the control still arrive. DragStarted receives zero offsets.
            dragStartPoint = this.PointToScreen(e.GetPosition(linesegmentCanvas));
            linesegmentCanvas.CaptureMouse();

            DragStartedEventArgs args = new DragStartedEventArgs(0, 0);
            if (DragStarted != null)
            {
                DragStarted(args);
            }
            e.Handled = true;
        }

        private void LinesegmentCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // NaN stops further moves from being treated as a drag until the next press.
            dragStartPoint = new Point(Double.NaN, Double.NaN);

            DragCompletedEventArgs args = new DragCompletedEventArgs(0, 0, false);

            linesegmentCanvas.ReleaseMouseCapture();

            if (DragCompleted != null)
            {
                DragCompleted(args);
            }
            e.Handled = true;
        }

        private void LinesegmentCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            double horizontalChange = 0;
            double verticalChange = 0;

            // Each move turns the screen-space difference from the last position into a delta,
            // adds it to CtrlPos and forwards it. Screen coordinates keep the delta independent of
            // the control moving under the pointer. For example, last (200,100) and now (205,97)
            // give (5,-3), which moves CtrlPos from (10,20) to (15,17).
            if (e.LeftButton == MouseButtonState.Pressed
                && !Double.IsNaN(dragStartPoint.X))
            {
                // 由屏幕鼠标得到的位置差值
                Point dragEndPoint = this.PointToScreen(e.GetPosition(linesegmentCanvas));
                horizontalChange = (dragEndPoint.X - dragStartPoint.X) * 1;
                verticalChange = (dragEndPoint.Y - dragStartPoint.Y) * 1;
                dragStartPoint = dragEndPoint;

                Point pCur = dataContext.lineData.CtrlPos;
                pCur.X += horizontalChange;
                pCur.Y += verticalChange;
                dataContext.lineData.CtrlPos = pCur;

                DragDeltaEventArgs dragArgs = new DragDeltaEventArgs(horizontalChange, verticalChange);
                if (DragDelta != null)
                {
                    DragDelta(dragArgs);
                }
                e.Handled = true;
            }
        }

        private void Menu_Delete_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the selected sub-line as one full-data history step. When no sub-line is
            // left, DrawCompleted receives a null sender to signal removal and the host receives
            // the main line through OnCtrlNoSubline. Only then is the main line cleared, since
            // that call reads it.
            BaseLine bl = dataContext.lineData.GetCurSelectedLine();
            if (bl != null && bl.IsSubLine)
            {
                oldLd = dataContext.lineData.Clone();

                dataContext.lineData.DataRemoveSubline(bl);

                // Calculate and notify caller that we are changed.
                Rect rect = GetRetRect();

                // Register history.
                RegisterDataHistory(oldLd, dataContext.lineData);

                if (dataContext.lineData.subLines == null
                    || dataContext.lineData.subLines.Count <= 0)
                {
                    // Means remove all from control.
                    if (DrawCompleted != null)
                    {
                        Rect rect2 = GetRetRect();
                        DrawCompleted(null, rect2);
                    }

                    processControlNosbuline();

                    dataContext.lineData.mainLine = null;

                    oldLd = null;
                }
                else
                {
                    if (DrawCompleted != null)
                    {
                        DrawCompleted(this, rect);
                    }
                }


                PreRemoveLineMenu();
            }
        }

        private void Menu_Edit_Click(object sender, RoutedEventArgs e)
        {
            // Starts adjust mode on the canvas returned by OnCtrlAdjustLines. Without a
            // subscriber, the command does nothing.
            if (OnCtrlAdjustLines != null)
            {
                subLineCanvas = OnCtrlAdjustLines();
                subLineCanvas.Cursor = Cursors.Arrow;

                PreRemoveLineMenu();
                controlMode = CtrlMode.MODE_ADJUST_SUBLINE;
                this.DoRealEditLines();
            }
        }

        private void Menu_Angle_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal dialog that works on lineData, then reports the current bounds through
            // DrawCompleted once it closes.
            AngleEdit angle = new AngleEdit(dataContext.lineData);
            angle.ShowDialog();

            Rect rect = GetRetRect();
            if (DrawCompleted != null)
            {
                DrawCompleted(this, rect);
            }

        }

        private void DoRealEditLines()
        {
            // Prepares endpoint adjusting: snapshot, rotate back, position, then a fresh external
            // copy. Both copies get the external canvas size before conversion. The control copy
            // draws on the line canvas, and the external copy draws on subLineCanvas using the
            // control copy's position and play flag. Handlers attached here are removed in
            // AdjustSubLine_SubLineCanvas_MouseRightButtonDown.
            subLineCanvas.Name = "edit_subline_canvas";

            oldLd = dataContext.lineData.Clone();

            this.CtrlRotateBackProcess();

            Rect rectClose = dataContext.lineData.GetLinesRect();

            string strExePath = Assembly.GetExecutingAssembly().Location;
            if (strExePath.Contains("SkyLine"))
            {
                Canvas.SetLeft(this, 0);
                Canvas.SetTop(this, 0);
            }
            else
            {
                Canvas.SetLeft(this, rectClose.X * (-1));
                Canvas.SetTop(this, rectClose.Y * (-1));
            }

            subLineCanvasData = dataContext.lineData.Clone();

            // Set rotate back first, because we will use control canvas's width to convert datas.
            dataContext.lineData.SublineCanvasSize = new Size(subLineCanvas.Width, subLineCanvas.Height);
            subLineCanvasData.SublineCanvasSize = new Size(subLineCanvas.Width, subLineCanvas.Height);

            ControlCanvsClear();
            dataContext.lineData.ConvertControlDataToSublineCanvasData(linesegmentCanvas, true, true);

            subLineCanvasData.CtrlPos = dataContext.lineData.CtrlPos;
            subLineCanvasData.IsPlayMode = dataContext.lineData.IsPlayMode;
            subLineCanvasData.ConvertControlDataToSublineCanvasData(subLineCanvas, true, false);

            // These handlers are added each time editing starts and removed when editing ends.
            subLineCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(AdjustSubLine_SubLineCanvas_MouseLeftButtonDown);
            subLineCanvas.MouseLeftButtonUp += new MouseButtonEventHandler(AdjustSubLine_SubLineCanvas_MouseLeftButtonUp);
            subLineCanvas.MouseRightButtonDown += new MouseButtonEventHandler(AdjustSubLine_SubLineCanvas_MouseRightButtonDown);

            subLineCanvas.MouseMove += new MouseEventHandler(AdjustSubLine_SubLineCanvas_MouseMove);
        }

        private Rect GetRetRect()
        {
            // Returns the bounds of all lines. As a side effect it moves this control back to 0,0
            // on its parent, undoing the negative offset set when drawing or editing began.
            Rect rect = dataContext.lineData.GetLinesRect();
            Canvas.SetLeft(this, 0);
            Canvas.SetTop(this, 0);

            System.Console.WriteLine("Return rect: x = {0}, y = {1}, width = {2}, height = {3}", rect.X.ToString(), rect.Y.ToString(), rect.Width.ToString(), rect.Height.ToString());
            return rect;
        }

        private void processControlNosbuline()
        {
            // Needs a non-null main line, so callers clear the main line only after this runs.
            if (OnCtrlNoSubline != null)
            {
                Point pStart = dataContext.lineData.mainLine.StartPoint;
                Point pEnd = dataContext.lineData.mainLine.EndPoint;
                OnCtrlNoSubline(pStart, pEnd, dataContext.lineData.mainLine.ThisLineType, dataContext.lineData.mainLine.ThisLineStyle, dataContext.lineData.mainLine.LineBrush, dataContext.lineData.mainLine.LineThick);
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
        }

        #region real mouse event processing.
        private void DrawingSubLine_SubLineCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ends a drawing session by removing the preview line and everything on the external
            // canvas. With committed lines, the data is converted back and the bounds reported;
            // their history was already raised line by line. Otherwise the data is converted back,
            // a snapshot of a rotated figure is registered because editing rotated it back, and
            // bounds are reported with null as sender when fewer than two lines remain. Both
            // branches run only when DrawCompleted has a subscriber.
            if (curDrawingLine != null )
            {
                curDrawingLine.RemoveLine();
                curDrawingLine = null;
            }


            subLineCanvas.Children.Clear();

            if (DrawCompleted != null && newAddSubLines.Count > 0)
            {
                dataContext.lineData.ConvertSublineCavnasDataToControlData(linesegmentCanvas, true);

                Rect rect3 = GetRetRect();

                subLineCanvasData = null;
                DrawCompleted(this, rect3);
            }
            else if (DrawCompleted != null)
            {
                // 没有新增就用就缓存完成，用老数据
                dataContext.lineData.ConvertSublineCavnasDataToControlData(linesegmentCanvas, true);

                Rect rect = GetRetRect();

                if (oldLd != null && oldLd.CtrlRotateDegree != 0)
                {
                    // 有旋转修改， register history.
                    RegisterDataHistory(oldLd, dataContext.lineData);
                    oldLd = null;
                }

                if (dataContext.lineData != null && dataContext.lineData.AllLines.Count >= 2)
                {
                    DrawCompleted(this, rect);
                }
                else
                {
                    DrawCompleted(null, rect);
                }

                // With fewer than two lines only the main line is left, so the host is told to
                // replace the figure, and the main line is dropped after being read.
                if (dataContext.lineData != null && dataContext.lineData.AllLines.Count < 2)
                {
                    // All data cleared, the control should be removed.
                    processControlNosbuline();

                    dataContext.lineData.mainLine = null;
                }

            }

            newAddSubLines.Clear();

            subLineCanvas.MouseLeftButtonDown -= DrawingSubLine_SubLineCanvas_MouseLeftButtonDown;
            subLineCanvas.MouseLeftButtonUp -= DrawingSubLine_SubLineCanvas_MouseLeftButtonUp;
            subLineCanvas.MouseMove -= DrawingSubLine_SubLineCanvas_MouseMove;
            subLineCanvas.MouseRightButtonDown -= DrawingSubLine_SubLineCanvas_MouseRightButtonDown;

            controlMode = CtrlMode.MODE_FOCUSED;

            // e is null when this handler is called from EndSublineDraw.
            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void DrawingSubLine_SubLineCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Two-click drawing. The first click creates a sub-line preview starting at the click
            // point, or at a nearby closing point. The second click fixes the end; a line longer
            // than dminLineLength is committed, marks and regions are refreshed, and one history
            // step is raised. The preview itself is always removed, since the committed copy lives
            // in the data.
            if (curDrawingLine == null)
            {
                curDrawingLine = new BaseLine();
                curDrawingLine.LineCanvas = subLineCanvas;
                curDrawingLine.IsSubLine = true;
                curDrawingLine.ThisLineType = LineType.TypeThird;
                
                // 如果距离很近， 以闭合点计算， 为了代码的容错性
                Point pStart = subLineCanvasData.GetForClosedStartPoint(e.GetPosition(subLineCanvas));

                curDrawingLine.DrawLine(pStart, false, subLineCanvasData.AllLines, true, false, false);
            }
            else
            {
                curDrawingLine.DrawLine(e.GetPosition(subLineCanvas), true, subLineCanvasData.AllLines, true, false, false);

                if (curDrawingLine.thisLine != null)
                {
                    if (curDrawingLine.LineLength > dminLineLength)
                    {
                        newAddSubLines.Add(curDrawingLine);
                        CtrlAddLines(curDrawingLine);
                        dataContext.lineData.RefreshAllAngleAndFilledRegion();

                        // Register each added line as its own history step, so that undo can revert
                        // the added lines one by one instead of all or nothing.
                        LineDatas ldTemp = dataContext.lineData.Clone();
                        // The clone is converted to control coordinates without changing lineData
                        // itself, and it becomes oldLd, the old half of the next line's step.
                        ldTemp.ConvertSublineCavnasDataToControlData(linesegmentCanvas, false);
                        RegisterDataHistory(oldLd, ldTemp);
                        oldLd = ldTemp;
                    }

                    curDrawingLine.RemoveLine();

                }

                curDrawingLine = null;
            }
            e.Handled = true;
        }

        private void DrawingSubLine_SubLineCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 支持按下鼠标直接拖动
            if (curDrawingLine != null
                && !Double.IsNaN(curDrawingLine.EndPoint.X)
                && !Double.IsNaN(curDrawingLine.EndPoint.Y)
                && curDrawingLine.LineLength > dminLineLength)
            {
                DrawingSubLine_SubLineCanvas_MouseLeftButtonDown(sender, e);
            }
        }

        private void DrawingSubLine_SubLineCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // With a preview, its free end follows the pointer. Without one, closing points near
            // the pointer are searched and marked on the external canvas so the next click can
            // snap. subLineCanvasData is null after a session that committed lines, hence the
            // check.
            if (curDrawingLine != null)
            {
                curDrawingLine.DrawLine(e.GetPosition(subLineCanvas), false, subLineCanvasData.AllLines, true, false, false);
                e.Handled = true;
            }
            else
            {
                if (subLineCanvasData != null)
                {
                    subLineCanvasData.SearchForClosedPoint(e.GetPosition(subLineCanvas), subLineCanvas);
                }
            }
        }

        private void AdjustSubLine_SubLineCanvas_MouseMove(object sender, MouseEventArgs e)
        {

            // Moves the grabbed endpoint while the left button is down. The snapping flag was
            // fixed at mouse down, so the line cannot newly attach to or detach from a closing
            // point during the drag.
            if (e.LeftButton == MouseButtonState.Pressed && curDrawingLine != null)
            {
                // 注意： 我们要框内调整， 不要进入或者脱离闭合点进行辅助操作了。（所以之前保证MouseLeftButtonDown情况下调整线段闭合与否， 下面都不该动态改变它）
                curDrawingLine.DrawLine(e.GetPosition(subLineCanvas), false, subLineCanvasData.AllLines, lineAdjustPointIsEnd, true, dataContext.lineData.IsPlayMode);

            }
        }

        private void AdjustSubLine_SubLineCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 直接结束方法体
            EndLineAdjust(e);

            subLineCanvas.MouseLeftButtonDown -= AdjustSubLine_SubLineCanvas_MouseLeftButtonDown;
            subLineCanvas.MouseLeftButtonUp -= AdjustSubLine_SubLineCanvas_MouseLeftButtonUp;
            subLineCanvas.MouseRightButtonDown -= AdjustSubLine_SubLineCanvas_MouseRightButtonDown;
            subLineCanvas.MouseMove -= AdjustSubLine_SubLineCanvas_MouseMove;

            ControlCanvsClear();
            dataContext.lineData.ConvertSublineCavnasDataToControlData(linesegmentCanvas, true);

            if (DrawCompleted != null)
            {
                Rect rect = GetRetRect();
                DrawCompleted(this, rect);
            }

            oldLd = null;

            controlMode = CtrlMode.MODE_FOCUSED;

            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void AdjustSubLine_SubLineCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release finishes one endpoint drag but keeps the session open for other handles.
            if (controlMode == CtrlMode.MODE_ADJUST_SUBLINE)
            {
                EndLineAdjust(e);
            }

            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void EndLineAdjust(MouseButtonEventArgs e)
        {
            // Applies the final endpoint, then makes a clone of the external copy the control's
            // data. The play flag is carried over, callbacks are wired to the new object, and the
            // data is converted to control coordinates. History is raised only when a handle was
            // dragged and a snapshot exists; the snapshot then becomes the current data, so each
            // drag is its own step. While a line is being adjusted, e must be non-null because its
            // position is read.
            if (curDrawingLine != null)
            {
                curDrawingLine.DrawLine(e.GetPosition(subLineCanvas), true, subLineCanvasData.AllLines, lineAdjustPointIsEnd, dataContext.lineData.IsPlayMode, false);
                curDrawingLine.DrawLineAdjust(false, dataContext.lineData.IsPlayMode);
            }
            subLineCanvasData.ShowAllLines(false);

            bool bIsPlayMode = dataContext.lineData.IsPlayMode;
            dataContext.lineData = subLineCanvasData.Clone();
            dataContext.lineData.IsPlayMode = bIsPlayMode;

            dataContext.lineData.OnCtrlLineSelectedChanged = this.OnCtrlLineSelectedChangedProcess;
            dataContext.lineData.OnCtrlAngleMarked = this.OnCtrlAngleMarkedProcess;
            dataContext.lineData.OnCtrlFilledRegionMarked = this.OnCtrlFilledRegionMarkedProcess;
            dataContext.lineData.OnCtrlLineRotated = this.OnCtrlLineRotatedProcess;

            dataContext.lineData.ConvertSublineCavnasDataToControlData(linesegmentCanvas, true);


            ControlCanvsClear();

            if (oldLd != null && curDrawingLine != null)
            {
                // 用户调整， register history.
                RegisterDataHistory(oldLd, dataContext.lineData);
                oldLd = dataContext.lineData.Clone();
            }

            // Converted back to external-canvas form so editing can continue with fresh handles.
            dataContext.lineData.ConvertControlDataToSublineCanvasData(linesegmentCanvas, true, true);

            curDrawingLine = null;
        }

        private void AdjustSubLine_SubLineCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on a handle ellipse picks its line through the ellipse's DataContext.
            // Comparing the ellipse Tag with EndPointKey decides which end moves. A click outside
            // the figure bounds ends adjust mode, and a click inside that misses a handle is
            // swallowed.
            Ellipse ellipse = e.Source as Ellipse;
            if (ellipse != null)
            {
                ControlCanvsClear();
                subLineCanvasData.ShowAllLines(true);

                curDrawingLine = ellipse.DataContext as BaseLine;
                lineAdjustPointIsEnd = curDrawingLine.EndPointKey.Equals(ellipse.Tag as string);

                e.Handled = true;
            }
            else
            {
                // 注意， 如果起始就在框外（先点击本canvas外）， 也会收到这个消息， 处理
                // 如果直接结束编辑
                Rect rect = dataContext.lineData.GetLinesRect();
                Point p = e.GetPosition(subLineCanvas);
                // With bounds (0,0,100,50), a click at (120,10) ends editing, while one at (50,10)
                // does not.
                if ( (p.X < rect.X) || (p.Y < rect.Y ) || ( p.X > rect.X + rect.Width ) || (p.Y > rect.Y + rect.Height ) )
                {
                    this.AdjustSubLine_SubLineCanvas_MouseRightButtonDown(null, e);
                }

                e.Handled = true;
            }
        }

        private void FillClosedRegion_SublineCanvasMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left click in fill mode ends the session the same way a right click does.
            FillClosedRegion_SubLineCanvas_MouseRightButtonDown(sender, e);
        }

        private void FillClosedRegion_SubLineCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Bounds are read first, which also resets this control's position. Then the external
            // canvas is emptied, removing rectangle and overlay, its handlers are removed, the
            // region session is closed in the data, and the bounds are reported.
            Rect rect = GetRetRect();

            subLineCanvas.Children.Clear();

            subLineCanvas.MouseLeftButtonDown -= FillClosedRegion_SublineCanvasMouseLeftButtonDown;
            subLineCanvas.MouseRightButtonDown -= FillClosedRegion_SubLineCanvas_MouseRightButtonDown;

            controlMode = CtrlMode.MODE_FOCUSED;

            dataContext.lineData.EndFilledRegionProcess();

            if (DrawCompleted != null)
            {
                DrawCompleted(this, rect);
            }

            if (e != null)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region Event process. For CanvasControl object.
        private void LinesegmentCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void OnCtrlLineSelectedChangedProcess(BaseLine bl, bool bSelected)
        {
            // Selecting a sub-line shows menu item 0 and hides item 2; selecting the main line
            // does the reverse, and item 1 is left as it is. Deselecting detaches the menu. The
            // host is notified in every case.
            if (bSelected)
            {
                if (bl.IsSubLine)
                {
                    linesegmentCanvas.ContextMenu = lineMenu;
                    MenuItem item = lineMenu.Items[2] as MenuItem;
                    item.Visibility = Visibility.Collapsed;

                    item = lineMenu.Items[0] as MenuItem;
                    item.Visibility = Visibility.Visible;
                }
                else
                {
                    linesegmentCanvas.ContextMenu = lineMenu;
                    MenuItem item = lineMenu.Items[0] as MenuItem;
                    item.Visibility = Visibility.Collapsed;
                    
                    item = lineMenu.Items[2] as MenuItem;
                    item.Visibility = Visibility.Visible;

                }
            }
            else
            {
                linesegmentCanvas.ContextMenu = null;
            }

            if (OnCtrlLineSelected != null)
            {
                OnCtrlLineSelected(bSelected);
            }
        }

        private void OnCtrlAngleMarkedProcess(Angle angleOld, Angle angleNew)
        {
            // Register history.
            RegisterAngleHistory(angleOld, angleNew);
        }

        private void OnCtrlFilledRegionMarkedProcess(FilledRegion frOld, FilledRegion frNew)
        {
            // Register history.
            RegisterFillHistory(frOld, frNew);
        }

        private void OnCtrlLineRotatedProcess(LineDatas ldOld, LineDatas ldNew)
        {
            // Register history.
            RegisterDataHistory(ldOld, ldNew);
        }
        #endregion

        #region Register Or execute or Undo-redo.
        private void RegisterLineHistory(BaseLine blOld, BaseLine blNew)
        {
            // Each half is the key, "!", and the JSON of the object, for example "baseline!"
            // followed by the serialized old line. Register variants raise both strings through
            // DataChanged; Convert variants return them as a tuple.
            string strKeyValOld = szHistoryLineKey + "!" + JsonHelper.ToJson<BaseLine>(blOld);
            string strKeyValNew = szHistoryLineKey + "!" + JsonHelper.ToJson<BaseLine>(blNew);

            if (DataChanged != null)
            {
                DataChanged(strKeyValOld, strKeyValNew);
            }
        }

        private Tuple<string, string> ConvertLineHistory(BaseLine blOld, BaseLine blNew)
        {
            string strKeyValOld = szHistoryLineKey + "!" + JsonHelper.ToJson<BaseLine>(blOld);
            string strKeyValNew = szHistoryLineKey + "!" + JsonHelper.ToJson<BaseLine>(blNew);

            Tuple<string, string> history = new Tuple<string, string>(strKeyValOld, strKeyValNew);

            return history;
        }

        private void RegisterAngleHistory(Angle angleOld, Angle angleNew)
        {
            string strKeyValOld = szHistoryAngleKey + "!" + JsonHelper.ToJson<Angle>(angleOld);
            string strKeyValNew = szHistoryAngleKey + "!" + JsonHelper.ToJson<Angle>(angleNew);

            if (DataChanged != null)
            {
                DataChanged(strKeyValOld, strKeyValNew);
            }
        }

        private Tuple<string, string> ConvertAngleHistory(Angle angleOld, Angle angleNew)
        {
            string strKeyValOld = szHistoryAngleKey + "!" + JsonHelper.ToJson<Angle>(angleOld);
            string strKeyValNew = szHistoryAngleKey + "!" + JsonHelper.ToJson<Angle>(angleNew);

            Tuple<string, string> history = new Tuple<string, string>(strKeyValOld, strKeyValNew);

            return history;
        }

        private void RegisterFillHistory(FilledRegion frOld, FilledRegion frNew)
        {
            string strKeyValOld = szHistoryFillKey + "!" + JsonHelper.ToJson<FilledRegion>(frOld);
            string strKeyValNew = szHistoryFillKey + "!" + JsonHelper.ToJson<FilledRegion>(frNew);

            if (DataChanged != null)
            {
                DataChanged(strKeyValOld, strKeyValNew);
            }
        }

        private Tuple<string, string> ConvertFillHistory(FilledRegion frOld, FilledRegion frNew)
        {
            string strKeyValOld = szHistoryFillKey + "!" + JsonHelper.ToJson<FilledRegion>(frOld);
            string strKeyValNew = szHistoryFillKey + "!" + JsonHelper.ToJson<FilledRegion>(frNew);

            Tuple<string, string> history = new Tuple<string, string>(strKeyValOld, strKeyValNew);

            return history;
        }

        /// <summary>
        /// Register line datas change.
        /// </summary>
        /// <param name="dataOld"></param>
        /// <param name="dataNew"></param>
        private void RegisterDataHistory(LineDatas dataOld, LineDatas dataNew)
        {
            // A LineDatas entry restores the whole figure, whereas line, angle and fill entries
            // update a single item.
            string strKeyValOld = szHistoryDatasKey + "!" + JsonHelper.ToJson<LineDatas>(dataOld);
            string strKeyValNew = szHistoryDatasKey + "!" + JsonHelper.ToJson<LineDatas>(dataNew);

            if (DataChanged != null)
            {
                DataChanged(strKeyValOld, strKeyValNew);
            }
        }

        private Tuple<string, string> ConvertDataHistory(LineDatas dataOld, LineDatas dataNew)
        {
            string strKeyValOld = szHistoryDatasKey + "!" + JsonHelper.ToJson<LineDatas>(dataOld);
            string strKeyValNew = szHistoryDatasKey + "!" + JsonHelper.ToJson<LineDatas>(dataNew);

            Tuple<string, string> history = new Tuple<string, string>(strKeyValOld, strKeyValNew);

            return history;
        }

        /// <summary>
        /// Real execute redo or undo operations.
        /// </summary>
        /// <param name="szJson"></param>
        private void ExecuteHistory(string szJson)
        {
            // Only a string that splits into exactly two parts is applied, so the JSON part must
            // contain no "!". Any other string returns before OnCtrlRedoUndoEndEvent is raised.
            string[] szSplits = szJson.Split('!');
            if (szSplits.GetLength(0) != 2)
            {
                return;
            }

            string szKeyName = szSplits[0];
            string szRealJson = szSplits[1];

            switch (szKeyName)
            {
                case szHistoryLineKey:
                    ExecuteLineHistory(szRealJson);
                    break;
                case szHistoryAngleKey:
                    ExecuteAngleHistory(szRealJson);
                    break;
                case szHistoryFillKey:
                    ExecuteFillHistory(szRealJson);
                    break;
                case szHistoryDatasKey:
                    ExecuteDataHistory(szRealJson);
                    break;
                default:
                    break;
            }

            if ( OnCtrlRedoUndoEndEvent != null )
            {
                OnCtrlRedoUndoEndEvent();
            }
        }

        private void ExecuteLineHistory(string baseLineJson)
        {
            // Line, angle and fill entries update one item in lineData from the deserialized copy.
            // They need dataContext and lineData set.
            BaseLine bl = JsonHelper.ToObject<BaseLine>(baseLineJson);

            dataContext.lineData.UpdateLine(bl);
        }

        private void ExecuteAngleHistory(string angleJson)
        {
            Angle angle = JsonHelper.ToObject<Angle>(angleJson);

            dataContext.lineData.UpdateAngle(angle);
        }

        private void ExecuteFillHistory(string frJson)
        {
            FilledRegion fr = JsonHelper.ToObject<FilledRegion>(frJson);

            dataContext.lineData.UpdateFilledRegion(fr);
        }

        private void ExecuteDataHistory(string dataJson)
        {
             // Replaces the whole lineData after clearing the canvas. A null result reports
             // removal with an empty rect. One line or fewer reports removal with the bounds and
             // hands the main line to the host. Otherwise callbacks and menu are rewired to the
             // new object, the visuals are rebuilt and the bounds are reported.
             LineDatas data = JsonHelper.ToObject<LineDatas>(dataJson);

             this.ControlCanvsClear();

             if (dataContext == null)
             {
                 return;
             }

             dataContext.lineData = data;

             if (dataContext.lineData == null)
             {
                 // 画布清除了
                 if ( DrawCompleted != null )
                 {
                     DrawCompleted(null, default(Rect));
                 }
             }
             else if (dataContext.lineData.AllLines.Count <= 1)
             {
                 // 画布清除了
                 if (DrawCompleted != null)
                 {
                     Rect rect = GetRetRect();
                     DrawCompleted(null, rect);
                 }

                 processControlNosbuline();
             }
             else
             {
                 dataContext.lineData.OnCtrlLineSelectedChanged = this.OnCtrlLineSelectedChangedProcess;
                 dataContext.lineData.OnCtrlAngleMarked = this.OnCtrlAngleMarkedProcess;
                 dataContext.lineData.OnCtrlFilledRegionMarked = this.OnCtrlFilledRegionMarkedProcess;
                 dataContext.lineData.OnCtrlLineRotated = this.OnCtrlLineRotatedProcess;


                 lineMenu = (ContextMenu)this.FindResource("sublineContextMenu");
                 lineMenu.Visibility = Visibility.Visible;

                 this.controlMode = CtrlMode.MODE_FOCUSED;

                 dataContext.lineData.InitControlLines(linesegmentCanvas);

                 if (DrawCompleted != null)
                 {
                     Rect rect = GetRetRect();
                     DrawCompleted(this, rect);
                 }
             }
         }
        #endregion

        #region Control interface implementation.
        private void DragThumb_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            // 处理左键了开始事件
            DragStarted?.Invoke(e);
        }

        private void DragThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // The thumb's delta is added to CtrlPos and passed on unchanged; rotatedPoint holds
            // the same values as the event.
            Point pCur = dataContext.lineData.CtrlPos;
            Point rotatedPoint = new Point(e.HorizontalChange, e.VerticalChange);

            dataContext.lineData.CtrlPos = new Point(pCur.X + rotatedPoint.X, pCur.Y + rotatedPoint.Y);

            DragDeltaEventArgs args = new DragDeltaEventArgs(rotatedPoint.X, rotatedPoint.Y);

            System.Console.WriteLine("Drag delta: org: x: {0}, y: {1}, rotate: x: {2}, y: {3}", e.HorizontalChange.ToString(), e.VerticalChange.ToString(), rotatedPoint.X.ToString(), rotatedPoint.Y.ToString());

            DragDelta?.Invoke(args);
        }

        private void DragThumb_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            DragCompleted?.Invoke(e);
        }
        #endregion

        private void ControlCanvsClear()
        {
            // Empties the line canvas but re-adds the drag thumb when it was there, so clearing
            // the lines never removes the drag area.
            if (linesegmentCanvas.Children.Contains(ctrl_thumb))
            {
                linesegmentCanvas.Children.Clear();
                linesegmentCanvas.Children.Add(ctrl_thumb);
            }
            else
            {
                linesegmentCanvas.Children.Clear();
            }
        }

        private void PreRemoveLineMenu()
        {
            // Unselects any line and removes the context menu. Needs dataContext and lineData set.
            dataContext.lineData.UnselectLine();
            linesegmentCanvas.ContextMenu = null;
        }
    }
}
