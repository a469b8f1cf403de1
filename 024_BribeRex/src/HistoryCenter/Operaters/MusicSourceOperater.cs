/*
 * Undoes and redoes edits to a music list item's tracks by calling the designer view model. The
 * kind of edit is inferred from the two paths in the MusicSourceOperaterParam. An empty old path
 * with a non-empty new path means an add, the reverse means a delete, and anything else is treated
 * as a reorder from oldLocation to newLocation.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// MusicSourceOperater 操作音乐列表的添加删除与排序
    /// </summary>
    public class MusicSourceOperater : OperaterBase
    {
        /// <summary>
        /// 重做操作
        /// </summary>
        public override void Redo(OperaterParamBase record)
        {
            //添加或删除
            var param = record as MusicSourceOperaterParam;
            param.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            // Paths are compared with string.Empty, so a null path counts as non-empty, and two
            // null paths fall through to the reorder branch.
            if (param.oldPath== string.Empty&&param.newPath!=string.Empty)
            {
                //重做为增加
                ServiceRegistry.DesignerVM.AddMusicSource(item as MusicListItem, param.newLocation, param.newPath,param.newName);
            }
            else if(param.oldPath !=string.Empty && param.newPath == string.Empty)
            {
                //重做为删除
                ServiceRegistry.DesignerVM.DeleteMusicSource(item as MusicListItem, param.oldLocation, param.oldPath);
            }
            else
            {
                //重做为排序
                ServiceRegistry.DesignerVM.SortMusicList(item as MusicListItem, param.oldLocation, param.newLocation);
            }
        }
        /// <summary>
        /// 撤销操作
        /// </summary>
        public override void Undo(OperaterParamBase record)
        {
            var param = record as MusicSourceOperaterParam;
            param.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            // Undo runs the opposite call. An add is removed at newLocation with newPath, a delete
            // is re-added at oldLocation with oldPath and oldName, and a reorder swaps the two
            // locations.
            if (param.oldPath == string.Empty && param.newPath != string.Empty)
            {
                //撤销添加的操作为删除
                ServiceRegistry.DesignerVM.DeleteMusicSource(item as MusicListItem, param.newLocation, param.newPath);
            }
            else if (param.oldPath != string.Empty && param.newPath == string.Empty)
            {
                //撤销删除的操作为添加
                ServiceRegistry.DesignerVM.AddMusicSource(item as MusicListItem, param.oldLocation, param.oldPath,param.oldName);
            }
            else
            {
                //撤销排序的操作为再次排序
                ServiceRegistry.DesignerVM.SortMusicList(item as MusicListItem, param.newLocation, param.oldLocation);
            }
        }
    }
}
