/*
 * Holds a display flag and an owner program name, and raises a Prism property-changed notification
 * on every set, even when the value is unchanged.
 */
using Microsoft.Practices;
using Microsoft.Practices.Prism.ViewModel;

namespace Entity.Model
{
    public class AppConfig : NotificationObject
    {
        public bool BlDisplayTask
        {
            get
            {
                return blDisplayTask;
            }

            set
            {
                blDisplayTask = value;
                RaisePropertyChanged(() => BlDisplayTask);
            }
        }
        /// <summary>
        /// Starts true, so the flag stays on until something sets it false.
        /// </summary>
        bool blDisplayTask = true;

        public string OwnerProgramName
        {
            get { return ownerProgramName; }
            set { ownerProgramName = value; RaisePropertyChanged(() => OwnerProgramName); }
        }
        string ownerProgramName;
    }
}
