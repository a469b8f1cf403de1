/*
 * View model for the choice-game settings page: a list of question groups, a difficulty Level with
 * its display list, and a check mode that turns on error flags. InitData fills the list, either
 * from a saved SWChoiceConfig when editing or with one blank question; the add and delete commands
 * change the list and refresh the count and delete flags. Groups and their options read
 * IsCheckMode through their Owner chain, so setting it pushes change notices down to each of them.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Enumerates;
using TalmeRen.Game.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TalmeRen.Game.ViewModel
{
    public class ChoicePageViewModel : NotificationObject
    {
        /// <summary>
        /// Settings window whose list is scrolled to a newly added group.
        /// </summary>
        public WinSettingChoice Owner { get; set; }
        private ObservableCollection<ChoiceGroupViewModel> choiceGroupViewModel = null;

        public ObservableCollection<ChoiceGroupViewModel> ChoiceGroupViewModels
        {
            get { return choiceGroupViewModel; }
            set
            {
                choiceGroupViewModel = value;
                RaisePropertyChanged("ChoiceItemsViewModels");
            }
        }

        /// <summary>
        /// Pairs each level with the text shown for it: Low, Normal and High in that order.
        /// </summary>
        private ObservableCollection<KeyValuePair<SWGameLevel, string>> gameTimeList;
        public ObservableCollection<KeyValuePair<SWGameLevel, string>> GameTimeList
        {
            get { return gameTimeList; }
            set
            {
                gameTimeList = value;
                RaisePropertyChanged("GameTimeList");
            }
        }

        /// <summary>
        /// At least one group must stay; CanDeleteItem is true only above this.
        /// </summary>
        public const int MinCount = 1;

        public DelegateCommand<ChoiceGroupViewModel> DeleteCommand { get; set; }
        public DelegateCommand AddCommand { get; set; }
        public ChoiceGroupViewModel SelectItemViewModel
        {
            get { return selectItemViewModel; }
            set
            {
                selectItemViewModel = value;
                RaisePropertyChanged("SelectItemViewModel");
                RaisePropertyChanged("SelectChoiceGroupIndex");
            }
        }
        public int SelectChoiceGroupIndex
        {
            // 1-based index of the selected group, or 0 when none is selected.
            get { return SelectItemViewModel?.Index ?? 0; }
        }
        public int ChoiceGroupCount
        {
            get { return ChoiceGroupViewModels?.Count ?? 0; }
        }
        public bool CanDeleteItem
        {
            get { return ChoiceGroupViewModels?.Count > MinCount; }
        }
        public ChoicePageViewModel()
        {
            ChoiceGroupViewModels = new ObservableCollection<ChoiceGroupViewModel>();

            GameTimeList = new ObservableCollection<KeyValuePair<SWGameLevel, string>>();
            GameTimeList.Add(new KeyValuePair<SWGameLevel, string>(SWGameLevel.Low, " 低"));
            GameTimeList.Add(new KeyValuePair<SWGameLevel, string>(SWGameLevel.Normal, " 中"));
            GameTimeList.Add(new KeyValuePair<SWGameLevel, string>(SWGameLevel.High, " 高"));

            DeleteCommand = new DelegateCommand<ChoiceGroupViewModel>(DeleteExcuted);
            AddCommand = new DelegateCommand(AddExcuted);

            IsCheckMode = false;
        }

        /// <summary>
        /// Call once on a new instance: groups are added to the list without clearing it first.
        /// </summary>
        public void InitData(Entity.Game.Choice.SWChoiceConfig config, bool isEdit)
        {
            if (isEdit)
            {
                Level = config.Level;
                foreach (var item in config?.TitleInfo?.LstChildren ?? new List<Entity.Game.Choice.SWChoiceTitleChildren>())
                {
                    var view = new ChoiceGroupViewModel()
                    {
                        Content = item?.StrQuestion,
                        Owner = this
                    };
                    // Options are numbered from 0 in saved order and the one whose index equals
                    // IntAnswer is checked, e.g. IntAnswer 2 checks the third option, titled C.
                    int index = 0;
                    foreach (var str in item?.LstOptions ?? new List<string>())
                    {
                        view.ChoiceItemsViewModels.Add(new ChoiceItemsViewModel()
                        {
                            Owner = view,
                            Content = str,
                            IsChecked = index == item?.IntAnswer
                        });
                        index++;
                    }
                    ChoiceGroupViewModels?.Add(view);
                }
            }
            else
            {
                Level = SWGameLevel.Normal;
                // A new setting starts at Normal with one question.
                AddExcuted();
            }
            // Counts changed without the commands here, so the flags are raised once at the end.
            RaisePropertyChanged("CanDeleteItem");
            RaisePropertyChanged("ChoiceGroupCount");
        }


        /// <summary>
        /// New questions start with three blank options, within the group's limits of 2 to 4.
        /// </summary>
        private void AddExcuted()
        {
            ChoiceGroupViewModel view = new ChoiceGroupViewModel()
            {
                Owner = this
            };
            view.ChoiceItemsViewModels.Add(new ChoiceItemsViewModel()
            {
                Owner = view
            });
            view.ChoiceItemsViewModels.Add(new ChoiceItemsViewModel()
            {
                Owner = view
            });
            view.ChoiceItemsViewModels.Add(new ChoiceItemsViewModel()
            {
                Owner = view
            });
            ChoiceGroupViewModels?.Add(view);
            RaisePropertyChanged("CanDeleteItem");
            RaisePropertyChanged("ChoiceGroupCount");

            // Only when an owner window is set, the new group is scrolled into view in its list.
            Owner?.lstGroupItems.ScrollIntoView(view);
        }
        /// <summary>
        /// Removes the group and refreshes the count and delete flags; remaining groups compute
        /// their Index on read.
        /// </summary>
        private void DeleteExcuted(ChoiceGroupViewModel obj)
        {
            ChoiceGroupViewModels?.Remove(obj);
            RaisePropertyChanged("CanDeleteItem");
            RaisePropertyChanged("ChoiceGroupCount");
        }

        private SWGameLevel level;

        public SWGameLevel Level
        {
            get { return level; }
            set
            {
                level = value;
                RaisePropertyChanged("Level");
            }
        }
        private bool isCheckMode;

        /// <summary>
        /// Setting it notifies every group and option that their error flags may have changed,
        /// since those flags read this value through their owners.
        /// </summary>
        public bool IsCheckMode
        {
            get { return isCheckMode; }
            set
            {
                isCheckMode = value;
                foreach (var item in ChoiceGroupViewModels ?? new ObservableCollection<ChoiceGroupViewModel>())
                {
                    item.ThisPropertyChanged("HasError");
                    item.ThisPropertyChanged("HasNullAnswer");
                    foreach (var s in item.ChoiceItemsViewModels ?? new ObservableCollection<ChoiceItemsViewModel>())
                    {
                        s.ThisPropertyChanged("HasError");
                        s.ThisPropertyChanged("HasNullAnswer");
                    }
                }
            }
        }
        private ChoiceGroupViewModel selectItemViewModel;
    }
}
