/*
 * Chart element made of a chart-type value and an extension-data object that the constructor
 * creates. Clone gives the copy the result of Data.Clone() in place of the shared reference.
 */
using Newtonsoft.Json;
using TalmeRen.Entity.Extension;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Extension
{
    public class SWChart : SWElement
    {
        public SWChart()
        {
            SwElementType = SWElementType.Chart;
            data = new SWExtensionBase();
            StrTypeName = "图表";
        }

        private SWChartType chartType;
        public SWChartType ChartType
        {
            get { return chartType; }
            set
            {
                chartType = value;
                RaisePropertyChanged("ChartType");
            }
        }

        private SWExtensionBase data;
        public SWExtensionBase Data
        {
            get { return data; }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }

        

        public override SWElement Clone(bool newID = true)
        {
            var result = MemberwiseClone() as SWChart;
            // MemberwiseClone left the copy holding this Data reference, so it is replaced here.
            // Data must be non-null at this point. The constructor supplies one, but null can
            // still be assigned later.
            result.Data = Data.Clone();

            result.SetANewID(newID);
            return result;


        }
    }
}
