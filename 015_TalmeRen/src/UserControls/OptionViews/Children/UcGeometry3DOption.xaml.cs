/*
 * Shows the option panel for selected 3D geometry and forwards edits to DesignerVM commands.
 * InitData only resets the view model's 3D option values. The IOptionViewMethod members are empty.
 * The slider wheel handlers give MouseHelper the Execute methods of matching start and end
 * commands, while the color-picker and expand-pack handlers each call a single command. Every
 * handler that calls a command requires DataContext to be a DesignerVM.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.Utilities;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using TalmeRen.UserControls.OptionViews.Interface;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// Interaction logic for Ucgeometry3DOption.xaml
    /// </summary>
    public partial class UcGeometry3DOption : UserControl, IOptionViewMethod, IOptionView
    {
        public UcGeometry3DOption()
        {
            InitializeComponent();
        }

        public void InitData(List<ISelectable> lstSelection)
        {
            DesignerVM designerVM = this.DataContext as DesignerVM;
            // DataContext must be a DesignerVM here, since the result of the cast is used without
            // a check.
            designerVM.ResetGeometry3DOptionValue();
        }

        /// <summary>
        /// This and the next three interface members are empty, so no events are attached and no
        /// defaults are set.
        /// </summary>
        public void AddHistoryChangeEvent()
        {
        }

        public void AddValueChangeEvent()
        {
        }

        public void RemoveValueChangeEvent()
        {
        }

        public void SetDefaultValue()
        {
        }

        private void SliderStrokeThickness_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Marking the event handled stops the wheel event from routing on to ancestor
            // elements.
            e.Handled = true;
            if (this.DataContext is DesignerVM)
            {
                // The Execute methods of the start and end commands are passed as delegates
                // alongside the wheel delta.
                MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, (this.DataContext as DesignerVM).G3DChangeBorderThicknessStartCommand.Execute, (this.DataContext as DesignerVM).G3DChangeBorderThicknessEndCommand.Execute);
            }
            else
            {
                // Without a view model, null is passed for both delegates, so no command is given
                // to MouseHelper.
                MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, null, null);
            }
        }

        private void SliderTopRadius_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            e.Handled = true;
            if (this.DataContext is DesignerVM)
            {
                MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, (this.DataContext as DesignerVM).G3DSetFrustumRadiusStartCommand.Execute, (this.DataContext as DesignerVM).G3DSetFrustumRadiusEndCommand.Execute);
            }
            else
            {
                MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, null, null);
            }
        }

        /// <summary>
        /// Runs the end command once the fill-color choice has finished.
        /// </summary>
        private void CpFillColor_SelectColorEnd(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as DesignerVM).G3DSelectedFillColorEndCommand.Execute();
        }

        /// <summary>
        /// The border-color start and end handlers pair up around one color selection.
        /// </summary>
        private void CpBorderColor_SelectColorStarted(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as DesignerVM).G3DChangeBorderColorStartCommand.Execute();
        }

        private void CpBorderColor_SelectColorEnd(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as DesignerVM).G3DChangeBorderColorEndCommand.Execute();
        }

        /// <summary>
        /// Losing focus on the numeric box and releasing the mouse on the slider both run the same
        /// expand-pack command.
        /// </summary>
        private void NudExpandPackTimeSpan_OnLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as DesignerVM).G3DExpandPackByTimespanCommand.Execute();
        }

        private void SliderExpandPackTimeSpan_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as DesignerVM).G3DExpandPackByTimespanCommand.Execute();
        }
    }
}
