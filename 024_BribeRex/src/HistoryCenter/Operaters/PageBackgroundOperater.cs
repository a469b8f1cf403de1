/*
 * Redoes or undoes a page background change by parsing the record and passing the page ID, with
 * either the new or the old background, to the designer view model.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Common;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 页面背景操作者
    /// </summary>
    public class PageBackgroundOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as PageBackgroundOperaterParam;
            param.Parse();
            ServiceRegistry.DesignerVM.ChangeBackgroundByPageID(param.ID, param.NewBackground);
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as PageBackgroundOperaterParam;
            param.Parse();
            // Undo differs from Redo only in passing OldBackground.
            ServiceRegistry.DesignerVM.ChangeBackgroundByPageID(param.ID, param.OldBackground);
        }
    }
}
