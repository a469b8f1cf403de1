/*
 * Teaching toolbar item with a group name, stored in a field named group.
 */
namespace TalmeRen.Entity.ToolBar
{
    public class ToolBarPicEntity : TeachingToolBar
    {
        private string group;

        public string StrGroupName
        {
            get { return group; }
            set { group = value; RaisePropertyChanged("StrGroupName"); }
        }
    }
}
