/*
 * Undoes and redoes showing or hiding a remark on one tree node, located by node ID and direction.
 * Each direction sets the node's has-remark and show-remark flags to the old or new values, with
 * the same recorded remark. While it does so, the item is flagged as replaying history and its
 * document-changed handler is detached.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using BribeRex.ViewModels;
using TalmeRen.ExMessageBox;
using System;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class CreateNodeRemarkOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            CreateNodeRemarkOperaterParam cs = record as CreateNodeRemarkOperaterParam;
            cs.Parse();
            if (!string.IsNullOrEmpty(cs.NewAttribute))
            {
                Designer.DesignerItems.TreeBaseItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as Designer.DesignerItems.TreeBaseItem;
                if (item != null)
                {
                    // IsFromHistory is raised and the handler detached before the change, so the
                    // document-changed handler does not see the tree update while it is applied.
                    item.IsFromHistory = true;
                    item.RemoveDocumentChangedHandler();
                    try
                    {
                        item.TreeBase.SetRemarkState(cs.NodeID, cs.Direction, cs.NewHasRemark, cs.NewShowRemark, cs.SwRemark);
                    }
                    catch (Exception ex)
                    {
                        // A failure is shown to the user rather than thrown back to the caller of
                        // Redo.
                        ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
                    }
                    finally
                    {
                        // The finally block restores the flag and the handler even when
                        // SetRemarkState throws.
                        item.IsFromHistory = false;
                        item.AddDocumentChangedHandler();
                    }

                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            CreateNodeRemarkOperaterParam cs = record as CreateNodeRemarkOperaterParam;
            cs.Parse();
            if (!string.IsNullOrEmpty(cs.OldAttribute))
            {
                Designer.DesignerItems.TreeBaseItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(cs.ID) as Designer.DesignerItems.TreeBaseItem;
                if (item != null)
                {
                    item.IsFromHistory = true;
                    item.RemoveDocumentChangedHandler();
                    try
                    {
                        // Undo uses the same SwRemark as redo; only the two flags differ.
                        item.TreeBase.SetRemarkState(cs.NodeID, cs.Direction, cs.OldHasRemark, cs.OldShowRemark, cs.SwRemark);
                    }
                    catch (Exception ex)
                    {
                        ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
                    }
                    finally
                    {
                        item.IsFromHistory = false;
                        item.AddDocumentChangedHandler();
                    }
                }
            }
        }
    }
}
