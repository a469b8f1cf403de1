/*
 * Code-behind for the circle shape option panel, which edits the border thickness, rotation, arc
 * angle, line style and border and fill colours of selected circles. InitData detaches the
 * value-changed handlers, re-attaches the mouse handlers and unjoins the controls. For one
 * selection it then hands the circle to the view model and joins the controls to it; for several
 * selections it attaches handlers that write each slider or list change to every selected item.
 * Each edit is bracketed by a pair of view-model history calls, opened on mouse down and closed on
 * mouse up, or both around a numeric box's commit. Rotation uses the move/resize/rotate pair and
 * the other edits use the circle pair.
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
    /// UcGeometryCircleOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcGeometryCircleOption : UserControl, IOptionViewMethod
    {
        /// <summary>
        /// Resolved from DataContext on every access, so it is null until a DesignerVM is set
        /// there.
        /// </summary>
        private DesignerVM DesignerVM
        {
            get { return DataContext as DesignerVM; }
        }

        public UcGeometryCircleOption()
        {
            InitializeComponent();
        }

        //初始化界面数据(当元素多选时，界面不显示数据)
        public void InitData(List<ISelectable> lstSelection)
        {
            // Detaching first means that loading values into the controls below cannot fire the
            // write-back handlers. They are re-attached only for a multiple selection.
            RemoveValueChangeEvent();
            AddHistoryChangeEvent();
            // Each call starts unjoined; only a single circle is joined again below.
            JoinGeometryCircleElement(false);
            if (lstSelection.Count == 1)
            {
                // The view model receives the circle, or null when the item's element is not an
                // SWGeometryCircle.
                var item = lstSelection[0] as DesignerItem;
                var obj = item.SwElement as SWGeometryCircle;
                DesignerVM.SetGeometryCircleOptionElement(obj);
                // The sliders (angle included) and the style list show and change the circle
                // through their GeometryCircleSwElement bindings.
                JoinGeometryCircleElement(obj != null);
            }
            else
            {
                // With zero or several items there is no single circle, so the view model's circle
                // is cleared.
                DesignerVM.SetGeometryCircleOptionElement(null);

                SetDefaultValue();
                // Only a multiple selection gets value-changed handlers, and an empty selection
                // gets neither those nor a joined circle.
                if (lstSelection.Count > 1)
                {
                    AddValueChangeEvent();
                }
            }

        }

        public void SetDefaultValue()
        {
        }

        // The angle slider has no value-change handler, so it acts on one circle only.
        private void JoinGeometryCircleElement(bool join) => UcShapeOption.JoinSingleElement(join, sliderBorderThickness, sliderRotate, sliderAngle, lineStyleListBox);

        /// <summary>
        /// Each call adds one more subscription, so it must follow RemoveValueChangeEvent, as
        /// InitData does, to avoid duplicate writes.
        /// </summary>
        public void AddValueChangeEvent()
        {
            sliderRotate.ValueChanged += SliderRotate_ValueChanged;
            sliderBorderThickness.ValueChanged += SliderBorderThickness_ValueChanged;
            lineStyleListBox.SelectionChanged += LstLineStyleBox_SelectionChanged;
        }

        public void RemoveValueChangeEvent()
        {
            sliderRotate.ValueChanged -= SliderRotate_ValueChanged;
            sliderBorderThickness.ValueChanged -= SliderBorderThickness_ValueChanged;
            lineStyleListBox.SelectionChanged -= LstLineStyleBox_SelectionChanged;
        }
        //界面改变的事件
        public void AddHistoryChangeEvent()
        {
            // The angle slider gets only mouse-button history handlers and no wheel handler,
            // unlike the thickness and rotation sliders.
            sliderBorderThickness.PreviewMouseDown -= SliderBorderThickness_PreviewMouseDown;
            sliderBorderThickness.PreviewMouseUp -= SliderBorderThickness_PreviewMouseUp;
            sliderBorderThickness.MouseWheel -= SliderBorderThicknessMouseWheel;
            sliderRotate.PreviewMouseDown -= SliderRotate_PreviewMouseDown;
            sliderRotate.PreviewMouseUp -= SliderRotate_PreviewMouseUp;
            sliderRotate.MouseWheel -= SliderRotateMouseWheel;
            lineStyleListBox.PreviewMouseDown -= LstStyleBox_PreviewMouseDown;
            lineStyleListBox.PreviewMouseUp -= LstStyleBox_PreviewMouseUp;
            sliderAngle.PreviewMouseDown -= SliderAngle_PreviewMouseDown;
            sliderAngle.PreviewMouseUp -= SliderAngle_PreviewMouseUp;
            sliderBorderThickness.PreviewMouseDown += SliderBorderThickness_PreviewMouseDown;
            sliderBorderThickness.PreviewMouseUp += SliderBorderThickness_PreviewMouseUp;
            sliderBorderThickness.MouseWheel += SliderBorderThicknessMouseWheel;
            sliderRotate.PreviewMouseDown += SliderRotate_PreviewMouseDown;
            sliderRotate.PreviewMouseUp += SliderRotate_PreviewMouseUp;
            sliderRotate.MouseWheel += SliderRotateMouseWheel;
            sliderAngle.PreviewMouseDown += SliderAngle_PreviewMouseDown;
            sliderAngle.PreviewMouseUp += SliderAngle_PreviewMouseUp;
            lineStyleListBox.PreviewMouseDown += LstStyleBox_PreviewMouseDown;
            lineStyleListBox.PreviewMouseUp += LstStyleBox_PreviewMouseUp;
        }

        /// <summary>
        /// Closes the circle history entry opened by SliderAngle_PreviewMouseDown; the two calls
        /// must stay paired.
        /// </summary>
        private void SliderAngle_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.GeometryCircleHistoryEnd();
        }

        private void SliderAngle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.GeometryCircleHistoryStarted();
        }

        /// <summary>
        /// Writes the slider value to each selected item that both allows and can rotate, so items
        /// that refuse rotation keep their angle.
        /// </summary>
        private void SliderRotate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            #region 重新修改的代码
            foreach (var item in ServiceRegistry.Selection)
            {
                var dI = item as DesignerItem;
                if (dI.AllowRotate&& dI.CanRotateItem)
                {
                    dI.SwElement.DblRotate = e.NewValue.ToDouble();
                }
            }
            #endregion
        }

        /// <summary>
        /// Casts the slider value to int, so 2.7 gives a thickness of 2. Applies it to each
        /// selected DesignerItem and skips other selection entries.
        /// </summary>
        private void SliderBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            #region 重新修改的代码
            foreach (var item in ServiceRegistry.Selection)
            {
                var dI = item as DesignerItem;
                if (dI != null)
                {
                    dI.SwElement.IntStrokeThickness = (int)e.NewValue;
                }
            }
            #endregion
        }

        private void SliderBorderThickness_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.GeometryCircleHistoryEnd();
        }

        private void SliderBorderThickness_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.GeometryCircleHistoryStarted();
        }

        /// <summary>
        /// Rotation is recorded through the move/resize/rotate history pair rather than the circle
        /// pair used by the other controls.
        /// </summary>
        private void SliderRotate_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ItemRotateResizeMoveHistoryEnd();
        }

        private void SliderRotate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ItemRotateResizeMoveHistoryStarted();
        }

        //边框粗细
        private void BorderThinessTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter does not commit the value itself; it only moves focus to the next control.
            if (e.Key == Key.Return)
            {
                MoveFocusToNext();
            }
        }
        private void BorderThinessBoxLosFocus(object sender, RoutedEventArgs e)
        {
            SetGeometryCircleBorderThiness(sender);
        }
        /// <summary>
        /// Commits a numeric box's value to every selected circle inside one circle history
        /// bracket.
        /// </summary>
        private void SetGeometryCircleBorderThiness(object sender)
        {
            DesignerVM.GeometryCircleHistoryStarted();

            //处理空字符串
            var box = sender as NumericUpDown;
            // An empty box is filled with its Maximum, so clearing the field sets the largest
            // allowed thickness.
            if (!box.Value.HasValue)
            {
                box.Value = box.Maximum;
            }
            foreach (var item in ServiceRegistry.Selection)
            {
                var elm = (item as DesignerItem).SwElement as SWGeometryCircle;
                // The value is converted to an integer before it is stored.
                elm.IntStrokeThickness = box.Value.ToInt32();
            }
            DesignerVM.GeometryCircleHistoryEnd();
        }
        //旋转 textbox num
        private void RotateTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                MoveFocusToNext();
            }
        }
        //线样式
        private void LstLineStyleBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list index is cast straight to SWDottedStyle, so the list's item order must
            // match the enum's numeric order.
            foreach (var item in ServiceRegistry.Selection)
            {
                var elm = (item as DesignerItem).SwElement as SWGeometryCircle;
                elm.SwDottedStyle = (SWDottedStyle)lineStyleListBox.SelectedIndex;
            }
        }
        private void LstStyleBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Together with the mouse-down handler, this brackets the style change made between
            // press and release in one history entry.
            if ((ListBox)sender != null)
            {
                DesignerVM.GeometryCircleHistoryEnd();
            }
        }
        private void LstStyleBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if ((ListBox)sender != null)
            {
                DesignerVM.GeometryCircleHistoryStarted();
            }
        }

        /// <summary>
        /// 属性脱离此控件时，跳转至下一属性
        /// </summary>
        private void MoveFocusToNext()
        {
            // Moves keyboard focus to the next element in tab order.
            Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
        }

        /// <summary>
        /// Follows the border-thickness pattern but sets rotation and uses the move/resize/rotate
        /// history pair. An empty box becomes its Maximum.
        /// </summary>
        private void SetGeometryCircleRotate(object sender)
        {
            DesignerVM.ItemRotateResizeMoveHistoryStarted();

            //处理空字符串
            var box = sender as NumericUpDown;
            if (!box.Value.HasValue)
            {
                box.Value = box.Maximum;
            }
            foreach (var item in ServiceRegistry.Selection)
            {
                var elm = (item as DesignerItem).SwElement as SWGeometryCircle;
                // Rotation is stored after integer conversion, so decimal degrees typed in the box
                // are not kept.
                elm.DblRotate = box.Value.ToInt32();
            }

            DesignerVM.ItemRotateResizeMoveHistoryEnd();
        }

        private void RotateTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            SetGeometryCircleRotate(sender);
        }

        private void nuAngle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                MoveFocusToNext();
            }
        }

        private void nuAngle_LostFocus(object sender, RoutedEventArgs e)
        {
            SetGeometryCircleAngle(sender);
        }

        /// <summary>
        /// Commits the angle box's value, without integer conversion, to every selected circle
        /// inside a circle history bracket. An empty box becomes its Maximum.
        /// </summary>
        private void SetGeometryCircleAngle(object sender)
        {
            DesignerVM.GeometryCircleHistoryStarted();
            var newupload = sender as NumericUpDown;
            if (newupload.Value == null)
            {
                newupload.Value = newupload.Maximum;
            }
            foreach (var item in ServiceRegistry.Selection)
            {
                var elm = (item as DesignerItem).SwElement as SWGeometryCircle;
                elm.Angle = newupload.Value.Value;
            }
            DesignerVM.GeometryCircleHistoryEnd();
        }

        private void SliderBorderThicknessMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the event handled stops the wheel event from reaching outer handlers.
            // MouseHelper receives the wheel delta and the history start and end callbacks that
            // bracket the change.
            e.Handled = true;
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, DesignerVM.GeometryCircleHistoryStarted, DesignerVM.GeometryCircleHistoryEnd);
        }
        private void SliderRotateMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            // Wheel changes to rotation use the move/resize/rotate history callbacks.
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, DesignerVM.ItemRotateResizeMoveHistoryStarted, DesignerVM.ItemRotateResizeMoveHistoryEnd);
        }

        //边框颜色
        private void cpGeometryCircleBorderColor_SelectColorStarted(object sender, RoutedEventArgs e)
        {
            // Border colour edits run three commands: started before picking, changed for each
            // picked colour with the event's source, and ended afterwards.
            DesignerVM.ChangeGeometryCircleBorderColorStartedCommand.Execute();
        }
        private void cpGeometryCircleBorderColor_SelectColorChanged(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeGeometryCircleBorderColorCommand.Execute(e.OriginalSource);
        }
        private void cpGeometryCircleBorderColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeGeometryCircleBorderColorEndCommand.Execute();
        }
        //填充颜色
        private void cpGeometryCircleFillColor_SelectColorStarted(object sender, RoutedEventArgs e)
        {
            // Fill colour follows the same started, changed and ended command sequence as the
            // border colour.
            DesignerVM.ChangeGeometryCircleFillColorStartedCommand.Execute();
        }
        private void cpGeometryCircleFillColor_SelectColorChanged(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeGeometryCircleFillColorCommand.Execute(e.OriginalSource);
        }
        private void cpGeometryCircleFillColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeGeometryCircleFillColorEndCommand.Execute();
        }
    }
}
