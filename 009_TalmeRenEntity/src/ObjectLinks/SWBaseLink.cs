/*
 * Common observable base for link objects, holding a title and a link type. Each subclass sets
 * SwLinkType in its constructor, but the setter is public, and nothing here keeps the value
 * matching the subclass afterwards.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;
namespace TalmeRen.Entity.ObjectLinks
{
    /// <summary>
    /// 链接对象基类
    /// </summary>
    public class SWBaseLink : NotificationObject
    {
        private string strTitle;

        public string StrTitle
        {
            get { return strTitle; }
            set {
                strTitle = value;
                RaisePropertyChanged("StrTitle");
            }
        }
        private SWObjectLinkType swLinkType;

        public SWObjectLinkType SwLinkType
        {
            get { return swLinkType; }
            set
            {
                swLinkType = value;
                RaisePropertyChanged("SwLinkType");
            }
        }
    }
}
