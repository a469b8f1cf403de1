/*
 * Creates, moves and removes one insert guide on the table's adorner layer. An Add method attaches
 * a row or column adorner, UpdateAdorner passes each new mouse position and asks the layer to
 * redraw, and RemoveAdorner detaches it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace TalmeRen.Table.Adorners.Drop
{
    /// <summary>
    /// 插入行列装饰管理
    /// </summary>
    public class DropTableAdornerManager
    {
        private readonly Table table;

        /// <summary>
        /// Only the most recently added adorner is held, so RemoveAdorner detaches just that one.
        /// </summary>
        private DropTableAdorner currentAdorner;

        internal DropTableAdornerManager(Table table)
        {
            this.table = table;
        }

        internal void AddDropRowAdorner(List<int> selectRowList)
        {
            currentAdorner = new DropTableRowAdorner(table, selectRowList);
            var layer = AdornerLayer.GetAdornerLayer(table);
            layer.Add(currentAdorner);

        }

        internal void AddDropColumnAdorner(List<int> selectColumnList)
        {
            currentAdorner = new DropTableColumnAdorner(table, selectColumnList, table.SwTable.DblHeight);

            var layer = AdornerLayer.GetAdornerLayer(table);
            layer.Add(currentAdorner);
        }

        internal void UpdateAdorner(Point mousePos)
        {
            if (currentAdorner != null)
            {
                currentAdorner.MousePosition = mousePos;
                // Update makes the layer re-render its adorners, so OnRender draws at the new
                // position.
                AdornerLayer.GetAdornerLayer(table)
                    .Update();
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
    }
}
