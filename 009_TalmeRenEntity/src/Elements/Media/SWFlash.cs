/*
 * Models a Flash media element. It adds two change-notifying strings, the shown icon and the shown
 * name, to the SWMedia path and play-mode data. Its clone copies every field shallowly and then
 * passes newID to SetANewID.
 */
namespace TalmeRen.Entity.Elements.Media
{
    using TalmeRen.Enumerates;

    /// <summary>
    /// Flash
    /// </summary>
    public class SWFlash : SWMedia
    {
        private string showIco;

        public string StrShowIco
        {
            get { return showIco; }
            set
            {
                showIco = value;
                RaisePropertyChanged("StrShowIco");
            }
        }

        private string showFlashName;

        public string StrShowFlashName
        {
            get { return showFlashName; }
            set
            {
                showFlashName = value;
                RaisePropertyChanged("StrShowFlashName");
            }
        }

        public SWFlash()
        {
            SwElementType = SWElementType.SWFlash;
            StrTypeName = "Flash";
        }

        /// <summary>
        /// Both added fields are immutable strings, so the shallow copy already leaves the clone's
        /// icon and name independent of the source.
        /// </summary>
        public override SWElement Clone(bool newID = true)
        {
            var swElement = this.MemberwiseClone() as SWFlash;
            swElement.SetANewID(newID);
            return swElement;
        }

    }
}
