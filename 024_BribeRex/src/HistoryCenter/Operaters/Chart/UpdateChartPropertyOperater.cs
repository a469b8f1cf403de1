/*
 * Reapplies or reverts two chart settings from one record: the 3D flag and the chart style. Each
 * setting is touched only when its old and new values differ, so a record that changed just the
 * style leaves the 3D flag alone, and the other way round. ChangeChart writes the flag on the
 * chart data and refreshes the item, while ChangeStyle passes the style to the ChartItem.
 */
using System;

using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Chart;

using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Extension.Entity.Chart;

namespace BribeRex.HistoryCenter.Operaters.Chart
{
    public class UpdateChartPropertyOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            UpdateChartPropertyOperaterParam cda = record as UpdateChartPropertyOperaterParam;
            cda.Parse();

            // Undo uses the same inequality tests as Redo, so both treat the same settings as
            // changed.
            if (cda.NewIs3D != cda.OldIs3D)
            {
                ChangeChart(cda.ID, cda.NewIs3D);
            }

            if (cda.NewStyle != cda.OldStyle)
            {
                ChangeStyle(cda.ID, cda.NewStyle);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            UpdateChartPropertyOperaterParam cda = record as UpdateChartPropertyOperaterParam;
            cda.Parse();

            if (cda.NewIs3D != cda.OldIs3D)
            {
                ChangeChart(cda.ID, cda.OldIs3D);
            }

            if (cda.NewStyle != cda.OldStyle)
            {
                ChangeStyle(cda.ID, cda.OldStyle);
            }
        }

        public void ChangeChart(Guid id, bool is3D)
        {
            ChartItem chart = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as ChartItem;
            if (chart.SwElement is SWChart)
            {
                // The 3D flag is stored on the element's Data, cast to SWExtensionChart. The
                // ChartItem is refreshed after the flag is set.
                SWChart swchart = chart.SwElement as SWChart;
                (swchart.Data as SWExtensionChart).Is3D = is3D;
                chart.Refresh();
            }
        }

        public void ChangeStyle(Guid id, ExChartStyle style)
        {
            ChartItem chart = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as ChartItem;
            if (chart.SwElement is SWChart)
            {
                // Only SWChart elements receive the style, as in ChangeChart.
                chart.ChangeStyle(style);
            }
        }
    }
}
