/*
 * Backs the text-input dialog. FileName holds the typed name, and HistoryList holds earlier names
 * read from a per-user, per-assembly isolated-storage file named by HistoryTextInputKey. Setting
 * the key reloads the list and refreshes HasTextInputHistory. This code only reads the file and
 * splits its content into names on '|'; it does not parse the content as JSON.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;

namespace TalmeRen.ExMessageBox.ViewModels
{
    public class TextInputVievModel : NotificationObject
    {
        private string historyTextInputKey;

        private string fileName;

        private ObservableCollection<HistoryTextInputVievModel> historyList;

        public string HistoryTextInputKey
        {
            get
            {
                return this.historyTextInputKey;
            }
            set
            {
                this.historyTextInputKey = value;
                this.RaisePropertyChanged("HistoryTextInputKey");
                this.RaisePropertyChanged("HasTextInputHistory");
                // Reloads on every set; a blank key just empties the list.
                this.InitEvent();
            }
        }

        public bool HasTextInputHistory
        {
            get
            {
                return !string.IsNullOrWhiteSpace(HistoryTextInputKey);
            }
        }

        public TextInputMessageBox Owner { get; set; }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
                this.RaisePropertyChanged("FileName");
            }
        }

        public ObservableCollection<HistoryTextInputVievModel> HistoryList
        {
            get
            {
                return this.historyList;
            }
            set
            {
                this.historyList = value;
                this.RaisePropertyChanged("HistoryList");
            }
        }


        private void InitEvent()
        {
            // Relies on the constructor having created the list. Clear keeps the same collection
            // instance, so existing bindings stay attached.
            HistoryList.Clear();
            if (HasTextInputHistory)
            {
                string historyJsonString;
                IsolatedStorageFile isolatedStorage =
                   IsolatedStorageFile.GetUserStoreForAssembly();
                // The key is used as the file name. OpenOrCreate creates an empty file on first
                // use, which yields an empty list.
                using (IsolatedStorageFileStream isolatedStorageStream =
                   new IsolatedStorageFileStream(HistoryTextInputKey, FileMode.OpenOrCreate, isolatedStorage))
                {
                    using (StreamReader reader = new StreamReader(isolatedStorageStream))
                    {
                        historyJsonString = reader.ReadToEnd() ?? string.Empty;
                    }
                }
                // Empty pieces are dropped but spaces are kept: "a|b||c" gives a, b, c, and "a| b"
                // gives "a" and " b".
                var names = historyJsonString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var name in names)
                {
                    HistoryList.Add(new HistoryTextInputVievModel
                    {
                        FileName = name
                    });
                }
            }

        }
        public TextInputVievModel()
        {
            // The list is created here, before an object initializer can set HistoryTextInputKey;
            // otherwise the Clear call in InitEvent would hit a null list.
            this.HistoryList = new ObservableCollection<HistoryTextInputVievModel>();
        }
    }

    public class HistoryTextInputVievModel : NotificationObject
    {
        private string fileName;
        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
                this.RaisePropertyChanged("FileName");
            }
        }
    }
}
