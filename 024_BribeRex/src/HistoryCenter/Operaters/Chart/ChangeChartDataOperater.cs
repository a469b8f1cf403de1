/*
 * Swaps a chart's data between the recorded old and new DataTable on Undo and Redo. Both paths
 * parse the record and pass the item ID and table to ChangeData. ChangeData finds the ChartItem on
 * the canvas and refreshes it only when its element is an SWChart.
 */
using System;
using System.Data;

using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Chart;

using TalmeRen.Entity.Elements.Extension;

namespace BribeRex.HistoryCenter.Operaters.Chart
{
    public class ChangeChartDataOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            ChangeChartDataOperaterParam cda = record as ChangeChartDataOperaterParam;
            cda.Parse();
            ChangeData(cda.ID, cda.NewData);
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            ChangeChartDataOperaterParam cda = record as ChangeChartDataOperaterParam;
            cda.Parse();
            ChangeData(cda.ID, cda.OldData);
        }

        public void ChangeData(Guid id, DataTable dt)
        {
            ChartItem chart = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as ChartItem;
            // Items whose element is of another type keep their current data.
            if (chart.SwElement is SWChart)
            {
                chart.RefreshData(dt);
            }
        }
    }
}
