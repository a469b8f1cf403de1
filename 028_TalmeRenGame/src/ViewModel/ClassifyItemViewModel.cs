/*
 * View model for one classification pile in the classify settings page: an ID, a text, a map of
 * answer IDs to texts and the option editor control tied to it. Its check flags are computed on
 * read from IsCheckedMode, whose setter re-raises both.
 */
using Microsoft.Practices.Prism.ViewModel;
using Brasator.Controls.OptionEditor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.Game.ViewModel
{
    public class ClassifyItemViewModel : NotificationObject
    {
        public ClassifyPageViewModel Owner { get; set; }
        public UcOptionEditor UcOptionEditorSelf { get; set; }

        /// <summary>
        /// Identifies the pile; the page gives new piles a fresh GUID and keeps the IDs of saved
        /// ones.
        /// </summary>
        public Guid ID { get; set; }

        public int Index
        {
            // 1-based place in the page's list; 1 when there is no owner, 0 when it is not in the
            // list.
            get { return (Owner?.ClassifyItemsViewModel?.IndexOf(this) ?? 0) + 1; }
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
        private bool isCheckedMode;

        public bool IsCheckedMode
        {
            get { return isCheckedMode; }
            set
            {
                isCheckedMode = value;
                RaisePropertyChanged("IsCheckedMode");
                RaisePropertyChanged("ContentCheckedError");
                RaisePropertyChanged("AnswersCheckedError");

            }
        }
        public bool ContentCheckedError
        {
            get { return IsCheckedMode && string.IsNullOrWhiteSpace(Content); }
        }
        public bool AnswersCheckedError
        {
            get
            {
                if (IsCheckedMode)
                {
                    // In check mode an empty or null answer map counts as an error.
                    return !(Answers?.Any() ?? false);
                }
                return false;
            }
        }

        private Dictionary<Guid, string> answers;

        public Dictionary<Guid, string> Answers
        {
            get { return answers; }
            set
            {
                answers = value;
                RaisePropertyChanged("Answers");
            }
        }

        public ClassifyItemViewModel()
        {
            Answers = new Dictionary<Guid, string>();
        }

        public void ThisPropertyChanged(string paramName)
        {
            RaisePropertyChanged(paramName);

        }
    }
}
