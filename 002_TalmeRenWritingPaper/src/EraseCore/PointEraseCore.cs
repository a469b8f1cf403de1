/*
 * Cuts ink strokes along the eraser's path during one erase gesture and reports each affected
 * item's before and after state. OnEraseStarted gathers the page's IEraser children and pools
 * their EraseingStrokes into one collection for an incremental hit tester. OnEraseing feeds that
 * tester eraser positions, and each hit swaps the hit stroke for its remaining pieces in both the
 * pool and the owning item. OnEraseEnd closes the tester and lets each item finish. SetErasePage
 * must be called before OnEraseStarted, which reads the page's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.WritingPaper.UserControls;

namespace TalmeRen.WritingPaper.EraseCore
{
    /// <summary>
    /// 点擦除：一次擦除手势（OnEraseStarted 到 OnEraseEnd）里，橡皮经过之处把页上笔迹切断。
    /// 每次手势前由 SetErasePage 指定页面；结束时每条笔迹的旧元素与擦后结果交给 EraseStrokeHistory。
    /// </summary>
    public class PointEraseCore
    {
        private PaperCanvas currentPage;
        /// <summary>
        /// Items taking part in the current gesture; filled at start and cleared at end.
        /// </summary>
        private List<IEraser> eraserItems = new List<IEraser>();
        /// <summary>
        /// Pool of all items' strokes that the hit tester runs over; kept in step with each item's
        /// EraseingStrokes.
        /// </summary>
        private StrokeCollection strokes = new StrokeCollection();
        /// <summary>
        /// Null when no gesture is active or the page had no strokes; OnEraseing then ignores
        /// points.
        /// </summary>
        private IncrementalStrokeHitTester hitTester;

        /// <summary>
        /// 擦除历史：被擦笔迹擦前的元素（同 ID 的副本；未被擦到时为 null），及擦后留下的笔迹
        /// （未被擦到时为 null，擦断为多条，擦光为空表）
        /// </summary>
        public Action<StrokeElement, List<IEraser>> EraseStrokeHistory { get; set; }

        public void SetErasePage(PaperCanvas page)
        {
            currentPage = page;
        }

        public void OnEraseStarted(EraserHandleEventArgs e)
        {
            // Drops any tester still open from an unfinished gesture before building a new one.
            EndHitTesting();
            strokes = new StrokeCollection();
            eraserItems = currentPage.Children.OfType<IEraser>().ToList();
            foreach (var item in eraserItems)
            {
                item.OnEraseStarted();
                strokes.Add(item.EraseingStrokes);
            }
            StartHitTesting(e);
        }

        public void OnEraseing(EraserHandleEventArgs e)
        {
            if (hitTester != null)
            {
                hitTester.AddPoints(new StylusPointCollection { new StylusPoint(e.EraseingPoint.X, e.EraseingPoint.Y) });
            }
        }

        /// <summary>
        /// 橡皮大小或位置改变：按新大小重新开始命中测试
        /// </summary>
        public void OnEraseChanged(EraserHandleEventArgs e)
        {
            // A tester's shape is fixed when it is created, so a new size needs a new tester;
            // strokes cut so far stay in the pool.
            EndHitTesting();
            StartHitTesting(e);
        }

        public void OnEraseEnd(EraserHandleEventArgs e)
        {
            EndHitTesting();
            foreach (var item in eraserItems)
            {
                // Stays null for items the gesture never touched; the history callback is still
                // invoked for them with that null.
                StrokeElement oldElement = null;
                if (item.IsModified)
                {
                    StrokeElement element = (item as StrokeItem).Element;
                    // Copied before OnEraseCompleted runs; the ID is set by hand so the copy
                    // carries the live element's ID.
                    oldElement = element.Clone(true);
                    oldElement.ID = element.ID;
                }
                var lstEraser = item.OnEraseCompleted();
                // Reset so the next gesture starts with the item unmarked.
                item.IsModified = false;
                EraseStrokeHistory?.Invoke(oldElement, lstEraser);
            }
            eraserItems.Clear();
            strokes.Clear();
        }

        private void StartHitTesting(EraserHandleEventArgs e)
        {
            // An empty pool gives no tester, which makes OnEraseing a no-op for this gesture.
            if (strokes.Any())
            {
                hitTester = strokes.GetIncrementalStrokeHitTester(new RectangleStylusShape(e.EraseingSize.Width, e.EraseingSize.Height));
                hitTester.StrokeHit += HitTester_StrokeHit;
            }
        }

        private void EndHitTesting()
        {
            if (hitTester != null)
            {
                // Unhooked before ending, so this tester can no longer call back into the handler.
                hitTester.StrokeHit -= HitTester_StrokeHit;
                hitTester.EndHitTesting();
                hitTester = null;
            }
        }

        /// <summary>
        /// 被击中的笔迹换成擦后剩下的几段
        /// </summary>
        private void HitTester_StrokeHit(object sender, StrokeHitEventArgs e)
        {
            // Finds which item owns the hit stroke; a stroke that no item holds is left alone.
            var eraseItem = eraserItems.FirstOrDefault(i => i.EraseingStrokes.Contains(e.HitStroke));
            if (eraseItem == null)
            {
                return;
            }

            var remains = e.GetPointEraseResults();
            // The pieces go into the pool the tester was built over as well as into the item, so
            // later eraser points in the same gesture can cut them again.
            strokes.Add(remains);
            strokes.Remove(e.HitStroke);
            eraseItem.EraseingStrokes.Add(remains);
            eraseItem.EraseingStrokes.Remove(e.HitStroke);
            eraseItem.IsModified = true;

            (eraseItem as StrokeItem).UpdateVisual();
        }
    }
}
