/*
 * Text-formatting panel that forwards font, size, colour, line-spacing and format-brush choices to
 * DesignerVM commands. InitData only asks the view model to set up its text options. The other
 * IOptionViewMethod members are empty because no handlers here are attached or detached per
 * selection.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.UserControls.OptionViews.Interface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcTextFormatOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcTextFormatOption : UserControl, IOptionViewMethod
    {
        /// <summary>
        /// Every handler dereferences this, so the DataContext must be a DesignerVM.
        /// </summary>
        private DesignerVM DesignerVM { get { return this.DataContext as DesignerVM; } }

        public UcTextFormatOption()
        {
            InitializeComponent();
        }

        private void btnArtBoxOpen(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;

            // A height of exactly 174 is taken as the open state, so this plays the close
            // storyboard; any other height plays the open one. The tooltip is switched to name
            // what the next click will do.
            if (lstArtBox.Height == 174)
            {
                (this.Resources["lstArtBoxClose"] as System.Windows.Media.Animation.Storyboard).Begin();
                b.ToolTip = "展开";
            }
            else
            {
                (this.Resources["lstArtBoxOpen"] as System.Windows.Media.Animation.Storyboard).Begin();
                b.ToolTip = "收起";
            }

        }

        /// <summary>
        /// 当字体框打开时强制其宽度等于ComboBox
        /// </summary>
        private void fontFamily_DropDownOpened(object sender, EventArgs e)
        {
            // The popup grid is looked up by name in the ComboBox template. If the template has
            // none, the width is left alone.
            object ob = this.fontFamily.Template.FindName("PopupGrid", this.fontFamily);
            if (ob != null)
            {
                var pop = ob as Grid;
                if (pop.Width != this.fontFamily.Width)
                {
                    pop.Width = this.fontFamily.Width;
                }
            }
        }

        /// <summary>
        /// Values the view model fills in from the selected text come back here too; the commands
        /// ignore them while it does so.
        /// </summary>
        private void fontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DesignerVM.FontFamilyCommand.Execute(fontFamily.SelectedItem as string);
        }

        private void fontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue that is not a double reaches the command as null.
            DesignerVM.FontSizeCommand.Execute(fontSize.SelectedValue as double?);
        }

        private void cpForeground_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeTextForegroundCommand.Execute(e.OriginalSource);
        }

        private void cpFontBackground_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeTextBackgroundCommand.Execute(e.OriginalSource);
        }

        /// <summary>
        /// Only a pick from the open list sets the spacing; the index the view model moves to
        /// follow the text is not applied back to it.
        /// </summary>
        private void comboLineSpace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboLineSpace.IsDropDownOpen)
            {
                // If the selected item is not a ComboBoxItem, the command receives null.
                DesignerVM.ChangeLineSpaceCommand.Execute((comboLineSpace.SelectedItem as ComboBoxItem)?.Content);
            }
        }

        /// <summary>
        /// 长按格式刷
        /// </summary>
        private void formatBrushButton_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double click runs both branches in turn. The first press (ClickCount 1) starts the
            // one-shot brush and the second (ClickCount 2) starts the long brush, each setting its
            // own foreground brush.
            if (e.ClickCount == 1)
            {
                DesignerVM.FormattingBrushCommand.Execute();
                formatBrushButton.Foreground = (Application.Current.FindResource("C22_Brush") as SolidColorBrush);
            }
            if (e.ClickCount == 2)
            {
                DesignerVM.LongFormattingBrushCommand.Execute();
                formatBrushButton.Foreground = (Application.Current.FindResource("C1_Brush") as SolidColorBrush);
            }
        }

        #region IOptionViewMethod 成员

        public void AddValueChangeEvent()
        {

        }

        public void RemoveValueChangeEvent()
        {

        }

        public void AddHistoryChangeEvent()
        {
        }

        public void InitData(List<ISelectable> lstSelection)
        {
            // Unlike the shape panel, the selection list is not used; the view model reads the
            // text options itself.
            DesignerVM.InitialTextOptionVM();
        }

        public void SetDefaultValue()
        {

        }

        #endregion
    }
}
