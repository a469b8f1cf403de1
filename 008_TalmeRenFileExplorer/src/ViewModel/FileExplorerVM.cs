/*
 * Drives a file-browser panel. It builds a side list of locations: the last visited folder, the
 * desktop, a local library folder and every drive. It keeps a breadcrumb stack of opened folders
 * and fills FilesListModel.LstFileItems with a folder's contents and cached shell icons. Each
 * listing then starts a background pass that swaps in larger thumbnails. Type filters go on the
 * default collection view of that same list, so a filter stays in force when later folders are
 * loaded. Opened or inserted files go to OnOpenFile, to CloseHandle or to an external process.
 * Imports copy files on a worker thread and report progress through bindable properties.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Win32;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FileExplorer.UserControls;
using TalmeRen.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using TalmeRen.Entity;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace TalmeRen.FileExplorer.ViewModel
{
    internal class FileExplorerVM : NotificationObject
    {
        /// <summary>
        /// Time of the last touch-down that did not open anything. TouchDownExecuted compares
        /// against it to detect a double tap, and resets it to DateTime.MinValue after an open so a
        /// third quick tap starts a new pair.
        /// </summary>
        private DateTime touchTime;
        /// <summary>
        /// Receives the paths of files handed to the host. When it is null, OpenExecute drops known
        /// files, and InsertExecute falls through to its other-files branch.
        /// </summary>
        public OpenedFileDelegate OnOpenFile;

        #region 成员
        /// <summary>
        /// Owning control. TouchDownExecuted reads its lstview.SelectedItem to check that a second
        /// tap hits the item already selected.
        /// </summary>
        public UcFileExplore Ower { get; set; }
        /// <summary>
        /// Stop flag polled by the thumbnail task. A new LoadPreviewIcons call sets it so the
        /// running pass breaks at its next check.
        /// </summary>
        public bool IsStopTask{ get; set; }
        /// <summary>
        /// Static copy of the selected side-list index, shared by all instances, so a new view
        /// model starts on the last selection through the field initializer below.
        /// </summary>
        private static int _diskSelectIndex = 0;
        /// <summary>
        /// The setter writes both the instance field and the static copy, so LoadDefaultFiles can
        /// compare _diskSelectIndex against the rebuilt list.
        /// </summary>
        public int DiskSelectIndex
        {
            get { return diskSelectIndex; }
            set
            {
                diskSelectIndex = value;
                _diskSelectIndex = value;
                RaisePropertyChanged("DiskSelectIndex");
            }
        }
        /// <summary>
        /// Initialised from the static copy when the instance is constructed.
        /// </summary>
        private int diskSelectIndex = _diskSelectIndex;
        /// <summary>
        /// Serialises thumbnail passes. It is created signalled so the first pass starts at once.
        /// Each pass waits on it, and its continuation sets it again, so only one pass runs at a
        /// time.
        /// </summary>
        AutoResetEvent autoResetTask;//用于通知线程启动


        /// <summary>
        /// Per-instance icon caches keyed by file extension, or by "folder" for directories, so
        /// each icon is fetched once. ClearDatas empties them.
        /// </summary>
        Dictionary<string, ImageSource> DicSmallIcon;
        Dictionary<string, ImageSource> DicBigIcon;

        private FileItemListVM filesListModel;/// 文件列表数据  
        public FileItemListVM FilesListModel
        {
            get { return filesListModel; }
            set { filesListModel = value; }
        }
        /// <summary>
        /// Static breadcrumb stack shared by every instance. The constructor assigns it by
        /// reference, so the navigation path survives recreating the explorer. Its last entry
        /// serves as the recent folder in LoadDefaultFiles.
        /// </summary>
        static ObservableCollection<NavigationItemVM> ObsSaveNavitems = new ObservableCollection<NavigationItemVM>();/// 导航项集合
        /// <summary>
        /// Static flag that lets DiskSelectIndex be shifted only once per process, the first time
        /// the recent entry is put at the top of the side list.
        /// </summary>
        static bool IsLoadNavigationItemVM = false;
        /// <summary>
        /// Besides showing or hiding the type panel, this value changes how files open. When it is
        /// not Visible, OpenExecute and InsertExecute treat every file as known and pass it to
        /// OnOpenFile.
        /// </summary>
        Visibility fileTypePanelVisibility;
        public Visibility FileTypePanelVisibility
        {
            get { return fileTypePanelVisibility; }
            set
            {
                fileTypePanelVisibility = value;
                RaisePropertyChanged("FileTypePanelVisibility"); 
            }
        }

        private bool blIsMultiSelectMode;/// 是否是多选模式
        public bool BlIsMultiSelectMode
        {
            get { return blIsMultiSelectMode; }
            set
            {
                blIsMultiSelectMode = value;
                RaisePropertyChanged("BlIsMultiSelectMode");
            }
        }

        public ObservableCollection<NavigationItemVM> ObsNavitems { get; set; }
        /// <summary>
        /// Empties the side list, the listing and the icon caches. It also clears ObsNavitems,
        /// which is the shared static stack, so every instance loses the recent folder and
        /// breadcrumbs.
        /// </summary>
        internal void ClearDatas() {
            ObsDiskInfos.Clear();
            ObsNavitems.Clear();
            FilesListModel.LstFileItems.Clear();
           DicBigIcon.Clear();
        DicSmallIcon.Clear();
        }
        public ObservableCollection<NavigationItemVM> ObsDiskInfos { get; set; }                               /// 磁盘分区集合


        #region 命令
        public DelegateCommand<NavigationItemVM> NavigateDiskCommand { get; set; }
        public DelegateCommand<NavigationItemVM> NavigateFolderCommand { get; set; }
        public DelegateCommand<FileItemVM> OpenCommand { get; set; }
        public DelegateCommand<FileItemVM> TouchDownCommand { get; set; }
        public DelegateCommand<object> InsertCommand { get; set; }
        public DelegateCommand ShowPictureCommand { get; set; }
        public DelegateCommand ShowMediaCommand { get; set; }
        public DelegateCommand ShowAllTypeCommand { get; set; }
        public DelegateCommand ChangeViewStyleCommand { get; set; }
        public DelegateCommand<bool?> SwitchViewStyleCommand { get; set; }
        public DelegateCommand BackCommand { get; set; }
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand<NavigationItemVM> ImportFileCommand { get; set; }
        public DelegateCommand<object> DelFileCommand { get; set; }
        public DelegateCommand<string> DelSingleFileCommand { get; set; }

        /// <summary>
        /// Receives the path of a .xbdx file after the user confirms the warning in OpenExecute or
        /// InsertExecute.
        /// </summary>
        public Action<string> CloseHandle { get; set; }

        /// <summary>
        /// Raises a change only when the value really changes. LoadDatas sets it to true for the
        /// All and CourseWareUI types.
        /// </summary>
        private bool isShowAllFiles;
        public bool IsShowAllFiles
        {
            get
            {
                return isShowAllFiles;
            }
            set
            {
                if (isShowAllFiles == value) return;
                isShowAllFiles = value;
                RaisePropertyChanged(() => IsShowAllFiles);
            }
        }

        /// <summary>
        /// False while an import thread runs. IsShowProgressBar is its inverse, so the setter
        /// raises both names.
        /// </summary>
        bool isEnableImportFile;
        public bool IsEnableImportFile
        {
            get
            {
                return isEnableImportFile;
            }
            set
            {
                isEnableImportFile = value;
                RaisePropertyChanged("IsEnableImportFile");
                RaisePropertyChanged("IsShowProgressBar");
            }
        }
        public bool IsShowProgressBar
        {
            get { return !isEnableImportFile; }
        }

        /// <summary>
        /// Set to true for about one second once an import finishes, then reset by a
        /// DispatcherTimer in ImportFileExecuted.
        /// </summary>
        bool isShowProgressBarSuccessful;
        public bool IsShowProgressBarSuccessful
        {
            get
            {
                return isShowProgressBarSuccessful;
            }
            set
            {
                isShowProgressBarSuccessful = value;
                RaisePropertyChanged("IsShowProgressBarSuccessful");
            }
        }

        /// <summary>
        /// Upper bound of the import progress bar: the number of files picked in the dialog.
        /// </summary>
        double maximum;
        public double Maximum
        {
            get
            {
                return maximum;
            }
            set
            {
                maximum = value;
                RaisePropertyChanged("Maximum");
            }
        }

        double minimum;
        public double Minimum
        {
            get
            {
                return minimum;
            }
            set
            {
                minimum = value;
                RaisePropertyChanged("Minimum");
            }
        }

        /// <summary>
        /// Current import progress. The worker thread adds one per picked file, whether or not that
        /// file was copied.
        /// </summary>
        double valuemun;
        public double Valuemun
        {
            get
            {
                return valuemun;
            }
            set
            {
                valuemun = value;
                RaisePropertyChanged("Valuemun");
            }
        }

        bool canImportFile;
        public bool CanImportFile

        {
            get
            {
                return canImportFile;
            }
            set
            {
                canImportFile = value;
                RaisePropertyChanged("CanImportFile");
            }
        }

        bool isAllowedInsert;
        public bool IsAllowedInsert
        {
            get
            {
                return isAllowedInsert;
            }
            set
            {
                isAllowedInsert = value;
                RaisePropertyChanged("IsAllowedInsert");
            }
        }

        #endregion
        #endregion
        #region 构造函数
        /// <summary>
        /// Sets up the collections, commands, icon caches and progress state. ObsNavitems is the
        /// shared static stack, not a new list.
        /// </summary>
        public FileExplorerVM()
        {
            ObsDiskInfos = new ObservableCollection<NavigationItemVM>();
            #region  ObsNavitems
            ObsNavitems = ObsSaveNavitems;
            #endregion
            FilesListModel = new FileItemListVM();
            InitCommand();
            DicBigIcon = new Dictionary<string, ImageSource>();
            DicSmallIcon = new Dictionary<string, ImageSource>();
            IsEnableImportFile = true;
            IsShowProgressBarSuccessful = false;
            Minimum = 0;
            // Starts signalled so the first LoadPreviewIcons pass does not block.
            autoResetTask = new AutoResetEvent(true);
        } 
        #endregion

        #region 加载数据 
        /// <summary>
        /// Loads the side list and a folder, then puts the filter for fileType on the default view.
        /// The list is filled first and then filtered. Picture, PictureAndMedia and
        /// TeachingDocument collapse the type panel, which also makes open and insert send every
        /// file to OnOpenFile.
        /// </summary>
        internal void LoadDatas(SWFileType fileType = SWFileType.All)
        {
            LoadDefaultFiles();
            IsShowAllFiles = fileType == SWFileType.All || fileType == SWFileType.CourseWareUI;
            switch (fileType)
            {
                case SWFileType.Audio:
                    ShowAudioExecute();
                    break;
                case SWFileType.Video:
                    ShowVideoExecute();
                    break;
                case SWFileType.AudioVideo:
                    ShowMediaExecute();
                    break;
                case SWFileType.Picture:
                    ShowPictureExecute();
                    FileTypePanelVisibility = Visibility.Collapsed;
                    break;
                case SWFileType.PictureAndMedia:
                    ShowPictureAndMediaExecute();
                    FileTypePanelVisibility = Visibility.Collapsed;
                    break;
                case SWFileType.TeachingDocument:
                    ShowTeachingDocument();
                    break;
                case SWFileType.CourseWareUI:
                    ShowNoTxt();
                    break;
                case SWFileType.CourseWareUIWithOffice: 
                    ShowNoTextWithOffice();
                    break;
                default:
                    ShowAllFilesExecute();
                    break;
            }
        }

        /// <summary>
        /// Loads data and filters by a dialog-style pattern string. Any string containing "*.*"
        /// removes filtering. Otherwise a file is kept when its lowercased extension appears
        /// anywhere in strFilter, by a plain substring test. For example, ".png" passes
        /// "*.jpg;*.png". Folders have a null suffix and always pass. Files with no extension have
        /// "" as suffix, which is contained in any string, so they pass too.
        /// </summary>
        internal void LoadDatas(string strFilter) {
            LoadDefaultFiles();
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            if (strFilter.Contains("*.*"))
            {
                collectionViewOne.Filter = null;
            }
            else
            {
                collectionViewOne.Filter = o => ((FileItemVM)o).StrSuffix == null || strFilter.Contains(((FileItemVM)o).StrSuffix.ToLower());
            }
            FileTypePanelVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Rebuilds the side list in this order: the recent folder (only if the last breadcrumb
        /// still exists on disk), the desktop, the local library folder, then each drive. It then
        /// reopens the recent folder or navigates to the first entry.
        /// </summary>
        private void LoadDefaultFiles() {
            ObsDiskInfos.Clear();
            string strDefaultPath = string.Empty;
            // The last breadcrumb is the recent folder. Directory.Exists drops it when the folder
            // was deleted or its drive removed.
            if (ObsNavitems.Count > 0 &&  Directory.Exists(ObsNavitems[ObsNavitems.Count-1].StrPath)) {
                strDefaultPath = ObsNavitems[ObsNavitems.Count - 1].StrPath;
            }
            if (!string.IsNullOrEmpty(strDefaultPath))
            {
                // The recent entry is put at index 0 and pushes every other entry down one. So the
                // selection moves by one, but only the first time in the process. For example,
                // with the library at index 1 selected, the list becomes recent, desktop, library,
                // and the index becomes 2, still on the library.
                if (!IsLoadNavigationItemVM)
                {
                    IsLoadNavigationItemVM = true;
                    DiskSelectIndex += 1;
                }
                ObsDiskInfos.Add(new NavigationItemVM { StrName = "最近访问", StrPath = strDefaultPath });
            }
            else
            {
                // With no recent entry the desktop is first, so the selection goes back to it.
                DiskSelectIndex = 0;
            }

            ObsDiskInfos.Add(new NavigationItemVM { StrName = "桌面", StrPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) });
            // The library folder is created before it is listed, so selecting it finds an existing
            // directory.
            IOHelper.Instance.CreateDir(GlobalVariables.SWAppPath.MyCollection);
            ObsDiskInfos.Add(new NavigationItemVM { StrName = "本地资源库", StrPath = GlobalVariables.SWAppPath.MyCollection });
            // Removable drives show their volume label and letter. Reading VolumeLabel can throw,
            // for example when no media is present, hence the try. CD drives show only the letter.
            // Every other drive type, including network drives, gets the local-disk label, e.g.
            // "C:\" gives 本地磁盘(C:).
            foreach (DriveInfo info in DriveInfo.GetDrives())
            {
                string strContentName;
                DriveType type = info.DriveType;
                if (type == DriveType.Removable)
                {
                    try
                    {
                        strContentName = string.Format("{0}({1}:)", info.VolumeLabel, info.Name[0].ToString());
                        ObsDiskInfos.Add(new NavigationItemVM { StrName = strContentName, StrPath = info.RootDirectory.FullName });
                    }
                    catch (Exception exp)
                    {
                        ShowMessageBox.ShowError(exp.Message, exp);
                    }
                }
                else
                {
                    if (type == DriveType.CDRom)
                    {
                        strContentName = string.Empty;
                        strContentName = string.Format("CDRom({0}:)", info.RootDirectory.FullName[0].ToString());
                        ObsDiskInfos.Add(new NavigationItemVM { StrName = strContentName, StrPath = info.RootDirectory.FullName });
                    }
                    else
                    {
                        strContentName = string.Format("本地磁盘({0}:)", info.Name[0].ToString());
                        ObsDiskInfos.Add(new NavigationItemVM { StrName = strContentName, StrPath = info.RootDirectory.FullName });
                    }
                }
            }
            try
            {
                // Reopening the recent folder leaves the breadcrumbs untouched. Navigating to
                // entry 0 instead replaces them with that single entry.
                if (!string.IsNullOrEmpty(strDefaultPath))
                {
                    LoadFolderContents(strDefaultPath);

                    // Both index fields hold the same value here. If the list has shrunk, for
                    // example a USB drive was removed and a stored index of 5 now exceeds 4
                    // entries, the selection falls back to 0.
                    if (ObsDiskInfos.Count <= _diskSelectIndex) {
                        DiskSelectIndex = 0;
                    }
                }
                else
                {
                    NavigateDiskExcute(ObsDiskInfos[0]);
                }
            }
            catch (Exception exp)
            {
                ShowMessageBox.ShowError(exp.ToString(), exp);
            }
        }
        #endregion

        #region 方法
        /// <summary>  
        /// 初始化命令  
        /// </summary>  
        private void InitCommand()
        {
            this.NavigateDiskCommand = new DelegateCommand<NavigationItemVM>(this.NavigateDiskExcute);
            this.NavigateFolderCommand = new DelegateCommand<NavigationItemVM>(this.NavigateFolder);
            this.OpenCommand = new DelegateCommand<FileItemVM>(this.OpenExecute);
            this.TouchDownCommand = new DelegateCommand<FileItemVM>(this.TouchDownExecuted);
            // InsertCommand and BackCommand have CanExecute checks. LoadFolderContents refreshes
            // BackCommand after each listing, because the breadcrumbs may have changed.
            this.InsertCommand = new DelegateCommand<object>(this.InsertExecute, this.CanInsert);
            this.ShowPictureCommand = new DelegateCommand(this.ShowPictureExecute);
            this.ShowMediaCommand = new DelegateCommand(this.ShowMediaExecute);
            this.ShowAllTypeCommand = new DelegateCommand(this.ShowAllFilesExecute);
            this.ChangeViewStyleCommand = new DelegateCommand(this.ChangViewStyleExecute);
            this.SwitchViewStyleCommand = new DelegateCommand<bool?>(this.SwitchViewStyleExecuted);
            this.BackCommand = new DelegateCommand(this.BackExecute, this.CanBack);
            this.LoadedCommand = new DelegateCommand(this.LoadedExecuted);
            this.ImportFileCommand = new DelegateCommand<NavigationItemVM>(this.ImportFileExecuted);
            this.DelFileCommand = new DelegateCommand<object>(this.DelFileExecuted);
            this.DelSingleFileCommand = new DelegateCommand<string>(this.DelSingleFileExecuted);
        }

        /// <summary>
        /// Deletes one file without confirmation. Any error is shown, and the file's directory is
        /// then reloaded whether or not the delete worked. The reload also restarts the thumbnail
        /// pass.
        /// </summary>
        void DelSingleFileExecuted(string filePath) {
            try
            {
                File.Delete(filePath);
            }
            catch (Exception exp)
            {
                ShowMessageBox.ShowError(exp.Message, exp);
            }
            FileInfo fileInfo = new FileInfo(filePath);
            LoadFolderContents(fileInfo.Directory.FullName);
        }

        /// <summary>
        /// Deletes a selection of FileItemVM items after one confirmation. Any answer other than No
        /// goes ahead. Each delete has its own try, so one failure does not stop the rest.
        /// Afterwards the directory of the first path is reloaded, which covers all of them when
        /// the selection comes from a single listing.
        /// </summary>
        private void DelFileExecuted(object obj) {
            IEnumerable enumerable = obj as IEnumerable;
            if (enumerable == null) return;
            var lstFiles = new List<string>();
            foreach (var item in enumerable)
            {
                lstFiles.Add((item as FileItemVM).StrPath);
            }
            if (lstFiles.Count <= 0) return;
            if (ShowMessageBox.Show("是否删除" + lstFiles.Count + "个文件？", "提示", ExMessageBoxButton.YesNo, ExMessageBoxImage.Question) != ExMessageBoxResult.No)
            {
                var strFilter = "";
                for (int index = 0; index < lstFiles.Count; index++)
                {
                    if (index == 0)
                    {
                        strFilter = lstFiles[index];
                    }
                    try
                    {
                        File.Delete(lstFiles[index]);
                    }
                    catch (Exception exp)
                    {
                        ShowMessageBox.ShowError(exp.Message, exp);
                    }
                }
                
                FileInfo fileInfo = new FileInfo(strFilter);
                LoadFolderContents(fileInfo.Directory.FullName);
            }
        }

        /// <summary>
        /// Insert is allowed unless some selected item is a folder. An empty selection is allowed.
        /// </summary>
        private bool CanInsert(object arg)
        {
            foreach (var item in arg as IEnumerable)
            {
                if ((item as FileItemVM).IsFolder)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Splits the selection into known files and other files. Known files go to OnOpenFile
        /// together in one array. The other files are handled only when no known file was passed
        /// on. For example, with the type panel visible and OnOpenFile set, selecting a.png and
        /// b.docx passes only a.png and does not launch b.docx.
        /// </summary>
        private void InsertExecute(object obj)
        {
            IEnumerable enumerable = obj as IEnumerable;
            List<string> lstKnownFiles = new List<string>();
            List<string> lstOtherFiles = new List<string>();
            foreach (var item in enumerable)
            {
                // A hidden or collapsed type panel makes every file count as known.
                if (IsKnownFile(item as FileItemVM) || FileTypePanelVisibility != Visibility.Visible)
                {
                    lstKnownFiles.Add((item as FileItemVM).StrPath);
                }
                else
                {
                    lstOtherFiles.Add((item as FileItemVM).StrPath);
                }
            }
            if (OnOpenFile != null && lstKnownFiles.Any())
            {
                OnOpenFile(lstKnownFiles.ToArray());
            }
            else if (lstOtherFiles.Any())
            {
                List<string> lstxbdxFiles = new List<string>();
                foreach (var item in lstOtherFiles)
                {
                    // Checks the extension by its last five characters, lowercased. The length
                    // check keeps Substring from throwing on paths shorter than five characters.
                    if (item.Length >= 5 && item.Substring(item.Length - 5, 5).ToLower() == ".xbdx")
                    {
                        lstxbdxFiles.Add(item);
                    }
                    else
                    {
                        // Each non-.xbdx file is passed to ProcessHelper.Instance.Start with an
                        // empty argument string.
                        ProcessHelper.Instance.Start(item, "");
                    }
                }
                if (lstxbdxFiles.Any())
                {
                    // Only the last selected .xbdx file is offered for opening. Earlier ones are
                    // ignored.
                    string strFilePath = lstxbdxFiles.Last();
                    if (ShowMessageBox.Show("是否打开新课件？可能会导致当前未保存部分丢失。", "警告", ExMessageBoxButton.YesNo, ExMessageBoxImage.Question) == ExMessageBoxResult.Yes)
                    {
                        if (CloseHandle != null)
                        {
                            CloseHandle(strFilePath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first breadcrumb is the root chosen in the side list, so Back needs at least two
        /// entries.
        /// </summary>
        private bool CanBack()
        {
            if (ObsNavitems.Count > 1)
            {
                return true;                
            }
            return false;
        }

        private void LoadedExecuted()
        {
           
        }       

        /// <summary>
        /// Runs a background pass that replaces each listed item's LargeIcon with a 128x128
        /// thumbnail. A new call first asks the running pass to stop, waits for it to release
        /// autoResetTask, and then clears the stop flag for itself.
        /// </summary>
        private void LoadPreviewIcons()
        {
            Task.Factory.StartNew(() =>
            {
                // Setting the flag before waiting makes the previous pass break at its next check,
                // so the wait is short.
                IsStopTask = true;
                autoResetTask.WaitOne(); //等待上一个线程完成
                IsStopTask = false;
                try {
                    // Works on a snapshot, because LoadFolderContents clears and refills
                    // LstFileItems on the UI thread while this loop runs.
                    ObservableCollection<FileItemVM> obsCopy = new ObservableCollection<FileItemVM>(FilesListModel.LstFileItems);
                    foreach (FileItemVM item in obsCopy)
                    {
                        if (IsStopTask)
                        {
                            break;
                        }
                        try
                        {
                            // Freezing lets an image created on this worker thread be used on the
                            // UI thread, where the Invoke below assigns it.
                            ImageSource largeIcon = SmartThumnailProvider.GetThumbInt(item.StrPath, 128, 128);
                            if (largeIcon != null)
                            {
                                largeIcon.Freeze();
                            }
                            // Invoke is synchronous, so the stop check that follows sees any flag
                            // set while the UI thread was busy.
                            Application.Current.Dispatcher.Invoke(() => item.LargeIcon = largeIcon);
                            if (IsStopTask)
                            {
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            ShowMessageBox.ShowError(ex.Message, ex);
                        }
                    }
                }
                catch (Exception exm) { ShowMessageBox.ShowError(exm.Message, exm); }
            }).ContinueWith(t =>
            {
                // The continuation runs whatever the task's outcome, so the next pass is always
                // released.
                autoResetTask.Set(); //发通知，该线程执行完毕，可以启动了
            });
        }

        /// <summary>
        /// Handles a breadcrumb click. Entries after the clicked one are removed, then its folder
        /// is loaded. If the item is not in the stack, the breadcrumbs stay as they are and the
        /// folder still loads.
        /// </summary>
        private void NavigateFolder(NavigationItemVM folderNav)
        {
            int index = ObsNavitems.IndexOf(folderNav);
            if (-1 != index)
            {
                while (ObsNavitems.Count > index + 1) //删除指定的
                {
                    ObsNavitems.RemoveAt(ObsNavitems.Count - 1);
                    // The index stays the same after each removal, because only entries after it
                    // are removed.
                    index = ObsNavitems.IndexOf(folderNav);
                }
            }
            LoadFolderContents(folderNav.StrPath);
        }

        /// <summary>
        /// Selecting a side-list location resets the breadcrumbs to that single entry. A null
        /// selection is ignored.
        /// </summary>
        private void NavigateDiskExcute(NavigationItemVM navItem)
        {
            if (navItem != null)
            {
                ObsNavitems.Clear();
                ObsNavitems.Add(navItem);
                LoadFolderContents(navItem.StrPath);
            }
        }

        /// <summary>
        /// Detects a double tap. A second touch within half a second on the item already selected
        /// in the owner's list opens it. Tap at 0 s records the time; tap at 0.3 s on the same
        /// selected item opens it and resets the time. If Ower is null, the comparison fails and
        /// nothing opens.
        /// </summary>
        private void TouchDownExecuted(FileItemVM fileItem)
        {
            if (DateTime.Now - touchTime > TimeSpan.FromSeconds(0.5) || !Equals(this.Ower?.lstview.SelectedItem, fileItem))
            {
                touchTime = DateTime.Now;
            }
            else
            {
                this.OpenExecute(fileItem);
                touchTime = DateTime.MinValue;
            }
        }        

        /// <summary>
        /// Opening a folder pushes a breadcrumb and lists its contents. A known file, or any file
        /// while the type panel is not visible, goes to OnOpenFile as a one-element array. A .xbdx
        /// file asks before calling CloseHandle. Any other file is passed to
        /// ProcessHelper.Instance.Start.
        /// </summary>
        private void OpenExecute(FileItemVM fileItem)
        {
            if (fileItem == null)
            {
                return;
            }

            if (fileItem.IsFolder)
            {
                ObsNavitems.Add(new NavigationItemVM { StrName = IOHelper.Instance.GetFileName(fileItem.StrPath), StrPath = fileItem.StrPath });
                LoadFolderContents(fileItem.StrPath);
            }
            else
            {
                if (IsKnownFile(fileItem) || FileTypePanelVisibility != Visibility.Visible)
                {
                    OnOpenFile?.Invoke(new[] { fileItem.StrPath });
                }
                else
                {
                    if (fileItem.StrPath.Length >= 5 && fileItem.StrPath.Substring(fileItem.StrPath.Length - 5, 5).ToLower() == ".xbdx")
                    {
                        if (ShowMessageBox.Show("是否打开新课件？可能会导致当前未保存部分丢失。", "警告", ExMessageBoxButton.YesNo, ExMessageBoxImage.Question) == ExMessageBoxResult.Yes)
                        {
                            if (CloseHandle != null)
                            {
                                CloseHandle(fileItem.StrPath);
                            }
                        }
                    }
                    else
                    {
                        ProcessHelper.Instance.Start(fileItem.StrPath,"");
                    }
                }
            }
        }
       

        /// <summary>
        /// Each Show… method replaces the Filter on the default view of LstFileItems, and the view
        /// refreshes on assignment. Folders have a null suffix and always pass. Suffixes are
        /// lowercased before the lookup.
        /// </summary>
        private void ShowPictureExecute()
        {
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            collectionViewOne.Filter = o => ((FileItemVM)o).StrSuffix == null || GlobalVariables.SWFileSuffix.ArrStrPictur.Contains(((FileItemVM)o).StrSuffix.ToLower());
        }

        private void ShowMediaExecute()
        {
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            collectionViewOne.Filter = o => ((FileItemVM)o).StrSuffix == null || GlobalVariables.SWFileSuffix.ArrStrAudio.Contains(((FileItemVM)o).StrSuffix.ToLower()) || GlobalVariables.SWFileSuffix.ArrStrVideo.Contains(((FileItemVM)o).StrSuffix.ToLower());
        }

        private void ShowPictureAndMediaExecute()
        {
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            collectionViewOne.Filter = o => ((FileItemVM)o).StrSuffix == null || GlobalVariables.SWFileSuffix.ArrStrPictur.Contains(((FileItemVM)o).StrSuffix.ToLower()) || GlobalVariables.SWFileSuffix.ArrStrAudio.Contains(((FileItemVM)o).StrSuffix.ToLower()) || GlobalVariables.SWFileSuffix.ArrStrVideo.Contains(((FileItemVM)o).StrSuffix.ToLower());
        }
        public void ShowAudioExecute()
        {
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            collectionViewOne.Filter = o => ((FileItemVM)o).StrSuffix == null || GlobalVariables.SWFileSuffix.ArrStrAudio.Contains(((FileItemVM)o).StrSuffix.ToLower());
        }
        public void ShowVideoExecute()
        {
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            collectionViewOne.Filter = o => ((FileItemVM)o).StrSuffix == null || GlobalVariables.SWFileSuffix.ArrStrVideo.Contains(((FileItemVM)o).StrSuffix.ToLower());
            
        }
        /// <summary>
        /// Keeps every item. It sets a filter that always returns true rather than clearing the
        /// filter.
        /// </summary>
        private void ShowAllFilesExecute()
        {
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            collectionViewOne.Filter = o => true;
        }

        /// <summary>
        /// Known means null item excluded, folders (null suffix) included, plus picture, video,
        /// audio, flash and text suffixes. That is wider than any single filter, so a file can be
        /// known even when the current view hides its type.
        /// </summary>
        private bool IsKnownFile(FileItemVM o)
        {
            return o != null && (
                o.StrSuffix == null
                || GlobalVariables.SWFileSuffix.ArrStrPictur.Contains(o.StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrVideo.Contains(o.StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrAudio.Contains(o.StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrFlash.Contains(o.StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrTxt.Contains(o.StrSuffix.ToLower()));
        }

        /// <summary>
        /// Shows pictures, video, flash and audio. ArrStrTxt suffixes are left out, unlike
        /// IsKnownFile.
        /// </summary>
        private void ShowNoTxt() {
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            collectionViewOne.Filter = o => ((FileItemVM)o).StrSuffix == null
                || GlobalVariables.SWFileSuffix.ArrStrPictur.Contains(((FileItemVM)o).StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrVideo.Contains(((FileItemVM)o).StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrFlash.Contains(((FileItemVM)o).StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrAudio.Contains(((FileItemVM)o).StrSuffix.ToLower());
        }

        /// <summary>
        /// The same set as ShowNoTxt, plus the ArrOffice suffixes.
        /// </summary>
        private void ShowNoTextWithOffice() {
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            collectionViewOne.Filter = o => ((FileItemVM)o).StrSuffix == null
                || GlobalVariables.SWFileSuffix.ArrStrPictur.Contains(((FileItemVM)o).StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrVideo.Contains(((FileItemVM)o).StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrFlash.Contains(((FileItemVM)o).StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrAudio.Contains(((FileItemVM)o).StrSuffix.ToLower())
                || GlobalVariables.SWFileSuffix.ArrOffice.Contains(((FileItemVM)o).StrSuffix.ToLower());
        }

        /// <summary>
        /// Collapses the type panel itself, so LoadDatas needs no extra step for this type.
        /// </summary>
        private void ShowTeachingDocument()
        {
            FileTypePanelVisibility = Visibility.Collapsed;
            var collectionViewOne = (CollectionView)CollectionViewSource.GetDefaultView(FilesListModel.LstFileItems);
            collectionViewOne.Filter = o => ((FileItemVM)o).StrSuffix == null || GlobalVariables.SWFileSuffix.ArrTeachingDocument.Contains(((FileItemVM)o).StrSuffix.ToLower());
        }        
        private void ChangViewStyleExecute()
        {
            FilesListModel.BlIsListStyle = !FilesListModel.BlIsListStyle;
        }
        /// <summary>
        /// A null value, for example from an indeterminate toggle, leaves the style unchanged.
        /// </summary>
        public void SwitchViewStyleExecuted(bool? isListStyle)
        {
            if (isListStyle == null)
                return;
            FilesListModel.BlIsListStyle = isListStyle.Value;
        }  
        /// <summary>
        /// Pops the current folder and reloads the new last breadcrumb. The guard matches CanBack,
        /// so the root entry is never removed.
        /// </summary>
        private void BackExecute()
        {
            if (ObsNavitems.Count > 1)
            {
                NavigationItemVM obj = ObsNavitems[ObsNavitems.Count - 1];
                ObsNavitems.Remove(obj);                
                LoadFolderContents(ObsNavitems[ObsNavitems.Count - 1].StrPath);
            }
        }
        /// <summary>
        /// Clears the listing, then adds visible folders first and non-hidden files after them.
        /// Folders are also skipped when marked System; files are skipped only when Hidden. Each
        /// entry has its own try, so one unreadable entry does not stop the listing. The finally
        /// block starts a thumbnail pass even when the whole listing failed.
        /// </summary>
        private void LoadFolderContents(string strFolderPath)
        {
            try
            {
                FilesListModel.LstFileItems.Clear();
                DirectoryInfo di = new DirectoryInfo(strFolderPath);
                foreach (DirectoryInfo folder in di.GetDirectories())
                {
                    try
                    {
                        if ((folder.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden || (folder.Attributes & FileAttributes.System) == FileAttributes.System)
                        {
                            continue;
                        }
                        FileItemVM fileItem = new FileItemVM
                        {
                            IsFolder = true,
                            StrName = folder.Name,
                            StrPath = folder.FullName,
                            FileDateTime = folder.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss")
                        };

                            // Every folder shares the cache key "folder", so the directory icon is
                            // fetched once per size for each instance.
                            if (!DicBigIcon.ContainsKey("folder"))
                            {
                                DicBigIcon["folder"] = SystemIconHelper.GetDirectoryIcon(true);
                            }
                            fileItem.LargeIcon = DicBigIcon["folder"];

                            if (!DicSmallIcon.ContainsKey("folder"))
                            {
                                DicSmallIcon["folder"] = SystemIconHelper.GetDirectoryIcon(false);
                            }
                            fileItem.Thumbnail = DicSmallIcon["folder"];
                        FilesListModel.LstFileItems.Add(fileItem);


                    }
                    catch (Exception exp)
                    {
                        ShowMessageBox.ShowError(exp.Message, exp);
                    }
                }
                foreach (FileInfo file in di.GetFiles())
                {
                    try
                    {
                        if ((file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                        {
                            FileItemVM fileItem = new FileItemVM
                            {
                                IsFolder = false,
                                StrName = file.Name,
                                StrPath = file.FullName,
                                FileDateTime = file.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss"),
                                DblFileSize = file.Length,
                                StrSuffix = file.Extension
                            };

                                // Icons are cached by extension. All files without an extension
                                // share the key "".
                                if (!DicBigIcon.ContainsKey(file.Extension))
                                {
                                    DicBigIcon[file.Extension] = SystemIconHelper.GetFileIcon(file.Extension, true);
                                }
                                fileItem.LargeIcon = DicBigIcon[file.Extension];

                            if (!DicSmallIcon.ContainsKey(file.Extension))
                            {
                                DicSmallIcon[file.Extension] = SystemIconHelper.GetFileIcon(file.Extension, false);
                            }
                            fileItem.Thumbnail = DicSmallIcon[file.Extension];
                            FilesListModel.LstFileItems.Add(fileItem);
                        }
                    }
                    catch (Exception exp)
                    {
                        ShowMessageBox.ShowError(exp.Message, exp);
                    }
                }
                // Refreshes Back only after a successful listing, since the breadcrumb count may
                // have changed.
                this.BackCommand.RaiseCanExecuteChanged();
            }
            catch (Exception exp)
            {
                ShowMessageBox.ShowError(exp.Message, exp);
            }
            finally
            {
                try
                {
                    LoadPreviewIcons();
                }
                catch (Exception exp)
                {
                    ShowMessageBox.ShowError(exp.Message, exp);
                }
            }
        }
        /// <summary>
        /// Imports files into an existing folder. FilterIndex is 1-based, so 9 preselects the ninth
        /// pair, All Files. After the dialog, the import button is disabled and the progress range
        /// is set before the worker thread starts.
        /// </summary>
        private void ImportFileExecuted(NavigationItemVM obj)
        {
            if (Directory.Exists(obj.StrPath))
            {
                OpenFileDialog fileDialog = new OpenFileDialog
                {
                    Filter = "Excel文档|*.xls;*.xlsx|Word文档|*.Docx;*.Doc|记事本|*.Txt|可执行文件|*.exe|图片文件|*.jpg;*.png;*.png;*.jpeg;*.bmp|音乐文件|*.mp3;*.wav;*.ogg;*.aac|视频文件|*.mp4;*.flv;*.wmv;*.avi|压缩文件|*.zip;*.rar|All Files|*.*",
                    Multiselect = true,
                    FilterIndex = 9,
                    Title = "请选择文件导入到本地资源库"
                };
                if (fileDialog.ShowDialog() == true)
                {
                    IsEnableImportFile = false;
                    Minimum = 0;
                    Maximum = fileDialog.FileNames.Count();
                    Valuemun = 0;

                    // Copies each picked file that still exists. On a name clash it appends " (n)"
                    // and counts up until the name is free, e.g. a.txt becomes a (1).txt, then a
                    // (2).txt if that also exists. Copy errors are shown, and the loop goes on.
                    Thread t = new Thread(() =>
                    {
                        foreach (string fromPath in fileDialog.FileNames)
                        {
                            if (File.Exists(fromPath))
                            {
                                string toPath = string.Format("{0}\\{1}", obj.StrPath, Path.GetFileName(fromPath));
                                int copyNumber = 1;
                                while (File.Exists(toPath))
                                {
                                    toPath = obj.StrPath + "\\" + Path.GetFileNameWithoutExtension(fromPath) + " (" + copyNumber + ")" + Path.GetExtension(fromPath);
                                    copyNumber++;
                                }
                                try
                                {
                                    File.Copy(fromPath, toPath);
                                }
                                catch (Exception exp)
                                {
                                    ShowMessageBox.ShowError(exp.Message, exp);
                                }
                            }
                            Valuemun += 1;
                        }
                        // Back on the UI thread, navigates to the target folder (resetting the
                        // breadcrumbs), re-enables import, and shows the success flag for one
                        // second through a timer that stops itself.
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                
                                NavigateDiskExcute(obj);                                
                                IsEnableImportFile = true;
                                DispatcherTimer dispatcherTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
                                dispatcherTimer.Tick += (s, e) =>
                                {
                                    IsShowProgressBarSuccessful = false;
                                    dispatcherTimer.Stop();
                                };
                                dispatcherTimer.Start();
                                IsShowProgressBarSuccessful = true;
                            })
                        );
                    });
                    // The STA apartment lets this thread host COM or WPF objects. As a background
                    // thread, it does not keep the process alive while copying.
                    t.SetApartmentState(ApartmentState.STA);
                    t.IsBackground = true;
                    t.Start();
                }
            }
        }
        #endregion
    }
}
