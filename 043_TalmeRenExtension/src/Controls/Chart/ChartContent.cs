/*
 * Hosts a chart that draws the tabular data of a chart entity. Init must run first: it builds the
 * chart and its legend, fills in default data when the entity has none, and stores the entity as
 * the current one. Refresh, RefreshData and ChangeStyle then update that current entity and
 * redraw. Every redraw goes through ChangeType, which maps the entity's type string and 3D flag to
 * a chart type, converts the table into chart series and applies resource styles to each series.
 * The DataTable on the entity holds the data, and it is the one shared state.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Entity.Extension;
using TalmeRen.Extension.Entity.Chart;
using TalmeRen.Extension.Enums;
using TalmeRen.Extension.Interface;
using TalmeRen.Utilities;
using C1.WPF.C1Chart;
using C1.WPF.C1Chart.Extended;

namespace TalmeRen.Extension.Controls.Chart
{
    public class ChartContent : ContentControl, IExtension
    {
        /// <summary>
        /// The entity currently drawn: Refresh replaces it, while ChangeStyle and RefreshData write
        /// back into it, so the chosen palette and table stay with the entity.
        /// </summary>
        SWExtensionChart currentVM;
        /// <summary>
        /// Created only in Init; the other methods use it without a null check, so they depend on
        /// Init having run.
        /// </summary>
        C1Chart chart;

        #region constructors
        public ChartContent()
        {

        }

        /// <summary>
        /// Expects a chart entity: the cast yields null for any other type, and reading
        /// entity.ChartStyle would then throw.
        /// </summary>
        public void Init(SWExtensionBase swExtension, EditMode mode = EditMode.Default)
        {
            var entity = swExtension as SWExtensionChart;
            // Data keeps the object as passed in; Refresh does not update it later.
            this.Data = swExtension;

            chart = new C1.WPF.C1Chart.C1Chart();
            chart.Foreground = Application.Current.FindResource("C3_Brush") as System.Windows.Media.Brush;
            chart.Palette = GetPalette(entity.ChartStyle);
            chart.FontSize = 12;
            chart.Background = System.Windows.Media.Brushes.Transparent;

            var legend = new C1.WPF.C1Chart.C1ChartLegend { Orientation = System.Windows.Controls.Orientation.Horizontal, Position = C1.WPF.C1Chart.LegendPosition.Bottom };
            legend.Background = System.Windows.Media.Brushes.Transparent;
            legend.Foreground = Application.Current.FindResource("C3_Brush") as System.Windows.Media.Brush;

            chart.Children.Add(legend);

            this.Content = chart;

            // Gives a new chart something to show: a type string of "Pie" gets the pie sample
            // table, and any other string, including "Column" and "Lines", gets the bar sample
            // table.
            if (entity.Data == null)
            {
                if (entity.ChartType == ExChartType.Pie.ToString())
                {
                    entity.Data = ChartDataHelper.ChartData2Table(ChartDataHelper.GetPieDefaultData());
                }
                else
                {
                    entity.Data = ChartDataHelper.ChartData2Table(ChartDataHelper.GetBarDefaultData());
                }
            }

            this.currentVM = entity;

            // Runs only after currentVM is set, because ChangeType reads its type, 3D flag and
            // data.
            ChangeType();
        }

        /// <summary>
        /// Swaps in another entity and redraws its type and data. The palette is not reapplied, so
        /// it stays as set by Init or ChangeStyle.
        /// </summary>
        public void Refresh(SWExtensionBase swExtension)
        {
            this.currentVM = swExtension as SWExtensionChart;

            ChangeType();
        }

        /// <summary>
        /// Stores the style on the entity and then applies it, so a later redraw or save keeps the
        /// new palette.
        /// </summary>
        public void ChangeStyle(ExChartStyle type)
        {
            currentVM.ChartStyle = type;

            var style = GetPalette(type);

            this.chart.Palette = style;
        }

        /// <summary>
        /// Writes the table into the entity before redrawing, because ChangeType reads the data
        /// from currentVM and not from the parameter.
        /// </summary>
        public void RefreshData(DataTable dt)
        {
            currentVM.Data = dt;

            this.ChangeType();
        }

        #endregion

        #region publicMethods

        /// <summary>
        /// Maps the entity's style to the chart library's palette one to one. A value outside the
        /// six cases keeps the Flow default.
        /// </summary>
        ColorGeneration GetPalette(ExChartStyle type)
        {
            ColorGeneration colorGeneration = C1.WPF.C1Chart.ColorGeneration.Flow;
            switch (type)
            {
                case ExChartStyle.Flow:
                    colorGeneration = C1.WPF.C1Chart.ColorGeneration.Flow;
                    break;
                case ExChartStyle.Origin:
                    colorGeneration = C1.WPF.C1Chart.ColorGeneration.Origin;
                    break;
                case ExChartStyle.Standard:
                    colorGeneration = C1.WPF.C1Chart.ColorGeneration.Standard;
                    break;
                case ExChartStyle.Module:
                    colorGeneration = C1.WPF.C1Chart.ColorGeneration.Module;
                    break;
                case ExChartStyle.Median:
                    colorGeneration = C1.WPF.C1Chart.ColorGeneration.Median;
                    break;
                case ExChartStyle.GrayScale:
                    colorGeneration = C1.WPF.C1Chart.ColorGeneration.GrayScale;
                    break;
            }

            return colorGeneration;
        }

        /// <summary>
        /// Starts from Bar, so a type string that matches no case draws as a 2D bar chart. For
        /// example, Is3D true with "Lines" gives Area3D, while Is3D false with "Column" gives Bar.
        /// </summary>
        ChartType GetChartTypeByEntity(SWExtensionChart entity)
        {
            ChartType type = ChartType.Bar;

            if (entity.Is3D)
            {
                switch (entity.ChartType.StringToEnum<ExChartType>())
                {
                    case ExChartType.Column:
                        type = C1.WPF.C1Chart.ChartType.Bar3DCone;
                        break;
                    case ExChartType.Lines:
                        type = C1.WPF.C1Chart.ChartType.Area3D;
                        break;
                    case ExChartType.Pie:
                        type = C1.WPF.C1Chart.ChartType.Pie3D;
                        break;
                }
            }
            else
            {
                switch (entity.ChartType.StringToEnum<ExChartType>())
                {
                    case ExChartType.Column:
                        type = C1.WPF.C1Chart.ChartType.Bar;
                        break;
                    case ExChartType.Lines:
                        type = C1.WPF.C1Chart.ChartType.Line;
                        break;
                    case ExChartType.Pie:
                        type = C1.WPF.C1Chart.ChartType.Pie;
                        break;
                }
            }

            return type;
        }

        void ChangeType()
        {
            // The chart type picked here also decides the series style key and whether 3D rotation
            // is added.
            ChartType type = GetChartTypeByEntity(currentVM);

            var styleKey = "sstyle";
            // Matches every 3D type by name: Bar3DCone, Area3D and Pie3D all contain "3D", so they
            // get the "sstyle3d" resource and a Rotate3DAction.
            if (type == ChartType.Area3D || type.ToString().Contains("3D"))
            {
                styleKey = "sstyle3d";
                this.chart.Actions.Add(new Rotate3DAction());
            }

            // BeginUpdate and EndUpdate enclose the type, data and style changes, so the chart
            // renders once for the whole batch.
            chart.BeginUpdate();
            chart.ChartType = type;
            chart.Data = ChartDataHelper.Table2ChartData(currentVM.Data);

            // Styles each series from application resources. FindResource throws if a key is
            // missing, so "sstyle", "sstyle3d" and "lbValue" must exist.
            foreach (DataSeries item in chart.Data.Children)
            {
                item.SymbolStyle = Application.Current.FindResource(styleKey) as Style; ;
                item.ConnectionStyle = Application.Current.FindResource(styleKey) as Style; ;
                item.PointLabelTemplate = Application.Current.FindResource("lbValue") as DataTemplate;
            }
            chart.EndUpdate();
        }


        public EditMode Mode { get; set; }

        public SWExtensionBase Data { get; set; }

        public event Action<string, string> DataChanged;

        public event Action<System.Windows.Controls.Primitives.DragStartedEventArgs> DragStarted;

        public event Action<System.Windows.Controls.Primitives.DragDeltaEventArgs> DragDelta;

        public event Action<System.Windows.Controls.Primitives.DragCompletedEventArgs> DragCompleted;

        public event Action<Rect> BoundsChanged;

        public event Action<string> ErrorTipChanged;

        public string CheckCanSave()
        {
            return null;
        }

        /// <summary>
        /// Width and Height are NaN unless they have been set, so the size is the control's
        /// explicit size, if any.
        /// </summary>
        public Size GetDefaultSize()
        {
            return new Size(Width, Height);
        }

        public void Redo(string strNewData)
        {
        }

        public void Release()
        {
        }

        public void Undo(string strOldData)
        {
        }

        #endregion
    }
}
