/*
 * Edits the current designer page's background: it switches between solid, gradient and image
 * kinds, and adjusts the gradient angle, stop offsets and colours. Most handlers are attached on
 * Loaded and removed on Unloaded, including a page-selection subscription that reloads the panel
 * through InitData. Slider drags and wheel steps share operaterParam: the start of a gesture
 * stores a cloned snapshot of the old background, and the end compares it with the live
 * background, adding a history entry only if the edited value changed. Other edits run inside
 * DesignerVM.AddChangeBackgroundHistory, and then DesignerPage.InitBackground rebuilds the
 * rendered brush.
 */
using MahApps.Metro.Controls;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity.Pages.Background;
using TalmeRen.ExMessageBox;
using TalmeRen.Enumerates;
using TalmeRen.UserControls.OptionViews.Interface;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcPageOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcPageOption : UserControl, IOptionView
    {
        /// <summary>
        /// 操作栈参数对象
        /// </summary>
        private PageBackgroundOperaterParam operaterParam;

        public UcPageOption()
        {
            InitializeComponent();
            // Subscriptions are paired across Loaded and Unloaded rather than made here, so each
            // load adds handlers that the matching unload removes, and repeated loads do not stack
            // duplicates.
            this.Loaded += UcPageOption_Loaded;
            this.Unloaded += UcPageOption_Unloaded;
        }

        /// <summary>
        /// 卸载事件
        /// </summary>
        private void UcPageOption_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes every handler added in the Loaded handler, in the same set, so the shared
            // view models keep no reference to an unloaded panel.
            GradientSlider.RangeSelectionChanged -= GradientSlider_RangeSelectionChanged;
            GradientSlider.LowerThumbDragStarted -= GradientSlider_ThumbDragStarted;
            GradientSlider.LowerThumbDragDelta -= GradientSlider_ThumbDragDelta;
            GradientSlider.LowerThumbDragCompleted -= GradientSlider_ThumbDragCompleted;
            GradientSlider.UpperThumbDragStarted -= GradientSlider_ThumbDragStarted;
            GradientSlider.UpperThumbDragDelta -= GradientSlider_ThumbDragDelta;
            GradientSlider.UpperThumbDragCompleted -= GradientSlider_ThumbDragCompleted;
            GradientPicker.SelectColorEnd -= GradientPicker_SelectColorEnd;
            AngleSlider.PreviewMouseDown -= AngleSlider_PreviewMouseDown;
            AngleSlider.PreviewMouseUp -= AngleSlider_PreviewMouseUp;
            AngleSlider.ValueChanged -= AngleSlider_ValueChanged;
            AngleSlider.MouseWheel -= AngleSlider_MouseWheel;
            tbBrush.PreviewMouseUp -= TbBrush_PreviewMouseUp;
            tbGradientBrush.PreviewMouseUp -= TbGradientBrush_PreviewMouseUp;
            tbImageBrush.PreviewMouseUp -= TbImageBrush_PreviewMouseUp;
            // The window's Closed handler may already have cleared the registry.
            if (ServiceRegistry.DocumentVM != null)
            {
                ServiceRegistry.DocumentVM.PageControllerVM.SelectionChanged -= PageControllerVM_SelectionChanged;
            }
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        private void UcPageOption_Loaded(object sender, RoutedEventArgs e)
        {
            ServiceRegistry.DesignerVM.InitPageData();
            // The handlers below are attached only after InitData, so any slider change that
            // InitData causes during this load does not run them.
            InitData();
            GradientSlider.RangeSelectionChanged += GradientSlider_RangeSelectionChanged;
            GradientSlider.LowerThumbDragStarted += GradientSlider_ThumbDragStarted;
            GradientSlider.LowerThumbDragDelta += GradientSlider_ThumbDragDelta;
            GradientSlider.LowerThumbDragCompleted += GradientSlider_ThumbDragCompleted;
            GradientSlider.UpperThumbDragStarted += GradientSlider_ThumbDragStarted;
            GradientSlider.UpperThumbDragDelta += GradientSlider_ThumbDragDelta;
            GradientSlider.UpperThumbDragCompleted += GradientSlider_ThumbDragCompleted;
            GradientPicker.SelectColorEnd += GradientPicker_SelectColorEnd;
            AngleSlider.PreviewMouseDown += AngleSlider_PreviewMouseDown;
            AngleSlider.PreviewMouseUp += AngleSlider_PreviewMouseUp;
            AngleSlider.ValueChanged += AngleSlider_ValueChanged;
            AngleSlider.MouseWheel += AngleSlider_MouseWheel;
            tbBrush.PreviewMouseUp += TbBrush_PreviewMouseUp;
            tbGradientBrush.PreviewMouseUp += TbGradientBrush_PreviewMouseUp;
            tbImageBrush.PreviewMouseUp += TbImageBrush_PreviewMouseUp;
            // PageControllerVM belongs to the shared document view model and can outlive this
            // control, which is why the Unloaded handler removes this subscription.
            ServiceRegistry.DocumentVM.PageControllerVM.SelectionChanged += PageControllerVM_SelectionChanged;
        }

        /// <summary>
        /// 渐变角度滑块preview鼠标按下
        /// </summary>
        private void AngleSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a pending history entry with the page Guid and a cloned background, so later
            // edits to the live background do not alter the snapshot.
            operaterParam = new PageBackgroundOperaterParam();
            operaterParam.ID = ServiceRegistry.DesignerPage.SwPage.Guid;
            operaterParam.OldBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
        }

        /// <summary>
        /// 渐变角度滑块preview鼠标抬起
        /// </summary>
        private void AngleSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Returns when no snapshot is pending, either because none was taken or because the
            // last comparison found no change and cleared it.
            if (operaterParam == null)
            {
                return;
            }
            // Only the angle is compared: for example, old 45 and new 45 clears the entry, while
            // old 45 and new 90 clones the new background and records the old/new pair.
            var oldGradient = operaterParam.OldBackground as SWGradientBrushBackground;
            var newGradient = ServiceRegistry.DesignerPage.SwPage.SwBackground as SWGradientBrushBackground;
            if (oldGradient.Angle != newGradient.Angle)
            {
                operaterParam.NewBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
                ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
            }
            else
            {
                operaterParam = null;
            }
        }

        /// <summary>
        /// 渐变角度值变化事件
        /// </summary>
        private void AngleSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Gives a live preview by setting the rotation on the already rendered brush instead
            // of rebuilding it. The angle comes from DesignerVM.GradientBackground, not from
            // e.NewValue. Radial brushes, and linear brushes without a RotateTransform, are left
            // untouched.
            if (ServiceRegistry.DesignerPage.BackgroundBrush is LinearGradientBrush)
            {
                var linearGradient = ServiceRegistry.DesignerPage.BackgroundBrush as LinearGradientBrush;
                if (linearGradient.RelativeTransform is RotateTransform)
                {
                    (linearGradient.RelativeTransform as RotateTransform).Angle = ServiceRegistry.DesignerVM.GradientBackground.Angle;
                }
            }
        }

        /// <summary>
        /// 渐变角度滑块鼠标滚轮
        /// </summary>
        private void AngleSlider_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks the wheel event as handled so it does not bubble on to a parent. The first
            // action takes the snapshot and the second compares angles and records or discards it,
            // the same as the mouse down/up pair.
            e.Handled = true;
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta,
                new Action(() =>
                {
                    operaterParam = new PageBackgroundOperaterParam();
                    operaterParam.ID = ServiceRegistry.DesignerPage.SwPage.Guid;
                    operaterParam.OldBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
                }),
                new Action(() =>
                {
                    var oldGradient = operaterParam.OldBackground as SWGradientBrushBackground;
                    var newGradient = ServiceRegistry.DesignerPage.SwPage.SwBackground as SWGradientBrushBackground;
                    if (oldGradient.Angle != newGradient.Angle)
                    {
                        operaterParam.NewBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
                        ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
                    }
                    else
                    {
                        operaterParam = null;
                    }
                }));
        }

        /// <summary>
        /// 纯色颜色选择事件
        /// </summary>
        private void PageBackgroundPicker_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            // Forwards the picked colour, carried in e.OriginalSource, to the view model command.
            // Unlike the gradient picker, this handler is not subscribed in the Loaded handler.
            ServiceRegistry.DesignerVM.ChangePageBackgroundByColorCommand.Execute(e.OriginalSource);
        }

        /// <summary>
        /// 渐变颜色选择事件
        /// </summary>
        private void GradientPicker_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            // The whole colour change runs inside AddChangeBackgroundHistory. The colour goes to
            // EndColor only when the right thumb is selected; otherwise it goes to StartColor.
            // InitBackground then rebuilds the brush with the new colour.
            ServiceRegistry.DesignerVM.AddChangeBackgroundHistory(() =>
            {
                var color = GradientPicker.SelectedColor;
                if (GradientSlider.RightSelectedThumb.IsSelected)
                {
                    ServiceRegistry.DesignerVM.GradientBackground.EndColor = color;
                }
                else
                {
                    ServiceRegistry.DesignerVM.GradientBackground.StartColor = color;
                }
                ServiceRegistry.DesignerPage.InitBackground();
            });
        }

        /// <summary>
        /// 渐变滑块开始拖拽动作
        /// </summary>
        private void GradientSlider_ThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // The lower and upper thumbs share this handler, so one snapshot covers a drag of
            // either stop.
            operaterParam = new PageBackgroundOperaterParam();
            operaterParam.ID = ServiceRegistry.DesignerPage.SwPage.Guid;
            operaterParam.OldBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
        }

        /// <summary>
        /// 渐变滑块结束拖拽动作
        /// </summary>
        private void GradientSlider_ThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Both offsets are compared because either thumb may have moved. For example, a start
            // offset of 0.2 becoming 0.35 with the end unchanged still records history.
            var oldGradient = operaterParam.OldBackground as SWGradientBrushBackground;
            var newGradient = ServiceRegistry.DesignerPage.SwPage.SwBackground as SWGradientBrushBackground;
            if (oldGradient.StartOffset != newGradient.StartOffset ||
                oldGradient.EndOffset != newGradient.EndOffset)
            {
                operaterParam.NewBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
                ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
            }
            else
            {
                operaterParam = null;
            }
        }

        /// <summary>
        /// 渐变滑块拖拽动作
        /// </summary>
        private void GradientSlider_ThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            // During a drag, offsets are written straight into the rendered brush's stops for live
            // feedback. The brush type that is read follows GradientType: Line reads a
            // LinearGradientBrush and Circle reads a RadialGradientBrush.
            GradientStopCollection gradientStops = null;
            switch (ServiceRegistry.DesignerVM.GradientBackground.GradientType)
            {
                case SWGradientType.Line:
                    if (ServiceRegistry.DesignerPage.BackgroundBrush is LinearGradientBrush)
                    {
                        gradientStops = (ServiceRegistry.DesignerPage.BackgroundBrush as LinearGradientBrush).GradientStops;
                    }
                    break;
                case SWGradientType.Circle:
                    if (ServiceRegistry.DesignerPage.BackgroundBrush is RadialGradientBrush)
                    {
                        gradientStops = (ServiceRegistry.DesignerPage.BackgroundBrush as RadialGradientBrush).GradientStops;
                    }
                    break;
            }
            // The stop at index 0 takes StartOffset and the stop at index 1 takes EndOffset, so
            // the rendered brush must carry at least these two stops in that order.
            gradientStops[0].Offset = ServiceRegistry.DesignerVM.GradientBackground.StartOffset;
            gradientStops[1].Offset = ServiceRegistry.DesignerVM.GradientBackground.EndOffset;
        }

        /// <summary>
        /// 角度输入框回车事件
        /// </summary>
        private void AngleTextBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Enter moves focus to the next element, so the box loses focus before the
                // background is rebuilt.
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
                ServiceRegistry.DesignerPage.InitBackground();
            }
        }

        /// <summary>
        /// 角度输入框失去焦点事件
        /// </summary>
        private void AngleTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            ServiceRegistry.DesignerVM.AddChangeBackgroundHistory(() =>
            {
                // The sender must be a NumericUpDown. An emptied box gives a null Value, which is
                // replaced by the control's Maximum both in the control and in the angle used. For
                // example, with a Maximum of 360, clearing the box sets the angle to 360.
                var control = sender as NumericUpDown;
                var angle = control.Value;
                if (angle == null)
                {
                    control.Value = control.Maximum;
                    angle = control.Maximum;
                }
                ServiceRegistry.DesignerVM.GradientBackground.Angle = angle.Value.ToInt32();
                ServiceRegistry.DesignerPage.InitBackground();
            });
        }

        /// <summary>
        /// 渐变滑块选择变化事件
        /// </summary>
        private void GradientSlider_RangeSelectionChanged(object sender, RangeSelectionChangedEventArgs e)
        {
            // Loads the selected thumb's colour into CurrentPageColor: the left thumb gives
            // StartColor, and anything else gives EndColor.
            if (GradientSlider.LeftSelectedThumb.IsSelected)
            {
                ServiceRegistry.DesignerVM.CurrentPageColor = ServiceRegistry.DesignerVM.GradientBackground.StartColor;
            }
            else
            {
                ServiceRegistry.DesignerVM.CurrentPageColor = ServiceRegistry.DesignerVM.GradientBackground.EndColor;
            }
        }

        /// <summary>
        /// 纯色标签鼠标抬起事件
        /// </summary>
        void TbBrush_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Switches only when the page is not already solid. The change swaps in the view
            // model's stored BrushBackground and parses its StrSourceOrKey as a colour string for
            // CurrentPageColor.
            if (ServiceRegistry.DesignerPage.SwPage.SwBackground.SwBackgroundType != SWBackgroundType.BrushBackground)
            {
                ServiceRegistry.DesignerVM.AddChangeBackgroundHistory(() =>
                {
                    ServiceRegistry.DesignerPage.SwPage.SwBackground = ServiceRegistry.DesignerVM.BrushBackground;
                    ServiceRegistry.DesignerVM.BackgroundType = SWBackgroundType.BrushBackground;
                    ServiceRegistry.DesignerVM.CurrentPageColor = (Color)ColorConverter.ConvertFromString(ServiceRegistry.DesignerVM.BrushBackground.StrSourceOrKey);
                });
            }
            // Runs whether or not a switch happened, so clicking the active tab still re-renders
            // the page.
            ServiceRegistry.DesignerPage.InitBackground();
        }

        /// <summary>
        /// 渐变标签鼠标抬起事件
        /// </summary>
        private void TbGradientBrush_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Switches only when the page is not already a gradient, and then swaps in the view
            // model's stored GradientBackground.
            if (ServiceRegistry.DesignerPage.SwPage.SwBackground.SwBackgroundType != SWBackgroundType.GradientBackground)
            {
                ServiceRegistry.DesignerVM.AddChangeBackgroundHistory(() =>
                {
                    ServiceRegistry.DesignerPage.SwPage.SwBackground = ServiceRegistry.DesignerVM.GradientBackground;
                    ServiceRegistry.DesignerVM.BackgroundType = SWBackgroundType.GradientBackground;
                    // The left thumb can be null, so it is checked before use. Selecting it keeps
                    // the picker in step with CurrentPageColor being set to StartColor on the next
                    // line.
                    if (GradientSlider.LeftSelectedThumb != null)
                    {
                        GradientSlider.LeftSelectedThumb.IsSelected = true;
                    }
                    ServiceRegistry.DesignerVM.CurrentPageColor = ServiceRegistry.DesignerVM.GradientBackground.StartColor;
                });
            }
            ServiceRegistry.DesignerPage.InitBackground();
        }

        /// <summary>
        /// 图片标签鼠标抬起事件
        /// </summary>
        private void TbImageBrush_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Switches only if the stored image background has a non-empty source; otherwise
            // nothing is recorded and the page is just re-rendered. Unlike the other two tabs,
            // this does not check the page's current type first.
            if (ServiceRegistry.DesignerVM.ImageBackground != null && !string.IsNullOrEmpty(ServiceRegistry.DesignerVM.ImageBackground.StrSourceOrKey))
            {
                ServiceRegistry.DesignerVM.AddChangeBackgroundHistory(() =>
                {
                    ServiceRegistry.DesignerPage.SwPage.SwBackground = ServiceRegistry.DesignerVM.ImageBackground;
                    // The type is read from the image background itself, because it may be either
                    // ImageBackground or UrlBackground.
                    ServiceRegistry.DesignerVM.BackgroundType = ServiceRegistry.DesignerVM.ImageBackground.SwBackgroundType;
                });
            }
            ServiceRegistry.DesignerPage.InitBackground();
            // Read after InitBackground so that it holds the freshly built brush.
            ServiceRegistry.DesignerVM.CurrentImageBackground = ServiceRegistry.DesignerPage.BackgroundBrush;
        }

        /// <summary>
        /// 选择页面改变事件
        /// </summary>
        private void PageControllerVM_SelectionChanged(PageVM page)
        {
            // The page argument is not used: InitData reads ServiceRegistry.DesignerPage, so that
            // must already point at the new selection when this event fires.
            InitData();
        }

        /// <summary>
        /// 初始化面板数据
        /// </summary>
        public void InitData()
        {
            try
            {
                // Copies the page's background into DesignerVM according to its type, and
                // re-initialises the two kinds that are not active through the view model's Init
                // methods.
                var swBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground;
                ServiceRegistry.DesignerVM.BackgroundType = swBackground.SwBackgroundType;
                switch (ServiceRegistry.DesignerVM.BackgroundType)
                {
                    case SWBackgroundType.ImageBackground:
                    case SWBackgroundType.UrlBackground:
                        // If the stored object is not an SWImageBackground, it is replaced on the
                        // page by a new one that copies the type and StrSourceOrKey. This lets the
                        // cast below succeed, and the page keeps the converted object from then
                        // on.
                        if (!(swBackground is SWImageBackground))
                        {
                            var imageBackground = new SWImageBackground();
                            imageBackground.SwBackgroundType = swBackground.SwBackgroundType;
                            imageBackground.StrSourceOrKey = swBackground.StrSourceOrKey;
                            ServiceRegistry.DesignerPage.SwPage.SwBackground = imageBackground;
                            swBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground;
                        }
                        ServiceRegistry.DesignerVM.ImageBackground = swBackground as SWImageBackground;
                        ServiceRegistry.DesignerVM.CurrentImageBackground = ServiceRegistry.DesignerPage.BackgroundBrush;
                        ServiceRegistry.DesignerVM.InitBrushBackground();
                        ServiceRegistry.DesignerVM.InitGradientBackground();
                        break;
                    case SWBackgroundType.BrushBackground:
                        // The same conversion as for images, here ensuring the page holds an
                        // SWBrushBackground before it is cast.
                        if (!(swBackground is SWBrushBackground))
                        {
                            var brushBackground = new SWBrushBackground();
                            brushBackground.SwBackgroundType = swBackground.SwBackgroundType;
                            brushBackground.StrSourceOrKey = swBackground.StrSourceOrKey;
                            ServiceRegistry.DesignerPage.SwPage.SwBackground = brushBackground;
                            swBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground;
                        }
                        ServiceRegistry.DesignerVM.BrushBackground = swBackground as SWBrushBackground;
                        // StrSourceOrKey is parsed as a colour string; text that cannot be parsed
                        // throws, and the catch below reports it.
                        ServiceRegistry.DesignerVM.CurrentPageColor = (Color)ColorConverter.ConvertFromString(ServiceRegistry.DesignerVM.BrushBackground.StrSourceOrKey);
                        ServiceRegistry.DesignerVM.InitImageBackground();
                        ServiceRegistry.DesignerVM.InitGradientBackground();
                        break;
                    case SWBackgroundType.GradientBackground:
                        // Unlike the other cases, there is no conversion here, so the page's
                        // background object itself becomes the view model's gradient.
                        ServiceRegistry.DesignerVM.GradientBackground = swBackground as SWGradientBrushBackground;
                        // The left thumb is marked selected so that it matches CurrentPageColor
                        // being set to StartColor.
                        ServiceRegistry.DesignerVM.IsLeftGradientThumbSelected = true;
                        ServiceRegistry.DesignerVM.CurrentPageColor = ServiceRegistry.DesignerVM.GradientBackground.StartColor;
                        ServiceRegistry.DesignerVM.InitImageBackground();
                        ServiceRegistry.DesignerVM.InitBrushBackground();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown as an error dialog containing the full exception text. The
                // view model keeps whatever was assigned before the failure.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 初始化面板数据
        /// </summary>
        public void InitData(List<ISelectable> lstSelection)
        {
        }

    }
}
