/*
 * Undoes and redoes a layout change by passing the record's old or new attribute straight to the
 * view model's UpdateLayoutByJson, with no Parse call and no check for an empty string.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.ViewModels.Core;

namespace BribeRex.HistoryCenter.Operaters {
    public class LayoutUpdateOperater : OperaterBase {
        public override void Redo(OperaterParamBase record) {
            ServiceRegistry.DesignerVM.UpdateLayoutByJson(record.NewAttribute);
        }

        public override void Undo(OperaterParamBase record) {
            ServiceRegistry.DesignerVM.UpdateLayoutByJson(record.OldAttribute);
        }
    }
}
