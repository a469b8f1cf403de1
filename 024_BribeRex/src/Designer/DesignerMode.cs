/*
 * Switches a whiteboard between tool modes by tearing down the input layers the previous tool
 * placed on two overlay panels, the ink panel and the extend panel, and then building the layers
 * the new tool needs. SetOperationType sends each SWOperationType to an On* method, and nearly
 * every On* method begins with Release, which unsubscribes handlers, releases or disposes the tool
 * canvases, clears both panels and resets hit testing, so each new tool starts from empty panels.
 * Pen and eraser canvases raise writing and erasing events that become page items, history entries
 * and calls into an eraser core. Shape-recognition events either add shapes and arrows to the page
 * or act as gestures such as page turns, loop erasing, magnifier and spotlight. Editors for
 * polygons, curves, circles, 3D solids, image clipping and flood filling sit on the extend panel
 * and record their open, change and close steps with the history helper.
 */
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Brasator.Controls;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Controls.Panels;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.Eraser;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.ViewModels.Page;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TalmeRen.Animation.Entity.Effects.Actions;
using TalmeRen.Common;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Extension.Controls;
using TalmeRen.Extension.Controls.Geometry3D;
using TalmeRen.ImageEditor;
using TalmeRen.Ink;
using TalmeRen.SmallTools;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using BribeRex.Controls.Eraser;

namespace BribeRex.Designer
{
    /// <summary>
    /// 白板工作模式
    /// </summary>
    public partial class DesignerMode
    {
        /// <summary>
        /// Looked up through ServiceRegistry on every access, so each use reaches whatever
        /// ExtendPanel the ElementManager holds at that moment; Release and every tool method add
        /// and clear children here.
        /// </summary>
        private ExtendPanel extendPanel => ServiceRegistry.Get<ElementManager>().Get<ExtendPanel>();

        /// <summary>
        /// Looked up on every access like extendPanel; ink-style tools (pens, rainbow pen, shape
        /// recognition) add their canvas here and turn its hit testing on, and Release turns it off
        /// again.
        /// </summary>
        private InkPanel inkPanel => ServiceRegistry.Get<ElementManager>().Get<InkPanel>();

        /// <summary>
        /// Shared by PenCanvas and PointEraserCanvas erasing; created on the first EraseStarted and
        /// then reused, except that pointEraserCanvas_EraseEnd sets it to null so the next
        /// point-eraser session builds a new one.
        /// </summary>
        private EraserCore eraserCore;

        /// <summary>
        /// Exists only between a PenAndEraserCanvas EraseStarted and its EraseEnd, which sets it
        /// back to null; PenCanvas_ColletedStroke feeds new pen strokes into it only while it is
        /// non-null.
        /// </summary>
        private PenAndEraserCore penAndEraserCore;

        private EditAreaCanvas editAreaCanvas;

        private DrawLineSegmentCanvas drawLineSegmentCanvas;

        private DrawErasableShapeCanvas drawErasableShapeCanvas;

        private RainbowPenCanvas drawRainbowCanvas;

        /// <summary>
        /// Blank transparent canvas handed out by CreateExtensionCanvas for callers that draw their
        /// own content, such as the 3D solid drawing in OnDrawGeometry3DItem.
        /// </summary>
        private Canvas extensionCanvas;

        private CircleEraserCanvas circleEraserCanvas;

        private PenCanvas penCanvas;

        private PenAndEraserCanvas penAndEraserCanvas;

        /// <summary>
        /// Set by OnGestrueZoom and dropped by Release; its ucGestureZoom control is the element
        /// placed on the extend panel.
        /// </summary>
        private GestureZoomCore zoomCore;

        private DrawPolygonCanvas drawPolygonCanvas;

        private EditPolygonCanvas editPolygonCanvas;

        private DrawCurveShapeCanvas drawCurveShapeCanvas;

        private EditCurveShapeCanvas editCurveShapeCanvas;

        private CustomAnimationCanvas customAnimationCanvas;

        private GeometryCircleCanvas geometryCircleCanvas;

        private PointEraserCanvas pointEraserCanvas;

        private ShapeRecognitionCanvas shapeRecognitionCanvas;

        private ClippingEditor clippingEditor;

        private FloodFillerArea floodFillerArea;

        /// <summary>
        /// Public so other code can reach the active board; OnGestureboard builds one only while
        /// this is null, and Release calls its Release and clears it.
        /// </summary>
        public Gestureboard Gestureboard;

        /// <summary>
        /// Holds the solid being drawn between OnDrawGeometry3DItem and
        /// Geometry3DItem_DrawGeometry3DFinished; the finish handler clears it so a repeated finish
        /// notification returns early.
        /// </summary>
        private Geometry3DItem _geometry3DItem;

        /// <summary>
        /// 操作类型
        /// </summary>
        public SWOperationType OperationType { get; private set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="operationType">操作类型</param>
        public DesignerMode(SWOperationType operationType)
        {
            // Only records the type; no canvas is built until SetOperationType or
            // PageSelectionChanged applies it.
            OperationType = operationType;
        }
        /// <summary>
        /// 当白板页面选择改变时
        /// </summary>
        /// <param name="page">页面实体</param>
        public void PageSelectionChanged(PageVM page)
        {
            // For gesture zoom the existing zoomCore is refreshed first; SetOperationType then
            // runs Release, which drops that core, and OnGestrueZoom builds a new GestureZoomCore
            // for the page.
            if (OperationType == SWOperationType.GestrueZoom)
            {
                UpdateGestureZoom();
                SetOperationType(SWOperationType.GestrueZoom);
            }
            else
            {
                // Re-applying the current type rebuilds the tool's canvases, so the new page gets
                // fresh input layers and the same tool stays selected.
                SetOperationType(OperationType);
            }
        }

        /// <summary>
        /// 设置白板工作模式
        /// </summary>
        /// <param name="type">工作模式</param>
        public void SetOperationType(SWOperationType type)
        {
            // Types with no case here leave every canvas as it is, yet OperationType is still
            // overwritten below; tools opened by the public On* editing methods do not pass
            // through this switch at all.
            switch (type)
            {
                case SWOperationType.Selector:
                case SWOperationType.BoxSelection:
                    OnSelector();
                    break;
                case SWOperationType.Pen:
                case SWOperationType.Marker:
                case SWOperationType.LaserPen:
                case SWOperationType.SmallLaser:
                case SWOperationType.BigLaser:
                case SWOperationType.AutoPath:
                    OnPen(type);
                    break;
                case SWOperationType.RainbowPen:
                    OnDrawRainbowPen();
                    break;
                case SWOperationType.TexturePen:
                    OnTexturePen();
                    break;
                case SWOperationType.ImagePen:
                    OnImagePen();
                    break;
                case SWOperationType.CircleEraser:
                    OnCircleEraser();
                    break;
                case SWOperationType.PointEraser:
                    OnPointEraser();
                    break;
                case SWOperationType.ShapeRecognition:
                    OnShapeRecognition();
                    break;
                case SWOperationType.ShapeRecognitionControl:
                    OnShapeRecognitionControl();
                    break;
                case SWOperationType.GestrueZoom:
                    OnGestrueZoom();
                    break;
                case SWOperationType.Preview:
                    OnPreview();
                    break;
                case SWOperationType.Gestureboard:
                    OnGestureboard();
                    break;
            }
            // Assigned only after the On* call, so code run during that call still sees the
            // previous type; PenCanvas_ColletedStroke and UpdateRenderAttributes read the new
            // value later to choose how strokes and sizes are handled.
            OperationType = type;
        }

        /// <summary>
        /// Applies the Pen tool first and then sets the toolbar's pen-mode flag, so the toolbar
        /// state follows the mode that is already active.
        /// </summary>
        public void SwitchToPenMode()
        {
            SetOperationType(SWOperationType.Pen);
            ServiceRegistry.DocumentVM.ToolBarVM.IsCheckedPenMode = true;
        }
        /// <summary>
        /// 执行选择工具切换命令
        /// </summary>
        public static void ExecuteSelector()
        {
            // Recorder mode uses box selection and every other startup mode uses path selection;
            // being static, it runs the toolbar command without needing a DesignerMode instance.
            if (StartupManager.Instance.Mode == AppStartupMode.Recorder)
            {
                ServiceRegistry.DocumentVM.ToolBarVM.BoxSelectionCommand.Execute();
            }
            else
            {
                ServiceRegistry.DocumentVM.ToolBarVM.PathSelectionCommand.Execute();
            }
        }
        /// <summary>
        /// 设置白板划选工作模式
        /// </summary>
        public void OnSelector()
        {
            // Release with its defaults leaves the extend panel not hit-testable and keeps the
            // current selection, so clicks go straight to the designer canvas.
            Release();
        }

        /// <summary>
        /// 释放当前工具：移除书写层和扩展层上的画布并解除它们的事件，白板恢复可点选
        /// </summary>
        /// <param name="isHitTest">扩展层之后是否接收输入（接着要放上新的工具画布时为true）</param>
        /// <param name="isClearSelection">是否清除当前选中</param>
        public void Release(bool isHitTest = false, bool isClearSelection = false)
        {
            // Must remove exactly the ten handlers InitPenCanvasEvent attached; a handler left
            // attached would keep the discarded canvas calling into this object.
            if (penCanvas != null)
            {
                penCanvas.WritingStarted -= PenCanvas_WritingStarted;
                penCanvas.WritingVerified -= PenCanvas_WritingVerified;
                penCanvas.Writing -= PenCanvas_Writing;
                penCanvas.ColletedStroke -= PenCanvas_ColletedStroke;
                penCanvas.WritingEnd -= PenCanvas_WritingEnd;
                penCanvas.ChangeToEraser -= PenCanvas_ChangeToEraser;
                penCanvas.EraseStarted -= PenCanvas_EraseStarted;
                penCanvas.Eraseing -= PenCanvas_Eraseing;
                penCanvas.EraseEnd -= PenCanvas_EraseEnd;
                penCanvas.EraserChanged -= PenCanvas_EraserChanged;
                penCanvas = null;
            }
            // Mirrors InitPenAndEraserCanvasEvent, which attaches no ChangeToEraser handler and
            // sends its erase events to the PenAndEraser handlers rather than the PenCanvas ones.
            if (penAndEraserCanvas != null)
            {
                penAndEraserCanvas.WritingStarted -= PenCanvas_WritingStarted;
                penAndEraserCanvas.WritingVerified -= PenCanvas_WritingVerified;
                penAndEraserCanvas.Writing -= PenCanvas_Writing;
                penAndEraserCanvas.ColletedStroke -= PenCanvas_ColletedStroke;
                penAndEraserCanvas.WritingEnd -= PenCanvas_WritingEnd;
                penAndEraserCanvas.EraseStarted -= PenAndEraserCanvas_EraseStarted;
                penAndEraserCanvas.Eraseing -= PenAndEraserCanvas_Eraseing;
                penAndEraserCanvas.EraseEnd -= PenAndEraserCanvas_EraseEnd;
                penAndEraserCanvas.EraserChanged -= PenAndEraserCanvas_EraserChanged;
                penAndEraserCanvas = null;
            }
            // Undoes OnPointEraser: the four handlers it attached and the input hook made by
            // HookInput on the extend panel.
            if (pointEraserCanvas != null)
            {
                pointEraserCanvas.EraseStarted -= PenCanvas_EraseStarted;
                pointEraserCanvas.Eraseing -= PenCanvas_Eraseing;
                pointEraserCanvas.EraseEnd -= pointEraserCanvas_EraseEnd;
                pointEraserCanvas.EraserChanged -= PenCanvas_EraserChanged;
                pointEraserCanvas.UnhookStylus(extendPanel);
                pointEraserCanvas = null;
            }
            // Both ShapeRecognition handlers are removed because OnShapeRecognition and
            // OnShapeRecognitionControl each attach a different one to the same field; removing a
            // delegate that was never added does nothing in C#.
            if (shapeRecognitionCanvas != null)
            {
                shapeRecognitionCanvas.WritingVerified -= PenCanvas_WritingVerified;
                shapeRecognitionCanvas.WritingEnd -= PenCanvas_WritingEnd;
                shapeRecognitionCanvas.ShapeRecognition -= ShapeRecognitionCanvas_ShapeRecognition;
                shapeRecognitionCanvas.ShapeRecognition -= ShapeRecognitionControlCanvas_ShapeRecognition;
                shapeRecognitionCanvas = null;
            }
            // Each drawing or editing canvas writes back or unhooks itself; the field is cleared
            // first, since releasing a canvas can set the operation type again and so re-enter here.
            var rainbowCanvas = drawRainbowCanvas; drawRainbowCanvas = null; rainbowCanvas?.Release();
            var curveCanvas = drawCurveShapeCanvas; drawCurveShapeCanvas = null; curveCanvas?.Release();
            var curveEditCanvas = editCurveShapeCanvas; editCurveShapeCanvas = null; curveEditCanvas?.Release();
            var polygonEditCanvas = editPolygonCanvas; editPolygonCanvas = null; polygonEditCanvas?.Release();
            var polygonCanvas = drawPolygonCanvas; drawPolygonCanvas = null; polygonCanvas?.Release();
            var circleCanvas = geometryCircleCanvas; geometryCircleCanvas = null; circleCanvas?.Release();
            var erasableShapeCanvas = drawErasableShapeCanvas; drawErasableShapeCanvas = null; erasableShapeCanvas?.Dispose();
            var lineSegmentCanvas = drawLineSegmentCanvas; drawLineSegmentCanvas = null; lineSegmentCanvas?.Dispose();
            var areaCanvas = editAreaCanvas; editAreaCanvas = null; areaCanvas?.Dispose();
            Gestureboard?.Release();
            Gestureboard = null;
            // These tools attach no handlers from this class, so the fields are only dropped;
            // their controls leave the visual tree when the extend panel is cleared below.
            circleEraserCanvas = null;
            customAnimationCanvas = null;
            clippingEditor = null;
            floodFillerArea = null;
            extensionCanvas = null;
            zoomCore = null;

            // Clearing the panels comes after the canvases have released themselves; the ink panel
            // always ends up not hit-testable, so ink tools must set it back to true after calling
            // Release.
            inkPanel.Children.Clear();
            inkPanel.IsHitTestVisible = false;
            extendPanel.Children.Clear();
            // Callers that place a new layer on the extend panel pass true so it can receive
            // input; OnSelector and OnPreview pass false so input falls through to the page.
            extendPanel.IsHitTestVisible = isHitTest;
            // Restores input to the designer canvas after OnPreview turned it off; OnPreview
            // therefore has to disable it again after its own Release.
            ServiceRegistry.DesignerCanvas.IsHitTestVisible = true;
            if (isClearSelection)
            {
                ServiceRegistry.SelectionService?.ClearAndCallSelectionChanged();
            }
        }
        /// <summary>
        /// 设置画笔
        /// </summary>
        /// <param name="type">SWOperationType</param>
        public void OnPen(SWOperationType type)
        {
            try
            {
                // Release(true) leaves the extend panel accepting input, and the ink panel is
                // enabled right after because Release always disables it.
                Release(true);
                inkPanel.IsHitTestVisible = true;

                // Of the types SetOperationType routes here, only LaserPen takes the PenCanvas
                // branch; the other five get the combined pen-and-eraser canvas built with the
                // toolbar's size and color.
                if (type == SWOperationType.Pen || type == SWOperationType.Marker || type == SWOperationType.SmallLaser || type == SWOperationType.BigLaser || type == SWOperationType.AutoPath)
                {
                    inkPanel.Children.Add(penAndEraserCanvas = new PenAndEraserCanvas(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize, ServiceRegistry.DocumentVM.ToolBarVM.PenColor, type));
                    InitPenAndEraserCanvasEvent();
                }
                else
                {
                    inkPanel.Children.Add(penCanvas = new PenCanvas(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize, ServiceRegistry.DocumentVM.ToolBarVM.PenColor, type));
                    InitPenCanvasEvent();
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the canvas is reported in a message box instead of
                // propagating, so the tool may be left with only the Release applied.
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }
        /// <summary>
        /// 初始化画笔、橡皮事件
        /// </summary>
        private void InitPenAndEraserCanvasEvent()
        {
            // The combined canvas exposes no ChangeToEraser event, so erasing here goes through
            // the PenAndEraser handlers and penAndEraserCore; Release removes this same set of
            // nine.
            penAndEraserCanvas.WritingStarted += PenCanvas_WritingStarted;
            penAndEraserCanvas.WritingVerified += PenCanvas_WritingVerified;
            penAndEraserCanvas.Writing += PenCanvas_Writing;
            penAndEraserCanvas.ColletedStroke += PenCanvas_ColletedStroke;
            penAndEraserCanvas.WritingEnd += PenCanvas_WritingEnd;
            penAndEraserCanvas.EraseStarted += PenAndEraserCanvas_EraseStarted;
            penAndEraserCanvas.Eraseing += PenAndEraserCanvas_Eraseing;
            penAndEraserCanvas.EraseEnd += PenAndEraserCanvas_EraseEnd;
            penAndEraserCanvas.EraserChanged += PenAndEraserCanvas_EraserChanged;
        }
        /// <summary>
        /// 初始化画笔事件
        /// </summary>
        private void InitPenCanvasEvent()
        {
            // ChangeToEraser attaches window-level stylus handlers that PenCanvas_EraseEnd later
            // removes, so the two handlers must stay subscribed as a pair.
            penCanvas.WritingStarted += PenCanvas_WritingStarted;
            penCanvas.WritingVerified += PenCanvas_WritingVerified;
            penCanvas.Writing += PenCanvas_Writing;
            penCanvas.ColletedStroke += PenCanvas_ColletedStroke;
            penCanvas.WritingEnd += PenCanvas_WritingEnd;
            penCanvas.ChangeToEraser += PenCanvas_ChangeToEraser;
            penCanvas.EraseStarted += PenCanvas_EraseStarted;
            penCanvas.Eraseing += PenCanvas_Eraseing;
            penCanvas.EraseEnd += PenCanvas_EraseEnd;
            penCanvas.EraserChanged += PenCanvas_EraserChanged;
        }

        /// <summary>
        /// 设置白板纹理笔工作模式
        /// </summary>
        public void OnTexturePen()
        {
            try
            {
                Release(true);
                // The brush comes from the image resource manager for the toolbar's texture file,
                // and its ImageSource is passed to the canvas together with the file name so that
                // collected strokes carry the file.
                var brush = ImageResourceManager.Instance.GetImageBrush(ServiceRegistry.DocumentVM.ToolBarVM.TexturePenFile);
                var imageWpfSource = brush.ImageSource;
                inkPanel.IsHitTestVisible = true;
                // The size goes through GetObjectPenSize, the same mapping UpdateRenderAttributes
                // applies to TexturePen, so later toolbar changes stay on the same scale.
                inkPanel.Children.Add(penCanvas = new PenCanvas(GetObjectPenSize(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize), ServiceRegistry.DocumentVM.ToolBarVM.PenColor, SWOperationType.TexturePen,
                    ServiceRegistry.DocumentVM.ToolBarVM.TexturePenFile, imageWpfSource));
                InitPenCanvasEvent();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }
        /// <summary>
        /// 设置白板图像笔工作模式
        /// </summary>
        public void OnImagePen()
        {
            try
            {
                Release(true);
                // Same construction as OnTexturePen but with the toolbar's image-pen file and
                // SWOperationType.ImagePen, which PenCanvas_ColletedStroke uses to choose the
                // ImagePenStroke path.
                var brush = ImageResourceManager.Instance.GetImageBrush(ServiceRegistry.DocumentVM.ToolBarVM.ImagePenFile);
                var imageWpfSource = brush.ImageSource;
                inkPanel.IsHitTestVisible = true;
                inkPanel.Children.Add(penCanvas = new PenCanvas(GetObjectPenSize(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize), ServiceRegistry.DocumentVM.ToolBarVM.PenColor, SWOperationType.ImagePen,
                    ServiceRegistry.DocumentVM.ToolBarVM.ImagePenFile, imageWpfSource));
                InitPenCanvasEvent();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }/// <summary>
         /// 设置彩笔工作模式
         /// </summary>
        public void OnDrawRainbowPen()
        {
            // The rainbow canvas gets no handlers from this class and is not updated by
            // UpdateRenderAttributes; Release calls its own Release when the tool changes.
            Release(true);
            inkPanel.IsHitTestVisible = true;
            inkPanel.Children.Add(drawRainbowCanvas = new RainbowPenCanvas());
        }
        /// <summary>
        /// 根据画笔大小 获取 物件的笔触大小
        /// </summary>
        /// <param name="penSize"></param>
        /// <returns></returns>
        private double GetObjectPenSize(double penSize)
        {
            // Maps the toolbar size linearly so that 2 gives 18 and 30 gives 108: for penSize 16,
            // ratio = 14 / 28 = 0.5 and the result is 90 * 0.5 + 18 = 63; sizes outside 2 to 30
            // extrapolate along the same line.
            double ratio = (penSize - 2) / 28;
            return 90 * ratio + 18;
        }

        /// <summary>
        /// 根据画笔大小 获取 图形识别的笔触大小
        /// </summary>
        /// <param name="penSize"></param>
        /// <returns></returns>
        private double GetShapeRecognitionPenSize(double penSize)
        {
            // Same linear scale as GetObjectPenSize onto a narrow range: 2 gives 2, 30 gives 8,
            // and 16 gives 6 * 0.5 + 2 = 5.
            double ratio = (penSize - 2) / 28;
            return 6 * ratio + 2;
        }

        /// <summary>
        /// 更新画笔属性接口方法
        /// </summary>
        /// <param name="penSize">笔触值</param>
        /// <param name="penColor">笔触颜色</param>
        public void UpdateRenderAttributes(double penSize, Color penColor)
        {
            // Sizes are converted with the mapping the active canvas was built with, so a toolbar
            // change keeps texture, image and shape-recognition strokes on their own scale while
            // other pens take the value unchanged.
            if (OperationType == SWOperationType.TexturePen || OperationType == SWOperationType.ImagePen)
            {
                penSize = GetObjectPenSize(penSize);
            }
            else if (OperationType == SWOperationType.ShapeRecognition)
            {
                penSize = GetShapeRecognitionPenSize(penSize);
            }

            // The background check runs only in Teaching and Dual startup modes and only for
            // solid-color page backgrounds; other backgrounds keep the requested pen color.
            if (StartupManager.Instance.Mode == AppStartupMode.Teaching || StartupManager.Instance.Mode == AppStartupMode.Dual)
            {
                if (ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.SwBackground.SwBackgroundType == SWBackgroundType.Color)
                {
                    try
                    {
                        // StrSourceOrKey must parse as a WPF color string here;
                        // ColorHelper.CheckColorAndReturn then decides from the background and
                        // requested colors which color the pen gets.
                        var backgroundColor =
                            (Color)ColorConverter.ConvertFromString(ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.SwBackground.StrSourceOrKey);
                        penColor = ColorHelper.CheckColorAndReturn(backgroundColor, penColor);
                    }
                    catch (Exception ex)
                    {
                        // A value that does not parse is reported and the original pen color is
                        // kept, so the update below still runs.
                        ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
                    }
                }
            }

            // Only the canvases that currently exist are updated; every other tool ignores size
            // and color changes made through this method.
            penCanvas?.UpdateRenderAttributes(penSize, penColor);
            penAndEraserCanvas?.UpdateRenderAttributes(penSize, penColor);
            shapeRecognitionCanvas?.UpdateAttributes(penSize, penColor);
        }
        /// <summary>
        /// 书写开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenCanvas_WritingStarted(object sender, StylusHandleEventArgs e)
        {
        }

        /// <summary>
        /// 确认书写行为笔（防止误判）
        /// </summary>
        private void PenCanvas_WritingVerified(object sender, StylusHandleEventArgs e)
        {
            // Pairs with DocumentVM.WritingEnd in PenCanvas_WritingEnd, bracketing a confirmed
            // writing session.
            ServiceRegistry.DocumentVM.WritingStarted();
        }

        /// <summary>
        /// 书写过程中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenCanvas_Writing(object sender, StylusHandleEventArgs e)
        {
            // Diagnostic messages reach the test log only while a debugger is attached, so this
            // handler has no effect in normal runs.
            if (Debugger.IsAttached && e != null && e.Message != null)
            {
                ServiceRegistry.WinBase.ShowTestLog(e.Message);
            }
        }

        /// <summary>
        /// 收集到笔触
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenCanvas_ColletedStroke(object sender, StylusHandleEventArgs e)
        {
            // Chooses how to store the stroke from OperationType, which by the time a stroke
            // arrives holds the type SetOperationType recorded for the active canvas.
            switch (OperationType)
            {
                case SWOperationType.Pen:
                case SWOperationType.Marker:
                case SWOperationType.SmallLaser:
                case SWOperationType.BigLaser:
                case SWOperationType.AutoPath:
                    {
                        // The page creates the stroke item and its undo history; if an erase
                        // session of the combined tool is open, the new item is also handed to
                        // penAndEraserCore so that session knows about it.
                        var strokeItem = ServiceRegistry.DesignerPage.AddPenStrokeItemAndHistory(e.PenStroke);
                        if (strokeItem != null && penAndEraserCore != null)
                        {
                            penAndEraserCore.AddStroke(strokeItem);
                        }
                    }
                    break;
                case SWOperationType.LaserPen:
                    // Laser strokes go through a separate page method whose name carries no
                    // history, unlike the other branches.
                    ServiceRegistry.DesignerPage.AddLaserPenStrokeItem(e.PenStroke);
                    break;
                case SWOperationType.TexturePen:
                    {
                        // The stroke arrives typed as a base stroke; the canvas built in
                        // OnTexturePen produces TexturePenStroke, whose PenFile records which
                        // texture the stroke used.
                        var texturePenStroke = e.PenStroke as TexturePenStroke;
                        ServiceRegistry.DesignerPage.AddTexturePenStrokeItemAndHistory(texturePenStroke, texturePenStroke.PenFile);
                    }
                    break;
                case SWOperationType.ImagePen:
                    {
                        var imagePenStroke = e.PenStroke as ImagePenStroke;
                        ServiceRegistry.DesignerPage.AddImagePenStrokeItemAndHistory(imagePenStroke, imagePenStroke.PenFile);
                    }
                    break;
            }
        }
        /// <summary>
        /// 书写停止
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenCanvas_WritingEnd(object sender, StylusHandleEventArgs e)
        {
            ServiceRegistry.DocumentVM.WritingEnd();
        }
        /// <summary>
        /// e.Obj carries the eraser canvas; routing the main window's preview stylus events to it
        /// lets the eraser follow the stylus across the whole window until PenCanvas_EraseEnd
        /// removes these same four handlers.
        /// </summary>
        private void PenCanvas_ChangeToEraser(object sender, StylusHandleEventArgs e)
        {
            var eraserRing = e.Obj as EraserCanvas;
            ServiceRegistry.WinBase.PreviewStylusDown += eraserRing.OnStylusDown;
            ServiceRegistry.WinBase.PreviewStylusMove += eraserRing.OnStylusMove;
            ServiceRegistry.WinBase.PreviewStylusUp += eraserRing.OnStylusUp;
            ServiceRegistry.WinBase.StylusLeave += eraserRing.OnStylusLeave;
        }

        #region 画笔橡皮事件
        /// <summary>
        /// 橡皮擦开始擦除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenCanvas_EraseStarted(object sender, EraserHandleEventArgs e)
        {
            // The core is kept across sessions, but its page is set again on every start because
            // the selected page may have changed since the last erase.
            if (eraserCore == null)
            {
                eraserCore = new EraserCore();
            }
            eraserCore.SetEraserPage(ServiceRegistry.DesignerPage);
            eraserCore.OnEraseStarted(e);
            // Starts a writing session like PenCanvas_WritingVerified does; PenCanvas_EraseEnd and
            // pointEraserCanvas_EraseEnd close it with WritingEnd.
            ServiceRegistry.DocumentVM.WritingStarted();
        }
        /// <summary>
        /// 橡皮擦正在擦除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenCanvas_Eraseing(object sender, EraserHandleEventArgs e)
        {
            // The point is shifted by the aspect offset before the core sees it, and the event
            // args are changed in place: with an offset of (40, 0), a point at (500, 300) reaches
            // the core as (460, 300).
            e.EraseingPoint = new Point(
                e.EraseingPoint.X - AspectRatioHelper.AspectOffset.X,
                e.EraseingPoint.Y - AspectRatioHelper.AspectOffset.Y);
            eraserCore?.OnEraseing(e);
        }
        /// <summary>
        /// 橡皮擦擦除完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenCanvas_EraseEnd(object sender, EraserHandleEventArgs e)
        {
            // The sender must be the eraser canvas attached in PenCanvas_ChangeToEraser, since its
            // four handlers are removed here.
            var eraserRing = sender as EraserCanvas;
            ServiceRegistry.WinBase.PreviewStylusDown -= eraserRing.OnStylusDown;
            ServiceRegistry.WinBase.PreviewStylusMove -= eraserRing.OnStylusMove;
            ServiceRegistry.WinBase.PreviewStylusUp -= eraserRing.OnStylusUp;
            ServiceRegistry.WinBase.StylusLeave -= eraserRing.OnStylusLeave;

            // The core finishes the erase after the window handlers are removed, and the writing
            // session opened in PenCanvas_EraseStarted is then closed; eraserCore itself is kept
            // for the next session.
            eraserCore?.OnEraseEnd(e);
            ServiceRegistry.DocumentVM.WritingEnd();
        }
        /// <summary>
        /// 橡皮擦大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenCanvas_EraserChanged(object sender, EraserHandleEventArgs e)
        {
            eraserCore?.OnEraserChanged(e);
        }

        /// <summary>
        /// 画笔橡皮一体书写工具开始擦除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenAndEraserCanvas_EraseStarted(object sender, EraserHandleEventArgs e)
        {
            // A new core is created for each erase session because PenAndEraserCanvas_EraseEnd
            // always discards it.
            if (penAndEraserCore == null)
            {
                penAndEraserCore = new PenAndEraserCore();
            }
            penAndEraserCore.SetEraserPage(ServiceRegistry.DesignerPage);
            penAndEraserCore.OnEraseStarted(e);
            ServiceRegistry.DocumentVM.WritingStarted();
        }
        /// <summary>
        /// 画笔橡皮一体书写工具正在擦除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenAndEraserCanvas_Eraseing(object sender, EraserHandleEventArgs e)
        {
            // Both the single point and the full point collection are shifted by the same aspect
            // offset, so the core receives them in one coordinate space.
            e.EraseingPoint = new Point(
                e.EraseingPoint.X - AspectRatioHelper.AspectOffset.X,
                e.EraseingPoint.Y - AspectRatioHelper.AspectOffset.Y);

            // The core is called only when a point collection is present; an event carrying just
            // the single point is shifted but not forwarded.
            if (e.EraseingPoints != null)
            {
                StylusPointCollection newStylusPoints = new StylusPointCollection();
                foreach (var point in e.EraseingPoints)
                {
                    StylusPoint newPoint = new StylusPoint
                        (point.X - AspectRatioHelper.AspectOffset.X,
                        point.Y - AspectRatioHelper.AspectOffset.Y);
                    newStylusPoints.Add(newPoint);
                }
                e.EraseingPoints = newStylusPoints;
                penAndEraserCore?.OnEraseing(e);
            }
        }
        /// <summary>
        /// 画笔橡皮一体书写工具擦除完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenAndEraserCanvas_EraseEnd(object sender, EraserHandleEventArgs e)
        {
            // The core finishes the erase and the writing session opened in
            // PenAndEraserCanvas_EraseStarted is closed before the core is discarded.
            penAndEraserCore?.OnEraseEnd(e);
            ServiceRegistry.DocumentVM.WritingEnd();
            penAndEraserCore = null;//橡皮笔的擦除是定制行为，每忘隔一笔就需要清除一次，所以每一次的操作都需要实例化，否则画一次笔就不能完成之后的界面匹配。20170808
        }
        /// <summary>
        /// 画笔橡皮一体书写工具大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenAndEraserCanvas_EraserChanged(object sender, EraserHandleEventArgs e)
        {
            penAndEraserCore?.OnEraserChanged(e);//橡皮笔的擦除是定制行为，每忘隔一笔就需要清除一次，所以每一次的操作都需要实例化，否则画一次笔就不能完成之后的界面匹配。20170808
        }
        #endregion

        /// <summary>
        /// 设置白板圆形橡皮擦工作模式
        /// </summary>
        public void OnCircleEraser()
        {
            // The circle eraser canvas gets no handlers from this class, so Release only drops the
            // field and the panel clear removes the control.
            Release(true);
            extendPanel.Children.Add(circleEraserCanvas = new CircleEraserCanvas());
        }

        /// <summary>
        /// 设置白板点橡皮擦工作模式
        /// </summary>
        public void OnPointEraser()
        {
            Release(true);
            // The point eraser uses a fixed 50 by 85 eraser and shares the PenCanvas erase
            // handlers, except for its end handler; HookInput runs after the canvas is on the
            // panel and is undone by UnhookStylus in Release.
            extendPanel.Children.Add(pointEraserCanvas = new PointEraserCanvas(new EraserInfo { Width = 50, Height = 85 }));
            pointEraserCanvas.EraseStarted += PenCanvas_EraseStarted;
            pointEraserCanvas.Eraseing += PenCanvas_Eraseing;
            pointEraserCanvas.EraseEnd += pointEraserCanvas_EraseEnd;
            pointEraserCanvas.EraserChanged += PenCanvas_EraserChanged;
            pointEraserCanvas.HookInput(extendPanel);
        }

        /// <summary>
        /// 设置白板点击选中橡皮擦擦除完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pointEraserCanvas_EraseEnd(object sender, EraserHandleEventArgs e)
        {
            // Unlike PenCanvas_EraseEnd, this handler sets eraserCore to null, so the next
            // point-erase session starts with a new core, and it has no window stylus handlers to
            // remove because input came through HookInput.
            eraserCore?.OnEraseEnd(e);
            eraserCore = null;
            ServiceRegistry.DocumentVM.WritingEnd();
        }
        /// <summary>
        /// 设置手势缩放工作模式
        /// </summary>
        public void OnGestrueZoom()
        {
            Release(true);
            // A new zoom core is built on each call, and its ucGestureZoom control becomes the
            // only child of the extend panel.
            zoomCore = new GestureZoomCore();
            extendPanel.Children.Add(zoomCore.ucGestureZoom);
        }
        /// <summary>
        /// 更新背景后更新手势缩放画布
        /// </summary>
        public void UpdateGestureZoom()
        {
            // Does nothing when gesture zoom is not active, since zoomCore is null after any
            // Release.
            zoomCore?.UpdateGestureZoom();
        }

        /// <summary>
        /// 设置预览模式，禁用白板画布的命中测试
        /// </summary>
        public void OnPreview()
        {
            // Release() turns the designer canvas back on, so disabling it has to come afterwards;
            // the extend panel is left not hit-testable, so the page ignores input in preview.
            Release();
            ServiceRegistry.DesignerCanvas.IsHitTestVisible = false;   //禁用点
            ServiceRegistry.WinBase.CloseAllPopup();
        }

        /// <summary>
        /// 手写板
        /// </summary>
        public void OnGestureboard()
        {
            // Re-applying the mode, for example on a page change, keeps the existing board and its
            // contents instead of rebuilding it.
            if (this.Gestureboard == null)
            {
                Release(true);
                extendPanel.Children.Add(this.Gestureboard = new Gestureboard());
            }
        }

        public void OnDrawElement()
        {
            // Builds a fresh edit-area canvas on the extend panel; OpenEditArea reuses it until a
            // Release drops it.
            Release(true);
            extendPanel.Children.Add(editAreaCanvas = new EditAreaCanvas());

            ServiceRegistry.WinBase.CloseAllPopup();
        }

        internal void OpenEditArea(SWElementType type)
        {
            // The edit area is created on demand, so repeated calls reuse one canvas and only
            // change the element type it is activated for.
            if (editAreaCanvas == null)
            {
                OnDrawElement();
            }
            editAreaCanvas.Active(type);
        }

        public void OnDrawErasableShape()
        {
            // The canvas is added to the panel before Active is called; Release later disposes it
            // rather than releasing it.
            Release(true);
            extendPanel.Children.Add(drawErasableShapeCanvas = new DrawErasableShapeCanvas());

            ServiceRegistry.WinBase.CloseAllPopup();
            drawErasableShapeCanvas.Active();
        }

        public void OnDrawCustomAnimation(Action<DesignerItem, CustomAnimation> drawCompleteCallback)
        {
            // Does nothing with an empty selection; otherwise it narrows the selection to the
            // first selected item with no parent and builds the path canvas for that item.
            if (ServiceRegistry.Selection.Count > 0)
            {
                var currentDI = ServiceRegistry.Selection.OfType<DesignerItem>().FirstOrDefault(item => item.ParentID == Guid.Empty);
                Release(true);
                ServiceRegistry.SelectionService.SelectItem(currentDI); // operate one item only, let selection item be first one.
                customAnimationCanvas = new CustomAnimationCanvas(currentDI);
                // The callback is stored on the canvas, which calls it with the item and the drawn
                // CustomAnimation when the path is finished.
                customAnimationCanvas.DrawComplete = drawCompleteCallback;
                extendPanel.Children.Add(customAnimationCanvas);

                ServiceRegistry.WinBase.CloseAllPopup();
                ServiceRegistry.WinBase.ShowTipMsg("鼠标移动轻点左键绘制直线，长按左键移动绘制曲线，鼠标右键完成自定义路径绘制", true, 5);
            }
        }

        public void OnDrawGeomtry()
        {
            // In teaching mode the toolbar is moved to path selection before the polygon canvas
            // replaces the current tool.
            if (StartupManager.Instance.IsTeaching)
                ServiceRegistry.DocumentVM.ToolBarVM.PathSelectionCommand.Execute();

            Release(true);
            drawPolygonCanvas = new DrawPolygonCanvas();
            extendPanel.Children.Add(drawPolygonCanvas);

            ServiceRegistry.WinBase.CloseAllPopup();
        }

        public void OnEditGeometry(bool addHistory = true)
        {
            // Runs only when exactly one PolygonItem is selected; the popups are closed either
            // way.
            if (ServiceRegistry.Selection.Count == 1 && ServiceRegistry.Selection[0] is PolygonItem)
            {
                PolygonItem polygonItem = ServiceRegistry.Selection[0] as PolygonItem;
                Release(true);
                // The history entry records the editor changing from closed to open, so undo can
                // return to the state before editing; callers pass false when no such step should
                // be recorded.
                if (addHistory)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(new OpenEditCanvasOperaterParam()
                    {
                        ID = polygonItem.ID,
                        Type = polygonItem.SwElement.SwElementType,
                        OldEditState = false,
                        NewEditState = true,
                    });
                }
                // The editor receives the selected item and the undo step is already recorded
                // before the canvas appears.
                editPolygonCanvas = new EditPolygonCanvas(polygonItem);  // copy to temp polygon item
                extendPanel.Children.Add(editPolygonCanvas);
            }

            ServiceRegistry.WinBase.CloseAllPopup();
        }
        public void OnDrawGeomtryCircles()
        {
            // The toolbar is switched to path selection first, then the circle canvas is placed in
            // draw mode.
            ServiceRegistry.DocumentVM.ToolBarVM.TryToSwitchToPathSelectionMode();
            Release(true);
            geometryCircleCanvas = new GeometryCircleCanvas(EditMode.Draw);
            extendPanel.Children.Add(geometryCircleCanvas);

            ServiceRegistry.WinBase.CloseAllPopup();
        }

        public void OnEditGeometryCircles()
        {
            if (ServiceRegistry.Selection.Count == 1)
            {
                // The selected circle is hidden while the editor shows its own copy; a selection
                // of any other type, or of more than one item, does nothing.
                var geometryCircleItem = ServiceRegistry.Selection[0] as GeometryCircleItem;
                if (geometryCircleItem != null)
                {
                    geometryCircleItem.Visibility = Visibility.Hidden;
                    Release(true);
                    geometryCircleCanvas = new GeometryCircleCanvas(geometryCircleItem, EditMode.Edit);
                    extendPanel.Children.Add(geometryCircleCanvas);
                }
            }

            ServiceRegistry.WinBase.CloseAllPopup();
        }

        public void OnSetGeometryCircleAngle()
        {
            if (ServiceRegistry.Selection.Count == 1)
            {
                var geometryCircleItem = ServiceRegistry.Selection[0] as GeometryCircleItem;
                if (geometryCircleItem != null)
                {
                    // Setting an arc is offered only when the circle element holds exactly one
                    // circle; otherwise the method returns before hiding anything or closing
                    // popups.
                    if ((geometryCircleItem.SwElement as TalmeRen.Entity.Elements.Geometry.SWGeometryCircle).CircleList.Count != 1)
                    {
                        return;
                    }

                    geometryCircleItem.Visibility = Visibility.Hidden;
                    Release(true);
                    geometryCircleCanvas = new GeometryCircleCanvas(geometryCircleItem, EditMode.SetArc);
                    extendPanel.Children.Add(geometryCircleCanvas);
                }
            }

            ServiceRegistry.WinBase.CloseAllPopup();
        }

        public void CheckToEndDrawGeometryCircle()
        {
            // Ends only the circle tool without a full Release: the extend panel is cleared but
            // left hit-testable, the ink panel is disabled and the selection is cleared.
            if (geometryCircleCanvas != null)
            {
                ServiceRegistry.DesignerCanvas.IsHitTestVisible = true;
                extendPanel.Children.Clear();
                extendPanel.IsHitTestVisible = true;
                inkPanel.IsHitTestVisible = false;
                geometryCircleCanvas.Release(); geometryCircleCanvas = null;
                ServiceRegistry.SelectionService?.ClearAndCallSelectionChanged();
            }
        }

        public void OnDrawLineSegmentCanvas()
        {
            // A line-segment tool that is already open is kept as it is, so a repeated call does
            // not reset it or the selection.
            if (drawLineSegmentCanvas != null)
            {
                return;
            }
            Release(true);
            drawLineSegmentCanvas = new DrawLineSegmentCanvas();
            extendPanel.Children.Add(drawLineSegmentCanvas);

            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
        }

        public void OnDrawGeometry3DItem(TDType g3dType)
        {
            Release(true);
            string strMsg;
            // The tip names the solid; any TDType other than cube, cylinder or cone gets the last
            // name.
            if (g3dType == TDType.Cube)
                strMsg = "立方体";
            else if (g3dType == TDType.Cylinder)
                strMsg = "圆柱体";
            else if (g3dType == TDType.Cone)
                strMsg = "圆锥体";
            else
                strMsg = "圆台";

            // Teaching mode gets touch wording and other modes get mouse wording; both tips stay
            // up with the same duration argument of 7.
            if (StartupManager.Instance.IsTeaching)
                ServiceRegistry.WinBase.ShowTipMsg("在白板上按下并拖拽移动接触点，可绘制出" + strMsg, true, 7);
            else
                ServiceRegistry.WinBase.ShowTipMsg("在白板上左键按下并拖拽移动，可绘制出" + strMsg, true, 7);

            // CreateExtensionCanvas runs Release with the selection cleared and returns a blank
            // canvas the solid draws on.
            var extensionLayer = CreateExtensionCanvas(true);
            _geometry3DItem = DesignerItem.CreateDesignerItemByType(SWElementType.Geometry3DItem) as Geometry3DItem;
            // If the factory does not return a Geometry3DItem, the method stops with the extension
            // canvas left on the panel and no finish handler attached.
            if (_geometry3DItem == null) return;

            _geometry3DItem.DrawGeometry3DFinished += Geometry3DItem_DrawGeometry3DFinished;
            _geometry3DItem.BeginDrawGeometry3D(extensionLayer, g3dType);
        }

        private void Geometry3DItem_DrawGeometry3DFinished()
        {
            if (_geometry3DItem == null)
                return;

            // Detaching first means a second finish notification from the same item cannot add it
            // to the page twice.
            _geometry3DItem.DrawGeometry3DFinished -= Geometry3DItem_DrawGeometry3DFinished;

            ServiceRegistry.DesignerPage.AddDesignerItem(_geometry3DItem);

            // The border color follows the pen color the toolbar picks for this page's background;
            // when that returns null the item keeps its own border and no history is written for
            // the change.
            Color? defaultColor = ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage, false);
            if (defaultColor != null)
                _geometry3DItem.SetBorderColorWithoutHistory(defaultColor.ToString());
            // The tool is switched back to selection before the new item is selected, so the
            // selection is made in the selection mode.
            DesignerMode.ExecuteSelector();
            ServiceRegistry.SelectionService.SelectItem(_geometry3DItem);
            ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();

            // The created element is recorded as a clone taken after the border color is set, with
            // no old element, so undo removes the item and redo recreates it.
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = _geometry3DItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = _geometry3DItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = _geometry3DItem.SwElement.Clone(true),
            });

            //开始设置3D对象的大小
            if (StartupManager.Instance.IsTeaching)
                _geometry3DItem.StartSet3DSize();
            // Cleared after the size step is started, which makes any later finish call return at
            // the null check.
            _geometry3DItem = null;
        }

        private void OnShapeRecognition()
        {
            Release(true);
            // The canvas starts at GetShapeRecognitionPenSize of the toolbar size, the same
            // mapping UpdateRenderAttributes applies while this mode is active.
            shapeRecognitionCanvas = new ShapeRecognitionCanvas(GetShapeRecognitionPenSize(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize), ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
            inkPanel.IsHitTestVisible = true;
            inkPanel.Children.Add(shapeRecognitionCanvas);
            shapeRecognitionCanvas.WritingVerified += PenCanvas_WritingVerified;
            shapeRecognitionCanvas.WritingEnd += PenCanvas_WritingEnd;
            shapeRecognitionCanvas.ShapeRecognition += ShapeRecognitionCanvas_ShapeRecognition;
        }

        private void OnShapeRecognitionControl()
        {
            Release(true);
            // Built the same way as OnShapeRecognition, but recognized shapes go to the gesture
            // handler instead of being added to the page.
            shapeRecognitionCanvas = new ShapeRecognitionCanvas(GetShapeRecognitionPenSize(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize), ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
            inkPanel.IsHitTestVisible = true;
            inkPanel.Children.Add(shapeRecognitionCanvas);
            shapeRecognitionCanvas.WritingVerified += PenCanvas_WritingVerified;
            shapeRecognitionCanvas.WritingEnd += PenCanvas_WritingEnd;
            shapeRecognitionCanvas.ShapeRecognition += ShapeRecognitionControlCanvas_ShapeRecognition;
        }

        private void ShapeRecognitionControlCanvas_ShapeRecognition(object sender, ShapeRecognitionHandleEventArgs e)
        {
            try
            {
                switch (e.Type)
                {
                    case ShapeType.Left:
                    case ShapeType.Right:
                    case ShapeType.Loop:
                    case ShapeType.Close:
                    case ShapeType.Open:
                    case ShapeType.WriteDeleted:
                        // For these gestures, when the current window's type name matches the
                        // minor screen's type name, the window it came from is activated before
                        // the action runs.
                        if (string.Equals(ServiceRegistry.WinBase?.GetType().ToString(), ScreenHelper.Instance.MinorScreenTypeName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ServiceRegistry.WinBase?.FromWin?.Activate();
                        }
                        break;
                }

                switch (e.Type)
                {
                    case ShapeType.Left:
                        {
                            // Left and right shapes act the same: horizontal travel must exceed
                            // 30, and a right-to-left move goes back. For example start X 400 and
                            // end X 350 differ by 50 and turn to the previous page, while 400 to
                            // 380 differs by only 20 and does nothing.
                            if (Math.Abs(e.StartPoint.X - e.EndPoint.X) > 30)
                            {
                                if (e.StartPoint.X > e.EndPoint.X)
                                {
                                    ServiceRegistry.DocumentVM.PageControllerVM.PreviousPageCommand.Execute();
                                }
                                else
                                {
                                    ServiceRegistry.DocumentVM.PageControllerVM.NextPageCommand.Execute();
                                }
                            }
                        }
                        break;
                    case ShapeType.Right:
                        {
                            if (Math.Abs(e.StartPoint.X - e.EndPoint.X) > 30)
                            {
                                if (e.StartPoint.X > e.EndPoint.X)
                                {
                                    ServiceRegistry.DocumentVM.PageControllerVM.PreviousPageCommand.Execute();
                                }
                                else
                                {
                                    ServiceRegistry.DocumentVM.PageControllerVM.NextPageCommand.Execute();
                                }
                            }
                            break;
                        }
                    // A loop gathers the IDs of ink strokes and elements it covers, adds the
                    // matching items to the selection and deletes the current selection.
                    case ShapeType.Loop://划圈选择
                        {
                            List<Guid> lstGuid = new List<Guid>();
                            // Only top-level strokes are tested, so strokes inside a group are not
                            // picked by the stroke pass.
                            var penStrokeItems = ServiceRegistry.DesignerCanvas.Children.OfType<PenStrokeItem>().Where(o => o.ParentID == Guid.Empty);
                            // DesignerItem collection
                            var designItems = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>();
                            var selectGeometry = e.Geometry;
                            // The recognized geometry is positioned relative to its bounds, so it
                            // is moved by the bounds origin into canvas coordinates before any
                            // test.
                            selectGeometry.Transform = new TranslateTransform(e.Bounds.X, e.Bounds.Y);

                            // 优先选笔迹内容
                            foreach (var item in penStrokeItems)
                            {
                                var bounds = item.GetBounds(0.0, 0.0);
                                var rectGeometry = new RectangleGeometry(bounds);

                                // The stroke's bounding rectangle is a coarse filter; strokes
                                // whose rectangle does not touch the loop are skipped without
                                // checking their points.
                                if (selectGeometry.FillContainsWithDetail(rectGeometry) != IntersectionDetail.Empty)
                                {
                                    // The stroke is cloned before it is moved by the item's
                                    // top-left corner, so the page item keeps its own points
                                    // untouched.
                                    var stroke = item.InnerStroke.Clone();
                                    Matrix matrix = new Matrix();
                                    matrix.Translate(bounds.Left, bounds.Top);
                                    stroke.Transform(matrix, true);

                                    for (int k = 0; k < stroke.StylusPoints.Count; k++)
                                    {
                                        var stylusPoint = stroke.StylusPoints[k];
                                        var pt = new Point(stylusPoint.X, stylusPoint.Y);
                                        // A stroke is chosen once any of its points lies inside
                                        // the loop within the stroke tolerance.
                                        if (selectGeometry.FillContains(pt,ScreenHelper.StrokeTolerance, ToleranceType.Absolute))
                                        {
                                            lstGuid.Add(item.ID);
                                            break;
                                        }
                                        else if (k > 0)
                                        {
                                            // When no point lies inside, each segment from the
                                            // previous point is tested, and a stroke whose line
                                            // only crosses the loop is chosen as well.
                                            var pt1 = stroke.StylusPoints[k - 1].ToPoint();
                                            PathGeometry pathGeo = new PathGeometry();
                                            PathSegmentCollection pathSegmentColl = new PathSegmentCollection();
                                            LineSegment ls = new LineSegment();
                                            ls.Point = pt;
                                            pathSegmentColl.Add(ls);
                                            pathGeo.Figures.Add(new PathFigure(pt1, pathSegmentColl, false));
                                            if (selectGeometry.FillContainsWithDetail(pathGeo, ScreenHelper.StrokeTolerance, ToleranceType.Absolute)== IntersectionDetail.Intersects)
                                            {
                                                lstGuid.Add(item.ID);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // The hit test visits every visual under the loop; map tree nodes
                            // report their owning item's ItemID so a hit on a node selects its
                            // map, and the Contains check skips IDs already found.
                            VisualTreeHelper.HitTest(ServiceRegistry.DesignerCanvas, null, result =>
                            {
                                FrameworkElement element = result.VisualHit as FrameworkElement;
                                if (element != null && element.DataContext != null && element.DataContext is SWElement)
                                {
                                    SWElement swElement = element.DataContext as SWElement;
                                    Guid id = swElement is SWMapTreeNode ? (swElement as SWMapTreeNode).ItemID : swElement.ID;
                                    if (!lstGuid.Contains(id))
                                    {
                                        lstGuid.Add(id);
                                    }
                                }
                                return HitTestResultBehavior.Continue;
                            }, new GeometryHitTestParameters(selectGeometry));

                            // Items are matched by their element ID, which covers the stroke IDs
                            // and the hit-test IDs in one pass.
                            foreach (DesignerItem item in designItems.Where(o => lstGuid.Contains(o.SwElement.ID)))
                            {
                                    ServiceRegistry.DesignerCanvas.SelectionService.AddToSelection(item);
                            }
                            ServiceRegistry.DesignerPage.DeleteCurrentSelection();
                        }
                        break;
                    case ShapeType.Open:
                    case ShapeType.Close:
                        {
                            // Open and close shapes open the magnifier after half a second, and
                            // the oscillation shapes open the spotlight after the same delay;
                            // WriteDeleted only triggers the window activation above.
                            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.5), () =>
                            {
                                ServiceRegistry.DocumentVM.ToolBarVM.OpenMagnifierCommand.Execute();
                            });
                        }
                        break;
                    case ShapeType.Loscillation:
                    case ShapeType.Rscillation:
                        {
                            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.5), () =>
                            {
                                ServiceRegistry.DocumentVM.ToolBarVM.OpenSpotlightCommand.Execute();
                            });
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in a gesture is reported in a message box rather than thrown back to
                // the canvas that raised the event.
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void ShapeRecognitionCanvas_ShapeRecognition(object sender, ShapeRecognitionHandleEventArgs e)
        {
            try
            {
                switch (e.Type)
                {
                    // 实时微课 添加左右箭头
                    case ShapeType.Left:
                        {
                            var arrowLineItem = DesignerItem.CreateDesignerItemByType(SWElementType.TeachingArrowLineItem) as TeachingArrowLineItem;
                            // The pen size is cast to int, so a fractional size is truncated, for
                            // example 5.8 becomes 5.
                            AddArrowLineItemToDesignerCanvas(arrowLineItem, e.StartPoint, e.EndPoint, e.PenColor.ToString(), (int)e.PenSize);
                            break;
                        }
                    // 实时微课 添加右侧箭头
                    case ShapeType.Right:
                        {
                            // The right arrow uses its own element type, but the factory's result
                            // is handled as a TeachingArrowLineItem so both arrows share one
                            // helper.
                            var arrowLineItem = DesignerItem.CreateDesignerItemByType(SWElementType.TeachingRightArrowLineItem) as TeachingArrowLineItem;
                            AddArrowLineItemToDesignerCanvas(arrowLineItem, e.StartPoint, e.EndPoint, e.PenColor.ToString(), (int)e.PenSize);
                            break;
                        }
                    default:
                        // Every other recognized type becomes an erasable shape item on the page.
                        AddShapeToDesignerCanvas(e);    // 识别的图形添加到白板上
                        break;
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void AddShapeToDesignerCanvas(ShapeRecognitionHandleEventArgs e)
        {
            ErasableShapeItem item = DesignerItem.CreateDesignerItemByType(SWElementType.ErasableShapeItem) as ErasableShapeItem;
            // The item is added to the page before its colors, thickness and geometry are set, and
            // the history snapshot is taken only after all of them.
            ServiceRegistry.DesignerPage.AddDesignerItem(item);

            item.SwElement.StrStrokeColor = e.PenColor.ToString();
            item.SwElement.StrFillColor = e.PenColor.ToString();
            item.SwElement.IntStrokeThickness = e.PenSize.ToInt32();
            // The fill color is stored as the pen color, while the geometry is shown with a
            // transparent brush, and stroke thickness is ignored when fitting it into the bounds.
            item.ShowGeometries(e.Geometry, Brushes.Transparent, e.Bounds, ignoreStrokeThickness: true);

            // The aspect offset is applied to the element before the history clone, so undo and
            // redo restore the offset position.
            AspectRatioHelper.AppendOffset(item.SwElement);

            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = item.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = item.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = item.SwElement.Clone(true),
            });
        }

		/// <summary>
		/// 添加箭头条目到页面
		/// </summary>
		/// <param name="arrowLineItem">箭头对象</param>
		/// <param name="startPoint">开始点</param>
		/// <param name="endPoint">结束点</param>
		/// <param name="strPenColor">颜色值</param>
		/// <param name="penSize">笔触大小</param>
		private void AddArrowLineItemToDesignerCanvas(TeachingArrowLineItem arrowLineItem, Point startPoint, Point endPoint, string strPenColor, int penSize)
        {
            // The line is set from the two points before the item joins the page, and UpdateLayout
            // runs after it is added and before its rectangle is set from the same points.
            arrowLineItem.InitialLine(startPoint, endPoint);
            ServiceRegistry.DesignerPage.AddDesignerItem(arrowLineItem);
            arrowLineItem.UpdateLayout();

            arrowLineItem.SwElement.StrStrokeColor = strPenColor;
            arrowLineItem.SwElement.StrFillColor = strPenColor;
            arrowLineItem.SwElement.IntStrokeThickness = penSize;

            arrowLineItem.SetItemRect(startPoint, endPoint);

            // 校正时空点的坐标一致
            AspectRatioHelper.AppendOffset(arrowLineItem.SwElement);

            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = arrowLineItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = arrowLineItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = arrowLineItem.SwElement.Clone(true),
            });
        }

        #region CurveShape

        public void OnDrawCurveShape()
        {
            // The curve canvas is placed on the extend panel; a right click ends drawing, as the
            // tip shown here tells the user.
            Release(true);
            extendPanel.Children.Add(drawCurveShapeCanvas = new DrawCurveShapeCanvas());

            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.WinBase.ShowTipMsg("鼠标移动轻点左键绘制直线，长按左键移动绘制曲线，鼠标右键完成绘制", true, 5);
        }

        public void OnEditCurveShape(bool addHistory = true)
        {
            // Runs only for exactly one selected CurveShapeItem; the history entry records opening
            // the editor, as in OnEditGeometry.
            if (ServiceRegistry.Selection.Count == 1 && ServiceRegistry.Selection[0] is CurveShapeItem)
            {
                CurveShapeItem curveShapeItem = ServiceRegistry.Selection[0] as CurveShapeItem;
                Release(true);
                if (addHistory)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(new OpenEditCanvasOperaterParam()
                    {
                        ID = curveShapeItem.ID,
                        Type = curveShapeItem.SwElement.SwElementType,
                        OldEditState = false,
                        NewEditState = true,
                    });
                }
                extendPanel.Children.Add(editCurveShapeCanvas = new EditCurveShapeCanvas(curveShapeItem));
            }

            ServiceRegistry.WinBase.CloseAllPopup();
        }

        public void RefreshEditCurveShapeCanvas()
        {
            // Does nothing when no curve editor is open.
            editCurveShapeCanvas?.RefreshControlLine();
        }
        #endregion

        #region Clipping

        public void OnClippingImage(bool addHistory = true)
        {
            // Works only with exactly one selected ImageItem and edits a clone of its element, so
            // the original stays unchanged until ClippingEditor_EditCompleted copies the result
            // back.
            if (ServiceRegistry.Selection.Count == 1 && ServiceRegistry.Selection[0] is ImageItem)
            {
                ImageItem imageItem = ServiceRegistry.Selection[0] as ImageItem;
                Release(true);
                if (addHistory)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(new OpenEditCanvasOperaterParam()
                    {
                        ID = imageItem.ID,
                        Type = imageItem.SwElement.SwElementType,
                        OldEditState = false,
                        NewEditState = true,
                    });
                }
                var swImage = imageItem.SwElement.Clone(false) as SWImage;
                extendPanel.Children.Add(clippingEditor = new ClippingEditor(swImage, extendPanel.Width, extendPanel.Height));
                // The original is marked as editing; ClippingEditor_Exit clears the flag on the
                // item found by the edited element's ID.
                imageItem.IsEditing = true;
                // The four editor events are attached to this object's handlers: changes record
                // history steps, while complete and cancel release the editor and record the
                // close.
                clippingEditor.ClippingChanged += ClippingEditor_ClippingChanged;
                clippingEditor.EditCompleted += ClippingEditor_EditCompleted;
                clippingEditor.EditCancel += ClippingEditor_EditCancel;
                clippingEditor.Exit += ClippingEditor_Exit;
            }

            ServiceRegistry.WinBase.CloseAllPopup();
        }

        private void ClippingEditor_Exit(object sender, CommonEventArgs e)
        {
            var editor = sender as ClippingEditor;
            var swImage = editor.SwClippingImage;

            DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(swImage.ID);
            if (item != null)
            {
                item.IsEditing = false;
            }
        }

        private void ClippingEditor_ClippingChanged(object sender, CommonEventArgs e)
        {
            var editor = sender as ClippingEditor;
            // The editor sends four values in order: old bounds, new bounds, old shape and new
            // shape, with the shapes parsed from strings into SWClippingShape.
            var args = (e.Args as object[]);
            Rect oldBounds = args[0].ToRect();
            Rect newBounds = args[1].ToRect();
            SWClippingShape oldShape = args[2].StringToEnum<SWClippingShape>();
            SWClippingShape newShape = args[3].StringToEnum<SWClippingShape>();

            // Each change becomes its own history step with copied rectangles, so undo can walk
            // back through the clipping changes one at a time.
            ServiceRegistry.HistoryHelper.AddHistory(new ClippingImageInfoOperaterParam()
            {
                ID = editor.SwClippingImage.ID,
                Type = editor.SwClippingImage.SwElementType,
                OldClippingShape = oldShape,
                OldClipBounds = new Rect() { X = oldBounds.X, Y = oldBounds.Y, Width = oldBounds.Width, Height = oldBounds.Height },
                NewClippingShape = newShape,
                NewClipBounds = new Rect() { X = newBounds.X, Y = newBounds.Y, Width = newBounds.Width, Height = newBounds.Height },
            });
        }

        private void ClippingEditor_EditCompleted(object sender, CommonEventArgs e)
        {
            // Release(false) removes the editor and leaves the extend panel not hit-testable
            // before the result is applied to the page.
            var swImage = e.Args as SWImage;
            Release(false);
            ImageItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(swImage.ID) as ImageItem;
            if (item != null)
            {
                SWImage oldSwImage = item.SwElement as SWImage;
                List<OperaterParamBase> lstOperaterParam = new List<OperaterParamBase>();
                // Both history steps are built from the original element before its values are
                // overwritten below, so the old bounds and clip ratios are still the pre-edit
                // ones.
                lstOperaterParam.Add(new ImageBoundsOperaterParam()
                {
                    ID = oldSwImage.ID,
                    Type = oldSwImage.SwElementType,
                    OldItemBounds = new Rect() { X = oldSwImage.DblX, Y = oldSwImage.DblY, Width = oldSwImage.DblWidth, Height = oldSwImage.DblHeight },
                    OldClippingShape = oldSwImage.SwClippingShape,
                    OldClipBounds = new Rect() { X = oldSwImage.DblClipXRatio, Y = oldSwImage.DblClipYRatio, Width = oldSwImage.DblClipWidthRatio, Height = oldSwImage.DblClipHeightRatio },
                    NewItemBounds = new Rect() { X = swImage.DblX, Y = swImage.DblY, Width = swImage.DblWidth, Height = swImage.DblHeight },
                    NewClippingShape = swImage.SwClippingShape,
                    NewClipBounds = new Rect() { X = swImage.DblClipXRatio, Y = swImage.DblClipYRatio, Width = swImage.DblClipWidthRatio, Height = swImage.DblClipHeightRatio },
                });
                lstOperaterParam.Add(new OpenClippingEditorOperaterParam()
                {
                    ID = item.ID,
                    Type = item.SwElement.SwElementType,
                    OldEditState = true,
                    NewEditState = false,
                    OldClippingShape = swImage.SwClippingShape,
                    OldClipBounds = new Rect() { X = swImage.DblClipXRatio, Y = swImage.DblClipYRatio, Width = swImage.DblClipWidthRatio, Height = swImage.DblClipHeightRatio },
                    NewClippingShape = swImage.SwClippingShape,
                    NewClipBounds = new Rect() { X = swImage.DblClipXRatio, Y = swImage.DblClipYRatio, Width = swImage.DblClipWidthRatio, Height = swImage.DblClipHeightRatio },
                });
                // The bounds change and the closing of the editor are added together as one list,
                // so they are undone together.
                ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);

                // The edited clone's position, size, shape and clip ratios are copied onto the
                // element the page item uses, after which ReferInverted runs on the item and the
                // item is selected again.
                oldSwImage.DblX = swImage.DblX;
                oldSwImage.DblY = swImage.DblY;
                oldSwImage.DblWidth = swImage.DblWidth;
                oldSwImage.DblHeight = swImage.DblHeight;
                oldSwImage.SwClippingShape = swImage.SwClippingShape;
                oldSwImage.DblClipXRatio = swImage.DblClipXRatio;
                oldSwImage.DblClipYRatio = swImage.DblClipYRatio;
                oldSwImage.DblClipWidthRatio = swImage.DblClipWidthRatio;
                oldSwImage.DblClipHeightRatio = swImage.DblClipHeightRatio;
                item.ReferInverted();
                ServiceRegistry.SelectionService.SelectItem(item);
            }
        }

        private void ClippingEditor_EditCancel(object sender, CommonEventArgs e)
        {
            // Nothing is copied back on cancel; only the closing of the editor is recorded, with
            // the edited clone's clip values as both old and new.
            var swImage = e.Args as SWImage;
            Release(false);
            ImageItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(swImage.ID) as ImageItem;
            if (item != null)
            {
                ServiceRegistry.SelectionService.SelectItem(item);
                ServiceRegistry.HistoryHelper.AddHistory(new OpenClippingEditorOperaterParam()
                {
                    ID = item.ID,
                    Type = item.SwElement.SwElementType,
                    OldEditState = true,
                    NewEditState = false,
                    OldClippingShape = swImage.SwClippingShape,
                    OldClipBounds = new Rect() { X = swImage.DblClipXRatio, Y = swImage.DblClipYRatio, Width = swImage.DblClipWidthRatio, Height = swImage.DblClipHeightRatio },
                    NewClippingShape = swImage.SwClippingShape,
                    NewClipBounds = new Rect() { X = swImage.DblClipXRatio, Y = swImage.DblClipYRatio, Width = swImage.DblClipWidthRatio, Height = swImage.DblClipHeightRatio },
                });
            }
        }

        public void RefreshClippingArea(Guid itemID, SWClippingShape swClippingShape, Rect clipBounds)
        {
            // If no clipping editor is open, the item is selected and the editor is opened without
            // a history entry; the given shape and bounds are then applied to the editor and
            // ReferInverted runs on the item.
            ImageItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(itemID) as ImageItem;
            if (item != null)
            {
                if (clippingEditor == null)
                {
                    ServiceRegistry.SelectionService.SelectItem(item);
                    OnClippingImage(false);
                }
                clippingEditor?.RefreshClippingArea(swClippingShape, clipBounds);
                item.ReferInverted();
            }
        }
        #endregion

        #region FloodFiller

        public void OnMattingImage(bool addHistory = true)
        {
            if (ServiceRegistry.Selection.Count == 1 && ServiceRegistry.Selection[0] is ImageItem)
            {
                ImageItem imageItem = ServiceRegistry.Selection[0] as ImageItem;
                // The clone is taken before Release, and the history entry uses the
                // FloodFillerImageItem type rather than the item's own element type.
                var swImage = imageItem.SwElement.Clone(false) as SWImage;
                Release(true);

                if (addHistory)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(new OpenEditCanvasOperaterParam()
                    {
                        ID = imageItem.ID,
                        Type = SWElementType.FloodFillerImageItem,
                        OldEditState = false,
                        NewEditState = true,
                    });
                }

                extendPanel.Children.Add(floodFillerArea = new FloodFillerArea(swImage, extendPanel.Width, extendPanel.Height));

                floodFillerArea.EditCancel += FloodFiller_EditCancel;
                floodFillerArea.FloodFillerCompleted += FloodFiller_EditCompleted;
                floodFillerArea.FloodFillerChanged += FloodFillerArea_FloodFillerChanged;

                imageItem.IsEditing = true;
                // The original image is hidden while the flood-fill area shows the clone; cancel
                // and complete make it visible again.
                imageItem.Visibility = Visibility.Hidden;
            }

            ServiceRegistry.WinBase.CloseAllPopup();
        }

        private void FloodFillerArea_FloodFillerChanged(object sender, CommonEventArgs e)
        {
            var editor = sender as FloodFillerArea;
            var swFloodFiller = e.Args as SWImage;
            // Each fill records the editor's old and new image paths, so undo can switch between
            // image files.
            ServiceRegistry.HistoryHelper.AddHistory(new FloodFillerOperaterParam()
            {
                ID = swFloodFiller.ID,
                Type = swFloodFiller.SwElementType,
                ImageSourcePath = swFloodFiller.StrPath,
                OldImagePath = editor.OldImagePath,
                NewImagePath = editor.NewImagePath,
            });
        }

        private void FloodFiller_EditCancel(object sender, CommonEventArgs e)
        {
            var swFloodFiller = e.Args as SWImage;
            // Release(false) removes the fill area first; the original image is shown and selected
            // again, and the editor close is recorded.
            Release(false);
            ImageItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(swFloodFiller.ID) as ImageItem;
            if (item != null)
            {
                item.Visibility = Visibility.Visible;
                ServiceRegistry.SelectionService.SelectItem(item);
            }
            ServiceRegistry.HistoryHelper.AddHistory(new OpenEditCanvasOperaterParam()
            {
                ID = item.ID,
                Type = SWElementType.FloodFillerImageItem,
                OldEditState = true,
                NewEditState = false,
            });
        }

        private void FloodFiller_EditCompleted(object sender, CommonEventArgs e)
        {
            var swFloodFiller = e.Args as SWImage;

            Release(false);
            ImageItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(swFloodFiller.ID) as ImageItem;
            if (item != null)
            {
                // The completed fill replaces the item's image source with the path from the
                // edited clone before the item is shown again and selected.
                item.SetSource(swFloodFiller.StrPath);
                item.Visibility = Visibility.Visible;
                item.ReferInverted();
                ServiceRegistry.SelectionService.SelectItem(item);
            }
            ServiceRegistry.HistoryHelper.AddHistory(new OpenEditCanvasOperaterParam()
            {
                ID = item.ID,
                Type = SWElementType.FloodFillerImageItem,
                OldEditState = true,
                NewEditState = false,
            });
        }

        public void FloodFiller_SetSource(string paramPath)
        {
            // Does nothing when no flood-fill area is open.
            floodFillerArea?.SetEditBitmapImage(paramPath);
        }

        #endregion

        public Canvas CreateExtensionCanvas(bool clearSelection = false)
        {
            // Releases the current tool, optionally clearing the selection, and keeps the extend
            // panel hit-testable so the returned canvas receives input.
            Release(true, clearSelection);
            extensionCanvas = new Canvas();
            extensionCanvas.Background = Brushes.Transparent;
            extendPanel.Children.Add(extensionCanvas);

            ServiceRegistry.WinBase.CloseAllPopup();
            // The size is read from the panel's ActualWidth and ActualHeight after the canvas is
            // added, so the canvas covers the laid-out panel.
            extensionCanvas.Width = extendPanel.ActualWidth;
            extensionCanvas.Height = extendPanel.ActualHeight;
            return extensionCanvas;
        }

        public void ExtensionCanvasOperationFinished()
        {
            // Re-applying the current type on the registered DesignerMode runs Release, which
            // removes the extension canvas and rebuilds the tool that was active before.
            ServiceRegistry.DesignerMode.SetOperationType(ServiceRegistry.DesignerMode.OperationType);
        }
    }

}
