/*
 * Hosts a 3D shape control (ucGeometry3D) inside a designer item and keeps the stored element
 * (_swGeometry3D) in step with it. Each user operation (create, fill, adjust, rotate, expand,
 * pack) sets an edit mode through SetEditMode and starts the work on the control. The control
 * reports back through DrawCompleted and DataChanged: UcGeometry3D_DrawCompleted copies the drawn
 * bounds into the element and uses the current mode to decide the next step, and data changes
 * become history entries by comparing old and new JSON. Undo, Redo and
 * ExecuteExpandPackOprByHistory replay those entries. The packed rotate center point and the
 * expand offsets are shared state that keep a rotated shape in place while it is expanded and
 * packed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using BribeRex.Common;
using BribeRex.Common.ItemMode;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Geometry3D;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Extension.Controls.Geometry3D;
using TalmeRen.Extension.Entity.Geometry3D;
using TalmeRen.Extension.Interface;
using TalmeRen.Utilities;

namespace BribeRex.Designer.DesignerItems
{
    public partial class Geometry3DItem
    {
        /// <summary>
        /// The element this item edits. It is the same object as SwElement, held with its concrete
        /// type so geometry-specific fields can be read and written.
        /// </summary>
        private SWGeometry3D _swGeometry3D;
        /// <summary>
        /// The current operation. It is written only through SetEditMode, which also updates
        /// IsEditing and IsInFillingMode, and DrawCompleted reads it to decide what a finished draw
        /// means.
        /// </summary>
        private Geometry3DOprMode _editMode;
        /// <summary>
        /// A new timer is created by each StartWaitToSelectCurrentItem call, and its handler stops
        /// it after the first tick.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// Set when the item is built from existing data, so the first DrawCompleted records the
        /// packed rotate center once and then clears the flag.
        /// </summary>
        private bool _isTeachingModeIntiallize;
        /// <summary>
        /// Marks that the next history entry opens an edit session. GenerateInternalOprHistoryParam
        /// copies it into IsSwitchEditState, and Undo ends the edit state only when it is given
        /// that flag as true.
        /// </summary>
        private bool _isEditStateFirstStep;
        /// <summary>
        /// Loaded from a cursor file on the first fill and reused afterwards.
        /// </summary>
        private Cursor _fillCursor;
        /// <summary>
        /// True between SetFrustumRadiusStart and SetFrustumRadiusEnd. While it is set in teaching
        /// mode, a size change in DrawCompleted refreshes the packed center instead of showing the
        /// selector.
        /// </summary>
        private bool _isTeachingSetFrustumRadius;
        /// <summary>
        /// Snapshot of the old stroke thickness, created by StartChangeBorderThickness and
        /// completed by EndChangeBorderThickness.
        /// </summary>
        private Geometry3DBorderThicknessOperatorParam _borderThicknessOprParam;
        /// <summary>
        /// Holds the old top radius between SetFrustumRadiusStart and SetFrustumRadiusEnd, and is
        /// null when no radius change is pending.
        /// </summary>
        private Geometry3DFrustumRadiusOperateParam _frustumRadiusOperateParam;
        /// <summary>
        /// The expansion type to apply once an already expanded cube has finished packing in
        /// WaitingExpand mode.
        /// </summary>
        private Cube3DExpansionType _waitingExpandCubeType;

        /// <summary>
        /// Wraps an element. If the element already has data, the control is initialised from it.
        /// Otherwise an empty entity is created, and the shape is drawn later by
        /// BeginDrawGeometry3D or BeginGenerateGeometry3D.
        /// </summary>
        public Geometry3DItem(SWGeometry3D swGeometry3D)
        {
            InitializeComponent();
            SwElement = swGeometry3D;
            _swGeometry3D = swGeometry3D;
            SetBinding();
            // DblY is saved before the bindings and handlers are set up and written back at the
            // end, so any change made to it during initialisation is discarded.
            var yOld = swGeometry3D.DblY;
            AddEventHandler();
            if (_swGeometry3D.Data == null)
            {
                _swGeometry3D.Data = new SWGeometry3DEntity();
            }
            else
            {
                _isTeachingModeIntiallize = true;
                ucGeometry3D.Init(_swGeometry3D.Data);
                //展开3D Object时默认不允许调整Item大小
                AllowResize = !_swGeometry3D.IsExpanded;
                // A rotation within 0.00001 of zero counts as none, so the extra rotate call is
                // skipped.
                if (!(swGeometry3D.DblRotate).Equal(0, 0.00001))
                {
                    //很重要！初始化时，经常会碰到明明设置了中心点，但是底层绘制的中心点还是0，
                    //导致在我们这里设置中心点无效，始终是0，因此为了解决这个问题，需要从这里再次调用一次旋转
                    ucGeometry3D.UserRotateControlEx(_swGeometry3D.DblRotate);
                }
            }
            swGeometry3D.DblY = yOld;
        }

        /// <summary>
        /// Raised after an interactive or teaching create has finished drawing, once the edit mode
        /// is already back to None.
        /// </summary>
        public event Action DrawGeometry3DFinished;

        #region Property

        /// <summary>
        /// 当前获取的绘制过3D Object是否已展开
        /// </summary>
        public bool IsExpanded => ucGeometry3D.CurModelType != TLRTRefType.FullRefType;

        /// <summary>
        /// 当前3D Object是Cube类型
        /// </summary>
        public bool IsCube3D => ucGeometry3D.GetCurCtrlType() == TDType.Cube;

        /// <summary>
        /// 当前3D Object展开扩展类型
        /// </summary>
        public Cube3DExpansionType Cube3DExpansionType => _swGeometry3D.CubeExpansionType;

        /// <summary>
        /// 当前3D Object展开收起的保留的时长
        /// </summary>
        public double ExpandTimeSpan => _swGeometry3D.ExpandPackTimeSpan;


        /// <summary>
        /// 当前3D Object能设置锥形顶部最大半径
        /// </summary>
        public double MaxFrustumRadius => ucGeometry3D.GetMaxFrustumRadius();


        /// <summary>
        /// 当前3D Object真实的锥形顶部的半径
        /// </summary>
        public double CurrentFrustumRadius
        {
            // A truncated cone reports the control's own top radius. A Round shape reports 0, a
            // pointed top, and any other type reports MaxFrustumRadius. ChangeFrustumRadius relies
            // on these two end values to tell which non-truncated form the shape has.
            get
            {
                if (IsFrustumCone)
                {
                    return ucGeometry3D.GetCurrentFrustumRadius();
                }
                else if (ucGeometry3D.GetCurCtrlType() == TDType.Round)
                {
                    return 0;
                }
                else
                {
                    return MaxFrustumRadius;
                }
            }
        }

        /// <summary>
        /// 当前是锥体
        /// </summary>
        public bool IsFrustumCone => ucGeometry3D.GetCurCtrlType() == TDType.TruncatedCone;

        /// <summary>
        /// 是否处于填色状态
        /// </summary>
        public bool IsInFillingMode
        {
            // SetEditMode sets this to true only in Fill mode, so bindings can react to filling.
            get => (bool) GetValue(IsInFillingModeProperty);
            set => SetValue(IsInFillingModeProperty, value);
        }

        /// <summary>
        /// 是否处于填色状态DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IsInFillingModeProperty =
            DependencyProperty.Register("IsInFillingMode", typeof(bool), typeof(Geometry3DItem), new PropertyMetadata(false));

        #endregion

        #region ControlEvent

        /// <summary>
        /// 当前3D Object绘制完成（包括原型绘制，展开过程），展开/合拢操作可以通过次方法获取信息
        /// </summary>
        /// <param name="extension">当前3D Object控件对象（首先判断类型是否为Geometry3D，否则不做处理）</param>
        /// <param name="drawnBounds">真实的包围矩形</param>
        private void UcGeometry3D_DrawCompleted(IExtension extension, Rect drawnBounds)
        {
            /*****************************************处理绘制完成的大小和位置****************************************/

            ServiceRegistry.WinBase.HideTipWindow();
            // Computed before the element is overwritten, with a 1e-7 tolerance. Later steps use
            // it to refresh the packed center only when the drawn bounds really moved or resized
            // the element.
            var sizeChanged = !_swGeometry3D.DblX.Equal(drawnBounds.X, 0.0000001) || !_swGeometry3D.DblY.Equal(drawnBounds.Y, 0.0000001) ||
                              !_swGeometry3D.DblWidth.Equal(drawnBounds.Width, 0.0000001) || !_swGeometry3D.DblHeight.Equal(drawnBounds.Height, 0.0000001);
            _swGeometry3D.DblX = drawnBounds.X;
            _swGeometry3D.DblY = drawnBounds.Y;
            _swGeometry3D.DblWidth = drawnBounds.Width;
            _swGeometry3D.DblHeight = drawnBounds.Height;
            // For a rotated Round shape during an edit, the stored position is replaced with the
            // top-left corner of the rotated outline that GetRotatedItemBounds returns.
            if (ucGeometry3D.GetCurCtrlType() == TDType.Round && 
                _editMode != Geometry3DOprMode.None &&
                _swGeometry3D.DblRotate > 0)
            {
                var realRect = GetRotatedItemBounds();
                _swGeometry3D.DblX = realRect.X;
                _swGeometry3D.DblY = realRect.Y;
                // Only done while packed, because SavePackedRotateCenterPoint has no effect on an
                // expanded shape.
                if (sizeChanged && !IsExpanded)
                {
                    SavePackedRotateCenterPoint();
                }
            }

            /*******************************************更新信息集合***************************************************/
            var geometry3DCtrl = extension as Geometry3D;
            // If the sender is not a Geometry3D control, only the bounds are updated and no mode
            // handling runs.
            if (geometry3DCtrl == null) return;

            // The sender may be a different control instance. Handlers are detached from the old
            // control before the field is replaced and then attached to the new one, so each
            // handler stays subscribed once.
            _swGeometry3D.Data = geometry3DCtrl.Data;
            RemoveEventHandler();
            ucGeometry3D = geometry3DCtrl;
            AddEventHandler();

            // The element's expanded flag is taken from the control's model type each time drawing
            // completes.
            _swGeometry3D.IsExpanded = IsExpanded;
            //展开3D Object时默认不允许调整Item大小
            AllowResize = !_swGeometry3D.IsExpanded;

            /*********************************处理状态和相关界面的后续处理*******************************************/
            if (_isTeachingModeIntiallize)
            {
                // This one-shot step runs on the first completed draw after loading existing data.
                _isTeachingModeIntiallize = false;
                if (!IsExpanded)
                {
                    SavePackedRotateCenterPoint();
                }
            }

            // Both create modes end here. The packed center is saved, the canvas is told the
            // operation is done, and the mode is cleared.
            var isInteractCreate = _editMode == Geometry3DOprMode.Create || _editMode == Geometry3DOprMode.TeachingCreate;
            if (isInteractCreate)
            {
                SavePackedRotateCenterPoint();
                ServiceRegistry.DesignerMode.ExtensionCanvasOperationFinished();
                //绘制了圆锥的话需要将圆锥底面朝下
                if (ucGeometry3D.IsConeVFlip)
                {
                    // The 180-degree rotation is stored on the element and also applied to the
                    // control, so the saved angle and the drawing agree.
                    _swGeometry3D.DblRotate = 180;
                    ucGeometry3D.UserRotateControlEx(_swGeometry3D.DblRotate);
                }
                var isTeachingCreate = _editMode == Geometry3DOprMode.TeachingCreate;
                // The mode is reset before DrawGeometry3DFinished is raised, so listeners see the
                // item out of edit state.
                SetEditMode(Geometry3DOprMode.None);
                DrawGeometry3DFinished?.Invoke();
                // A teaching create returns here and skips the selection handling below. A plain
                // Create continues to it.
                if (isTeachingCreate)
                {
                    return;
                }
            }
            else if (CheckIsExpandingOrPacking())
            {
                // An expand or pack animation has finished. The position is compensated for
                // rotation, the mode is cleared, and in Play mode the option panel values are
                // refreshed.
                SetRotatedExpandedTranslate();
                SetEditMode(Geometry3DOprMode.None);
                if (StartupManager.Instance.Mode == AppStartupMode.Play)
                {
                    ServiceRegistry.DesignerVM.ResetGeometry3DOptionValue();
                }

                if (sizeChanged && !IsExpanded)
                {
                    SavePackedRotateCenterPoint();
                }
            }
            else if (_editMode == Geometry3DOprMode.WaitingExpand)
            {
                // The pack step of a re-expansion has finished. The real expansion now starts with
                // the stored type and the duration that StartExpandCube3D saved in
                // ExpandPackTimeSpan.
                SetRotatedExpandedTranslate();
                if (sizeChanged && !IsExpanded)
                {
                    SavePackedRotateCenterPoint();
                }

                _swGeometry3D.CubeExpansionType = _waitingExpandCubeType;
                SetEditMode(Geometry3DOprMode.Expand);
                // Pauses the calling thread for 50 ms before the expansion starts.
                System.Threading.Thread.Sleep(50);
                ucGeometry3D.StartExpand3DObject((int) _waitingExpandCubeType, _swGeometry3D.ExpandPackTimeSpan, true);
                // Returns so the selection decorator is not shown while the second animation runs.
                return;
            }

            /*******************************处理教学模式和软件模式下选中状态的展现**************************************/
            //教学模式下，需要在这里设置选中状态，否则会在对象重新加载到画布的时候就设置选中框，导致选中框位置不正确。
            if (StartupManager.Instance.IsTeaching)
            {
                // In teaching mode, a resize caused by a frustum radius change only refreshes the
                // packed center. SetFrustumRadiusEnd shows the selector afterwards.
                if (_isTeachingSetFrustumRadius & sizeChanged)
                {
                    SavePackedRotateCenterPoint();
                }
                else
                {
                    ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
                }
            }
            else if (StartupManager.Instance.Mode == AppStartupMode.Play && !isInteractCreate && sizeChanged)
            {
                ServiceRegistry.DesignerVM.ResetGeometry3DOptionValue();
            }
        }

        /// <summary>
        /// 用户在当前3D Object控件中进行操作，3D Object控件需要向Item控件通知这些操作，主要是为了保存历史记录。
        /// 事件触发时会把当前3D Object对象的实体数据通过参数传递出来。
        /// 除了展开/合拢操作之外的处理（旋转操作）都通过此方法通知保存历史
        /// </summary>
        /// <param name="strOldData">之前的3D Object对象的实体数据的JSON格式</param>
        /// <param name="strNewData">之后的3D Object对象的实体数据的JSON格式</param>
        private void UcGeometry3D_DataChanged(string strOldData, string strNewData)
        {
            // Returns null when the two JSON strings match once spaces are removed and case is
            // ignored, so no empty history entry is added.
            var oprParam = GenerateInternalOprHistoryParam(strOldData, strNewData);
            if (oprParam == null)
                return;
            // The flag is cleared once the session's first entry exists, so later entries in the
            // same session carry IsSwitchEditState as false.
            if (_isEditStateFirstStep)
            {
                _isEditStateFirstStep = false;
            }

            ServiceRegistry.HistoryHelper.AddHistory(oprParam);
        }

        /// <summary>
        /// 选中状态改变事件，取消选中时结束编辑状态，必要时重新选中当前Item。
        /// </summary>
        private void Geometry3DItem_SelectionChanged(object sender, EventArgs e)
        {
            // Deselecting while editing ends the edit. The mode is read before EndEditState,
            // because that call resets it to None.
            if (!IsSelected && IsEditing)
            {
                var isChangeRotateAngle = _editMode != Geometry3DOprMode.None && _editMode != Geometry3DOprMode.TeachingCreate;
                EndEditState();
                if (isChangeRotateAngle)
                {
                    // For any mode except None and TeachingCreate, the item is selected again
                    // after an 80 ms delay.
                    StartWaitToSelectCurrentItem();
                }
            }
        }

        #endregion
       
        /// <summary>
        /// The timer is stopped and unsubscribed so this handler runs only once. The selection is
        /// then added on the application dispatcher.
        /// </summary>
        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            _dispatcherTimer.Stop();
            _dispatcherTimer.Tick -= _dispatcherTimer_Tick;
            Application.Current.Dispatcher.Invoke(() =>
            {
                ServiceRegistry.SelectionService.AddToSelection(this);
                if (StartupManager.Instance.IsTeaching)
                {
                    ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
                }
            });
        }

        /// <summary>
        /// The base state is ended first, and then each mode's own UI is undone. A Fill that is
        /// still filling a surface, and an Expand or Pack, return before SetEditMode(None). For an
        /// expand or pack, the mode stays set so the next DrawCompleted recognises the end of the
        /// animation through CheckIsExpandingOrPacking and clears it there.
        /// </summary>
        public override void EndEditState()
        {
            if (!IsEditing)
            {
                return;
            }
            base.EndEditState();
            ServiceRegistry.WinBase.HideTipWindow();
            switch (_editMode)
            {
                case Geometry3DOprMode.Adjust:
                    ServiceRegistry.DesignerVM.UnCheckAllGeometry3DToggleBtn();
                    ucGeometry3D.EndAdjust3DObject();
                    break;
                case Geometry3DOprMode.Fill:
                    if (ServiceRegistry.DesignerVM.IsFilling3DSurface)
                    {
                        ServiceRegistry.DesignerVM.EndGeometry3DFillSurfaceColor();
                        return;
                    }
                    break;
                case Geometry3DOprMode.Rotate:
                    ServiceRegistry.DesignerVM.Geometry3DOptionPanelCursor = Cursors.Arrow;
                    Cursor = Cursors.Arrow;
                    ServiceRegistry.DesignerCanvas.Cursor = Cursors.Arrow;
                    ServiceRegistry.DesignerVM.UnCheckAllGeometry3DToggleBtn();
                    ucGeometry3D.EndRotate3DObject();
                    break;
                case Geometry3DOprMode.Expand:
                    ucGeometry3D.StopExpandOrPack3DObject();
                    return;
                case Geometry3DOprMode.Pack:
                    ucGeometry3D.StopExpandOrPack3DObject();
                    return;
            }

            SetEditMode(Geometry3DOprMode.None);
        }

        /// <summary>
        /// Marks the start of a resize on the control. OnSizeChange and OnSizeChangeEnd complete
        /// the sequence, as ConvertRatio calls them.
        /// </summary>
        public override void OnSizeChangeStart()
        {
            base.OnSizeChangeStart();
            ucGeometry3D.Scale3DObjectStart();
        }

        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);
            // A scale of exactly 1 on both axes skips the update. Otherwise the packed center is
            // taken from the new bounds before the control is rescaled to them.
            if (widthScale != 1 || heightScale != 1)
            {
                SavePackedRotateCenterPoint();
                ucGeometry3D.Scaleing3DObject(new Rect(new Point(_swGeometry3D.DblX, _swGeometry3D.DblY),
                    new Size(_swGeometry3D.DblWidth, _swGeometry3D.DblHeight)));
            }
        }

        public override void OnSizeChangeEnd()
        {
            base.OnSizeChangeEnd();
            ucGeometry3D.Scale3DObjectDone();
        }

        /// <summary>
        /// The packed center is refreshed from the new position before the control is moved there.
        /// OnDragCompleted below does the same.
        /// </summary>
        public override void OnMoveEnd()
        {
            base.OnMoveEnd();
            SavePackedRotateCenterPoint();
            ucGeometry3D.ChangeCtrlPos(new Point(_swGeometry3D.DblX, _swGeometry3D.DblY));
        }

        public override void OnDragCompleted()
        {
            base.OnDragCompleted();
            SavePackedRotateCenterPoint();
            ucGeometry3D.ChangeCtrlPos(new Point(_swGeometry3D.DblX, _swGeometry3D.DblY));
        }

        /// <summary>
        /// All four conversions change only the element's coordinates and then replay OnMoveEnd,
        /// and the resize sequence when needed, so the control follows.
        /// </summary>
        public override void ConvertRatio(PageConvertRatioType type)
        {
            switch (type)
            {
                case PageConvertRatioType.Hor169To43:
                    // Moves X by half the width difference: 1920*0.5 - 1440*0.5 = 240.
                    SwElement.DblX -= (1920 * 0.5 - 1440 * 0.5);
                    OnMoveEnd();
                    break;
                case PageConvertRatioType.Hor169To43AndSmallObj:
                    // Example: X 200, Y 100 becomes X 150, Y (100+180)*0.75 = 210. The width and
                    // height are scaled by 0.75 only while the shape is packed.
                    SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    SwElement.DblX = SwElement.DblX * 0.75;
                    OnMoveEnd();
                    if (!IsExpanded)
                    {
                        OnSizeChangeStart();
                        SwElement.DblWidth *= 0.75;
                        SwElement.DblHeight *= 0.75;
                        OnSizeChange(0.75, 0.75);
                        OnSizeChangeEnd();
                    }
                    break;
                case PageConvertRatioType.Hor43To169:
                    SwElement.DblX += (1920 * 0.5 - 1440 * 0.5);
                    OnMoveEnd();
                    break;
                case PageConvertRatioType.Hor43To169AndBigObj:
                    // This is the inverse of Hor169To43AndSmallObj. Example: X 150, Y 210 becomes
                    // X 150*1920/1440 = 200, Y (210-135)*1920/1440 = 100.
                    var ratio = (double)1920 / 1440;
                    SwElement.DblX = SwElement.DblX * ratio;
                    SwElement.DblY = (SwElement.DblY - 135) * ratio;
                    OnMoveEnd();
                    if (!IsExpanded)
                    {
                        OnSizeChangeStart();
                        SwElement.DblWidth *= ratio;
                        SwElement.DblHeight *= ratio;
                        OnSizeChange(ratio, ratio);
                        OnSizeChangeEnd();
                    }
                    break;
            }
        }

        /// <summary>
        /// The packed center is saved only while packed. An expanded shape keeps the center
        /// recorded before it expanded, and the control is then rotated to the element's angle.
        /// </summary>
        public override void OnRotateEnd()
        {
            base.OnRotateEnd();
            if (!IsExpanded)
            {
                SavePackedRotateCenterPoint();
            }
            ucGeometry3D.UserRotateControlEx(_swGeometry3D.DblRotate);
        }

        /// <summary>
        /// In teaching mode the bounds are the box around the rotated outline, shifted by the
        /// offsets, instead of the base bounds.
        /// </summary>
        public override Rect GetBounds(double offsetX = 0, double offsetY = 0)
        {
            if (StartupManager.Instance.IsTeaching)
            {
                var bounds = GetRotatedItemBounds();
                bounds.X += offsetX;
                bounds.Y += offsetY;
                return bounds;
            }
           return base.GetBounds(offsetX, offsetY);
        }

        /// <summary>
        /// 对3D Object执行撤销操作
        /// </summary>
        /// <param name="strOldData">之前的3D Object数据的JSON格式</param>
        /// <param name="isSwitchEditState">是否切换编辑状态</param>
        public void Undo(string strOldData, bool isSwitchEditState)
        {
            // The control data is restored first. The edit state is ended only when the item is
            // editing and the caller asks for it.
            ucGeometry3D.Undo(strOldData);
            if (IsEditing & isSwitchEditState)
            {
                EndEditState();
            }

            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerVM.ResetGeometry3DOptionValue();
            }
        }

        /// <summary>
        /// 对3D Object执行重做操作
        /// </summary>
        /// <param name="strNewData">之后的3D Object数据的JSON格式</param>
        public void Redo(string strNewData)
        {
            ucGeometry3D.Redo(strNewData);
            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerVM.ResetGeometry3DOptionValue();
            }
        }

        /// <summary>
        /// 在画布中绘制3D Object，用于用户在画布通过鼠标操作来绘制
        /// </summary>
        /// <param name="canvas">需要绘制的画布对象</param>
        /// <param name="g3dType">3D Object类型</param>
        public void BeginDrawGeometry3D(Canvas canvas, TDType g3dType)
        {
            // Any running edit is ended first. The mode and the control's last argument both
            // follow whether the app is in teaching mode.
            EndEditState();
            if (StartupManager.Instance.IsTeaching)
            {
                SetEditMode(Geometry3DOprMode.TeachingCreate);
                ucGeometry3D.New3DGeometry(canvas, g3dType, true);
            }
            else
            {
                SetEditMode(Geometry3DOprMode.Create);
                ucGeometry3D.New3DGeometry(canvas, g3dType, false);
            }
        }

        /// <summary>
        /// 在指定位置快速绘制指定样式的3D Object
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="g3dType">3D Object类型</param>
        public void BeginGenerateGeometry3D(Point position, TDType g3dType)
        {
            // Always uses TeachingCreate mode. The sizes are fixed per type. A type not listed
            // here starts no drawing, and DrawCompleted never resets the mode for it.
            EndEditState();
            SetEditMode(Geometry3DOprMode.TeachingCreate);
            switch (g3dType)
            {
                case TDType.Cube:
                    ucGeometry3D.NewGeometryCube(250, 250, 320, position);
                    break;
                case TDType.Round:
                    ucGeometry3D.NewGeometryCone(117, 315, position);
                    break;
                case TDType.Cylinder:
                    ucGeometry3D.NewGeometryCylinder(160, 315, position);
                    break;
            }
        }

        /// <summary>
        /// 给3D Object填色前需要的准备工作
        /// </summary>
        /// <param name="strColor">3D Object的填充颜色</param>
        public void BeginToFillGeometryColor(string strColor)
        {
            // Any exception is shown in an error message box, not rethrown.
            try
            {
                EndEditState();
                _isEditStateFirstStep = true;
                SetEditMode(Geometry3DOprMode.Fill);
                if (_fillCursor == null)
                {
                    var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Images\Cursors\youqitong.cur");
                    _fillCursor = new Cursor(path);
                }
                // The cursor is set on both the item and the canvas, and EndFillG3DSurface
                // restores both to Arrow.
                Cursor = _fillCursor;
                ServiceRegistry.DesignerCanvas.Cursor = _fillCursor;
                ucGeometry3D.SetFillSurfaceBrush(ColorHelper.ConvertToSolidColorBrush(strColor));
                ucGeometry3D.StartFillSurface();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 通知底层当前填色的颜色
        /// </summary>
        /// <param name="strColor">填充颜色</param>
        public void ChangeFillSurfaceBrush(string strColor)
        {
            // Outside Fill mode, a color change is ignored.
            if (_editMode != Geometry3DOprMode.Fill)
            {
                return;
            }

            ucGeometry3D.SetFillSurfaceBrush(ColorHelper.ConvertToSolidColorBrush(strColor));
        }

        /// <summary>
        /// 开始修改3D Object控件的边框粗细
        /// </summary>
        public void StartChangeBorderThickness()
        {
            // Only the old thickness is recorded here. The new value is read when
            // EndChangeBorderThickness runs.
            EndEditState();
            _borderThicknessOprParam = new Geometry3DBorderThicknessOperatorParam()
            {
                ID = _swGeometry3D.ID,
                IntStrokeThicknessOld = _swGeometry3D.IntStrokeThickness,
                Type = _swGeometry3D.SwElementType
            };
        }

        /// <summary>
        /// 结束修改3D Object控件的边框粗细
        /// </summary>
        /// <returns>对修改边框粗细操作的相关记录信息</returns>
        public OperaterParamBase EndChangeBorderThickness()
        {
            // Returns null if Start was never called or the thickness did not change. The snapshot
            // is not cleared, so a repeated call builds on the same object.
            if (_borderThicknessOprParam == null)
            {
                return null;
            }

            _borderThicknessOprParam.IntStrokeThicknessNew = _swGeometry3D.IntStrokeThickness;
            if (!CheckStyleChange())
            {
                return null;
            }

            return _borderThicknessOprParam;
        }

        /// <summary>
        /// 开始修改3D Object控件的边框颜色
        /// </summary>
        public void StartChangeBorderColor()
        {
            EndEditState();
            ucGeometry3D.StartSetEdgeBrush();
        }

        /// <summary>
        /// 结束修改3D Object控件的边框颜色
        /// </summary>
        /// <returns>对修改边框颜色操作的相关记录信息</returns>
        public OperaterParamBase EndChangeBorderColor()
        {
            // Returns null when the control reports equal old and new edge data, following
            // GenerateInternalOprHistoryParam.
            var colorResult = ucGeometry3D.EndSetEdgeBrush();
            return GenerateInternalOprHistoryParam(colorResult.Item1, colorResult.Item2);
        }

        /// <summary>
        /// 执行历史记录中3D Object的展开或者合拢操作，主要为了通过展开合拢操作记录重做
        /// </summary>
        /// <param name="type">上次展开/合拢操作中使用的展开类型</param>
        /// <param name="duration">上次展开/合拢操作中保留的时长</param>
        /// <param name="isExpand">用于判断是展开还是合拢</param>
        public void ExecuteExpandPackOprByHistory(Cube3DExpansionType type, double duration, bool isExpand,
            double rotateCenterPointX, double rotateCenterPointY)
        {
            // Each change flag compares the element's current value with the replayed one before
            // overwriting it. Together the flags choose one replay action.
            var isCubeExpandStyleChange = _swGeometry3D.CubeExpansionType != type;
            _swGeometry3D.CubeExpansionType = type;
            var isExpandTimeSpanChange = _swGeometry3D.ExpandPackTimeSpan != duration;
            _swGeometry3D.ExpandPackTimeSpan = duration;
            var isExpandPackChange = _swGeometry3D.IsExpanded != isExpand;
            _swGeometry3D.IsExpanded = isExpand;
            EndEditState();
            _isEditStateFirstStep = false;
            //教学模式下执行历史，需要先移除选中范围Border
            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerCanvas.HideSelectorDecorator();
            }

            // A change between open and closed replays the animation. The rotate center from the
            // entry is restored only for rotated shapes, because SetRotatedExpandedTranslate uses
            // it.
            if (isExpandPackChange)
            {
                if (isExpand)
                {
                    SetEditMode(Geometry3DOprMode.Expand);
                    if (_swGeometry3D.DblRotate > 0)
                    {
                        _swGeometry3D.PackedRotateCenterPointX = rotateCenterPointX;
                        _swGeometry3D.PackedRotateCenterPointY = rotateCenterPointY;
                    }

                    if (IsCube3D)
                    {
                        ucGeometry3D.ExecuteUserExpandPackHistory((int) type);
                    }
                    else
                    {
                        //默认类型的展开都使用FromCenter类型
                        ucGeometry3D.ExecuteUserExpandPackHistory((int) Cube3DExpansionType.From0_1ToCenterTopAndBottom);
                    }
                }
                else
                {
                    // Packing always replays with OnlySurface, the same type StartPack3D records.
                    SetEditMode(Geometry3DOprMode.Pack);
                    ucGeometry3D.ExecuteUserExpandPackHistory(
                        (int) Cube3DExpansionType.OnlySurface);
                }
            }
            else if (isExpandTimeSpanChange && !isCubeExpandStyleChange)
            {
                if (StartupManager.Instance.Mode == AppStartupMode.Play)
                {
                    ServiceRegistry.DesignerVM.ResetGeometry3DOptionValue();
                }
            }
            //Cube已展开情况下直接更换展开方式
            else if (IsCube3D & isExpand & isCubeExpandStyleChange)
            {
                // A cube that stays expanded but has a different expansion type is expanded again
                // with that type. Other combinations only store the new values.
                SetEditMode(Geometry3DOprMode.Expand);
                if (_swGeometry3D.DblRotate > 0)
                {
                    _swGeometry3D.PackedRotateCenterPointX = rotateCenterPointX;
                    _swGeometry3D.PackedRotateCenterPointY = rotateCenterPointY;
                }

                ucGeometry3D.ExecuteUserExpandPackHistory((int) type);
            }
        }

        /// <summary>
        /// 结束填色
        /// </summary>
        public void EndFillG3DSurface()
        {
            //软件模式下有使用3D图形填色的功能，这里的光标需要还原按原状态
            if (StartupManager.Instance.Mode == AppStartupMode.Play)
            {
                // In Play mode the option panel cursor is restored before the item and canvas
                // cursors are reset.
                ServiceRegistry.DesignerVM.SetGeometry3DOptionPanelCursor(true);
            }

            Cursor = Cursors.Arrow;
            ServiceRegistry.DesignerCanvas.Cursor = Cursors.Arrow;
            SetEditMode(Geometry3DOprMode.None);
            ucGeometry3D.EndFillSurface();
        }

        /// <summary>
        /// 设置3D图形控件的边框颜色，该方法不会生成修改记录
        /// </summary>
        /// <param name="strBorderColor">边框颜色</param>
        public void SetBorderColorWithoutHistory(string strBorderColor)
        {
            // An identical color string returns early, so the control is not updated again.
            if (_swGeometry3D.StrStrokeColor == strBorderColor)
            {
                return;
            }

            _swGeometry3D.StrStrokeColor = strBorderColor;
            ucGeometry3D.SetEdgeBrush(ColorHelper.ConvertToSolidColorBrush(strBorderColor));
        }

        /// <summary>
        /// 设置3D图形控件的边框粗细，该方法不会生成修改记录
        /// </summary>
        /// <param name="thickness">边框粗细</param>
        public void SetBorderThicknessWithoutHistory(int thickness)
        {
            // An identical thickness returns early, so the control is not updated again.
            if (_swGeometry3D.IntStrokeThickness == thickness)
            {
                return;
            }

            _swGeometry3D.IntStrokeThickness = thickness;
            ucGeometry3D.SetEdgeThickness(thickness);
        }

        /// <summary>
        /// 开始设置3D图形控件的长宽高
        /// </summary>
        public void StartSet3DSize()
        {
            // Any running edit is ended first, and in teaching mode the selector is hidden while
            // the arrows are shown.
            EndEditState();
            ServiceRegistry.WinBase.ShowTipMsg("拖拽彩色箭头可设置3D图形的长宽高", true, 5);
            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerCanvas.HideSelectorDecorator();
            }

            // The next DataChanged entry is marked as the first step of this adjust session.
            _isEditStateFirstStep = true;
            SetEditMode(Geometry3DOprMode.Adjust);
            ucGeometry3D.StartAdjust3DObject();
        }

        /// <summary>
        /// 开始进行3D图形任意角度的旋转
        /// </summary>
        public void Start3DRotate()
        {
            // The Hand cursor set here is reset to Arrow by EndEditState in Rotate mode.
            EndEditState();
            _isEditStateFirstStep = true;
            ServiceRegistry.WinBase.ShowTipMsg("拖拽3D图形可使它向不同方向旋转", true, 5);
            Cursor = Cursors.Hand;
            ServiceRegistry.DesignerCanvas.Cursor = Cursors.Hand;
            SetEditMode(Geometry3DOprMode.Rotate);
            ucGeometry3D.StartRotate3DObject();
        }

        /// <summary>
        /// 开始展开或者合拢Cube类型的3D图形
        /// </summary>
        /// <param name="expansionType">展开类型</param>
        /// <param name="duration">展开过程中上层面拆分所展现的时长</param>
        public void StartExpandCube3D(Cube3DExpansionType expansionType, double duration = 2)
        {
            // The history entry is recorded before the element's fields change, because
            // SaveExpandPackOprHistory reads the old values from the element.
            EndEditState();
            _isEditStateFirstStep = true;
            SavePackedRotateCenterPoint();
            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerCanvas.HideSelectorDecorator();
            }

            SaveExpandPackOprHistory(expansionType, duration, true);
            // An already expanded cube is first packed quickly (0.01) in WaitingExpand mode.
            // DrawCompleted then expands it with _waitingExpandCubeType and the duration saved
            // here.
            if (IsExpanded)
            {
                _waitingExpandCubeType = expansionType;
                SetEditMode(Geometry3DOprMode.WaitingExpand);
                _swGeometry3D.CubeExpansionType = Cube3DExpansionType.OnlySurface;
                _swGeometry3D.ExpandPackTimeSpan = duration;
                ucGeometry3D.StartPack3DObject(0.01, true);
            }
            else
            {
                SetEditMode(Geometry3DOprMode.Expand);
                _swGeometry3D.CubeExpansionType = expansionType;
                _swGeometry3D.ExpandPackTimeSpan = duration;
                ucGeometry3D.StartExpand3DObject((int) expansionType, duration, true);
            }
        }

        /// <summary>
        /// 开始展开或者合拢非Cube类型的3D图形
        /// </summary>
        /// <param name="duration">展开过程中合拢点和四周顶点移动的时长</param>
        public void StartExpand3D(double duration = 2)
        {
            // As in StartExpandCube3D, the packed center and the history entry are taken before
            // the element's type and duration are overwritten.
            EndEditState();
            _isEditStateFirstStep = true;
            SavePackedRotateCenterPoint();
            SaveExpandPackOprHistory(Cube3DExpansionType.OnlySurface, duration, true);
            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerCanvas.HideSelectorDecorator();
            }

            _swGeometry3D.CubeExpansionType = Cube3DExpansionType.OnlySurface;
            _swGeometry3D.ExpandPackTimeSpan = duration;
            SetEditMode(Geometry3DOprMode.Expand);
            //默认类型的展开都使用FromCenter类型
            ucGeometry3D.StartExpand3DObject(
                (int) Cube3DExpansionType.From0_1ToCenterTopAndBottom, duration, true);
        }

        /// <summary>
        /// 开始合拢非Cube类型的3D图形
        /// </summary>
        /// <param name="duration">合拢过程中合拢点和四周顶点移动的时长</param>
        public void StartPack3D(double duration = 2)
        {
            // No packed center is saved here, since the shape being packed is expanded and
            // SavePackedRotateCenterPoint would have no effect.
            EndEditState();
            _isEditStateFirstStep = true;
            SaveExpandPackOprHistory(Cube3DExpansionType.OnlySurface, duration, false);
            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerCanvas.HideSelectorDecorator();
            }

            _swGeometry3D.CubeExpansionType = Cube3DExpansionType.OnlySurface;
            _swGeometry3D.ExpandPackTimeSpan = duration;
            SetEditMode(Geometry3DOprMode.Pack);
            ucGeometry3D.StartPack3DObject(duration, true);
        }

        /// <summary>
        /// 停止当前3D Object的展开或者合拢操作
        /// </summary>
        public void StopExpandPack3D()
        {
            // Does nothing unless the mode is Expand or Pack.
            if (!CheckIsExpandingOrPacking())
                return;
            ucGeometry3D.StopExpandOrPack3DObject();
        }

        /// <summary>
        /// 检查是否在展开或者合拢当前3D Object
        /// </summary>
        /// <returns>返回展开或者合拢检查结果</returns>
        public bool CheckIsExpandingOrPacking()
        {
            // WaitingExpand is not counted, so a cube in its pack-before-expand step is not
            // reported as expanding or packing.
            return (_editMode == Geometry3DOprMode.Expand || _editMode == Geometry3DOprMode.Pack);
        }
        

        /// <summary>
        /// 修改当前锥形的顶部半径
        /// </summary>
        /// <param name="radius">修改的半径值</param>
        public void ChangeFrustumRadius(double radius)
        {
            // Cubes have no top radius, so the call is ignored.
            if (IsCube3D)
            {
                return;
            }

            // The shape is not a truncated cone, so CurrentFrustumRadius is 0 for Round and the
            // maximum for the other types.
            if (!IsFrustumCone)
            {
                // Going from 0 to the maximum first builds a truncated cone one unit smaller (for
                // example 99 when the maximum is 100). It then calls
                // CreateConeOrCylinderFromRound(false), the same call used for the maximum on a
                // truncated cone.
                if (CurrentFrustumRadius.Equal(0, 0.0001) && radius.Equal(MaxFrustumRadius, 0.0001))
                {
                    //底层进行了优化，当半径一致时，执行像下面改变半径会无效，因此，先创建一个半径小1.0的，然后在创建正确的半径的锥体
                    ucGeometry3D.CreateRoundFromConeOrCylinder(radius - 1.0);
                    ucGeometry3D.CreateConeOrCylinderFromRound(false);
                    return;
                }

                if (CurrentFrustumRadius.Equal(MaxFrustumRadius, 0.0001) && radius.Equal(0, 0.0001))
                {
                    // Going from the maximum to 0 first builds a truncated cone with radius 1. It
                    // then calls CreateConeOrCylinderFromRound(true), the same call used for 0 on
                    // a truncated cone.
                    ucGeometry3D.CreateRoundFromConeOrCylinder(1);
                    ucGeometry3D.CreateConeOrCylinderFromRound(true);
                    return;
                }

                ucGeometry3D.CreateRoundFromConeOrCylinder(radius);
            }
            else
            {
                // On a truncated cone, the end values 0 and maximum (within 1e-4) turn it into a
                // non-truncated form. Any value in between only changes the top radius.
                if (radius.Equal(MaxFrustumRadius, 0.0001))
                {
                    ucGeometry3D.CreateConeOrCylinderFromRound(false);
                    return;
                }

                if (radius.Equal(0, 0.0001))
                {
                    ucGeometry3D.CreateConeOrCylinderFromRound(true);
                    return;
                }

                ucGeometry3D.ChangeRoundUpRadius(radius);
            }
        }

        /// <summary>
        /// Must be called before SetFrustumRadiusEnd. It captures the current radius, as
        /// CurrentFrustumRadius reports it, as the old value.
        /// </summary>
        public void SetFrustumRadiusStart()
        {
            _isTeachingSetFrustumRadius = true;
            _frustumRadiusOperateParam = new Geometry3DFrustumRadiusOperateParam()
            {
                ID = SwElement.ID,
                OldFrustumRadius = CurrentFrustumRadius,
                Type = SwElement.SwElementType
            };
        }

        public void SetFrustumRadiusEnd()
        {
            _isTeachingSetFrustumRadius = false;
            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
            }

            // Does nothing without a matching start. A radius that is unchanged within 1e-4
            // discards the pending entry without adding history.
            if (_frustumRadiusOperateParam == null)
                return;
            if (_frustumRadiusOperateParam.OldFrustumRadius.Equal(CurrentFrustumRadius, 0.0001))
            {
                _frustumRadiusOperateParam = null;
                return;
            }

            _frustumRadiusOperateParam.NewFrustumRadius = CurrentFrustumRadius;
            ServiceRegistry.HistoryHelper.AddHistory(_frustumRadiusOperateParam);
        }

        /// <summary>
        /// Always used in pairs with RemoveEventHandler, as in DrawCompleted, so no handler is
        /// subscribed twice.
        /// </summary>
        private void AddEventHandler()
        {
            SelectionChanged += Geometry3DItem_SelectionChanged;
            ucGeometry3D.DataChanged += UcGeometry3D_DataChanged;
            ucGeometry3D.DrawCompleted += UcGeometry3D_DrawCompleted;
        }

        private void RemoveEventHandler()
        {
            SelectionChanged -= Geometry3DItem_SelectionChanged;
            ucGeometry3D.DataChanged -= UcGeometry3D_DataChanged;
            ucGeometry3D.DrawCompleted -= UcGeometry3D_DrawCompleted;
        }

        /// <summary>
        /// False when no snapshot exists or the old and new thickness are equal.
        /// </summary>
        private bool CheckStyleChange()
        {
            if (_borderThicknessOprParam == null)
                return false;
            return !(_borderThicknessOprParam.IntStrokeThicknessOld ==
                     _borderThicknessOprParam.IntStrokeThicknessNew);
        }

        /// <summary>
        /// This is the single place that keeps _editMode, IsEditing and IsInFillingMode consistent
        /// with each other.
        /// </summary>
        private void SetEditMode(Geometry3DOprMode mode)
        {
            IsEditing = mode != Geometry3DOprMode.None;
            IsInFillingMode = mode == Geometry3DOprMode.Fill;
            _editMode = mode;
        }

        /// <summary>
        /// The control's points are taken as offsets from the item's top-left corner. The pivot is
        /// the box center while expanded, and the stored packed center while packed.
        /// </summary>
        private Rect GetRotatedItemBounds()
        {
            List<Point> notRotatePoints = ucGeometry3D.GetUserSpace2DPoints();
            var resultRect = new Rect(_swGeometry3D.DblX, _swGeometry3D.DblY, _swGeometry3D.DblWidth,
                _swGeometry3D.DblHeight);
            Point centerPoint;
            if (IsExpanded)
            {
                centerPoint = new Point(_swGeometry3D.DblX + _swGeometry3D.DblWidth / 2,
                    _swGeometry3D.DblY + _swGeometry3D.DblHeight / 2);
            }
            else
            {
                centerPoint = new Point(_swGeometry3D.PackedRotateCenterPointX, _swGeometry3D.PackedRotateCenterPointY);
            }

            return CalculateRotatedItemRect(resultRect, centerPoint, notRotatePoints, _swGeometry3D.DblRotate);
        }

        /// <summary>
        /// While expanded and rotated, the box center is rotated about the packed center. The
        /// difference is stored as the expand offset and shifts both the position and the packed
        /// center. Otherwise the previous offset is subtracted, reset to 0, and the packed center
        /// is saved again.
        /// </summary>
        private void SetRotatedExpandedTranslate()
        {
            if (IsExpanded && _swGeometry3D.DblRotate > 0)
            {
                var oldX = _swGeometry3D.DblX + _swGeometry3D.DblWidth / 2;
                var oldY = _swGeometry3D.DblY + _swGeometry3D.DblHeight / 2;
                var centerPoint = new Point(_swGeometry3D.PackedRotateCenterPointX,
                    _swGeometry3D.PackedRotateCenterPointY);
                var centerPointCurrent = MathHelper.RotatePoint(
                    new Point(_swGeometry3D.DblX + _swGeometry3D.DblWidth / 2, _swGeometry3D.DblY + _swGeometry3D.DblHeight / 2),
                    centerPoint,
                    _swGeometry3D.DblRotate);

                _swGeometry3D.ExpandOffsetX = centerPointCurrent.X - oldX;
                _swGeometry3D.ExpandOffsetY = centerPointCurrent.Y - oldY;

                _swGeometry3D.DblX += _swGeometry3D.ExpandOffsetX;
                _swGeometry3D.DblY += _swGeometry3D.ExpandOffsetY;
                _swGeometry3D.PackedRotateCenterPointX += _swGeometry3D.ExpandOffsetX;
                _swGeometry3D.PackedRotateCenterPointY += _swGeometry3D.ExpandOffsetY;
                ucGeometry3D.ChangeCtrlPos(new Point(_swGeometry3D.DblX, _swGeometry3D.DblY));
            }
            else
            {
                _swGeometry3D.DblX -= _swGeometry3D.ExpandOffsetX;
                _swGeometry3D.DblY -= _swGeometry3D.ExpandOffsetY;
                _swGeometry3D.ExpandOffsetX = 0;
                _swGeometry3D.ExpandOffsetY = 0;
                SavePackedRotateCenterPoint();
                ucGeometry3D.ChangeCtrlPos(new Point(_swGeometry3D.DblX, _swGeometry3D.DblY));
            }
        }

        /// <summary>
        /// The points are moved to absolute coordinates, rotated with a WPF matrix about the
        /// center, and enclosed in a rectangle. Example: relative point (10,0), box at (0,0),
        /// center (0,0), 90 degrees gives (0,10).
        /// </summary>
        private Rect CalculateRotatedItemRect(Rect orgRect, Point centerPoint, List<Point> notRotatePoints, double dAngle)
        {
            List<Point> orgPoints = new List<Point>();
            foreach (Point p in notRotatePoints)
            {
                orgPoints.Add(new Point(p.X + orgRect.X, p.Y + orgRect.Y));
            }
            Matrix m = new Matrix();
            m.RotateAt(dAngle, centerPoint.X, centerPoint.Y);
            var rotatedPoints = new List<Point>();
            foreach (Point p in orgPoints)
            {
                rotatedPoints.Add(m.Transform(p));
            }
            var destRect = MathHelper.GetRectFromPoints(rotatedPoints);
            // The caller's list is overwritten with the rotated absolute points.
            notRotatePoints.Clear();
            notRotatePoints.AddRange(rotatedPoints);
            return destRect;
        }

        private void SavePackedRotateCenterPoint()
        {
            // Only the packed state records a center. Example: X 100, Y 50, width 200, height 80
            // gives the center (200, 90).
            if (!IsExpanded)
            {
                _swGeometry3D.PackedRotateCenterPointX = _swGeometry3D.DblX + _swGeometry3D.DblWidth / 2;
                _swGeometry3D.PackedRotateCenterPointY = _swGeometry3D.DblY + _swGeometry3D.DblHeight / 2;
            }
        }

        private Geometry3DInternalOperaterParam GenerateInternalOprHistoryParam(string strOldData, string strNewData)
        {
            // Two null strings count as equal, as do strings that differ only in spaces or letter
            // case, and both cases give null.
            if (strOldData?.Replace(" ", "").ToLower() == strNewData?.Replace(" ", "").ToLower())
                return null;
            return new Geometry3DInternalOperaterParam()
            {
                ID = ID,
                Type = SwElement.SwElementType,
                StrOldData = strOldData,
                StrNewData = strNewData,
                IsSwitchEditState = _isEditStateFirstStep,
            };
        }

        /// <summary>
        /// Must run before the element's type, duration or expanded flag are changed, because the
        /// old values are read from the element.
        /// </summary>
        private void SaveExpandPackOprHistory(Cube3DExpansionType type, double duration, bool isExpand)
        {
            var oprParam = new Geometry3DExpandPackOperaterParam()
            {
                ID = _swGeometry3D.ID,
                Type = _swGeometry3D.SwElementType,
                Cube3DExpansionTypeOld = _swGeometry3D.CubeExpansionType,
                ExpandTimeSpanOld = _swGeometry3D.ExpandPackTimeSpan,
                Cube3DExpansionTypeNew = type,
                ExpandTimeSpanNew = duration,
                IsExpandedOld = _swGeometry3D.IsExpanded,
                IsExpandedNew = isExpand,
                RotateCenterPointX = _swGeometry3D.PackedRotateCenterPointX,
                RotateCenterPointY = _swGeometry3D.PackedRotateCenterPointY,
            };
            ServiceRegistry.HistoryHelper.AddHistory(oprParam);
        }

        private void StartWaitToSelectCurrentItem()
        {
            _dispatcherTimer = new DispatcherTimer();
            // An 80 ms delay before the deselected item is added back to the selection.
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 80);
            _dispatcherTimer.Tick += _dispatcherTimer_Tick;
            _dispatcherTimer.Start();
        }
    }
}
