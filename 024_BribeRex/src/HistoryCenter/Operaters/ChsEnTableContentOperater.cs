/*
 * Restores the content of a Chinese-character table or an English table when a content edit is
 * undone or redone. Each call parses the record, finds the designer item on the current canvas by
 * ID, and stops if there is none. For SWElementType.ChsTable the item's character is locked, and
 * the recorded character's fields are copied into the first entry of the table's character list.
 * Any other type is treated as an EnTableItem whose text is replaced with the recorded string.
 * Undo and Redo mirror each other and differ only in using the Old or New values.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 汉字表格参数修改
    /// </summary>
    public class ChsEnTableContentOperater : OperaterBase
    {
        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="record">记录</param>
        public override void Undo(OperaterParamBase record)
        {
            ChsEnTableContentOperaterParam param = record as ChsEnTableContentOperaterParam;

            param.Parse();

            DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);

            // An ID that is not on the current canvas ends the call with nothing restored.
            if (designerItem == null)
            {
                return;
            }

            // Type picks the branch; anything other than ChsTable takes the English-table path and
            // is cast to EnTableItem.
            if (param.Type == SWElementType.ChsTable)
            {
                (designerItem as ChsTableItem).LockCharactor();

                SWChsTable swElement = (designerItem as ChsTableItem).SwElement as SWChsTable;

                // Only the first entry of LstChsCharacter is written, so the table is edited as
                // one character and the list needs at least one entry. LockCharactor has already
                // been called on the item before these writes.
                SWChsCharacter swChsCharacter = swElement.LstChsCharacter[0];

                // Each field falls back to an empty string, so a null in the recorded character
                // clears the field rather than setting it to null. For example, a recorded
                // StrPinyin of null leaves StrPinyin as "".
                swChsCharacter.StrCharacter = param.OldChasCharactor.StrCharacter ?? string.Empty;
                swChsCharacter.StrDetailed = param.OldChasCharactor.StrDetailed ?? string.Empty;
                swChsCharacter.StrFivePen = param.OldChasCharactor.StrFivePen ?? string.Empty;
                swChsCharacter.StrNoRadicalStrokeCount = param.OldChasCharactor.StrNoRadicalStrokeCount ?? string.Empty;
                swChsCharacter.StrPinyin = param.OldChasCharactor.StrPinyin ?? string.Empty;
                swChsCharacter.StrPinYinList = param.OldChasCharactor.StrPinYinList ?? string.Empty;
                swChsCharacter.StrRadical = param.OldChasCharactor.StrRadical ?? string.Empty;
                swChsCharacter.StrSimple = param.OldChasCharactor.StrSimple ?? string.Empty;
                swChsCharacter.StrStrokeCount = param.OldChasCharactor.StrStrokeCount ?? string.Empty;
            }
            else
            {
                (designerItem as EnTableItem).SetText(param.OldEnTableContent);
            }
        }

        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record">记录</param>
        public override void Redo(OperaterParamBase record)
        {
            ChsEnTableContentOperaterParam param = record as ChsEnTableContentOperaterParam;

            param.Parse();

            DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);

            if (designerItem == null)
            {
                return;
            }

            // Same branch choice as Undo: ChsTable writes the character fields, and every other
            // type gets its text through SetText.
            if (param.Type == SWElementType.ChsTable)
            {
                (designerItem as ChsTableItem).LockCharactor();

                SWChsTable swElement = (designerItem as ChsTableItem).SwElement as SWChsTable;

                // The same single-character write as in Undo, this time fed from NewChasCharactor.
                SWChsCharacter swChsCharacter = swElement.LstChsCharacter[0];

                // The empty-string fallback holds here too, so each of the nine fields ends up
                // non-null after redo.
                swChsCharacter.StrCharacter = param.NewChasCharactor.StrCharacter ?? string.Empty;
                swChsCharacter.StrDetailed = param.NewChasCharactor.StrDetailed ?? string.Empty;
                swChsCharacter.StrFivePen = param.NewChasCharactor.StrFivePen ?? string.Empty;
                swChsCharacter.StrNoRadicalStrokeCount = param.NewChasCharactor.StrNoRadicalStrokeCount ?? string.Empty;
                swChsCharacter.StrPinyin = param.NewChasCharactor.StrPinyin ?? string.Empty;
                swChsCharacter.StrPinYinList = param.NewChasCharactor.StrPinYinList ?? string.Empty;
                swChsCharacter.StrRadical = param.NewChasCharactor.StrRadical ?? string.Empty;
                swChsCharacter.StrSimple = param.NewChasCharactor.StrSimple ?? string.Empty;
                swChsCharacter.StrStrokeCount = param.NewChasCharactor.StrStrokeCount ?? string.Empty;
            }
            else
            {
                (designerItem as EnTableItem).SetText(param.NewEntableContent);
            }
        }
    }
}
