/*
 * Keeps a single current drag adorner on the table. An Add method creates a border, row-line or
 * column-line adorner when none exists and puts it in the table's adorner layer. UpdateAdorner
 * moves it and refreshes the layer, and GetDragResult reads its result. RemoveAdorner takes it off
 * and clears the reference.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using TalmeRen.Table.Drag.Results;

namespace TalmeRen.Table.Adorners
{
    /// <summary>
    /// 表格装饰器管理者
    /// </summary>
    public class TableAdornerManager
    {
        #region members
        private readonly Table table;
        private TableAdorner currentAdorner;
        #endregion

        #region constructor
        public TableAdornerManager(Table table)
        {
            this.table = table;
        }
        #endregion

        #region methods
        internal void AddTableBoderAdorner(Brush visual, Size visualSize)
        {
            // An existing adorner is kept, so its kind and bounds stay as first created until
            // RemoveAdorner clears the field.
            if (currentAdorner == null)
            {
                currentAdorner = new TableBorderAdorner(table, visual, visualSize);
            }
            AdornerLayer.GetAdornerLayer(table).Add(currentAdorner);
        }

        internal void AddTableRowAdorner(double minValue, double maxValue, int rowIndex, double rowPos)
        {
            if (currentAdorner == null)
            {
                currentAdorner = new RowLineAdorner(table, minValue, maxValue, rowIndex, rowPos);
            }
            AdornerLayer.GetAdornerLayer(table).Add(currentAdorner);
        }

        internal void AddTableColumnAdorner(double minValue, double maxValue, int columnIndex, double columnPos)
        {
            if (currentAdorner == null)
            {
                currentAdorner = new ColumnLineAdorner(table, minValue, maxValue, columnIndex, columnPos);
            }
            AdornerLayer.GetAdornerLayer(table).Add(currentAdorner);
        }

        internal void UpdateAdorner(Point mousePos)
        {
            if (currentAdorner != null)
            {
                currentAdorner.MousePos = mousePos;
                // Updating the layer redraws its adorners, so the guide's OnRender runs again,
                // clamps the new position and refreshes the offset.
                AdornerLayer.GetAdornerLayer(table).Update();
            }
        }

        internal void RemoveAdorner()
        {
            if (currentAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(table).Remove(currentAdorner);
                currentAdorner = null;
            }
        }

        internal DragResult GetDragResult()
        {
            if (currentAdorner != null)
            {
                return currentAdorner.GetResult();
            }
            // Null means no drag adorner is current.
            return null;
        }
        #endregion

    }
}
