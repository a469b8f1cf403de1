/*
 * Drives 3D shape editing for the designer view model: expand and pack animations, frustum radius
 * edits, border thickness and color edits recorded to undo history, surface fill color, and moving
 * focus out of number inputs on Enter. Most handlers act only when exactly one item is selected
 * and it casts to Geometry3DItem. Border edits come in start/end pairs that share the
 * _previousGeometry3DItems list: a start command first calls TryToEndPrevious3DItemEditState, then
 * tells each selected 3D item to begin and appends it to the list. The matching end command
 * collects one history parameter per item and adds them to history as a single batch.
 * ChangeFillSurfaceColor also works on that list, not on the current selection.
 */
using BribeRex.Controls;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity;
using TalmeRen.Enumerates;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using BribeRex.Common;
using BribeRex.Controls.Geometry3D;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using FontFormat = TalmeRen.Entity.Font.FontFormat;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
        #region 事件处理方法

        /// <summary>
        /// Changes the panel state before starting the animation: the resize and rotate buttons are
        /// disabled and the duration panel is shown. Cubes expand by the given type. Any other 3D
        /// shape ignores the type and uses StartExpand3D. Both use G3DExpandPackTimeSpan as the
        /// duration.
        /// </summary>
        void StartExpand3D(Cube3DExpansionType cube3DExpansionType)
        {
            // A multi-item selection, or a single item that is not a Geometry3DItem, gives null
            // here, so nothing changes.
            var geometryItem = ServiceRegistry.Selection.Count == 1 ? ServiceRegistry.Selection[0] as Geometry3DItem : null;
            if (geometryItem == null)//选中元素且是3D图形
                return;

            G3DBtnResizeIsEnabled = G3DBtnRotateIsEnabled = false; //放大缩小按钮、旋转按钮 是否可用
            G3DGridExpandTimeSpanVisibility = Visibility.Visible; //状态属性可见

            if (!geometryItem.IsCube3D)//是否长方体
            {
                geometryItem.StartExpand3D(G3DExpandPackTimeSpan);
                return;
            }
            //长方体展开根据type展开
            geometryItem.StartExpandCube3D(cube3DExpansionType, G3DExpandPackTimeSpan);
        }

        /// <summary>
        /// Hides the pack button and then packs the single selected 3D item over the same duration
        /// used for expanding.
        /// </summary>
        void StartPack3D()
        {
            var geometryItem = ServiceRegistry.Selection.Count == 1 ? ServiceRegistry.Selection[0] as Geometry3DItem : null;
            if (geometryItem == null) //选中元素且是3D图形
                return;

            G3DBtnPack3DVisibility = Visibility.Collapsed;
            geometryItem.StartPack3D(G3DExpandPackTimeSpan);
        }

        /// <summary>
        /// Applies the color to every item gathered by a start command, not to the current
        /// selection; with an empty list nothing changes.
        /// </summary>
        void ChangeFillSurfaceColor(string strColor)
        {
            foreach (var item in _previousGeometry3DItems)
            {
                item.ChangeFillSurfaceBrush(strColor);
            }
        }

        /// <summary>
        /// 修改 圆台半径属性
        /// </summary>
        /// <param name="value"></param>
        private void ChangeFrustumRadius(double value)
        {
            var geometryItem = ServiceRegistry.Selection.Count == 1 ? ServiceRegistry.Selection[0] as Geometry3DItem : null;
            if (geometryItem == null)//选中元素且是3D图形
                return;
            // The exact double comparison skips the item call when the new radius equals the
            // current one.
            if (geometryItem.CurrentFrustumRadius == value) return;

            geometryItem.ChangeFrustumRadius(value);
        }

        /// <summary>
        /// 将焦点移出NumberUpDown 查看是否历史记录逻辑 且 属性绑定值 进行更新
        /// </summary>
        private void MoveFocusFromNumberUpDownCtrl()
        {
            Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
        }

        /// <summary>
        /// 线框宽度变更开始操作命令
        /// </summary>
        private void StartChange3DBorderThicknessCmdExecute()
        {
            TryToEndPrevious3DItemEditState(); //这里必须先调用一次 保证每次的旧数据都是能被完全添加到历史记录 后续操作可导致的数据变更；
            // Unlike the animation handlers, this accepts a multi-item selection: every 3D item in
            // it starts the edit and is appended, and other item types are skipped.
            foreach (var item in ServiceRegistry.Selection)
            {
                var geometry = item as Geometry3DItem;
                if (geometry != null)
                {
                    geometry.StartChangeBorderThickness();
                    _previousGeometry3DItems.Add(geometry); 
                }
            }
        }

        /// <summary>
        /// 线框宽度变更结束命令
        /// </summary>
        private void EndChange3DBorderThicknessCmdExecute()
        {
            // When no items were gathered, or while IsFilling3DSurface is true, the edit is not
            // closed and the list keeps its items.
            if (!_previousGeometry3DItems.Any() || IsFilling3DSurface) return;

            var historyDataList = new List<OperaterParamBase>();
            foreach (var item in _previousGeometry3DItems)
            {
                // The null-conditional call tolerates null entries, and items whose end call
                // returns null add nothing to the batch.
                var historyData = item?.EndChangeBorderThickness();
                if (historyData != null)
                {
                    historyDataList.Add(historyData);
                }
            }

            //历史记录添加变更数据
            if (historyDataList.Any())
            {
                ServiceRegistry.HistoryHelper.AddHistory(historyDataList);
                // The list is cleared only when at least one history entry was added; if every
                // item returned null, the items stay in the list.
                _previousGeometry3DItems.Clear();
            }
        }

        /// <summary>
        /// 线框颜色变更开始操作命令
        /// </summary>
        private void StartChange3DBorderColorCmdExecute()
        {
            TryToEndPrevious3DItemEditState(); //这里必须先调用一次 保证每次的旧数据都是能被完全添加到历史记录 后续操作可导致的数据变更；
            foreach (var item in ServiceRegistry.Selection)
            {
                var geometry = item as Geometry3DItem;
                if (geometry != null)
                {
                    geometry.StartChangeBorderColor();
                    _previousGeometry3DItems.Add(geometry);
                }
            }
        }

        /// <summary>
        /// 线框颜色变更结束命令
        /// </summary>
        private void EndChange3DBorderColorCmdExecute()
        {
            // Same closing rule as the thickness edit: nothing happens during a surface fill, and
            // the list is kept when no history data comes back.
            if (!_previousGeometry3DItems.Any() || IsFilling3DSurface) return;

            var historyDataList = new List<OperaterParamBase>();
            foreach (var item in _previousGeometry3DItems)
            {
                var historyData = item?.EndChangeBorderColor();
                if (historyData != null)
                {
                    historyDataList.Add(historyData);
                }
            }

            //历史记录添加变更数据
            if (historyDataList.Any())
            {
                ServiceRegistry.HistoryHelper.AddHistory(historyDataList);
                _previousGeometry3DItems.Clear();
            }
        }

        /// <summary>
        /// 展开、收缩快速选择时长功能
        /// </summary>
        void G3DExpandPackByTimespanExecuted()
        {
            // Replays the animation after a duration is picked. An item whose IsExpanded is true
            // is expanded again, and cubes use G3DSelectedExpansionType. Any other item is packed.
            var geometryItem = ServiceRegistry.Selection.Count == 1 ? ServiceRegistry.Selection[0] as Geometry3DItem : null;
            if (geometryItem == null)//选中元素且是3D图形
                return;
            if (geometryItem.IsExpanded)
            {
                if (geometryItem.IsCube3D)//长方体根据type展开
                {
                    geometryItem.StartExpandCube3D(G3DSelectedExpansionType, G3DExpandPackTimeSpan);
                }
                else
                {
                    geometryItem.StartExpand3D(G3DExpandPackTimeSpan);
                }
            }
            else
            {
                geometryItem.StartPack3D(G3DExpandPackTimeSpan);
            }
        }

        /// <summary>
        /// 将焦点从NumberUpDown 移动下一个元素
        /// </summary>
        /// <param name="obj"></param>
        void MoveFocusExecuted(object obj)
        {
            // Only a KeyEventArgs for the Return key moves focus; any other argument or key is
            // ignored.
            var e = obj as KeyEventArgs;
            if (e == null) return;

            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }

        /// <summary>
        /// 选择表面填充颜色
        /// </summary>
        void G3DSelectedFillColorEndCommandExecuted()
        {
            // The selected surface value is passed as its string form to
            // StartGeometry3DFillRegion.
            StartGeometry3DFillRegion(SelectedFillG3DSurface.ToString());
        }

        /// <summary>
        /// 3D图形<长方体>---展开或收缩【特效展开或特效收缩】
        /// </summary>
        void ExpandG3DCommandExecuted()
        {
            // Cubes started from this command always use FloorPlaneExpand; other shapes ignore the
            // type.
            StartExpand3D(Cube3DExpansionType.FloorPlaneExpand);
        }

        /// <summary>
        /// 3D图形<长方体>---网格展开或者网格收缩
        /// </summary>
        void PackG3DCommandExecuted()
        {
            StartPack3D();
        }

        /// <summary>
        /// 3D图形<长方体>---开始选择展开
        /// </summary>
        /// <param name="arg"></param>
        void Cube3DExpansionTypeItemClickExecuted(object arg)
        {
            // Walks from the event source to its DataContext, and any missing or mismatched step
            // along the way ends the handler without expanding.
            var e = arg as MouseButtonEventArgs;
            var element = e?.Source as FrameworkElement;
            var item = element?.DataContext as Geometry3DExpansionTypeItem;
            if (item == null) return;
            StartExpand3D(item.ExpansionType);
        }

        /// <summary>
        /// 3D图形选项面板鼠标按下支持中断效果
        /// </summary>
        /// <param name="e"></param>
        void G3DOptionPanelMouseDownExecuted(object e)
        {
            var ee = e as MouseButtonEventArgs;
            // Both the mouse event and a single selected 3D item are required before an animation
            // can be interrupted.
            var geometryItem = ServiceRegistry.Selection.Count == 1 ? ServiceRegistry.Selection[0] as Geometry3DItem : null; //当前选中元素
            if (ee == null || geometryItem == null)
                return;

            //当前非收缩展开中 则 返回
            if (!geometryItem.CheckIsExpandingOrPacking()) return;
            // Stops the running animation and marks the press handled, so routed-event handlers
            // further along do not receive it by default.
            geometryItem.StopExpandPack3D();
            ee.Handled = true;
        }

        /// <summary>
        /// 圆台---开始设置半径
        /// </summary>
        void G3DSetFrustumRadiusStartCmdExecuted()
        {
            // The start and end radius handlers act only on a single selected 3D item that is not
            // a cube; anything else is ignored.
            if (ServiceRegistry.Selection.Count != 1) return;
            //选中唯一元素 且是3D圆柱图形
            var item = ServiceRegistry.Selection[0] as Geometry3DItem;
            if (item != null && !item.IsCube3D)
            {
                item.SetFrustumRadiusStart();
            }
        }

        /// <summary>
        /// 圆台---结束设置半径
        /// </summary>
        void G3DSetFrustumRadiusEndCmdExecuted()
        {
            if (ServiceRegistry.Selection.Count != 1) return;
            //选中唯一元素 且是3D圆柱图形
            var item = ServiceRegistry.Selection[0] as Geometry3DItem;
            if (item != null && !item.IsCube3D)
            {
                item.SetFrustumRadiusEnd();
            }
        }

        /// <summary>
        /// 将焦点从NumberUpDown 移动下一个元素
        /// </summary>
        /// <param name="o"></param>
        void G3DNumUpDnKeyDownCmdExecuted(object o)
        {
            // Same Enter-key rule as MoveFocusExecuted, routed through
            // MoveFocusFromNumberUpDownCtrl.
            var e = o as KeyEventArgs;
            if (e == null) return;

            if (e.Key == Key.Return)
            {
                MoveFocusFromNumberUpDownCtrl();
            }
        }
        #endregion

        #region command

        /// <summary>
        /// 切角
        /// </summary>
        public static readonly DelegateCommand<object> ShapeOffsetPointChangeStartedCommand = new DelegateCommand<object>(ShapeOffsetPointChangeStartedExecuted);
        /// <summary>
        /// 切角
        /// </summary>
        public static readonly DelegateCommand<object> ShapeOffsetPointChangeUpCommand = new DelegateCommand<object>(ShapeOffsetPointChangeUpExecuted);

        #endregion
    }
}
