/*
 * Drives the designer's common options panel for the current selection: shadow colour, blur
 * radius, direction, opacity and depth, element opacity, and whether the alignment, layer-order,
 * grouping, flip and table-size controls are enabled. InitData runs for each new selection. It
 * detaches the value handlers, sets DesignerVM flags and control states from the selected item
 * types and lock states, and re-attaches the slider value handlers only when several items are
 * selected; a single item is edited through bindings to the element given to
 * SetCommonOptionElement. Edits from sliders, numeric boxes, the colour picker and the preset
 * shadow buttons go to every DesignerItem in ServiceRegistry.Selection. Each edit is wrapped in a
 * start and end call on DesignerVM (ShadowEffect… or OpacityLayerLockHistory…), so a drag, a wheel
 * step or a committed entry is bracketed as one change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Effects;

using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.ViewModels.Core;

using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.UserControls.OptionViews.Interface;
using TalmeRen.Utilities;

namespace TalmeRen.UserControls.OptionViews.Children
{
    public partial class UcCommonOption : UserControl, IOptionViewMethod
    {
        public UcCommonOption()
        {
            this.InitializeComponent();
        }

        #region property
        /// <summary>
        /// Null when DataContext is not a DesignerVM. Every member below dereferences it without a
        /// check, so the DataContext must be a DesignerVM before InitData or any handler runs.
        /// </summary>
        private DesignerVM DesignerVM
        {
            get
            {
                return DataContext as DesignerVM;
            }
        }
        #endregion

        #region API
        /// <summary>
        /// Does not remove handlers before adding them, so calling it twice would run each handler
        /// twice per change. InitData always calls RemoveValueChangeEvent first and adds them back
        /// only at its end.
        /// </summary>
        public void AddValueChangeEvent()
        {
            cpShadowEffect.SelectColorChanged += CpShadowEffect_ColorChangedEvent;
            sliderShadowBlurRadius.ValueChanged += SliderShadowBlurRadius_ValueChanged;
            sliderShadowDirection.ValueChanged += SliderShadowDirection_ValueChanged;
            sliderShadowOpacity.ValueChanged += SliderShadowOpacity_ValueChanged;
            sliderShadowDepth.ValueChanged += SliderShadowDepth_ValueChanged;

            sliderOpacity.ValueChanged += SliderOpacity_ValueChanged;
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so this is safe to call in any
        /// state. It keeps programmatic slider and picker updates, such as SetDefaultValue, from
        /// being written to the selected elements.
        /// </summary>
        public void RemoveValueChangeEvent()
        {
            cpShadowEffect.SelectColorChanged -= CpShadowEffect_ColorChangedEvent;
            sliderShadowBlurRadius.ValueChanged -= SliderShadowBlurRadius_ValueChanged;
            sliderShadowDirection.ValueChanged -= SliderShadowDirection_ValueChanged;
            sliderShadowOpacity.ValueChanged -= SliderShadowOpacity_ValueChanged;
            sliderShadowDepth.ValueChanged -= SliderShadowDepth_ValueChanged;

            sliderOpacity.ValueChanged -= SliderOpacity_ValueChanged;
        }

        /// <summary>
        /// Each handler is removed before it is added. InitData calls this on every selection
        /// change, and the removal keeps exactly one subscription per slider instead of one more
        /// each time.
        /// </summary>
        public void AddHistoryChangeEvent()
        {
            sliderShadowBlurRadius.PreviewMouseDown -= SliderValueOld_PreviewMouseDown;
            sliderShadowDirection.PreviewMouseDown -= SliderValueOld_PreviewMouseDown;
            sliderShadowOpacity.PreviewMouseDown -= SliderValueOld_PreviewMouseDown;
            sliderShadowDepth.PreviewMouseDown -= SliderValueOld_PreviewMouseDown;
            sliderOpacity.PreviewMouseDown -= SliderValueOld_PreviewMouseDown;

            sliderShadowBlurRadius.PreviewMouseUp -= SliderValueNew_PreviewMouseUp;
            sliderShadowDirection.PreviewMouseUp -= SliderValueNew_PreviewMouseUp;
            sliderShadowOpacity.PreviewMouseUp -= SliderValueNew_PreviewMouseUp;
            sliderShadowDepth.PreviewMouseUp -= SliderValueNew_PreviewMouseUp;
            sliderOpacity.PreviewMouseUp -= SliderValueNew_PreviewMouseUp;

            sliderShadowBlurRadius.MouseWheel -= SliderMouseWheel;
            sliderShadowDirection.MouseWheel -= SliderMouseWheel;
            sliderShadowOpacity.MouseWheel -= SliderMouseWheel;
            sliderShadowDepth.MouseWheel -= SliderMouseWheel;
            sliderOpacity.MouseWheel -= SliderMouseWheel;

            sliderShadowBlurRadius.PreviewMouseDown += SliderValueOld_PreviewMouseDown;
            sliderShadowDirection.PreviewMouseDown += SliderValueOld_PreviewMouseDown;
            sliderShadowOpacity.PreviewMouseDown += SliderValueOld_PreviewMouseDown;
            sliderShadowDepth.PreviewMouseDown += SliderValueOld_PreviewMouseDown;
            sliderOpacity.PreviewMouseDown += SliderValueOld_PreviewMouseDown;

            sliderShadowBlurRadius.PreviewMouseUp += SliderValueNew_PreviewMouseUp;
            sliderShadowDirection.PreviewMouseUp += SliderValueNew_PreviewMouseUp;
            sliderShadowOpacity.PreviewMouseUp += SliderValueNew_PreviewMouseUp;
            sliderShadowDepth.PreviewMouseUp += SliderValueNew_PreviewMouseUp;
            sliderOpacity.PreviewMouseUp += SliderValueNew_PreviewMouseUp;

            sliderShadowBlurRadius.MouseWheel += SliderMouseWheel;
            sliderShadowDirection.MouseWheel += SliderMouseWheel;
            sliderShadowOpacity.MouseWheel += SliderMouseWheel;
            sliderShadowDepth.MouseWheel += SliderMouseWheel;
            sliderOpacity.MouseWheel += SliderMouseWheel;           
        }

        /// <summary>
        /// Order matters here: handlers are detached first, then the view model and controls are
        /// updated, and value handlers come back last. This way the control updates made for the
        /// new selection are never written back into the elements.
        /// </summary>
        public void InitData(List<ISelectable> lstSelection)
        {
            RemoveValueChangeEvent();
            // Always detached so that only a single-item selection attaches it again, and then
            // only once.
            cpShadowEffect.SelectColorChanged -= CpShadowEffect_ShowStateChanged;
            AddHistoryChangeEvent();

            // One GameItem anywhere in the selection clears both operation flags, whatever the
            // lock states are.
            if (lstSelection.Any(p => p is GameItem))
            {
                DesignerVM.CanOperateUnderLockSate = false;
                DesignerVM.IsCanOperate = false;
            }
            else
            {
                // Example: two items, one locked and one not, gives All false and so true. Two
                // locked items give false. An empty list also gives false, because All is true on
                // an empty list.
                DesignerVM.CanOperateUnderLockSate = lstSelection.All(p => (p as DesignerItem).SwElement.IsLock) ? false : true;
                DesignerVM.IsCanOperate = true;
            }

            // True if at least one item is rotatable, unlocked and allows rotation. A single
            // locked item among rotatable ones does not block the others.
            DesignerVM.BlCanRotateItemState = lstSelection.Exists(p => (p as DesignerItem).CanRotateItem && (!(p as DesignerItem).SwElement.IsLock) && (p as DesignerItem).AllowRotate);
            if (lstSelection.Count == 1)
            {
                // The sliders and the shadow colour picker show and change this element through
                // their FirstSwElement bindings; the picker's colour only has to show or hide the
                // shadow settings here.
                SWElement element = (lstSelection[0] as DesignerItem).SwElement;
                DesignerVM.SetCommonOptionElement(element);
                cpShadowEffect.SelectColorChanged += CpShadowEffect_ShowStateChanged;
            }
            else
            {
                // With no single element the bindings have nothing to show. The controls are reset
                // by hand while the value handlers are still detached, so the reset values are not
                // applied to the selection.
                DesignerVM.SetCommonOptionElement(null);
                SetDefaultValue();
            }

            //透明度选中的不是外挂文本， 外挂图表 恐龙表  希沃表 随堂批注笔记框 锁定以及继续锁定 
            //这个选项不能进行设置
            if (lstSelection.All(p => !(p is ExternalFormulaItem) && !(p is ExternalChemistryItem) && !(p is EnTableItem) && !(p is ChsTableItem) && !(p is NodeRemarkItem)))
            {
                // Dimming to 0.4 marks the panels as unavailable alongside IsEnabled. An empty
                // selection takes this branch, because All is true on an empty list.
                plOpacity.IsEnabled = true;
                plOpacity.Opacity = 1;
                plShadow.IsEnabled = true;
                plShadow.Opacity = 1;
            }
            else
            {
                plOpacity.IsEnabled = false;
                plOpacity.Opacity = 0.4;
                plShadow.IsEnabled = false;
                plShadow.Opacity = 0.4;
            }

            // 田字格：显示行列设置，并填入第一个田字格的行列
            var chsTable = lstSelection.Count > 0 && lstSelection.All(p => p is ChsTableItem) ? (lstSelection[0] as DesignerItem).SwElement as SWChsTable : null;
            ucChsTableCount.Visibility = chsTable != null ? Visibility.Visible : Visibility.Collapsed;
            // Shows the first table's row and column counts only, even when several tables with
            // different sizes are selected.
            if (chsTable != null) ucChsTableCount.SetColumnAndRow(chsTable.IntRow, chsTable.IntColumn);

            // Counts only unlocked top-level items (ParentID == Guid.Empty). Locked items and
            // items inside a group are left out of the count.
            var itemCount = lstSelection.OfType<DesignerItem>().Where(item => item.SwElement.IsLock == false && item.ParentID == Guid.Empty).Count();
            if (itemCount == 2)
            {
                // Exactly two counted items disable splCenter. Any other count, including 0, 1 or
                // 3, enables it.
                splCenter.IsEnabled = false;
            }
            else
            {
                splCenter.IsEnabled = true;
            }

            //形状 随堂批注图片 没有被锁住  是第一层级  项可以复制的情况下才
            if (lstSelection.All(p => (p is ShapeItem || p is CustomShapeItem || p is ArrowLineItem || p is ImageItem)
                 && (p as DesignerItem).ParentID == Guid.Empty && (p as DesignerItem).CanCopy && !(p as DesignerItem).SwElement.IsLock))
            {
                // Also reached for an empty selection, because All is true on an empty list.
                btnHorizontalImage.IsEnabled = true;
                btnVerticalImage.IsEnabled = true;
            }
            else
            {
                btnHorizontalImage.IsEnabled = false;
                btnVerticalImage.IsEnabled = false;
            }

            InitLockItem(lstSelection);

            // Slider handlers are re-attached only for a multi-item selection. With one item they
            // stay detached, and the bindings to FirstSwElement (null for several items) carry
            // the slider moves instead.
            if (lstSelection.Count > 1) AddValueChangeEvent();
        }

        /// <summary>
        /// Non-DesignerItem entries are skipped. The loop stops at the first unlocked item, so one
        /// unlocked item is enough to enable every button below. An empty selection leaves
        /// allSelectIsLock true and disables them all.
        /// </summary>
        private void InitLockItem(List<ISelectable> lstSelection)
        {
            bool allSelectIsLock = true;
            foreach (var select in lstSelection)
            {
                var item = select as DesignerItem;
                if (item == null)
                {
                    continue;
                }

                if (!item.SwElement.IsLock)
                {
                    allSelectIsLock = false;
                    break;
                }

            }

            btnAlignTop.IsEnabled = !allSelectIsLock;
            btnAlignBottom.IsEnabled = !allSelectIsLock;
            btnAlignLeft.IsEnabled = !allSelectIsLock;
            btnAlignRight.IsEnabled = !allSelectIsLock;
            btnAlignVerticalMiddle.IsEnabled = !allSelectIsLock;
            btnAlignHorizontalMiddle.IsEnabled = !allSelectIsLock;

            btnBringForward.IsEnabled = !allSelectIsLock;
            btnBringToFront.IsEnabled = !allSelectIsLock;
            btnSendToBackward.IsEnabled = !allSelectIsLock;
            btnSendBackward.IsEnabled = !allSelectIsLock;

            btnGroup.IsEnabled = !allSelectIsLock;
            btnUnGroup.IsEnabled = !allSelectIsLock;
        }

        /// <summary>
        /// Setting a value raises ValueChanged when the value differs, and an attached handler
        /// would write it to every selected element. InitData calls this only while those handlers
        /// are detached.
        /// </summary>
        public void SetDefaultValue()
        {
            cpShadowEffect.SelectedColor = Colors.Transparent;
            sliderShadowDirection.Value = 0;
            sliderShadowOpacity.Value = 0;
            sliderShadowBlurRadius.Value = 0;
            sliderShadowDepth.Value = 0;
            sliderOpacity.Value = 1;
        }

        //透明度
        private void SliderOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips writes raised before the control has loaded, for example when initial values
            // are applied during InitializeComponent.
            if (this.IsLoaded)
            {
                foreach (var selection in ServiceRegistry.Selection)
                {
                    (selection as DesignerItem).SwElement.DblOpacity = e.NewValue.ToDouble();
                }
            }
        }

        //阴影深度
        private void SliderShadowDepth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The shadow sliders are attached only for a multi-item selection, so this loop
            // applies one value to every selected element at once.
            foreach (var selection in ServiceRegistry.Selection)
            {
                (selection as DesignerItem).SwElement.IntShadowDepth = e.NewValue.ToInt32();
            }
        }

        //透明度
        private void SliderShadowOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (var selection in ServiceRegistry.Selection)
            {
                (selection as DesignerItem).SwElement.DblShadowOpacity = e.NewValue.ToDouble();
            }
        }

        //方向
        private void SliderShadowDirection_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (var selection in ServiceRegistry.Selection)
            {
                (selection as DesignerItem).SwElement.IntShadowDirection = e.NewValue.ToInt32();
            }
        }

        //模糊度 柔化
        private void SliderShadowBlurRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (var selection in ServiceRegistry.Selection)
            {
                (selection as DesignerItem).SwElement.IntShadowBlurRadius = e.NewValue.ToInt32();
            }
        }

        //自定义取色器
        private void CpShadowEffect_ColorChangedEvent(object sender, RoutedEventArgs e)
        {
            // The picker passes the new Color as the event's OriginalSource. Transparent stands
            // for no shadow: it hides the settings and clears BlHasEffect on every item.
            var color = (Color)e.OriginalSource;
            if (color != Colors.Transparent)
            {
                DesignerVM.ShowShadowEffectSetting = Visibility.Visible;
            }
            else
            {
                DesignerVM.ShowShadowEffectSetting = Visibility.Collapsed;
            }

            foreach (var selection in ServiceRegistry.Selection)
            {
                var tempItem = selection as DesignerItem;
                tempItem.SwElement.BlHasEffect = color != Colors.Transparent;//制作题库需求 无效果时时
                // Color.ToString() gives the #AARRGGBB hex form, which is stored as the element's
                // shadow colour.
                tempItem.SwElement.StrShadowColor = color.ToString();
            }
        }

        // 单个元素：颜色经绑定写入 StrShadowColor（其中也置 BlHasEffect），这里只显示或隐藏阴影设置
        private void CpShadowEffect_ShowStateChanged(object sender, RoutedEventArgs e) => DesignerVM.ShadowEffectShowStateExecuted(e.OriginalSource);

        // 取色开始、结束之间的阴影颜色改动记为一步撤销
        private void CpShadowEffect_SelectColorStarted(object sender, RoutedEventArgs e) => DesignerVM.ShadowEffectStartedExecuted();

        private void CpShadowEffect_SelectColorEnd(object sender, RoutedEventArgs e) => DesignerVM.ShadowEffectEndExecuted();

        //伪取色器阴影颜色
        private void BtnLightShadowEffect_ColorChangedEvent(object sender, RoutedEventArgs e)
        {
            // Start and end wrap the whole preset change, so applying it to every selected item is
            // bracketed as one change.
            DesignerVM.ShadowEffectStartedExecuted();
            var button = sender as Button;
            // A preset button carries its shadow as a DropShadowEffect on its content. A button
            // whose content has no such effect takes the else branch and sets the shadow colour to
            // transparent.
            if (button != null && button.Content is FrameworkElement && (button.Content as FrameworkElement).Effect is DropShadowEffect)
            {
                var dropshadowEffect = (button.Content as FrameworkElement).Effect as DropShadowEffect;
                DesignerVM.ShowShadowEffectSetting = Visibility.Visible;

                foreach (var selection in ServiceRegistry.Selection)
                {
                    var tempItem = selection as DesignerItem;
                    // An item that already has a shadow keeps its own blur, direction, opacity and
                    // depth; only the colour changes.
                    if (tempItem.SwElement.BlHasEffect)
                    {
                        tempItem.SwElement.StrShadowColor = dropshadowEffect.Color.ToString();
                    }
                    else
                    {
                        tempItem.SwElement.BlHasEffect = true;
                        tempItem.SwElement.StrShadowColor = dropshadowEffect.Color.ToString();
                        // An item without a shadow gets a full preset: the preset's colour,
                        // direction and depth, plus blur 100 and opacity 0.5.
                        tempItem.SwElement.IntShadowBlurRadius = 100;
                        // The cast truncates, for example a preset direction of 315.7 is stored as
                        // 315.
                        tempItem.SwElement.IntShadowDirection = (int)dropshadowEffect.Direction;
                        tempItem.SwElement.DblShadowOpacity = 0.5;
                        tempItem.SwElement.IntShadowDepth = (int)dropshadowEffect.ShadowDepth;
                    }
                }
            }
            else
            {
                // Sets the colour to transparent on every item and hides the shadow settings.
                DesignerVM.ShowShadowEffectSetting = Visibility.Collapsed;
                foreach (var selection in ServiceRegistry.Selection)
                {
                    var tempItem = selection as DesignerItem;
                    tempItem.SwElement.BlHasEffect = true;
                    tempItem.SwElement.StrShadowColor = Colors.Transparent.ToString();
                }
            }

            DesignerVM.ShadowEffectEndExecuted();
        }
        #endregion

        #region event
        /// <summary>
        /// Mouse down on a slider opens the change that the matching mouse up in
        /// SliderValueNew_PreviewMouseUp closes. The value changes written during the drag fall
        /// between the two calls.
        /// </summary>
        private void SliderValueOld_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var tempSlider = (Slider)sender;
            if (tempSlider != null)
            {
                // Sliders are told apart by Name. Only the opacity slider uses the opacity history
                // calls, and all four shadow sliders share the shadow-effect calls.
                if (tempSlider.Name == sliderOpacity.Name)
                {
                    // The opacity start call receives the selected items as a list of
                    // DesignerItem. Each selection entry is cast directly, so a non-DesignerItem
                    // entry would throw here.
                    var lstHistoryItem = new List<DesignerItem>();
                    foreach (var selectItem in ServiceRegistry.Selection)
                    {
                        lstHistoryItem.Add((DesignerItem)selectItem);
                    }
                    DesignerVM.OpacityLayerLockHistoryStarted(lstHistoryItem);
                }
                else
                {
                    DesignerVM.ShadowEffectStartedExecuted();
                }
            }
        }

        /// <summary>
        /// Must pick the same branch as the mouse-down handler so each start call gets its matching
        /// end call.
        /// </summary>
        private void SliderValueNew_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var tempSlider = (Slider)sender;
            if (tempSlider != null)
            {
                if (tempSlider.Name == sliderOpacity.Name)
                {
                    DesignerVM.OpacityLayerLockHistoryEnd();
                }
                else
                {
                    DesignerVM.ShadowEffectEndExecuted();
                }
            }
        }


        /// <summary>
        /// Moving focus onward makes the numeric box lose focus. Its LostFocus handler then applies
        /// the typed value, so Enter works as a commit.
        /// </summary>
        private void KeyDownSetting(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }

        /// <summary>
        /// A box left empty (Value null) is set to its Maximum before use. For example, with
        /// Maximum 100 a cleared box applies 100.
        /// </summary>
        private MahApps.Metro.Controls.NumericUpDown NumericUpDownSetting(object sender)
        {
            var numericUpDown = sender as MahApps.Metro.Controls.NumericUpDown;
            if (numericUpDown.Value == null)
            {
                numericUpDown.Value = numericUpDown.Maximum;
            }

            return numericUpDown;
        }

        #region shadow
        private void ShadowNumericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            KeyDownSetting(e);
        }

        //阴影
        private void ShadowNumericUpDown_LostFocus(object sender, RoutedEventArgs e)
        {
            SetShadowOption(sender);
        }

        private void SetShadowOption(object sender)
        {
            // Opened before the box is read and closed after the loop, so one typed value applied
            // to many items is bracketed as one change.
            DesignerVM.ShadowEffectStartedExecuted();
            var numericUpDown = NumericUpDownSetting(sender);
            foreach (var selection in ServiceRegistry.Selection)
            {
                var tempItem = selection as DesignerItem;
                // Dispatches on the box's Name. A name matching no case changes nothing, but the
                // start and end calls still run.
                switch (numericUpDown.Name)
                {
                    case "NumericUpDownShadowDirection":
                        tempItem.SwElement.IntShadowDirection = numericUpDown.Value.ToInt32();
                        break;
                    case "NumericUpDownShadowOpacity":
                        tempItem.SwElement.DblShadowOpacity = numericUpDown.Value.ToDouble();
                        break;
                    case "NumericUpDownShadowBlurRadius":
                        tempItem.SwElement.IntShadowBlurRadius = numericUpDown.Value.ToInt32();
                        break;
                    case "NumericUpDownShadowDepth":
                        tempItem.SwElement.IntShadowDepth = numericUpDown.Value.ToInt32();
                        break;
                }
            }

            DesignerVM.ShadowEffectEndExecuted();
        }
        #endregion

        #region opacity
        private void OpacityNumericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            KeyDownSetting(e);
        }

        private void OpacityNumericUpDown_LostFocus(object sender, RoutedEventArgs e)
        {
            SetOpacity(sender);
        }

        private void SetOpacity(object sender)
        {
            // The list of selected items is passed to the history start before the new opacity is
            // written, in the same order as the slider's mouse-down path.
            var lstHistoryItem = new List<DesignerItem>();
            foreach (var selectItem in ServiceRegistry.Selection)
            {
                lstHistoryItem.Add((DesignerItem)selectItem);
            }
            DesignerVM.OpacityLayerLockHistoryStarted(lstHistoryItem);
            var numericUpDown = NumericUpDownSetting(sender);
            foreach (var selection in ServiceRegistry.Selection)
            {
                var tempItem = selection as DesignerItem;
                tempItem.SwElement.DblOpacity = numericUpDown.Value.ToDouble();
            }

            DesignerVM.OpacityLayerLockHistoryEnd();
        }
        #endregion

        private void SliderMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled stops it from reaching parent controls, so scrolling
            // over a slider changes only the slider.
            e.Handled = true;
            // The two callbacks bracket each wheel change in the same way as mouse down and up.
            // The opacity slider uses the opacity history calls, and the shadow sliders use the
            // shadow-effect calls.
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta, () =>
            {
                var tempSlider = (Slider)sender;
                if (tempSlider != null)
                {
                    if (tempSlider.Name == sliderOpacity.Name)
                    {
                        var lstHistoryItem = new List<DesignerItem>();
                        foreach (var selectItem in ServiceRegistry.Selection)
                        {
                            lstHistoryItem.Add((DesignerItem)selectItem);
                        }
                        DesignerVM.OpacityLayerLockHistoryStarted(lstHistoryItem);
                    }
                    else
                    {
                        DesignerVM.ShadowEffectStartedExecuted();
                    }
                }
            }, () =>
            {
                var tempSlider = (Slider)sender;
                if (tempSlider != null)
                {
                    if (tempSlider.Name == sliderOpacity.Name)
                    {
                        DesignerVM.OpacityLayerLockHistoryEnd();
                    }
                    else
                    {
                        DesignerVM.ShadowEffectEndExecuted();
                    }
                }
            });

        }
        #endregion
    }
}
