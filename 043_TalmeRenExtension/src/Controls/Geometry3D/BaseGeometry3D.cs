/*
 * Hosts one solid (cone, cube, cylinder or Round) in a WPF Viewport3D, with optional rotate and
 * resize handles, each in its own Viewport3DVisual behind one shared orthographic camera. The
 * Geometry3DData passed by reference holds the saved state and is updated in place. A Create
 * method builds the solid in units divided by ProjectRatio. GetControl2DRect then derives the
 * control rectangle from the solid's 2D size, and AdjustSize sizes the control and translates the
 * visuals and edge canvases. One rotation in modelTransformGroup turns solid and handles together.
 * Callbacks from the trackball, the solid and the handles are forwarded to public delegates. A
 * Create method must precede members using thisModelVisual3D.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using Newtonsoft.Json;
using System;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using HelixToolkit.Wpf;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class BaseGeometry3D : Viewport3D
    {
        /// <summary>
        /// Created in the constructor, either from the saved axis and angle or with defaults. Its
        /// rotate-scale-end, rotate-start and rotate-end callbacks are routed to the private
        /// forwarders, and SetRotateByHistory and Rotate3D both act through it.
        /// </summary>
        private Trackball _trackball = null;
        /// <summary>
        /// Holds the solid. Its child 0 is the light visual from InitModelVisual, which
        /// ExpandObject and ProcessModel3DAnimationStateChange reach through Children[0], so solids
        /// are added after it.
        /// </summary>
        private Viewport3DVisual _mode3dVisual;
        /// <summary>
        /// Holds the resize handles; AdjustSize gives it the same viewport and translation as the
        /// solid's visual so the handles line up with the solid.
        /// </summary>
        private Viewport3DVisual _visual3dResize;
        /// <summary>
        /// Holds the rotate handles; unlike the other two it keeps the fixed DefaultViewportSize
        /// viewport and gets its own translation from RotateAdjustRotatePos.
        /// </summary>
        private Viewport3DVisual _visual3dRotate;
        /// <summary>
        /// The single camera assigned to the control and to all three visuals, so the saved
        /// Transform3DObj matrix applies to solid and handles alike.
        /// </summary>
        private Camera ctrlCamera = null;
        /// <summary>
        /// The visible edge canvas from the most recent Create or conversion call, passed on to
        /// Rotate3D and Resizing3D.
        /// </summary>
        private Canvas modelVisibleCanvas = null;
        /// <summary>
        /// Placed in the light groups of the rotate and resize visuals at construction, but in the
        /// solid's light group only from ExpandObject until the animation reports STATE_PACKED.
        /// </summary>
        private AmbientLight ambLight;
        /// <summary>
        /// dirLight is added to all three light groups, spotLight only to the solid's.
        /// </summary>
        private DirectionalLight dirLight;
        private SpotLight spotLight;
        /// <summary>
        /// The same instance the caller passed in, or received back through the constructor's ref
        /// parameter, so every change made here is visible to the caller.
        /// </summary>
        public Geometry3DData modeData { get; set; }
        /// <summary>
        /// Scale between pixels and model units. The Create methods set it to a pixel dimension and
        /// divide every size by it, and pixel lengths are recovered as model value times
        /// ProjectRatio. It reads 1.0 and ignores writes while modeData is null.
        /// </summary>
        [JsonIgnore]
        public double ProjectRatio
        {
            get
            {
                if (modeData != null)
                {
                    return modeData.ProjectRatio;
                }
                return 1.0;
            }
            set
            {
                if (modeData != null)
                {
                    modeData.ProjectRatio = value;
                }
            }
        }

        /// <summary>
        /// Clone of the brush last applied by SetSurfaceFillBrush, compared against to skip
        /// repeated assignments.
        /// </summary>
        [JsonIgnore]
        public Brush SurfaceFillBrush { get; protected set; } = Brushes.Transparent;
        /// <summary>
        /// Recorded only by CreateGeometry3DCone from its bVFlip argument.
        /// </summary>
        [JsonIgnore]
        public bool IsConeVFlip { get; protected set; } = false;

        /// <summary>
        /// The current solid; the conversion methods destroy and replace it. thisRotateVisual3D is
        /// non-null only while rotate handles are shown, and thisResizeVisual3D only while resize
        /// handles are, which SetRotateByHistory and SetAdjsutSizeByHistory test.
        /// </summary>
        public BaseModel3D thisModelVisual3D = null;
        public BaseModel3D thisRotateVisual3D = null;
        public BaseModel3D thisResizeVisual3D = null;

        [JsonIgnore]
        public DrawingVisual backDrawingVisual;
        [JsonIgnore]
        public DrawingVisual frontDrawingVisual;

        /// <summary>
        /// Rotation about the origin. The constructor restores it from saved data and
        /// Update3DTransform swaps its Rotation.
        /// </summary>
        [JsonIgnore]
        public RotateTransform3D modelRotate = new RotateTransform3D();
        /// <summary>
        /// Holds only modelRotate and is assigned as the Transform of the solid and of both handle
        /// sets, so one rotation change turns them all.
        /// </summary>
        [JsonIgnore]
        public Transform3DGroup modelTransformGroup = new Transform3DGroup();

        /// <summary>
        /// Set by RotateControl and read only when EnableRotate(true) builds a new Rotate3D, so a
        /// change applies from the next time the handles are shown.
        /// </summary>
        private double dUserCtrlRotateAngle = 0.0;

        /// <summary>
        /// Raised by OnRotateScaleEndProcess, always with true, when the trackball reports the end
        /// of a rotate or scale.
        /// </summary>
        [JsonIgnore]
        public RotateAndScaleEnd OnRotateAndScaleEnd;
        /// <summary>
        /// Raised on every animation state change after the control has been re-laid out; the call
        /// passes only the state, so bRecord takes its default of true.
        /// </summary>
        [JsonIgnore]
        public Model3DAnimationStateChanged OnModel3DAnimationStateChanged;
        /// <summary>
        /// Raised from ProcessResizeStart and ProcessResizeEnd with the solid's current maximum on
        /// the named axis in model units, not with the handle's own value.
        /// </summary>
        public OnAdjustSizeStart OnAdjustSizeStartProcess;
        public OnAdjustSizeEnd OnAdjustSizeEndProcess;
        /// <summary>
        /// Raised by the trackball forwarders with the rotation angle and axis.
        /// </summary>
        public OnRotateStart OnRotateStartProcess;
        public OnRotateEnd OnRotateEndProcess;
        /// <summary>
        /// Raised when the solid reports a filled surface or wireframe brush change.
        /// </summary>
        public FilledWireOrSurface OnFilledWireOrSurface;

        public delegate void Model3DAnimationStateChanged(AnimationState state, bool bRecord = true);
        public delegate void RotateAndScaleEnd(bool bNofity = true);
        public delegate void OnAdjustSizeStart(string szAxis, double dValue);
        public delegate void OnAdjustSizeEnd(string szAxis, double dValue);
        public delegate void OnRotateStart(double dAngle, Vector3D axis);
        public delegate void OnRotateEnd(double dAngle, Vector3D axis);
        public delegate void FilledWireOrSurface(object sender, Brush newBrush);

        /// <summary>
        /// Takes data by ref. A null argument is replaced with a new Geometry3DData that is written
        /// back to the caller. Supplied data also restores the saved rotation, camera matrix,
        /// viewport, 2D offset, control size and trackball state. bNew is true only for supplied
        /// data.
        /// </summary>
        public BaseGeometry3D(ref Geometry3DData data)
        {
            modelRotate.CenterX = 0;
            modelRotate.CenterY = 0;
            modelRotate.CenterZ = 0;

            bool bNew = true;
            modelTransformGroup.Children.Add(modelRotate);
            if (data == null)
            {
                data = new Geometry3DData();
                bNew = false; 
            }
            else
            {
                // Rebuilds the rotation from the saved axis and angle; fresh data keeps the
                // identity rotation of a new RotateTransform3D.
                modelRotate.Rotation = new AxisAngleRotation3D(data.RotateAxis, data.RotateAngle);
            }

            // modeData must be set before the Init calls, because InitModelVisual and
            // InitSizeAdjustVisual read its viewportRect and Transform2DObj. InitMode3DLight must
            // precede the visual inits, which place its lights into their groups.
            modeData = data; 
            InitCamera();
            InitMode3DLight();
            InitModelVisual();
            InitRotateVisual();
            InitSizeAdjustVisual();

            // The saved Transform3DObj matrix goes onto the camera, and the same camera object is
            // then handed to the control and to each visual.
            ctrlCamera.Transform = new MatrixTransform3D(modeData.Transform3DObj);
            Camera = ctrlCamera;
            _mode3dVisual.Camera = ctrlCamera;
            _visual3dRotate.Camera = ctrlCamera;
            _visual3dResize.Camera = ctrlCamera;

            // Control size restored from CtrlSize; a later Create call replaces it through
            // AdjustSize.
            Width = modeData.CtrlSize.Width;
            Height = modeData.CtrlSize.Height;

            // The trackball starts from the saved axis and angle only when data was supplied,
            // matching what modelRotate was given above.
            if (bNew)
            {
                _trackball = new Trackball(data.RotateAxis, data.RotateAngle);
            }
            else
            {
                _trackball = new Trackball();
            }

            // Registers this control with the trackball and hooks its three callbacks to the
            // private forwarders further down.
            _trackball.OnRotateScaleEnd = OnRotateScaleEndProcess;
            _trackball.Servants.Add(this);

            _trackball.OnRotateStartEvent = OnRotateStartEventProcess;
            _trackball.OnRotateEndEvent = OnRotateEndEventProcess;

        }

        /// <summary>
        /// Builds a cone whose radius is the unit: ratio = dRadius, so radius 50 and height 120
        /// give Cone3D(1, 2.4) with ProjectRatio 50. Division counts come from the pixel sizes. A
        /// zero width or height in size means the rectangle is derived from the cone itself. The
        /// method ends by shifting CtrlCenter by the cone's projected offset and redrawing the edge
        /// canvases.
        /// </summary>
        public void CreateGeometry3DCone(double dRadius, double dHeight, Canvas visibleCanvas,
                                             Canvas invisibleCanvas, Rect size, int iExpandType = 0, bool bVFlip = false)
        {
            double ratio = dRadius;
            int xDiv = CalculateXDiv(dRadius);
            int yDiv = CalculateYDiv(dRadius, dHeight);

            modeData.ProjectRatio = ratio;
            IsConeVFlip = bVFlip;
            // A property cannot be passed by ref, so BaseData goes through a local and is stored
            // back after the Cone3D constructor has filled or replaced it.
            BaseModelData tmpBaseData = modeData.BaseData;

            Cone3D model = new Cone3D(dRadius / ratio, dHeight / ratio, ref tmpBaseData,
                xDiv, yDiv, ratio, iExpandType);

            modeData.BaseData = tmpBaseData;
            model.EdgeInvisibleCanvas = invisibleCanvas;
            model.EdgeVisibleCanvas = visibleCanvas;
            modelVisibleCanvas = visibleCanvas;

            thisModelVisual3D = model;
            _mode3dVisual.Children.Add(model);

            // The type must be set before GetControl2DRect and AdjustSize, which both branch on
            // it.
            modeData.thisObjectType = TDType.Type_Cone;
            // Sharing modelTransformGroup makes the new cone take the current rotation at once.
            model.Transform = modelTransformGroup;
            // GetControl2DRect also stores the rectangle's top-left as CtrlPos while computing it.
            if (size.Width == 0 || size.Height == 0)
            {
                size = GetControl2DRect();
            }

            AdjustSize(size);
            // From here, animation state changes re-run the layout through
            // ProcessModel3DAnimationStateChange, and brush changes reach OnFilledWireOrSurface.
            thisModelVisual3D.OnModel3DAnimationStateChange = ProcessModel3DAnimationStateChange;
            thisModelVisual3D.OnFilledSurfaceOrWireframe = ProcessFilledSurfaceOrWireframe;

            // Only the cone moves CtrlCenter here. A centre of (200,150) with offset (5,-8)
            // becomes (195,158); GetControl2DRect adds the offset back, so the rectangle stays
            // placed around (200,150).
            Point pOffset = model.Get3DProejctXYOffset();
            double x = modeData.CtrlCenter.X - pOffset.X;
            double y = modeData.CtrlCenter.Y - pOffset.Y;
            modeData.CtrlCenter = new Point(x, y);

            thisModelVisual3D.Force2DCanvasRedraw();
        }

        /// <summary>
        /// Builds a cube scaled by half its height: ratio = dHeight / 2, so 100×60×80 gives
        /// Cube3D(2.5, 1.5, 2) with ProjectRatio 40. Cubes take no division counts and get no
        /// CtrlCenter shift; otherwise the steps match the cone.
        /// </summary>
        public void CreateGeometry3DCube(double dLength, double dWidth, double dHeight, Canvas visibleCanvas,
                                             Canvas invisibleCanvas, Rect size, int iExpandType = 0)
        {
            double ratio = dHeight / 2.0;
            modeData.ProjectRatio = ratio;
            BaseModelData tmpBaseData = modeData.BaseData;

            Cube3D model = new Cube3D(dLength / ratio, dWidth / ratio, dHeight / ratio, ref tmpBaseData, ratio, iExpandType);

            modeData.BaseData = tmpBaseData;

            model.EdgeInvisibleCanvas = invisibleCanvas;
            model.EdgeVisibleCanvas = visibleCanvas;
            modelVisibleCanvas = visibleCanvas;

            thisModelVisual3D = model;
            _mode3dVisual.Children.Add(model);

            modeData.thisObjectType = TDType.Type_Cube;
            model.Transform = modelTransformGroup;
            if (size.Width == 0 || size.Height == 0)
            {
                size = GetControl2DRect();
            }

            AdjustSize(size);
            thisModelVisual3D.OnModel3DAnimationStateChange = ProcessModel3DAnimationStateChange;
            thisModelVisual3D.OnFilledSurfaceOrWireframe = ProcessFilledSurfaceOrWireframe;

            thisModelVisual3D.Force2DCanvasRedraw();
        }

        /// <summary>
        /// Same steps as the cone with the radius as unit, so the cylinder's model radius is always
        /// 1, but without the CtrlCenter shift.
        /// </summary>
        public void CreateGeometry3DCylinder(double dRadius, double dHeight, Canvas visibleCanvas,
                                             Canvas invisibleCanvas, Rect size, int iExpandType = 0)
        {
            double ratio = dRadius;
            int xDiv = CalculateXDiv(dRadius);
            int yDiv = CalculateYDiv(dRadius, dHeight);

            modeData.ProjectRatio = ratio;
            BaseModelData tmpBaseData = modeData.BaseData;

            Cylinder3D model = new Cylinder3D(dRadius / ratio, dHeight / ratio, ref tmpBaseData,
                xDiv, yDiv, ratio, iExpandType);
            modeData.BaseData = tmpBaseData;
            model.EdgeInvisibleCanvas = invisibleCanvas;
            model.EdgeVisibleCanvas = visibleCanvas;
            modelVisibleCanvas = visibleCanvas;

            thisModelVisual3D = model;
            _mode3dVisual.Children.Add(model);

            modeData.thisObjectType = TDType.Type_Cylinder;
            model.Transform = modelTransformGroup;
            if (size.Width == 0 || size.Height == 0)
            {
                size = GetControl2DRect();
            }

            AdjustSize(size);
            thisModelVisual3D.OnModel3DAnimationStateChange = ProcessModel3DAnimationStateChange;
            thisModelVisual3D.OnFilledSurfaceOrWireframe = ProcessFilledSurfaceOrWireframe;

            thisModelVisual3D.Force2DCanvasRedraw();
        }

        /// <summary>
        /// Turns the current cone or cylinder into a Round that keeps its radius as the down radius
        /// and keeps its height. It returns false with nothing changed when dUpRadius exceeds the
        /// current pixel radius. Example: ConeRadius 1, ConeHeight 2.4 and ProjectRatio 50 give
        /// fupRadius 50 and dfHeight 120, so dUpRadius 30 builds Round3D(0.6, 1, 2.4).
        /// </summary>
        public bool CreateRoundFromConeOrCylinder(double dUpRadius, Canvas invisible, Canvas visible)
        {
            bool bRet = false;
            double fupRadius = modeData.BaseData.ConeCylinder.ConeRadius * modeData.ProjectRatio;
            if (fupRadius < dUpRadius)
            {
                return bRet;
            }
            // The old solid is destroyed and removed before the new one is added, so _mode3dVisual
            // keeps one solid besides its light visual.
            thisModelVisual3D.BaseModel3DDestory();
            _mode3dVisual.Children.Remove(thisModelVisual3D);

            // Both pixel sizes use the old ProjectRatio, so they must be read before it is reset
            // below.
            double dfHeight = modeData.BaseData.ConeCylinder.ConeHeight * modeData.ProjectRatio;
            BaseModelData tmpBaseData = modeData.BaseData;
            bRet = true;
            int xDiv = CalculateXDiv(fupRadius);
            int yDiv = CalculateYDiv(fupRadius, dfHeight);
            double ratio = fupRadius;
            modeData.ProjectRatio = ratio;
            Round3D model = new Round3D(dUpRadius / ratio, fupRadius / ratio, dfHeight / ratio,
                ref tmpBaseData, xDiv, yDiv, ratio, 0);
            modeData.BaseData = tmpBaseData;
            model.EdgeInvisibleCanvas = invisible;
            model.EdgeVisibleCanvas = visible;
            modelVisibleCanvas = visible;

            modeData.thisObjectType = TDType.Type_Round;
            model.Transform = modelTransformGroup;

            thisModelVisual3D = model;
            _mode3dVisual.Children.Add(model);

            // Here the redraw comes before the layout, the callbacks are hooked afterwards, the
            // expand type is always 0, and CtrlCenter is not shifted.
            thisModelVisual3D.Force2DCanvasRedraw();
            Rect size = GetControl2DRect();
            AdjustSize(size);
            thisModelVisual3D.OnModel3DAnimationStateChange = ProcessModel3DAnimationStateChange;
            thisModelVisual3D.OnFilledSurfaceOrWireframe = ProcessFilledSurfaceOrWireframe;

            return bRet;
        }

        /// <summary>
        /// Turns the current Round into a cone when bCone is set, otherwise a cylinder, keeping the
        /// down radius and height; it always returns true. Example: RoundDownRadius 1, RoundHeight
        /// 2.4 and ProjectRatio 50 give Cone3D(1, 2.4) with ProjectRatio 50.
        /// </summary>
        public bool CreateConeOrCylinderFromRound(bool bCone, Canvas invisible, Canvas visible)
        {
            bool bRet = false;
            thisModelVisual3D.BaseModel3DDestory();
            _mode3dVisual.Children.Remove(thisModelVisual3D);

            // Read before ProjectRatio is reassigned, so the pixel values use the old scale.
            double dfHeight = modeData.BaseData.Round.RoundHeight * modeData.ProjectRatio;
            double fdRadius = modeData.BaseData.Round.RoundDownRadius * modeData.ProjectRatio;

            BaseModelData tmpBaseData = modeData.BaseData;
            bRet = true;
            int xDiv = CalculateXDiv(fdRadius);
            int yDiv = CalculateYDiv(fdRadius, dfHeight);

            double ratio = fdRadius;
            modeData.ProjectRatio = ratio;

            if (bCone)
            {
                // modeData.ProjectRatio already equals ratio at this point.
                Cone3D model = new Cone3D(fdRadius / ratio, dfHeight / ratio,
                    ref tmpBaseData, xDiv, yDiv, modeData.ProjectRatio, 0);
                thisModelVisual3D = model;
                model.EdgeInvisibleCanvas = invisible;
                model.EdgeVisibleCanvas = visible;
                model.Transform = modelTransformGroup;

                modeData.thisObjectType = TDType.Type_Cone;
            }
            else
            {
                Cylinder3D model = new Cylinder3D(fdRadius / ratio, dfHeight / ratio,
                    ref tmpBaseData, xDiv, yDiv, modeData.ProjectRatio, 0);
                thisModelVisual3D = model;
                model.EdgeInvisibleCanvas = invisible;
                model.EdgeVisibleCanvas = visible;
                model.Transform = modelTransformGroup;

                modeData.thisObjectType = TDType.Type_Cylinder;
            }

            // Added once after the branch, whichever solid was built.
            _mode3dVisual.Children.Add(thisModelVisual3D);
            modelVisibleCanvas = visible;
            thisModelVisual3D.OnModel3DAnimationStateChange = ProcessModel3DAnimationStateChange;
            thisModelVisual3D.OnFilledSurfaceOrWireframe = ProcessFilledSurfaceOrWireframe;

            thisModelVisual3D.Force2DCanvasRedraw();
            Rect size = GetControl2DRect();
            AdjustSize(size);

            return bRet;
        }

        /// <summary>
        /// A Round is normalised by its down radius: up 30, down 50 and height 120 give
        /// Round3D(0.6, 1, 2.4) with ProjectRatio 50.
        /// </summary>
        public void CreateGeometry3DRound(double dUpRadius, double dDownRadius, double dHeight, Canvas visibleCanvas,
                                             Canvas invisibleCanvas, Rect size, int iExpandType = 0)
        {
            double ratio = dDownRadius;
            int xDiv = CalculateXDiv(dDownRadius);
            int yDiv = CalculateYDiv(dDownRadius, dHeight);

            modeData.ProjectRatio = ratio;
            BaseModelData tmpBaseData = modeData.BaseData;

            Round3D model = new Round3D(dUpRadius / ratio, dDownRadius / ratio, dHeight / ratio,
                ref tmpBaseData, xDiv, yDiv, ratio, iExpandType);
            modeData.BaseData = tmpBaseData;
            model.EdgeInvisibleCanvas = invisibleCanvas;
            model.EdgeVisibleCanvas = visibleCanvas;
            modelVisibleCanvas = visibleCanvas;

            thisModelVisual3D = model;
            _mode3dVisual.Children.Add(model);
            modeData.thisObjectType = TDType.Type_Round;
            model.Transform = modelTransformGroup;
            if (size.Width == 0 || size.Height == 0)
            {
                size = GetControl2DRect();
            }
            AdjustSize(size);
            thisModelVisual3D.OnModel3DAnimationStateChange = ProcessModel3DAnimationStateChange;
            thisModelVisual3D.OnFilledSurfaceOrWireframe = ProcessFilledSurfaceOrWireframe;

            thisModelVisual3D.Force2DCanvasRedraw();
        }

        /// <summary>
        /// dRadius is in pixels. The method returns false when it exceeds the current pixel down
        /// radius; otherwise it converts to model units, so a down radius of 50 px, ProjectRatio 50
        /// and dRadius 20 call ChangeUpRadius(0.4), then re-lays out and redraws.
        /// </summary>
        public bool ChangeRoundUpRadius(double dRadius)
        {
            bool bRet = false;
            double fdRadius = modeData.BaseData.Round.RoundDownRadius * modeData.ProjectRatio;
            if (fdRadius < dRadius)
            {
                return bRet;
            }
            bRet = true;
            // Call only while the current solid is a Round3D; the as-cast yields null for any
            // other solid.
            var tmp = thisModelVisual3D as Round3D;
            tmp.ChangeUpRadius(dRadius / modeData.ProjectRatio);
            Rect size = GetControl2DRect();
            AdjustSize(size);
            thisModelVisual3D.Force2DCanvasRedraw();
            return bRet;
        }

        /// <summary>
        /// Returns the control rectangle around CtrlCenter and stores its top-left as CtrlPos.
        /// Width and height are the solid's packed 2D size unless an expanded branch swaps in the
        /// expanded size, and the position offset depends on type and expand state.
        /// </summary>
        public Rect GetControl2DRect()
        {
            Rect rect = new Rect();
            Rect     bound = thisModelVisual3D.GetModel3DPacked2DSize();    
            rect.Width  = bound.Width;       
            rect.Height = bound.Height;        

            // Expanded cube: expanded size, centred on CtrlCenter shifted by the expanded centre
            // offset; subtracting (half − offset) is the same as adding the offset.
            if (modeData.thisObjectType == TDType.Type_Cube && modeData.BaseData.ExpandType != 0)
            {
                Size expandedSize = thisModelVisual3D.GetExpanded2DSize();
                rect.Width = expandedSize.Width;
                rect.Height = expandedSize.Height;
                Point edgedCenterOffset = thisModelVisual3D.GetExpanded2DCenterOffset();
                
                rect.X = modeData.CtrlCenter.X - (rect.Width / 2 - edgedCenterOffset.X);
                rect.Y = modeData.CtrlCenter.Y - (rect.Height / 2 - edgedCenterOffset.Y);
            }
            else if (modeData.thisObjectType == TDType.Type_Cone)
            {
                // A packed cone uses its projected XY offset, an expanded cone its expanded size
                // and centre offset. AdjustSize subtracts these same offsets.
                if (modeData.BaseData.ExpandType == 0)
                {
                    Point pOffset = thisModelVisual3D.Get3DProejctXYOffset();
                    rect.X = modeData.CtrlCenter.X - rect.Width / 2 + pOffset.X;
                    rect.Y = modeData.CtrlCenter.Y - rect.Height / 2 + pOffset.Y;
                }
                else
                {
                    Size expandedSize = thisModelVisual3D.GetExpanded2DSize();
                    rect.Width = expandedSize.Width;
                    rect.Height = expandedSize.Height;
                    Point edgedCenterOffset = thisModelVisual3D.GetExpanded2DCenterOffset();
                    rect.X = modeData.CtrlCenter.X - rect.Width / 2 + edgedCenterOffset.X;
                    rect.Y = modeData.CtrlCenter.Y - rect.Height / 2 + edgedCenterOffset.Y;
                }
            }
            else if (modeData.thisObjectType == TDType.Type_Round)
            {
                // A Round always uses the packed size plus its projected offset, whatever its
                // ExpandType.
                Point pOffset = thisModelVisual3D.Get3DProejctXYOffset();
                rect.X = modeData.CtrlCenter.X - rect.Width / 2 + pOffset.X;
                rect.Y = modeData.CtrlCenter.Y - rect.Height / 2 + pOffset.Y;
            }
            else
            {
                // Reached by cylinders and packed cubes, centred with no offset; only an expanded
                // cylinder takes the expanded size here, since expanded cubes go to the first
                // branch. Centre (200,150) with size 100×80 gives (150,110,100,80).
                if (modeData.BaseData.ExpandType != 0)
                {
                    Size expandedSize = thisModelVisual3D.GetExpanded2DSize();
                    rect.Width = expandedSize.Width;
                    rect.Height = expandedSize.Height;
                }
                rect.X = modeData.CtrlCenter.X - rect.Width / 2;
                rect.Y = modeData.CtrlCenter.Y - rect.Height / 2;
            }
            // GetUserRotatedControlRect and SetCtrlPos read this CtrlPos later.
            modeData.CtrlPos = new Point(rect.X, rect.Y);
            return rect;
        }

        /// <summary>
        /// Cones only: the bounds of everything in the solid's visual, grown by twice the wireframe
        /// thickness in width and height, so thickness 2 adds 4 to each, with X and Y unchanged.
        /// Any other type gets a zero Rect at the origin.
        /// </summary>
        public Rect GetConeRect()
        {
            Rect rect = new Rect();
            if (modeData.thisObjectType == TDType.Type_Cone)
            {
                rect = _mode3dVisual.DescendantBounds;
                rect.Width += thisModelVisual3D.baseData.CtrlWireframeThickness * 2;
                rect.Height += thisModelVisual3D.baseData.CtrlWireframeThickness * 2;
            }
            return rect;
        }

        /// <summary>
        /// Replacing the Rotation of the shared modelRotate turns solid and handles at once,
        /// without going through the trackball.
        /// </summary>
        public void Update3DTransform(AxisAngleRotation3D axisRotate)
        {
            modelRotate.Rotation = axisRotate;
        }

        /// <summary>
        /// Sizes the control to size and places the solid's square viewport inside it. The side is
        /// ProjectRatio × DefaultCameraWidth, placed at the origin and translated to the centre:
        /// size 300×240 with side 200 gives offsets (50, 20). Type-specific offsets are then
        /// subtracted.
        /// </summary>
        public void AdjustSize(Rect size)
        {
            Width = size.Width;
            Height = size.Height;

            double ratio = modeData.ProjectRatio * BaseGeometry3DSetting.DefaultCameraWidth;

            double width = ratio;
            double height = ratio;

            double xOffset = (size.Width - width) / 2;
            double yOffset = (size.Height - height) / 2;

            // Stored in modeData so the constructor can restore the viewport.
            modeData.viewportRect = new Rect(0, 0, width, height);

            _mode3dVisual.Viewport = modeData.viewportRect;
            // The resize visual shares the viewport; the rotate visual keeps its own.
            _visual3dResize.Viewport = modeData.viewportRect;

            // When size comes from GetControl2DRect and the control sits at CtrlPos, subtracting
            // the offset that rectangle added cancels it: rect.X + xOffset = CtrlCenter.X −
            // side/2, so the square stays centred on CtrlCenter.
            if (modeData.thisObjectType == TDType.Type_Cube && modeData.BaseData.ExpandType != 0)
            {
                Point edgedOffset = thisModelVisual3D.GetExpanded2DCenterOffset();
                xOffset -= edgedOffset.X;
                yOffset -= edgedOffset.Y;
            }

            if (modeData.thisObjectType == TDType.Type_Cone)
            {
                if(modeData.BaseData.ExpandType == 0)
                {
                    var tmpCube = thisModelVisual3D as Cone3D;
                    Point pOffset = thisModelVisual3D.Get3DProejctXYOffset();
                    yOffset -= pOffset.Y;
                    xOffset -= pOffset.X;
                }
                else
                {
                    Point edgedCenterOffset = thisModelVisual3D.GetExpanded2DCenterOffset();
                    xOffset -= edgedCenterOffset.X;
                    yOffset -= edgedCenterOffset.Y;
                }
            }
            else if(modeData.thisObjectType == TDType.Type_Round)
            {
                // A Round subtracts the same projected offset GetControl2DRect adds for it.
                Point pOffset = thisModelVisual3D.Get3DProejctXYOffset();
                yOffset -= pOffset.Y;
                xOffset -= pOffset.X;
            }

            // One translation is shared by the solid's visual, both edge canvases and the resize
            // visual, so the edge canvases move with the solid. It is saved as Transform2DObj for
            // the constructor.
            TranslateTransform tf = new TranslateTransform(xOffset, yOffset);
            modeData.Transform2DObj = new Point(xOffset, yOffset);

            modeData.CtrlSize = new Size(size.Width, size.Height);
            _mode3dVisual.Transform = tf;
            thisModelVisual3D.EdgeInvisibleCanvas.RenderTransform = tf;
            thisModelVisual3D.EdgeVisibleCanvas.RenderTransform = tf;

            _visual3dResize.Transform = tf;
            // oldBound records the solid visual's bounds as they stand after this layout.
            modeData.oldBound = _mode3dVisual.DescendantBounds;
        }

        /// <summary>
        /// Stores the flag in BaseData.bRotating. Enabling builds a Rotate3D whose pixel sizes are
        /// divided by the default viewport width over the camera width, shares the rotation group
        /// and centres the handle visual. Disabling destroys and removes the handles only if they
        /// are present, so a second disable does nothing more.
        /// </summary>
        public void EnableRotate(bool bEnable)
        {
            modeData.BaseData.bRotating = bEnable;
            if (bEnable)
            {
                double ratio = BaseGeometry3DSetting.DefaultViewportSize.Width / BaseGeometry3DSetting.DefaultCameraWidth;
                double arrowRadius = BaseGeometry3DSetting.DefaultRotatePHYRadius / ratio;
                double axisWidth = BaseGeometry3DSetting.DefaultRotateAxisWidth / ratio;

                Rotate3D rotate3D = new Rotate3D(arrowRadius, axisWidth, _trackball, modelVisibleCanvas, 
                    _mode3dVisual, _visual3dRotate, modeData.thisObjectType, thisModelVisual3D, ratio, dUserCtrlRotateAngle);

                thisRotateVisual3D = rotate3D;
                _visual3dRotate.Children.Add(rotate3D);
                rotate3D.Transform = modelTransformGroup;

                RotateAdjustRotatePos();
            }
            else
            {
                if (thisRotateVisual3D != null && _visual3dRotate.Children.Contains(thisRotateVisual3D))
                {
                    thisRotateVisual3D.BaseModel3DDestory();
                    _visual3dRotate.Children.Remove(thisRotateVisual3D);
                    thisRotateVisual3D = null;
                }
            }
        }

        /// <summary>
        /// Centres the fixed-size rotate viewport on the solid's packed size: packed 100×80 with a
        /// 300×300 viewport gives a translation of (-100, -110). The packed size is also written to
        /// the console.
        /// </summary>
        public void RotateAdjustRotatePos()
        {
            double widthViewPort = BaseGeometry3DSetting.DefaultViewportSize.Width;
            double heightViewPort = BaseGeometry3DSetting.DefaultViewportSize.Height;
            Rect packedSize = thisModelVisual3D.GetModel3DPacked2DSize();

            Console.WriteLine("done rotate set widh: {0}, height: {1}", packedSize.Width.ToString(), packedSize.Height.ToString());

            double xOffset = (packedSize.Width - widthViewPort) / 2;
            double yOffset = (packedSize.Height - heightViewPort) / 2;

            TranslateTransform tf = new TranslateTransform(xOffset, yOffset);
            _visual3dRotate.Transform = tf;
        }

        /// <summary>
        /// Returns the solid's 2D points shifted so their bounding box starts at (0,0); for example
        /// (10,20) and (50,60) become (0,0) and (40,40).
        /// </summary>
        public List<Point> GetUserSpacePoints()
        {
            List<Point> ptListModel = thisModelVisual3D.GetModel2DPoints();
            Rect rectModel = MathUtils.GetRectFromPoints(ptListModel);
            List<Point> ptListUserModel = new List<Point>();
            foreach (Point p in ptListModel)
            {
                Point pUser = new Point(p.X - rectModel.X, p.Y - rectModel.Y);
                ptListUserModel.Add(pUser);
            }

            return ptListUserModel;
        }

        /// <summary>
        /// Only stores the angle for the next EnableRotate(true); nothing is redrawn.
        /// </summary>
        public void RotateControl(double dAngle)
        {
            dUserCtrlRotateAngle = dAngle;
        }

        /// <summary>
        /// Predicts the control rectangle after rotating by dAngle degrees. The points move into
        /// control coordinates by the solid's current translation. They are rotated about half the
        /// box's width and height measured from the control origin, and the resulting bounds are
        /// shifted by CtrlPos. With dAngle 0 the result is the translated bounds plus CtrlPos.
        /// </summary>
        public Rect GetUserRotatedControlRect(double dAngle)
        {
            List<Point> ptListModel = thisModelVisual3D.GetModel2DPoints();
            List<Point> ptListUserModel = new List<Point>();
            List<Point> ptListTransModel = new List<Point>();

            // Requires the solid visual's Transform to be a TranslateTransform, which
            // InitModelVisual and AdjustSize both set.
            TranslateTransform tfModel = _mode3dVisual.Transform as TranslateTransform;
            double xOffset = tfModel.X;
            double yOffset = tfModel.Y;

            foreach (Point p in ptListModel)
            {
                Point pTrans = new Point(p.X + xOffset, p.Y + yOffset);
                ptListTransModel.Add(pTrans);
            }

            Rect rectTransModel = MathUtils.GetRectFromPoints(ptListTransModel);
            Point rectCenter = new Point(rectTransModel.Width / 2, rectTransModel.Height / 2);

            Matrix matrix = new Matrix();
            matrix.RotateAt(dAngle, rectCenter.X, rectCenter.Y);

            foreach (Point p in ptListTransModel)
            {
                Point pRotate = matrix.Transform(p);
                ptListUserModel.Add(pRotate);
            }

            Rect rectControl = MathUtils.GetRectFromPoints(ptListUserModel);
            rectControl.X = rectControl.X + modeData.CtrlPos.X;
            rectControl.Y = rectControl.Y + modeData.CtrlPos.Y;

            return rectControl;
        }

        /// <summary>
        /// Reports four visual slots: slot 0 yields null, slots 1 to 3 the solid, rotate and resize
        /// visuals added in the Init methods, and any other index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            switch (index)
            {
                case 0: return null;
                case 1: return _mode3dVisual;
                case 2: return _visual3dRotate;
                case 3: return _visual3dResize;
                default: throw new ArgumentOutOfRangeException("index", index, "no such visual");
            }
        }

        /// <summary>
        /// Passes straight through to Viewport3D's arrangement.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            return (base.ArrangeOverride(finalSize));
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Multiplies ProjectRatio and the BaseRatio of the solid and any shown handles by scale,
        /// so 40 with scale 1.5 gives 60 and AdjustSize's viewport side grows by the same factor.
        /// rect becomes CtrlPos, CtrlSize and CtrlCenter, so (100,50,200,100) gives centre
        /// (200,100). The layout runs before ScaleObject.
        /// </summary>
        public virtual void Scale3DObject(double scale, Rect rect)
        {
            modeData.ProjectRatio *= scale;
            thisModelVisual3D.BaseRatio *= scale;
            if (thisResizeVisual3D != null)
            {
                thisResizeVisual3D.BaseRatio *= scale;
            }

            if (thisRotateVisual3D != null)
            {
                thisRotateVisual3D.BaseRatio *= scale;
            }

            modeData.CtrlPos = new Point(rect.X, rect.Y);
            modeData.CtrlSize = new Size(rect.Width, rect.Height);
            modeData.CtrlCenter = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            AdjustSize(rect);
            thisModelVisual3D.ScaleObject(scale);
        }

        /// <summary>
        /// Shows resize handles when bStart is true and removes them when false. The handles are
        /// built from the solid's half-extents in model units; a cube gives half its length, height
        /// and width for x, y and z.
        /// </summary>
        public virtual void StartAdjust3DObjectSize(bool bStart)
        {
            if (bStart)
            {
                double xLen = 0.0;
                double yLen = 0.0;
                double zLen = 0.0;
                bool bUseZ = true;

                if (modeData.thisObjectType == TDType.Type_Cube)
                {
                    xLen = modeData.BaseData.Cube.CubeLength / 2.0;
                    yLen = modeData.BaseData.Cube.CubeHeight / 2.0;
                    zLen = modeData.BaseData.Cube.CubeWidth / 2.0;
                }
                else if (modeData.thisObjectType == TDType.Type_Round)
                {
                    xLen = modeData.BaseData.Round.RoundDownRadius;
                    yLen = modeData.BaseData.Round.RoundHeight / 2.0;
                    zLen = xLen;
                    bUseZ = false;
                }
                else//cone
                {
                    // Cylinders also take this branch. Like a Round they use the radius for x and
                    // z and half the height for y, with bUseZ false.
                    xLen = modeData.BaseData.ConeCylinder.ConeRadius;
                    yLen = modeData.BaseData.ConeCylinder.ConeHeight / 2.0;
                    zLen = xLen;
                    bUseZ = false;
                }
                // Arrow sizes are pixel defaults divided by ProjectRatio, so their on-screen size
                // stays the same at any scale.
                double height = BaseGeometry3DSetting.DefaultArrowHeight / modeData.ProjectRatio;
                double arrowRadius = BaseGeometry3DSetting.DefaultArrowDiameter / modeData.ProjectRatio;
                double axiWidth = BaseGeometry3DSetting.DefaultArrowBodyWidth / modeData.ProjectRatio;

                // Copying the solid visual's viewport and translation lines the handles up with
                // the solid.
                _visual3dResize.Viewport = _mode3dVisual.Viewport;
                _visual3dResize.Transform = _mode3dVisual.Transform;
                Resizing3D resizingCube = new Resizing3D(0.0, xLen, yLen, zLen, arrowRadius, height, axiWidth, bUseZ, modelVisibleCanvas);
                resizingCube.OnResizingEvent = ProcessResizing;
                resizingCube.OnResizeStartEventProcess = ProcessResizeStart;
                resizingCube.OnResizeEndEventProcess = ProcessResizeEnd;
                thisResizeVisual3D = resizingCube;
                _visual3dResize.Children.Add(resizingCube);
                resizingCube.Transform = modelTransformGroup;
                // Clipping is off while handles are shown so they can draw outside the control; it
                // is turned back on when they are removed.
                ClipToBounds = false;
            }
            else
            {
                // Ending re-lays out first, then clears the three handler delegates on the handles
                // before destroying and removing them.
                Rect size = GetControl2DRect();
                AdjustSize(size);
                if (thisResizeVisual3D != null && _visual3dResize.Children.Contains(thisResizeVisual3D))
                {
                    var tmpResize = thisResizeVisual3D as Resizing3D;
                    tmpResize.OnResizingEvent = null;
                    tmpResize.OnResizeStartEventProcess = null;
                    tmpResize.OnResizeEndEventProcess = null;

                    ClipToBounds = true;
                    thisResizeVisual3D.BaseModel3DDestory();
                    _visual3dResize.Children.Remove(thisResizeVisual3D);
                    thisResizeVisual3D = null;
                }
            }
        }

        /// <summary>
        /// Estimates the 2D bounds of a cube of the given pixel size around pPos. The top edge of
        /// length dLength lies at pPos.Y − dHeight/2. The depth corners dWidth below its ends are
        /// rotated by 180 − ySyntheticAngle about those ends, and a bottom point lies dHeight below
        /// the rotated left corner. pPos (100,100) with 80×40×60 gives pMinX (60,70), pMaxX
        /// (140,70) and pMinY (60,110).
        /// </summary>
        public Rect CalculateCubeRectBasedOnSize(double dLength, double dWidth, double dHeight, Point pPos)
        {
            Point pMinX = new Point(pPos.X - dLength / 2, pPos.Y - dHeight / 2);
            Point pMaxX = new Point(pMinX.X + dLength, pMinX.Y);
            Point pMinY = new Point(pMinX.X, pMinX.Y + dWidth);
            Point pMaxY = new Point(pMaxX.X, pMinY.Y);

            double xAngle, yAngle, zAngle, xSyntheticAngle, ySyntheticAngle;
            BaseGeometry3DSetting.GetLookDirAngles(out xAngle, out yAngle, out zAngle, out xSyntheticAngle, out ySyntheticAngle);
            Matrix matrix = new Matrix();
            matrix.RotateAt(180 - ySyntheticAngle, pMaxX.X, pMaxX.Y);
            Point transMaxY = matrix.Transform(pMaxY);

            // A fresh matrix is used, so the second transform holds only its own rotation.
            matrix = new Matrix();
            matrix.RotateAt(180 - ySyntheticAngle, pMinX.X, pMinX.Y);
            Point transMinY = matrix.Transform(pMinY);

            Point pBottom = new Point(transMinY.X, transMinY.Y + dHeight);

            List<Point> ptList = new List<Point> { pMinX, pMaxX, transMinY, pBottom };
            return MathUtils.GetRectFromPoints(ptList);
        }

        /// <summary>
        /// Cylinder bounds: the top ellipse spans dRadius at pPos.Y − dHeight/2, the sides sit
        /// dRadius either side of its left end at the bottom, and top and bottom extend by half the
        /// ellipse height. pPos (100,100), dRadius 40 and dHeight 60 give X from 40 to 120 and Y
        /// from 70 − h/2 to 130 + h/2 for ellipse height h.
        /// </summary>
        public Rect CalculateCylinderRectBasedOnSize(double dRadius, double dHeight, Point pPos)
        {
            Point pMin = new Point(pPos.X - dRadius / 2, pPos.Y - dHeight / 2);
            Point pMax = new Point(pPos.X + dRadius / 2, pPos.Y - dHeight / 2);
            Point pMinDown = new Point(pPos.X - dRadius / 2, pPos.Y + dHeight / 2);

            DrawAbstract tmpDrawAbs = new DrawAbstract(null);
            List<double> lElliptical = tmpDrawAbs.CalculateEllipseWidthHeight(pMin, pMax);

            double dEllipticalHalfHeight = lElliptical[1] / 2.0;

            Point pTop = new Point(pMin.X, pMin.Y - dEllipticalHalfHeight);
            Point pLeft = new Point(pMinDown.X - dRadius, pMinDown.Y);
            Point pRight = new Point(pMinDown.X + dRadius, pMinDown.Y);
            Point pBottom = new Point(pMinDown.X, pMinDown.Y + dEllipticalHalfHeight);

            List<Point> ptList = new List<Point> { pTop, pLeft, pRight, pBottom };
            return MathUtils.GetRectFromPoints(ptList);
        }

        /// <summary>
        /// Cone bounds: the base lies at pPos.Y + dHeight/2 with points dRadius either side of
        /// pMin, the apex dHeight above pMin, and the base extends down by half the ellipse height.
        /// pPos (100,100), dRadius 40 and dHeight 60 give pMin (80,130), X from 40 to 120 and Y
        /// from 70 to 130 + h/2.
        /// </summary>
        public Rect CalculateConeRectBasedOnSize(double dRadius, double dHeight, Point pPos)
        {
            Point pMin = new Point(pPos.X - dRadius / 2, pPos.Y + dHeight / 2);
            Point pMax = new Point(pMin.X + dRadius, pMin.Y);
            Point pMinLeft = new Point(pMin.X - dRadius, pMin.Y);
            Point ptTop = new Point(pMin.X, pMin.Y - dHeight);

            DrawAbstract tmpDrawAbs = new DrawAbstract(null);
            List<double> lElliptical = tmpDrawAbs.CalculateEllipseWidthHeight(pMin, pMax);
            double dEllipticalHalfHeight = lElliptical[1] / 2.0;
            Point ptBottom = new Point(pMin.X, pMin.Y + dEllipticalHalfHeight);

            List<Point> ptList = new List<Point> { pMax, pMinLeft, ptTop, ptBottom };
            return MathUtils.GetRectFromPoints(ptList);
        }

        /// <summary>
        /// Does nothing without a solid. Non-cube solids always animate with type 1. Clipping is
        /// turned off and the control gets a fresh name scope before the solid builds its animation
        /// with this control passed in. The ambient light joins the solid's light group until
        /// ProcessModel3DAnimationStateChange removes it on STATE_PACKED.
        /// </summary>
        public virtual void ExpandObject(int iType, double dDuration)
        {
            if (thisModelVisual3D != null)
            {
                ClipToBounds = false;
                NameScope.SetNameScope(this, new NameScope());
                if (!(thisModelVisual3D is Cube3D))
                {
                    iType = 1;
                }
                ModelVisual3D root = _mode3dVisual.Children[0] as ModelVisual3D;
                Model3DGroup group = root.Content as Model3DGroup;
                group.Children.Add(ambLight);
                thisModelVisual3D.CreateMode3DAnimation(iType, this);
                thisModelVisual3D.ExpandingMode3D(dDuration);
            }
        }

        /// <summary>
        /// Forwards to the solid and does nothing before one exists.
        /// </summary>
        public virtual void PackObject(double dDuration)
        {
            if (thisModelVisual3D != null)
            {
                thisModelVisual3D.PackingMode3D(dDuration);
            }
        }

        /// <summary>
        /// Forwards to the solid and does nothing before one exists.
        /// </summary>
        public virtual void StopAnimation()
        {
            if (thisModelVisual3D != null)
            {
                thisModelVisual3D.StopAnimation();
            }
        }

        /// <summary>
        /// This and the following colour methods forward to the solid with szName and bSave
        /// unchanged, and do nothing before a solid exists.
        /// </summary>
        public void SetWireframeColor(Brush brush, bool bSave = true)
        {
            if (thisModelVisual3D != null)
            {
                thisModelVisual3D.SetWireframesBrush(brush, bSave);
            }
        }

        public void SetWireframeColorByName(Brush brush, string szName, bool bSave = true)
        {
            if (thisModelVisual3D != null)
            {
                thisModelVisual3D.SetWireframesBrushByName(brush, szName, bSave);
            }
        }

        public void RefreshWireframeColorByName(string szName)
        {
            if (thisModelVisual3D != null)
            {
                thisModelVisual3D.RefreshWireframeBrushByName(szName);
            }
        }

        public void SetSurfaceColorByName(Brush brush, string szName, bool bSave = true)
        {
            if (thisModelVisual3D != null)
            {
                thisModelVisual3D.SetSurfaceColorByName(brush, szName, bSave);
            }
        }

        public void RefreshSurfaceColorByName(string szName)
        {
            if (thisModelVisual3D != null)
            {
                thisModelVisual3D.RefreshSurfaceColorByName(szName);
            }
        }

        /// <summary>
        /// An expanded solid rebuilds its surface info before fill is enabled; disabling skips the
        /// rebuild.
        /// </summary>
        public void EnableFill(bool bEnable)
        {
            if (thisModelVisual3D != null)
            {
                if (modeData.BaseData.ExpandType != 0 && bEnable)
                {
                    thisModelVisual3D.RebuildExpandedSurfaceInfo();
                }
             
                thisModelVisual3D.EnableFill(bEnable);
            }
        }

        /// <summary>
        /// Skips the call when the thickness equals the solid's current CtrlWireframeThickness.
        /// </summary>
        public virtual void SetWireframeThickness(double dThickness)
        {
            if (thisModelVisual3D != null
                && dThickness != thisModelVisual3D.baseData.CtrlWireframeThickness)
            {
                thisModelVisual3D.SetWireframesThickness(dThickness);
            }
        }

        /// <summary>
        /// The solid and SurfaceFillBrush each get their own clone, so later changes to the
        /// caller's brush do not reach them; nothing is stored while there is no solid.
        /// </summary>
        public void SetSurfaceFillBrush(Brush brush)
        {
            if (!(brush.Equals(SurfaceFillBrush)))
            {
                if (thisModelVisual3D != null)
                {
                    thisModelVisual3D.fillBrush = brush.Clone();
                    SurfaceFillBrush = brush.Clone();
                }
            }
        }

        /// <summary>
        /// Moves CtrlPos and shifts CtrlCenter by the same delta, so moving the position from
        /// (10,10) to (30,5) moves a centre of (60,40) to (80,35). No layout runs here.
        /// </summary>
        public void SetCtrlPos(Point pPos)
        {
            double deltaX = pPos.X - modeData.CtrlPos.X;
            double deltaY = pPos.Y - modeData.CtrlPos.Y;
            double centerX = modeData.CtrlCenter.X + deltaX;
            double centerY = modeData.CtrlCenter.Y + deltaY;

            modeData.CtrlPos = pPos;
            modeData.CtrlCenter = new Point(centerX, centerY);
        }

        /// <summary>
        /// Revert from history step
        /// </summary>
        public bool SetRotateByHistory(double dAngle, Vector3D axis)
        {
            // Applies the angle and axis through the trackball. The return value is true when no
            // rotate handles are shown, false otherwise.
            bool bNoRotateControl = true;
            _trackball.ChangeRotate(dAngle, axis);

            if (thisRotateVisual3D != null)
            {
                bNoRotateControl = false;
            }

            return bNoRotateControl;
        }

        /// <summary>
        /// Sets one axis of the solid to dAxisLen, in the same model units as
        /// GetXYZAxisCurMaxValueIn3DSpace, by resizing with the difference. An unknown axis name
        /// returns early with no change. The return value is true when no resize handles are shown.
        /// </summary>
        public bool SetAdjsutSizeByHistory(string szAxisName, double dAxisLen)
        {
            bool bNoResizeControl = true;
            if (thisResizeVisual3D != null)
            {
                bNoResizeControl = false;
            }

            double dx, dy, dz;
            thisModelVisual3D.GetXYZAxisCurMaxValueIn3DSpace(out dx, out dy, out dz);
            double delta = 0;

            if(szAxisName == BaseGeometry3DSetting.szXAxisName)
            {
                delta = (double)dAxisLen - dx;
            }
            else if(szAxisName == BaseGeometry3DSetting.szYAxisName)
            {
                delta = (double)dAxisLen - dy;
            }
            else if(szAxisName == BaseGeometry3DSetting.szZAxisName)
            {
                delta = (double)dAxisLen - dz;
            }
            else
            {
                return bNoResizeControl;
            }


            // Doubling on these axes matches the halving ProcessResizing applies for the handles.
            // A cylinder's Y at 1.2 with target 1.5 gives 0.3, then 0.6, then 30 px at
            // ProjectRatio 50, which ProcessResizing turns back into 0.6.
            if (modeData.thisObjectType == TDType.Type_Cube)
            {
                delta *= 2;
            }
            else
            {
                if (szAxisName == BaseGeometry3DSetting.szYAxisName)
                {
                    delta *= 2;
                }
            }
            // bCheck false skips the minimum-pixel checks, so a history step can restore any size.
            ProcessResizing(szAxisName, delta * modeData.ProjectRatio, false);
            // While handles are shown, the layout is left to StartAdjust3DObjectSize(false).
            if (bNoResizeControl)
            {
                Rect size = GetControl2DRect();
                AdjustSize(size);
            }

            return bNoResizeControl;
        }

        /// <summary>
        /// Builds the camera from default settings. Its width, DefaultCameraWidth, is the factor
        /// AdjustSize multiplies by ProjectRatio for the viewport side.
        /// </summary>
        private void InitCamera()
        {
            OrthographicCamera orthCamera = new OrthographicCamera(BaseGeometry3DSetting.DefaultCameraPos,
                                                                   BaseGeometry3DSetting.DefaultLookDir,
                                                                   BaseGeometry3DSetting.DefaultUpDir,
                                                                   BaseGeometry3DSetting.DefaultCameraWidth);
            orthCamera.NearPlaneDistance = BaseGeometry3DSetting.DefaultCameraNearPlaneDistance;
            orthCamera.FarPlaneDistance = BaseGeometry3DSetting.DefaultCameraFarPlaneDistance;
            ctrlCamera = orthCamera;
        }

        /// <summary>
        /// Each light is created once and shared between the visuals' light groups; the spot light
        /// sits at the camera position.
        /// </summary>
        private void InitMode3DLight()
        {
            ambLight = new AmbientLight(BaseGeometry3DSetting.DefaultAmbLightColor);
            spotLight = new SpotLight(BaseGeometry3DSetting.DefaultSpotLightColor,
                                      BaseGeometry3DSetting.DefaultCameraPos,
                                      BaseGeometry3DSetting.DefaultSpotLightDirection,
                                      BaseGeometry3DSetting.DefaultSpotLightOutConeAngle,
                                      BaseGeometry3DSetting.DefaultSpotLightInnerConeAngle);
            dirLight = new DirectionalLight(BaseGeometry3DSetting.DefaultDirectLightColor,
                                            BaseGeometry3DSetting.DefaultDirectLightDirection);
        }

        /// <summary>
        /// Forwards the trackball's end event with true, only when a handler is set.
        /// </summary>
        private void OnRotateScaleEndProcess()
        {
            if (OnRotateAndScaleEnd != null)
            {
                OnRotateAndScaleEnd(true);
            }
        }

        /// <summary>
        /// Forwards the trackball's angle and axis, only when a handler is set.
        /// </summary>
        private void OnRotateStartEventProcess(double dAngle, Vector3D axis)
        {
            if (OnRotateStartProcess != null)
            {
                OnRotateStartProcess(dAngle, axis);
            }
        }

        /// <summary>
        /// Forwards the trackball's angle and axis, only when a handler is set.
        /// </summary>
        private void OnRotateEndEventProcess(double dAngle, Vector3D axis)
        {
            if (OnRotateEndProcess != null)
            {
                OnRotateEndProcess(dAngle, axis);
            }
        }

        /// <summary>
        /// AddVisualChild puts the visual into the control's visual tree, and the viewport and
        /// translation come from saved data. The light visual becomes child 0, which later code
        /// indexes directly.
        /// </summary>
        private void InitModelVisual()
        {
            _mode3dVisual = new Viewport3DVisual();
            AddVisualChild(_mode3dVisual);

            _mode3dVisual.Viewport = modeData.viewportRect;
            _mode3dVisual.Transform = new TranslateTransform(modeData.Transform2DObj.X, modeData.Transform2DObj.Y);
            Model3DGroup directionLightModel = new Model3DGroup();
            directionLightModel.Children.Add(dirLight);
            directionLightModel.Children.Add(spotLight);
            ModelVisual3D lightVisual = new ModelVisual3D()
            {
                Content = directionLightModel
            };

            _mode3dVisual.Children.Add(lightVisual);
        }

        /// <summary>
        /// Uses the fixed default viewport and a directional plus ambient light.
        /// </summary>
        private void InitRotateVisual()
        {
            _visual3dRotate = new Viewport3DVisual();
            AddVisualChild(_visual3dRotate);

            _visual3dRotate.Viewport = new Rect(BaseGeometry3DSetting.DefaultViewportSize);
            Model3DGroup directionLightModel = new Model3DGroup();
            directionLightModel.Children.Add(dirLight);
            directionLightModel.Children.Add(ambLight);
            ModelVisual3D lightVisual = new ModelVisual3D()
            {
                Content = directionLightModel
            };
            _visual3dRotate.Children.Add(lightVisual);
        }

        /// <summary>
        /// Starts with the same saved translation and viewport as the solid's visual, with a
        /// directional plus ambient light.
        /// </summary>
        private void InitSizeAdjustVisual()
        {
            _visual3dResize = new Viewport3DVisual();
            AddVisualChild(_visual3dResize);

            _visual3dResize.Transform = new TranslateTransform(modeData.Transform2DObj.X, modeData.Transform2DObj.Y);
            _visual3dResize.Viewport = modeData.viewportRect;

            Model3DGroup directionLightModel = new Model3DGroup();
            directionLightModel.Children.Add(dirLight);
            directionLightModel.Children.Add(ambLight);
            ModelVisual3D lightVisual = new ModelVisual3D()
            {
                Content = directionLightModel
            };

            _visual3dResize.Children.Add(lightVisual);
        }

        /// <summary>
        /// Resize handler taking a pixel dDelta on axis szName; it returns false when there is no
        /// solid. Each current model-unit maximum is converted to pixels and the delta is added.
        /// With bCheck, the named axis must stay at or above its default minimum pixel size or the
        /// method returns false. Example: x 1, ProjectRatio 50 and dDelta 10 give 60 px and
        /// dActualDelta 0.2.
        /// </summary>
        private bool ProcessResizing(string szName, double dDelta, bool bCheck = true)
        {
            if (thisModelVisual3D == null)
                return false;
            double x, y, z;
            thisModelVisual3D.GetXYZAxisCurMaxValueIn3DSpace(out x, out y, out z);
            Console.WriteLine("x: {0}, y: {1}, z: {2}, delta: {3}", x, y, z, dDelta);

            x = x * modeData.ProjectRatio + dDelta;
            y = y * modeData.ProjectRatio + dDelta;
            z = z * modeData.ProjectRatio + dDelta;
            Console.WriteLine("cx: {0}, cy: {1}, cz: {2}, ratio: {3}", x, y, z, modeData.ProjectRatio);

            if (bCheck)
            {
                if (szName == BaseGeometry3DSetting.szXAxisName && x < BaseGeometry3DSetting.DefaultXAxisPixel)
                {
                    return false;
                }
                else if (szName == BaseGeometry3DSetting.szYAxisName && y < BaseGeometry3DSetting.DefaultYAxisPixel)
                {
                    return false;
                }
                else if (szName == BaseGeometry3DSetting.szZAxisName && z < BaseGeometry3DSetting.DefaultZAxisPixel)
                {
                    return false;
                }
            }
            Console.WriteLine("start adjust. name: {0}", szName);

            double dActualDelta = dDelta / modeData.ProjectRatio;
            // Division counts are recomputed from the new pixel sizes, with x taken as the radius
            // and y as the height.
            int xDiv = CalculateXDiv(x);
            int yDiv = CalculateYDiv(x, y);
            bool bRet = thisModelVisual3D.Adjust3DObject(szName, dActualDelta, xDiv, yDiv);
            // Divisions are saved and the handles adjusted only when the solid accepted and
            // handles exist. The handle delta is halved for cubes on every axis and for other
            // shapes on Y, so 0.2 becomes 0.1, and the handle result becomes the return value.
            if (bRet && thisResizeVisual3D != null)
            {
                modeData.BaseData.XDiv = xDiv;
                modeData.BaseData.YDiv = yDiv;

                if (thisModelVisual3D is Cube3D)
                {
                    dActualDelta /= 2;
                }
                else
                {
                    if (szName == BaseGeometry3DSetting.szYAxisName)
                    {
                        dActualDelta /= 2;
                    }
                }
                bRet = thisResizeVisual3D.Adjust3DObject(szName, dActualDelta, xDiv, yDiv);
            }
            return bRet;
        }

        /// <summary>
        /// Reports the current maximum on the named axis in model units instead of dVal; any name
        /// other than X or Y is treated as Z. Runs only when a handler is set.
        /// </summary>
        private void ProcessResizeStart(string szName, double dVal)
        {
            if (OnAdjustSizeStartProcess != null)
            {
                double x, y, z;
                thisModelVisual3D.GetXYZAxisCurMaxValueIn3DSpace(out x, out y, out z);

                double val = dVal;
                if (szName == BaseGeometry3DSetting.szXAxisName)
                {
                    val = x;
                }
                else if (szName == BaseGeometry3DSetting.szYAxisName)
                {
                    val = y;
                }
                else
                {
                    val = z;
                }
                OnAdjustSizeStartProcess(szName, val);
            }
        }

        /// <summary>
        /// Same substitution as ProcessResizeStart, for the end of a resize.
        /// </summary>
        private void ProcessResizeEnd(string szName, double dVal)
        {
            if (OnAdjustSizeEndProcess != null)
            {
                double x, y, z;
                thisModelVisual3D.GetXYZAxisCurMaxValueIn3DSpace(out x, out y, out z);

                double val = dVal;
                if (szName == BaseGeometry3DSetting.szXAxisName)
                {
                    val = x;
                }
                else if (szName == BaseGeometry3DSetting.szYAxisName)
                {
                    val = y;
                }
                else
                {
                    val = z;
                }
                OnAdjustSizeEndProcess(szName, val);
            }
        }

        /// <summary>
        /// Divides the circumference 2πr by DefaultPointsPerUnit, rounds with Math.Round's default
        /// half-to-even rule and caps the result at DefaultMaxDiv. There is no lower bound, so
        /// radius 0 gives 0. The result is written to the console.
        /// </summary>
        private int CalculateXDiv(double dRadius)
        {
            double total = dRadius * 2 * Math.PI / BaseGeometry3DSetting.DefaultPointsPerUnit;
            int totalInt = (int)Math.Round(total, 0);

            if (totalInt > BaseGeometry3DSetting.DefaultMaxDiv)
            {
                totalInt = BaseGeometry3DSetting.DefaultMaxDiv;
            }
            Console.WriteLine("Max x div: {0}", totalInt.ToString());
            return totalInt;
        }

        /// <summary>
        /// Divides dHeight by DefaultPointsPerUnit, rounds the same way and caps the result at
        /// DefaultMaxYDiv.
        /// </summary>
        private int CalculateYDiv(double dRadius, double dHeight)
        {
            double totalHeight = dHeight / BaseGeometry3DSetting.DefaultPointsPerUnit;
            int totalIntHeight = (int)Math.Round(totalHeight, 0);
            if (totalIntHeight > BaseGeometry3DSetting.DefaultMaxYDiv) //max number
            {
                totalIntHeight = BaseGeometry3DSetting.DefaultMaxYDiv;
            }

            Console.WriteLine("Max y div: {0}", totalIntHeight.ToString());
            return totalIntHeight;
        }

        /// <summary>
        /// Every state change re-lays out so the control follows the expanded or packed size. On
        /// STATE_PACKED the ambient light added by ExpandObject is removed, and the Contains check
        /// makes repeated packed states harmless.
        /// </summary>
        private void ProcessModel3DAnimationStateChange(AnimationState state)
        {
            Rect size = GetControl2DRect();
            AdjustSize(size);

            if (state == AnimationState.STATE_PACKED)
            {
                ModelVisual3D root = _mode3dVisual.Children[0] as ModelVisual3D;
                Model3DGroup group = root.Content as Model3DGroup;
                if (group.Children.Contains(ambLight))
                {
                    group.Children.Remove(ambLight);
                }
            }

            if (OnModel3DAnimationStateChanged != null)
            {
                OnModel3DAnimationStateChanged(state);
            }
        }

        /// <summary>
        /// Forwards only when a handler is set.
        /// </summary>
        private void ProcessFilledSurfaceOrWireframe(object sender, Brush newBrush)
        {
            if (OnFilledWireOrSurface != null)
            {
                OnFilledWireOrSurface(sender, newBrush);
            }
        }

        /// <summary>
        /// Assigns the shared group as the Transform of every child of all three visuals, the light
        /// visuals included.
        /// </summary>
        private void SetModelTransforms()
        {
            foreach (ModelVisual3D visual3D in _mode3dVisual.Children)
            {
                visual3D.Transform = modelTransformGroup;
            }

            foreach (ModelVisual3D visual3D in _visual3dResize.Children)
            {
                visual3D.Transform = modelTransformGroup;
            }

            foreach (ModelVisual3D visual3D in _visual3dRotate.Children)
            {
                visual3D.Transform = modelTransformGroup;
            }
        }
    }


}
