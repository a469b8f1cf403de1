/*
 * Link whose target is a ToolsType value. The constructor tags it Tool, and the setter raises a
 * ToolsType change notification.
 */
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.ObjectLinks
{
    /// <summary>
    /// 功能插件链接对象
    /// </summary>
    public class SWToolsLink : SWBaseLink
    {
        public SWToolsLink()
        {
            SwLinkType = SWObjectLinkType.Tool;
        }

        private ToolsType _toolsType;
        public ToolsType ToolsType
        {
            get { return _toolsType; }
            set
            {
                _toolsType = value;
                RaisePropertyChanged("ToolsType");
            }
        }
    }
}
