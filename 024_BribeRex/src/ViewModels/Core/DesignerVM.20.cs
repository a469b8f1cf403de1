using Microsoft.Practices.Prism.ViewModel;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
    }
}
