/*
 * View model that creates one PaperCanvas in its constructor and exposes it as a public field.
 */
using TalmeRen.WritingPaper.UserControls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.WritingPaper.Model
{
    public class PaperVM : NotificationObject
    {
        public PaperCanvas paperCanvas;
        public PaperVM()
        {
            paperCanvas = new PaperCanvas();
        }
    }
}
