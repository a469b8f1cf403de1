/*
 * Undoes and redoes a change to an image's frame. The frame style, stroke thickness and stroke
 * colour from the record's old or new side are written onto the element of the canvas item with
 * the record's ID.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Media;

namespace BribeRex.HistoryCenter.Operaters
{
    public class ImageFrameOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            ImageFrameOperaterParam operateParam = record as ImageFrameOperaterParam;
            if (operateParam != null)
            {
                operateParam.Parse();
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID);
                var imageElement = designerItem.SwElement;
                // The null check covers the element only. The frame style is set through a cast to
                // SWImage, while thickness and colour are set through the base element type.
                if (imageElement != null)
                {
                    (imageElement as SWImage).SwImageFrameStyle = operateParam.SwFrameStyleNew;
                    // Thickness is assigned here without conversion, unlike the circle style
                    // record, which converts it with ToInt32.
                    imageElement.IntStrokeThickness = operateParam.StrokeThicknessNew;
                    imageElement.StrStrokeColor = operateParam.BorderColorNew;
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            ImageFrameOperaterParam operateParam = record as ImageFrameOperaterParam;
            if (operateParam != null)
            {
                operateParam.Parse();
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID);
                var imageElement = designerItem.SwElement;
                if (imageElement != null)
                {
                    (imageElement as SWImage).SwImageFrameStyle = operateParam.SwFrameStyleOld;
                    // Same writes as Redo, taken from the old side.
                    imageElement.IntStrokeThickness = operateParam.StrokeThicknessOld;
                    imageElement.StrStrokeColor = operateParam.BorderColorOld;
                }
            }
        }
    }
}
