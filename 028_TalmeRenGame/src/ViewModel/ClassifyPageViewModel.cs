/*
 * View model for the classify settings page: a list of two to four piles, add and delete commands
 * and the first validation message from the piles' option editors. InitData rebuilds the list from
 * a saved SWClassifyEdit or starts with two blank piles; every change re-raises the button flags
 * and each pile's Index so the numbers shown follow list order.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.Game.Classify;
using TalmeRen.Game.Convert;
using TalmeRen.Game.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace TalmeRen.Game.ViewModel
{
    public class ClassifyPageViewModel : NotificationObject
    {
        public WinSettingClassify Owner { get; set; }
        private ObservableCollection<ClassifyItemViewModel> classifyItemViewModel;

        public ObservableCollection<ClassifyItemViewModel> ClassifyItemsViewModel
        {
            get { return classifyItemViewModel; }
            set { classifyItemViewModel = value;}
        }

        /// <summary>
        /// Runs each pile's editor result through the check-result converter and returns the first
        /// non-blank text; null when none is found or the list is null.
        /// </summary>
        public string MessageText
        {
            get
            {
                ClassifyOptionEditCheckResultToText Helper = new ClassifyOptionEditCheckResultToText();
                return ClassifyItemsViewModel?.Select(s => Helper.Convert(s.UcOptionEditorSelf?.EditResult, null, null, null))
                    .FirstOrDefault(s =>!string.IsNullOrWhiteSpace(s as string)) as string;
            }
        }

        /// <summary>
        /// Show the delete button above 2 piles and the add button below 4, matching MinCount and
        /// MaxCount.
        /// </summary>
        public bool DeleteButtonCanShow
        {
            get { return ClassifyItemsViewModel?.Count > 2; }
        }

        public bool AddButtonCanShow
        {
            get { return ClassifyItemsViewModel?.Count < 4; }
        }
        //默认划分几堆
        public const int MinCount = 2;
        //最多划分几堆
        public const int MaxCount = 4;

        public DelegateCommand<ClassifyItemViewModel> DeleteCommand { get; set; }
        public DelegateCommand AddCommand { get; set; }
        public ClassifyPageViewModel()
        {
            ClassifyItemsViewModel = new ObservableCollection<ClassifyItemViewModel>();

            DeleteCommand = new DelegateCommand<ClassifyItemViewModel>(DeleteCommandExcuted);
            AddCommand = new DelegateCommand(AddCommandExcuted);
        }

        public void InitData(SWClassifyConfig config, SWClassifyEdit edit, bool isEdit)
        {
            // Clearing first lets InitData be called again without keeping piles from an earlier
            // call.
            ClassifyItemsViewModel.Clear();

            if (isEdit)
            {
                foreach (var item in edit.LstData)
                {
                    ClassifyItemViewModel view = new ClassifyItemViewModel()
                    {
                        Owner = this,
                        ID = item.Id,
                        Content = item.StrContent
                    };
                    // Answers are copied key by key into the pile's own dictionary, so later edits
                    // do not change the saved data's dictionary.
                    foreach (var id in item.DicAnswers.Keys)
                    {
                        view.Answers.Add(id, item.DicAnswers[id]);
                    }
                    ClassifyItemsViewModel?.Add(view);
                }
                RaisePropertyChanged("DeleteButtonCanShow");
                RaisePropertyChanged("AddButtonCanShow");
                // Items were added directly, so the flags and numbering are raised once after the
                // loop.
                foreach (var item in ClassifyItemsViewModel ?? new ObservableCollection<ClassifyItemViewModel>())
                {
                    item.ThisPropertyChanged("Index");
                }
            }
            else
            {
                // A new setting starts with MinCount blank piles, each with its own GUID.
                for (int i = 0; i < 2; i++)
                {
                    AddCommandExcuted();
                }
            }

        }
        private void AddCommandExcuted()
        {
            ClassifyItemViewModel view = new ClassifyItemViewModel()
            {
                Owner = this,
                ID = Guid.NewGuid()
            };
            ClassifyItemsViewModel?.Add(view);
            RaisePropertyChanged("DeleteButtonCanShow");
            RaisePropertyChanged("AddButtonCanShow");
            // Every pile refreshes its Index, since the numbers come from list position.
            foreach (var item in ClassifyItemsViewModel ?? new ObservableCollection<ClassifyItemViewModel>())
            {
                item.ThisPropertyChanged("Index");
            }

            // The window's list scrolls to the new pile when an owner is set.
            Owner?.listClassifyItems?.ScrollIntoView(view);
        }
        private void DeleteCommandExcuted(ClassifyItemViewModel obj)
        {
            ClassifyItemsViewModel?.Remove(obj);
            RaisePropertyChanged("DeleteButtonCanShow");
            RaisePropertyChanged("AddButtonCanShow");
            // Deleting pile 1 turns the old pile 2 into 1, so every remaining pile is renumbered.
            foreach (var item in ClassifyItemsViewModel ?? new ObservableCollection<ClassifyItemViewModel>())
            {
                item.ThisPropertyChanged("Index");
            }
        }
    }
}
