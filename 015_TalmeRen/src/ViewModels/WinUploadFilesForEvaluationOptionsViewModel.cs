using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.Cloud.School;

namespace TalmeRen.ViewModels
{
    /// <summary>
    /// 上传评课文件的选项：可选的年级和学科，选中的年级、学科及其对应的评课题目
    /// </summary>
    public class WinUploadFilesForEvaluationOptionsViewModel : NotificationObject
    {
        public WinUploadFilesForEvaluationOptionsViewModel(List<SWGradeInfo> grands, List<SWSubject> subjects)
        {
            // Null lists become empty, so the grade and subject choices always bind to a
            // collection.
            LstGrandInfo = grands ?? new List<SWGradeInfo>();
            LstSubject = subjects ?? new List<SWSubject>();
        }

        /// <summary>
        /// The choices are fixed at construction; only the selections and the question change, each
        /// with a change notice.
        /// </summary>
        public List<SWGradeInfo> LstGrandInfo { get; private set; }

        public List<SWSubject> LstSubject { get; private set; }

        private SWGradeInfo selectedGrandInfo;

        public SWGradeInfo SelectedGrandInfo
        {
            get { return selectedGrandInfo; }
            set { selectedGrandInfo = value; RaisePropertyChanged("SelectedGrandInfo"); }
        }

        private SWSubject selectedSubject;

        public SWSubject SelectedSubject
        {
            get { return selectedSubject; }
            set { selectedSubject = value; RaisePropertyChanged("SelectedSubject"); }
        }

        private string questionsId;

        public string QuestionsId
        {
            get { return questionsId; }
            set { questionsId = value; RaisePropertyChanged("QuestionsId"); }
        }

        private string questionsTile;

        public string QuestionsTile
        {
            get { return questionsTile; }
            set { questionsTile = value; RaisePropertyChanged("QuestionsTile"); }
        }
    }
}
