/*
 * Link whose target is the StrUrl string. The constructor tags it Url, and the string is stored as
 * given, with no format check.
 */
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.ObjectLinks
{
    /// <summary>
    /// URL链接对象
    /// </summary>
    public class SWUrlLink: SWBaseLink
    {
        public SWUrlLink()
        {
            SwLinkType = SWObjectLinkType.Url;
        }

        private string strUrl;

        public string StrUrl
        {
            get { return strUrl; }
            set
            {
                strUrl = value;
                RaisePropertyChanged("StrUrl");
            }
        }
    }
}
