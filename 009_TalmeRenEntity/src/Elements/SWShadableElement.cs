/*
 * Adds a shade visibility that starts Collapsed and raises change notification only when the new
 * value differs from the stored one.
 */
using System.Windows;

namespace TalmeRen.Entity.Elements
{
    public class SWShadableElement:SWElement
    {
        private Visibility _shadeVisibility = Visibility.Collapsed;
        public Visibility ShadeVisibility
        {
            get
            {
                return _shadeVisibility;
            }
            set
            {
                if (_shadeVisibility != value)
                {
                    _shadeVisibility = value;
                    RaisePropertyChanged("ShadeVisibility");
                }
            }
        }
    }
}
