/*
 * Replays a recorded move or resize of a line segment on the designer canvas, for both undo and
 * redo. Each call parses the record and finds the item by the record's ID. If the item and its
 * SwElement exist, the call writes the recorded position, size and moved flag straight onto the
 * element. When width or height changed, it then runs the item's size-change hooks with a per-axis
 * ratio and finishes them with EndRoomCtrl. A recorded move also triggers OnMoveEnd. Both
 * directions end by refreshing the canvas layout and the selector decorator.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters.LineSegment {
    public class LineSegmentMoveResizeOperater : OperaterBase {
        #region Overrides of OperaterBase

        public override void Redo(OperaterParamBase record) {
            LineSegmentMoveResizeOperaterParam operaterParam = record as LineSegmentMoveResizeOperaterParam;
            operaterParam.Parse();
            var dataContext = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(record.ID);
            if (null == dataContext?.SwElement) {
                return;
            }
            // The element values are written before any hook runs, so OnSizeChange and OnMoveEnd
            // work on an element that already holds the replayed state.
            dataContext.SwElement.DblX = operaterParam.DblLocationXNew;
            dataContext.SwElement.DblY = operaterParam.DblLocationYNew;
            dataContext.SwElement.DblWidth = operaterParam.DblWidthNew;
            dataContext.SwElement.DblHeight = operaterParam.DblHeightNew;
            dataContext.SwElement.IsMoved = operaterParam.IsMovedNew;
            // The resize hooks only run when width or height really changed, compared with Equal.
            // An axis that did not change gets a scale of 1, so a zero height or width that stayed
            // zero (a horizontal or vertical line) is never divided by.
            if (!(operaterParam.DblHeightNew.Equal(operaterParam.DblHeightOld) &&
                  operaterParam.DblWidthNew.Equal(operaterParam.DblWidthOld))) {
                dataContext.OnSizeChangeStart();
                // Each axis scale is new over old: a width going from 100 to 150 gives 1.5, and an
                // unchanged height gives 1.
                dataContext.OnSizeChange(operaterParam.DblWidthNew.Equal(operaterParam.DblWidthOld) ? 1 : operaterParam.DblWidthNew / operaterParam.DblWidthOld,
                    operaterParam.DblHeightNew.Equal(operaterParam.DblHeightOld) ? 1 : operaterParam.DblHeightNew / operaterParam.DblHeightOld);

                (dataContext as LineSegmentItem).EndRoomCtrl();
            }
            // The decision to run OnMoveEnd uses IsMoved, not IsMovedNew; Undo uses the same
            // check.
            if (operaterParam.IsMoved) {
                dataContext.OnMoveEnd();
            }
            // This runs after every property write and hook, so the canvas and the selection
            // adornment pick up the replayed geometry.
            ServiceRegistry.DesignerCanvas.UpdateLayout();
            ServiceRegistry.DesignerCanvas.UpdateSelectorDecorator();
        }

        public override void Undo(OperaterParamBase record) {
            LineSegmentMoveResizeOperaterParam operaterParam = record as LineSegmentMoveResizeOperaterParam;
            operaterParam.Parse();
            var dataContext = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(record.ID);
            if (null == dataContext || null == dataContext.SwElement) {
                return;
            }
            // Undo mirrors Redo and writes the Old values.
            dataContext.SwElement.DblX = operaterParam.DblLocationXOld;
            dataContext.SwElement.DblY = operaterParam.DblLocationYOld;
            dataContext.SwElement.DblWidth = operaterParam.DblWidthOld;
            dataContext.SwElement.DblHeight = operaterParam.DblHeightOld;
            dataContext.SwElement.IsMoved = operaterParam.IsMovedOld;
            // This is the same change test as in Redo, so undo and redo run the size hooks in the
            // same cases.
            if (!(operaterParam.DblHeightNew.Equal(operaterParam.DblHeightOld) &&
                  operaterParam.DblWidthNew.Equal(operaterParam.DblWidthOld))) {
                dataContext.OnSizeChangeStart();
                // Here the ratio is old over new, the inverse of Redo. A width redone from 100 to
                // 150 (1.5) is undone with 100 / 150 ≈ 0.667, so the two factors multiply back to
                // 1.
                dataContext.OnSizeChange(operaterParam.DblWidthNew.Equal(operaterParam.DblWidthOld) ? 1 : operaterParam.DblWidthOld / operaterParam.DblWidthNew,
                    operaterParam.DblHeightNew.Equal(operaterParam.DblHeightOld) ? 1 : operaterParam.DblHeightOld / operaterParam.DblHeightNew);

                (dataContext as LineSegmentItem).EndRoomCtrl();
            }
            if (operaterParam.IsMoved) {
                dataContext.OnMoveEnd();
            }
            ServiceRegistry.DesignerCanvas.UpdateLayout();
            ServiceRegistry.DesignerCanvas.UpdateSelectorDecorator();
        }

        #endregion
    }
}
