/*
 * Undoes and redoes adding or removing a designer item on a given page. The page is found through
 * ServiceRegistry.DocumentVM.PageControllerVM by PageID, so this reaches items on any page and not
 * only the current canvas. A null recorded element means the item is absent on that side and is
 * removed. Otherwise a designer item is built from a Clone(false) of the recorded element, given
 * the recorded ID and added to the page.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.ViewModels.Page;
using TalmeRen.ExMessageBox;
using System;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 创建/删除元素
    /// </summary>
    public class CreateDeleteItemOperater : OperaterBase
    {
        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            CreateDeleteItemOperaterParam param = record as CreateDeleteItemOperaterParam;

            param.Parse();

            // A null SWElementOld means the item did not exist before the step, so undo deletes
            // it; otherwise the step removed it and undo rebuilds it.
            if (param.SWElementOld == null)
            {
                DeleteItem(param.PageID, param.ID);
            }
            else
            {
                // record.ID and param.ID are the same value, because param is record viewed under
                // another type.
                CreateItem(param.PageID, record.ID, param.SWElementOld.Clone(false));
            }
        }
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            CreateDeleteItemOperaterParam param = record as CreateDeleteItemOperaterParam;

            param.Parse();

            // A null SWElementNew means the step removed the item, so redo removes it again.
            if (param.SWElementNew == null)
            {
                DeleteItem(param.PageID, param.ID);
            }
            else
            {
                CreateItem(param.PageID, record.ID, param.SWElementNew.Clone(false));
            }
        }

        void DeleteItem(Guid pageID, Guid itemID)
        {
            PageVM pageVM = ServiceRegistry.DocumentVM.PageControllerVM.GetPageVMByID(pageID);

            // If the page is no longer present, the call does nothing.
            if (pageVM == null)
                return;

            DesignerItem item = pageVM.PageContent.DesignerCanvas.GetDesignerItemByID(itemID);

            if (item != null)
            {
                pageVM.PageContent.RemoveDesignerItem(item, false);

                // The selection is cleared after removal so it no longer holds the removed item.
                pageVM.PageContent.DesignerCanvas.SelectionService.ClearAndCallSelectionChanged();
            }
        }

        void CreateItem(Guid pageID, Guid itemID, TalmeRen.Entity.Elements.SWElement createItem)
        {
            PageVM pageVM = ServiceRegistry.DocumentVM.PageControllerVM.GetPageVMByID(pageID);

            if (pageVM == null)
                return;

            // The factory picks the designer item type from the element.
            var item = DesignerItemFactory.Create(createItem);
            // The recorded ID is set on the rebuilt element so that later history records, which
            // find items by ID, still reach it.
            item.SwElement.ID = itemID;
            item.SetDynamicAssignment();
            pageVM.PageContent.AddDesignerItem(item);

            // UpdateLayout runs right after the add, so the page's layout is current before
            // control returns.
            pageVM.PageContent.UpdateLayout();
        }
    }
}
