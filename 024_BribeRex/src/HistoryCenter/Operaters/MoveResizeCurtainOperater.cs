/*
 * Restores a curtain's position and size on undo and redo. The curtain is found among the
 * CurtainPaper children of the PageExtendPanel held by the ElementManager, matched by
 * SWCurtainModel.ID. Its model's DblX, DblY, DblWidth and DblHeight are then overwritten with the
 * recorded old or new values. When no matching curtain or model is present, nothing changes.
 */
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity.Elements;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.WritingPaper.UserControls;
using System.Linq;

namespace BribeRex.HistoryCenter.Operaters
{
    public class MoveResizeCurtainOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            MoveResizeCurtainOperaterParam operateParam = record as MoveResizeCurtainOperaterParam;
            operateParam.Parse();
            // If the ElementManager or the panel is missing, the ?. chain leaves target null and
            // the method returns.
            var extendPageCanvas = ServiceRegistry.Get<ElementManager>()?.Get<PageExtendPanel>();
            CurtainPaper target = extendPageCanvas?.Children.OfType<CurtainPaper>()
                .FirstOrDefault(s => s.SWCurtainModel.ID == operateParam.ID);
            if (target == null) return;
            if (target.SWCurtainModel != null)
            {
                // All four values come from the New group, so position and size are restored
                // together rather than one without the other.
                target.SWCurtainModel.DblX = operateParam.DblLocationXNew;
                target.SWCurtainModel.DblY = operateParam.DblLocationYNew;
                target.SWCurtainModel.DblWidth = operateParam.DblWidthNew;
                target.SWCurtainModel.DblHeight = operateParam.DblHeightNew;
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            MoveResizeCurtainOperaterParam operateParam = record as MoveResizeCurtainOperaterParam;
            operateParam.Parse();
            // Undo uses the same lookup as Redo, so the curtain must still be among the panel's
            // children.
            var extendPageCanvas = ServiceRegistry.Get<ElementManager>()?.Get<PageExtendPanel>();
            CurtainPaper target = extendPageCanvas?.Children.OfType<CurtainPaper>()
                .FirstOrDefault(s => s.SWCurtainModel.ID == operateParam.ID);
            if (target == null) return;
            if (target.SWCurtainModel != null)
            {
                // Undo writes the Old group of the same four values.
                target.SWCurtainModel.DblX = operateParam.DblLocationXOld;
                target.SWCurtainModel.DblY = operateParam.DblLocationYOld;
                target.SWCurtainModel.DblWidth = operateParam.DblWidthOld;
                target.SWCurtainModel.DblHeight = operateParam.DblHeightOld;
            }
        }
    }
}
