/*
 * Holds one category entry for the navigation list: display name, game type, icon resource key and
 * selection flag, each raising a change notification when set so bound views update.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.Game;

namespace TalmeRen.Game.ViewModel
{
    public class GameTypeNavigation : NotificationObject
    {
        private string name;
        public string StrName
        {
            get { return name; }
            set { name = value;RaisePropertyChanged("StrName"); }
        }

        private SWGameType type;
        public SWGameType GameType
        {
            get { return type; }
            set { type = value; RaisePropertyChanged("GameType"); }
        }

        private string icon;
        public string StrIcon
        {
            get { return icon; }
            set { icon = value; RaisePropertyChanged("StrIcon"); }
        }

        /// <summary>
        /// Set by GameListVM's constructor for the initially selected category.
        /// </summary>
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged("IsSelected"); }
        }
    }
}
