/*
 * Link to another page, identified by IntPageIndex. The constructor tags it Page, so code that
 * switches on SwLinkType can recognize it.
 */
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.ObjectLinks
{
    /// <summary>
    /// 页面链接对象
    /// </summary>
    public class SWPageLink : SWBaseLink
    {
        public SWPageLink()
        {
            SwLinkType = SWObjectLinkType.Page;
        }

        private int intPageIndex;

        public int IntPageIndex
        {
            get { return intPageIndex; }
            set
            {
                intPageIndex = value;
                RaisePropertyChanged("IntPageIndex");
            }
        }
    }
}
