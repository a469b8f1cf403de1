/*
 * View model for one answer option; its title letter, group name and error flag are all read
 * through the owning group, and through it from the page's check mode.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Game.ViewModel
{
    public class ChoiceItemsViewModel : NotificationObject
    {
        public ChoiceGroupViewModel Owner { get; set; }

        /// <summary>
        /// Set only in check mode, when the option text is empty or whitespace.
        /// </summary>
        public bool HasError
        {
            get { return (Owner?.Owner?.IsCheckMode ?? false) && string.IsNullOrWhiteSpace(Content); }
        }


        public string Title
        {
            get
            {
                int Count = Owner?.ChoiceItemsViewModels?.IndexOf(this) ?? -1;
                // Title is a letter from position: index 0 gives 'A' (65), 3 gives 'D'; index 4 or
                // more gives an empty string.
                if (Count >= 4)
                {
                    return string.Empty;
                }
                return $"{(char)(Count + 65)}";
            }
        }
        public string GroupName
        {
            get { return Owner?.GroupName; }
        }
        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        private string content;

        public string Content
        {
            get { return content; }
            set
            {
                content = value;
                RaisePropertyChanged("Content");
            }
        }

        public void ThisPropertyChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }
    }
}
