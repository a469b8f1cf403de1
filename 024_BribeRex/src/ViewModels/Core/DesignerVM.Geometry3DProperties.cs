/*
 * Backs the designer's property panels for geometry circles and 3D geometry items, as a partial of
 * DesignerVM. For circles, color commands write to every selected circle item, and a start/end
 * pair of history methods captures old and new values so that one undo entry is recorded, and only
 * when something actually changed. For 3D items, bindable properties drive which panel controls
 * are visible or enabled. SetG3DOptionUI fills these properties from the current selection, while
 * the border color and thickness setters push edited values back to the selected items.
 * _previousGeometry3DItems records the items currently in a fill, resize or rotate mode, so that
 * starting a new mode can end the earlier ones first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Enumerates;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;


namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 设计视图的数据绑定模型
    /// </summary>
    public partial class DesignerVM : NotificationObject
    {
        //循环执行体的动态属性改变对象
        #region 循环执行体动态属性改变

        #region 命令对象
        //循环执行（圆）边框颜色改变开始命令
        public DelegateCommand ChangeGeometryCircleBorderColorStartedCommand { get; set; }
        //循环执行（圆）边框颜色改变结束命令
        public DelegateCommand ChangeGeometryCircleBorderColorEndCommand { get; set; }

        //编辑几何圆命令
        public DelegateCommand EditGeometryCircleCommand { get; set; }

        //设置几何圆角度命令
        public DelegateCommand SetGeometryCircleAngleCommand { get; set; }
        #endregion

        #region 方法

        /// <summary>
        ///     编辑几何圆执行方法
        /// </summary>
        public void EditGeometryCircleExecuted()
        {
            // Any exception raised while entering circle edit mode is shown in an error box
            // instead of propagating out of the command.
            try
            {
                ServiceRegistry.DesignerMode.OnEditGeometryCircles();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 设置几何圆
        /// </summary>
        public void SetGeometryCircleAngleExecuted()
        {
            // Same guard as the edit command: a failure in the designer mode becomes an error
            // message, not an unhandled exception.
            try
            {
                ServiceRegistry.DesignerMode.OnSetGeometryCircleAngle();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        ///     设置几何圆属性对话框的绑定对象
        /// </summary>
        /// <param name="swElement"></param>
        public void SetGeometryCircleOptionElement(SWGeometryCircle swElement)
        {
            // With a null element the previously stored GeometryCircleSwElement stays as it was;
            // only the two displayed colors are set to the literal text "null".
            if (swElement != null)
            {
                // The stored element is what the two color-change methods read back after applying
                // a color, so the panel shows the value the element now holds.
                GeometryCircleSwElement = swElement;
                GeometryCircleFillColor = GeometryCircleSwElement.StrFillColor;
                GeometryCircleBorderColor = GeometryCircleSwElement.StrStrokeColor;
            }
            else
            {
                GeometryCircleFillColor = "null";
                GeometryCircleBorderColor = "null";
            }
        }

        /// <summary>
        ///     改变几何圆形填充色
        /// </summary>
        /// <param name="obj"></param>
        public void ChangeGeometryCircleFillColorExecuted(object obj)
        {
            // Only selected items that are GeometryCircleItem get the new fill; other selected
            // items are left untouched. The color is taken as obj.ToString().
            foreach (var item in ServiceRegistry.Selection)
            {
                if(item is GeometryCircleItem)
                (item as GeometryCircleItem).SwElement.StrFillColor = obj.ToString();
            }
            // The panel value is read back from the element bound by
            // SetGeometryCircleOptionElement, not from the argument, so the panel matches what
            // that element actually stores.
            GeometryCircleFillColor = GeometryCircleSwElement.StrFillColor;


        }

        /// <summary>
        ///     改变几何圆形描边色
        /// </summary>
        /// <param name="obj"></param>
        public void ChangeGeometryCircleBorderColorExecuted(object obj)
        {
            // Same pattern as the fill change: every selected GeometryCircleItem gets
            // obj.ToString() as its stroke color, and other item types are skipped.
            foreach (var item in ServiceRegistry.Selection)
            {
                if (item is GeometryCircleItem)
                    (item as GeometryCircleItem).SwElement.StrStrokeColor = obj.ToString();
            }
            // The displayed border color is refreshed from the bound element after the loop, as
            // with the fill color.
            GeometryCircleBorderColor = GeometryCircleSwElement.StrStrokeColor;
        }

        /// <summary>
        ///     几何圆属性改变开始方法
        /// </summary>
        public void GeometryCircleHistoryStarted()
        {
            // Each start replaces the snapshot list, so calling start twice without an end
            // discards the first snapshot. The end method works only on the list built here.
            _geometryCircleOperaterParamList = new List<OperaterParamBase>();

            // The foreach casts each selected entry to DesignerItem; entries whose element is not
            // a SWGeometryCircle are skipped.
            foreach (DesignerItem designerItem in ServiceRegistry.Selection)
            {
                // The cast to DesignerItem happens in the foreach itself, so every selection entry
                // must be a DesignerItem. This check then narrows the work to circle elements.
                if (!(designerItem.SwElement is SWGeometryCircle))
                    continue;
                // The "Old" half of the record is filled from the element's current stroke
                // thickness, stroke color, fill color, dotted style and angle. Items are keyed by
                // ID so the end method can find them again on the canvas.
                GeometryCircleOperaterParam geometryCircleOperaterParam = new GeometryCircleOperaterParam
                {
                    ID = designerItem.ID,
                    IntStrokeThicknessOld = designerItem.SwElement.IntStrokeThickness,
                    BorderColorOld = designerItem.SwElement.StrStrokeColor,
                    FillColorOld = designerItem.SwElement.StrFillColor,
                    SwDottedStyleOld = (designerItem.SwElement as SWGeometryCircle).SwDottedStyle,
                    AngleOld = (designerItem.SwElement as SWGeometryCircle).Angle
                };
                _geometryCircleOperaterParamList.Add(geometryCircleOperaterParam);
            }
        }

        /// <summary>
        ///     几何圆属性改变结束方法
        /// </summary>
        public void GeometryCircleHistoryEnd()
        {
            // Every snapshot taken at start is completed here. Items are looked up on the canvas
            // by ID rather than through the selection, so a selection change between start and end
            // does not lose them.
            foreach (OperaterParamBase circleOperaterParam in _geometryCircleOperaterParamList)
            {
                // Gets the live item whose current values become the "New" half of the record.
                DesignerItem designerItem =ServiceRegistry.DesignerCanvas.GetDesignerItemByID(circleOperaterParam.ID);
                // This searches the same list by ID, so it returns circleOperaterParam itself, or
                // the first entry with that ID if two entries share one.
                OperaterParamBase item = _geometryCircleOperaterParamList.FirstOrDefault(o => o.ID == circleOperaterParam.ID);

                // When a match exists, the New fields mirror the Old fields captured at start:
                // thickness, both colors, dotted style and angle.
                if (item != null)
                {
                    (item as GeometryCircleOperaterParam).IntStrokeThicknessNew =designerItem.SwElement.IntStrokeThickness;
                    (item as GeometryCircleOperaterParam).BorderColorNew = designerItem.SwElement.StrStrokeColor;
                    (item as GeometryCircleOperaterParam).FillColorNew = designerItem.SwElement.StrFillColor;
                    (item as GeometryCircleOperaterParam).SwDottedStyleNew =
                        (designerItem.SwElement as SWGeometryCircle).SwDottedStyle;
                    (item as GeometryCircleOperaterParam).AngleNew =
                        (designerItem.SwElement as SWGeometryCircle).Angle;
                }
            }

            // Keeps only records where something changed. Thickness and angle must differ by more
            // than 0.1, and colors and dotted style by any inequality. Example: angle 30 to 30.05
            // is dropped, while 30 to 31 is kept, as is any fill string change such as "#FF0000"
            // to "#00FF00".
            var list =
                _geometryCircleOperaterParamList.Select(circleOperaterParam => new { circleOperaterParam, temp = circleOperaterParam as GeometryCircleOperaterParam })
                    .Where(a => Math.Abs(a.temp.IntStrokeThicknessOld - a.temp.IntStrokeThicknessNew) > 0.1
                                || a.temp.BorderColorOld != a.temp.BorderColorNew || a.temp.FillColorOld != a.temp.FillColorNew
                                || a.temp.SwDottedStyleOld != a.temp.SwDottedStyleNew
                                || Math.Abs(a.temp.AngleOld - a.temp.AngleNew) > 0.1).Select(a => a.circleOperaterParam).ToList();
            // When no selected circle changed, for instance when a picker was opened and closed on
            // the same color, no history entry is added.
            if (list.Count > 0)
            {
                // All changed circles go in as one history call, so one undo covers the whole
                // multi-selection edit.
                ServiceRegistry.HistoryHelper.AddHistory(list);
            }
        }
        #endregion

        #endregion

        #region 循环体动画执行

        #region 属性字段
        //是否填充3D表面，可以多次使用单次填充功能
        public bool IsFilling3DSurface { get; set; }
        #endregion

        #endregion

        #region 几何形体Item控件的属性处理
        #region 公开属性

        /// <summary>
        /// These panel properties raise change notifications on every write, even when the value is
        /// unchanged; they have no other side effects.
        /// </summary>
        public bool G3DBtnResizeIsEnabled
        {
            get { return g3DBtnResizeIsEnabled; }
            set
            {
                g3DBtnResizeIsEnabled = value;
                RaisePropertyChanged("G3DBtnResizeIsEnabled");
            }
        }

        public bool G3DBtnRotateIsEnabled
        {
            get { return g3DBtnRotateIsEnabled; }
            set
            {
                g3DBtnRotateIsEnabled = value;
                RaisePropertyChanged("G3DBtnRotateIsEnabled");
            }
        }
        public Visibility G3DUcExpansionTypeListVisibility
        {
            get { return g3DUcExpansionTypeListVisibility; }
            set
            {
                g3DUcExpansionTypeListVisibility = value;
                RaisePropertyChanged("G3DUcExpansionTypeListVisibility");
            }
        }
        public Visibility G3DBtnExpand3DVisibility
        {
            get { return g3DBtnExpand3DVisibility; }
            set
            {
                g3DBtnExpand3DVisibility = value;
                RaisePropertyChanged("G3DBtnExpand3DVisibility");
            }
        }
        public Visibility G3DGridExpandPackVisibility
        {
            get { return g3DGridExpandPackVisibility; }
            set
            {
                g3DGridExpandPackVisibility = value;
                RaisePropertyChanged("G3DGridExpandPackVisibility");
            }
        }

        public Visibility G3DBtnPack3DVisibility
        {
            get { return g3DBtnPack3DVisibility; }
            set
            {
                g3DBtnPack3DVisibility = value;
                RaisePropertyChanged("G3DBtnPack3DVisibility");
            }
        }

        public Visibility G3DGridExpandTimeSpanVisibility
        {
            get { return g3DGridExpandTimeSpanVisibility; }
            set
            {
                g3DGridExpandTimeSpanVisibility = value;
                RaisePropertyChanged("G3DGridExpandTimeSpanVisibility");
            }
        }

        public double G3DExpandPackTimeSpan
        {
            get { return g3DExpandPackTimeSpan; }
            set
            {
                g3DExpandPackTimeSpan = value;
                RaisePropertyChanged("G3DExpandPackTimeSpan");
            }
        }

        public Cursor Geometry3DOptionPanelCursor
        {
            get { return geometry3DOptionPanelCursor; }
            set
            {
                geometry3DOptionPanelCursor = value;
                RaisePropertyChanged("Geometry3DOptionPanelCursor");
            }
        }
        /// <summary>
        /// Unlike the other properties, this setter also applies the color to every selected 3D
        /// item. Code that only refreshes the panel writes geometry3DBorderColor directly to avoid
        /// that.
        /// </summary>
        public Color Geometry3DBorderColor
        {
            get { return geometry3DBorderColor; }
            set
            {
                geometry3DBorderColor = value;
                RaisePropertyChanged("Geometry3DBorderColor");
                SetGeometry3DBorderColor(value);
            }
        }

        /// <summary>
        /// The panel keeps the double, but the items receive value.ToInt32(). As with the border
        /// color, panel refreshes bypass this setter so items are not rewritten.
        /// </summary>
        public double Geometry3DBorderThickness
        {
            get { return geometry3DBorderThickness; }
            set
            {
                geometry3DBorderThickness = value;
                RaisePropertyChanged("Geometry3DBorderThickness");
                SetGeometry3DBorderThickness(value.ToInt32());
            }
        }

        public Color SelectedFillG3DSurface
        {
            get { return selectedFillG3DSurface; }
            set
            {
                selectedFillG3DSurface = value;
                RaisePropertyChanged("SelectedFillG3DSurface");
            }
        }

        /// <summary>
        /// Checking the toggle starts resize mode for a single selected 3D item. Unchecking it ends
        /// the edit state of every recorded item, not just the one being resized.
        /// </summary>
        public bool IsCheckedAdjustGmtry3DSize
        {
            get { return isCheckedAdjustGmtry3DSize; }
            set
            {
                isCheckedAdjustGmtry3DSize = value;
                RaisePropertyChanged("IsCheckedAdjustGmtry3DSize");
                if (isCheckedAdjustGmtry3DSize)
                {
                    StartAdjust3DSize();
                }
                else
                {
                    TryToEndPrevious3DItemEditState();
                }
            }
        }
        /// <summary>
        /// Mirrors the resize toggle: checked starts rotation, unchecked ends every recorded edit
        /// state.
        /// </summary>
        public bool IsCheckedRotateGmtry3D
        {
            get { return isCheckedRotateGmtry3D; }
            set
            {
                isCheckedRotateGmtry3D = value;
                RaisePropertyChanged("IsCheckedRotateGmtry3D");
                if (isCheckedRotateGmtry3D)
                {
                    StartRotate3D();
                }
                else
                {
                    TryToEndPrevious3DItemEditState();
                }
            }
        }
        public Cube3DExpansionType G3DSelectedExpansionType
        {
            get { return g3DSelectedExpansionType; }
            set
            {
                g3DSelectedExpansionType = value;
                RaisePropertyChanged("G3DSelectedExpansionType");
            }
        }
        public bool G3DIsBorderThicknessSettingEnabled
        {
            get { return g3DIsBorderThicknessSettingEnabled; }
            set
            {
                g3DIsBorderThicknessSettingEnabled = value;
                RaisePropertyChanged("G3DIsBorderThicknessSettingEnabled");
            }
        }
        /// <summary>
        /// Writes that pass both guards are stored, notified and handed to ChangeFrustumRadius.
        /// Panel refreshes write _g3dFrustumRadius directly so they skip that call.
        /// </summary>
        public double G3DFrustumRadius
        {
            get { return _g3dFrustumRadius; }
            set
            {
                // An equal value returns before the resetting-flag check, so that flag survives
                // until the next differing write or until it is cleared explicitly.
                if (_g3dFrustumRadius == value)
                    return;

                // SetSingleG3DItemOptionPanelValue raises this flag just before it assigns a new
                // maximum and clears it right after. A differing radius write in between is
                // swallowed, so a slider coercing its value to the new maximum does not resize
                // the shape. The flag also clears itself on that one write.
                if (_g3dIsResettingMaxFrustumRadius)
                {
                    _g3dIsResettingMaxFrustumRadius = false;
                    return;
                }
                // The value is stored and announced before ChangeFrustumRadius runs, so the
                // binding already holds the new radius while the shape is updated.
                _g3dFrustumRadius = value;
                RaisePropertyChanged("G3DFrustumRadius");
                ChangeFrustumRadius(value);
            }
        }

        /// <summary>
        /// Setting the maximum does not clamp G3DFrustumRadius here; any clamping comes from the
        /// bound control writing back through the radius setter.
        /// </summary>
        public double G3DMaxFrustumRadius
        {
            get { return _g3dMaxFrustumRadius; }
            set
            {
                _g3dMaxFrustumRadius = value;
                RaisePropertyChanged("G3DMaxFrustumRadius");
            }
        }

        public Visibility G3DGridFrustumConeSettingVisibility
        {
            get { return _g3DGridFrustumConeSettingVisibility; }
            set
            {
                _g3DGridFrustumConeSettingVisibility = value;
                RaisePropertyChanged("G3DGridFrustumConeSettingVisibility");
            }
        }
        #endregion

        #region 命令对象

        public DelegateCommand G3DChangeBorderThicknessStartCommand { get; set; }
        public DelegateCommand G3DChangeBorderThicknessEndCommand { get; set; }
        public DelegateCommand G3DChangeBorderColorStartCommand { get; set; }
        public DelegateCommand G3DChangeBorderColorEndCommand { get; set; }
        public DelegateCommand G3DExpandPackByTimespanCommand { get; set; }
        public DelegateCommand G3DSelectedFillColorEndCommand { get; set; }
        public DelegateCommand ExpandG3DCommand { get; set; }
        public DelegateCommand PackG3DCommand { get; set; }
        public DelegateCommand G3DSetFrustumRadiusStartCommand { get; set; }
        public DelegateCommand G3DSetFrustumRadiusEndCommand { get; set; }
        public RelayCommand<object> Cube3DExpansionTypeItemClickCommand { get; set; }
        public RelayCommand<object> G3DOptionPanelMouseDownCommand { get; set; }
        public RelayCommand<object> G3DNumUpDnKeyDownCommand { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// isNormal true restores the arrow cursor. false switches the panel to the fill-region
        /// cursor used while 3D surfaces are being filled.
        /// </summary>
        public void SetGeometry3DOptionPanelCursor(bool isNormal)
        {
            if (isNormal)
            {
                Geometry3DOptionPanelCursor = Cursors.Arrow;
                return;
            }
            // The cursor file is loaded from the Images\Cursors folder under the application base
            // directory only once; later calls reuse the cached instance.
            if (_gmtry3DFillRegionCursor == null)
            {
                string cursorPath = AppDomain.CurrentDomain.BaseDirectory + @"Images\Cursors\youqitong.cur";
                _gmtry3DFillRegionCursor = new Cursor(cursorPath);
            }
            Geometry3DOptionPanelCursor = _gmtry3DFillRegionCursor;
        }
        /// <summary>
        /// Restores the arrow cursor on both the panel and the canvas, then refreshes the panel
        /// values only when something is selected.
        /// </summary>
        public void ResetGeometry3DOptionValue()
        {
            SetGeometry3DOptionPanelCursor(true);
            ServiceRegistry.DesignerCanvas.Cursor = Cursors.Arrow;
            if (ServiceRegistry.Selection.Count == 0)
                return;
            SetG3DOptionUI();
        }
        /// <summary>
        /// Writes the backing fields and raises notifications directly so the toggles appear
        /// unchecked without their setters starting or ending any edit state.
        /// </summary>
        public void UnCheckAllGeometry3DToggleBtn()
        {
            isCheckedAdjustGmtry3DSize = false;
            RaisePropertyChanged("IsCheckedAdjustGmtry3DSize");
            isCheckedRotateGmtry3D = false;
            RaisePropertyChanged("IsCheckedRotateGmtry3D");
        }
        /// <summary>
        /// Leaves fill mode by ending surface filling on the recorded items that are still editing,
        /// then forgets them.
        /// </summary>
        public void EndGeometry3DFillSurfaceColor()
        {
            // Does nothing unless fill mode is on and at least one item was recorded. This keeps a
            // second call, or a call outside fill mode, harmless.
            if (!_previousGeometry3DItems.Any() || !IsFilling3DSurface)
                return;
            IsFilling3DSurface = false;
            // Walks the list from the end. Items that are no longer editing are skipped, but all
            // of them are removed by the Clear that follows.
            for (int i = _previousGeometry3DItems.Count - 1; i >= 0; i--)
            {
                Geometry3DItem item = _previousGeometry3DItems[i];
                if (item.IsEditing)
                {
                    item.EndFillG3DSurface();
                }
            }
            _previousGeometry3DItems.Clear();
        }

        /// <summary>
        /// 开始几何体填充区域
        /// </summary>
        /// <param name="strColor">颜色值字符</param>
        public void StartGeometry3DFillRegion(string strColor)
        {
            // Fill mode starts only when every selected item is a Geometry3DItem; an empty or
            // mixed selection is ignored.
            if (ServiceRegistry.Selection.Count == 0 || ServiceRegistry.Selection.Exists(a => !(a is Geometry3DItem)))
                return;
            //无论是正在填充3D图形表面或边框颜色，都只切换颜色
            if (IsFilling3DSurface && _previousGeometry3DItems.Any())
            {
                // When fill mode is already active with recorded items, a new color only swaps the
                // color on those items. Fill mode is not restarted and the tip is not shown again.
                ChangeFillSurfaceColor(strColor);
                return;
            }
            IsFilling3DSurface = true;

            // The record list is reset before the selected items are added. Items already in it
            // are not told to end their edit state here.
            _previousGeometry3DItems.Clear();
            SetGeometry3DOptionPanelCursor(false);
            // The tip wording depends on whether the application started in edit mode. Both tell
            // the user that clicking empty space exits fill mode.
            if (StartupManager.Instance.Mode == AppStartupMode.EditMode)
            {
                ServiceRegistry.WinBase.ShowTipMsg("鼠标点击3D图形表面或边框进行填充颜色，点击外部空白区域退出填充模式", true, 10);
            }
            else
            {
                ServiceRegistry.WinBase.ShowTipMsg("点击3D图形表面或边框进行填充颜色，点击外部空白区域可退出填充模式", true, 10);
            }

            // Each selected item starts filling with strColor and is recorded, so
            // EndGeometry3DFillSurfaceColor can end them later.
            foreach (var selected in ServiceRegistry.Selection)
            {
                Geometry3DItem item = selected as Geometry3DItem;
                if (item == null)
                    return;
                item.BeginToFillGeometryColor(strColor);
                _previousGeometry3DItems.Add(item);
            }
            // The selection decorator is hidden so clicks reach the 3D surfaces while fill mode is
            // on.
            ServiceRegistry.DesignerCanvas.HideSelectorDecorator();
        }

        /// <summary>
        /// 开始调整形体大小
        /// </summary>
        private void StartAdjust3DSize()
        {
            // Acts only on a selection of exactly one Geometry3DItem. With any other selection the
            // toggle's checked state changes, but no item enters resize mode.
            Geometry3DItem item;
            if (ServiceRegistry.Selection.Count == 1 && (item = ServiceRegistry.Selection[0] as Geometry3DItem) != null)
            {
                // Any earlier fill, resize or rotate state is ended first, so only one item is
                // recorded as editing after this.
                TryToEndPrevious3DItemEditState();
                _previousGeometry3DItems.Add(item);
                item.StartSet3DSize();
            }
        }

        private void StartRotate3D()
        {
            Geometry3DItem item;
            if (ServiceRegistry.Selection.Count == 1 && (item = ServiceRegistry.Selection[0] as Geometry3DItem) != null)
            {
                TryToEndPrevious3DItemEditState();
                _previousGeometry3DItems.Add(item);
                // Rotation sets the hand cursor on the panel; resize does not change the cursor.
                Geometry3DOptionPanelCursor = Cursors.Hand;
                item.Start3DRotate();
            }
        }

        /// <summary>
        /// Ends the edit state of each recorded item that is still editing, walking from the end,
        /// then empties the list. With no recorded items it returns at once.
        /// </summary>
        private void TryToEndPrevious3DItemEditState()
        {
            if (!_previousGeometry3DItems.Any())
                return;
            for (int i = _previousGeometry3DItems.Count - 1; i >= 0; i--)
            {
                Geometry3DItem item = _previousGeometry3DItems[i];
                if (item.IsEditing)
                {
                    item.EndEditState();
                }
            }
            _previousGeometry3DItems.Clear();
        }

        /// <summary>
        /// 用于设置选中几何体的值在选项面板的显示
        /// </summary>
        private void SetG3DOptionUI()
        {
            // One selected item gets the detailed panel. Several items get a reduced panel that
            // only allows shared border settings.
            if (ServiceRegistry.Selection.Count == 0)
                return;
            if (ServiceRegistry.Selection.Count == 1)
                SetSingleG3DItemOptionPanelValue();
            else
                SetMultipleG3DItemOptionPanelValue();
        }
        /// <summary>
        /// 当只有单个几何体时，设置对应选项面板的数据绑定
        /// </summary>
        private void SetSingleG3DItemOptionPanelValue()
        {
            // A single selection that is not a Geometry3DItem leaves the panel values unchanged.
            Geometry3DItem item = ServiceRegistry.Selection[0] as Geometry3DItem;
            if (item == null)
                return;
            // Border values go to the backing fields with manual notifications, so the setters do
            // not write the same values back into the item.
            geometry3DBorderColor = item.SwElement.StrStrokeColor.ConvertToColor();
            RaisePropertyChanged("Geometry3DBorderColor");
            geometry3DBorderThickness = item.SwElement.IntStrokeThickness;
            RaisePropertyChanged("Geometry3DBorderThickness");
            // An expanded item disables resize, rotate and border thickness. The frustum-cone
            // branch below overrides the resize and rotate flags again.
            G3DBtnResizeIsEnabled = G3DBtnRotateIsEnabled = G3DIsBorderThicknessSettingEnabled = !item.IsExpanded;
            // Cubes show the expansion-type list and never the expand button. Pack, time span and
            // the expand/pack grid appear only while the cube is expanded.
            if (item.IsCube3D)
            {
                G3DGridFrustumConeSettingVisibility = Visibility.Collapsed;
                G3DSelectedExpansionType = item.Cube3DExpansionType;

                // The time span is written to its backing field because its setter has no side
                // effects to avoid; a notification keeps the binding current.
                g3DExpandPackTimeSpan = item.ExpandTimeSpan;
                RaisePropertyChanged("G3DExpandPackTimeSpan");
                G3DUcExpansionTypeListVisibility = Visibility.Visible;
                G3DBtnExpand3DVisibility = Visibility.Collapsed;
                G3DGridExpandPackVisibility = item.IsExpanded ? Visibility.Visible : Visibility.Collapsed;
                G3DBtnPack3DVisibility = G3DGridExpandPackVisibility;
                G3DGridExpandTimeSpanVisibility = G3DGridExpandPackVisibility;
            }
            else
            {
                // For non-cube shapes the frustum radius settings are shown only while the item is
                // not expanded.
                G3DGridFrustumConeSettingVisibility = item.IsExpanded ? Visibility.Collapsed : Visibility.Visible;
                // The flag is cleared right after the maximum is assigned, so if the bound control
                // does not coerce the radius, the flag does not stay set for a later user edit.
                _g3dIsResettingMaxFrustumRadius = true; // 重置前标记为true
                G3DMaxFrustumRadius = item.MaxFrustumRadius;
                _g3dIsResettingMaxFrustumRadius = false;
                if (item.IsFrustumCone)
                {
                    // The radius goes to its backing field so refreshing the panel does not call
                    // ChangeFrustumRadius on the item.
                    _g3dFrustumRadius = item.CurrentFrustumRadius;
                    RaisePropertyChanged("G3DFrustumRadius");
                    G3DGridExpandPackVisibility = Visibility.Collapsed;
                    G3DBtnExpand3DVisibility = Visibility.Collapsed;
                    G3DBtnPack3DVisibility = Visibility.Collapsed;
                    G3DGridExpandTimeSpanVisibility = Visibility.Collapsed;
                    G3DBtnResizeIsEnabled = false;
                    G3DBtnRotateIsEnabled = true;
                }
                else
                {
                    // Other non-cube shapes also load the radius without applying it, then show
                    // the expand/pack grid with the item's time span.
                    _g3dFrustumRadius = item.CurrentFrustumRadius;
                    RaisePropertyChanged("G3DFrustumRadius");
                    G3DGridExpandPackVisibility = Visibility.Visible;
                    g3DExpandPackTimeSpan = item.ExpandTimeSpan;
                    RaisePropertyChanged("G3DExpandPackTimeSpan");
                    // Expand is offered only while collapsed. Pack and the time-span grid are
                    // offered only while expanded; for example, an expanded item shows Pack and
                    // hides Expand.
                    G3DBtnExpand3DVisibility = item.IsExpanded
                        ? Visibility.Collapsed
                        : Visibility.Visible;
                    G3DBtnPack3DVisibility = item.IsExpanded
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                    G3DGridExpandTimeSpanVisibility = G3DBtnPack3DVisibility;
                }
                // The expansion-type list belongs only to cubes, so it is hidden for every
                // non-cube shape.
                G3DUcExpansionTypeListVisibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// 当有多个几何体时，设置对应选项面板的数据绑定
        /// </summary>
        private void SetMultipleG3DItemOptionPanelValue()
        {
            // For multiple items the panel shows only the shared border settings; resize, rotate,
            // expansion and frustum controls are hidden or disabled.
            List<ISelectable> list = ServiceRegistry.Selection;
            // A mixed selection leaves the panel as it was, without any change.
            if (list.Any(a => !(a is Geometry3DItem)))
                return;
            // Border color and thickness are taken from the first selected item, even if the
            // others differ.
            DesignerItem item = list[0] as DesignerItem;
            G3DGridFrustumConeSettingVisibility = Visibility.Collapsed;
            geometry3DBorderColor = item.SwElement.StrStrokeColor.ConvertToColor();
            RaisePropertyChanged("Geometry3DBorderColor");
            geometry3DBorderThickness = item.SwElement.IntStrokeThickness;
            RaisePropertyChanged("Geometry3DBorderThickness");
            G3DBtnResizeIsEnabled = false;
            G3DBtnRotateIsEnabled = false;
            G3DGridExpandTimeSpanVisibility = Visibility.Collapsed;
            G3DUcExpansionTypeListVisibility = Visibility.Collapsed;
            G3DGridExpandPackVisibility = Visibility.Collapsed;
            // Border thickness stays editable only if none of the selected items is expanded; one
            // expanded item disables it for the whole group.
            G3DIsBorderThicknessSettingEnabled = !list.Any(a =>
            {
                var geometryItem = a as Geometry3DItem;
                return geometryItem != null && geometryItem.IsExpanded;
            });
        }
        /// <summary>
        /// 设置几何体的边框颜色
        /// </summary>
        /// <param name="color"></param>
        private void SetGeometry3DBorderColor(Color color)
        {
            // The color is applied only when the selection is non-empty and made up entirely of 3D
            // items; otherwise the call does nothing.
            List<ISelectable> list = ServiceRegistry.Selection;
            if (list.Count == 0 || list.Any(a => !(a is Geometry3DItem)))
                return;
            // The foreach cast to Geometry3DItem is safe here because the guard above rejected any
            // other item type.
            foreach (Geometry3DItem item in list)
            {
                item?.SetBorderColorWithoutHistory(color.ToString());
            }
        }
        /// <summary>
        /// 设置几何体的边框粗细
        /// </summary>
        /// <param name="borderThickness"></param>
        private void SetGeometry3DBorderThickness(int borderThickness)
        {
            // Same guard as the border color: the thickness is applied only when every selected
            // item is a Geometry3DItem, and an empty selection does nothing.
            List<ISelectable> list = ServiceRegistry.Selection;
            if (list.Count == 0 || list.Any(a => !(a is Geometry3DItem)))
                return;
            foreach (Geometry3DItem item in list)
            {
                item?.SetBorderThicknessWithoutHistory(borderThickness);
            }
        }
        #endregion

        #endregion
    }
}
