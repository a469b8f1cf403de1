/*
 * Base for designer items whose erased part is kept as a clip. A stroke calls OnEraseStarted, then
 * OnErasing for each move, then OnEraseCompleted. Each point is moved from canvas coordinates into
 * EraseTarget and passed to one ClipEraser with the current clip, or with a whole-area rectangle
 * before the first cut. A returned geometry replaces ClipGeometry, whose override applies and
 * stores it. Completion reports whether anything was removed.
 */
using System.Windows;
using System.Windows.Media;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 可被橡皮擦除的元件：擦去后剩下的区域作为裁剪（ClipGeometry）保存
    /// </summary>
    public abstract class ClipErasableItem : DesignerItem, IErasableShape
    {
        /// <summary>
        /// Holds the previous point of the current stroke between calls; Start and Complete clear
        /// it.
        /// </summary>
        private readonly ClipEraser _clipEraser = new ClipEraser();

        public abstract bool IsErased { get; set; }

        public abstract PathGeometry ClipGeometry { get; set; }

        /// <summary>
        /// 被擦除的控件（擦除点换算到它的坐标）；为 null 时不擦除
        /// </summary>
        protected abstract UIElement EraseTarget { get; }

        /// <summary>
        /// 第一次擦除前的裁剪区域：元件外框各边再放出一个线宽
        /// </summary>
        public virtual PathGeometry GenerateWholeAreaGeometry()
        {
            // Example: stroke thickness 4 on a 100×50 item gives the rectangle (-4,-4,108,58), so
            // the stroke drawn past the outline is also inside the first clip.
            double margin = SwElement.IntStrokeThickness;
            PathGeometry whole = new PathGeometry();
            whole.AddGeometry(new RectangleGeometry(new Rect(-margin, -margin, SwElement.DblWidth + margin * 2, SwElement.DblHeight + margin * 2)));
            return whole;
        }

        public void OnEraseStarted(EraserHandleEventArgs e)
        {
            _clipEraser.Start();
            HandleErasing(e);
        }

        public void OnErasing(EraserHandleEventArgs e)
        {
            HandleErasing(e);
        }

        public bool OnEraseCompleted(EraserHandleEventArgs e)
        {
            return _clipEraser.Complete();
        }

        public void SetClipGeometry(string gmtryData)
        {
            // Stored data is parsed only while IsErased is true; otherwise the clip is cleared.
            // The setters in ErasableShapeItem, MaskableDesignerItem and TeachingShapeItem then
            // also set IsErased to false.
            ClipGeometry = IsErased && !string.IsNullOrEmpty(gmtryData) ? GeometryHelper.ParseToPathGeomtry(gmtryData) : null;
        }

        private void HandleErasing(EraserHandleEventArgs e)
        {
            // With no target, such as an unmasked MaskableDesignerItem, or with no canvas, the
            // point is ignored.
            if (!(EraseTarget is UIElement target) || CurrentCanvas == null)
            {
                return;
            }
            Point point = CurrentCanvas.TranslatePoint(e.EraseingPoint, target);
            // A null result means nothing was cut, so the current clip stays.
            var geometry = _clipEraser.Erase(ClipGeometry ?? GenerateWholeAreaGeometry(), point, e.EraseingSize);
            if (geometry != null)
            {
                ClipGeometry = geometry;
            }
        }
    }
}
