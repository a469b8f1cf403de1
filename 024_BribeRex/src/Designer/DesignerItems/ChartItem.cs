/*
 * Shows an SWChart element's data in a chart control on the design surface. The constructor stores
 * the element, loads its data into the control in Read mode, wires events and sets bindings.
 * Refresh and ConvertRatio redraw from the element's stored data, while RefreshData pushes a
 * DataTable supplied by the caller. ChangeStyle passes the style straight to the control.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using static BribeRex.Common.ServiceRegistry;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Enumerates;
using TalmeRen.Extension.Entity.Chart;
using TalmeRen.Extension.Enums;
using TalmeRen.PDF;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    ///     图表容器
    /// </summary>
    public partial class ChartItem : MaskableDesignerItem
    {
        #region 私有成员

        /// <summary>
        ///     图表数据
        /// </summary>
        private SWChart swChart => SwElement as SWChart;

        #endregion

        #region 构造函数

        public ChartItem(SWChart swChart)
        {
            InitializeComponent();
            // SwElement must be set before InitData, because swChart is only an 'as' cast of
            // SwElement and would be null, making the read of swChart.Data throw.
            SwElement = swChart;
            InitData();
            InitEvent();
            SetBinding();
        }

        #endregion

        #region 实例方法

        #region 数据

        /// <summary>
        ///     初始化数据
        /// </summary>
        private void InitData()
        {
            // The control starts in Read mode, filled from the data saved in the element.
            chart.Init(swChart.Data, TalmeRen.Extension.Enums.EditMode.Read);
        }

        /// <summary>
        ///     刷新数据
        /// </summary>
        public void Refresh()
        {
            // Redraws from swChart.Data, the data held by the element, unlike RefreshData below,
            // which takes a table from the caller.
            chart.Refresh(swChart.Data);
        }

        /// <summary>
        ///     改变图表样式
        /// </summary>
        /// <param name="style"></param>
        public void ChangeStyle(ExChartStyle style)
        {
            chart.ChangeStyle(style);
        }

        /// <summary>
        ///     刷新数据
        /// </summary>
        /// <param name="dt"></param>
        public void RefreshData(DataTable dt)
        {
            // The table comes from the caller; this method itself does not write it into swChart.
            chart.RefreshData(dt);
        }

        #endregion

        #region 事件

        /// <summary>
        ///     初始化事件
        /// </summary>
        private void InitEvent()
        {
        }

        #endregion       

        /// <summary>
        ///     撤销
        /// </summary>
        /// <param name="strOldData">旧数据</param>
        public void Undo(string strOldData)
        {
        }

        /// <summary>
        ///     重做
        /// </summary>
        /// <param name="strNewData">新数据</param>
        public void Redo(string strNewData)
        {
        }

        /// <summary>
        ///     释放内存
        /// </summary>
        public void Release()
        {
        }

        /// <summary>
        ///     冻结操作
        /// </summary>
        public override void Frozen()
        {
        }

        /// <summary>
        ///     解冻操作
        /// </summary>
        public override void Unfrozen()
        {
        }

        /// <summary>
        ///     获取默认大小
        /// </summary>
        public override Size GetDefaultSize()
        {
            // The default size is a fixed 1160 by 720 and does not depend on the page size.
            return new Size(1160, 720);
        }

        #endregion

        public override void ConvertRatio(PageConvertRatioType type)
        {
            base.ConvertRatio(type);

            // Runs after the base conversion so the chart is redrawn from swChart.Data once the
            // base step has finished.
            Refresh();
        }
    }
}
