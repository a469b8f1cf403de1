// Stand-in for the C1 WPF chart's data classes (C1.WPF.C1Chart; not served by any registry here): the
// item names and the series with their values and styles, as plain holders.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;

namespace C1.WPF.C1Chart
{
    public class ChartData
    {
        public ChartData()
        {
            Children = new ObservableCollection<DataSeries>();
        }

        public IEnumerable ItemNames { get; set; }

        public ObservableCollection<DataSeries> Children { get; private set; }
    }

    public class DataSeries
    {
        public string Label { get; set; }

        public IEnumerable ValuesSource { get; set; }

        public Style SymbolStyle { get; set; }

        public Style ConnectionStyle { get; set; }

        public DataTemplate PointLabelTemplate { get; set; }
    }
}
