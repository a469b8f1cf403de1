using TalmeRen.Entity.Extension;
using System.Data;

namespace TalmeRen.Extension.Entity.Chart
{
    public class SWExtensionChart : SWExtensionBase
    {
        private string _chartType;

        public string ChartType
        {
            get { return _chartType; }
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
            // MemberwiseClone shares the same DataTable between source and copy, so editing one
            // chart's table changes the other, and the copy keeps the same ID.
            SWExtensionChart swChart = this.MemberwiseClone() as SWExtensionChart;


            return swChart;
        }


    }
}
