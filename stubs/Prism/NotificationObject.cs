// Stand-in for Prism 4's Microsoft.Practices.Prism.ViewModel.NotificationObject (not served by any registry here):
// the base of the view models; raises PropertyChanged by property name or by a property expression.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Microsoft.Practices.Prism.ViewModel
{
    [Serializable]
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(PropertySupport.ExtractPropertyName(propertyExpression));
        }
    }
}
