/*
 * Restores whether a music list item's window is shown minimized or maximized, using the record's
 * NewAttribute on redo and its OldAttribute on undo.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// MediaWinOperater 音乐窗口的最大最小显示
    /// </summary>
    public class MediaWinOperater : OperaterBase
    {
        /// <summary>
        /// 重做操作
        /// </summary>
        public override void Redo(OperaterParamBase record)
        {
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(record.ID);
            if (item is MusicListItem)
            {
                // Only the exact text "min" selects MinWin; any other value, including null or
                // "Min", selects MaxWin. Items that are not a MusicListItem are ignored.
                if (string.Equals(record.NewAttribute, "min"))
                {
                    (item as MusicListItem).MinWin();
                }
                else
                {
                    (item as MusicListItem).MaxWin();
                }
            }
        }
        /// <summary>
        /// 撤销操作
        /// </summary>
        public override void Undo(OperaterParamBase record)
        {
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(record.ID);
            if (item is MusicListItem)
            {
                // The same rule as Redo, applied to the old value.
                if (string.Equals(record.OldAttribute, "min"))
                {
                    (item as MusicListItem).MinWin();
                }
                else
                {
                    (item as MusicListItem).MaxWin();
                }
            }
        }
    }
}
