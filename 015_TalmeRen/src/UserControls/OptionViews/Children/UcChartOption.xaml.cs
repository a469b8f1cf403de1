/*
 * Code-behind for the chart option panel, which lets the user pick a chart style from a list box
 * and switch charts between 2D and 3D. InitData runs with the current selection and re-wires the
 * list box's mouse handlers. For one chart it loads that chart's style and 3D state into the view
 * model and the controls. For several items it shows the style and 3D state only when every
 * selected chart shares them. A style change takes effect when the mouse is released over the list
 * box and is recorded as one batch of history entries, while the 3D button's caption decides which
 * view-model command it runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using BribeRex.ViewModels.Core;
using TalmeRen.UserControls.OptionViews.Interface;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Extension.Entity.Chart;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter.Chart;
using TalmeRen.Entity.Elements;
using System.Windows.Input;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcChartOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcChartOption : IOptionViewMethod
    {
        /// <summary>
        /// Resolved from DataContext on every access, so it is null until the DataContext holds a
        /// DesignerVM.
        /// </summary>
        private DesignerVM DesignerVM
        {
            get { return DataContext as DesignerVM; }
        }
        public UcChartOption()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 内存改记录
        /// </summary>
        public void AddHistoryChangeEvent()
        {
            // Removing before adding leaves one subscription per handler, even though InitData
            // calls this on every selection change.
            lsbChartStyle.PreviewMouseDown -= lsbChartStyle_PreviewMouseDown;
            lsbChartStyle.PreviewMouseUp -= lsbChartStyle_PreviewMouseUp;
            lsbChartStyle.PreviewMouseDown += lsbChartStyle_PreviewMouseDown;
            lsbChartStyle.PreviewMouseUp += lsbChartStyle_PreviewMouseUp;
        }

        /// <summary>
        /// Left empty; the style change and its history entry happen only on mouse release.
        /// </summary>
        private void lsbChartStyle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Applies the list box's selected style to each selected chart whose style differs,
        /// records the old and new style of each, then hands the whole batch to the history helper.
        /// </summary>
        private void lsbChartStyle_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var selectedItem = lsbChartStyle.SelectedItem as ListBoxItem;
            // With no selected item there is no style to apply, so nothing is changed or recorded.
            if (selectedItem == null)
            {
                return;
            }
            List<OperaterParamBase> lst = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection.OfType<ChartItem>())
            {
                var elm = item.SwElement as SWChart;
                var chart = elm.Data as SWExtensionChart;
                // Charts whose Data is not an SWExtensionChart are skipped.
                if (chart != null)
                {
                    var curStyle = chart.ChartStyle;
                    // The selected item's text is parsed as an ExChartStyle member name, so each
                    // list item's Content must spell an enum member.
                    var newStyle = ExtensionMethods.StringToEnum<ExChartStyle>(selectedItem.Content.ToString());
                    // Charts already in the chosen style are left alone and get no history entry,
                    // so clicking the current style changes nothing.
                    if (curStyle != newStyle)
                    {
                        item.ChangeStyle(newStyle);
                        lst.Add(new UpdateChartPropertyOperaterParam()
                        {
                            ID = item.ID,
                            Type = elm.SwElementType,
                            OldStyle = curStyle,
                            NewStyle = newStyle
                        });
                    }
                }
            }
            // Called even when the list is empty, for example when every selected chart already
            // had the chosen style.
            ServiceRegistry.HistoryHelper.AddHistory(lst);
        }

        /// <summary>
        /// Left empty; this panel subscribes no value-changed handlers.
        /// </summary>
        public void AddValueChangeEvent()
        {
        }

        /// <summary>
        /// Refreshes the panel for a new selection. With one item it loads that chart into the view
        /// model and the controls; with several it shows only the settings they all share.
        /// </summary>
        public void InitData(List<ISelectable> lstSelection)
        {
            // Keeps the same detach-then-attach order as the other option views, although the
            // value-change methods are empty here.
            RemoveValueChangeEvent();
            AddHistoryChangeEvent();
            if (lstSelection.Count == 1)
            {
                // The view model receives the chart, or null when the item's element is not an
                // SWChart.
                var item = lstSelection[0] as DesignerItem;
                var elm = item.SwElement as SWChart;
                DesignerVM.SetChartOptionElement(elm);
                if (elm != null)
                {
                    var chart = elm.Data as SWExtensionChart;
                    if (chart != null)
                    {
                        // The enum value is used directly as the list index, so the list box order
                        // must match ExChartStyle's numeric order.
                        lsbChartStyle.SelectedIndex = (int)chart.ChartStyle;
                        // The caption names the opposite of the current state: a 3D chart offers
                        // conversion to 2D. BtnTo3D_Click reads this caption to pick its command.
                        if (chart.Is3D)
                        {
                            btnTo3D.Content = "转二维图表";
                        }
                        else
                        {
                            btnTo3D.Content = "转三维图表";
                        }
                    }
                }
            }
            else
            {
                // With zero or several items there is no single chart, so the view model's chart
                // element is cleared.
                DesignerVM.SetChartOptionElement(null);
                SetDefaultValue();
                if (lstSelection.Count > 1)
                {
                    AddValueChangeEvent();
                    // Styles are read from ServiceRegistry.Selection filtered to ChartItems, so
                    // non-chart items take no part in the comparison.
                    var lst = ServiceRegistry.Selection.OfType<ChartItem>().ToList();
                    var style = ((lst[0].SwElement as SWChart).Data as SWExtensionChart).ChartStyle;
                    bool isSameStyle = true;
                    // Compares each later chart with the first. For styles A, A, B the loop stops
                    // at the third chart and leaves the list unselected.
                    for (int i = 1; i < lst.Count(); i++)
                    {
                        if (((lst[i].SwElement as SWChart).Data as SWExtensionChart).ChartStyle != style)
                        {
                            isSameStyle = false;
                            break;
                        }
                    }
                    if (isSameStyle)
                    {
                        this.lsbChartStyle.SelectedIndex = (int)style;
                    }
                    else
                    {
                        // -1 clears the list selection, so mixed styles show no choice.
                        this.lsbChartStyle.SelectedIndex = -1;
                    }
                    ShowBtnContent();
                }
            }
        }

        /// <summary>
        /// Sets the 3D button caption from the selected charts. All 3D offers conversion to 2D, all
        /// 2D offers 3D, and a mix falls back to offering 3D, so the next click converts the whole
        /// selection to 3D.
        /// </summary>
        private void ShowBtnContent()
        {
            var lst = ServiceRegistry.Selection.OfType<ChartItem>().ToList();
            var is3d = ((lst[0].SwElement as SWChart).Data as SWExtensionChart).Is3D;
            bool isSame = true;
            for (int i = 1; i < lst.Count(); i++)
            {
                if (((lst[i].SwElement as SWChart).Data as SWExtensionChart).Is3D != is3d)
                {
                    isSame = false;
                    break;
                }
            }
            if (isSame)
            {
                if (is3d)
                {
                    btnTo3D.Content = "转二维图表";
                }
                else
                {
                    btnTo3D.Content = "转三维图表";
                }
            }
            else
            {
                btnTo3D.Content = "转三维图表";
            }
        }

        public void RemoveValueChangeEvent()
        {
        }

        public void SetDefaultValue()
        {
        }

        /// <summary>
        /// Runs the 3D or 2D command according to the caption, then recomputes the caption from the
        /// charts' new state. Does nothing when no ChartItem is selected.
        /// </summary>
        private void BtnTo3D_Click(object sender, RoutedEventArgs e)
        {
            if (ServiceRegistry.Selection.OfType<ChartItem>().Count() > 0)
            {
                if (btnTo3D.Content.ToString() == "转三维图表")
                {
                    DesignerVM.ChartTo3dCommand.Execute();
                }
                else
                {
                    DesignerVM.ChartTo2dCommand.Execute();
                }
                ShowBtnContent();
            }
        }
    }
}
