/*
 * Options panel for arrow lines: a color picker, a thickness slider, a numeric box and line-style
 * and arrow-style list boxes write their value onto the SwElement of every item in
 * ServiceRegistry.Selection. InitData prepares the panel for each new selection. It detaches the
 * value handlers and attaches the undo-step handlers. With one item it passes that line to
 * DesignerVM.SetLineOptionElement. With none or several it clears that element, resets thickness
 * to 1 and, for several, reattaches the value handlers. Slider, list, wheel and numeric-box edits
 * are wrapped in SWLineStartedExecuted/SWLineEndExecuted, the same pairing the color picker uses.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.UserControls.OptionViews.Interface;
using TalmeRen.Utilities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// 箭头
    /// </summary>
    public partial class UcArrowLineOption : UserControl, IOptionViewMethod
    {
        /// <summary>
        /// Null whenever DataContext is not a DesignerVM, so every handler that calls it needs the
        /// view model set as DataContext first.
        /// </summary>
        private DesignerVM DesignerVM => DataContext as DesignerVM;

        public UcArrowLineOption()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each handler pushes the new value to all selected items at once; RemoveValueChangeEvent
        /// must mirror this list exactly.
        /// </summary>
        public void AddValueChangeEvent()
        {
            cpLineColor.SelectColorChanged += CpLineColor_SelectColorChanged;
            sliderStrokeThickness.ValueChanged += SliderStrokeThickness_ValueChanged;
            lstLineStyleBox.SelectionChanged += LstLineStyleBox_SelectionChanged;
            lstArrowStyleBox.SelectionChanged += LstArrowStyleBox_SelectionChanged;
        }

        public void RemoveValueChangeEvent()
        {
            cpLineColor.SelectColorChanged -= CpLineColor_SelectColorChanged;
            sliderStrokeThickness.ValueChanged -= SliderStrokeThickness_ValueChanged;
            lstLineStyleBox.SelectionChanged -= LstLineStyleBox_SelectionChanged;
            lstArrowStyleBox.SelectionChanged -= LstArrowStyleBox_SelectionChanged;
        }

        /// <summary>
        /// Each handler is removed before it is added, so repeated InitData calls never stack
        /// duplicate subscriptions; removing a handler that is not attached does nothing.
        /// </summary>
        public void AddHistoryChangeEvent()
        {
            sliderStrokeThickness.PreviewMouseDown -= SliderStrokeThickness_PreviewMouseDown;
            lstLineStyleBox.PreviewMouseDown -= LstStyleBox_PreviewMouseDown;
            lstArrowStyleBox.PreviewMouseDown -= LstStyleBox_PreviewMouseDown;
            //开始
            sliderStrokeThickness.PreviewMouseDown += SliderStrokeThickness_PreviewMouseDown;
            lstLineStyleBox.PreviewMouseDown += LstStyleBox_PreviewMouseDown;
            lstArrowStyleBox.PreviewMouseDown += LstStyleBox_PreviewMouseDown;
            //结束
            sliderStrokeThickness.PreviewMouseUp -= SliderStrokeThickness_PreviewMouseUp;
            lstLineStyleBox.PreviewMouseUp -= LstStyleBox_PreviewMouseUp;
            lstArrowStyleBox.PreviewMouseUp -= LstStyleBox_PreviewMouseUp;

            sliderStrokeThickness.PreviewMouseUp += SliderStrokeThickness_PreviewMouseUp;
            lstLineStyleBox.PreviewMouseUp += LstStyleBox_PreviewMouseUp;
            lstArrowStyleBox.PreviewMouseUp += LstStyleBox_PreviewMouseUp;
            //滚轮
            sliderStrokeThickness.MouseWheel -= SliderThicknessMouseWheel;
            sliderStrokeThickness.MouseWheel += SliderThicknessMouseWheel;
        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="lstSelection"></param>
        public void InitData(List<ISelectable> lstSelection)
        {
            // Detaching first lets SetDefaultValue move the slider without its ValueChanged
            // writing thickness 1 onto the selected items; with exactly one item the handlers stay
            // detached after this method.
            RemoveValueChangeEvent();
            AddHistoryChangeEvent();
            if (lstSelection.Count == 1)
            {
                // Throws if the item is not a DesignerItem; a non-line element yields null here,
                // which is then passed on.
                SWLine swarrowLine = (lstSelection[0] as DesignerItem).SwElement as SWLine;
                DesignerVM.SetLineOptionElement(swarrowLine);
            }
            else
            {
                DesignerVM.SetLineOptionElement(null);
                SetDefaultValue();
                // An empty selection leaves the value handlers detached, so the controls change
                // nothing.
                if (lstSelection.Count > 1)
                {
                    AddValueChangeEvent();
                }
            }
        }


        public void SetDefaultValue()
        {
            sliderStrokeThickness.Value = 1;
        }

        private void CpLineColor_SelectColorChanged(object sender, RoutedEventArgs e)
        {
            // The chosen Color arrives in OriginalSource; the unboxing cast throws if anything
            // else is sent. ToString gives the #AARRGGBB form, e.g. opaque red becomes
            // "#FFFF0000".
            Color color = (Color)e.OriginalSource;
            foreach (ISelectable designerItem in ServiceRegistry.Selection)
            {
                (designerItem as DesignerItem).SwElement.StrStrokeColor = color.ToString();
            }
        }

        // 取色开始、结束之间的颜色改动记为一步撤销
        private void CpLineColor_SelectColorStarted(object sender, RoutedEventArgs e) => DesignerVM.SWLineStartedExecuted();

        private void CpLineColor_SelectColorEnd(object sender, RoutedEventArgs e) => DesignerVM.SWLineEndExecuted();

        private void SliderStrokeThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Thickness is stored as an integer, converted from the slider's double by the ToInt32
            // extension.
            foreach (ISelectable designerItem in ServiceRegistry.Selection)
            {
                (designerItem as DesignerItem).SwElement.IntStrokeThickness = e.NewValue.ToInt32();
            }
        }

        private void LstLineStyleBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is cast straight to the enum, so item order in the list must match the
            // enum's member order; an index of -1 becomes an unnamed enum value without an
            // exception.
            foreach (ISelectable designerItem in ServiceRegistry.Selection)
            {
                ((designerItem as DesignerItem).SwElement as SWLine).SwDottedStyle = (TalmeRen.Enumerates.SWDottedStyle)lstLineStyleBox.SelectedIndex;
            }
        }

        private void LstArrowStyleBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (ISelectable designerItem in ServiceRegistry.Selection)
            {
                ((designerItem as DesignerItem).SwElement as SWLine).SwArrowStyle = (TalmeRen.Enumerates.SWArrowStyle)lstArrowStyleBox.SelectedIndex;
            }
        }

        /// <summary>
        /// Shared by both style list boxes; this closes the undo step their PreviewMouseDown
        /// opened.
        /// </summary>
        private void LstStyleBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender as ListBox != null)
            {
                DesignerVM.SWLineEndExecuted();
            }
        }

        private void LstStyleBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender as ListBox != null)
            {
                DesignerVM.SWLineStartedExecuted();
            }
        }

        private void SliderStrokeThickness_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender as Slider != null)
            {
                DesignerVM.SWLineStartedExecuted();
            }
        }

        private void SliderStrokeThickness_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender as Slider != null)
            {
                DesignerVM.SWLineEndExecuted();
            }
        }

        /// <summary>
        /// Enter moves focus on, which raises LostFocus and so commits the value through
        /// SetLineThickness.
        /// </summary>
        private void NumericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }

        private void NumericUpDown_LostFocus(object sender, RoutedEventArgs e)
        {
            SetLineThickness(sender);
        }

        private void SetLineThickness(object sender)
        {
            // The whole update sits between one start/end pair, so it forms a single undo step.
            DesignerVM.SWLineStartedExecuted();
            MahApps.Metro.Controls.NumericUpDown numUpDown = sender as MahApps.Metro.Controls.NumericUpDown;
            double? value = numUpDown.Value;
            // An emptied box is refilled with its Maximum, and that maximum is then applied as the
            // thickness.
            if (!value.HasValue)
            {
                numUpDown.Value = numUpDown.Maximum;
            }
            foreach (ISelectable designerItem in ServiceRegistry.Selection)
            {
                ((designerItem as DesignerItem).SwElement as SWLine).IntStrokeThickness = numUpDown.Value.ToInt32();
            }
            DesignerVM.SWLineEndExecuted();
        }

        private void SliderThicknessMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the event handled stops the wheel from bubbling to a scrolling parent while
            // the slider moves; MouseHelper receives the start and end callbacks to wrap the
            // change.
            e.Handled = true;
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, DesignerVM.SWLineStartedExecuted, DesignerVM.SWLineEndExecuted);
        }

    }
}
