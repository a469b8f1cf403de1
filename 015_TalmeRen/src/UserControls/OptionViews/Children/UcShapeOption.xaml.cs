/*
 * Option panel for one or more selected shapes in the designer. InitData prepares it for a new
 * selection. It first detaches the value-change handlers, rewires the history handlers and cuts
 * the controls' bindings. It then chooses whether fill is available. A single shape is bound
 * through DesignerVM. For several items, it computes their common colours and attaches handlers
 * that write each change to every entry in ServiceRegistry.Selection. Mouse-down/up and wheel
 * handlers bracket edits with DesignerVM history start/end calls, so one drag becomes one history
 * step. The numeric boxes apply their value when they lose focus, and Enter moves focus on to
 * trigger that.
 */
using MahApps.Metro.Controls;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Enumerates;
using TalmeRen.UserControls.OptionViews.Interface;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcShapeOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcShapeOption : UserControl, IOptionViewMethod
    {
        /// <summary>
        /// Every handler below dereferences this. The panel works only while its DataContext is a
        /// DesignerVM.
        /// </summary>
        private DesignerVM DesignerVM { get { return this.DataContext as DesignerVM; } }

        public UcShapeOption()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Detaching the value-change handlers first means nothing done while loading the new
        /// selection is written back into the selected items.
        /// </summary>
        public void InitData(List<ISelectable> lstSelection)
        {
            this.RemoveValueChangeEvent();
            // Removes and re-adds the history handlers, so repeated InitData calls keep exactly
            // one subscription each.
            this.AddHistoryChangeEvent();
            // Bindings are cut first; only the single-selection branch below reconnects them.
            this.JoinShapeElement(false);

            // Fill is disabled if any selected DesignerItem is a PencilShape, a HightLight or an
            // SWCurveShape that is not closed. In that case the border slider's minimum is raised
            // to 1, so the border cannot be set to 0.
            if ((from p in lstSelection.OfType<DesignerItem>()
                 where ((p.SwElement.SwElementType == SWElementType.PencilShape || p.SwElement.SwElementType == SWElementType.HightLight || (p.SwElement is SWCurveShape && !(p.SwElement as SWCurveShape).IsClosed))) select p).Any())
            {
                this.plFill.IsEnabled = false;
                this.plFill.Opacity = 0.3;
                this.sliderBorderThickness.Minimum = 1;
            }
            else
            {
                this.plFill.IsEnabled = true;
                this.plFill.Opacity = 1;
                this.sliderBorderThickness.Minimum = 0;
            }

            // A single selection hands the shape itself to the view model and returns. The
            // sliders and style list then show and change it through their ShapeSwElement
            // bindings, so the slider value-change handlers stay detached in that case.
            if (lstSelection.Count == 1)
            {
                // Precondition: the one selected entry is a DesignerItem whose element is an
                // SWShape, otherwise this dereferences null.
                SWShape sWShape = (lstSelection[0] as DesignerItem).SwElement as SWShape;

                DesignerVM.SetShapeOptionElement(sWShape, sWShape.StrFillColor, sWShape.StrStrokeColor);
                this.JoinShapeElement(true);
                return;
            }
            // The text "null" is handed on when the selected items do not share a colour.
            string fillColor = "null";
            string StrokeColor = "null";
            // The first entry is the reference. A colour counts as common only if every
            // DesignerItem matches it. For example, fills A, A, B give a count of 3 against 2
            // matches, so fillColor stays "null".
            DesignerItem item = lstSelection[0] as DesignerItem;
            if (lstSelection.OfType<DesignerItem>().Count() == lstSelection.OfType<DesignerItem>().Count(i => { return i.SwElement.StrFillColor == item.SwElement.StrFillColor; }))
            {
                fillColor = item.SwElement.StrFillColor;
            }
            if (lstSelection.OfType<DesignerItem>().Count() == lstSelection.OfType<DesignerItem>().Count(i => { return i.SwElement.StrStrokeColor == item.SwElement.StrStrokeColor; }))
            {
                StrokeColor = item.SwElement.StrStrokeColor;
            }
            // The colours are already decided, so the view model gets only the common values or
            // "null" markers.
            DesignerVM.SetShapeOptionElement(null, fillColor, StrokeColor);
            SetDefaultValue();

            if (lstSelection.Count > 1)
            {
                // The handlers are attached only after the view model has received the new values,
                // so loading them does not push writes into the items.
                AddValueChangeEvent();
            }
        }

        public void SetDefaultValue()
        {
        }

        private void JoinShapeElement(bool join) => JoinSingleElement(join, sliderBorderThickness, sliderRotate, lstShapeStyleBox);

        /// <summary>
        /// Set…OptionElement(null) keeps the last single shape, polygon or circle in its DesignerVM
        /// property, so the bindings of these controls are cut (DataContext null) for anything but
        /// one element. A multi-selection is then written only by the value-change handlers, never
        /// also into that earlier element.
        /// </summary>
        internal static void JoinSingleElement(bool join, params FrameworkElement[] controls)
        {
            // ClearValue drops the local value so DataContext is inherited from the parent again
            // and the bindings resolve. Assigning null instead overrides that inheritance and
            // leaves the bindings with no source.
            foreach (FrameworkElement control in controls)
            {
                if (join)
                {
                    control.ClearValue(DataContextProperty);
                }
                else
                {
                    control.DataContext = null;
                }
            }
        }

        /// <summary>
        /// These handlers write every change to all selected items. Attached only for
        /// multi-selections; RemoveValueChangeEvent undoes them.
        /// </summary>
        public void AddValueChangeEvent()
        {
            sliderRotate.ValueChanged += new RoutedPropertyChangedEventHandler<double>(SliderRotate_ValueChanged);
            sliderBorderThickness.ValueChanged += new RoutedPropertyChangedEventHandler<double>(SliderBorderThickness_ValueChanged);
            lstShapeStyleBox.SelectionChanged += lstShapeStyleBox_SelectionChanged;
        }

        public void RemoveValueChangeEvent()
        {
            // Unsubscribing with a new delegate instance works because delegates compare equal by
            // target and method.
            sliderRotate.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(SliderRotate_ValueChanged);
            sliderBorderThickness.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(SliderBorderThickness_ValueChanged);
            lstShapeStyleBox.SelectionChanged -= lstShapeStyleBox_SelectionChanged;
        }

        /// <summary>
        /// Mouse-down starts and mouse-up ends a history record, so one drag is recorded once.
        /// Border and style use the Shape history calls; rotation uses the ItemRotateResizeMove
        /// ones.
        /// </summary>
        public void AddHistoryChangeEvent()
        {
            #region 移除历史记录事件

            this.sliderBorderThickness.PreviewMouseDown -= SliderBorderThickness_PreviewMouseDown;
            this.sliderBorderThickness.PreviewMouseUp -= SliderBorderThickness_PreviewMouseUp;
            this.sliderBorderThickness.MouseWheel -= SliderBorderThicknessMouseWheel;

            this.sliderRotate.PreviewMouseDown -= SliderRotate_PreviewMouseDown;
            this.sliderRotate.PreviewMouseUp -= SliderRotate_PreviewMouseUp;
            this.sliderRotate.MouseWheel -= SliderRotateMouseWheel;

            this.lstShapeStyleBox.PreviewMouseDown -= lstShapeStyleBox_PreviewMouseDown;
            this.lstShapeStyleBox.PreviewMouseUp -= lstShapeStyleBox_PreviewMouseUp;


            #endregion
            #region 加载历史记录事件

            this.sliderBorderThickness.PreviewMouseDown += SliderBorderThickness_PreviewMouseDown;
            this.sliderBorderThickness.PreviewMouseUp += new MouseButtonEventHandler(SliderBorderThickness_PreviewMouseUp);
            this.sliderBorderThickness.MouseWheel += SliderBorderThicknessMouseWheel;


            this.sliderRotate.PreviewMouseDown += SliderRotate_PreviewMouseDown;
            this.sliderRotate.PreviewMouseUp += new MouseButtonEventHandler(SliderRotate_PreviewMouseUp);
            this.sliderRotate.MouseWheel += SliderRotateMouseWheel;

            this.lstShapeStyleBox.PreviewMouseDown += lstShapeStyleBox_PreviewMouseDown;
            this.lstShapeStyleBox.PreviewMouseUp += lstShapeStyleBox_PreviewMouseUp;

            #endregion
        }

        #region 控件事件

        void SliderRotate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Writes to ServiceRegistry.Selection, not to the list InitData received. Every entry
            // is treated as a DesignerItem, and items that disallow rotation are skipped.
            foreach (ISelectable item in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = item as DesignerItem;
                if (designerItem.AllowRotate && designerItem.CanRotateItem)
                {
                    designerItem.SwElement.DblRotate = e.NewValue.ToDouble();
                }
            }
        }

        void SliderBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (ISelectable item in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = item as DesignerItem;
                // The cast truncates: a slider value of 2.7 gives a thickness of 2.
                designerItem.SwElement.IntStrokeThickness = (int)e.NewValue;
            }
        }

        void SliderBorderThickness_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ShapeHistoryEnd();
        }

        void SliderBorderThickness_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ShapeHistoryStarted();
        }

        void SliderRotate_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ItemRotateResizeMoveHistoryEnd();
        }

        void SliderRotate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ItemRotateResizeMoveHistoryStarted();
        }

        /// <summary>
        /// 边框厚度文本框按Enter键
        /// </summary>
        private void BorderThinessTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter moves focus to the next control, which fires the box's LostFocus handler
                // and so applies the value.
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }

        /// <summary>
        /// 边框厚度文本失去焦点
        /// </summary>
        void BorderThinessBoxLosFocus(object sender, RoutedEventArgs e)
        {
            SetShapeBorderThiness(sender);
        }

        void SetShapeBorderThiness(object sender)
        {
            // The whole write is one history step between ShapeHistoryStarted and ShapeHistoryEnd.
            DesignerVM.ShapeHistoryStarted();
            NumericUpDown numThickness = sender as NumericUpDown;

            // An emptied box is filled with its Maximum before the value is applied.
            if (numThickness.Value == null)
            {
                numThickness.Value = numThickness.Maximum;
            }

            foreach (ISelectable item in ServiceRegistry.Selection)
            {
                // Elements that are not SWShape are skipped here, whereas the slider handler
                // writes to any SwElement.
                SWShape stroke = (item as DesignerItem).SwElement as SWShape;
                if (stroke != null)
                {
                    stroke.IntStrokeThickness = numThickness.Value.ToInt32();
                }
            }

            DesignerVM.ShapeHistoryEnd();
        }

        /// <summary>
        /// 旋转文本框按Enter键
        /// </summary>
        private void RotateTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Win32APIHelper.MoveFocus(FocusNavigationDirection.Next);
            }
        }

        /// <summary>
        /// 旋转文本框失去焦点
        /// </summary>
        void ShapeRotateLostFocus(object sender, RoutedEventArgs e)
        {
            SetShapeRotate(sender);
        }

        void SetShapeRotate(object sender)
        {
            // Rotation typed in the box uses the rotate/resize/move history rather than the shape
            // history.
            DesignerVM.ItemRotateResizeMoveHistoryStarted();
            NumericUpDown numRotate = sender as NumericUpDown;

            if (numRotate.Value == null)
            {
                numRotate.Value = numRotate.Maximum;
            }

            foreach (ISelectable item in ServiceRegistry.Selection)
            {
                var DesignerItem = item as DesignerItem;
                SWShape stroke = DesignerItem.SwElement as SWShape;
                if (stroke != null)
                {
                    // The box value is converted to an integer before it becomes the rotation.
                    stroke.DblRotate = numRotate.Value.ToInt32();
                }
            }

            DesignerVM.ItemRotateResizeMoveHistoryEnd();
        }

        /// <summary>
        /// 形状样式框抬起左键
        /// </summary>
        void lstShapeStyleBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ShapeHistoryEnd();
        }
        /// <summary>
        /// 样式框按下左键
        /// </summary>
        void lstShapeStyleBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.ShapeHistoryStarted();
        }
        /// <summary>
        /// 样式框Index值变动
        /// </summary>
        void lstShapeStyleBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (ISelectable item in ServiceRegistry.Selection)
            {
                var DesignerItem = item as DesignerItem;
                SWShape stroke = DesignerItem.SwElement as SWShape;
                if (stroke != null)
                {
                    // The list's index is cast straight to SWDottedStyle, so the list items must
                    // stay in the enum's order.
                    stroke.SwDottedStyle = (SWDottedStyle)lstShapeStyleBox.SelectedIndex;
                }
            }
        }

        private void SliderRotateMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled stops it bubbling to parent controls. MouseHelper
            // receives the history start and end callbacks so a wheel step is recorded as a
            // change.
            e.Handled = true;
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta,
                DesignerVM.ItemRotateResizeMoveHistoryStarted,
                DesignerVM.ItemRotateResizeMoveHistoryEnd);
        }

        private void SliderBorderThicknessMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            MouseHelper.SliderMouseWheel(sender as Slider, e.Delta,
                DesignerVM.ShapeHistoryStarted,
                DesignerVM.ShapeHistoryEnd);
        }

        /// <summary>
        /// Each colour picker maps its Started, Changed and End events to three view-model
        /// commands. Only Changed passes a value, the event's OriginalSource.
        /// </summary>
        private void cpShapeFillColor_SelectColorStarted(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeShapeFillColorStartedCommand.Execute();
        }

        private void cpShapeFillColor_SelectColorChanged(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeShapeFillColorCommand.Execute(e.OriginalSource);
        }

        private void cpShapeFillColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeShapeFillColorEndCommand.Execute();
        }

        private void cpShapeBorderColor_SelectColorStarted(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeShapeBorderColorStartedCommand.Execute();
        }

        private void cpShapeBorderColor_SelectColorChanged(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeShapeBorderColorCommand.Execute(e.OriginalSource);
        }

        private void cpShapeBorderColor_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            DesignerVM.ChangeShapeBorderColorEndCommand.Execute();
        }

        #endregion
    }
}
