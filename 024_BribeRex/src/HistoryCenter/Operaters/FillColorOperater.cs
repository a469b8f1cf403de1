/*
 * Undoes and redoes a fill colour change by writing the record's old or new colour string to the
 * element of the canvas item with the record's ID.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;

namespace BribeRex.HistoryCenter.Operaters {
    public class FillColorOperater : OperaterBase {
        /// <summary>
        /// 填充颜色属性变更重做操作
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record) {
            var operateParam = record as FillColorOperaterParam;

            operateParam.Parse();

            // When the stored string is null or empty, the element's fill colour is left
            // unchanged.
            if (!string.IsNullOrEmpty(operateParam.NewAttribute)) {
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID).SwElement.StrFillColor = operateParam.NewAttribute;
            }
        }

        /// <summary>
        /// 填充颜色属性变更撤销操作
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record) {
            var operateParam = record as FillColorOperaterParam;

            operateParam.Parse();
            // Same guard as Redo, applied to the old side.
            if (!string.IsNullOrEmpty(operateParam.OldAttribute)) {
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID).SwElement.StrFillColor = operateParam.OldAttribute;
            }
        }
    }
}
