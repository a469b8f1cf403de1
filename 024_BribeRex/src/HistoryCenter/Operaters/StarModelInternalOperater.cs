/*
 * Hands undo and redo of changes inside a star model item to that item, passing it the record's
 * old or new data string. The record must be a StarModelInternalOperaterParam and the ID must
 * resolve to a StarModelItem; otherwise nothing happens.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Designer.DesignerItems;
using BribeRex.Common;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 图元内具操作
    /// </summary>
    public class StarModelInternalOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as StarModelInternalOperaterParam;

            if (param != null)
            {
                param.Parse();
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as StarModelItem;
                if (designerItem != null)
                    designerItem.Redo(param.StrNewData);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as StarModelInternalOperaterParam;

            if (param != null)
            {
                param.Parse();
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as StarModelItem;
                if (designerItem != null)
                    designerItem.Undo(param.StrOldData);
            }
        }
    }
}
