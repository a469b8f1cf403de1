/*
 * Checks that a cloned chart gets its own data table and ID, so editing the copy leaves the source
 * alone.
 */
using System.Data;
using TalmeRen.Extension.Entity.Chart;
using Xunit;

namespace TalmeRen.Tests.Extension
{
    public class ExtensionCloneTests
    {
        [Fact]
        public void EditingACopiedChartLeavesTheSourceData()
        {
            var table = new DataTable();
            table.Columns.Add("Value", typeof(int));
            table.Rows.Add(1);
            var chart = new SWExtensionChart { Data = table };

            var copy = (SWExtensionChart)chart.Clone();
            copy.Data.Rows[0]["Value"] = 5;

            // Still 1 only if Clone copied the table rather than sharing it.
            Assert.Equal(1, chart.Data.Rows[0]["Value"]);
            Assert.NotEqual(chart.ID, copy.ID);
        }
    }
}
