/*
 * Builds sample chart data and converts between ChartData (item names plus one DataSeries per
 * category) and a DataTable of strings. ChartData2Table lays the table out as a header row of
 * series labels followed by one row per item, and Table2ChartData reads that same layout back, so
 * the two work as a pair. Numbers are written with ToString and read with double.TryParse, both
 * using the current culture.
 */
using C1.WPF.C1Chart;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TalmeRen.Extension.Entity.Chart
{
    public class ChartDataHelper
    {
        /// <summary>
        /// //返回默认的柱状图数据
        /// </summary>
        /// <returns></returns>
        public static ChartData GetBarDefaultData()
        {
            ChartData chartData = new ChartData();
            chartData.ItemNames = new string[] { "项目1", "项目2", "项目3", "项目4" };
            DataSeries dataSeries = new DataSeries() { Label = "类别A" };
            dataSeries.ValuesSource = new double[] { 20, 40, 35, 45 };

            chartData.Children.Add(dataSeries);

            dataSeries = new DataSeries() { Label = "类别B" };
            dataSeries.ValuesSource = new double[] { 24, 35, 40, 35 };
            chartData.Children.Add(dataSeries);

            dataSeries = new DataSeries() { Label = "类别C" };
            dataSeries.ValuesSource = new double[] { 40, 24, 30, 28 };
            chartData.Children.Add(dataSeries);

            return chartData;
        }

        public static ChartData GetPieDefaultData()
        {
            ChartData chartData = new ChartData();
            chartData.ItemNames = new string[] { "项目1", "项目2", "项目3", "项目4", "项目5" };
            DataSeries dataSeries = new DataSeries() { Label = "类别A" };
            dataSeries.ValuesSource = new double[] { 20, 40, 35, 45, 10 };
            chartData.Children.Add(dataSeries);

            return chartData;
        }

        /// <summary>
        /// chartData 转 可读性table
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static DataTable ChartData2Table(ChartData data)
        {
            // Expects ItemNames to be a string[] and every ValuesSource to be a double[]; the as
            // casts give null for any other type.
            var values = data.Children;

            List<string> columns = new List<string>();

            columns.Add("firstColumns");
            //寻找最大的长度
            List<int> maxConts = new List<int>();
            string[] names = data.ItemNames as string[];
            maxConts.Add(names.Length);


            foreach (var value in values)
            {
                columns.Add(value.Label);
                int count = (value.ValuesSource as double[]).Count();
                maxConts.Add(count);
            }

            // The row count is the longest of the item list and every series, e.g. four names and
            // series of lengths 4 and 3 give 4 item rows.
            int maxCount = maxConts.Max();


            //取数据
            string[,] datas = new string[maxCount, columns.Count - 1];

            for (int i = 0; i < columns.Count - 1; i++)
            {

                for (int j = 0; j < maxCount; j++)
                {
                    // A series shorter than maxCount is padded with "0", so a series {20, 40, 35}
                    // over four items gets "0" in its fourth cell.
                    string val = "0";
                    double[] vv = values[i].ValuesSource as double[];
                    if (vv.Length > j)
                    {
                        val = vv[j].ToString();

                    }
                    // datas is indexed [item, series], the transpose of how each series stores its
                    // own values.
                    datas[j, i] = val;
                }
            }

            DataTable dataTable = new DataTable();

            for (int i = 0; i < columns.Count; i++)
            {
                // Column names come from the series labels, so two series with the same label make
                // Columns.Add throw a DuplicateNameException.
                dataTable.Columns.Add(new DataColumn(columns[i], typeof(string)));
            }

            DataRow dataRow = dataTable.NewRow();
            // The first row is a header with an empty corner cell and then each series label,
            // which Table2ChartData later reads back as the labels.
            dataRow[0] = "";
            for (int i = 1; i < columns.Count; i++)
            {
                dataRow[i] = columns[i];
            }

            dataTable.Rows.Add(dataRow);

            for (int i = 1; i < maxCount + 1; i++)
            {
                DataRow drow = dataTable.NewRow();
                // Each further row starts with its item name, followed by that item's value in
                // each series in column order.
                drow[0] = names[i - 1];
                for (int j = 1; j < columns.Count; j++)
                {
                    drow[j] = datas[i - 1, j - 1];
                }
                dataTable.Rows.Add(drow);
            }
            return dataTable;

        }

        /// <summary>
        /// convert table data to chart data
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static ChartData Table2ChartData(DataTable dt)
        {

            List<string> columns = new List<string>();
            List<string> rows = new List<string>();
            // Sized [series, item], with one series per column after the first and one item per
            // row after the header row.
            double[,] datas = new double[dt.Columns.Count - 1, dt.Rows.Count - 1];




            // Row 0 is read as the header of series labels, matching what ChartData2Table writes.
            var TableColumnsName = dt.Rows[0];
            //取值
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                columns.Add(TableColumnsName[i].ToString());
            }

            //写值
            for (int i = 1; i < dt.Rows.Count; i++)
            {
                var tableRow = dt.Rows[i];
                rows.Add(tableRow[0].ToString());

                for (int j = 1; j < dt.Columns.Count; j++)
                {
                    double member;
                    // A cell that does not parse as a double, such as empty text, becomes 0.
                    if (!double.TryParse(tableRow[j].ToString(), out member))
                    {
                        member = 0;
                    }
                    datas[j - 1, i - 1] = member;
                }
            }


            ChartData data = new ChartData();
            // ItemNames is a string[] here, matching the cast in ChartData2Table.
            data.ItemNames = rows.ToArray();

            for (int i = 0; i < datas.GetLength(0); i++)
            {
                DataSeries ds = new DataSeries() { Label = columns[i] };

                double[] rs = new double[datas.GetLength(1)];
                for (int j = 0; j < rs.Length; j++)
                {
                    rs[j] = datas[i, j];
                }
                ds.ValuesSource = rs;
                data.Children.Add(ds);
            }
            return data;

        }
    }
}
