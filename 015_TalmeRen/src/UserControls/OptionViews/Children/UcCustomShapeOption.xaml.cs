/*
 * Lets the user edit a custom shape's stroke thickness, side count, inner radius and rotation
 * through four sliders and four number boxes. InitData rewires the controls on each call. With one
 * selected custom shape, the controls are joined to that shape through the view model. With zero
 * or several items, the slider value-changed handlers write straight to every DesignerItem in
 * ServiceRegistry.Selection. Slider drags and wheel turns are wrapped in view-model history
 * start/end calls: the rotate/resize/move pair for rotation and the custom shape pair for the
 * rest. Number boxes commit on lost focus, and Enter moves focus on to trigger that commit.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.UserControls.OptionViews.Interface;
using TalmeRen.Utilities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    ///  自定义图形工具栏设置
    /// </summary>
    public partial class UcCustomShapeOption : UserControl, IOptionViewMethod, IOptionView
    {
        #region 属性
        /// <summary>
        /// Reads DataContext on every access, so it is null until a DesignerVM is set there.
        /// InitData and every history call go through it.
        /// </summary>
        private DesignerVM DesignerVM
        {
            get { return DataContext as DesignerVM; }
        }

        #endregion 属性

        #region 构造方法
        /// <summary>
        /// 构造
        /// </summary>
        public UcCustomShapeOption()
        {
            InitializeComponent();
        }

        #endregion 构造方法

        #region 方法

        #region 初始化设置
        /// <summary>
        /// 显示工具栏设值
        /// </summary>
        /// <param name="lstSelection"></param>
        public void InitData(List<ISelectable> lstSelection)
        {
            // Value handlers are detached first so they don't keep writing to the selection while
            // bindings drive a single shape. AddHistoryChangeEvent can be repeated because it
            // detaches before it attaches.
            RemoveValueChangeEvent();
            AddHistoryChangeEvent();
            // The controls start unjoined and are joined again below only for a single custom
            // shape.
            JoinCustomShapeElement(false);
            if (lstSelection.Count == 1)
            {
                // The element is used only if it is an SWCustomShape; for any other element
                // swCustomShape is null, so the controls stay unjoined and no value handlers are
                // attached.
                SWCustomShape swCustomShape = (lstSelection[0] as DesignerItem).SwElement as SWCustomShape;
                // Passes the shape, or null, to the view model as the option element.
                DesignerVM.SetCustomShapeOptionElement(swCustomShape);
                // The sliders and number boxes show and change the shape through their
                // CustomShapeSwElement bindings.
                JoinCustomShapeElement(swCustomShape != null);
            }
            else
            {
                // With zero or several items nothing is joined, so the sliders act through the
                // value-changed handlers, which push each new value to all selected items.
                DesignerVM.SetCustomShapeOptionElement(null);
                AddValueChangEvent();
            }
        }

        public void SetDefaultValue()
        {

        }

        /// <summary>
        /// Forwards the flag, the four sliders and the four number boxes to
        /// UcShapeOption.JoinSingleElement. InitData calls it with false first, then with true only
        /// for a single custom shape.
        /// </summary>
        private void JoinCustomShapeElement(bool join) => UcShapeOption.JoinSingleElement(join, sliderBorderThickness, sliderSideCount, sliderInnerRadius, sliderRotate, ctlThickness, ctlSideCount, ctlInnerRadius, ctlRotate);
        #region 值改变
        /// <summary>
        /// 添加值改变事件
        /// </summary>
        public void AddValueChangEvent()
        {
            // These four subscriptions must mirror those in RemoveValueChangeEvent, because
            // InitData relies on removal to clear them before rewiring.
            sliderBorderThickness.ValueChanged += SliderBorderThickness_ValueChanged;
            sliderSideCount.ValueChanged += SliderSideCount_ValueChanged;
            sliderInnerRadius.ValueChanged += SliderInnerRadius_ValueChanged;
            sliderRotate.ValueChanged += SliderRotate_ValueChanged;
        }
        /// <summary>
        /// 移除值改变事件
        /// </summary>
        public void RemoveValueChangeEvent()
        {
            sliderBorderThickness.ValueChanged -= SliderBorderThickness_ValueChanged;
            sliderSideCount.ValueChanged -= SliderSideCount_ValueChanged;
            sliderInnerRadius.ValueChanged -= SliderInnerRadius_ValueChanged;
            sliderRotate.ValueChanged -= SliderRotate_ValueChanged;
        }
        #endregion 值改变

        #region 历史
        /// <summary>
        /// 添加历史
        /// </summary>
        public void AddHistoryChangeEvent()
        {
            // Each handler is removed before it is added, so each stays attached once however many
            // times InitData runs.
            sliderBorderThickness.PreviewMouseDown -= Slider_PreviewMouseDown;
            sliderBorderThickness.PreviewMouseUp -= sliderBorder_PreviewMouseUp;
            sliderBorderThickness.MouseWheel -= SliderBorderThicknessInnerRadiusSideCountMouseWheel;

            sliderSideCount.PreviewMouseDown -= Slider_PreviewMouseDown;
            sliderSideCount.PreviewMouseUp -= sliderBorder_PreviewMouseUp;
            sliderSideCount.MouseWheel -= SliderBorderThicknessInnerRadiusSideCountMouseWheel;

            sliderInnerRadius.PreviewMouseDown -= Slider_PreviewMouseDown;
            sliderInnerRadius.PreviewMouseUp -= sliderBorder_PreviewMouseUp;
            sliderInnerRadius.MouseWheel -= SliderBorderThicknessInnerRadiusSideCountMouseWheel;

            // The rotate slider has its own handlers because it records history with the
            // rotate/resize/move pair instead of the custom shape pair.
            sliderRotate.PreviewMouseDown -= SliderRotate_PreviewMouseDown;
            sliderRotate.PreviewMouseUp -= SliderRotate_PreviewMouseUp;
            sliderRotate.MouseWheel -= SliderRotateMouseWheel;


            sliderBorderThickness.PreviewMouseDown += Slider_PreviewMouseDown;
            sliderBorderThickness.PreviewMouseUp += sliderBorder_PreviewMouseUp;
            sliderBorderThickness.MouseWheel += SliderBorderThicknessInnerRadiusSideCountMouseWheel;

            sliderSideCount.PreviewMouseDown += Slider_PreviewMouseDown;
            sliderSideCount.PreviewMouseUp += sliderBorder_PreviewMouseUp;
            sliderSideCount.MouseWheel += SliderBorderThicknessInnerRadiusSideCountMouseWheel;

            sliderInnerRadius.PreviewMouseDown += Slider_PreviewMouseDown;
            sliderInnerRadius.PreviewMouseUp += sliderBorder_PreviewMouseUp;
            sliderInnerRadius.MouseWheel += SliderBorderThicknessInnerRadiusSideCountMouseWheel;

            sliderRotate.PreviewMouseDown += SliderRotate_PreviewMouseDown;
            sliderRotate.PreviewMouseUp += SliderRotate_PreviewMouseUp;
            sliderRotate.MouseWheel += SliderRotateMouseWheel;
        }
        #endregion 历史

        #endregion 初始化设置

        #region 更新

        #region 滑动值改变事件

        private void SliderInnerRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Applies the new radius to each selected DesignerItem and skips selections that are
            // not DesignerItems.
            foreach (ISelectable iSelectable in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = iSelectable as DesignerItem;
                if (designerItem != null)
                {
                    (designerItem.SwElement as SWCustomShape).DblInnerRadius = e.NewValue;
                }
            }
        }
        private void SliderSideCount_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's double is stored unchanged as the point count.
            foreach (ISelectable iSelectable in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = iSelectable as DesignerItem;
                if (designerItem != null)
                {
                    (designerItem.SwElement as SWCustomShape).DblPointCount = e.NewValue;
                }
            }
        }
        private void SliderBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (ISelectable iSelectable in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = iSelectable as DesignerItem;
                if (designerItem != null)
                {
                    // The thickness goes through the ToInt32 extension before it is stored in
                    // IntStrokeThickness.
                    designerItem.SwElement.IntStrokeThickness = e.NewValue.ToInt32();
                }
            }
        }
        #endregion 滑动值改变事件

        #region 更新历史
        /// <summary>
        ///  滑动条第一个值
        /// </summary>
        private void Slider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press on a Slider starts the custom shape history, and the matching mouse-up
            // ends it, so one drag sits between one start/end pair.
            if (sender is Slider)
            {
                DesignerVM.CustomShapeHistoryStarted();
            }
        }
        /// <summary>
        /// 滑动条鼠标抬起
        /// </summary>
        private void sliderBorder_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Slider)
            {
                DesignerVM.CustomShapeHistoryEnd();
            }
        }
        /// <summary>
        /// 旋转
        /// </summary>
        private void SliderRotate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Rotation drags use the rotate/resize/move history pair, ended by the mouse-up
            // handler below.
            DesignerVM.ItemRotateResizeMoveHistoryStarted();
        }
        private void SliderRotate_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ItemRotateResizeMoveHistoryEnd();
        }
        private void SliderRotate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (ISelectable iSelectable in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = iSelectable as DesignerItem;
                // Items that disallow rotation or cannot rotate at the moment keep their angle.
                if (designerItem.AllowRotate && designerItem.CanRotateItem)
                {
                    designerItem.SwElement.DblRotate = e.NewValue.ToDouble();
                }
            }
        }
        #endregion 更新历史

        #region 滑动条鼠标滚轮事件
        /// <summary>
        /// 边框粗细、内部半径、边数
        /// </summary>
        private void SliderBorderThicknessInnerRadiusSideCountMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled keeps it from reaching parent elements. The helper
            // gets the history start/end callbacks so it can wrap the change in history.
            e.Handled = true;
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, DesignerVM.CustomShapeHistoryStarted, DesignerVM.CustomShapeHistoryEnd);
        }
        private void SliderRotateMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            // Rotation wheel changes use the rotate/resize/move history pair instead.
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, DesignerVM.ItemRotateResizeMoveHistoryStarted, DesignerVM.ItemRotateResizeMoveHistoryEnd);
        }
        #endregion 滑动条鼠标滚轮事件

        #region 结束编辑
        private void ctlThickness_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves keyboard focus to the next element, which raises this box's LostFocus
            // and so commits the typed value.
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }
        private void ctlSideCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }
        private void ctlInnerRadius_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }
        private void ctlRotate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }
        private void ctlThickness_LostFocus(object sender, RoutedEventArgs e)
        {
            // Applies the box's value to each selected CustomShapeItem inside one history
            // start/end pair. An empty box (Value null) falls back to the control's Maximum: with
            // Maximum 20, a cleared box sets thickness 20.
            DesignerVM.CustomShapeHistoryStarted();
            foreach (ISelectable iSelectable in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = iSelectable as DesignerItem;
                if (designerItem != null && designerItem is CustomShapeItem)
                {
                    double? value = (sender as MahApps.Metro.Controls.NumericUpDown).Value;
                    if (!value.HasValue)
                    {
                        value = (sender as MahApps.Metro.Controls.NumericUpDown).Maximum;
                    }
                    designerItem.SwElement.IntStrokeThickness = value.ToInt32();
                }
            }
            DesignerVM.CustomShapeHistoryEnd();
        }
        private void ctlRotate_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same commit pattern as thickness, but gated by AllowRotate and CanRotateItem and
            // recorded with the rotate/resize/move pair. The value goes through ToInt32 before it
            // becomes DblRotate, while the slider path passes the double.
            DesignerVM.ItemRotateResizeMoveHistoryStarted();
            foreach (ISelectable iSelectable in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = iSelectable as DesignerItem;
                if (designerItem.AllowRotate && designerItem.CanRotateItem)
                {
                    double? value = (sender as MahApps.Metro.Controls.NumericUpDown).Value;
                    if (!value.HasValue)
                    {
                        value = (sender as MahApps.Metro.Controls.NumericUpDown).Maximum;
                    }
                    designerItem.SwElement.DblRotate = value.ToInt32();
                }
            }
            DesignerVM.ItemRotateResizeMoveHistoryEnd();
        }
        private void ctlSideCount_LostFocus(object sender, RoutedEventArgs e)
        {
            // Side count takes the ToInt32 form of the box value, whereas the slider path stores
            // the raw double.
            DesignerVM.CustomShapeHistoryStarted();
            foreach (ISelectable iSelectable in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = iSelectable as DesignerItem;
                if (designerItem != null && designerItem is CustomShapeItem)
                {
                    double? value = (sender as MahApps.Metro.Controls.NumericUpDown).Value;
                    if (!value.HasValue)
                    {
                        value = (sender as MahApps.Metro.Controls.NumericUpDown).Maximum;
                    }
                    (designerItem.SwElement as SWCustomShape).DblPointCount = value.ToInt32();
                }
            }
            DesignerVM.CustomShapeHistoryEnd();
        }
        private void ctlInnerRadius_LostFocus(object sender, RoutedEventArgs e)
        {
            DesignerVM.CustomShapeHistoryStarted();
            foreach (ISelectable iSelectable in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = iSelectable as DesignerItem;
                if (designerItem != null && designerItem is CustomShapeItem)
                {
                    double? value = (sender as MahApps.Metro.Controls.NumericUpDown).Value;
                    if (!value.HasValue)
                    {
                        value = (sender as MahApps.Metro.Controls.NumericUpDown).Maximum;
                    }
                    (designerItem.SwElement as SWCustomShape).DblInnerRadius = value.ToDouble();
                }
            }
            DesignerVM.CustomShapeHistoryEnd();
        }
        #endregion 结束编辑
        #endregion 更新

        public void AddValueChangeEvent()
        {
        }
        #endregion 方法
    }
}
