/*
 * Turns pen, stylus and touch input on a WPF canvas into ink strokes, and switches to an eraser
 * layer when a touch contact qualifies as an eraser. InitRender attaches a fixed pool of
 * stylus-plugin renderers to the canvas and forwards their events. The first renderer to report a
 * device claims it. Each pen-up is turned into a Stroke whose type depends on PenType and is
 * raised as ColletedStroke. A qualifying touch runs ReleaseRender and adds an EraserCanvas, and
 * that canvas's erase end rebuilds the renderers. The static PenRendererBase.CanDraw flag is
 * shared by all of these paths and decides whether ink is drawn.
 */
using TalmeRen.Entity.Device;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Colors = System.Windows.Media.Colors;
using Point = System.Windows.Point;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 自定义画笔对象
    /// </summary>
    public class PenCanvas : Canvas, IWritingEvent, IEraserEvent
    {
        #region 事件

        /// <summary>
        /// 更改到橡皮时
        /// </summary>
        public event EventHandler<StylusHandleEventArgs> ChangeToEraser;

        /// <summary>
        /// 开始落笔
        /// </summary>
        public event EventHandler<StylusHandleEventArgs> WritingStarted;

        /// <summary>
        /// 校验
        /// </summary>
        public event EventHandler<StylusHandleEventArgs> WritingVerified;

        /// <summary>
        /// 书写中
        /// </summary>
        public event EventHandler<StylusHandleEventArgs> Writing;

        /// <summary>
        /// 书写结束
        /// </summary>
        public event EventHandler<StylusHandleEventArgs> WritingEnd;

        /// <summary>
        /// 收集图像
        /// </summary>
        public event EventHandler<StylusHandleEventArgs> ColletedStroke;

        /// <summary>
        /// <see cref="IEraserEvent"/>中规范的开始擦除时
        /// </summary>
        public event EventHandler<EraserHandleEventArgs> EraseStarted;

        /// <summary>
        /// <see cref="IEraserEvent"/>中规范的需擦除时
        /// </summary>
        public event EventHandler<EraserHandleEventArgs> Eraseing;

        /// <summary>
        /// <see cref="IEraserEvent"/>中规范的结束擦除时
        /// </summary>
        public event EventHandler<EraserHandleEventArgs> EraseEnd;

        /// <summary>
        /// <see cref="IEraserEvent"/>中规范的电子橡皮改变时
        /// </summary>
        public event EventHandler<EraserHandleEventArgs> EraserChanged;

        /// <summary>
        /// <see cref="IEraserEvent"/>中规范的<see cref="OnChangeToEraser"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnChangeToEraser(object sender, StylusHandleEventArgs e)
        {
            // Unlike the other raisers, this one does no dispatcher check. Handlers run on the
            // caller's thread, and the only caller here is InitEraserCanvas, which runs from the
            // touch-down override.
            if (ChangeToEraser != null)
            {
                ChangeToEraser(sender, e);
            }
        }

        /// <summary>
        /// <see cref="IWritingEvent"/>中规范的<see cref="OnWritingStarted"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnWritingStarted(object sender, StylusHandleEventArgs e)
        {
            // If the caller is on the canvas's UI thread, handlers run directly. Otherwise they
            // are queued with InvokeAsync at Send priority, so the raising thread returns before
            // any handler has run.
            if (Dispatcher.CheckAccess())
            {
                WritingStarted?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() => { WritingStarted?.Invoke(sender, e); }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// <see cref="IWritingEvent"/>中规范的<see cref="OnWritingVerified"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnWritingVerified(object sender, StylusHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                WritingVerified?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() => { WritingVerified?.Invoke(sender, e); }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// <see cref="IWritingEvent"/>中规范的<see cref="OnWriting"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnWriting(object sender, StylusHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                Writing?.Invoke(sender, e);
            }
            else
            {
                // Marshalled Writing notifications use ApplicationIdle rather than Send. They wait
                // until the dispatcher has no higher-priority work, so during fast movement they
                // can arrive late and in bursts, behind the start, verify and end notifications.
                Dispatcher.InvokeAsync(() => { Writing?.Invoke(sender, e); }, DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// <see cref="IWritingEvent"/>中规范的<see cref="OnWritingEnd"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnWritingEnd(object sender, StylusHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                WritingEnd?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() => { WritingEnd?.Invoke(sender, e); }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// <see cref="IEraserEvent"/>中规范的<see cref="OnEraseStarted"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnEraseStarted(object sender, EraserHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                EraseStarted?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() => { EraseStarted?.Invoke(sender, e); }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// <see cref="IEraserEvent"/>中规范的<see cref="OnEraseing"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnEraseing(object sender, EraserHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                Eraseing?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() => { Eraseing?.Invoke(sender, e); }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// <see cref="IEraserEvent"/>中规范的<see cref="OnEraseEnd"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnEraseEnd(object sender, EraserHandleEventArgs e)
        {
            // Order matters here. The eraser canvas is unhooked and removed and a fresh renderer
            // set is built before EraseEnd handlers run, so those handlers already find pen input
            // restored. CanDraw is then set again after them.
            if (Dispatcher.CheckAccess())
            {
                ReleaseEraserCanvas();
                EraseEnd?.Invoke(sender, e);
                PenRendererBase.CanDraw = true;
            }
            else
            {
                Dispatcher.InvokeAsync(() =>
                {
                    ReleaseEraserCanvas();
                    EraseEnd?.Invoke(sender, e);
                    PenRendererBase.CanDraw = true;
                }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// 调用结束擦除
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void InvokeEraseEnd(object sender, EraserHandleEventArgs e)
        {
            // Raises only EraseEnd. Unlike OnEraseEnd, it leaves the eraser canvas in place, does
            // not rebuild renderers and does not change CanDraw.
            if (Dispatcher.CheckAccess())
            {
                EraseEnd?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() => { EraseEnd?.Invoke(sender, e); }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// <see cref="IEraserEvent"/>中规范的<see cref="OnEraserChanged"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnEraserChanged(object sender, EraserHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                EraserChanged?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() => { EraserChanged?.Invoke(sender, e); }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// <see cref="IWritingEvent"/>中规范的<see cref="OnColletedStroke"/>
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnColletedStroke(object sender, StylusHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                ColletedStroke?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() => { ColletedStroke?.Invoke(sender, e); }, DispatcherPriority.Send);
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 笔尖粗细
        /// </summary>
        public double PenSize { get; set; }
        /// <summary>
        /// 笔尖颜色
        /// </summary>
        public Color PenColor { get; set; }
        /// <summary>
        /// 操作类型枚举
        /// </summary>
        public SWOperationType PenType { get; set; }
        /// <summary>
        /// 笔的文件路径
        /// </summary>
        public string PenFile { get; set; }
        /// <summary>
        /// 笔尖载入的图像(为实现跨平台，请使用<see cref="PenFile"/>)
        /// </summary>
        public ImageSource PenSource { get; set; }
        /// <summary>
        /// 自定义鼠标样式
        /// </summary>
        public Cursor CustomCursor { get; set; }

        #endregion

        #region Field

        /// <summary>
        /// DrawingContext不为线程安全
        /// </summary>
        protected object drawLock = new object();

        /// <summary>
        /// 支持最大书写者数量
        /// </summary>
        protected const int penCount = 20;
        /// <summary>
        /// One renderer per possible simultaneous writer, penCount in all after InitRender. It is
        /// cleared by ReleaseRender and refilled by the next InitRender.
        /// </summary>
        protected List<PenRendererBase> lstPenRenderer;

        /// <summary>
        /// Set by InitEraserCanvas and unhooked and removed by ReleaseEraserCanvas. The field keeps
        /// its last value after removal.
        /// </summary>
        protected EraserCanvas eraserCanvas;

        /// <summary>
        /// Replaced by a new instance on every InitRender. It displays each renderer's root visual
        /// with that renderer's drawing attributes.
        /// </summary>
        protected InkPresenter inkPresenter;
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public PenCanvas()
        {
            // On this path InitData does not run, so no properties are set and no renderers or
            // InkPresenter are created.
            IsManipulationEnabled = true;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="penSize">画笔粗细</param>
        /// <param name="penColor">画笔颜色</param>
        /// <param name="operationType">操作类型</param>
        public PenCanvas(double penSize, Color penColor, SWOperationType operationType)
        {
            // The empty file path and null image leave TexturePenRenderer, ImagePenRenderer and
            // PaintPenRenderer with no image to use.
            InitData(penSize, penColor, operationType, string.Empty, null);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="penSize">画笔粗细</param>
        /// <param name="penColor">画笔颜色</param>
        /// <param name="operationType">操作类型</param>
        /// <param name="penFile">
        /// 文件路径(暂时支持)
        /// 1.Embedded Resource
        /// 2.Relative path and File URI
        /// </param>
        /// <param name="penSource">笔载入的图片(UWP下有平台兼容问题)使用<see cref="penFile"/></param>
        public PenCanvas(double penSize, Color penColor, SWOperationType operationType, string penFile, ImageSource penSource)
        {
            InitData(penSize, penColor, operationType, penFile, penSource);
        }

        /// <summary>
        /// All properties are assigned before InitRender because CreateRenderer reads PenType,
        /// PenSize, PenColor, PenFile and PenSource. The transparent background makes empty areas
        /// of the canvas hit-testable, so input there reaches this element.
        /// </summary>
        internal void InitData(double penSize, Color penColor, SWOperationType operationType, string penFile, ImageSource penSource)
        {
            PenFile = penFile;
            PenSource = penSource;

            Background = Brushes.Transparent;
            PenType = operationType;
            PenSize = penSize;
            PenColor = penColor;
            // The list must exist before InitRender appends the new renderers to it.
            lstPenRenderer = new List<PenRendererBase>();

            InitRender(penCount);
        }

        /// <summary>
        /// 创建橡皮画布
        /// </summary>
        /// <param name="eraserInfo">橡皮的信息</param>
        /// <param name="e">触控事件的数据</param>
        private void InitEraserCanvas(EraserInfo eraserInfo, TouchEventArgs e)
        {
            // ReleaseRender sets CanDraw to false and removes every pen plugin, so no ink is drawn
            // while erasing. The eraser canvas is sized once to the current rendered size.
            ReleaseRender();
            eraserCanvas = new EraserCanvas(eraserInfo);
            //宽高设置
            eraserCanvas.Width = this.ActualWidth;
            eraserCanvas.Height = this.ActualHeight;

            // These subscriptions route the eraser canvas's events out through this canvas's own
            // events. Its EraseEnd also tears the eraser down and rebuilds the pens through
            // OnEraseEnd.
            eraserCanvas.EraseStarted += OnEraseStarted;
            eraserCanvas.Eraseing += OnEraseing;
            eraserCanvas.EraseEnd += OnEraseEnd;
            eraserCanvas.EraserChanged += OnEraserChanged;

            this.Children.Add(eraserCanvas);

            // The same touch position is used three times: EraseStarted is raised with the eraser
            // size, the touch device id is registered at that point, and the switch is announced
            // with the eraser canvas passed in Obj.
            eraserCanvas.OnEraseStarted(eraserCanvas, new EraserHandleEventArgs(e.GetTouchPoint(this).Position, new Size(eraserInfo.Width, eraserInfo.Height)));
            var position = e.GetTouchPoint(this).Position;
            var id = e.TouchDevice.Id;
            eraserCanvas.SetEraserDevice(position, id);
            OnChangeToEraser(this, new StylusHandleEventArgs(0) { Obj = eraserCanvas });
        }

        /// <summary>
        /// 释放橡皮画布
        /// </summary>
        private void ReleaseEraserCanvas()
        {
            // Handlers are removed before the child is detached, so the removed eraser canvas can
            // no longer raise into this canvas. UpdateLayout then runs a synchronous layout pass,
            // and InitRender creates a new renderer pool and InkPresenter.
            eraserCanvas.EraseStarted -= OnEraseStarted;
            eraserCanvas.Eraseing -= OnEraseing;
            eraserCanvas.EraseEnd -= OnEraseEnd;
            eraserCanvas.EraserChanged -= OnEraserChanged;

            this.Children.Remove(eraserCanvas);
            this.UpdateLayout();
            InitRender(penCount);
        }

        /// <summary>
        /// 创建绘制对象
        /// </summary>
        protected virtual PenRendererBase CreateRenderer()
        {
            // Builds one renderer for the current PenType. An unlisted type falls through to
            // default and returns null.
            PenRendererBase penRender = null;
            switch (PenType)
            {
                case SWOperationType.WritingDefault:
                case SWOperationType.WritingReactangle:
                    penRender = new PenRendererBase();
                    penRender.DrawingAttributes = new DrawingAttributes();
                    penRender.DrawingAttributes.Color = PenColor;
                    penRender.DrawingAttributes.StylusTip = StylusTip.Ellipse;
                    penRender.DrawingAttributes.Width = PenSize;
                    penRender.DrawingAttributes.Height = PenSize;
                    break;
                case SWOperationType.WritingSoftPen:
                    penRender = new SoftPenRenderer();
                    penRender.DrawingAttributes = new DrawingAttributes();
                    penRender.DrawingAttributes.Color = PenColor;
                    penRender.DrawingAttributes.StylusTip = StylusTip.Ellipse;
                    // The soft pen tip is scaled to 70 percent width and rotated by 340 degrees,
                    // 20 degrees back. With PenSize 10 the tip is an ellipse about 7 by 10,
                    // tilted.
                    Matrix matrixSoftPen = Matrix.Identity;
                    matrixSoftPen.Scale(0.7, 1);
                    matrixSoftPen.Rotate(340);
                    penRender.DrawingAttributes.StylusTipTransform = matrixSoftPen;
                    penRender.DrawingAttributes.Width = PenSize;
                    penRender.DrawingAttributes.Height = PenSize;
                    break;
                case SWOperationType.WritingHighlightPen:
                    penRender = new HighlightPenRenderer();
                    penRender.DrawingAttributes = new DrawingAttributes();
                    // The highlighter passes PenColor and 0.7 to ColorHelper.GetOpacityColor and
                    // uses the result as the ink colour.
                    penRender.DrawingAttributes.Color = ColorHelper.GetOpacityColor(PenColor, 0.7);
                    penRender.DrawingAttributes.StylusTip = StylusTip.Ellipse;
                    penRender.DrawingAttributes.Width = PenSize;
                    penRender.DrawingAttributes.Height = PenSize;
                    break;
                case SWOperationType.WritingFoutainPen:
                    penRender = new FountainPenRenderer();
                    penRender.DrawingAttributes = new DrawingAttributes();
                    penRender.DrawingAttributes.Color = PenColor;
                    penRender.DrawingAttributes.StylusTip = StylusTip.Rectangle;
                    penRender.DrawingAttributes.Width = PenSize;
                    // The fountain nib is a rectangle PenSize wide and a fifth as tall, rotated 60
                    // degrees. PenSize 10 gives a 10 by 2 nib, so line width changes with stroke
                    // direction.
                    penRender.DrawingAttributes.Height = PenSize / 5;
                    Matrix matrixFounintain = Matrix.Identity;
                    matrixFounintain.Rotate(60);
                    penRender.DrawingAttributes.StylusTipTransform = matrixFounintain;
                    break;
                case SWOperationType.WritingTexturePen:
                    penRender = new TexturePenRenderer(PenFile, PenSource);
                    penRender.DrawingAttributes = new DrawingAttributes();
                    penRender.DrawingAttributes.Color = PenColor;
                    penRender.DrawingAttributes.StylusTip = StylusTip.Ellipse;
                    penRender.DrawingAttributes.Width = PenSize;
                    penRender.DrawingAttributes.Height = PenSize;
                    break;
                case SWOperationType.WritingImagePen:
                    penRender = new ImagePenRenderer(PenFile, PenSource);
                    penRender.DrawingAttributes = new DrawingAttributes();
                    penRender.DrawingAttributes.Color = PenColor;
                    penRender.DrawingAttributes.StylusTip = StylusTip.Ellipse;
                    penRender.DrawingAttributes.Width = PenSize;
                    penRender.DrawingAttributes.Height = PenSize;
                    break;
                case SWOperationType.WritingPaintPen:
                case SWOperationType.WritingPaintStructured:
                case SWOperationType.WritingPaintTexture:
                case SWOperationType.WritingPaintImage:
                    // Paint pens get no DrawingAttributes from this method. Only the live drawing
                    // colour is passed, through SetPenColor.
                    penRender = new PaintPenRenderer(PenFile, PenSource);
                    penRender.SetPenColor(PenColor);//设置实时绘制的颜色
                    break;
                default:
                    break;
            }
            return penRender;
        }

        /// <summary>
        /// 初始化绘制对象
        /// </summary>
        /// <param name="intMaxDeviceNum">最大绘制笔数</param>
        protected void InitRender(int intMaxDeviceNum = 20)
        {
            // CanDraw is turned back on here. Each pass builds a new InkPresenter and
            // intMaxDeviceNum renderers, penCount from every caller in this class.
            PenRendererBase.CanDraw = true;
            inkPresenter = new InkPresenter();
            for (int i = 0; i < intMaxDeviceNum; i++)
            {
                PenRendererBase penRender = CreateRenderer();
                // Start and end go through the claim and collect handlers below. Verify and move
                // notifications are forwarded straight to this canvas's raisers.
                penRender.WritingStarted += Item_WritingStarted;
                penRender.WritingVerified += OnWritingVerified;
                penRender.Writing += OnWriting;
                penRender.WritingEnd += Item_WritingEnd;
                penRender.RollBackDraw += Item_RollBackDraw;
                inkPresenter.AttachVisuals(penRender.RootVisual, penRender.DrawingAttributes);

                // Adding a renderer as a stylus plugin puts it in this element's stylus input
                // pipeline. AttachVisuals, just before, is what makes its live ink visible.
                this.StylusPlugIns.Add(penRender);
                lstPenRenderer.Add(penRender);
            }
            // The presenter is added after any existing children, so it sits above them in
            // z-order.
            this.Children.Add(inkPresenter);
        }

        /// <summary>
        /// 更新画笔大小及颜色，供BaseDraw使用
        /// </summary>
        /// <param name="penSize"></param>
        /// <param name="penColor"></param>
        public void UpdateRenderAttributes(double penSize, Color penColor)
        {
            // The stored values are used by renderers created later, for example after erasing,
            // while SetSizeAndColor updates the existing ones with a square size.
            PenSize = penSize;
            PenColor = penColor;
            foreach (PenRendererBase controls in lstPenRenderer)
            {
                controls.SetSizeAndColor(new Size(penSize, penSize), penColor);
            }
        }

        /// <summary>
        /// 释放绘制界面
        /// </summary>
        public void ReleaseRender()
        {
            // CanDraw goes false first, so OnStylusMove discards any stroke in progress. Each
            // renderer is unhooked, its visual detached and its plugin removed. The list, the
            // presenter and the static DictActivedRenderer are then cleared.
            PenRendererBase.CanDraw = false;
            foreach (var item in lstPenRenderer)
            {
                item.WritingStarted -= Item_WritingStarted;
                item.WritingVerified -= OnWritingVerified;
                item.Writing -= OnWriting;
                item.WritingEnd -= Item_WritingEnd;
                item.RollBackDraw -= Item_RollBackDraw;
                inkPresenter.DetachVisuals(item.RootVisual);
                this.StylusPlugIns.Remove(item);
            }
            lstPenRenderer.Clear();
            this.Children.Remove(inkPresenter);
            PenRendererBase.DictActivedRenderer.Clear();
        }

        /// <summary>
        /// 开始落笔
        /// </summary>
        /// <param name="sender">触笔对象</param>
        /// <param name="e">触笔信息</param>
        protected void Item_WritingStarted(object sender, StylusHandleEventArgs e)
        {
            // Renderers can report starts concurrently, so the claim is made under drawLock.
            lock (drawLock)
            {
                try
                {
                    #region 笔锋效果调整

                    //假设同一时刻笔的 id 应该是相同的，如果在 dictionary 中已经缓存该笔，并且该笔正在绘制，就不用重复绘制
                    foreach (var item in lstPenRenderer)
                    {
                        if (item.DeviceID.HasValue && e.DeviceId.HasValue && item.DeviceID.Value == e.DeviceId.Value)
                        {
                            return;
                        }
                    }

                    #endregion 笔锋效果调整

                    PenRendererBase renderControl = (PenRendererBase)sender;
                    // A renderer that already has points is busy with another contact and does not
                    // take a second one.
                    if (renderControl.HasPoints)
                    {
                        return;
                    }
                    // Recording the device id and HasPoints is what claims this renderer for the
                    // contact before the start is raised.
                    renderControl.DeviceID = e.DeviceId;
                    renderControl.HasPoints = true;
                    OnWritingStarted(sender, e);
                }
                catch (Exception ex)
                {
                    // Exceptions are shown in a message box and not rethrown, so the stylus
                    // callback continues.
                    ShowMessageBox.ShowError(ex.Message, ex);
                }
            }
        }

        protected void Item_RollBackDraw(object sender, StylusHandleEventArgs e)
        {
        }

        /// <summary>
        /// WF:抬笔事件
        /// Brasator:笔触碰目标对象并抬起时
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        protected void Item_WritingEnd(object sender, StylusHandleEventArgs e)
        {
            // CollectPoint builds WPF strokes and raises events, so it runs on the UI thread. From
            // another thread it is queued asynchronously at Send priority.
            if (Dispatcher.CheckAccess())
            {
                CollectPoint(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() => { CollectPoint(sender, e); }, DispatcherPriority.Send);
            }
        }

        private void CollectPoint(object sender, StylusHandleEventArgs e)
        {
            Stroke pen = null;
            // Texture, image and paint pens produce stroke types that also carry PenFile and
            // PenSource. Default, soft, highlight and fountain pens become a plain Stroke whose
            // look comes from the DrawingAttributes in the event.
            switch (PenType)
            {
                case SWOperationType.WritingTexturePen:
                    pen = new TexturePenStroke(e.LstStylusPoint, e.DrawingAttributes, PenFile, PenSource);
                    break;
                case SWOperationType.WritingImagePen:
                    pen = new ImagePenStroke(e.LstStylusPoint, e.DrawingAttributes, PenFile, PenSource);
                    break;
                case SWOperationType.WritingPaintPen:
                case SWOperationType.WritingPaintStructured:
                case SWOperationType.WritingPaintTexture:
                case SWOperationType.WritingPaintImage:
                    pen = new PaintPenStroke(e.LstStylusPoint, e.DrawingAttributes, PenFile, PenSource);
                    break;
                default:
                    pen = new Stroke(e.LstStylusPoint, e.DrawingAttributes);
                    break;
            }
            // Collected strokes are raised with new event data that holds the stroke and the
            // DownID from the pen-up.
            OnColletedStroke(sender, new StylusHandleEventArgs(pen, e.DownID));

            #region 笔锋效果调整

            if (PenRendererBase.CanDraw)
            {
                // WritingEnd is raised, with null arguments, only while drawing is enabled and no
                // renderer still has points. With two contacts writing, lifting the first leaves
                // one renderer with points, so no WritingEnd is raised yet.
                if (lstPenRenderer.Where(item => item.HasPoints).Count() == 0)
                {
                    OnWritingEnd(sender, null);
                }
            }

            #endregion 笔锋效果调整
        }

        #region 鼠标事件

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // Capturing the mouse sends moves and the button release here even outside the canvas
            // bounds. The capture is released on preview mouse-up.
            this.CaptureMouse();
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            ReleaseMouseCapture();
        }

        #endregion 鼠标事件

        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);
            // A large contact switches to the eraser by its contact size, as
            // PenAndEraserRenderer.CheckEraser does; while erasing, touches go to the eraser canvas.
            if (PenRendererBase.CanDraw)
            {
                // Only while drawing is enabled, that is, when no eraser is active, the contact
                // size and x position are checked. A non-null result switches to erasing.
                var touchPoint = e.GetTouchPoint(this);
                var eraserInfo = EraserInfo.CheckEraseDevice(touchPoint.Size, touchPoint.Position.X);
                if (eraserInfo != null)
                {
                    InitEraserCanvas(eraserInfo, e);
                }
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);

            // A null StylusDevice means the event came from a real mouse, not one promoted from
            // stylus input. Only WritingPaintPen uses CustomCursor; every other type, including
            // the other paint types, shows the arrow.
            if (e.StylusDevice == null)
            {
                if (PenType == SWOperationType.WritingPaintPen)
                {
                    Cursor = CustomCursor;
                }
                else
                    Cursor = Cursors.Arrow;
            }
        }

        protected override void OnPreviewStylusDown(StylusDownEventArgs e)
        {
            base.OnPreviewStylusDown(e);

            if (PenType == SWOperationType.WritingPaintPen)
            {
                Cursor = CustomCursor;
            }
            else
            {
                var dir = "TalmeRen.Ink.Images.PenCursor.cur";
                // The cursor is read from an embedded resource in this assembly, and a new Cursor
                // is built on every stylus down.
                Cursor = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream(dir));
            }
        }

        protected override void OnStylusMove(StylusEventArgs e)
        {
            base.OnStylusMove(e);

            // Stylus capture is taken on the first move so the rest of the stroke is routed here
            // until stylus-up releases it.
            if (!IsStylusCaptured)
            {
                this.CaptureStylus();
            }

            // While drawing is disabled, for example during erasing or after ReleaseRender, every
            // renderer that has points is reset with an empty point collection and released. This
            // discards the partial ink.
            if (!PenRendererBase.CanDraw)
            {
                foreach (var item in lstPenRenderer)
                {
                    if (item.HasPoints)
                    {
                        item.Reset(e.StylusDevice, new StylusPointCollection());
                        item.Release();
                    }
                }
            }
        }

        protected override void OnPreviewStylusUp(StylusEventArgs e)
        {
            base.OnPreviewStylusUp(e);
            ReleaseStylusCapture();
        }
    }
}
