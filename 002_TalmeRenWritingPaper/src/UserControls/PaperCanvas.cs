/*
 * Hosts strokes on a transparent canvas, each as a StrokeItem or PaintStrokeItem child whose
 * element stores the stroke's points relative to its own top-left corner, plus its X and Y
 * position. AddStrokeElement and AddPaintPenElement turn a canvas-space stroke into that form, and
 * StrokeItem calls back into them when an erase splits a stroke. The ObjHistoryManager created in
 * the constructor reports undo availability, which the canvas caches and re-raises through
 * UndoEventEnable. It also reports undo requests, which remove the stroke whose ID the record
 * carries.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Media;
using TalmeRen.Ink;
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.History;
using TalmeRen.History.Model;
using TalmeRen.WritingPaper.Model;
using PenStroke = TalmeRen.Ink.PaintPenStroke;
using TalmeRen.Interface.Paint;
using System.Windows;

namespace TalmeRen.WritingPaper.UserControls
{
    public class PaperCanvas : Canvas
    {

        #region 属性

        /// <summary>
        /// 历史对象
        /// </summary>
        public ObjHistoryManager HistoryManager { get; set; }
        public delegate  void UndoEnableHandler(bool enable);
        public event UndoEnableHandler UndoEventEnable;
        /// <summary>
        /// Last state reported by the history manager; false until the first report, and the value
        /// RefreshUndoEnable sends again.
        /// </summary>
        private bool undoEnable;

        #endregion

        #region Construct Methd

        public PaperCanvas()
        {
            // A transparent brush, unlike no background at all, makes the empty canvas area
            // hit-testable, so pointer input reaches it everywhere.
            this.Background = Brushes.Transparent;
            this.HistoryManager = new ObjHistoryManager(50);
            // Removing before adding keeps exactly one subscription per handler.
            HistoryManager.UndoOperationHandler -= HistoryManager_UndoOperationHandler;
            HistoryManager.UndoOperationHandler += HistoryManager_UndoOperationHandler;
            HistoryManager.UndoEventEnable -= HistoryManager_UndoEventEnable;
            HistoryManager.UndoEventEnable += HistoryManager_UndoEventEnable;
        }
        /// <summary>
        /// Re-raises the cached state without asking the history manager, for example so that a
        /// listener attached after the last change gets the current value.
        /// </summary>
        public void RefreshUndoEnable()
        {
            UndoEventEnable?.Invoke(undoEnable);
        }
        /// <summary>
        /// 撤销回退状态变化事件
        /// </summary>
        /// <param name="enable"></param>
        private void HistoryManager_UndoEventEnable(bool enable)
        {
            undoEnable = enable;
            UndoEventEnable?.Invoke(undoEnable);
        }

        /// <summary>
        /// 撤销回退
        /// </summary>
        private void HistoryManager_UndoOperationHandler(object record)
        {
            if (record != null)
            {
                // The record's NewObj must format as a Guid string; undoing removes the stroke
                // item whose element has that ID, and nothing is removed if none matches.
                ObjRecord obj = record as ObjRecord;
                Guid id = new Guid(obj.NewObj.ToString());
                List<Guid> sts = new List<Guid>(); sts.Add(id);
                this.RemoveStrokeElementByID(sts);
            }
        }
        #endregion

        #region AddStroke


        public StrokeItem AddStrokeElement(Stroke stroke)
        {
            // Works on a clone so the caller's stroke keeps its canvas coordinates.
            Stroke strokeClone = stroke.Clone();
            // Width is truncated to int for StrokeThickness (2.7 becomes 2); the color is kept in
            // string form, which StrokeItem parses back when drawing.
            StrokeElement element = new StrokeElement
            {
                StrokeThickness = (int)stroke.DrawingAttributes.Width,
                StrokeColor = stroke.DrawingAttributes.Color.ToString()
            };

            // The bounds include the pen width; shifting by their top-left puts the drawn stroke
            // at the element's origin, and X/Y hold the offset. For bounds (120, 80, 30, 10) the
            // points move by (-120, -80) and the element gets X 120, Y 80, Width 30, Height 10.
            Rect rect = strokeClone.GetBounds();

            Matrix matrix1 = new Matrix();
            matrix1.Translate(-rect.Left, -rect.Top);
            {
                strokeClone.Transform(matrix1, true);
            }

            element.DrawingAttributes = strokeClone.DrawingAttributes;
            element.StylusPoints = strokeClone.StylusPoints;

            element.X = rect.Left;
            element.Y = rect.Top;
            element.Width = rect.Width;
            element.Height = rect.Height;

            // Owner is set before the item is added so the item can later call back into this
            // canvas; UpdateStrokeVisual then builds the drawn stroke from the element.
            var strokeItem = new StrokeItem(element) { Owner = this };
            this.Children.Add(strokeItem);

            strokeItem.UpdateStrokeVisual();
            return strokeItem;
        }

        /// <summary>
        /// Same conversion as AddStrokeElement, also carrying the pen's PenFile into a
        /// PaintStrokeElement.
        /// </summary>
        public  PaintStrokeItem AddPaintPenElement(PenStroke pencilStroke)
        {

            Stroke stroke = pencilStroke.Clone();
            PaintStrokeElement element = new PaintStrokeElement
            {
                 PenFile = pencilStroke.PenFile,
                StrokeThickness = (int)pencilStroke.DrawingAttributes.Width,
                StrokeColor = pencilStroke.DrawingAttributes.Color.ToString()
            };

            Rect rect = stroke.GetBounds();

            Matrix matrix1 = new Matrix();
            matrix1.Translate(-rect.Left, -rect.Top);
            {
                stroke.Transform(matrix1, true);
            }

            element.DrawingAttributes = stroke.DrawingAttributes;
            element.StylusPoints = stroke.StylusPoints;
            element.X = rect.Left;
            element.Y = rect.Top;
            element.Width = rect.Width;
            element.Height = rect.Height;

            var strokeItem = new PaintStrokeItem(element) { Owner = this };
            this.Children.Add(strokeItem);

            strokeItem.UpdateStrokeVisual();
            return strokeItem;

        }

        public void RemoveStrokeElement(StrokeItem item)
        {
            this.Children.Remove(item);
        }
        
        public void RemoveStrokeElementByID(List<Guid> ids)
        {
            // Snapshot of the StrokeItem children, so removing items does not disturb the search;
            // IDs with no match are skipped, and only the first item for each ID is removed.
            List<StrokeItem> items = this.Children.OfType<StrokeItem>().ToList();
            foreach (Guid guid in ids)
            {
                StrokeItem strokeItem = items.Find(i => i.Element.ID == guid);
                if (strokeItem != null)
                {
                    this.Children.Remove(strokeItem);
                }
            }
        }

        /// <summary>
        /// Removes every child but leaves HistoryManager and its records as they are.
        /// </summary>
        public void ClearAll()
        {
            this.Children.Clear();
        }
        #endregion
    }
}
