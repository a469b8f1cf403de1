/*
 * Hosts a writing page (pageContainer) in a movable, resizable overlay and swaps tool layers in
 * extendContainer: selection, pencil or soft-pen writing, point erasing and circle erasing. Each
 * mode method first calls Release to empty extendContainer and detach the previous tool's
 * handlers, then builds and wires the new layer. Finished strokes are added to the page and
 * reported through AddPenStrokeHistory. Point-erase gestures are bracketed by
 * EraseStrokeHistoryBegin and EraseStrokeHistoryEnd and forwarded to one shared PointEraseCore.
 * Circle erasing reports the affected StrokeItems before deleting them by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using TalmeRen.Enumerates;
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.Ink;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.WritingPaper.EraseCore;
using TalmeRen.Entity.Elements;

namespace TalmeRen.WritingPaper.UserControls
{
    /// <summary>
    /// CurtainPaper.xaml 的交互逻辑
    /// </summary>
    public partial class CurtainPaper : UserControl
    {
        public SWCurtain SWCurtainModel { get; set; }
        /// <summary>
        /// Kept after Release so a later Release can still detach its handlers; unsubscribing a
        /// handler that is no longer attached is a no-op.
        /// </summary>
        private PenCanvas penCanvas;
        private PointEraserCanvas pointEraserCanvas;//点擦除
        /// <summary>
        /// Created on the first erase start and then reused for every later erase gesture,
        /// whichever canvas raised it.
        /// </summary>
        private PointEraseCore eraserCore;//点擦除
        public double X
        {
            get
            {
                // Canvas.GetLeft returns NaN when no Left has been set, so the getter reports 0
                // instead; this keeps the arithmetic in ResizeThumb_DragDelta from turning into
                // NaN.
                double left = Canvas.GetLeft(this);
                if (!double.IsNaN(left))
                {
                    return left;
                }

                return 0.0;
            }
            set
            {
                Canvas.SetLeft(this, value);
            }
        }

        public double Y
        {
            get
            {
                // Same NaN-to-0 rule as X, for Canvas.Top.
                double top = Canvas.GetTop(this);
                if (!double.IsNaN(top))
                {
                    return top;
                }

                return 0.0;
            }
            set
            {
                Canvas.SetTop(this, value);
            }
        }

        /// <summary>
        ///  关闭窗口操作
        /// </summary>
        public Action CloseAction { get; set; }
        /// <summary>
        /// 开始拖动
        /// </summary>
        public Action DragStartedAction { get; set; }
        /// <summary>
        /// 拖动结束
        /// </summary>
        public Action DragOverAction { get; set; }
        /// <summary>
        /// 添加笔迹到历史记录
        /// </summary>
        public Action<StrokeItem> AddPenStrokeHistory { get; set; }
        /// <summary>
        /// 删除笔迹到历史记录
        /// </summary>
        public Action<StrokeItem> RemovePenStrokeHistory { get; set; }
        /// <summary>
        /// 擦除笔迹到历史记录
        /// </summary>
        public Action<StrokeElement, List<IEraser>> EraseStrokeHistory { get; set; }

        /// <summary>
        /// 擦除笔迹开始
        /// </summary>
        public Action EraseStrokeHistoryBegin { get; set; }
        /// <summary>
        /// 擦除笔迹结束
        /// </summary>
        public Action EraseStrokeHistoryEnd { get; set; }

        /// <summary>
        /// 当前Page/Canvas
        /// </summary>
        public PaperCanvas CurtainCanvasPaper { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CurtainPaper() : base()
        {
            InitializeComponent();
            CurtainCanvasPaper = pageContainer;
            // Loaded runs SelectMode, so a new panel starts with no tool layer and the move thumb
            // shown.
            this.Loaded += ScratchPaperUserControl_Loaded;
            // The model becomes the DataContext for the XAML bindings; this constructor always
            // builds a fresh SWCurtain, while the other one takes a caller-supplied model.
            this.DataContext = SWCurtainModel = new SWCurtain();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CurtainPaper(SWCurtain paremCurtain) : base()
        {
            InitializeComponent();
            CurtainCanvasPaper = pageContainer;
            this.Loaded += ScratchPaperUserControl_Loaded;
            this.DataContext = SWCurtainModel = paremCurtain;
        }

        private void ScratchPaperUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SelectMode();
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (CloseAction != null)
            {
                CloseAction();
            }
        }

        /// <summary>
        /// init peninformation
        /// </summary>
        private void InitWritingCanvas(double penSize, Color penColor, SWOperationType type)
        {
            // Clears any previous tool layer and its handlers before the new PenCanvas is added,
            // so only one tool receives input at a time.
            Release(true, true);

            // The Writing, WritingStarted and WritingVerified handlers have empty bodies. Only
            // ColletedStroke and the erase events reach the page or the history.
            extendContainer.Children.Add(penCanvas = new PenCanvas(penSize, penColor, type));
            this.penCanvas.ChangeToEraser += PenCanvas_ChangeToEraser;
            this.penCanvas.WritingStarted += PenCanvas_WritingStarted;
            this.penCanvas.WritingVerified += PenCanvas_WritingVerified;
            this.penCanvas.Writing += PenCanvas_Writing;
            this.penCanvas.ColletedStroke += PenCanvas_ColletedStroke;

            this.penCanvas.EraseStarted += PenCanvas_EraseStarted;
            this.penCanvas.Eraseing += PenCanvas_Eraseing;
            this.penCanvas.EraseEnd += PenCanvas_EraseEnd;
            this.penCanvas.EraserChanged += PenCanvas_EraserChanged;
        }

        /// <summary>
        ///此方法用于橡皮擦类型为橡皮擦边缘区域擦除时触发
        /// </summary>
        private void PenCanvas_EraserChanged(object sender, EraserHandleEventArgs e)
        {
            if (eraserCore != null)
            {
                // Only forwarded when an erase session has already created the core; before the
                // first EraseStarted these calls are dropped.
                eraserCore.OnEraseChanged(e);
            }
        }

        private void PenCanvas_EraseEnd(object sender, EraserHandleEventArgs e)
        {
            // The pen canvas's own end comes from the palm eraser ring that ChangeToEraser hooked.
            (sender as EraserCanvas).UnhookStylus(this.extendContainer);
            // Ends the core's session before EraseStrokeHistoryEnd closes the history group, so
            // anything the core reports lands inside that group.
            if (eraserCore != null)
            {
                eraserCore.OnEraseEnd(e);
            }
            EraseStrokeHistoryEnd?.Invoke();
        }

        private void PenCanvas_Eraseing(object sender, EraserHandleEventArgs e)
        {
            if (eraserCore != null)
            {
                eraserCore.OnEraseing(e);
            }
        }

        private void PenCanvas_EraseStarted(object sender, EraserHandleEventArgs e)
        {
            // Opens the history group before the core starts, matching EraseStrokeHistoryEnd in
            // the end handlers.
            EraseStrokeHistoryBegin?.Invoke();

            if (eraserCore == null)
            {
                eraserCore = new PointEraseCore { EraseStrokeHistory = EraseStrokeHistory };
            }
            // Set on every start, not only at creation, so the reused core always works on this
            // panel's current page.
            eraserCore.SetErasePage(CurtainCanvasPaper);
            eraserCore.OnEraseStarted(e);
        }


        private void PenCanvas_ColletedStroke(object sender, StylusHandleEventArgs e)
        {
            // The page turns the collected stroke into a StrokeItem child, and that item, not the
            // raw stroke, is what history receives.
            var interAt = CurtainCanvasPaper.AddStrokeElement(e.PenStroke);
            AddPenStrokeHistory(interAt);
        }

        private void PenCanvas_Writing(object sender, StylusHandleEventArgs e)
        {

        }

        private void PenCanvas_WritingVerified(object sender, StylusHandleEventArgs e)
        {

        }

        private void PenCanvas_WritingStarted(object sender, StylusHandleEventArgs e)
        {

        }

        private void PenCanvas_ChangeToEraser(object sender, StylusHandleEventArgs e)
        {
            (e.Obj as EraserCanvas).HookStylus(this.extendContainer);
        }

        /// <summary>
        /// 完成橡皮操作后处理
        /// </summary>
        private void pointEraserCanvas_EraseEnd(object sender, EraserHandleEventArgs e)
        {
            // These four removals undo the subscriptions made by HookInput in InitPointEraser.
            var eraser = sender as EraserCanvas;
            this.extendContainer.PreviewStylusDown -= eraser.OnStylusDown;
            this.extendContainer.PreviewStylusMove -= eraser.OnStylusMove;
            this.extendContainer.PreviewStylusUp -= eraser.OnStylusUp;
            this.extendContainer.StylusLeave -= eraser.OnStylusLeave;

            eraserCore?.OnEraseEnd(e);
            EraseStrokeHistoryEnd?.Invoke();
        }

        /// <summary>
        /// 点橡皮：擦除经 eraserCore 作用于本页，笔的四个事件在一次擦除结束时解除
        /// </summary>
        private void InitPointEraser()
        {
            Release(true, true);
            // The eraser footprint is fixed at 50 by 85.
            this.extendContainer.Children.Add(pointEraserCanvas = new PointEraserCanvas(new EraserInfo { Width = 50, Height = 85 }));
            this.pointEraserCanvas.EraseStarted += PenCanvas_EraseStarted;
            this.pointEraserCanvas.Eraseing += PenCanvas_Eraseing;
            this.pointEraserCanvas.EraseEnd += pointEraserCanvas_EraseEnd;
            this.pointEraserCanvas.EraserChanged += PenCanvas_EraserChanged;
            // Stylus input is taken from extendContainer, the same panel that hosts the eraser
            // layer.
            this.pointEraserCanvas.HookInput(this.extendContainer);
        }

        /// <summary>
        /// 清理插件面板，并解除书写画布和点橡皮的事件
        /// </summary>
        private void Release(bool isHitTest = true, bool isClearSelection = true)
        {
            // Removing the children takes the old tool layer off screen. The event detaching below
            // is what stops the old tool's callbacks.
            this.extendContainer.Children.Clear();
            // Every caller passes true, so the layer always stays hit-testable.
            this.extendContainer.IsHitTestVisible = isHitTest;

            if (penCanvas != null)
            {
                this.penCanvas.ChangeToEraser -= PenCanvas_ChangeToEraser;
                this.penCanvas.WritingStarted -= PenCanvas_WritingStarted;
                this.penCanvas.WritingVerified -= PenCanvas_WritingVerified;
                this.penCanvas.Writing -= PenCanvas_Writing;
                this.penCanvas.ColletedStroke -= PenCanvas_ColletedStroke;
                this.penCanvas.EraseStarted -= PenCanvas_EraseStarted;
                this.penCanvas.Eraseing -= PenCanvas_Eraseing;
                this.penCanvas.EraseEnd -= PenCanvas_EraseEnd;
                this.penCanvas.EraserChanged -= PenCanvas_EraserChanged;
            }

            if (pointEraserCanvas != null)
            {
                this.pointEraserCanvas.EraseStarted -= PenCanvas_EraseStarted;
                this.pointEraserCanvas.Eraseing -= PenCanvas_Eraseing;
                this.pointEraserCanvas.EraseEnd -= pointEraserCanvas_EraseEnd;
                this.pointEraserCanvas.EraserChanged -= PenCanvas_EraserChanged;
                this.pointEraserCanvas.UnhookStylus(this.extendContainer);
            }
        }

        private void InitCircleEraser()
        {
            Release(true, true);
            // The circle eraser is given the page directly and reports finished selections only
            // through EraseEnd.
            var eraser = new CircleEraseCanvas(CurtainCanvasPaper);
            eraser.EraseEnd += CircleErase_EraseEnd;
            this.extendContainer.Children.Add(eraser);
        }

        private void CircleErase_EraseEnd(object sender, object e)
        {
            // The event payload is treated as the list of stroke IDs that the circle selection
            // covered.
            var eraserList = e as List<Guid>;
            //添加历史记录
            var strList = CurtainCanvasPaper.Children.OfType<StrokeItem>().ToList();
            foreach (var id in eraserList)
            {
                // IDs with no matching item are skipped. A duplicate ID finds the same first item
                // again and reports it again.
                var curES = strList.Find(i => i.Element.ID == id);
                if (curES != null)
                {
                    RemovePenStrokeHistory(curES);
                }
            }
            CurtainCanvasPaper.RemoveStrokeElementByID(eraserList);
        }

        /// <summary>
        /// 选取
        /// </summary>
        public void SelectMode()
        {
            Release(true, true);
            // Selection mode has no tool layer, and the move thumb is shown only here; every
            // drawing or erasing mode hides it.
            MoveThumb.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 铅笔
        /// </summary>
        public void PencilMode(double penSize, Color penColor)
        {
            // Pencil and SoftPen differ only in the operation type passed to PenCanvas.
            InitWritingCanvas(penSize, penColor, SWOperationType.Pencil);//白板中画笔注释类型为铅笔型可变直径注释   
            MoveThumb.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 钢笔
        /// </summary>
        public void SoftPenMode(double penSize, Color penColor)
        {
            InitWritingCanvas(penSize, penColor, SWOperationType.SoftPen);
            MoveThumb.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void UpdatePen(double penSize, Color penColor)
        {
            if (penCanvas != null)
            {
                // Changes the existing pen's size and color without rebuilding the canvas. If no
                // pen canvas exists yet, only the thumb is hidden.
                penCanvas.UpdateRenderAttributes(penSize, penColor);
            }
            MoveThumb.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 橡皮擦
        /// </summary>
        public void EraseMode()
        {
            InitPointEraser();
            MoveThumb.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 圈选擦除
        /// </summary>
        public void CircleEraseMode()
        {
            InitCircleEraser();
            MoveThumb.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clean()
        {
            // Clears the page content. No history callback is raised here.
            CurtainCanvasPaper.ClearAll();
        }

        /// <summary>
        /// 拖动事件
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is FrameworkElement)
            {
                FrameworkElement frameworkElement = sender as FrameworkElement;
                // A thumb stretched in both directions covers the panel and acts as the move
                // handle, so the drag offset shifts Canvas.Left and Canvas.Top directly.
                if (frameworkElement.HorizontalAlignment == HorizontalAlignment.Stretch
                    && frameworkElement.VerticalAlignment == VerticalAlignment.Stretch)
                {
                    X += e.HorizontalChange;
                    Y += e.VerticalChange;
                }
                else
                {
                    // Each axis gets a scale factor from the drag, and the larger one is applied
                    // to both sides so the aspect ratio is kept. Example: a 400×300 panel (Width
                    // and Height equal to the actual size), with a drag of -40 and -10, gives
                    // 440/400 = 1.1 and 310/300 ≈ 1.033, so 1.1 is used.
                    double XMultiple = (ActualWidth - e.HorizontalChange) / Width;
                    double YMultiple = (ActualHeight - e.VerticalChange) / Height;
                    double maxMultiple = XMultiple > YMultiple ? XMultiple : YMultiple;

                    // Raises the factor so the result is not narrower than MinWidth. The height
                    // check below runs after it and can raise it again.
                    if ((maxMultiple * ActualWidth) < MinWidth)//宽度不小于MinWidth
                    {
                        maxMultiple = MinWidth / ActualWidth;
                    }
                    if ((maxMultiple * ActualHeight) < MinHeight)
                    {
                        maxMultiple = MinHeight / ActualHeight;
                    }

                    // For a corner handle, the opposite corner stays fixed by shifting the
                    // position by the growth. In the example the top-left handle moves Y up by 330
                    // - 300 = 30 and X left by 440 - 400 = 40. With no matching branch, the
                    // top-left corner stays put.
                    if (frameworkElement.HorizontalAlignment == HorizontalAlignment.Left && frameworkElement.VerticalAlignment == VerticalAlignment.Top)
                    {
                        Y = Y - (maxMultiple * ActualHeight - ActualHeight);
                        X = X - (maxMultiple * ActualWidth - ActualWidth);
                    }
                    else if (frameworkElement.HorizontalAlignment == HorizontalAlignment.Right && frameworkElement.VerticalAlignment == VerticalAlignment.Top)
                    {
                        Y = Y - (maxMultiple * ActualHeight - ActualHeight);
                    }
                    else if (frameworkElement.HorizontalAlignment == HorizontalAlignment.Left && frameworkElement.VerticalAlignment == VerticalAlignment.Bottom)
                    {
                        X = X - (maxMultiple * ActualWidth - ActualWidth);
                    }

                    // Both sizes are computed from ActualHeight and ActualWidth as they were
                    // before this assignment, so the two sides grow by the same factor.
                    this.Height = maxMultiple * ActualHeight;
                    this.Width = maxMultiple * ActualWidth;
                }
            }
        }

        /// <summary>
        /// 拖动开始
        /// </summary>
        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            DragStartedAction?.Invoke();
        }

        /// <summary>
        /// 拖动完成
        /// </summary>
        private void MoveThumb_DragOver(object sender, DragCompletedEventArgs e)
        {
            DragOverAction?.Invoke();
        }
    }
}
