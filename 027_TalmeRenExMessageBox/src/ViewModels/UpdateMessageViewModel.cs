/*
 * Property bag for the update-notice window, with each setter raising change notification under
 * its own property name. ShowUpdateLatestVersion sets LatestVersion mode and StrVersionText.
 * ShowUpdateError sets Error mode and UpdateFailureText, and both leave the other text null.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.ExMessageBox.Enumerates;

namespace TalmeRen.ExMessageBox.ViewModels
{
   public class UpdateMessageViewModel : NotificationObject
    {
        private string strVersionText;
        public string StrVersionText
        {
            get
            {
                return this.strVersionText;
            }
            set
            {
                this.strVersionText = value;
                this.RaisePropertyChanged("StrVersionText");
            }
        }

        private string updateFailureText;
        public string UpdateFailureText
        {
            get
            {
                return this.updateFailureText;
            }
            set
            {
                this.updateFailureText = value;
                this.RaisePropertyChanged("UpdateFailureText");
            }
        }
        private EnumUpdateMessage enumUpdateMessage;
        /// <summary>
        /// Until a caller sets it after construction, it holds the enum value numbered zero.
        /// </summary>
        public EnumUpdateMessage EnumUpdateMessage
        {
            get
            {
                return this.enumUpdateMessage;
            }
            set
            {
                this.enumUpdateMessage = value;
                this.RaisePropertyChanged("EnumUpdateMessage");
            }
        }
    }
}
