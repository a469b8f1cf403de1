/*
 * Chart palette and chart type choices. ChartContent compares entity strings with ExChartType
 * names.
 */
namespace TalmeRen.Extension.Entity.Chart
{
    public enum ExChartStyle
    {
        Flow = 0,
        Origin = 1,
        Standard = 2,
        Module = 3,
        Median = 4,
        GrayScale = 5,
    }

    public enum ExChartType
    {
        Column = 0,
        Lines = 1,
        Pie = 2,
    }
}
