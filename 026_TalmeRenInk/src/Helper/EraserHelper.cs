/*
 * Sits between the renderer's erase events and the PenCanvas. Each start, move and end first
 * updates a lock-guarded map of eraser rectangles keyed by DownID, then forwards the event to the
 * canvas. CheckEraseDevice reads the same map, so a new press that lands inside any live eraser
 * rectangle can be told apart as an eraser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.Ink.Helper
{
    /// <summary>
    /// 擦除助手：渲染器的擦除事件转给画布，并记录正在擦除的橡皮区域
    /// </summary>
    public class EraserHelper
    {
        private readonly PenCanvas canvas;

        /// <summary>
        /// 正在擦除的橡皮区域(以橡皮为中心)，按每次按下的 DownID 记录
        /// </summary>
        private readonly Dictionary<Guid, Rect> dictEraser = new Dictionary<Guid, Rect>();

        /// <summary>
        /// Guards dictEraser, and every read or write of the map in this class takes it; the canvas
        /// calls are made outside the lock.
        /// </summary>
        private readonly object objLock = new object();

        public EraserHelper(PenCanvas canvas)
        {
            this.canvas = canvas;
        }

        /// <summary>
        /// 落点在正在擦除的橡皮区域内时，这次按下也是橡皮
        /// </summary>
        public bool CheckEraseDevice(Point point)
        {
            lock (objLock)
            {
                return dictEraser.Values.Any(rect => rect.Contains(point));
            }
        }

        public void OnEraseStarted(object sender, EraserHandleEventArgs e)
        {
            lock (objLock)
            {
                // The indexer assignment means a repeated start with the same DownID replaces its
                // rectangle instead of throwing.
                dictEraser[e.DownID] = GetEraserRect(e.EraseingPoint, e.EraseingSize);
            }
            canvas.OnEraseStarted(sender, e);
        }

        public void OnEraseing(object sender, EraserHandleEventArgs e)
        {
            lock (objLock)
            {
                // A move for a DownID that never started, or already ended, leaves the map alone
                // but is still forwarded. Otherwise the size from the start is kept and only the
                // centre follows the point.
                if (dictEraser.TryGetValue(e.DownID, out Rect rect))
                {
                    dictEraser[e.DownID] = GetEraserRect(e.EraseingPoint, rect.Size);
                }
            }
            canvas.OnEraseing(sender, e);
        }

        /// <summary>
        /// 画布没有橡皮画布，只转发结束事件
        /// </summary>
        public void OnEraseEnd(object sender, EraserHandleEventArgs e)
        {
            lock (objLock)
            {
                dictEraser.Remove(e.DownID);
            }
            canvas.InvokeEraseEnd(sender, e);
        }

        private static Rect GetEraserRect(Point point, Size size)
        {
            // Centres the rectangle on the point: point (100,50) with size 40×20 gives
            // Rect(80,40,40,20).
            return new Rect(point.X - size.Width / 2, point.Y - size.Height / 2, size.Width, size.Height);
        }
    }
}
