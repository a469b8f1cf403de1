/*
 * Replays a settings change on a Chinese-character or English table. The Chinese table gets column
 * and row counts, and both kinds get their text foreground. Redo and Undo each parse the record,
 * look the item up through ServiceRegistry.DesignerPage.DesignerCanvas, and return when it is
 * missing. After the values are written, the item's first font format, if it has any, is passed to
 * its TextSelectionChangedCallBack so that listeners see the item's current format. The two
 * methods differ in which values they use and in Redo's guard against unchanged counts.
 */
using System.Linq;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Enumerates;
using TalmeRen.Interface.Text;

namespace BribeRex.HistoryCenter.Operaters
{
    public class ChsTableSetingOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            ChsEnTableSetingOperaterParam param = record as ChsEnTableSetingOperaterParam;

            param.Parse();

            var designerItem = ServiceRegistry.DesignerPage.DesignerCanvas.GetDesignerItemByID(param.ID);

            if (designerItem == null)
            {
                return;
            }

            // ChsTable items get grid size and foreground, while every other type only gets its
            // foreground.
            if (param.Type == SWElementType.ChsTable)
            {
                ChsTableItem item = designerItem as ChsTableItem;

                if (item == null)
                {
                    return;
                }

                // The table element is read from the item's DataContext, not from SwElement.
                SWChsTable swElement = item.DataContext as SWChsTable;

                // Redo only assigns a count that differs from the current one. With 4 columns
                // stored and NewColumnCount 4, IntColumn is not touched.
                if (swElement.IntColumn != param.NewColumnCount)
                {
                    swElement.IntColumn = param.NewColumnCount;
                }

                if (swElement.IntRow != param.NewRowCount)
                {
                    swElement.IntRow = param.NewRowCount;
                }
                // The foreground is set after the grid size, and then the format is reported.
                item.SetForeground(param.NewForeground);

                ChsTableItem chsTableItem = (designerItem as ChsTableItem);

                // GetFontFormat may return null or an empty list, and in either case no callback
                // is raised.
                var lstFormat = chsTableItem.GetFontFormat();

                if (lstFormat != null && lstFormat.Any())
                {
                    // Only the first format is reported, and ?. skips the call when no callback is
                    // attached.
                    chsTableItem.TextSelectionChangedCallBack?.Invoke(lstFormat[0]);
                }
            }
            else
            {
                // The item must implement ITextInputable to take a foreground; otherwise redo does
                // nothing to it.
                if (designerItem is ITextInputable item)
                {
                    item.SetForeground(param.NewForeground);

                    // The same item is then treated as an EnTableItem for the format callback.
                    EnTableItem enTableItem = (designerItem as EnTableItem);

                    var lstFormat = enTableItem.GetFontFormat();
                    if (lstFormat != null && lstFormat.Any())
                    {
                        enTableItem.TextSelectionChangedCallBack?.Invoke(lstFormat[0]);
                    }
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            ChsEnTableSetingOperaterParam param = record as ChsEnTableSetingOperaterParam;

            param.Parse();

            var designerItem = ServiceRegistry.DesignerPage.DesignerCanvas.GetDesignerItemByID(param.ID);

            if (designerItem == null)
            {
                return;
            }

            if (param.Type == SWElementType.ChsTable)
            {
                ChsTableItem item = designerItem as ChsTableItem;

                if (item == null)
                {
                    return;
                }

                SWChsTable swElement = item.DataContext as SWChsTable;
                // Undo writes both counts directly, without comparing them to the current ones
                // first.
                swElement.IntColumn = param.OldColumnCount;
                swElement.IntRow = param.OldRowCount;
                item.SetForeground(param.OldForeground);

                ChsTableItem chsTableItem = (designerItem as ChsTableItem);

                var lstFormat = chsTableItem.GetFontFormat();

                // As in Redo, the callback only fires when at least one font format comes back.
                if (lstFormat != null && lstFormat.Any())
                {
                    chsTableItem.TextSelectionChangedCallBack?.Invoke(lstFormat[0]);
                }
            }
            else
            {
                // Mirrors Redo's English-table branch, using OldForeground.
                if (designerItem is ITextInputable item)
                {
                    item.SetForeground(param.OldForeground);
                    
                    EnTableItem enTableItem = (designerItem as EnTableItem);

                    var lstFormat = enTableItem.GetFontFormat();
                    if (lstFormat != null && lstFormat.Any())
                    {
                        enTableItem.TextSelectionChangedCallBack?.Invoke(lstFormat[0]);
                    }
                }
            }
        }
    }
}
