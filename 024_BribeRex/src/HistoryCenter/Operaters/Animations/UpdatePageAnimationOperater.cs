/*
 * Undoes and redoes a page-level animation change. It deserialises the stored JSON and hands the
 * result to the animation service for the page with the recorded number. Both directions are
 * identical except for which attribute they read, and neither calls Parse on the record.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using TalmeRen.Animation.Entity;
using TalmeRen.Utilities;
using System.Linq;
using BribeRex.Common;
using BribeRex.ViewModels.Page;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class UpdatePageAnimationOperater : OperaterBase
    {
                
        public override void Redo(OperaterParamBase record)
        {
            UpdatePageAnimationOperaterParam operaterParam = record as UpdatePageAnimationOperaterParam;
            PageAnimation pa = null;

            // The page is looked up by its number when the step is replayed, so the change goes to
            // whichever page has that number at that time.
            PageVM pageVm = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(i => i.SwPage.IntPageNumber == operaterParam.pageNum);

            // An empty attribute leaves pa null, and null is what the service receives.
            if (!string.IsNullOrEmpty(operaterParam.NewAttribute))
            {
                pa = JsonHelper.ToObject<PageAnimation>(operaterParam.NewAttribute);
            }

            ServiceRegistry.Animation.UpdatePageAnimationByID(pa, pageVm.SwPage.Guid);
        }

        public override void Undo(OperaterParamBase record)
        {
            UpdatePageAnimationOperaterParam operaterParam = record as UpdatePageAnimationOperaterParam;
            PageAnimation pa = null;

            PageVM pageVm = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(i => i.SwPage.IntPageNumber == operaterParam.pageNum);

            if (!string.IsNullOrEmpty(operaterParam.OldAttribute))
            {
                pa = JsonHelper.ToObject<PageAnimation>(operaterParam.OldAttribute);
            }

            ServiceRegistry.Animation.UpdatePageAnimationByID(pa, pageVm.SwPage.Guid);
        }
    }
}
