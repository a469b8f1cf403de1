/*
 * Main question-picking window. It reads the saved phase and subject ids, or asks for them through
 * WinSettings, then has QuestionsVM load questions on a worker thread while a spinner replaces the
 * main panel. When the view model's Loaded event fires, the filters are reset and their handlers
 * reattached on the UI thread. Type, difficulty and tree selections call the view model's filters,
 * and scrolling passes an accumulated offset. Import stores the selected questions in
 * SelectedQuestions before closing with DialogResult true.
 */
using MahApps.Metro.Controls;
using TalmeRen.Entity;
using TalmeRen.TestQuestion.Converters;
using TalmeRen.TestQuestion.ViewModels;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TalmeRen.TestQuestion.Models;
using TalmeRen.ExProgressBars;
using System.Windows.Threading;
using TalmeRen.ExProgressBars.UserControls;

namespace TalmeRen.TestQuestion.UI
{
    /// <summary>
    /// WinTestQuestions.xaml 的交互逻辑
    /// </summary>
    public partial class WinTestQuestions : MetroWindow
    {
        private QuestionsVM questionsVM;
        public List<QuestionDetail> SelectedQuestions { get; set; }
        public TransformAnimation UcAnimation { get; set; }

        private int topIndex = 0;

        public WinTestQuestions()
        {
            InitializeComponent();         
            questionsVM = new QuestionsVM(this);
            this.DataContext = questionsVM;

            this.Loaded += WinTestQuestions_Loaded;
        }

        private void WinTestQuestions_Loaded(object sender, RoutedEventArgs e)
        {

            // Placeholder ids; checkSettings overwrites them only when the ini holds both values.
            int intPhaseID = 2;
            int intSubjectID = 1;
            if (checkSettings(ref intPhaseID, ref intSubjectID))
            {
                LoadQuestions(intPhaseID, intSubjectID);
            }
            else
            {
                // Deferred through the dispatcher so the dialog opens after Loaded has finished
                // rather than inside it; if the dialog is not confirmed, nothing is loaded.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TalmeRen.TestQuestion.UI.WinSettings win = new WinSettings(questionsVM);
                    win.Owner = this;
                    var rst = win.ShowDialog();
                    if (rst == true)
                    {
                        // The dialog exposes names, so they are turned back into numeric ids
                        // before loading.
                        intPhaseID = questionsVM.getPhaseID(win.phaseID);
                        intSubjectID = questionsVM.getSubjectID(win.subjectID);
                        LoadQuestions(intPhaseID, intSubjectID);
                    }
                }));
            }
        }

        private void LoadQuestions(int intPhaseID, int intSubjectID)
        {
            plMain.Visibility = Visibility.Hidden;
            UcAnimation = new TransformAnimation();
            UcAnimation.Width = 56;
            UcAnimation.Height = 56;
            plRoot.Children.Add(UcAnimation);
            UcAnimation.Play();

            // Filter handlers stay detached for the whole reload, so changes to the combo boxes or
            // tree during loading do not start a filter; QuestionsVM_Loaded reattaches them.
            cbType.SelectionChanged -= CbType_SelectionChanged;
            cbDifficulty.SelectionChanged -= CbDifficulty_SelectionChanged;
            treeViewData.SelectedItemChanged -= this.TreeViewData_SelectedItemChanged;

            // Subscribed per load and removed again in the handler, so repeated loads do not stack
            // handlers.
            questionsVM.Loaded += QuestionsVM_Loaded;

            // Init runs off the UI thread; controls are only touched again inside the dispatched
            // callback.
            Task.Factory.StartNew(() => {
                questionsVM.Init(intPhaseID, intSubjectID);
            });            
        }

        private void QuestionsVM_Loaded(object sender, EventArgs e)
        {
            // UI work is marshalled to the dispatcher because Init was started on a worker thread.
            questionsVM.Loaded -= QuestionsVM_Loaded;
            this.Dispatcher.BeginInvoke(new Action(() => {
                // Indexes are set before the handlers are attached, so resetting to the first
                // entry does not trigger a filter call.
                cbType.SelectedIndex = 0;
                cbDifficulty.SelectedIndex = 0;

                cbType.SelectionChanged += CbType_SelectionChanged;
                cbDifficulty.SelectionChanged += CbDifficulty_SelectionChanged;
                treeViewData.SelectedItemChanged += this.TreeViewData_SelectedItemChanged;

                plMain.Visibility = Visibility.Visible;
                UcAnimation.Stop();
                plRoot.Children.Remove(UcAnimation);
            }), DispatcherPriority.Background);            
        }

        private bool checkSettings(ref int phaseid, ref int subjectid)
        {
            string iniPath = GlobalVariables.SWAppPath.GetSystemDocumentPath() + "\\TalmeRenConfig\\TalmeRen\\Config.ini";
            TalmeRen.Utilities.IniFiles ini = new IniFiles(iniPath);
            string phaseID = ini.IniReadValue("TestQuestion", "PhaseID");
            string subjectID = ini.IniReadValue("TestQuestion", "SubjectID");
            // Both keys must be present; int.Parse throws on a non-numeric value, such as a name
            // instead of the integer id WinSettings writes.
            if (!string.IsNullOrEmpty(phaseID) && !string.IsNullOrEmpty(subjectID))
            {
                subjectid = int.Parse(subjectID);
                phaseid = int.Parse(phaseID);
                return true;
            }
            else
            {
                return false;
            }
        }

        private void SCManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from bouncing when a touch scroll hits
            // the end of its content.
            e.Handled = true;
        }

        private void LstQuestions_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0)
            {
                // VerticalChange is truncated to int before it is added; for example, changes of 3
                // and then -1 give topIndex 2.
                this.topIndex = topIndex + (int)e.VerticalChange;
                questionsVM.UpdateQuestions(topIndex);
            }
        }

        private void BtnSetting_Click(object sender, RoutedEventArgs e)
        {
            int phaseid = 0, subjectid = 0;
            TalmeRen.TestQuestion.UI.WinSettings win = new WinSettings(questionsVM);           
            var rst = win.ShowDialog();
            // Cancelling keeps the current questions; OK reloads with the new ids.
            if (rst == true)
            {
                phaseid = questionsVM.getPhaseID(win.phaseID);
                subjectid = questionsVM.getSubjectID(win.subjectID);
                LoadQuestions(phaseid, subjectid);
            }
        }

        private void CbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var type = (sender as ComboBox).SelectedValue.ToString();
            questionsVM.UpdateQuestionsByType(type);
        }

        private void CbDifficulty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var difficulty = (sender as ComboBox).SelectedValue.ToString();
            questionsVM.UpdateQuestionsByComplexity(difficulty);
        }

        private void BtnImport_Click(object sender, RoutedEventArgs e)
        {
            var selected = questionsVM.FindAllSelectedQuestions();
            // Callers read SelectedQuestions after ShowDialog returns true.
            SelectedQuestions = selected;
            this.DialogResult = true;
        }

      
        private void TreeViewData_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // Type and difficulty go back to their first entry with handlers detached, so only
                // the knowledge filter runs.
                cbType.SelectionChanged -= CbType_SelectionChanged;
                cbDifficulty.SelectionChanged -= CbDifficulty_SelectionChanged;
                cbType.SelectedIndex = 0;
                cbDifficulty.SelectedIndex = 0;
                cbType.SelectionChanged += CbType_SelectionChanged;
                cbDifficulty.SelectionChanged += CbDifficulty_SelectionChanged;

                // Any exception is caught and dropped, including the null knowledge when the new
                // item is not a QuestionKnowledge.
                QuestionKnowledge knowledge = e.NewValue as QuestionKnowledge;

                questionsVM.UpdateQuestionsByKnowledge(knowledge.id);


            }
            catch (Exception ex)
            {

            }
        }

        private void LstQuestions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Import is enabled only while at least one question is marked Selected.
            if(questionsVM.FindAllSelectedQuestions().Count<1)
            {
                btnImport.IsEnabled = false;            
            }
            else
            {
                btnImport.IsEnabled = true;            
            }
        }
    }

  
}
