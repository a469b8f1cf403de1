/*
 * A notifying view model holding an observable collection of file items, created empty in the
 * constructor, and a BlIsListStyle display flag.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;

namespace TalmeRen.FileExplorer.ViewModel
{
  internal class FileItemListVM:NotificationObject
    {
        public ObservableCollection<FileItemVM> LstFileItems { get; set; }

        bool blIsListStyle = false;
        public bool BlIsListStyle
        {
            get
            {
                return this.blIsListStyle;
            }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                this.blIsListStyle = value;
                RaisePropertyChanged("BlIsListStyle");
            }
        }

        public FileItemListVM()
        {
            LstFileItems = new ObservableCollection<FileItemVM>();
        }
    }
}
