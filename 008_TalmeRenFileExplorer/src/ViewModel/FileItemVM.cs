/*
 * Describes one file or folder entry for binding: its name, path, suffix, size, date text and
 * images. Only LargeIcon raises change notification, so setting any other property after binding
 * does not update the view.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Media;

namespace TalmeRen.FileExplorer.ViewModel
{
    internal class FileItemVM:NotificationObject
    {
        public string StrName { get; set; }
        public string StrPath { get; set; }

        public bool IsFolder { get; set; }

        public double DblFileSize { get; set; }

        public string FileDateTime { get; set; }

        private ImageSource largeIcon;

        public string StrSuffix { get; set; }

        public ImageSource Thumbnail { get; set; }
        public ImageSource LargeIcon
        {
            get
            {
                return largeIcon;
            }
            set
            {
                // The reference check skips notification when the same image is assigned again.
                if (largeIcon == value)
                    return;
                largeIcon = value;
                this.RaisePropertyChanged(() => LargeIcon);
            }
        }
    }
}
