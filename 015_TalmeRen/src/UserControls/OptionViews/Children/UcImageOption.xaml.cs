/*
 * Backs the image options panel, which applies rotation, border thickness, inversion and frame
 * style to the designer selection. InitData takes the current selection and hands a single image
 * (or null) to the DesignerVM. It then loads the sliders and lists from the first selected item.
 * Slider drags, wheel turns and number-box edits write their values to the items in
 * ServiceRegistry.Selection, bracketed by the view model's history start/end calls so that one
 * gesture becomes one undo step. Inversion changes are recorded as a batch of
 * SetInvertedOperaterParam entries. Frame-style changes run inside the view model's frame
 * start/end commands.
 */
using MahApps.Metro.Controls;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.Extension;
using TalmeRen.UserControls.OptionViews.Interface;
using TalmeRen.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcImageOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcImageOption : UserControl, IOptionViewMethod, IOptionView
    {
        /// <summary>
        /// Selection passed to the last InitData call; SetDefaultValue reads its first item as the
        /// reference for every control.
        /// </summary>
        private List<ISelectable> lstSelection;
        /// <summary>
        /// Null when the DataContext is some other type; the handlers below call members on it
        /// without checking.
        /// </summary>
        private DesignerVM DesignerVM { get { return DataContext as DesignerVM; } }
        public UcImageOption()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Live handlers that push slider values into every selected item; InitData attaches them
        /// only when several items are selected.
        /// </summary>
        public void AddValueChangeEvent()
        {
            sliderRotate.ValueChanged += new RoutedPropertyChangedEventHandler<double>(SliderRotate_ValueChanged);
            sliderBorderThickness.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(SliderBorderThickness_ValueChanged);
        }
        public void RemoveValueChangeEvent()
        {
            // Removing with a freshly created delegate works because delegates compare equal on
            // target and method, so this detaches the handlers added by AddValueChangeEvent.
            sliderRotate.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(SliderRotate_ValueChanged);
            sliderBorderThickness.ValueChanged -= new System.Windows.RoutedPropertyChangedEventHandler<double>(SliderBorderThickness_ValueChanged);
        }
        public void AddHistoryChangeEvent()
        {
            // Each handler is removed before it is added, so repeated InitData calls leave one
            // subscription per event instead of stacking duplicates that would open several
            // history steps per click.
            sliderRotate.PreviewMouseDown -= new MouseButtonEventHandler(SliderRotate_PreviewMouseDown);
            sliderRotate.PreviewMouseUp -= new MouseButtonEventHandler(SliderRotate_PreviewMouseUp);

            sliderRotate.PreviewMouseDown += new MouseButtonEventHandler(SliderRotate_PreviewMouseDown);
            sliderRotate.PreviewMouseUp += new MouseButtonEventHandler(SliderRotate_PreviewMouseUp);

            sliderRotate.MouseWheel -= new MouseWheelEventHandler(SliderRotateMouseWheel);
            sliderRotate.MouseWheel += new MouseWheelEventHandler(SliderRotateMouseWheel);

            lstImageFrameBox.PreviewMouseDown -= new MouseButtonEventHandler(lstImageFrameBox_PreviewMouseDown);
            lstImageFrameBox.PreviewMouseUp -= new MouseButtonEventHandler(lstImageFrameBox_PreviewMouseUp);

            lstImageFrameBox.PreviewMouseDown += new MouseButtonEventHandler(lstImageFrameBox_PreviewMouseDown);
            lstImageFrameBox.PreviewMouseUp += new MouseButtonEventHandler(lstImageFrameBox_PreviewMouseUp);

            sliderBorderThickness.PreviewMouseDown -= new MouseButtonEventHandler(SliderBorderThickness_PreviewMouseDown);
            sliderBorderThickness.PreviewMouseUp -= new MouseButtonEventHandler(SliderBorderThickness_PreviewMouseUp);

            sliderBorderThickness.PreviewMouseDown += new MouseButtonEventHandler(SliderBorderThickness_PreviewMouseDown);
            sliderBorderThickness.PreviewMouseUp += new MouseButtonEventHandler(SliderBorderThickness_PreviewMouseUp);
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="lstSelection">选中集合</param>
        public void InitData(List<ISelectable> lstSelection)
        {
            this.lstSelection = lstSelection;
            // Detached first so that setting slider values below does not write them back into the
            // selection.
            RemoveValueChangeEvent();
            AddHistoryChangeEvent();
            if (lstSelection.Count == 1)
            {
                // The rotate and thickness sliders show and change this image through their
                // ImageSwElement bindings (null for several items, so the bindings then rest).
                var ti = (lstSelection[0] as DesignerItem).SwElement as SWImage;
                DesignerVM.SetImageOptionElement(ti);
                if (ti != null)
                {
                    // The frame style's enum value doubles as the list index.
                    lstImageFrameBox.SelectedIndex = (int)ti.SwImageFrameStyle;
                    // The inversion list is offset by one from InvertedType: enum value n selects
                    // row n - 1.
                    lsbSubject.SelectedIndex = (int)ti.EnumInvertedType - 1;
                }
            }
            else
            {
                // Zero or several items: there is no single bound element, so the controls are
                // filled by SetDefaultValue from the first item.
                DesignerVM.SetImageOptionElement(null);
                SetDefaultValue();
                if (lstSelection.Count > 1)
                {
                    // With several items, only these handlers carry slider moves to all of them.
                    AddValueChangeEvent();
                }
            }
        }
        /// <summary>
        /// 设置默认值
        /// </summary>
        public void SetDefaultValue()
        {
            // A mixed selection shows rotation 0 rather than any one item's angle.
            sliderRotate.Value = 0;
            lstImageFrameBox.SelectedIndex = (int)((lstSelection[0] as DesignerItem).SwElement as SWImage).SwImageFrameStyle;
            DesignerVM.CurrentImageBorderColor = (lstSelection[0] as DesignerItem).SwElement.StrStrokeColor;
            sliderBorderThickness.Value = (lstSelection[0] as DesignerItem).SwElement.IntStrokeThickness;
            SWImage ti = (lstSelection[0] as DesignerItem).SwElement as SWImage;
            if (ti != null)
            {
                var type = ti.EnumInvertedType;
                if (type == InvertedType.None)
                {
                    // None has no row in the list, so nothing is shown selected.
                    lsbSubject.SelectedIndex = -1;
                    return;
                }
                // A row is shown only if every selected item is an image with the same type; for
                // example, types A, A, B give -1 at the third item.
                for (int i = 1; i < lstSelection.Count; i++)
                {
                    var tii = (lstSelection[i] as DesignerItem).SwElement as SWImage;
                    if (tii == null)
                    {
                        lsbSubject.SelectedIndex = -1;
                        return;
                    }
                    if (type != tii.EnumInvertedType)
                    {
                        lsbSubject.SelectedIndex = -1;
                        return;
                    }
                    type = tii.EnumInvertedType;
                }
                lsbSubject.SelectedIndex = (int)ti.EnumInvertedType - 1;
            }
        }

        private void SliderRotate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Writes the angle to each selected item whose AllowRotate and CanRotateItem are both
            // true; the other items keep their angle.
            foreach (var item in ServiceRegistry.Selection)
            {
                DesignerItem di = item as DesignerItem;
                if (di.AllowRotate && di.CanRotateItem)
                    di.SwElement.DblRotate = e.NewValue.ToDouble();
            }
        }

        private void SliderRotate_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag: it clears the InOperation flag set on mouse down and closes the
            // history step opened there. It then has each image item re-apply its inversion
            // through ReferInverted.
            foreach (var item in ServiceRegistry.Selection.OfType<ImageItem>().ToList()) item.InOperation = false;
            DesignerVM.ItemRotateResizeMoveHistoryEnd();
            ReferInverted();
        }

        private void SliderRotate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens one history step for the whole drag; PreviewMouseUp closes it.
            foreach (var item in ServiceRegistry.Selection.OfType<ImageItem>().ToList()) item.InOperation = true;
            DesignerVM.ItemRotateResizeMoveHistoryStarted();
        }
        private void RotateTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Return moves focus to the next control; ReferInverted then runs on every key press,
            // not only on Return.
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
            ReferInverted();
        }
        /// <summary>
        /// Commits the number box as one history step. An empty box is filled with its Maximum, and
        /// only ImageItem selections get the value, converted with ToInt32.
        /// </summary>
        private void SetImageRotate(object sender)
        {
            DesignerVM.ItemRotateResizeMoveHistoryStarted();
            NumericUpDown ctrl = sender as NumericUpDown;
            if (!ctrl.Value.HasValue)
            {
                ctrl.Value = ctrl.Maximum;
            }
            foreach (var item in ServiceRegistry.Selection)
            {
                if (item is ImageItem)
                {
                    ((item as DesignerItem).SwElement as SWImage).DblRotate = ctrl.Value.ToInt32();
                }
            }
            DesignerVM.ItemRotateResizeMoveHistoryEnd();
        }
        private void ImageRotateLosFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            SetImageRotate(sender);
        }
        /// <summary>
        /// 为滑块添加鼠标滚轮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderRotateMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marked handled so the wheel turn does not also bubble to parent controls.
            // MouseHelper receives the history callbacks so that each wheel step is bracketed as
            // an undo step.
            e.Handled = true;
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, DesignerVM.ItemRotateResizeMoveHistoryStarted, DesignerVM.ItemRotateResizeMoveHistoryEnd);
        }

        /// <summary>
        /// Row last applied by LsbSubject_MouseUp; a click on that same row is ignored until the
        /// selection moves elsewhere.
        /// </summary>
        private int lastSelIndex = -1;
        private void LsbSubject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For example, after row 2 is applied, a change to any other index resets this to -1,
            // so clicking row 2 again applies it anew.
            if (lastSelIndex != lsbSubject.SelectedIndex)
            {
                lastSelIndex = -1;
            }
        }
        private void LsbSubject_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Applied on mouse up rather than on SelectionChanged, so index changes made in code
            // (InitData, SetDefaultValue) do not alter items or history.
            if (ServiceRegistry.WinBase == null || ServiceRegistry.Selection == null) return;
            if (lsbSubject.SelectedIndex < 0 || lastSelIndex == lsbSubject.SelectedIndex) return;
            lastSelIndex = lsbSubject.SelectedIndex;
            var lstSelection = ServiceRegistry.Selection.OfType<ImageItem>().ToList();
            List<OperaterParamBase> historyList = new List<OperaterParamBase>();
            // Each image gets one history entry with its old and new type; the entries go to
            // AddHistory together, so one undo restores them all.
            foreach (var item in lstSelection)
            {
                var historyTool = new SetInvertedOperaterParam();
                var ti = item.SwElement as SWImage;
                historyTool.ID = item.ID;
                historyTool.OldType = ti.EnumInvertedType;
                if (ti != null)
                {
                    // Row index + 1 gives the enum value, the reverse of the mapping in InitData.
                    ti.EnumInvertedType = (InvertedType)(lsbSubject.SelectedIndex + 1);
                    historyTool.NewType = ti.EnumInvertedType;
                    historyList.Add(historyTool);
                }
                // Each item re-applies its inversion after the type change.
                item.ReferInverted();
            }
            if (historyList.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(historyList);
            }
        }
        private void ReferInverted()
        {
            // Re-applies inversion on every selected image item without changing types or history.
            if (ServiceRegistry.WinBase == null || ServiceRegistry.Selection == null) return;
            var lstSelection = ServiceRegistry.Selection.OfType<ImageItem>().ToList();
            foreach (var item in lstSelection)
            {
                item.ReferInverted();
            }
        }

        private void NoneInvertedClick(object sender, RoutedEventArgs e)
        {
            if (ServiceRegistry.WinBase == null || ServiceRegistry.Selection == null) return;
            // Same batch-history pattern as LsbSubject_MouseUp, but it sets every image to
            // InvertedType.None.
            var lstSelection = ServiceRegistry.Selection.OfType<ImageItem>().ToList();
            List<OperaterParamBase> historyList = new List<OperaterParamBase>();
            foreach (var item in lstSelection)
            {
                var historyTool = new SetInvertedOperaterParam();
                var ti = item.SwElement as SWImage;
                historyTool.ID = item.ID;
                historyTool.OldType = ti.EnumInvertedType;
                if (ti != null)
                {
                    ti.EnumInvertedType = InvertedType.None;
                    historyTool.NewType = ti.EnumInvertedType;
                    historyList.Add(historyTool);
                }
                item.ReferInverted();
            }
            // None has no row, so the list is cleared to match.
            lsbSubject.SelectedIndex = -1;
            if (historyList.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(historyList);
            }
        }

        private void BorderThinessTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Return moves focus onward; this handler does not set the thickness itself.
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }
        /// <summary>
        /// 输入框失去焦点后设置对象边框粗细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BorderThinessBoxLosFocus(object sender, RoutedEventArgs e)
        {
            SetImageBorderThiness(sender);
        }
        /// <summary>
        /// 设置图片边框粗细
        /// </summary>
        /// <param name="sender"></param>
        private void SetImageBorderThiness(object sender)
        {
            // The edit forms one image history step. An empty box is filled with its Maximum, and
            // the value goes to every selected item, not only images.
            DesignerVM.ImageHistoryStarted();
            NumericUpDown ctrl = sender as NumericUpDown;
            if (!ctrl.Value.HasValue)
            {
                ctrl.Value = ctrl.Maximum;
            }
            foreach (var item in ServiceRegistry.Selection)
            {
                (item as DesignerItem).SwElement.IntStrokeThickness = ctrl.Value.ToInt32();
            }
            DesignerVM.ImageHistoryEnd();
        }

        /// <summary>
        /// Truncated by the cast, e.g. 2.7 becomes 2.
        /// </summary>
        private void SliderBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (var item in ServiceRegistry.Selection)
            {
                (item as DesignerItem).SwElement.IntStrokeThickness = (int)e.NewValue;
            }
        }
        private void SliderBorderThickness_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the history step on press; the release handler closes it, so a drag is one
            // undo step.
            DesignerVM.ImageHistoryStarted();
        }

        private void SliderBorderThickness_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ImageHistoryEnd();
        }


        //查看是否添加相框
        private void LstImageFrameBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guarded because the event can arrive before SettingGrid is assigned; index 0 is the
            // no-frame entry, which hides the border settings.
            if (SettingGrid != null)
            {
                if (lstImageFrameBox.SelectedIndex == 0)
                {
                    SettingGrid.Visibility = Visibility.Collapsed;          //隐藏边框设置
                }
                else
                {
                    SettingGrid.Visibility = Visibility.Visible;            //显示边框设置
                }
            }
        }

        private void CpImageFrameColor_SelectColorStarted(object sender, RoutedEventArgs e)
        {
            // The colour picker's start, change and end map to the view model's frame commands;
            // the change passes the picked source along.
            DesignerVM.ChangeImageFrameStartedCommand.Execute();
        }

        private void CpImageFrameColor_SelectColorChanged(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeImageFrameCommand.Execute(e.OriginalSource);
        }

        private void CpImageFrameColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeImageFrameEndCommand.Execute();
        }

        private void lstImageFrameBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the frame history step that PreviewMouseUp closes with
            // ChangeImageFrameEndCommand.
            DesignerVM.ChangeImageFrameStartedCommand.Execute();
        }

        private void lstImageFrameBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            foreach (var item in ServiceRegistry.Selection.OfType<ImageItem>())
            {
                var ti = item.SwElement as SWImage;
                // The style is parsed from the clicked entry's Tag text, e.g. Tag "WhiteRound"
                // becomes SWImageFrameStyle.WhiteRound.
                ti.SwImageFrameStyle = (lstImageFrameBox.SelectedItem as Image).Tag.ToString().StringToEnum<SWImageFrameStyle>();
                string borderColor = "Transparent";
                // White styles give a "White" border, black styles "Black", and None or any
                // unlisted style "Transparent". The view model gets the same colour, so the picker
                // shows it.
                switch (ti.SwImageFrameStyle)
                {
                    case SWImageFrameStyle.None:
                        borderColor = "Transparent";
                        break;
                    case SWImageFrameStyle.WhiteAngle:
                    case SWImageFrameStyle.WhiteRound:
                    case SWImageFrameStyle.WhiteRectangle:
                        borderColor = "White";
                        break;
                    case SWImageFrameStyle.BlackAngle:
                    case SWImageFrameStyle.BlackRound:
                        borderColor = "Black";
                        break;
                }
                DesignerVM.CurrentImageBorderColor = borderColor;
                ti.StrStrokeColor = borderColor;
            }
            DesignerVM.ChangeImageFrameEndCommand.Execute();
            // Repeats the settings visibility rule here, then closes the frame popup once the
            // choice is applied.
            if (lstImageFrameBox.SelectedIndex == 0)
            {
                SettingGrid.Visibility = Visibility.Collapsed;          //隐藏边框设置
            }
            else
            {
                SettingGrid.Visibility = Visibility.Visible;            //显示边框设置
            }
            FramePopup.IsOpen = false;
        }
    }
}
