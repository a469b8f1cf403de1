/*
 * Base for extension objects. Each instance gets a fresh Guid ID when constructed and can raise
 * property-change events for its members.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TalmeRen.Entity.Extension
{
    public class SWExtensionBase : IExtensionObjClone, INotifyPropertyChanged
    {
        public SWExtensionBase()
        {
            ID = Guid.NewGuid();
        }
        public Guid ID
        {
            get; set;
        }
        /// <summary>
        /// Returns null unless a subclass overrides it, so callers must check the result before
        /// using it.
        /// </summary>
        public virtual SWExtensionBase Clone()
        {
            return null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
