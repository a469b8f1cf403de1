/*
 * Switches the layout type of one image on a text item, found by ImageId, between the recorded old
 * and new type. Undo and Redo each parse the record, find the TextItem by ID and call
 * ChangeUnEmbedImageLayoutType with the image ID and the matching type. A record of another type
 * or a missing item means nothing happens.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Text;

namespace BribeRex.HistoryCenter.Operaters.Text
{
    public class TextImageUnEmbedTypeConvertOperater : OperaterBase
    {
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            TextImageUnEmbedTypeConvertOprParam opr = record as TextImageUnEmbedTypeConvertOprParam;
            if (opr != null)
            {
                opr.Parse();
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(opr.ID) as TextItem;
                // Items that are not a TextItem also end here, because the as cast gives null.
                if (item == null)
                {
                    return;
                }

                item.ChangeUnEmbedImageLayoutType(opr.ImageId, opr.OldImageType);
            }
        }

        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            TextImageUnEmbedTypeConvertOprParam opr = record as TextImageUnEmbedTypeConvertOprParam;
            if (opr != null)
            {
                opr.Parse();
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(opr.ID) as TextItem;
                if (item == null)
                {
                    return;
                }

                // Redo passes NewImageType to the same call that Undo makes with OldImageType.
                item.ChangeUnEmbedImageLayoutType(opr.ImageId, opr.NewImageType);
            }
        }
    }
}
