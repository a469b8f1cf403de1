/*
 * Manages the selection frame for one cell. InitAdorner builds a SelectedCellAdorner on first use
 * and places it in the cell's adorner layer. ReleaseAdorner removes it and drops the reference, so
 * the next InitAdorner builds a fresh one.
 */
using System.Windows.Documents;

namespace TalmeRen.Table.Adorners
{
    public class CellAdornerManager
    {
        private readonly Table table;
        private readonly TableCell tableCell;
        private SelectedCellAdorner selectedCellAdorner;

        public CellAdornerManager(TableCell tableCell, Table table)
        {
            this.tableCell = tableCell;
            this.table = table;
        }

        internal void InitAdorner()
        {
            if (selectedCellAdorner == null)
            {
                selectedCellAdorner = new SelectedCellAdorner(tableCell, table);
            }
            // The null-conditional skips the add when the cell has no adorner layer above it.
            AdornerLayer.GetAdornerLayer(tableCell)?.Add(selectedCellAdorner);
        }

        internal void ReleaseAdorner()
        {
            if (selectedCellAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(tableCell)?.Remove(selectedCellAdorner);
                selectedCellAdorner = null;
            }
        }
    }
}
