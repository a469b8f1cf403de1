/*
 * Keeps at most one MediaItemAdorner on the node's adorner layer during a media item drag.
 * AddNodeAdorner creates it, UpdateNodeAdorner and SetDragTarget feed it the cursor and target
 * from QueryContinueDrag, and RemoveNodeAdorner detaches it.
 */
using System.Windows;
using System.Windows.Documents;
using TalmeRen.Tree.LayoutHelper;
using TalmeRen.Tree.UserControls;

namespace TalmeRen.Tree.Drag
{
    /// <summary>
    /// 移动时，跟随鼠标显示的图片
    /// </summary>
    public class MediaItemAdornerManager
    {
        private readonly NodeBase nodeBase;
        private MediaItemAdorner currentAdorner;
        public bool IsDragging;
        public MediaItem DragItem;
        internal MediaItemLayoutInfo LayoutInfo
        {
            get
            {
                // Null outside a drag, since the target is stored on the adorner.
                if (currentAdorner != null)
                {
                    return currentAdorner.LayoutInfo;
                }

                return null;
            }
        }

        public MediaItemAdornerManager(NodeBase nodeBase)
        {
            this.nodeBase = nodeBase;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="mediaItem"></param>
        /// <param name="downPos"> </param>
        internal void AddNodeAdorner(MediaItem mediaItem, Point downPos)
        {
            // DragItem is replaced on every call, but an adorner is created only when none exists,
            // so a repeated call keeps the first item and grab point.
            DragItem = mediaItem;
            //新增一个
            if (currentAdorner == null)
            {
                this.currentAdorner = new MediaItemAdorner(nodeBase, mediaItem, downPos);
                AdornerLayer.GetAdornerLayer(this.nodeBase).Add(currentAdorner);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        internal void RemoveNodeAdorner()
        {
            if (currentAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(this.nodeBase).Remove(currentAdorner);
                // Clearing the reference lets the next AddNodeAdorner create a fresh adorner.
                currentAdorner = null;
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        internal void UpdateNodeAdorner(Point mousePos)
        {
            if (currentAdorner != null)
            {
                //移动时判定装饰器实际大小对应的逻辑树的值
                currentAdorner.MousePos = mousePos;
                // Updating the layer redraws its adorners, so OnRender runs with the new MousePos.
                AdornerLayer.GetAdornerLayer(this.nodeBase).Update();
            }
        }

        internal void SetDragTarget(MediaItemLayoutInfo layoutInfo)
        {
            if (currentAdorner != null)
            {
                this.currentAdorner.SetDragInfo(layoutInfo);
            }
        }
    }
}
