/*
 * Hosts an UploadImageVM that gets this window as Owner at construction. The model becomes the
 * DataContext only in Window_Loaded, so bindings have no source until then and a model assigned to
 * the property before load is the one used.
 */
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Cloud.ViewModels.Cloud;
using TalmeRen.Utilities;
using MahApps.Metro.Controls;
namespace TalmeRen.Cloud.UI.BrasatorCloud
{
    public partial class UploadImageWindows : Window
    {
        public UploadImageWindows()
        {
            InitializeComponent();
            UploadImageContext = new UploadImageVM()
            {
                Owner = this
            };
        }

        public UploadImageVM UploadImageContext
        {
            get;
            set;
        }    

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = UploadImageContext;
        }
    }
}
