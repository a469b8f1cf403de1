/*
 * Modal dialog where the user picks a phase and subject, saved as numeric ids to Config.ini. On
 * load it preselects the phase radio button and the subject from the view model's
 * PhaseSubjectText, and changing the phase reloads the subject list. OK turns the chosen names
 * into ids through the shared QuestionsVM, writes them to the TestQuestion section and closes with
 * DialogResult true. Callers then read the public phaseID and subjectID fields, which hold names.
 */
using MahApps.Metro.Controls;
using TalmeRen.Entity;
using TalmeRen.TestQuestion.ViewModels;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TalmeRen.TestQuestion.UI
{
    /// <summary>
    /// WinSettings.xaml 的交互逻辑
    /// </summary>
    public partial class WinSettings : MetroWindow
    {
        private QuestionsVM qVM;

        public string phaseID;
        public string subjectID;

        /// <summary>
        /// Same file and keys that WinTestQuestions.checkSettings reads at startup.
        /// </summary>
        private string iniPath = GlobalVariables.SWAppPath.GetSystemDocumentPath() + "\\TalmeRenConfig\\TalmeRen\\Config.ini";
       
        public WinSettings(QuestionsVM vm)
        {
            InitializeComponent();
            qVM = vm;
            this.Loaded += WinSettings_Loaded;
        }

        private void WinSettings_Loaded(object sender, RoutedEventArgs e)
        {
            
            // Handlers are detached while the phase is preset, so checking a radio button does not
            // reload the subjects and reset the selection to the first entry; they are reattached
            // at the end.
            rbHigh.Checked -= Rbphase_Checked;
            rbMiddle.Checked -= Rbphase_Checked;
            rbPrimary.Checked -= Rbphase_Checked;
            // Only the part before the first comma is used: its first two characters are the phase
            // name and the rest is the subject name.
            string[] strs = qVM.PhaseSubjectText.Split(',');
            string phase = strs[0].Substring(0, 2);
            string subject = strs[0].Substring(2);
            phaseID = phase;
            switch (phaseID)
            {
                case "小学":
                    rbPrimary.IsChecked = true;
                    break;
                case "初中":
                    rbMiddle.IsChecked = true;
                    break;
                case "高中":
                    rbHigh.IsChecked = true;
                    break;
            }

            List<string> subjects = qVM.getSubjects(phaseID);
            cbSubject.ItemsSource = subjects;
            // IndexOf gives -1 when the subject is not in the list, which leaves the combo box
            // with no selection, so OK does nothing until a subject is picked.
            int indx = subjects.IndexOf(subject);
            cbSubject.SelectedIndex = indx;

            cbGrade.ItemsSource = qVM.getGrade(phaseID);
            cbGrade.SelectedIndex = 0;

            rbHigh.Checked += Rbphase_Checked;
            rbMiddle.Checked += Rbphase_Checked;
            rbPrimary.Checked += Rbphase_Checked;
        }

        private void loadini()
        {
            IniFiles inf = new IniFiles(iniPath);
            string pid = inf.IniReadValue("TestQuestion", "PhaseID");
            if (!string.IsNullOrEmpty(pid))
            {
                phaseID = pid;
            }
            else
            {
                phaseID = "小学";
            }

            string sid = inf.IniReadValue("TestQuestion", "SubjectID");
            if (!string.IsNullOrEmpty(sid))
            {
                subjectID = sid;
            }
        }

        private void Rbphase_Checked(object sender, RoutedEventArgs e)
        {
            // Tag carries the phase name used as the lookup key; the first subject of the new
            // phase is selected.
            var sphase = (sender as RadioButton).Tag.ToString();
            phaseID = sphase;
            cbSubject.ItemsSource = qVM.getSubjects(sphase);
            cbSubject.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved while no subject is selected.
            if (cbSubject.SelectedValue == null)
            {
                return;
            }
            subjectID = cbSubject.SelectedValue.ToString();
            int lessonordinal = qVM.getPhaseID(phaseID);
            int intSubjectID = qVM.getSubjectID(this.subjectID);

            IniFiles ini = new IniFiles(iniPath);
            ini.IniWriteValue("TestQuestion", "PhaseID", lessonordinal.ToString());
            ini.IniWriteValue("TestQuestion", "SubjectID", intSubjectID.ToString());

            DialogResult = true;
        }
    }
}
