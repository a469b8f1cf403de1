/*
 * Creates the table-line adorner once, at construction, and attaches it to the table's adorner
 * layer, so the table must already have one. Update forces a layout pass on the table before
 * invalidating the lines, so the redraw uses current sizes.
 */
using System.Windows.Documents;

namespace TalmeRen.Table.Adorners
{
    /// <summary>
    /// 表格装饰器管理者
    /// </summary>
    public class TableLineAdornerManager
    {
        #region members
        private readonly Table table;
        private TableLineAdorner tableLineAdorner;
        #endregion

        #region constructor
        public TableLineAdornerManager(Table table)
        {
            this.table = table;
            tableLineAdorner = new TableLineAdorner(this.table);
            AdornerLayer.GetAdornerLayer(this.table).Add(tableLineAdorner);
        }
        #endregion

        #region methods

        public void Update()
        {
            if (tableLineAdorner != null)
            {
                table.UpdateLayout();
                tableLineAdorner.ReDrawTableLine();
            }
        }
        #endregion

    }
}
