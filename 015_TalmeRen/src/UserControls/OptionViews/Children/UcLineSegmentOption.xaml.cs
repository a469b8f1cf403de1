/*
 * Backs the options panel for a line segment. InitData asks the DesignerVM in DataContext to load
 * the current line-segment values. When a numeric box is left empty, its lost-focus handler fills
 * it from the paired slider. Mouse-wheel and color-picker events are forwarded to the view model's
 * start and end commands. The value-change, history and default-value methods of IOptionView do
 * nothing here.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.UserControls.OptionViews.Interface;
using TalmeRen.Utilities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcLineSegmentOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcLineSegmentOption : UserControl, IOptionView
    {
        public UcLineSegmentOption()
        {

            InitializeComponent();
        }

        /// <summary>
        /// The selection list is not used, and the cast to DesignerVM is dereferenced directly, so
        /// a different DataContext throws NullReferenceException.
        /// </summary>
        public void InitData(List<ISelectable> lstSelection)
        {
            (this.DataContext as DesignerVM).InitialLineSegmentOptionValue();
        }

        public void AddValueChangeEvent()
        {
        }

        public void RemoveValueChangeEvent()
        {
        }

        public void AddHistoryChangeEvent()
        {
        }

        public void SetDefaultValue()
        {
        }

        private void NudBorderThickness_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // A cleared box has a null Value, so on leaving it the slider's current value is
            // copied back and the box never stays empty.
            if (!nudBorderThickness.Value.HasValue)
            {
                nudBorderThickness.Value = sliderStrokeThickness.Value;
            }
        }

        private void NudLineLength_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (!nudLineLength.Value.HasValue)
            {
                nudLineLength.Value = sliderLineLength.Value;
            }
        }

        private void SliderStrokeThickness_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the event handled before anything else stops the wheel event from being
            // routed on to parent elements.
            e.Handled = true;

            if (this.DataContext is DesignerVM)
            {
                // The Execute methods of the start and end commands are passed as delegates, so
                // MouseHelper can call them around the slider change it makes for e.Delta.
                MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, (this.DataContext as DesignerVM).LineSegmentChangeBorderThicknessStartCommand.Execute, (this.DataContext as DesignerVM).LineSegmentChangeBorderThicknessEndCommand.Execute);
            }
            else
            {
                // With no DesignerVM the slider still reacts to the wheel, but no view-model
                // commands are passed.
                MouseHelper.SliderMouseWheel(sender as Slider, e.Delta);
            }
        }

        private void SliderLineLength_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            if (this.DataContext is DesignerVM)
            {
                MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, (this.DataContext as DesignerVM).LineSegmentChangeLineLengthStartCommand.Execute, (this.DataContext as DesignerVM).LineSegmentChangeLineLengthEndCommand.Execute);
            }
            else
            {
                MouseHelper.SliderMouseWheel(sender as Slider, e.Delta);
            }
        }

        /// <summary>
        /// Only the end of a fill-color pick is forwarded, through a direct cast that throws if
        /// DataContext is not a DesignerVM.
        /// </summary>
        private void CpFillColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            (this.DataContext as DesignerVM).LineSegmentSelectedFillColorEndCommand.Execute();
        }

        /// <summary>
        /// Border-color picks are bracketed: this start command runs when picking begins, and the
        /// matching end command runs in the handler below.
        /// </summary>
        private void CpBorderColor_SelectColorStarted(object sender, RoutedEventArgs e)
        {
            (this.DataContext as DesignerVM).LineSegmentChangeBorderColorStartCommand.Execute();
        }

        private void CpBorderColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            (this.DataContext as DesignerVM).LineSegmentChangeBorderColorEndCommand.Execute();
        }
    }
}
