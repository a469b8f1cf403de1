/*
 * Observable base for page backgrounds, holding a type tag and a single StrSourceOrKey string.
 * Subclasses set the tag in their constructors.
 */
using TalmeRen.Enumerates;
using Microsoft.Practices.Prism.ViewModel;
namespace TalmeRen.Entity.Pages.Background
{
    /// <summary>
    /// 背景对象基类
    /// </summary>
    public class SWBackground : NotificationObject
    {
        private SWBackgroundType swBackgroundType;
        private string _strSourceOrKey;
        public SWBackground()
        {
        }

        public SWBackgroundType SwBackgroundType
        {
            get { return swBackgroundType; }
            set
            {
                swBackgroundType = value;
                RaisePropertyChanged("SwBackgroundType");
            }
        }

        public string StrSourceOrKey
        {
            get { return _strSourceOrKey; }
            set
            {
                _strSourceOrKey = value;
                RaisePropertyChanged("StrSourceOrKey");
            }
        }

        /// <summary>
        /// MemberwiseClone copies the fields into a new instance of the same runtime type. For
        /// example, cloning an SWGradientBrushBackground returns an SWGradientBrushBackground with
        /// the same colors and offsets.
        /// </summary>
        public virtual SWBackground Clone()
        {
            return this.MemberwiseClone() as SWBackground;
        }
    }
}
