/*
 * A chart entity whose type, 3D flag, style and data table each raise a property change
 * notification through the base class when set; ChartStyle starts as Flow.
 */
using TalmeRen.Entity.Extension;
using System;
using System.Data;

namespace TalmeRen.Extension.Entity.Chart
{
    public class SWExtensionChart : SWExtensionBase
    {
        private string _chartType;

        public string ChartType
        {
            get { return _chartType; }
            // The notification is raised on every set, even when the new value equals the old one.
            set { _chartType = value; RaisePropertyChanged("ChartType"); }
        }
        private bool _is3D;

        public bool Is3D
        {
            get { return _is3D; }
            set { _is3D = value; RaisePropertyChanged("Is3D"); }
        }

        private ExChartStyle _chartStyle = ExChartStyle.Flow;

        public ExChartStyle ChartStyle
        {
            get { return _chartStyle; }
            set { _chartStyle = value; RaisePropertyChanged("ChartStyle"); }
        }

        private DataTable data;

        public DataTable Data
        {
            get { return data; }
            set { data = value; RaisePropertyChanged("Data"); }
        }

        public override SWExtensionBase Clone()
        {
            // The copy gets its own DataTable and a new ID, like the other entities, so editing it
            // leaves the source chart alone.
            SWExtensionChart swChart = this.MemberwiseClone() as SWExtensionChart;
            // The null-conditional lets a chart with no table be cloned, and Copy duplicates both
            // the schema and the rows.
            swChart.data = data?.Copy();
            swChart.ID = Guid.NewGuid();


            return swChart;
        }


    }
}
