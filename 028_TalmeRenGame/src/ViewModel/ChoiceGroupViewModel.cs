/*
 * View model for one choice question: its text, its two to four answer options and a unique group
 * name shared by those options. It sits in a ChoicePageViewModel (Owner), from which it reads its
 * 1-based position and whether check mode is on; the error flags are computed on read and
 * refreshed by the page when check mode changes.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalmeRen.Game.ViewModel
{
    public class ChoiceGroupViewModel : NotificationObject
    {
        private ObservableCollection<ChoiceItemsViewModel> choiceItemsViewModels;

        public ObservableCollection<ChoiceItemsViewModel> ChoiceItemsViewModels
        {
            get { return choiceItemsViewModels; }
            set
            {
                choiceItemsViewModels = value;
                RaisePropertyChanged("ChoiceItemsViewModels");
            }
        }

        public ChoicePageViewModel Owner { get; set; }

        /// <summary>
        /// Bounds for the option count: CanAddItem is true below 4, CanDeleteItem above 2.
        /// </summary>
        public const int MaxCount = 4;
        public const int MinCount = 2;

        private string groupName;

        public string GroupName
        {
            get { return groupName; }
            private set
            {
                groupName = value;
                RaisePropertyChanged("GroupName");
                // Items read GroupName from this group, so they are told it changed too; while the
                // constructor sets it the list is still null and the loop runs over an empty
                // collection.
                foreach (var item in ChoiceItemsViewModels ?? new ObservableCollection<ChoiceItemsViewModel>())
                {
                    item.ThisPropertyChanged("GroupName");
                }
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

        public bool CanAddItem
        {
            // A null list gives a lifted null comparison, which is false, so neither add nor
            // delete is allowed.
            get { return ChoiceItemsViewModels?.Count < MaxCount; }
        }
        public bool CanDeleteItem
        {
            get { return ChoiceItemsViewModels?.Count > MinCount; }
        }

        public int Index
        {
            // 1-based place in the owner's list; 0 when there is no owner or the group is not in
            // the list.
            get { return (Owner?.ChoiceGroupViewModels?.IndexOf(this) ?? -1) + 1; }
        }

        public DelegateCommand<ChoiceItemsViewModel> DeleteCommand { get; set; }
        public DelegateCommand AddCommand { get; set; }
        public bool HasError
        {
            get { return (Owner?.IsCheckMode ?? false) && string.IsNullOrWhiteSpace(Content); }
        }

        public bool HasNullAnswer
        {
            get
            {
                if (Owner?.IsCheckMode ?? false)
                {
                    // True when no option is checked, including when there are no options at all.
                    return ChoiceItemsViewModels.All(s => s.IsChecked == false);
                }
                return false;
            }
        }
        public ChoiceGroupViewModel()
        {
            // A new GUID string per group keeps names distinct between groups.
            GroupName = $"{Guid.NewGuid()}";
            DeleteCommand = new DelegateCommand<ChoiceItemsViewModel>(DeleteExcuted);
            AddCommand = new DelegateCommand(AddExcuted);
            ChoiceItemsViewModels = new ObservableCollection<ChoiceItemsViewModel>();
        }
        private void AddExcuted()
        {
            ChoiceItemsViewModel view = new ChoiceItemsViewModel()
            {
                Owner = this
            };
            ChoiceItemsViewModels?.Add(view);
            RaisePropertyChanged("CanAddItem");
            RaisePropertyChanged("CanDeleteItem");
            // Titles are letters derived from position, so every item is told to refresh.
            foreach (var item in ChoiceItemsViewModels ?? new ObservableCollection<ChoiceItemsViewModel>())
            {
                item.ThisPropertyChanged("Title");
            }
        }
        private void DeleteExcuted(ChoiceItemsViewModel obj)
        {
            ChoiceItemsViewModels?.Remove(obj);
            RaisePropertyChanged("CanAddItem");
            RaisePropertyChanged("CanDeleteItem");
            // Deleting option A turns the old B into A, so all remaining titles are refreshed.
            foreach (var item in ChoiceItemsViewModels ?? new ObservableCollection<ChoiceItemsViewModel>())
            {
                item.ThisPropertyChanged("Title");
            }
        }
        public void ThisPropertyChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }
    }
}
