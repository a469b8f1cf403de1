// Stand-in for the C1 WPF chart (C1.WPF.C1Chart; not served by any registry here). A chart is a
// renderer: this is a plain stand-in that keeps the chart type, palette, data, legend and actions it is
// given and draws nothing, so the code that builds charts runs.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.C1Chart
{
    public class C1Chart : Control
    {
        public C1Chart()
        {
            Children = new ObservableCollection<UIElement>();
            Actions = new ObservableCollection<object>();
            Data = new ChartData();
        }

        public ObservableCollection<UIElement> Children { get; private set; }

        public ObservableCollection<object> Actions { get; private set; }

        public ColorGeneration Palette { get; set; }

        public ChartType ChartType { get; set; }

        public ChartData Data { get; set; }

        // Nothing is drawn, so there is no redraw to hold back between BeginUpdate and EndUpdate.
        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }
    }

    public class C1ChartLegend : Control
    {
        public Orientation Orientation { get; set; }

        public LegendPosition Position { get; set; }
    }

    public enum LegendPosition
    {
        Bottom,
    }

    public enum ColorGeneration
    {
        Flow,
        Origin,
        Standard,
        Module,
        Median,
        GrayScale,
    }

    public enum ChartType
    {
        Bar,
        Line,
        Pie,
        Bar3DCone,
        Area3D,
        Pie3D,
    }
}
