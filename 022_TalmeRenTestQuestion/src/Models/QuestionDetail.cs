/*
 * Holds one question's stem, options, answer, analysis, type and display number, which
 * UcQuestion.LoadData reads. Only Selected raises a change notification. UcQuestion sets it when
 * the user toggles the card, so bindings to the other properties see no later updates.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.TestQuestion.Models
{
    public class QuestionDetail : NotificationObject
    {
        private bool selected;
        public int num{get;set;}
        public string id { get; set; }
        public string stem { get; set; }
        public bool choice_question { get; set; }
        public string options { get; set; }
        public string analysis { get; set; }
        public string new_answer { get; set; }
        public string answer { get; set; }
        public string type { get; set; }

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                RaisePropertyChanged("Selected");
            }
        }
    }
}
