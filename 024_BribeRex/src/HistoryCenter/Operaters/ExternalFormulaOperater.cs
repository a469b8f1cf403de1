/*
 * Replays an edit of an external formula or chemistry element for the undo/redo history. The
 * record is parsed, the canvas item is found by its ID, and the content, colour, width and height
 * from one side of the record are written onto the element. The item is then told to update its
 * formula. Redo reads the new side and Undo the old side; otherwise they follow the same path. A
 * record of another type, or an ID with no item on the canvas, changes nothing.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.External;

namespace BribeRex.HistoryCenter.Operaters {
    public class ExternalFormulaOperater : OperaterBase {
        //重做数学公式属性变更
        public override void Redo(OperaterParamBase record) {
            // The as cast gives null for any other record type, so the null check below turns this
            // call into a no-op for records this operater does not own.
            ExternalFormulaOperaterParam operateParam = record as ExternalFormulaOperaterParam;
            if (operateParam != null) {
                // Parse is called before any of the record's values are read.
                operateParam.Parse();
                DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID);
                if (item != null) {
                    // Formula and chemistry items carry different element types, so each branch
                    // casts SwElement to its own type. An item of any other kind matches neither
                    // branch and is left as it is.
                    if(item is ExternalFormulaItem) {
                        SWExternalFormula formula = item.SwElement as SWExternalFormula;
                        // All four values are assigned before UpdateFormula is called, so the
                        // update runs with content, colour and size already restored together.
                        formula.FormulaContent = operateParam.newContent;
                        formula.FormulaColor = operateParam.newColor;
                        formula.DblWidth = operateParam.newWidth;
                        formula.DblHeight = operateParam.newHeight;
                        (item as ExternalFormulaItem).UpdateFormula();
                    } else if(item is ExternalChemistryItem) {
                        SWExternalChemistry formula = item.SwElement as SWExternalChemistry;
                        formula.FormulaContent = operateParam.newContent;
                        formula.FormulaColor = operateParam.newColor;
                        formula.DblWidth = operateParam.newWidth;
                        formula.DblHeight = operateParam.newHeight;
                        (item as ExternalChemistryItem).UpdateFormula();
                    }
                }
            }
        }

        //撤销数学公式属性变更
        public override void Undo(OperaterParamBase record) {
            ExternalFormulaOperaterParam operateParam = record as ExternalFormulaOperaterParam;
            if (operateParam != null) {
                operateParam.Parse();
                DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID);
                if (item != null) {
                    // Same branches as Redo, reading the old side of the record instead of the new
                    // one.
                    if (item is ExternalFormulaItem) {
                        SWExternalFormula formula = item.SwElement as SWExternalFormula;
                        formula.FormulaContent = operateParam.oldContent;
                        formula.FormulaColor = operateParam.oldColor;
                        formula.DblWidth = operateParam.oldWidth;
                        formula.DblHeight = operateParam.oldHeight;
                        (item as ExternalFormulaItem).UpdateFormula();
                    } else if (item is ExternalChemistryItem) {
                        SWExternalChemistry formula = item.SwElement as SWExternalChemistry;
                        formula.FormulaContent = operateParam.oldContent;
                        formula.FormulaColor = operateParam.oldColor;
                        formula.DblWidth = operateParam.oldWidth;
                        formula.DblHeight = operateParam.oldHeight;
                        (item as ExternalChemistryItem).UpdateFormula();
                    }
                }
            }
        }
    }
}
