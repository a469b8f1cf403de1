/*
 * Replays the creation or deletion of a music-part selector on the designer page as one undoable
 * step. Redo and Undo both parse the record and tell the direction from which snapshot is null. A
 * null new item means the recorded step was a deletion, and a null old item means it was a
 * creation. CreateItem rebuilds the part from a clone and puts the recorded ID back on it.
 * DeleteItem removes a part by its model's ID, so both paths depend on that ID staying the same.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.MusicSelPart;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.HistoryCenter.Operaters.MusicSelPart
{
    /// <summary>
    /// 创建\删除乐谱选择器操作
    /// </summary>
    public class CreateDeleteMusicSelPartItemOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as CreateDeleteMusicSelPartItemOperaterParam;
            param.Parse();
            // A null NewItem marks the recorded step as a deletion, so redo deletes the old item
            // again.
            if (param.NewItem==null)
            {
                DeleteItem(param.OldItem);
            }
            else
            {
                CreateItem(param.ID, param.NewItem);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as CreateDeleteMusicSelPartItemOperaterParam;
            param.Parse();
            // This mirrors Redo: a null OldItem marks a creation, so undo removes the item that
            // was created.
            if (param.OldItem == null)
            {
                DeleteItem(param.NewItem);
            }
            else
            {
                CreateItem(param.ID, param.OldItem);
            }
        }

        private void CreateItem(System.Guid itemID, SWMusicPart model)
        {
            // The page receives a clone instead of the model held in the record, so the record can
            // be replayed more than once.
            var newModel = model.Clone(false) as SWMusicPart;
            var design =  ServiceRegistry.DesignerPage.CreateMusicSelPart(newModel, false);
            // The recorded ID is written after creation so the rebuilt part can still be found by
            // ID, which DeleteItem needs on a later undo or redo.
            design.SwElement.ID = itemID;
        }

        private void DeleteItem(SWMusicPart model)
        {
            ServiceRegistry.DesignerPage.RemoveMusicSelPart(model.ID, false);
        }
    }
}
