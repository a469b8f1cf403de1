/*
 * Edits the rotation, border thickness, line style and border and fill colors of polygons selected
 * in the designer. InitData picks the mode. With one selected item, that polygon goes to the view
 * model and the controls are joined to it. With several items, ValueChanged and SelectionChanged
 * handlers write each new value to every entry in ServiceRegistry.Selection. Mouse-down, mouse-up,
 * wheel and focus-loss handlers place each change between a history start call and a history end
 * call on the view model. Rotation uses the item rotate/resize/move pair, and the other edits use
 * the polygon pair. Color pickers go through the view model's started, changed and end commands.
 */
using MahApps.Metro.Controls;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.ColorPicker;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Enumerates;
using TalmeRen.UserControls.OptionViews.Interface;
using TalmeRen.Utilities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcPolygonOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcPolygonOption : UserControl, IOptionViewMethod, IOptionView
    {
        /// <summary>
        /// 通过上下文获取VM
        /// </summary>
        private DesignerVM DesignerVM { get { return DataContext as DesignerVM; } }

        public UcPolygonOption()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Value handlers are removed first, so they stay attached only when this call reaches the
        /// multi-selection branch. History handlers are re-added on every call, and
        /// AddHistoryChangeEvent removes before it adds, so they are never doubled.
        /// </summary>
        public void InitData(List<ISelectable> lstSelection)
        {
            //取消属性改变事件监听
            this.RemoveValueChangeEvent();
            // 添加取消撤销重做事件
            this.AddHistoryChangeEvent();
            // The controls are unjoined from any earlier element before the new selection is
            // examined. They are joined again only when exactly one polygon is selected.
            this.JoinPolygonElement(false);
            //判断是否单个元素
            if (lstSelection.Count == 1)
            {
                // The single entry must be a DesignerItem, or reading SwElement throws. A
                // non-polygon element makes swPolygon null: the view model receives null, and the
                // controls stay unjoined.
                SWPolygon swPolygon = (lstSelection[0] as DesignerItem).SwElement as SWPolygon;
                DesignerVM.SetPolygonOptionElement(swPolygon);
                // The sliders and style list show and change the polygon through their
                // PolygonSwElement bindings.
                this.JoinPolygonElement(swPolygon != null);
            }
            else
            {
                // Covers both an empty selection and a multiple selection. The view model gets no
                // single polygon in either case.
                DesignerVM.SetPolygonOptionElement(null);
                this.SetDefaultValue();

                // With an empty selection no value handlers are attached, so moving the controls
                // changes nothing.
                if (lstSelection.Count > 1)
                {
                    //监听属性改变
                    this.AddValueChangeEvent();
                }
            }
        }
        /// <summary>
        /// 设置默认值
        /// </summary>
        public void SetDefaultValue()
        {
        }

        /// <summary>
        /// Reuses the single-element join helper from UcShapeOption, applied to this view's border
        /// slider, rotate slider and line-style list.
        /// </summary>
        private void JoinPolygonElement(bool join) => UcShapeOption.JoinSingleElement(join, sliderBorderThickness, sliderRotate, lstLineStyleBox);
        /// <summary>
        /// 添加值改变事件
        /// </summary>
        public void AddValueChangeEvent()
        {
            // These handlers apply values only in multi-selection mode. Each += adds another
            // subscription, so RemoveValueChangeEvent must run first, as it does in InitData.
            this.sliderRotate.ValueChanged += this.SliderRotate_ValueChanged;
            this.sliderBorderThickness.ValueChanged += this.SliderBorderThickness_ValueChanged;
            this.lstLineStyleBox.SelectionChanged += this.LstLineStyleBox_SelectionChanged;
        }
        /// <summary>
        /// 移除属性改变事件
        /// </summary>
        public void RemoveValueChangeEvent()
        {
            //图形旋转
            this.sliderRotate.ValueChanged -= this.SliderRotate_ValueChanged;
            //图形边框
            this.sliderBorderThickness.ValueChanged -= this.SliderBorderThickness_ValueChanged;
            //图形线形
            this.lstLineStyleBox.SelectionChanged -= this.LstLineStyleBox_SelectionChanged;
        }

        /// <summary>
        /// 添加取消撤销重做事件
        /// </summary>
        public void AddHistoryChangeEvent()
        {
            //边框鼠标按下抬起
            this.sliderBorderThickness.PreviewMouseDown -= this.SliderBorderThickness_PreviewMouseDown;
            // Each handler is removed before it is added. A -= on a handler that is not attached
            // does nothing, so repeated calls leave exactly one subscription per event.
            this.sliderBorderThickness.PreviewMouseUp -= this.SliderBorderThickness_PreviewMouseUp;
            this.sliderBorderThickness.MouseWheel -= this.SliderBorderThicknessMouseWheel;
            //旋转鼠标按下抬起
            this.sliderRotate.PreviewMouseDown -= this.SliderRotate_PreviewMouseDown;
            this.sliderRotate.PreviewMouseUp -= this.SliderRotate_PreviewMouseUp;
            this.sliderRotate.MouseWheel -= this.SliderRotateMouseWheel;
            //线形鼠标按下抬起
            this.lstLineStyleBox.PreviewMouseDown -= this.LstStyleBox_PreviewMouseDown;
            this.lstLineStyleBox.PreviewMouseUp -= this.LstStyleBox_PreviewMouseUp;
            //边框鼠标按下抬起
            this.sliderBorderThickness.PreviewMouseDown += this.SliderBorderThickness_PreviewMouseDown;
            this.sliderBorderThickness.PreviewMouseUp += this.SliderBorderThickness_PreviewMouseUp;
            this.sliderBorderThickness.MouseWheel += this.SliderBorderThicknessMouseWheel;
            //旋转鼠标按下抬起
            this.sliderRotate.PreviewMouseDown += this.SliderRotate_PreviewMouseDown;
            this.sliderRotate.PreviewMouseUp += this.SliderRotate_PreviewMouseUp;
            this.sliderRotate.MouseWheel += this.SliderRotateMouseWheel;
            //线形鼠标按下抬起
            this.lstLineStyleBox.PreviewMouseDown += this.LstStyleBox_PreviewMouseDown;
            this.lstLineStyleBox.PreviewMouseUp += this.LstStyleBox_PreviewMouseUp;
        }

        /// <summary>
        /// 旋转滑动条值改变
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event.</param>
        private void SliderRotate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only items that both allow and can perform rotation are changed; the others keep
            // their angle. Every selected entry must be a DesignerItem, because the property check
            // runs on the cast result without a null test.
            foreach (ISelectable select in ServiceRegistry.Selection)
            {
                var item = select as DesignerItem;
                if (item.AllowRotate && item.CanRotateItem)
                {
                    item.SwElement.DblRotate = e.NewValue.ToDouble();
                }
            }
        }

        /// <summary>
        /// 边框滑动条事件
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e</param>
        private void SliderBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (ISelectable select in ServiceRegistry.Selection)
            {
                var item = select as DesignerItem;
                if (item != null)
                {
                    // The cast truncates toward zero, so a slider value of 2.7 sets a thickness of
                    // 2.
                    item.SwElement.IntStrokeThickness = (int)e.NewValue;
                }
            }
        }

        /// <summary>
        /// 边框滑动条左键抬起
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void SliderBorderThickness_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Pairs with the mouse-down handler below, so a thickness drag sits between
            // PolygonHistoryStarted and PolygonHistoryEnd.
            this.DesignerVM.PolygonHistoryEnd();
        }

        /// <summary>
        /// 边框滑动条按下
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void SliderBorderThickness_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DesignerVM.PolygonHistoryStarted();
        }

        /// <summary>
        /// 旋转滑动条左键抬起
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void SliderRotate_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Rotation is recorded through the item rotate/resize/move history pair, not the
            // polygon pair used for thickness and line style.
            this.DesignerVM.ItemRotateResizeMoveHistoryEnd();
        }

        /// <summary>
        /// 旋转滑动条按下
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void SliderRotate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DesignerVM.ItemRotateResizeMoveHistoryStarted();
        }



        #region 边框

        /// <summary>
        /// 边框输入框按下enter
        /// </summary>
        /// <param name="sender">sender
        /// </param>
        /// <param name="e">e
        /// </param>
        private void BorderThinessTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter only moves focus to the next control. The typed value is applied by the
            // focus-loss handler below, so Enter and clicking away follow the same path.
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }
        #endregion
        #region 边框失去焦点

        /// <summary>
        /// 边框输入框失去焦点
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void BorderThinessBoxLosFocus(object sender, RoutedEventArgs e)
        {
            this.SetPolygonBorderThiness(sender);
        }

        /// <summary>
        /// One PolygonHistoryStarted/PolygonHistoryEnd pair surrounds the whole update. A cleared
        /// box is first refilled with its Maximum: with a Maximum of 20, every selected polygon
        /// gets thickness 20. The value is applied to every selected item, whatever mode InitData
        /// chose.
        /// </summary>
        private void SetPolygonBorderThiness(object sender)
        {
            //history start
            this.DesignerVM.PolygonHistoryStarted();
            // Sender must be a MahApps NumericUpDown. Each selected item must be a DesignerItem
            // holding an SWPolygon, or the loop throws.
            var input = sender as MahApps.Metro.Controls.NumericUpDown;
            if (!input.Value.HasValue)
            {
                input.Value = input.Maximum;
            }
            foreach (ISelectable select in ServiceRegistry.Selection)
            {
                var item = select as DesignerItem;
                var swPolygon = item.SwElement as SWPolygon;
                swPolygon.IntStrokeThickness = input.Value.ToInt32();
            }

            //history end
            this.DesignerVM.PolygonHistoryEnd();
        }
        #endregion

        #region 旋转

        /// <summary>
        /// 图层角度按下enter
        /// </summary>
        /// <param name="sender">sender
        /// </param>
        /// <param name="e">e
        /// </param>
        private void RotateTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }

        private void PolygonRotateLostFocus(object sender, RoutedEventArgs e)
        {
            this.SetPolygonRotate(sender);
        }

        /// <summary>
        /// Same flow as the thickness box, but inside the rotate/resize/move history pair. An empty
        /// box is again replaced by its Maximum before it is applied.
        /// </summary>
        private void SetPolygonRotate(object sender)
        {
            //history start
            this.DesignerVM.ItemRotateResizeMoveHistoryStarted();
            var input = sender as MahApps.Metro.Controls.NumericUpDown;
            if (!input.Value.HasValue)
            {
                input.Value = input.Maximum;
            }
            foreach (ISelectable select in ServiceRegistry.Selection)
            {
                var item = select as DesignerItem;
                var swPolygon = item.SwElement as SWPolygon;
                // This path writes DblRotate on every selected polygon without the AllowRotate and
                // CanRotateItem check used by the rotate slider handler.
                swPolygon.DblRotate = input.Value.ToInt32();
            }

            //history end
            this.DesignerVM.ItemRotateResizeMoveHistoryEnd();
        }
        #endregion
        #region 线条样式
        /// <summary>
        /// 线形选择
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void LstLineStyleBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (ISelectable select in ServiceRegistry.Selection)
            {
                var item = select as DesignerItem;
                var swpolygon = item.SwElement as SWPolygon;
                // The list index is cast directly to SWDottedStyle, so the list items must stay in
                // the same order as the enum values.
                swpolygon.SwDottedStyle = (SWDottedStyle)lstLineStyleBox.SelectedIndex;
            }
        }

        /// <summary>
        /// 线形改变后，更新数据
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">moues事件.</param>
        private void LstStyleBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The mouse-down and mouse-up handlers act only when sender is a ListBox, placing a
            // click-driven style change between PolygonHistoryStarted and PolygonHistoryEnd.
            if (sender as ListBox != null)
            {
                this.DesignerVM.PolygonHistoryEnd();
            }
        }

        /// <summary>
        /// 线形改变前
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">moues事件.</param>
        private void LstStyleBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender as ListBox != null)
            {
                this.DesignerVM.PolygonHistoryStarted();
            }
        }
        #endregion

        #region 鼠标滚轮
        /// <summary>
        /// 旋转滑动条鼠标滚轮
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event.</param>
        private void SliderRotateMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the event handled stops the wheel from bubbling further, for example to a
            // scrolling parent. The helper gets the rotation history pair as its start and end
            // callbacks.
            e.Handled = true;
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, this.DesignerVM.ItemRotateResizeMoveHistoryStarted, this.DesignerVM.ItemRotateResizeMoveHistoryEnd);
        }

        /// <summary>
        /// 边框滑动条鼠标滚轮
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event.</param>
        private void SliderBorderThicknessMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            // Same wheel handling as rotation, but the polygon history pair brackets the thickness
            // change.
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, this.DesignerVM.PolygonHistoryStarted, this.DesignerVM.PolygonHistoryEnd);
        }
        #endregion

        #region 颜色选择器
        /// <summary>
        /// Each color picker maps onto three view model commands: Started when a pick begins,
        /// Changed with e.OriginalSource as the picked value, and End when the pick finishes.
        /// Border and fill use separate command sets.
        /// </summary>
        private void cpPolygonBorderColor_SelectColorStarted(object sender, RoutedEventArgs e)
        {
            this.DesignerVM.ChangePolygonBorderColorStartedCommand.Execute();
        }

        private void cpPolygonBorderColor_SelectColorChanged(object sender, RoutedEventArgs e)
        {
            this.DesignerVM.ChangePolygonBorderColorCommand.Execute(e.OriginalSource);
        }

        private void cpPolygonBorderColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            this.DesignerVM.ChangePolygonBorderColorEndCommand.Execute();
        }

        private void cpPolygonFillColor_SelectColorStarted(object sender, RoutedEventArgs e)
        {
            this.DesignerVM.ChangePolygonFillColorStartedCommand.Execute();
        }

        private void cpPolygonFillColor_SelectColorChanged(object sender, RoutedEventArgs e)
        {
            // The picked value travels in e.OriginalSource rather than in the sender control.
            this.DesignerVM.ChangePolygonFillColorCommand.Execute(e.OriginalSource);
        }

        private void cpPolygonFillColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            this.DesignerVM.ChangePolygonFillColorEndCommand.Execute();
        }
        #endregion
    }
}
