/*
 * Presents a grade and subject picker and submits the chosen options through the toolbar view
 * model's UploadFilesForEvaluationCommand. The owner constructor wraps the given grade and subject
 * lists in a WinUploadFilesForEvaluationOptionsViewModel. Each selection change then fetches the
 * matching question list from CloudCenter and stores the first question's id and title on that
 * view model. The upload handler reads those values when it builds its request dictionary.
 */
using Newtonsoft.Json;
using BribeRex.Common;
using BribeRex.ViewModels.Core;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.School;
using TalmeRen.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Entity.Cloud.Users;
using TalmeRen.Utilities;

namespace TalmeRen.UI.ToolBar
{
    /// <summary>
    /// WinUploadFilesForEvaluationOptions.xaml 的交互逻辑
    /// </summary>
    public partial class WinUploadFilesForEvaluationOptions : Window
    {
        /// <summary>
        /// 无参数的构造方法
        /// </summary>
        public WinUploadFilesForEvaluationOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取课件界面
        /// </summary>
        /// <param name="owner"></param>
        public WinUploadFilesForEvaluationOptions(Window owner, List<SWGradeInfo> grands, List<SWSubject> subjects)
        {
            InitializeComponent();
            Owner = owner;
            DataContext = new WinUploadFilesForEvaluationOptionsViewModel(grands, subjects);
        }


        /// <summary>
        /// 按钮关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }



        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            var tool = ServiceRegistry.DocumentVM.ToolBarVM;
            var vm = DataContext as WinUploadFilesForEvaluationOptionsViewModel;
            // The file-related keys are sent as empty strings; only the grade, subject and
            // question values come from the selections.
            Dictionary<string, string> dicInfo = new Dictionary<string, string>
            {
                {"gradeId", vm.SelectedGrandInfo.ID},
                {"subjectId", vm.SelectedSubject.Id},
                {"coursewareName", string.Empty},
                {"fileId", string.Empty},
                {"fileName", string.Empty},
                {"filePath", string.Empty},
                {"fileSize", string.Empty},
                {"previewPath", string.Empty},
                {"questionsId", vm.QuestionsId},
                {"questionsTile", vm.QuestionsTile}
            };
            // The window closes right after handing the dictionary to the command.
            tool.UploadFilesForEvaluationCommand.Execute(dicInfo);
            Close();
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = this.DataContext as WinUploadFilesForEvaluationOptionsViewModel;
            // Nothing is fetched until both a grade and a subject have a non-empty id.
            if (string.IsNullOrEmpty(vm?.SelectedGrandInfo?.ID) || string.IsNullOrEmpty(vm?.SelectedSubject?.Id))
            {
                return;
            }

            // The cloud call returns JSON for the question list, filtered by grade, subject and
            // the signed-in user's school and user names; its first argument is passed as null.
            List<SWQuestion> list = JsonConvert.DeserializeObject<List<SWQuestion>>(
                CloudCenter.Instance.CoursewareQuestionList(null,
                vm.SelectedGrandInfo.ID, vm.SelectedSubject.Id,  CloudCenter.Instance.SwUserInfo.StrSchoolName,
                    CloudCenter.Instance.SwUserInfo.StrUserName));

            // Only the first question is kept; an empty list, or a missing title or id, leaves the
            // value as an empty string.
            vm.QuestionsTile = list.FirstOrDefault()?.Title ?? "";
            vm.QuestionsId = list.FirstOrDefault()?.Id ?? "";
        }
    }
}
