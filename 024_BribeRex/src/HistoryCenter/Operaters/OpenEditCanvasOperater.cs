/*
 * Undoes and redoes entering an element's edit canvas. Undo and Redo both parse the record and
 * pass SetMode the old or new edit state. SetMode then either enters the edit mode that matches
 * the element type or restores the stored operation type. The record's Type picks one of four edit
 * modes; any other type only selects the item.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.Operaters
{
    public class OpenEditCanvasOperater : OperaterBase
    {
        /// <summary>
        /// 打开图形编辑画布撤销操作
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            var operateParam = record as OpenEditCanvasOperaterParam;
            operateParam.Parse();
            SetMode(operateParam.OldEditState, operateParam);
        }

        /// <summary>
        /// 打开图形编辑画布重做操作
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            var operateParam = record as OpenEditCanvasOperaterParam;
            operateParam.Parse();
            SetMode(operateParam.NewEditState, operateParam);
        }

        private void SetMode(bool state, OpenEditCanvasOperaterParam paramData)
        {
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(paramData.ID);
            // An open state with no matching item does nothing.
            if (state == true)
            {
                if (designerItem != null)
                {
                    ServiceRegistry.SelectionService.SelectItem(designerItem);
                    // Each edit call is passed false. Types outside these four cases leave the
                    // item selected and enter no mode.
                    switch (paramData.Type)
                    {
                        case SWElementType.TwoDimensionalCurveElement:
                            ServiceRegistry.DesignerMode.OnEditCurveShape(false);
                            break;
                        case SWElementType.GeometryElement:
                            ServiceRegistry.DesignerMode.OnEditGeometry(false);
                            break;
                        case SWElementType.ImageElement:
                            ServiceRegistry.DesignerMode.OnClippingImage(false);
                            break;
                        case SWElementType.MattingImageElement:
                            ServiceRegistry.DesignerMode.OnMattingImage(false);
                            break;
                    }
                }
            }
            else
            {
                // When the state is closed, the operation type is set even if the item is missing,
                // and before the item is selected.
                ServiceRegistry.DesignerMode.SetOperationType(paramData.OperationType);
                if (designerItem != null)
                {
                    ServiceRegistry.SelectionService.SelectItem(designerItem);
                    // A collapsed matting image item is made visible again when its editor closes.
                    if (paramData.Type == SWElementType.MattingImageElement
                        && designerItem.Visibility == System.Windows.Visibility.Collapsed)
                    {
                        designerItem.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }
    }
}
