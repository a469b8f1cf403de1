/*
 * Switches a video or image item's source between its old and new value, for undo and redo. Each
 * direction finds the canvas item by the MediaSourceOperaterParam's ID. It then hands the item and
 * the stored attribute string, NewAttribute on redo or OldAttribute on undo, to the designer view
 * model's ChangeVideoSource or ChangeImageSource.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// MediaSourceOperater 操作媒体资源的路径更新
    /// </summary>
    public class MediaSourceOperater : OperaterBase
    {
        /// <summary>
        /// 重做操作
        /// </summary>
        public override void Redo(OperaterParamBase record)
        {
            var param = record as MediaSourceOperaterParam;
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            // Only a Video record on a VideoItem, or an Image record on an ImageItem, is applied;
            // every other combination does nothing.
            if (param.Type == SWElementType.Video && item is Designer.DesignerItems.VideoItem)
            {
                ServiceRegistry.DesignerVM.ChangeVideoSource(item as Designer.DesignerItems.VideoItem, param.NewAttribute);
            }
            else if (param.Type == SWElementType.Image && item is Designer.DesignerItems.ImageItem)
            {
                ServiceRegistry.DesignerVM.ChangeImageSource(item as Designer.DesignerItems.ImageItem, param.NewAttribute);
            }
        }
        /// <summary>
        /// 撤销操作
        /// </summary>
        public override void Undo(OperaterParamBase record)
        {
            var param = record as MediaSourceOperaterParam;
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            if (param.Type == SWElementType.Video && item is Designer.DesignerItems.VideoItem)
            {
                ServiceRegistry.DesignerVM.ChangeVideoSource(item as Designer.DesignerItems.VideoItem, param.OldAttribute);
            }
            else if (param.Type == SWElementType.Image && item is Designer.DesignerItems.ImageItem)
            {
                ServiceRegistry.DesignerVM.ChangeImageSource(item as Designer.DesignerItems.ImageItem, param.OldAttribute);
            }
        }
    }
}
