/*
 * Turns a press-and-move on a media item's MoveThumb into a drag-and-drop that reorders the items
 * of one node. A press stores its point, and a move of more than 5 units starts DoDragDrop. While
 * the drag runs, QueryContinueDrag passes the screen cursor to the node's media layout and adorner
 * manager. The manager's IsDragging flag blocks a second drag and is cleared in finally along with
 * the drop state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TalmeRen.ExMessageBox;
using TalmeRen.Tree.UserControls;
using TalmeRen.Utilities;

namespace TalmeRen.Tree.Drag
{
    /// <summary>
    /// 拖拽图片项
    /// </summary>
    public class DragMediaItemHandler
    {
        private readonly MediaItem mediaItem;
        private readonly NodeBase nodeBase;

        public Point? DownPoint;


        public DragMediaItemHandler(MediaItem mediaItem, NodeBase nodeBase)
        {
            this.mediaItem = mediaItem;
            this.nodeBase = nodeBase;
            InitEvent();
        }

        private void InitEvent()
        {
            this.mediaItem.MoveThumb.PreviewMouseLeftButtonDown += NodeThumb_MouseLeftButtonDown;
            this.mediaItem.MoveThumb.PreviewMouseLeftButtonUp += NodeThumb_MouseLeftButtonUp;
            this.mediaItem.MoveThumb.PreviewMouseMove += NodeThumb_MouseMove;
            this.mediaItem.QueryContinueDrag += NodeBase_QueryContinueDrag;
        }

        private void NodeBase_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // GetCursorPos gives screen coordinates, the same space as the bands MediaListLayout
            // records with PointToScreen, so the point can be used for both the hit test and the
            // adorner.
            var p = new Win32APIHelper.Point();
            Win32APIHelper.GetCursorPos(ref p);
            var point = new Point(p.X, p.Y);
            nodeBase.AdornerManager.SetDragTarget(nodeBase.MediaLayout.GetLayoutInfo(point));
            nodeBase.AdornerManager.UpdateNodeAdorner(point);
        }

        private void NodeThumb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DownPoint = null;
        }

        private void NodeThumb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Kept relative to the item; the adorner uses it as the grab offset.
                DownPoint = e.GetPosition(this.mediaItem);
            }
            else
            {
                DownPoint = null;
            }
        }

        private void NodeThumb_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && DownPoint != null && !nodeBase.AdornerManager.IsDragging)
            {
                var currentPoint = e.GetPosition(this.mediaItem);
                // Pressing at (10,10) and moving to (13,14) is a distance of 5 and starts nothing;
                // moving to (14,14) is about 5.66 and starts the drag.
                if ((currentPoint - DownPoint.Value).Length > 5)
                {
                    try
                    {
                        try
                        {
                            // Cleared first so moves after the drop need a new press before
                            // another drag.
                            DownPoint = null;
                            nodeBase.AdornerManager.IsDragging = true;
                            if (!nodeBase.IsSelected)
                            {
                                nodeBase.TreeBase.SelectionService.SelectItem(nodeBase);
                            }

                            nodeBase.AdornerManager.AddNodeAdorner(mediaItem, currentPoint);
                            nodeBase.SetMediaItemAllowDrop(true);
                            nodeBase.MediaLayout.InitLayoutInfo(mediaItem);
                            // Blocks until the drop ends, with the item itself as the data and
                            // only Move allowed.
                            DragDrop.DoDragDrop(mediaItem, mediaItem, DragDropEffects.Move);
                        }
                        finally
                        {
                            // Also runs when setup or the drag throws, so state and adorner are
                            // reset before the outer catch reports the error.
                            nodeBase.AdornerManager.IsDragging = false;
                            nodeBase.SetMediaItemAllowDrop(false);
                            nodeBase.DropMediaItem();
                            nodeBase.AdornerManager.RemoveNodeAdorner();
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
