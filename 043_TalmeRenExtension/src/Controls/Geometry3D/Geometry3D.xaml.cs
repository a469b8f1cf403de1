/*
 * Hosts one 3D solid (cone, cylinder, cube or frustum) drawn by BaseGeometry3D and edits it. The
 * solid can be rebuilt from a stored SWGeometry3DEntity, drawn with the mouse on a canvas, or
 * created directly from sizes. The edits are rotating, filling, edge colour and thickness,
 * resizing, expanding and packing, and converting between shapes. After any step that changes the
 * solid's 2D footprint, the control reads the rect back from BaseGeometry3D, resizes itself and
 * raises DrawCompleted. Edits are reported through DataChanged as "key!payload" strings, and Redo
 * and Undo replay those strings through ExecuteHistory, which dispatches on the key. The drag
 * thumb is hidden while a Start…/End… operation is active, so each Start call must be matched by
 * its End call.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using TalmeRen.Entity.Extension;
using TalmeRen.Utilities;
using TalmeRen.Extension.Entity;
using TalmeRen.Extension.Enums;
using TalmeRen.Extension.Entity.Geometry3D;
using System.Windows.Media.Media3D;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// Geometry3D.xaml 的交互逻辑
    /// </summary>
    public partial class Geometry3D : UserControl, Interface.IExtension, Interface.IDrawCanvas
    {
        /// <summary>
        /// Callback raised at the end of every ExecuteHistory call that gets past the format check,
        /// whether it came from Redo or Undo.
        /// </summary>
        public delegate void CtrlRedoUndoEndEvent();
        public CtrlRedoUndoEndEvent OnCtrlRedoUndoEndEvent = null;
        /// <summary>
        /// Entity behind the current solid. Init takes it from the caller, and New3DGeometry and
        /// the NewGeometry… methods replace it with a fresh instance.
        /// </summary>
        private SWGeometry3DEntity dataContext = null;
        /// <summary>
        /// Canvas used for interactive drawing. Only New3DGeometry sets it.
        /// </summary>
        private Canvas drawingCanvas = null;
       
        /// <summary>
        /// The hosted solid. It stays null until a shape has been built, which is why most public
        /// members check it before use.
        /// </summary>
        private BaseGeometry3D thisBase3DObj = null;
        /// <summary>
        /// Mouse-drawing helper chosen in New3DGeometry. Its concrete type also decides which
        /// default shape a single click creates.
        /// </summary>
        private DrawAbstract draw3DObject = null;
        // REDO、UNDO
        private const string szRotateKey = "rotate";
        /// <summary>
        /// Angle and axis captured when a drag rotation starts. A rotateVector equal to
        /// MathUtils.ZeroVector marks that no rotation is pending.
        /// </summary>
        private double dRotateAngle = 0.0;
        private Vector3D rotateVector = MathUtils.ZeroVector;
        private const string szTypeSetKey = "type";
        /// <summary>
        /// Expand type in effect before a recorded expand or pack. The value -1 means nothing is
        /// pending.
        /// </summary>
        private int iOldType = -1;
        private const string szAdjustSize = "size";
        /// <summary>
        /// Name and value captured at the start of a size drag. A null name means no size drag is
        /// pending.
        /// </summary>
        private string szOldName = null;
        private double dOldSize = 0.0;
        private const string szFill = "fill";
        /// <summary>
        /// Sub-keys that tell, inside a fill payload, whether a wireframe line or a surface was
        /// filled.
        /// </summary>
        private const string szFillWireframeSubKey = "line";
        private const string szFillSurfaceSubKey = "surface";
        /// <summary>
        /// Token written in place of a brush when the brush is null, so that "no brush" survives
        /// the round trip through the history string.
        /// </summary>
        private const string szFillSpecialNullBrush = "null";
        private const string szSetEdges = "seteges";
        /// <summary>
        /// Snapshot of the wireframe lines taken at StartSetEdgeBrush. It is null when no
        /// edge-colour session is open.
        /// </summary>
        private List<WireframeLine> oldwireframes = null;

        public Geometry3D()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the solid from stored data. Each stored size is multiplied by ProjectRatio
        /// before drawing; for example, a cone radius of 2 with a ratio of 50 is drawn with radius
        /// 100. If the 3D data is missing or the type is none of the four handled ones, the method
        /// returns early and nothing is hosted.
        /// </summary>
        public void Init(SWExtensionBase swExtension)
        {
            //swExtension改为用于控件初始化，因为在外部使用的SWExtensionBase的派生类可能并不是整个Assembly加载的，
            // 导致设置Data="xxx"无法识别派生类的类型

            this.Data = swExtension;
            this.DataContext = swExtension;
            dataContext = swExtension as SWGeometry3DEntity;
            if (dataContext.this3DData == null || dataContext.this3DData.BaseData == null)
            {
                return;
            }

            // The stored expand type is read first because the re-expansion below temporarily
            // overwrites it with 0.
            int iType = dataContext.this3DData.BaseData.ExpandType;
            thisBase3DObj = new BaseGeometry3D(ref (dataContext.this3DData));
            double dRatio = dataContext.this3DData.ProjectRatio;
            if (dataContext.this3DData.thisObjectType == TDType.Type_Cone)
            {
                double dRadius = dataContext.this3DData.BaseData.ConeCylinder.ConeRadius;
                double dHeight = dataContext.this3DData.BaseData.ConeCylinder.ConeHeight;

                dRadius *= dRatio;
                dHeight *= dRatio;

                // The rect built from the stored CtrlPos and CtrlSize tells BaseGeometry3D where
                // the solid sits. The same pattern repeats for each shape below.
                thisBase3DObj.CreateGeometry3DCone(dRadius, dHeight, this.visibleEdge, 
                    this.invisibleEdge, new Rect(dataContext.this3DData.CtrlPos, dataContext.this3DData.CtrlSize), 0, false);
            }
            else if (dataContext.this3DData.thisObjectType == TDType.Type_Cylinder)
            {
                double dRadius = dataContext.this3DData.BaseData.ConeCylinder.ConeRadius;
                double dHeight = dataContext.this3DData.BaseData.ConeCylinder.ConeHeight;

                dRadius *= dRatio;
                dHeight *= dRatio;

                thisBase3DObj.CreateGeometry3DCylinder(dRadius, dHeight, this.visibleEdge, 
                    this.invisibleEdge, new Rect(dataContext.this3DData.CtrlPos, dataContext.this3DData.CtrlSize), 0);
            }
            else if (dataContext.this3DData.thisObjectType == TDType.Type_Cube)
            {
                double dLength = dataContext.this3DData.BaseData.Cube.CubeLength;
                double dWidth = dataContext.this3DData.BaseData.Cube.CubeWidth;
                double dHeight = dataContext.this3DData.BaseData.Cube.CubeHeight;

                dLength *= dRatio;
                dHeight *= dRatio;
                dWidth *= dRatio;

                thisBase3DObj.CreateGeometry3DCube(dLength, dWidth, dHeight, this.visibleEdge, 
                    this.invisibleEdge, new Rect(dataContext.this3DData.CtrlPos, dataContext.this3DData.CtrlSize), 0);
            }
            else if (dataContext.this3DData.thisObjectType == TDType.Type_Round)
            {
                double dHeight = dataContext.this3DData.BaseData.Round.RoundHeight;
                double dUpRadius = dataContext.this3DData.BaseData.Round.RoundUpRadius;
                double dDownRadius = dataContext.this3DData.BaseData.Round.RoundDownRadius;

                dHeight *= dRatio;
                dUpRadius *= dRatio;
                dDownRadius *= dRatio;

                thisBase3DObj.CreateGeometry3DRound(dUpRadius, dDownRadius, dHeight, this.visibleEdge,
                    this.invisibleEdge, new Rect(dataContext.this3DData.CtrlPos, dataContext.this3DData.CtrlSize), 0);
            }
            else
            {
                return;
            }

            // The solid becomes the content of ctrlContent before the size and rotate callbacks
            // are attached, so drags from here on are recorded in history.
            this.ctrlContent.Child = thisBase3DObj;
            ToggleDrag(true);
            //to add event process...
            thisBase3DObj.OnAdjustSizeStartProcess = new BaseGeometry3D.OnAdjustSizeStart(AdjustSizeStartProcess);
            thisBase3DObj.OnAdjustSizeEndProcess = new BaseGeometry3D.OnAdjustSizeEnd(AdjustSizeEndProcess);
            thisBase3DObj.OnRotateStartProcess = new BaseGeometry3D.OnRotateStart(RotateStartProcess);
            thisBase3DObj.OnRotateEndProcess = new BaseGeometry3D.OnRotateEnd(RotateEndProcess);

            // A saved non-zero expand state is replayed, except for frustums. ExpandType is first
            // set to 0 so the model starts packed, then the expansion runs with zero duration and
            // without history. After a 100 ms pause on the calling thread, the saved type is
            // written back.
            if (iType != 0 && !(dataContext.this3DData.thisObjectType == TDType.Type_Round))
            {
                dataContext.this3DData.BaseData.ExpandType = 0;
                this.StartExpand3DObject(iType, 0, false);
                System.Threading.Thread.Sleep(100);
                dataContext.this3DData.BaseData.ExpandType = iType;
            }
            // The bounds are read only after any replay, so DrawCompleted reports the expanded
            // footprint.
            Rect recInit = thisBase3DObj.GetControl2DRect();
            if (this.DrawCompleted != null)
            {
                this.DrawCompleted(this, recInit);
            }
        }

        /// <summary>
        /// 初始化一个新的3D几何图形,用于设计
        /// </summary>
        /// <param name="canvas">绘制展示的区域</param>
        /// <param name="dType">图形类型</param>
        public void New3DGeometry(Canvas canvas, TDType dType, bool bTeaching = false)
        {
            // A null canvas leaves every field unchanged.
            if (null == canvas)
            {
                return;
            }

            drawingCanvas = canvas;
            // Existing children are cleared and a fresh entity is created before drawing starts,
            // so the result of an earlier drawing on this canvas is discarded.
            drawingCanvas.Children.Clear();
            dataContext = new SWGeometry3DEntity();
            this.Data = dataContext;

            //add event for mouse...
            if (dType == TDType.Type_Cone)
            {
                draw3DObject = new Cone2D(drawingCanvas, bTeaching);
            }
            else if (dType == TDType.Type_Cube)
            {
                draw3DObject = new Cube2D(drawingCanvas, bTeaching);
            }
            else
            {
                draw3DObject = new Cylinder2D(drawingCanvas, bTeaching);
            }

            // When the helper has collected its points, it calls OnCreatedNew3DObjectEventProcess,
            // which builds the actual solid.
            draw3DObject.OnCreatedNew3DObjectEvent = new DrawAbstract.CreatedNew3DObject(OnCreatedNew3DObjectEventProcess);

            // The canvas mouse events are routed straight to the helper's handlers, which track
            // the points as the user draws.
            drawingCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(draw3DObject.DrawingCanvas_MouseLeftButtonDown);
            drawingCanvas.MouseLeftButtonUp += new MouseButtonEventHandler(draw3DObject.DrawingCanvas_MouseLeftButtonUp);
            drawingCanvas.MouseRightButtonDown += new MouseButtonEventHandler(draw3DObject.DrawingCanvas_MouseRightButtonDown);
            drawingCanvas.MouseMove += new MouseEventHandler(draw3DObject.DrawingCanvas_MouseMove);
        }

        /// <summary>
        /// 快捷创建一个新的立方体
        /// </summary>
        /// <param name="dLength"></param>
        /// <param name="dWidth"></param>
        /// <param name="dHeight"></param>
        /// <param name="pPos"></param>
        public void NewGeometryCube(double dLength, double dWidth, double dHeight, Point pPos)
        {
            // Creates a cube at pPos without mouse input. The steps are: estimate a rect from the
            // sizes, create the solid, store its centre and size, read back the rect it really
            // occupies, fit the solid to that rect with AdjustSize, host it, size the control,
            // store the top-left corner and raise DrawCompleted.
            dataContext = new SWGeometry3DEntity();
            this.Data = dataContext;

            thisBase3DObj = new BaseGeometry3D(ref (dataContext.this3DData));
            Rect rectCtrl = thisBase3DObj.CalculateCubeRectBasedOnSize(dLength, dWidth, dHeight, pPos);
            thisBase3DObj.CreateGeometry3DCube(dLength, dWidth, dHeight, this.visibleEdge, this.invisibleEdge, rectCtrl, 0);
            // Here the centre is pPos itself, while the cylinder and cone variants use the centre
            // of the estimated rect.
            thisBase3DObj.modeData.CtrlCenter = new Point(pPos.X, pPos.Y);
            thisBase3DObj.modeData.CtrlSize = new Size(rectCtrl.Width, rectCtrl.Height);
            // The rect returned after creation can differ from the estimate, so the control is
            // sized from the returned rect and not from the estimate.
            rectCtrl = thisBase3DObj.GetControl2DRect();
            thisBase3DObj.AdjustSize(rectCtrl);
            this.ctrlContent.Child = thisBase3DObj;
            this.Width = rectCtrl.Width;
            this.Height = rectCtrl.Height;
            thisBase3DObj.modeData.CtrlPos = new Point(rectCtrl.X, rectCtrl.Y);
            if (null != DrawCompleted)
            {
                DrawCompleted(this, rectCtrl);
            }

            // The callbacks are attached after DrawCompleted, so the creation itself produces no
            // resize or rotate history.
            thisBase3DObj.OnAdjustSizeStartProcess = new BaseGeometry3D.OnAdjustSizeStart(AdjustSizeStartProcess);
            thisBase3DObj.OnAdjustSizeEndProcess = new BaseGeometry3D.OnAdjustSizeEnd(AdjustSizeEndProcess);
            thisBase3DObj.OnRotateStartProcess = new BaseGeometry3D.OnRotateStart(RotateStartProcess);
            thisBase3DObj.OnRotateEndProcess = new BaseGeometry3D.OnRotateEnd(RotateEndProcess);
        }

        /// <summary>
        /// 快捷创建一个新的圆柱体
        /// </summary>
        /// <param name="dRadius"></param>
        /// <param name="dHeight"></param>
        /// <param name="pPos"></param>
        public void NewGeometryCylinder(double dRadius, double dHeight, Point pPos)
        {
            // Creates a cylinder centred in the rect estimated from the radius and height,
            // following the same order of steps as NewGeometryCube.
            dataContext = new SWGeometry3DEntity();
            this.Data = dataContext;

            thisBase3DObj = new BaseGeometry3D(ref (dataContext.this3DData));
            Rect rectCtrl = thisBase3DObj.CalculateCylinderRectBasedOnSize(dRadius, dHeight, pPos);
            thisBase3DObj.CreateGeometry3DCylinder(dRadius, dHeight, this.visibleEdge, this.invisibleEdge, 
                rectCtrl, 0);
            // Centre of the estimated rect. For example, a rect at (10,20) of size 100×60 gives
            // (60,50).
            thisBase3DObj.modeData.CtrlCenter = new Point(rectCtrl.X + rectCtrl.Width/2, rectCtrl.Y + rectCtrl.Height/2);
            thisBase3DObj.modeData.CtrlSize = new Size(rectCtrl.Width, rectCtrl.Height);
            rectCtrl = thisBase3DObj.GetControl2DRect();
            thisBase3DObj.AdjustSize(rectCtrl);
            this.ctrlContent.Child = thisBase3DObj;
            this.Width = rectCtrl.Width;
            this.Height = rectCtrl.Height;
            thisBase3DObj.modeData.CtrlPos = new Point(rectCtrl.X, rectCtrl.Y);
            if (null != DrawCompleted)
            {
                DrawCompleted(this, rectCtrl);
            }

            thisBase3DObj.OnAdjustSizeStartProcess = new BaseGeometry3D.OnAdjustSizeStart(AdjustSizeStartProcess);
            thisBase3DObj.OnAdjustSizeEndProcess = new BaseGeometry3D.OnAdjustSizeEnd(AdjustSizeEndProcess);
            thisBase3DObj.OnRotateStartProcess = new BaseGeometry3D.OnRotateStart(RotateStartProcess);
            thisBase3DObj.OnRotateEndProcess = new BaseGeometry3D.OnRotateEnd(RotateEndProcess);
        }

        /// <summary>
        /// 快捷创建一个新的圆锥体
        /// </summary>
        /// <param name="dRadius"></param>
        /// <param name="dHeight"></param>
        /// <param name="pPos"></param>
        public void NewGeometryCone(double dRadius, double dHeight, Point pPos)
        {
            // Creates a cone from its radius and height. The final argument false is passed to
            // CreateGeometry3DCone here exactly as in Init.
            dataContext = new SWGeometry3DEntity();
            this.Data = dataContext;

            thisBase3DObj = new BaseGeometry3D(ref (dataContext.this3DData));
            Rect rectCtrl = thisBase3DObj.CalculateConeRectBasedOnSize(dRadius, dHeight, pPos);
            thisBase3DObj.CreateGeometry3DCone(dRadius, dHeight, this.visibleEdge, this.invisibleEdge, 
                rectCtrl, 0, false);
            thisBase3DObj.modeData.CtrlCenter = new Point(rectCtrl.X + rectCtrl.Width/2, rectCtrl.Y + rectCtrl.Height/2);
            thisBase3DObj.modeData.CtrlSize = new Size(rectCtrl.Width, rectCtrl.Height);

            // Unlike the cube and cylinder variants, the solid is hosted before its rect is read
            // back.
            this.ctrlContent.Child = thisBase3DObj;
            rectCtrl = thisBase3DObj.GetControl2DRect();
            thisBase3DObj.AdjustSize(rectCtrl);
            this.Width = rectCtrl.Width;
            this.Height = rectCtrl.Height;
            thisBase3DObj.modeData.CtrlPos = new Point(rectCtrl.X, rectCtrl.Y);
            if (null != DrawCompleted)
            {
                DrawCompleted(this, rectCtrl);
            }

            thisBase3DObj.OnAdjustSizeStartProcess = new BaseGeometry3D.OnAdjustSizeStart(AdjustSizeStartProcess);
            thisBase3DObj.OnAdjustSizeEndProcess = new BaseGeometry3D.OnAdjustSizeEnd(AdjustSizeEndProcess);
            thisBase3DObj.OnRotateStartProcess = new BaseGeometry3D.OnRotateStart(RotateStartProcess);
            thisBase3DObj.OnRotateEndProcess = new BaseGeometry3D.OnRotateEnd(RotateEndProcess);
        }

        #region 3D立体题特定属性

        /// <summary>
        /// 开始设置立体题编辑颜色操作
        /// </summary>
        public void StartSetEdgeBrush()
        {
            // The snapshot is taken only once per session. Repeated Start calls keep the first
            // snapshot, so undo returns to the colours from before the first call. A null or empty
            // wireframe list leaves the snapshot null, and EndSetEdgeBrush then returns null.
            if (null == oldwireframes)
            {
                if (dataContext.this3DData.BaseData.WireframeLines != null && dataContext.this3DData.BaseData.WireframeLines.Count > 0)
                {
                    oldwireframes = new List<WireframeLine>();
                    foreach (WireframeLine item in dataContext.this3DData.BaseData.WireframeLines)
                    {
                        oldwireframes.Add(item.Clone());
                    }
                }
            }
        }

        /// <summary>
        /// 在设置颜色过程中，此方法暂时用于设置特定编辑颜色的状态
        /// </summary>
        /// <param name="brush"></param>
        public void SetEdgeBrush(Brush brush)
        {
            if (null != thisBase3DObj)
            {
                // The change is applied to the solid at once. History is produced only when
                // EndSetEdgeBrush compares the result with the snapshot.
                thisBase3DObj.SetWireframeColor(brush, true);
            }
        }

        /// <summary>
        /// 结束设置编辑颜色操作
        /// 在结束后，注意响应DataChanged，获取到新老数据；
        /// </summary>
        public Tuple<string, string> EndSetEdgeBrush()
        {
            // Returns the old and new wireframe lists as "seteges!json" strings, the same format
            // ExecuteHistory dispatches on. The caller receives the pair directly, because
            // DataChanged is not raised here. Clearing the snapshot lets the next
            // StartSetEdgeBrush take a fresh one.
            if (oldwireframes != null && dataContext.this3DData.BaseData.WireframeLines != null && 
                dataContext.this3DData.BaseData.WireframeLines.Count > 0)
            {
                string szOldData = szSetEdges + "!" + JsonHelper.ToJson<List<WireframeLine>>(oldwireframes);
                string szNewData = szSetEdges + "!" + JsonHelper.ToJson<List<WireframeLine>>(dataContext.this3DData.BaseData.WireframeLines);
                oldwireframes = null;
                return new Tuple<string, string>(szOldData, szNewData);
            }

            return null;
        }

        /// <summary>
        /// 获取编辑颜色，以便下次设置
        /// </summary>
        /// <returns></returns>
        public Brush GetEdgeBrush()
        {
            // When no solid exists, the default wireframe brush is returned so the caller always
            // has a brush to show.
            Brush brushRes = BaseGeometry3DSetting.DefaultWireframeBrush;
            if (null != thisBase3DObj)
            {
                brushRes = thisBase3DObj.modeData.BaseData.CtrlWireframeBrush;
            }

            return brushRes;
        }

        public void SetEdgeThickness(double dThick)
        {
            if (null != thisBase3DObj)
            {
                thisBase3DObj.SetWireframeThickness(dThick);
            }
        }

        /// <summary>
        /// 获取编辑线条厚度
        /// </summary>
        /// <returns></returns>
        public double GetEdgeThickness()
        {
            // Falls back to the default thickness when no solid exists.
            double dThick = BaseGeometry3DSetting.DefaultWireframeThick;
            if (null != thisBase3DObj)
            {
                dThick = thisBase3DObj.modeData.BaseData.CtrlWireframeThickness;
            }

            return dThick;
        }

        /// <summary>
        /// 开始3d立体题立面填色
        /// </summary>
        public void StartFillSurface()
        {
            // Hides the drag thumb and makes visibleEdge hit-testable, so clicks reach the solid's
            // lines and surfaces. Each fill is reported through OnFilledWireOrSurface to
            // RegisterFillHistory, which raises DataChanged.
            if (null != thisBase3DObj)
            {
                // disable drag 
                ToggleDrag(false);
                ToggleVisibleCanvasHitTest(true);
                thisBase3DObj.EnableFill(true);

                thisBase3DObj.OnFilledWireOrSurface = new BaseGeometry3D.FilledWireOrSurface(RegisterFillHistory);
            }
        }

        /// <summary>
        /// 设置3d立体题立面颜色
        /// </summary>
        /// <param name="brush"></param>
        public void SetFillSurfaceBrush(Brush brush)
        {
            if (null != thisBase3DObj)
            {
                thisBase3DObj.SetSurfaceFillBrush(brush);
            }
        }

        /// <summary>
        /// 结束3d立体题立面颜色
        /// </summary>
        public void EndFillSurface()
        {
            // Reverses StartFillSurface. Clearing OnFilledWireOrSurface stops further fills from
            // being recorded.
            if (null != thisBase3DObj)
            {
                // enable drag
                ToggleDrag(true);
                ToggleVisibleCanvasHitTest(false);
                thisBase3DObj.EnableFill(false);
                thisBase3DObj.OnFilledWireOrSurface = null;
            }
        }

        /// <summary>
        /// 开始3d立体题旋转操作
        /// </summary>
        public void StartRotate3DObject()
        {
            // While rotation is enabled, drags are handled by the solid and reported through
            // RotateStartProcess and RotateEndProcess.
            if (null != thisBase3DObj)
            {
                // disable drag 
                ToggleDrag(false);
                ToggleVisibleCanvasHitTest(true);
                thisBase3DObj.EnableRotate(true);
            }
        }

        /// <summary>
        /// 结束3d立体题旋转操作
        /// </summary>
        public void EndRotate3DObject()
        {
            // The transform and axis-angle are stored in the entity before refitting, because the
            // rotated projection occupies a different 2D rect than before.
            if (null != thisBase3DObj)
            {
                // enable drag
                ToggleDrag(true);
                ToggleVisibleCanvasHitTest(false);
                thisBase3DObj.EnableRotate(false);
                //save Transform3D data...
                RotateAndScaleSaveData(true);
                RotateEndAdjustSize();
            }
        }

        /// <summary>
        /// 开始校正3d立体题显示大小，该接口有可能用于错误的设置
        /// </summary>
        public void StartAdjust3DObject()
        {
            // Puts the solid into size-adjust mode, with the thumb hidden and hit-testing enabled
            // for visibleEdge, as for fill and rotate.
            if (null != thisBase3DObj)
            {
                // disable drag 
                ToggleDrag(false);
                ToggleVisibleCanvasHitTest(true);
                thisBase3DObj.StartAdjust3DObjectSize(true);
            }
        }

        /// <summary>
        /// 结束校正3d立体题显示大小
        /// </summary>
        public void EndAdjust3DObject()
        {
            // Leaves adjust mode, then resizes the control to the new footprint and reports it
            // before the thumb returns.
            if (null != thisBase3DObj)
            {
                thisBase3DObj.StartAdjust3DObjectSize(false);
                Rect rectControl = thisBase3DObj.GetControl2DRect();
                this.Width = rectControl.Width;
                this.Height = rectControl.Height;
                if (null != DrawCompleted)
                {
                    DrawCompleted(this, rectControl);
                }

                // enable drag
                ToggleDrag(true);
                ToggleVisibleCanvasHitTest(false);
            }
        }

        /// <summary>
        /// 对3d立体题进行展开,时间由AnimationDuration设置
        /// </summary>
        /// <param name="typeId"></param>
        public void StartExpand3DObject(int typeId, double dDuration, bool bHistory = true)
        {
            // With bHistory set, the current expand type is kept in iOldType and completion is
            // handled by the recording callback. Without it, iOldType is reset to -1 and
            // completion only refreshes the bounds. The callback is replaced on every call, so
            // only the most recent request decides which handler runs.
            if (null != thisBase3DObj)
            {
                if (bHistory)
                {
                    iOldType = thisBase3DObj.modeData.BaseData.ExpandType;
                    thisBase3DObj.OnModel3DAnimationStateChanged = new BaseGeometry3D.Model3DAnimationStateChanged(OnModel3DAnimationStateChangedProcess);
                }
                else
                {
                    iOldType = -1;
                    thisBase3DObj.OnModel3DAnimationStateChanged = new BaseGeometry3D.Model3DAnimationStateChanged(OnModel3DAnimationStateChangedProcessHistory);
                }

                thisBase3DObj.ExpandObject(typeId, dDuration);
            }
        }

        /// <summary>
        /// Mirror of StartExpand3DObject for returning the solid to its packed state.
        /// </summary>
        public void StartPack3DObject(double dDuration, bool bHistory = true)
        {
            if (null != thisBase3DObj)
            {
                if (bHistory)
                {
                    iOldType = thisBase3DObj.modeData.BaseData.ExpandType;
                    thisBase3DObj.OnModel3DAnimationStateChanged = new BaseGeometry3D.Model3DAnimationStateChanged(OnModel3DAnimationStateChangedProcess);
                }
                else
                {
                    iOldType = -1;
                    thisBase3DObj.OnModel3DAnimationStateChanged = new BaseGeometry3D.Model3DAnimationStateChanged(OnModel3DAnimationStateChangedProcessHistory);
                }

                thisBase3DObj.PackObject(dDuration);
            }
        }

        /// <summary>
        /// 在展开或还原过程中，在用户端提供辅助界面时用于停止动画（展开或还原需要时间，直接在动画完成时获取坐标即可）
        /// </summary>
        public void StopExpandOrPack3DObject()
        {
            // The recording callback is put back before stopping, so the state change caused by
            // stopping goes through OnModel3DAnimationStateChangedProcess.
            if (null != thisBase3DObj)
            {
                thisBase3DObj.OnModel3DAnimationStateChanged = new BaseGeometry3D.Model3DAnimationStateChanged(OnModel3DAnimationStateChangedProcess);
                thisBase3DObj.StopAnimation();
            }
        }

        /// <summary>
        /// 特定：用于圆锥展开动画刚结束时调用的接口，因为异常的控件结构，不拖动一下重新获取坐标有可能抓到错误的坐标，除非给外界息外的一段空白
        /// </summary>
        /// <returns></returns>
        public Rect SpecialConeStopExpand()
        {
            // Pauses the calling thread for 500 ms before reading the cone's rect, then fits the
            // solid to it. Returns an empty Rect when there is no solid.
            if (null != thisBase3DObj)
            {
                System.Threading.Thread.Sleep(500);
                Rect rectControl = thisBase3DObj.GetControl2DRect();
                thisBase3DObj.AdjustSize(rectControl);

                return rectControl;
            }

            return new Rect();
        }

        #endregion

        #region 3D立体题变大变小拖动
        /// <summary>
        /// Only hides the thumb. The actual scaling happens in Scaleing3DObject.
        /// </summary>
        public void Scale3DObjectStart()
        {
            // disable drag
            this.ToggleDrag(false);
        }

        /// <summary>
        /// The scale ratio comes from width alone, relative to the stored CtrlSize. For example, a
        /// stored width of 200 and a new rect 300 wide give a ratio of 1.5, whatever the rect's
        /// height. A stored width of 0 gives an infinite or NaN ratio.
        /// </summary>
        public void Scaleing3DObject(Rect rect)
        {
            if (null != dataContext.this3DData)
            {
                double dRatio = rect.Width / dataContext.this3DData.CtrlSize.Width;
                // important...
                this.Width = rect.Width;
                this.Height = rect.Height;

                thisBase3DObj.Scale3DObject(dRatio, rect);
               
                if (null != DrawCompleted)
                {
                    DrawCompleted(this, rect);
                }
            }
        }

        public void Scale3DObjectDone()
        {
            this.ToggleDrag(true);
        }

        #endregion

        /// <summary>
        /// 获取当前3D图形对象类型
        /// </summary>
        /// <returns></returns>
        public TDType GetCurCtrlType()
        {
            // Reads the type from the entity, not from the hosted solid, so it works before a
            // solid exists but requires dataContext.
            return this.dataContext.this3DData.thisObjectType;
        }

        /// <summary>
        /// 获取当前3D图形对象数据类型
        /// </summary>
        /// <returns></returns>
        public TDType GetObjectType()
        {
            if (null != thisBase3DObj)
            {
                return thisBase3DObj.modeData.thisObjectType;
            }

            // Cone is also the fallback when no solid exists, so this result alone cannot tell "no
            // solid" from a real cone.
            return TDType.Type_Cone;
        }

        /// <summary>
        /// 判断是否由圆形翻转创建的倒圆锥
        /// </summary>
        /// <returns></returns>
        public bool IsConeVFlip
        {
            get 
            {
                if (null != thisBase3DObj)
                {
                    return thisBase3DObj.IsConeVFlip;
                }

                return false;
            }
        }

        /// <summary>
        /// 获取当前3D图形展开类型ID
        /// </summary>
        public int CurModelType
        {
            get
            {
                if (null != thisBase3DObj)
                {
                    // A return of 0 covers both a packed solid and the absence of a solid.
                    return thisBase3DObj.modeData.BaseData.ExpandType;
                }
                return 0;
            }
        }

        /// <summary>
        /// 改变控件的位置
        /// </summary>
        /// <param name="pPos"></param>
        public void ChangeCtrlPos(Point pPos)
        {
            if (null != thisBase3DObj)
            {
                // Moves the solid through BaseGeometry3D without resizing the control or raising
                // DrawCompleted.
                thisBase3DObj.SetCtrlPos(pPos);
            }
        }

        #region 3D立体题互相转换(由圆锥或圆柱转换为圆台，圆台转换为圆锥或圆柱)

        public bool CreateRoundFromConeOrCylinder(double dUpRadius)
        {
            bool bRes = false;
            // Conversion is attempted only for a positive top radius on a cone or cylinder.
            // Otherwise the method returns false and nothing changes.
            if (0 < dUpRadius && null != thisBase3DObj && ((thisBase3DObj.modeData.thisObjectType == TDType.Type_Cone) || (thisBase3DObj.modeData.thisObjectType == TDType.Type_Cylinder)))
            {
                bRes = thisBase3DObj.CreateRoundFromConeOrCylinder(dUpRadius, this.invisibleEdge, this.visibleEdge);
            }
            // Only a successful conversion refits the control, because the frustum's footprint
            // differs from the original shape's.
            if (bRes)
            {
                Rect rectControl = thisBase3DObj.GetControl2DRect();
                this.Width = rectControl.Width;
                this.Height = rectControl.Height;
                if (null != DrawCompleted)
                {
                    DrawCompleted(this, rectControl);
                }
            }

            return bRes;
        }

        public bool CreateConeOrCylinderFromRound(bool bCone)
        {
            bool bRes = false;
            // The reverse conversion is allowed only when the current solid is a frustum. The
            // bCone flag picks the target shape.
            if (null != thisBase3DObj && thisBase3DObj.modeData.thisObjectType == TDType.Type_Round)
            {
                bRes = thisBase3DObj.CreateConeOrCylinderFromRound(bCone, this.invisibleEdge, this.visibleEdge);
            }
            if (bRes)
            {
                Rect rectControl = thisBase3DObj.GetControl2DRect();
                this.Width = rectControl.Width;
                this.Height = rectControl.Height;
                if (null != DrawCompleted)
                {
                    DrawCompleted(this, rectControl);
                }
            }
            return bRes;
        }

        public bool ChangeRoundUpRadius(double dRadius)
        {
            bool bRes = false;
            // No range check is made on dRadius here. BaseGeometry3D decides whether the new top
            // radius is accepted.
            if (null != thisBase3DObj && thisBase3DObj.modeData.thisObjectType == TDType.Type_Round)
            {
                bRes = thisBase3DObj.ChangeRoundUpRadius(dRadius);
            }
            if (bRes)
            {
                Rect rectControl = thisBase3DObj.GetControl2DRect();
                this.Width = rectControl.Width;
                this.Height = rectControl.Height;
                if (null != DrawCompleted)
                {
                    DrawCompleted(this, rectControl);
                }
            }

            return bRes;
        }

        /// <summary>
        /// Returns the base radius in projected units, read from Data and not from the hosted
        /// solid. For example, a cone radius of 3 with ProjectRatio 40 gives 120. A frustum uses
        /// its bottom radius, and every other case gives 0.
        /// </summary>
        public double GetMaxFrustumRadius()
        {
            SWGeometry3DEntity curData = this.Data as SWGeometry3DEntity;
            if ((curData.this3DData.thisObjectType == TDType.Type_Cone || curData.this3DData.thisObjectType == TDType.Type_Cylinder) && curData.this3DData.BaseData.ConeCylinder != null)
            {
                return curData.this3DData.BaseData.ConeCylinder.ConeRadius * curData.this3DData.ProjectRatio;
            }
            else if ((curData.this3DData.thisObjectType == TDType.Type_Round && curData.this3DData.BaseData.Round != null))
            {
                return curData.this3DData.BaseData.Round.RoundDownRadius * curData.this3DData.ProjectRatio;
            }

            return 0.0;
        }

        public double GetCurrentFrustumRadius()
        {
            // Projected top radius of the frustum. Returns 0 whenever the solid, its data or the
            // Round part is missing.
            if (null != thisBase3DObj && null != thisBase3DObj.modeData && null != thisBase3DObj.modeData.BaseData && null != thisBase3DObj.modeData.BaseData.Round)
            {
                return thisBase3DObj.modeData.BaseData.Round.RoundUpRadius * thisBase3DObj.modeData.ProjectRatio;
            }
            return 0.0;
        }

        public Rect GetConeRect()
        {
            if (null != thisBase3DObj && thisBase3DObj.modeData.thisObjectType == TDType.Type_Cone)
            {
                return thisBase3DObj.GetConeRect();
            }

            // A zero rect signals that the solid is not a cone.
            return new Rect(0, 0, 0, 0);
        }

        #endregion

        #region IExtension Members

        public EditMode Mode
        {
            get;
            set;
        }

        /// <summary>
        /// Set by Init and by every path that creates a new solid.
        /// </summary>
        public SWExtensionBase Data
        {
            get;
            set;
        }

        /// <summary>
        /// Raised with the "key!old" and "key!new" strings built by RegisterHistory. Redo and Undo
        /// later receive these strings.
        /// </summary>
        public event Action<string, string> DataChanged;

        /// <summary>
        /// Forwarded unchanged from the thumb's drag handlers below.
        /// </summary>
        public event Action<DragStartedEventArgs> DragStarted;
        public event Action<DragDeltaEventArgs> DragDelta;
        public event Action<DragCompletedEventArgs> DragCompleted;

        public event Action<Rect> BoundsChanged;
        public event Action<string> ErrorTipChanged;

        /// <summary>
        /// Callers through IExtension get the same initialisation as Init(SWExtensionBase).
        /// </summary>
        public void Init(SWExtensionBase swExtension, EditMode mode = EditMode.Default)
        {
            // The mode argument is ignored and only the entity is used.
            Init(swExtension);
        }

        public void Release()
        {
            // stay empty...
        }

        /// <summary>
        /// The same ExecuteHistory serves Redo and Undo because each string holds the complete
        /// target state of one edit, not a difference. Null or empty strings are ignored.
        /// </summary>
        public void Redo(string strNewData)
        {
            //redo、undo,strNewData有指定格式，前面小标签+"!"，以便区分类型
            if (string.IsNullOrEmpty(strNewData))
            {
                return;
            }

            ExecuteHistory(strNewData);
        }

        public void Undo(string strOldData)
        {
            //redo、undo,strOldData有指定格式，前面小标签+"!"，以便区分类型
            if (string.IsNullOrEmpty(strOldData))
            {
                return;
            }

            ExecuteHistory(strOldData);
        }

        /// <summary>
        /// Before any shape has sized the control, WPF's default Width and Height of NaN are
        /// returned.
        /// </summary>
        public Size GetDefaultSize()
        {
            return new Size(this.Width, this.Height);
        }

        public string CheckCanSave()
        {
            return null;
        }

        #region 女生版增加的一系列方法，貌似别的接口都不需要改了

        /// <summary>
        /// Returns the rect BaseGeometry3D computes for the given angle, or an empty Rect when no
        /// solid exists.
        /// </summary>
        public Rect UserRotateControl(double dAngle)
        {
            Rect rectCtrl = new Rect();
            if (null != thisBase3DObj)
            {
                rectCtrl = thisBase3DObj.GetUserRotatedControlRect(dAngle);
            }

            return rectCtrl;
        }

        public void UserRotateControlEx(double dAngle)
        {
            if (null != thisBase3DObj)
            {
                // Applies the rotation to the control through BaseGeometry3D. No history is
                // recorded and no DrawCompleted is raised.
                thisBase3DObj.RotateControl(dAngle);
            }
        }

        public List<Point> GetUserSpace2DPoints()
        {
            if (null != thisBase3DObj)
            {
                // Returns null when no solid exists, so callers must check before iterating.
                return thisBase3DObj.GetUserSpacePoints();
            }

            return null;
        }

        /// <summary>
        /// Type 0 packs the solid and any other value expands to that type, both with zero duration
        /// and without history, followed by a 100 ms pause on the calling thread. Unlike
        /// ExecuteChangeTypeHistory, it does not call the state handler afterwards.
        /// </summary>
        public void ExecuteUserExpandPackHistory(int iType)
        {
            if (0 == iType)
            {
                this.StartPack3DObject(0, false);
                System.Threading.Thread.Sleep(100);
            }
            else
            {
                this.StartExpand3DObject(iType, 0, false);
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// GetSpecialConeCenterOffset 会以异步方式进行坐标计算，在调用该方法时注意确定坐标已计算结束再调用
        /// </summary>
        /// <returns></returns>
        public Point GetSpecialConeCenterOffset()
        {
            // Yields the origin Point unless the solid is a cone with a model visual.
            if (null != thisBase3DObj && thisBase3DObj.modeData.thisObjectType == TDType.Type_Cone && null != thisBase3DObj.thisModelVisual3D)
            {
                return thisBase3DObj.thisModelVisual3D.Get3DProejctXYOffset();
            }
            return new Point();
        }

        public Point GetSpecialCubtExpanedCenterOffset()
        {
            // Applies only to a cube that is currently expanded (ExpandType not 0). Otherwise the
            // origin Point is returned.
            if (null != thisBase3DObj && thisBase3DObj.modeData.thisObjectType == TDType.Type_Cube && null != thisBase3DObj.thisModelVisual3D && thisBase3DObj.modeData.BaseData.ExpandType != 0)
            {
                return thisBase3DObj.thisModelVisual3D.GetExpanded2DCenterOffset();
            }

            return new Point();
        }

        #endregion

        #endregion

        #region IDrawCanvas members...

        /// <summary>
        /// Raised with this control and its current 2D rect after every change that can move or
        /// resize the solid's footprint.
        /// </summary>
        public event Action<Interface.IExtension, Rect> DrawCompleted;

        #endregion

        #region 拖动处理

        /// <summary>
        /// 控制开关拖动功能
        /// </summary>
        /// <param name="bDragEnable"></param>
        private void ToggleDrag(bool bDragEnable)
        {
            // Hidden, rather than Collapsed, keeps the thumb's layout space while it cannot be
            // grabbed.
            if (bDragEnable)
            {
                this.CtrlDrag.Visibility = Visibility.Visible;
            }
            else
            {
                this.CtrlDrag.Visibility = Visibility.Hidden;
            }
        }

        private void DragThumb_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (null != DragStarted)
            {
                DragStarted(e);
            }
        }

        /// <summary>
        /// Keeps the model's centre in step with the thumb. For example, a centre of (100,50) and a
        /// change of (10,−5) give (110,45). The event is then forwarded to listeners.
        /// </summary>
        private void DragThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (null != thisBase3DObj)
            {
                double dNewX = thisBase3DObj.modeData.CtrlCenter.X + e.HorizontalChange;
                double dNewY = thisBase3DObj.modeData.CtrlCenter.Y + e.VerticalChange;
                thisBase3DObj.modeData.CtrlCenter = new Point(dNewX, dNewY);
            }

            if (null != DragDelta)
            {
                DragDelta(e);
            }
        }

        private void DragThumb_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (null != DragCompleted)
            {
                DragCompleted(e);
            }
        }
        #endregion

        #region 事件响应

        /// <summary>
        /// 绘制完成，生成最终的3D视图
        /// </summary>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="bOneShort"></param>
        private void OnCreatedNew3DObjectEventProcess(Point p0, Point p1, Point p2, bool bOneShort = false)
        {
            // A single click (bOneShort) creates a default-sized shape at p0, of the type given by
            // the drawing helper. Otherwise the three points define the rect, and the helper fills
            // a new BaseGeometry3D built on the entity prepared by New3DGeometry.
            if (null != this.draw3DObject)
            {
                if (bOneShort)
                {
                    if (this.draw3DObject is Cone2D)
                    {
                        this.NewGeometryCone(BaseGeometry3DSetting.DefaultConeRadius, BaseGeometry3DSetting.DefaultConeHeight, p0);
                    }
                    else if (this.draw3DObject is Cube2D)
                    {
                        this.NewGeometryCube(BaseGeometry3DSetting.DefaultCubeLength, BaseGeometry3DSetting.DefaultCubeWidth, BaseGeometry3DSetting.DefaultCubeHeight, p0);
                    }
                    else
                    {
                        this.NewGeometryCylinder(BaseGeometry3DSetting.DefaultCylinderRadius, BaseGeometry3DSetting.DefaultCylinderHeight, p0);
                    }
                }
                else
                {
                    // The helper turns the three clicked points into the control's bounding rect.
                    // The centre and size are derived from that rect.
                    Rect rectCtrl = this.draw3DObject.GetDrawingRectFromPoints(p0, p1, p2);
                    thisBase3DObj = new BaseGeometry3D(ref (dataContext.this3DData));
                    thisBase3DObj.modeData.CtrlCenter = new Point(rectCtrl.X + rectCtrl.Width / 2, rectCtrl.Y + rectCtrl.Height / 2);
                    thisBase3DObj.modeData.CtrlSize = new Size(rectCtrl.Width, rectCtrl.Height);
                    this.draw3DObject.CreateGeometry3D(p0, p1, p2, rectCtrl, this.visibleEdge, this.invisibleEdge, thisBase3DObj);

                    this.ctrlContent.Child = thisBase3DObj;
                    this.Width = rectCtrl.Width;
                    this.Height = rectCtrl.Height;
                    thisBase3DObj.modeData.CtrlPos = new Point(rectCtrl.X, rectCtrl.Y);
                    if (null != DrawCompleted)
                    {
                        this.DrawCompleted(this, rectCtrl);
                    }

                    //to add event process...
                    thisBase3DObj.OnAdjustSizeStartProcess = new BaseGeometry3D.OnAdjustSizeStart(AdjustSizeStartProcess);
                    thisBase3DObj.OnAdjustSizeEndProcess = new BaseGeometry3D.OnAdjustSizeEnd(AdjustSizeEndProcess);
                    thisBase3DObj.OnRotateStartProcess = new BaseGeometry3D.OnRotateStart(RotateStartProcess);
                    thisBase3DObj.OnRotateEndProcess = new BaseGeometry3D.OnRotateEnd(RotateEndProcess);
                }
            }
        }

        private void RotateAndScaleSaveData(bool bNotify = true)
        {
           // Copies the camera transform matrix into the entity. The angle and axis are saved only
           // when the rotation is an AxisAngleRotation3D; any other rotation type leaves the
           // previous values in place.
           dataContext.this3DData.Transform3DObj = thisBase3DObj.Camera.Transform.Value;
           AxisAngleRotation3D rotateAndle = thisBase3DObj.modelRotate.Rotation as AxisAngleRotation3D;
           if (null != rotateAndle)
           {
               dataContext.this3DData.RotateAngle = rotateAndle.Angle;
               dataContext.this3DData.RotateAxis = rotateAndle.Axis;
           }
        }

        private void RotateEndAdjustSize()
        {
            // Fits the control and the solid to the solid's current 2D rect, then reports that
            // rect.
            Rect rectControl = thisBase3DObj.GetControl2DRect();
            this.Width = rectControl.Width;
            this.Height = rectControl.Height;
            thisBase3DObj.AdjustSize(rectControl);
            if (null != DrawCompleted)
            {
                DrawCompleted(this, rectControl);
            }
        }

        /// <summary>
        /// Used for replays. The thumb is shown only in a rest state (expanded or packed), the
        /// bounds are refreshed on every state, and nothing is recorded.
        /// </summary>
        private void OnModel3DAnimationStateChangedProcessHistory(AnimationState state, bool bRecord = true)
        {
            if (state == AnimationState.STATE_EXPANDED || state == AnimationState.STATE_PACKED)
            {
                // enable drag
                this.ToggleDrag(true);
            }
            else
            {
                // disable drag 
                this.ToggleDrag(false);
            }
            Rect rectCtrl = thisBase3DObj.GetControl2DRect();
            this.Width = rectCtrl.Width;
            this.Height = rectCtrl.Height;
            if (null != this.DrawCompleted)
            {
                this.DrawCompleted(this, rectCtrl);
            }
        }

        /// <summary>
        /// Same handling as the replay variant. When bRecord is set, the resulting expand type is
        /// also passed to RegisterExpandHistory.
        /// </summary>
        private void OnModel3DAnimationStateChangedProcess(AnimationState state, bool bRecord = true)
        {
            if (state == AnimationState.STATE_EXPANDED || state == AnimationState.STATE_PACKED)
            {
                // enable drag
                this.ToggleDrag(true);
            }
            else
            {
                // disable drag 
                this.ToggleDrag(false);
            }
            Rect rectCtrl = thisBase3DObj.GetControl2DRect();
            this.Width = rectCtrl.Width;
            this.Height = rectCtrl.Height;
            if (null != this.DrawCompleted)
            {
                this.DrawCompleted(this, rectCtrl);
            }

            if (bRecord)
            {
                RegisterExpandHistory(thisBase3DObj.modeData.BaseData.ExpandType);
            }
        }
        #endregion

        #region IExtension对应数据的恢复，Redo、Undo处理
        /// <summary>
        /// Prefixes both payloads with the key. For example, key "size" and data "h:120" become
        /// "size!h:120", which ExecuteHistory later splits on '!'.
        /// </summary>
        private void RegisterHistory(string szKey, string szOldData, string szNewData)
        {
            string szOld = szKey + "!" + szOldData;
            string szNew = szKey + "!" + szNewData;
            if (DataChanged != null)
            {
                DataChanged(szOld, szNew);
            }
        }

        /// <summary>
        /// 历史回填处理
        /// </summary>
        /// <param name="szJson"></param>
        private void ExecuteHistory(string szJson)
        {
            // Exactly two '!'-separated parts are required, so a payload that itself contains '!'
            // is ignored. An unknown key does nothing, but the end event is still raised.
            string[] szSplitKeys = szJson.Split(new char[]{'!'});
            if (szSplitKeys.GetLength(0) != 2)
            {
                return;
            }
            string szKey = szSplitKeys[0];
            string szData = szSplitKeys[1];
            switch (szKey)
            {
                case szRotateKey:
                    ExecuteRotateHistory(szData);
                    break;
                case szAdjustSize:
                    ExecuteAdjustSizeHistory(szData);
                    break;
                case szFill:
                    ExecuteFillHistory(szData);
                    break;
                case szTypeSetKey:
                    ExecuteChangeTypeHistory(szData);
                    break;
                case szSetEdges:
                    ExecuteSetEdgesColor(szData);
                    break;

                default:
                    break;
            }

            if (null != OnCtrlRedoUndoEndEvent)
            {
                OnCtrlRedoUndoEndEvent();
            }
        }

        // 拖放Adjust处理
        private void AdjustSizeStartProcess(string szName, double dVal)
        {
            // Only the first start is kept until a matching end arrives, so nested or repeated
            // starts do not overwrite the value from before the drag.
            if (string.IsNullOrEmpty(szOldName))
            {
                szOldName = szName;
                dOldSize = dVal;
            }
        }

        private void AdjustSizeEndProcess(string szName, double dVal)
        {
            // An end whose name differs from the pending start is ignored and leaves that start
            // pending. For example, "height" going from 120 to 150 is recorded as "size!height:"
            // followed by the JSON of each value.
            if (!string.IsNullOrEmpty(szOldName) && szName == szOldName)
            {
                string szOld = szName + ":" + JsonHelper.ToJson<double>(dOldSize);
                string szNew = szName + ":" + JsonHelper.ToJson<double>(dVal);
                RegisterHistory(szAdjustSize, szOld, szNew);
                szOldName = null;
                dOldSize = 0.0;
            }
        }

        // 拖放Rotate处理
        private void RotateStartProcess(double dAngle, Vector3D axis)
        {
            // The ZeroVector sentinel means the start snapshot is taken only once per drag. A
            // start that reports a zero axis is treated as if no rotation had started.
            if (rotateVector == MathUtils.ZeroVector)
            {
                rotateVector = axis;
                dRotateAngle = dAngle;

                Console.WriteLine("Start rotate: angle: {0}, vector: {1}",(dRotateAngle).ToString(),(rotateVector).ToString());
            }
            
        }

        private void RotateEndProcess(double dAngle, Vector3D axis)
        {
            // The local names are the reverse of how the strings are used: RegisterHistory
            // receives the start snapshot as the old data and the end values as the new data. The
            // sentinel is then reset for the next drag.
            if (rotateVector != MathUtils.ZeroVector)
            {
                string szOld = JsonHelper.ToJson<double>(dAngle) + ":" + JsonHelper.ToJson<Vector3D>(axis);
                string szNew = JsonHelper.ToJson<double>(dRotateAngle) + ":" + JsonHelper.ToJson<Vector3D>(rotateVector);
                RegisterHistory(szRotateKey, szNew, szOld);
                rotateVector = MathUtils.ZeroVector;
                dRotateAngle = 0.0;
            }
        }

        // REDO、UNDO _复核回填

        private void ExecuteRotateHistory(string szData)
        {
            // The payload is "angle:axis" and exactly two ':'-separated parts are required. The
            // rotation is always written back to the entity, and the control is refitted only when
            // BaseGeometry3D reports a size change.
            string[] szSplitData = szData.Split(new char[] { ':' });
            if (szSplitData.GetLength(0) != 2)
            {
                return;
            }
            double dAnlge = ExtensionMethods.ToDouble(szSplitData[0]);
            Vector3D axis = JsonHelper.ToObject<Vector3D>(szSplitData[1]);
            //通过thisBase3DObj设置
            bool bSizeAdjusted = true;
            if (null != thisBase3DObj)
            {
                bSizeAdjusted = thisBase3DObj.SetRotateByHistory(dAnlge, axis);
            }
            RotateAndScaleSaveData();
            if (bSizeAdjusted)
            {
                RotateEndAdjustSize();
            }

        }

        private void ExecuteAdjustSizeHistory(string szData)
        {
            // The payload is "name:value", matching what AdjustSizeEndProcess records. The control
            // is refitted only when BaseGeometry3D says the size changed.
            string[] szSplitData = szData.Split(new char[] { ':' });
            if (szSplitData.GetLength(0) != 2)
            {
                return;
            }
            string szName = szSplitData[0];
            double dVal = ExtensionMethods.ToDouble(szSplitData[1]);
            //add thisBase3DObj set history...
            bool bSizeAdjusted = true;
            if (null != thisBase3DObj)
            {
                bSizeAdjusted = thisBase3DObj.SetAdjsutSizeByHistory(szName, dVal);
            }

            if (bSizeAdjusted)
            {
                Rect rectControl = thisBase3DObj.GetControl2DRect();
                this.Width = rectControl.Width;
                this.Height = rectControl.Height;
                if (null != DrawCompleted)
                {
                    DrawCompleted(this, rectControl);
                }
            }
        }

        private void ExecuteFillHistory(string szData)
        {
            // The payload is "subkey:name:brush" and exactly three parts are required. The "null"
            // token restores a missing brush, and an unknown sub-key is ignored.
            string[] szSplitData = szData.Split(new char[] { ':' });
            if (szSplitData.GetLength(0) != 3)
            {
                return;
            }
            string szSubKey = szSplitData[0];
            string szCtrlName = szSplitData[1];
            string szJsonBrush = szSplitData[2];
            Brush brush = null;
            if (szJsonBrush != szFillSpecialNullBrush)
            {
                brush = JsonHelper.ToObject<Brush>(szJsonBrush);
            }

            if (null != thisBase3DObj)
            {
                if (szSubKey == szFillWireframeSubKey)
                {
                    thisBase3DObj.SetWireframeColorByName(brush, szCtrlName, true);
                }
                else if (szSubKey == szFillSurfaceSubKey)
                {
                    thisBase3DObj.SetSurfaceColorByName(brush, szCtrlName, true);
                }
            }
        }

        private void ExecuteSetEdgesColor(string szData)
        {
            // Colours are matched by wireframe name, so lines in the history that no longer exist
            // in the model are skipped.
            List<WireframeLine> WireframeList = JsonHelper.ToObject<List<WireframeLine>>(szData);
            foreach (WireframeLine item in WireframeList)
            {
                foreach (WireframeLine itemLine in dataContext.this3DData.BaseData.WireframeLines)
                {
                    if (item.WireframeName == itemLine.WireframeName)
                    {
                        thisBase3DObj.SetWireframeColorByName(item.WireframeBrush, item.WireframeName, true);
                    }
                }
            }
        }

        private void RegisterFillHistory(object sender, Brush newBrush)
        {
            // The sender is either a WireframeLine or a SurfaceInfo, and its current brush is
            // recorded as the old value. Any other sender records nothing. For example, clearing a
            // surface produces a new part of "surface:name:null".
            WireframeLine wfLine = sender as WireframeLine;
            string szSubKey = null;
            string szCtrlName = null;
            Brush oldBrush = null;
            if (null != wfLine)
            {
                szSubKey = szFillWireframeSubKey;
                szCtrlName = wfLine.WireframeName;
                oldBrush = wfLine.WireframeBrush;
            }
            else
            {
                SurfaceInfo surfaceFill = sender as SurfaceInfo;
                if (null != surfaceFill)
                {
                    szSubKey = szFillSurfaceSubKey;
                    szCtrlName = surfaceFill.surfaceName;
                    oldBrush = surfaceFill.surfaceBrush;
                }
            }

            if (null != szSubKey && null != szCtrlName)
            {
                string szOld = szSubKey + ":" + szCtrlName + ":" + ((null == oldBrush) ?  szFillSpecialNullBrush : JsonHelper.ToJson<Brush>(oldBrush));
                string szNew = szSubKey + ":" + szCtrlName + ":" + ((null == newBrush) ?  szFillSpecialNullBrush : JsonHelper.ToJson<Brush>(newBrush));
                RegisterHistory(szFill, szOld, szNew);
            }
        }

        private void ExecuteChangeTypeHistory(string szData)
        {
            // The payload is the target expand type. Type 0 packs and any other value expands,
            // with zero duration and without history. After a 100 ms pause, the state handler runs
            // with bRecord false, so the thumb and bounds refresh without a new history entry.
            int iType = ExtensionMethods.ToInt32(szData);
            if (0 == iType)
            {
                this.StartPack3DObject(0, false);
                System.Threading.Thread.Sleep(100);
                this.OnModel3DAnimationStateChangedProcess(AnimationState.STATE_PACKED, false);
            }
            else
            {
                this.StartExpand3DObject(iType, 0, false);
                System.Threading.Thread.Sleep(100);
                this.OnModel3DAnimationStateChangedProcess(AnimationState.STATE_EXPANDED, false);
            }

            
        }

        private void RegisterExpandHistory(int iCurExpand)
        {
            // Resetting iOldType to -1 means the next expand or pack starts a fresh record.
            if (-1 != iOldType)
            {
                string szOld = iOldType.ToString();
                string szNew = iCurExpand.ToString();
                iOldType = -1;
            }
        }

        private void ToggleVisibleCanvasHitTest(bool bFlag)
        {
            // visibleEdge takes mouse hits only while a fill, rotate or adjust operation is
            // active.
            this.visibleEdge.IsHitTestVisible = bFlag;
        }

        #endregion
    }
}
