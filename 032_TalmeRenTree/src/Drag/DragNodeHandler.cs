/*
 * Starts a drag of a tree node from its NodeThumb, the tree-level counterpart of the media item
 * drag. A press is recorded only when the tree already has a selection. A move of more than 5
 * units starts DoDragDrop unless the tree is in preview mode or already dragging, and
 * QueryContinueDrag moves the adorner to the screen cursor. In finally the flag and allow-drop are
 * reset, DropNodes runs and the adorner is removed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace TalmeRen.Tree.Drag
{
    /// <summary>
    /// 拖拽节点
    /// </summary>
    public class DragNodeHandler
    {
        private readonly NodeBase nodeBase;

        public Point? DownPoint;

        /// <summary>
        /// Shortcut to the owning tree, which holds the adorner manager, selection and layout used
        /// below.
        /// </summary>
        TreeBase treeBase
        {
            get { return this.nodeBase.TreeBase; }
        }

        public DragNodeHandler(NodeBase node)
        {
            this.nodeBase = node;
            InitEvent();
        }

        private void InitEvent()
        {
            this.nodeBase.NodeThumb.PreviewMouseLeftButtonDown += NodeThumb_MouseLeftButtonDown;
            this.nodeBase.NodeThumb.PreviewMouseLeftButtonUp += NodeThumb_MouseLeftButtonUp;
            this.nodeBase.NodeThumb.PreviewMouseMove += NodeThumb_MouseMove;
            this.nodeBase.QueryContinueDrag += NodeBase_QueryContinueDrag;
        }

        private void NodeBase_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            var p = new Win32APIHelper.Point();
            Win32APIHelper.GetCursorPos(ref p);
            var point = new Point(p.X, p.Y);
            treeBase.AdornerManager.UpdateNodeAdorner(point);
        }

        private void NodeThumb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DownPoint = null;
        }

        private void NodeThumb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With an empty selection no press point is stored, so no drag can start from this
            // press.
            if (e.LeftButton == MouseButtonState.Pressed && this.treeBase.Selection.Count>0)
            {
                DownPoint = e.GetPosition(this.nodeBase.NodeThumb);
            }
            else
            {
                DownPoint = null;
            }
        }

        private void NodeThumb_MouseMove(object sender, MouseEventArgs e)
        {
            // IsPreviewMode blocks dragging, and the IsDragging check stops a second drag from
            // starting while one is in progress.
            if (e.LeftButton == MouseButtonState.Pressed && DownPoint != null && !treeBase.IsPreviewMode && !treeBase.AdornerManager.IsDragging)
            {
                var currentPoint = e.GetPosition(this.nodeBase.NodeThumb);
                if ((currentPoint - DownPoint.Value).Length > 5)
                {
                    try
                    {
                        try
                        {
                            DownPoint = null;
                            treeBase.AdornerManager.IsDragging = true;
                            // An unselected node is selected before the drag; an already selected
                            // node leaves the current selection as it is.
                            if (!nodeBase.IsSelected)
                            {
                                treeBase.SelectionService.SelectItem(nodeBase);
                            }

                            treeBase.UpdateToolsGridLayout();
                            treeBase.AdornerManager.AddNodeAdorner(nodeBase, currentPoint);
                            treeBase.SetAllowDrop(true);
                            // Drop hints are computed once here, so they reflect node positions at
                            // the moment the drag starts.
                            treeBase.TreeLayout.InitLayoutInfo();
                            DragDrop.DoDragDrop(nodeBase, nodeBase, DragDropEffects.Move);
                        }
                        finally
                        {
                            treeBase.AdornerManager.IsDragging = false;
                            treeBase.SetAllowDrop(false);
                            treeBase.DropNodes();
                            treeBase.AdornerManager.RemoveNodeAdorner();
                        }
                    }
                    catch (Exception exception)
                    {
                        ShowMessageBox.ShowError(exception.ToString(), exception);
                    }
                }
            }
        }
        
    }
}
