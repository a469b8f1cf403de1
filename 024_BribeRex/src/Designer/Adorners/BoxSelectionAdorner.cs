/*
 * Draws a dashed rubber-band rectangle over the designer canvas while the left button is held. On
 * release, it replaces the canvas selection with the top-level items that the rectangle touches.
 * The start point, end point, canvas and SelectionAdornerMoved callback come from the base
 * SelectionAdorner. OnMouseMove updates the end point and repaints through OnRender. OnMouseUp
 * calls UpdateSelection before the base handler, so the selection is settled before base release
 * handling runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System;
using TalmeRen.Enumerates;
using Enumerates = TalmeRen.Enumerates;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.Designer.Adorners
{
    public class BoxSelectionAdorner : SelectionAdorner
    {
        private Pen rubberbandPen;

        public BoxSelectionAdorner(DesignerCanvas designerCanvas, Point? dragStartPoint)
            : base(designerCanvas, dragStartPoint)
        {
            rubberbandPen = new Pen(Brushes.LightSlateGray, 1);
            rubberbandPen.DashStyle = new DashStyle(new double[] { 5 }, 1);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Capturing keeps move events coming to the adorner even when the pointer leaves
                // it, so the band keeps following the mouse.
                if (!this.IsMouseCaptured) this.CaptureMouse();
                endPoint = e.GetPosition(this);
                // Moves within 3 pixels on both axes do not raise the callback, so a plain click
                // is not reported as a drag. For example, start (10,10) and end (12,14) differ by
                // 4 on Y, so it fires.
                if (Math.Abs(startPoint.Value.X - endPoint.Value.X) > 3 || Math.Abs(startPoint.Value.Y - endPoint.Value.Y) > 3)
                {
                    SelectionAdornerMoved?.Invoke();
                }
                this.InvalidateVisual();
            }
            else
            {
                if (this.IsMouseCaptured) this.ReleaseMouseCapture();
            }
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            UpdateSelection();
            base.OnMouseUp(e);
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            // Filling the whole render area with a transparent brush makes the adorner
            // hit-testable everywhere, so it receives mouse events across the canvas.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            // Rect(Point, Point) normalises the corners, so dragging up or to the left still gives
            // a positive-size band.
            if (startPoint.HasValue && endPoint.HasValue)
                dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(50,88,202,255)), rubberbandPen, new Rect(startPoint.Value, endPoint.Value));
        }

        protected override void UpdateSelection()
        {
            // The selection is cleared first, so a release with no end point selects nothing.
            designerCanvas.SelectionService.ClearSelection();
            if (startPoint.HasValue && endPoint.HasValue)
            {
                Rect rubberBand = new Rect(startPoint.Value, endPoint.Value);
                List<DesignerItem> topLevelItems = null;
                // In Play mode, items derived from GameItem are left out and cannot be
                // box-selected.
                if(StartupManager.Instance.Mode == Enumerates.AppStartupMode.Play)
                {
                    // Only items with an empty ParentID are tested, so grouped children are never
                    // added on their own.
                    topLevelItems = designerCanvas.Children.OfType<DesignerItem>().Where(o => o.ParentID == Guid.Empty && !(o is DesignerItems.Game.GameItem)).ToList();

                }
                else
                {
                    topLevelItems = designerCanvas.Children.OfType<DesignerItem>().Where(o => o.ParentID == Guid.Empty).ToList();
                }
                foreach (DesignerItem item in topLevelItems)
                {
                    if (item.CanSelection)
                    {
                        if (item.Intersects(rubberBand))
                        {
                            // This reduces to: add the item unless it is animation-hidden while
                            // teaching mode is on.
                            if (!item.IsAnimationHidden || (item.IsAnimationHidden && !StartupManager.Instance.IsTeaching))
                            {
                                designerCanvas.SelectionService.AddToSelection(item);
                            }
                        }
                    }
                }
            }
        }
    }

}
