/*
 * Undoes and redoes entering the clipping editor for an image, overriding the generic edit-canvas
 * operater. When the target state is open, the item is selected, the clipping mode is entered and
 * the clipping area is refreshed with the stored shape and bounds for that side. Otherwise the
 * stored operation type is restored and the item is selected.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;

namespace BribeRex.HistoryCenter.Operaters {
    public class OpenClippingEditorOperater : OpenEditCanvasOperater {
        /// <summary>
        /// 打开图形编辑画布撤销操作
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record) {
            var operateParam = record as OpenClippingEditorOperaterParam;
            operateParam.Parse();
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID);
            if (designerItem != null) {
                // The return skips the operation-type reset that runs when the target state is
                // closed.
                if (operateParam.OldEditState == true) {
                    ServiceRegistry.SelectionService.SelectItem(designerItem);
                    ServiceRegistry.DesignerMode.OnClippingImage(false);
                    // RefreshClippingArea is called after OnClippingImage, with the old shape and
                    // bounds for Undo.
                    ServiceRegistry.DesignerMode.RefreshClippingArea(operateParam.ID, operateParam.OldClippingShape, operateParam.OldClipBounds);
                    return;
                }
                // When the target state is closed, the operation type is set before the item is
                // selected.
                ServiceRegistry.DesignerMode.SetOperationType(operateParam.OperationType);
                ServiceRegistry.SelectionService.SelectItem(designerItem);
            }
        }

        /// <summary>
        /// 打开图形编辑画布重做操作
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record) {
            var operateParam = record as OpenClippingEditorOperaterParam;
            operateParam.Parse();
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID);
            if (designerItem != null) {
                // Same branching as Undo, using the new state, shape and bounds.
                if (operateParam.NewEditState == true) {
                    ServiceRegistry.SelectionService.SelectItem(designerItem);
                    ServiceRegistry.DesignerMode.OnClippingImage(false);
                    ServiceRegistry.DesignerMode.RefreshClippingArea(operateParam.ID, operateParam.NewClippingShape, operateParam.NewClipBounds);
                    return;
                }
                ServiceRegistry.DesignerMode.SetOperationType(operateParam.OperationType);
                ServiceRegistry.SelectionService.SelectItem(designerItem);
            }
        }

        private void SetMode(bool state, OpenClippingEditorOperaterParam paramData) {
        }
    }
}
