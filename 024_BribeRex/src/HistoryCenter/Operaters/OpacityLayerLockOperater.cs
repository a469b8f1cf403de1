/*
 * Applies or reverts one combined change to a canvas element's opacity, lock state, z-order and
 * teaching-mode visibility, together with the designer-wide flag for operating under lock. Redo
 * writes the record's New values and Undo writes the Old ones. Both first cast and parse the
 * record, and both return quietly if the record type, the designer item or its element is missing.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Common;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 透明度，图层，锁定
    /// </summary>
    public class OpacityLayerLockOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as OpacityLayerLockOperaterParam;
            if (param == null)
                return;
            // Parse runs before any typed New or Old property is read, the same order every
            // operator here follows.
            param.Parse();

            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            if (designerItem == null) return;
            var element = designerItem.SwElement;
            if (element == null) return;

            element.DblOpacity = param.DblOpacityNew;
            element.IsLock = param.IsLockNew;
            element.IntZIndex = param.IntZIndexNew;
            element.IsHiddenInTeaching = param.IsHiddenInTeachingNew;
            element.IsHiddenInTeaching = param.IsHiddenInTeachingNew;
            // This flag lives on the designer view model, not on the element, so this step sets it
            // for the whole designer.
            ServiceRegistry.DesignerVM.CanOperateUnderLockSate = param.CanOperateUnderLockSateNew;
            // Command availability is re-evaluated last, after every value above has been written.
            RefreshCanExecute();
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as OpacityLayerLockOperaterParam;
            if (param == null)
                return;
            param.Parse();

            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            if (designerItem == null) return;
            var element = designerItem.SwElement;
            if (element == null) return;

            element.DblOpacity = param.DblOpacityOld;
            element.IsLock = param.IsLockOld;
            element.IntZIndex = param.IntZIndexOld;
            element.IsHiddenInTeaching = param.IsHiddenInTeachingOld;
            ServiceRegistry.DesignerVM.CanOperateUnderLockSate = param.CanOperateUnderLockSateOld;
            RefreshCanExecute();
        }

        private void RefreshCanExecute()
        {
            ServiceRegistry.DesignerVM.RefreshCanExecute();
        }
    }
}
