/*
 * Undoes and redoes creating or deleting a curtain, which lives as a CurtainPaper among the
 * children of the PageExtendPanel rather than on the designer canvas. A null recorded element on
 * the side being restored means the curtain should not exist there, so it is removed by ID.
 * Otherwise a Clone(false) of the recorded element is handed to DesignerPage.GetCurtain to be
 * shown again.
 */
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.WritingPaper.UserControls;
using System;
using System.Linq;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 创建/删除卷帘
    /// </summary>
    public class CreateDeleteCurtainOperater : OperaterBase
    {
        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            CreateDeleteCurtainOperaterParam  param = record as CreateDeleteCurtainOperaterParam;

            param.Parse();

            // No old element means the step created the curtain, so undo removes it.
            if (param.SWElementOld == null)
            {
                DeleteTools(param.ID);
            }
            else
            {
                CreateTools(param.SWElementOld.Clone(false));
            }
        }
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            CreateDeleteCurtainOperaterParam param = record as CreateDeleteCurtainOperaterParam;

            param.Parse();

            // No new element means the step deleted the curtain, so redo removes it again.
            if (param.SWElementNew == null)
            {
                DeleteTools(param.ID);
            }
            else
            {
                CreateTools(param.SWElementNew.Clone(false));
            }
        }

        private void DeleteTools(Guid paramId)
        {
            // If the ElementManager or the panel is missing, the ?. chain yields null and nothing
            // is removed.
            var extendPageCanvas = ServiceRegistry.Get<ElementManager>()?.Get<PageExtendPanel>();
            // The curtain is matched by its SWCurtainModel.ID, and FirstOrDefault takes the first
            // match.
            CurtainPaper menu = extendPageCanvas?.Children.OfType<CurtainPaper>()
                .FirstOrDefault(s => s.SWCurtainModel.ID == paramId);
            if (menu == null) return;
            extendPageCanvas?.Children.Remove(menu);
        }

        private void CreateTools(TalmeRen.Entity.Elements.SWElement createItem)
        {
            // The element is cast to SWCurtain with as, so an element of another type arrives as
            // null.
            ServiceRegistry.DesignerPage.GetCurtain(createItem as TalmeRen.Entity.Elements.WritingPaper.SWCurtain);
        }
    }
}
