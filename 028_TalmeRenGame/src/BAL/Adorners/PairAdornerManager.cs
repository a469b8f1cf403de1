/*
 * Places PairAdorner images on an element's adorner layer, either as lasting overlays or as one
 * temporary overlay that fades on its own. The temporary path starts a background task that
 * changes the adorner's opacity about every 10 ms through the application dispatcher and then
 * removes it. RemovePairTempAdorner sets a flag that this task polls so it can end early.
 * RemovePairAdorner clears every adorner attached to the element, whichever method added it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Documents;

namespace TalmeRen.Game.BAL.Adorners
{
    public class PairAdornerManager
    {
        /// <summary>
        /// 结束绘制
        /// </summary>
        bool isStopPairTempAdorner;

        public void AddPairAdorner(System.Windows.UIElement adornerContainer,string imgPath, System.Windows.Rect rect)
        {
            PairAdorner twoPointAdorner = new PairAdorner(adornerContainer, imgPath);

            twoPointAdorner.RecPosition = rect;

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(adornerContainer);
            // GetAdornerLayer returns null when the element has no adorner layer above it; the
            // adorner is then dropped without error.
            if (layer == null)
                return;
            layer.Add(twoPointAdorner);
        }

        public void RemovePairAdorner(System.Windows.UIElement adornerContainer)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(adornerContainer);
            if (layer != null)
            {
                // Removes all adorners on the element, not only PairAdorners.
                var view = layer.GetAdorners(adornerContainer);
                if (view == null) return;
                foreach (var temp in view)
                {
                    layer.Remove(temp);
                }
            }
        }

        /// <summary>
        /// 添加一个订完临时Adorner
        /// </summary>
        public void AddPairTempAdorner(System.Windows.UIElement adornerContainer, string imgPath, System.Windows.Rect rect)
        {
            PairAdorner currentAdorner = new PairAdorner(adornerContainer, imgPath);

            currentAdorner.RecPosition = rect;

            this.isStopPairTempAdorner = false;

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(adornerContainer);
            if (layer == null)
                return;
            layer.Add(currentAdorner);

            Task task = new Task(() =>
            {
                // 150 steps of a 10 ms sleep plus a dispatcher call, about 1.5 s. Starting at 0.5,
                // steps 0–49 subtract 0.01 each (down to 0.0), steps 50–100 add 0.01 each (up to
                // 0.51), and steps 101–149 subtract again (down to 0.02).
                for (int i = 0; i < 150; i++)
                {
                    if (this.isStopPairTempAdorner)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(10);

                    // Checked again after the sleep so a stop that arrives during the sleep skips
                    // the last opacity step.
                    if (this.isStopPairTempAdorner)
                    {
                        break;
                    }

                    // The adorner and the layer belong to the UI thread, so changes go through
                    // Invoke, which blocks the task until each step is done.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (i < 50 || i > 100)
                        {
                            currentAdorner.DblOpacity -= 0.01;
                        }
                        else
                        {
                            currentAdorner.DblOpacity += 0.01;
                        }

                        layer.Update();

                    });
                }

                // Runs after a full run and after an early stop, so the temporary adorner is
                // always taken off the layer.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    layer.Remove(currentAdorner);
                });

            });

            task.Start();
        }

        public void RemovePairTempAdorner()
        {
            this.isStopPairTempAdorner = true;
        }
    }
}
