/*
 * Undoes and redoes page insertion and deletion, with the page stored in the record as JSON. An
 * empty OldAttribute with a non-empty NewAttribute marks an insert, and the reverse marks a
 * delete. Restoring a page deserializes it, builds and initializes its view model, inserts it at
 * its stored position and, for game pages, sets up the game layout. Removing a page deletes it by
 * Guid. Any other combination, such as both attributes empty or both set, does nothing.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Common;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity.Pages;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 页面更新操作
    /// </summary>
    public class PageUpdateOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            if (record.OldAttribute == string.Empty && record.NewAttribute != string.Empty)
            {
                var swPage = JsonHelper.ToObject<SWPage>(record.NewAttribute);
                var pageVM = new PageVM(swPage);
                pageVM.InitBySwPage();
                // The stored page number minus one is the insert index, so page number 3 is
                // inserted at index 2.
                ServiceRegistry.DocumentVM.PageControllerVM.InsertPage(swPage.IntPageNumber - 1, pageVM);
                if (swPage.IsGamePage())
                {
                    // The game layout is set up after InsertPage, using the content of the view
                    // model that was just inserted.
                    ServiceRegistry.GameService.InitialGameLayout(swPage.GameData, pageVM.PageContent);
                }
            }
            else if (record.OldAttribute != string.Empty && record.NewAttribute == string.Empty)
            {
                var swPage = JsonHelper.ToObject<SWPage>(record.OldAttribute);
                ServiceRegistry.DocumentVM.PageControllerVM.DeletePageByGuid(swPage.Guid);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            if (record.OldAttribute == string.Empty && record.NewAttribute != string.Empty)
            {
                var swPage = JsonHelper.ToObject<SWPage>(record.NewAttribute);
                // To undo an insert, only the Guid from the serialized page is needed to find and
                // delete the page.
                ServiceRegistry.DocumentVM.PageControllerVM.DeletePageByGuid(swPage.Guid);
            }
            else if (record.OldAttribute != string.Empty && record.NewAttribute == string.Empty)
            {
                var swPage = JsonHelper.ToObject<SWPage>(record.OldAttribute);
                var pageVM = new PageVM(swPage);
                pageVM.InitBySwPage();
                ServiceRegistry.DocumentVM.PageControllerVM.InsertPage(swPage.IntPageNumber - 1, pageVM);
                if (swPage.IsGamePage())
                {
                    ServiceRegistry.GameService.InitialGameLayout(swPage.GameData, pageVM.PageContent);
                }
            }
        }
    }
}
