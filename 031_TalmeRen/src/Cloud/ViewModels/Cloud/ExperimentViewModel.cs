/*
 * Backs the virtual-lab window. It loads phase and subject lists, lab pages and the user's
 * collected (favorite) labs from CloudCenter, and opens a lab's SWF file, from the temp folder or
 * after downloading it, in a small player window placed over the owner. Most load commands share
 * one shape: they set a busy flag, call CloudCenter on a pool thread through Task.Run, and then,
 * in a finally block, post the results, the cleared flag and IsNetworkConnected through
 * Owner.Dispatcher at ApplicationIdle priority. The busy fields also drive each command's
 * CanExecute predicate. Owner must be set before most commands run, because their results are
 * marshalled through its Dispatcher. The favorites commands share the selected phase and subject,
 * FKeyword and FavorItems, and each worker reads the selection as it stands when the worker runs.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Cloud.UI.BrasatorExperiment;
using TalmeRen.Entity;
using TalmeRen.ExMessageBox;
using TalmeRen.FlashPlayer;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud.Downloader;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using static TalmeRen.Utilities.FlashPlayerRegistryHelper;

namespace TalmeRen.Cloud.ViewModels.Cloud
{
    /// <summary>
    /// 虚拟仿真课 的ViewModel
    /// </summary>
    public class ExperimentViewModel : NotificationObject
    {
        #region 个性化定制项
        /// <summary>
        /// Fixed offsets from the owner's top-left corner, in unscaled units; ShowWndFlashPlayer
        /// multiplies TopOF by TopOFS and LeftOF by LeftOFS.
        /// </summary>
        public const double TopOF = 100;
        public const double LeftOF = 230;
        /// <summary>
        /// Static, so every instance shares them. ShowWndFlashPlayer rewrites both from the owner's
        /// current size each time a player window opens, so they hold the scale of the last window
        /// shown.
        /// </summary>
        public static double TopOFS = 0;
        public static double LeftOFS = 0;
        #endregion

        #region 属性
        /// <summary>
        /// view
        /// </summary>
        public WinExperimentMain Owner { get; set; }

        /// <summary>
        /// The player window now shown, or null. FlashPlayerMini_Closed nulls it when the window
        /// closes, which lets the close paths test it before calling Close.
        /// </summary>
        public WinFlashPlayerMini FlashPlayerMini { get; set; }

        /// <summary>
        /// Local path of the last SWF chosen through InsertSwfCommand. It is set before the file is
        /// opened or downloaded, and InsertToBoardExecuted does nothing while it is null or blank.
        /// </summary>
        public string LocalFileName { get; set; }

        /// <summary>
        /// Icon key handed to InsertToBoardAction. The constructor gives it its default.
        /// </summary>
        public string IconPath { get; set; }

        /// <summary>
        /// Display name handed to InsertToBoardAction, taken from the lab's StrLabName when
        /// InsertSwfCommand runs.
        /// </summary>
        public string TitleName { get; set; }

        /// <summary>
        /// Flash插入互动课堂
        /// </summary>
        public Action<string, string, string> InsertToBoardAction { get; set; }

        /// <summary>
        /// Phase and subject list filled by LoadPhasedSubjectsCommand. It stays null until that
        /// load succeeds and becomes null again if a later load runs while offline.
        /// </summary>
        private ObservableCollection<SubjectPhaseItemViewModel> subjectPhaseItemList;
        public ObservableCollection<SubjectPhaseItemViewModel> SubjectPhaseItemList
        {
            get { return subjectPhaseItemList; }
            set
            {
                subjectPhaseItemList = value;
                RaisePropertyChanged("SubjectPhaseItemList");
            }
        }

        /// <summary>
        /// Labs shown for the opened subject or for a keyword search. OpenCommand and SearchCommand
        /// replace it as a whole, and it is null while OpenCommand loads or after a load that ran
        /// offline.
        /// </summary>
        private ObservableCollection<LabInfoItemViewModel> labInfoItemItemList;
        public ObservableCollection<LabInfoItemViewModel> LabInfoItemItemList
        {
            get { return labInfoItemItemList; }
            set
            {
                labInfoItemItemList = value;
                RaisePropertyChanged("LabInfoItemItemList");
            }
        }

        /// <summary>
        /// The user's collected labs, filtered by the selected phase, subject and FKeyword. Each
        /// favorites query replaces the whole collection, while MyFavorCommand removes single items
        /// in place.
        /// </summary>
        private ObservableCollection<LabInfoItemViewModel> favorItems;
        public ObservableCollection<LabInfoItemViewModel> FavorItems
        {
            get { return favorItems; }
            set
            {
                favorItems = value;
                RaisePropertyChanged("FavorItems");
            }
        }

        /// <summary>
        /// Starts as an empty collection so that UpdateLabPhaseItems can diff into it. The diff
        /// edits this same instance rather than swapping it, so bindings keep the same collection.
        /// </summary>
        private ObservableCollection<LabPhaseViewModel> labPhaseItems = new ObservableCollection<LabPhaseViewModel>();
        public ObservableCollection<LabPhaseViewModel> LabPhaseItems
        {
            get { return labPhaseItems; }
            set 
            {
                // Assigns only when the Id sequences differ, order included: [1,2] to [2,1] is
                // replaced, while [1,2] to [1,2] is ignored. When the field is null, the ?? false
                // makes the test pass and value is taken as is. Otherwise a null value makes
                // Select throw ArgumentNullException.
                if(!(labPhaseItems?.Select(x=>x.Id).SequenceEqual(value.Select(y=>y.Id))??false))            
                {
                    labPhaseItems = value;
                    RaisePropertyChanged("LabPhaseItems");
                }
            }
        }   
        
        /// <summary>
        /// Reconciles labPhaseItems with a fresh list without replacing it. Items that
        /// LabPhaseViewModelCompareEquals matches keep their existing instance, new items are
        /// appended and missing ones removed. For current [A,B] and value [B',C], C is added and A
        /// removed, leaving [B,C] with the old B. Except yields distinct items, so a duplicate in
        /// value is added once. A null value, as after a failed or offline load, leaves the
        /// collection untouched.
        /// </summary>
        private void UpdateLabPhaseItems(List<LabPhaseViewModel> value)
        {
            if (value == null)
            {
                return;
            }
            // Both lists are materialized with ToList before any change, because Except is lazy
            // and would otherwise enumerate labPhaseItems while it is being modified.
            var removeList = labPhaseItems.Except(value, new LabPhaseViewModelCompareEquals()).ToList();
            var addList = value.Except(labPhaseItems, new LabPhaseViewModelCompareEquals()).ToList();
            foreach (var item in addList)
            {
                LabPhaseItems.Add(item);
            }
            foreach (var item in removeList)
            {
                LabPhaseItems.Remove(item);
            }
        }

        /// <summary>
        /// Subject list for the selected phase on the favorites side. Like labPhaseItems, it starts
        /// empty and is diffed in place.
        /// </summary>
        private ObservableCollection<SubjectPhaseItemViewModel> labSubjectPhaseItems = new ObservableCollection<SubjectPhaseItemViewModel>();
        public ObservableCollection<SubjectPhaseItemViewModel> LabSubjectPhaseItems
        {
            get { return labSubjectPhaseItems; }
            set
            {
                // Same rule as LabPhaseItems, but it compares StrId sequences instead of Id.
                if (!(labSubjectPhaseItems?.Select(x => x.StrId).SequenceEqual(value.Select(y => y.StrId)) ?? false))
                {
                    labSubjectPhaseItems = value;
                    RaisePropertyChanged("LabSubjectPhaseItems");
                }
            }
        }

        /// <summary>
        /// Same in-place reconciliation as UpdateLabPhaseItems, matching items through
        /// SubjectPhaseItemViewModelCompareEquals. Null input is ignored.
        /// </summary>
        private void UpdateLabSubjectPhaseItems(List<SubjectPhaseItemViewModel> value)
        {
            if (value == null)
            {
                return;
            }
            var removeList = labSubjectPhaseItems.Except(value, new SubjectPhaseItemViewModelCompareEquals()).ToList();
            var addList = value.Except(labSubjectPhaseItems, new SubjectPhaseItemViewModelCompareEquals()).ToList();
            foreach (var item in addList)
            {
                labSubjectPhaseItems.Add(item);
            }
            foreach (var item in removeList)
            {
                labSubjectPhaseItems.Remove(item);
            }
        }



        /// <summary>
        /// Visible while a player window is shown. ShowWndFlashPlayer sets it, and both close paths
        /// reset it to Collapsed.
        /// </summary>
        private Visibility flashViewShowState = Visibility.Collapsed;
        public Visibility FlashViewShowState
        {
            get { return flashViewShowState; }
            set
            {
                flashViewShowState = value;
                RaisePropertyChanged("FlashViewShowState");
            }
        }

        private string keyword;
        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string Keyword
        {
            get { return keyword; }
            set
            {
                keyword = value;
                RaisePropertyChanged("Keyword");
            }
        }

        /// <summary>
        /// Keyword of the lab list now on screen. It is cleared when a search or open starts and
        /// set from Keyword when the results are posted, so it can differ from Keyword while the
        /// user types.
        /// </summary>
        private string rkeyword;
        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string RKeyword
        {
            get { return rkeyword; }
            set
            {
                rkeyword = value;
                RaisePropertyChanged("RKeyword");
            }
        }

        /// <summary>
        /// Typed keyword for the favorites side, sent as the keywords parameter of every
        /// GetUserLabInfoList call.
        /// </summary>
        private string fkeyword;
        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string FKeyword
        {
            get { return fkeyword; }
            set
            {
                fkeyword = value;
                RaisePropertyChanged("FKeyword");
            }
        }

        /// <summary>
        /// Favorites counterpart of RKeyword. It is set from FKeyword when SearchFavorItems or
        /// either selection-change command posts its results.
        /// </summary>
        private string rfkeyword;
        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string RFKeyword
        {
            get { return rfkeyword; }
            set
            {
                rfkeyword = value;
                RaisePropertyChanged("RFKeyword");
            }
        }

        /// <summary>
        /// Subject opened through OpenCommand. SearchCommand filters by its phase and subject ids,
        /// and a search with the argument OnlyKeyword clears it first.
        /// </summary>
        private SubjectPhaseItemViewModel opendSubjectPhaseItem;

        public SubjectPhaseItemViewModel OpendSubjectPhaseItem
        {
            get { return opendSubjectPhaseItem; }
            set
            {
                opendSubjectPhaseItem = value;
                RaisePropertyChanged("OpendSubjectPhaseItem");
            }
        }


        /// <summary>
        /// Hands the SWF path, icon and title of the last chosen lab to InsertToBoardAction and
        /// then closes the owner window. With no LocalFileName yet, it returns without closing
        /// anything.
        /// </summary>
        private void InsertToBoardExecuted()
        {
            if(string.IsNullOrWhiteSpace(LocalFileName)){
                return;
            }
            this.InsertToBoardAction?.Invoke(LocalFileName, IconPath, TitleName);
            Owner?.Close();
        }


        private bool isNetworkConnected;

        public bool IsNetworkConnected
        {
            get { return isNetworkConnected; }
            // Raises PropertyChanged only on a real change, because the final dispatcher step of
            // every load writes this property.
            set
            {
                if (isNetworkConnected != value)
                {
                    isNetworkConnected = value;
                    RaisePropertyChanged("IsNetworkConnected");
                }
            }
        }

        /// <summary>
        /// The constructor allows this command only while SwfStatus is 0.
        /// </summary>
        public DelegateCommand<LabInfoItemViewModel> InsertSwfCommand { get; set; }

        public DelegateCommand<SubjectPhaseItemViewModel> OpenCommand { get; set; }

        /// <summary>
        /// OpenCommand's CanExecute reads this field, so a second open is refused while one is
        /// loading.
        /// </summary>
        private bool isOpening;
        public bool IsOpening
        {
            get { return isOpening; }
            set
            {
                isOpening = value;
                RaisePropertyChanged("IsOpening");
            }
        }

        /// <summary>
        /// Flash关闭
        /// </summary>
        public DelegateCommand<string> FlashPlayerMiniCloseCommand { get; set; }

        /// <summary>
        /// 搜索
        /// </summary>
        public DelegateCommand<string> SearchCommand { get; set; }

        /// <summary>
        /// Read by SearchCommand's CanExecute.
        /// </summary>
        private bool isSearching;
        public bool IsSearching
        {
            get { return isSearching; }
            set
            {
                isSearching = value;
                RaisePropertyChanged("IsSearching");
            }
        }

        public DelegateCommand<string> LoadPhasedSubjectsCommand { get; set; }

        private bool isLoadingPhasedSubjects;
        /// <summary>
        /// 是否正在加载学段学科
        /// </summary>
        public bool IsLoadingPhasedSubjects
        {
            get { return isLoadingPhasedSubjects; }
            set
            {
                isLoadingPhasedSubjects = value;
                RaisePropertyChanged("IsLoadingPhasedSubjects");
            }
        }


        public DelegateCommand<string> LoadFavorItemsCommand { get; set; }

        /// <summary>
        /// Shared busy flag. LoadFavorItems, SearchFavorItems and both selection-change commands
        /// all report CanExecute false while it is set, so one favorites query blocks the other
        /// three.
        /// </summary>
        private bool isLoadingFavorItems;
        public bool IsLoadingFavorItems
        {
            get { return isLoadingFavorItems; }
            set
            {
                isLoadingFavorItems = value;
                RaisePropertyChanged("IsLoadingFavorItems");
            }
        }

        public DelegateCommand<string> SearchFavorItemsCommand { get; set; }


        public DelegateCommand<string> LoadLabPhaseListCommand { get; set; }

        /// <summary>
        /// Set by LoadLabPhaseListCommand and LoadFavorItemsCommand, and read by
        /// LoadLabPhaseListCommand's CanExecute.
        /// </summary>
        private bool isLoadingLabPhaseList;
        /// <summary>
        /// 是否正在加载学段学科
        /// </summary>
        public bool IsLoadingLabPhaseList
        {
            get { return isLoadingLabPhaseList; }
            set
            {
                isLoadingLabPhaseList = value;
                RaisePropertyChanged("IsLoadingLabPhaseList");
            }
        }

        /// <summary>
        /// The setter raises only on a reference change. LoadFavorItemsCommandExecuted bypasses it:
        /// it writes the backing field from a worker thread and raises the notification later on
        /// the dispatcher.
        /// </summary>
        private LabPhaseViewModel selectedLabPhaseItem;
        public LabPhaseViewModel SelectedLabPhaseItem
        {
            get { return selectedLabPhaseItem; }
            set 
            {
                if(selectedLabPhaseItem!=value)
                {
                    selectedLabPhaseItem = value;
                    RaisePropertyChanged("SelectedLabPhaseItem");
                }
            }
        }

        /// <summary>
        /// Same pattern as SelectedLabPhaseItem, including the direct field write in
        /// LoadFavorItemsCommandExecuted.
        /// </summary>
        private SubjectPhaseItemViewModel selectedLabSubjectItem;
        public SubjectPhaseItemViewModel SelectedLabSubjectItem
        {
            get { return selectedLabSubjectItem; }
            set
            {
                if (selectedLabSubjectItem != value)
                {
                    selectedLabSubjectItem = value;
                    RaisePropertyChanged("SelectedLabSubjectItem");
                }
            }
        }

        public DelegateCommand<string> LoadLabSubjectPhaseListCommand { get; set; }

        private bool isLoadingLabSubjectPhaseList;
        /// <summary>
        /// 是否正在加载学段学科
        /// </summary>
        public bool IsLoadingLabSubjectPhaseList
        {
            get { return isLoadingLabSubjectPhaseList; }
            set
            {
                isLoadingLabSubjectPhaseList = value;
                RaisePropertyChanged("IsLoadingLabSubjectPhaseList");
            }
        }

        /// <summary>
        /// 学段更改
        /// </summary>
        public DelegateCommand<string> SelectedPhaseItemChangedCommand { get; set; }
        /// <summary>
        /// 学科更改
        /// </summary>
        public DelegateCommand<string> SelectedSubjectItemChangedCommand { get; set; }

        public DelegateCommand<LabInfoItemViewModel> FavorCommand { get; set; }

        /// <summary>
        /// Read by the CanExecute of FavorCommand and MyFavorCommand. Their Executed methods write
        /// the field directly rather than through the property, so those changes raise no
        /// PropertyChanged.
        /// </summary>
        private bool isCommitingFavor;
        public bool IsCommitingFavor
        {
            get { return isCommitingFavor; }
            set
            {
                isCommitingFavor = value;
                RaisePropertyChanged("IsCommitingFavor");
            }
        }

        public DelegateCommand<LabInfoItemViewModel> MyFavorCommand { get; set; }

        #region private
        #endregion
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>    
        public ExperimentViewModel()
        {
            // Each predicate mirrors one busy field, so a command reports that it cannot run while
            // its own load is in progress.
            OpenCommand = new DelegateCommand<SubjectPhaseItemViewModel>(this.OpenCommandExecuted, (o) => { return !isOpening; });
            FlashPlayerMiniCloseCommand = new DelegateCommand<string>(this.FlashPlayerMiniCloseCommandExecuted);

            // The predicate allows this command only while SwfStatus is 0.
            InsertSwfCommand = new DelegateCommand<LabInfoItemViewModel>(this.InsertSwfCommandExecuted,(o)=> { return this.swfStatus == 0; });
            LoadPhasedSubjectsCommand = new DelegateCommand<string>(this.LoadPhasedSubjectsCommandExecuted, (o) => { return !isLoadingPhasedSubjects; });
            SearchCommand = new DelegateCommand<string>(this.SearchCommandExecuted, (o) => { return !isSearching; });
            
            LoadFavorItemsCommand = new DelegateCommand<string>(this.LoadFavorItemsCommandExecuted, (o) => { return !isLoadingFavorItems; });
            SearchFavorItemsCommand = new DelegateCommand<string>(this.SearchFavorItemsCommandExecuted, (o) => { return !isLoadingFavorItems; });
            FavorCommand = new DelegateCommand<LabInfoItemViewModel>(this.FavorCommandExecuted, (o) => { return !isCommitingFavor; });

            MyFavorCommand = new DelegateCommand<LabInfoItemViewModel>(this.MyFavorCommandExecuted, (o) => { return !isCommitingFavor; });

            InsertToBoardCommand = new DelegateCommand(InsertToBoardExecuted);
            LoadLabPhaseListCommand= new DelegateCommand<string>(LoadLabPhaseListCommandExecuted, (o) => { return !isLoadingLabPhaseList; });
            LoadLabSubjectPhaseListCommand = new DelegateCommand<string>(LoadLabSubjectPhaseListCommandExecuted, (o) => { return !isLoadingLabSubjectPhaseList; });
            SelectedPhaseItemChangedCommand = new DelegateCommand<string>(SelectedPhaseItemChangedCommandExecuted, (o) => { return !isLoadingFavorItems; });
            SelectedSubjectItemChangedCommand = new DelegateCommand<string>(SelectedSubjectItemChangedCommandExecuted, (o) => { return !isLoadingFavorItems; });
            // Default icon key handed to InsertToBoardAction.
            IconPath = "drawingImage_icon_fla";
        }

        /// <summary>
        /// Reloads favorites for the current phase and subject using FKeyword. It needs a selected
        /// phase and returns otherwise. The subject may be null, in which case null is sent as
        /// subjectId.
        /// </summary>
        private void SearchFavorItemsCommandExecuted(string obj)
        {
            if(SelectedLabPhaseItem==null){
                return;
            }
            // Clears the shown keyword first. It is set from FKeyword again only when the results
            // are posted.
            this.RFKeyword = "";
            var wr = new WeakReference<WinExperimentMain>(Owner);
            // Invoke runs synchronously, so the busy flag is set before the old list is cleared
            // and before the worker starts.
            Owner.Dispatcher.Invoke(() => { this.IsLoadingFavorItems = true; });
            // The old collection is emptied and then dropped, so the view shows no favorites until
            // the results arrive.
            FavorItems?.Clear();
            FavorItems = null;
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);

            // The worker reads FKeyword and the selection fields when it runs, not when the
            // command was issued.
            System.Threading.Tasks.Task.Run(() =>
            {
                bool _isNetworkConnected = false;
                string result = string.Empty;
                List<LabInfoItemViewModel> obPersons = null;

                ObservableCollection<LabInfoItemViewModel> tmpOList = null;
                CloudCenter tmpWRInstance;
                try
                {
                if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                {
                    // The assignment records the connection state for the final UI step. When
                    // offline, or when CloudCenter has been collected, no request is made and
                    // tmpOList stays null.
                    if (_isNetworkConnected = tmpWRInstance.IsNetworkConnected)
                    {
                        result = tmpWRInstance.GetUserLabInfoList(tmpWRInstance.SwUserInfo?.StrTicket,
                                  new Dictionary<string, string>() { { "keywords", this.FKeyword }
                                    ,{ "phaseId", selectedLabPhaseItem?.Id }
                                    ,{ "subjectId", selectedLabSubjectItem?.StrId } }
                                );
                        obPersons = JsonHelper.ToObject<List<LabInfoItemViewModel>>(result);
                        tmpOList = new ObservableCollection<LabInfoItemViewModel>(obPersons);
                    }
                }
                }
                finally
                {
                // Posted from finally, so the busy flag is cleared even if the request or parsing
                // throws. A failed or offline load leaves FavorItems null.
                Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    this.FavorItems = tmpOList;
                    RFKeyword = this.FKeyword;
                    this.IsLoadingFavorItems = false;
                    this.IsNetworkConnected = _isNetworkConnected;
                }));
                }
            });
        }

        /// <summary>
        /// Loads the unfiltered phase and subject list into SubjectPhaseItemList, guarded by
        /// IsLoadingPhasedSubjects.
        /// </summary>
        private void LoadPhasedSubjectsCommandExecuted(string obj)
        {
            IsLoadingPhasedSubjects = true;
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            System.Threading.Tasks.Task.Run(() =>
            {
                bool _isNetworkConnected = false;
                string result = string.Empty;
                List<SubjectPhaseItemViewModel> obPersons = null;
                ObservableCollection<SubjectPhaseItemViewModel> tmpObList= null;
                CloudCenter tmpWRInstance;
                try
                {
                    if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                    {
                        if(_isNetworkConnected=tmpWRInstance.IsNetworkConnected)
                        {
                            // The empty dictionary sends no phaseId, whereas
                            // LoadLabSubjectPhaseListCommandExecuted passes the selected phase.
                            result =tmpWRInstance.GetLabSubjectPhaseList( tmpWRInstance.SwUserInfo?.StrTicket,
                                    new Dictionary<string, string>()                                    
                                );
                            obPersons = JsonHelper.ToObject<List<SubjectPhaseItemViewModel>>(result);
                            tmpObList = new ObservableCollection<SubjectPhaseItemViewModel>(obPersons);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs after success or failure. On failure tmpObList is null, so
                    // SubjectPhaseItemList is cleared.
                    Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        SubjectPhaseItemList = tmpObList;
                        IsLoadingPhasedSubjects = false;
                        IsNetworkConnected = _isNetworkConnected;
                    }));
                }
            });
        }

        /// <summary>
        /// Becomes 1 as soon as InsertSwfCommand starts, 2 while an existing local file is opened,
        /// 3 while a finished download is opened, and 0 again afterwards.
        /// </summary>
        private int swfStatus = 0;//0 空闲 1 下载 2 本地 3 下载
        public int SwfStatus
        {
            get
            {
                return swfStatus;
            }

            set
            {
                // object.Equals compares the boxed int values, so only a real change raises
                // PropertyChanged.
                if (!Equals(swfStatus, value))
                {
                    swfStatus = value;
                    this.RaisePropertyChanged("SwfStatus");
                }
            }
        }

        /// <summary>
        /// Opens a lab's SWF file. It uses the copy in the temp folder if that exists; otherwise it
        /// downloads the file there and opens it when the download finishes. SwfStatus 1 and
        /// TitleName are set on the calling thread before the worker starts, and LocalFileName is
        /// set before either branch, so InsertToBoard can use the path as soon as it is known.
        /// </summary>
        private void InsertSwfCommandExecuted(LabInfoItemViewModel obj)
        {
            SwfStatus = 1;
            TitleName = obj.StrLabName;
            WeakReference<WinExperimentMain> wr = new WeakReference<WinExperimentMain> (this.Owner);
            WeakReference<LabInfoItemViewModel> wrmodel= new WeakReference<LabInfoItemViewModel>(obj);
            // The URL is copied now because the download task is built later, on the worker.
            var strDownPath = obj.StrDownPath;
            HttpDownloadTask httpDownloadTask = null;

            System.Threading.Tasks.Task.Run(() =>
            {         
                try
                {
                    LabInfoItemViewModel model = null;
                    wrmodel.TryGetTarget(out model);                    
                    // The only cache key is the name GetFileNameFromUrl returns, so any URL that
                    // yields the same name reuses the same local file.
                    var fileName = WebHelper.Instance.GetFileNameFromUrl(model.StrDownPath);
                    var localFileName = GlobalVariables.SWAppPath.TempFilesPath + "\\" + fileName;
                    string tmppath = string.Empty;

                    WinExperimentMain tmpWR;
                    // If the window has been collected, nothing is opened and only the finally
                    // below runs.
                    if (wr.TryGetTarget(out tmpWR))
                    {
                        // LocalFileName is written on the UI thread and synchronously, before the
                        // existence check.
                        tmpWR.Dispatcher.Invoke(new Func<string>(() =>
                        {
                            LocalFileName = localFileName;//插入到板书使用
                            return localFileName;
                        }));

                        // An existing local file is treated as complete and opened without
                        // downloading.
                        if (IOHelper.Instance.ExistsFile(localFileName))
                        {
                            //打开本地的swf文件
                            tmpWR.Dispatcher.Invoke(new Action(() =>
                            {
                                // Opening runs on the UI thread because OpenFlashFile creates
                                // windows and shows message boxes. The finally sets the status
                                // back to 0 whether or not opening throws.
                                this.SwfStatus = 2;
                                try
                                {
                                    OpenFlashFile(localFileName);
                                }
                                catch
                                {
                                    throw;
                                }
                                finally
                                {
                                    this.SwfStatus = 0;
                                }
                            }));
                        }
                        else
                        {
                            // Builds a fresh download with a new GUID id that reads strDownPath
                            // and targets localFileName.
                            httpDownloadTask = new HttpDownloadTask()
                            {
                                Id = Guid.NewGuid().ToString(),
                                StrUrl = strDownPath,
                                StrPath = localFileName,
                                ExecutionState = Utilities.Cloud.Enums.ExecutionState.Ready
                            };
                            var wwr = new WeakReference<WinExperimentMain>(tmpWR);
                            httpDownloadTask.DownloadError += HttpDownloadTask_DownloadError;
                            // The finish handler opens the file through the owner's Dispatcher,
                            // reading the path back from httpDownloadTask.StrPath, which is
                            // localFileName. If the window has been collected by then, the file
                            // stays downloaded but is not opened.
                            httpDownloadTask.DownloadFinish += (object s, DownloadFileEventArgs e) =>
                             {
                                 WinExperimentMain owner = null;
                                 if (wwr.TryGetTarget(out owner))
                                     owner.Dispatcher.Invoke(() =>
                                     {
                                         this.SwfStatus = 3;
                                         try
                                         {
                                             OpenFlashFile(httpDownloadTask.StrPath);
                                         }
                                         catch
                                         {
                                             throw;
                                         }
                                         finally
                                         {
                                             this.SwfStatus = 0;
                                         }
                                     });
                             };
                            // Starting the task is the last step of this branch; the file is
                            // opened in the DownloadFinish handler.
                            httpDownloadTask.StartAsync();
                        }
                    }

                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Runs when the worker ends on any branch. On the download branch that happens
                    // after StartAsync returns, and the finish handler later sets 3 and then 0
                    // again.
                    this.SwfStatus = 0;
                }


            });
        }


        private void HttpDownloadTask_DownloadFinish(object sender, DownloadFileEventArgs e)
        {                             
            var task = sender as HttpDownloadTask;
            if(task!=null)
                OpenFlashFile(task.StrPath);       
        }

        /// <summary>
        /// Opens the file in a player window when the ActiveX player type is installed. Otherwise
        /// it asks the user, and on OK it starts an install whose callback checks again and either
        /// shows the player or reports failure. With no Owner, or on Cancel, nothing is shown.
        /// </summary>
        private void OpenFlashFile(string paramStrPath)
        {
            if (Owner != null)
            {
                // Item1 of the returned tuple is the installed flag tested here.
                var tpInfo = FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerTypeEnums.ActivX);                
                if (tpInfo.Item1)
                {
                    ShowWndFlashPlayer(paramStrPath);
                }
                else
                {
                    // The braceless if covers only the Install call, so Cancel skips the install
                    // and shows nothing.
                    if (ShowMessageBox.Show("请安装flash播放器", ExMessageBoxButton.OKCancel)== ExMessageBoxResult.OK)
                    FlashPlayerRegistryHelper.Instance.Install(()=> {
                        var tpInfo2 = FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerTypeEnums.ActivX);
                        if (tpInfo2.Item1)
                        {
                            // The callback reaches the UI through Owner.Dispatcher.Invoke, because
                            // it shows a window or a message box.
                            this.Owner.Dispatcher.Invoke(() =>
                            {
                                ShowWndFlashPlayer(paramStrPath);
                            });
                        }
                        else
                            this.Owner.Dispatcher.Invoke(()=> { return ShowMessageBox.Show("安装失败，请重试！", ExMessageBoxButton.OK); });
                    }, FlashPlayerTypeEnums.ActivX);
                }
            }
        }

        /// <summary>
        /// FlashPlayerMini显示
        /// </summary>
        public void ShowWndFlashPlayer(string paramStrPath)
        {            
            // Only one player window exists at a time. The old one is closed first, and its Closed
            // handler nulls FlashPlayerMini, so the new window is assigned only after that close.
            if (Owner != null)
            {
                if (FlashPlayerMini != null)
                {
                    FlashPlayerMini.Close();
                }
                FlashPlayerMini = new WinFlashPlayerMini(paramStrPath);
                FlashPlayerMini.Closed += FlashPlayerMini_Closed;
                // Making the owner window its Owner keeps the player tied to that window.
                FlashPlayerMini.Owner = Owner;
                // Size and position scale with the owner's actual size relative to 1180 by 757. An
                // owner 2360 wide and 1514 high gives ratios of 2 and 2, a player 1526 by 1124,
                // and an offset of 460 right and 200 down from the owner's corner.
                TopOFS = Owner.ActualHeight / 757;
                LeftOFS = Owner.ActualWidth / 1180;
                FlashPlayerMini.Width = LeftOFS * 763;
                FlashPlayerMini.Height = TopOFS * 562;
                FlashPlayerMini.Top = Owner.Top + TopOF * TopOFS;
                FlashPlayerMini.Left = Owner.Left + LeftOF * LeftOFS;                
                FlashPlayerMini.Show();
                FlashViewShowState = Visibility.Visible;
            }
            // Resets the status even when there is no Owner and nothing was shown.
            SwfStatus = 0;
        }
        /// <summary>
        /// Clears the reference so that the close paths and the next ShowWndFlashPlayer do not call
        /// Close on a window that is already closed.
        /// </summary>
        private void FlashPlayerMini_Closed(object sender, EventArgs e)
        {
            FlashPlayerMini = null;
        }

        private void HttpDownloadTask_DownloadError(object sender, DownloadFileEventArgs e)
        {
        }

        /// <summary>
        /// Command form of the close path. The public FlashPlayerMini_Close below does the same
        /// without going through a command.
        /// </summary>
        private void FlashPlayerMiniCloseCommandExecuted(string arg)
        {
            if (FlashPlayerMini != null)
            {
                FlashPlayerMini.Close();
            }
            FlashViewShowState = Visibility.Collapsed;
        }

        /// <summary>
        /// FlashPlayerMini关闭
        /// </summary> 
        public void FlashPlayerMini_Close(string arg = "")
        {
            if (FlashPlayerMini != null)
            {
                FlashPlayerMini.Close();
            }
            FlashViewShowState = Visibility.Collapsed;
        }

        /// <summary>
        /// Searches labs by Keyword. With the argument OnlyKeyword, the opened subject is cleared
        /// first, so empty phase and subject ids are sent and no subject filter applies. With any
        /// other argument, the opened subject's phase and subject still filter the search.
        /// </summary>
        private void SearchCommandExecuted(string arg = "")
        {
		    if(arg== "OnlyKeyword")
			{
				OpendSubjectPhaseItem = null;				
			}
            RKeyword = "";
            var wr = new WeakReference<WinExperimentMain>(Owner);
            // Invoke is synchronous, so IsSearching is set before the worker starts.
            Owner.Dispatcher.Invoke(() => { this.IsSearching = true; });
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            System.Threading.Tasks.Task.Run(() =>
            {
                string result = string.Empty;
                List<LabInfoItemViewModel> obPersons = null;
                ObservableCollection<LabInfoItemViewModel> tmpOList = null;
                bool _isNetworkConnected = false;
                try
                {
                    CloudCenter tmpWRInstance;
                    if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                    {
                        if (_isNetworkConnected = tmpWRInstance.IsNetworkConnected)
                        {
                             // OpendSubjectPhaseItem and Keyword are read here on the worker, so
                             // the request uses their values at the moment it is built.
                             result = tmpWRInstance.GetLabInfoPage(tmpWRInstance.SwUserInfo?.StrTicket,
                                "", OpendSubjectPhaseItem?.StrPhaseId ?? "",
                                "", OpendSubjectPhaseItem?.StrId ?? "",
                                "", "", "", Keyword
                                );
                            obPersons = JsonHelper.ToObject<List<LabInfoItemViewModel>>(result);
                            tmpOList = new ObservableCollection<LabInfoItemViewModel>(obPersons);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Results are posted only if the window is still alive. If it has been
                    // collected, IsSearching is not cleared either.
                    WinExperimentMain tmpWR;
                    if (wr.TryGetTarget(out tmpWR))
                        tmpWR.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                       {
                           this.LabInfoItemItemList = tmpOList;
                           RKeyword = this.Keyword;
                           this.IsSearching = false;
                           this.IsNetworkConnected = _isNetworkConnected;
                       }));
                }
            });
        }

        /// <summary>
        /// Opens a subject: it clears both keywords and the current list, records the subject as
        /// opened, and loads its labs filtered by its phase and subject ids with no keyword.
        /// IsOpening blocks OpenCommand until the results are posted.
        /// </summary>
        private void OpenCommandExecuted(SubjectPhaseItemViewModel obj)
        {
            this.Keyword = "";
            RKeyword = "";
            WeakReference<WinExperimentMain> wr = new WeakReference<WinExperimentMain>(this.Owner);
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            this.LabInfoItemItemList = null;
            this.IsOpening = true;
            this.OpendSubjectPhaseItem = obj;
            System.Threading.Tasks.Task.Run(() =>
            {
                string result = string.Empty;
                List<LabInfoItemViewModel> obPersons = null;
                ObservableCollection<LabInfoItemViewModel> tmpOList = null;
                bool _isNetworkConnected = false;
                try
                {
                    CloudCenter tmpWRInstance;
                    if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                    {
                        if (_isNetworkConnected = tmpWRInstance.IsNetworkConnected)
                        {
                            result = tmpWRInstance.GetLabInfoPage(tmpWRInstance.SwUserInfo?.StrTicket,
                                "", obj.StrPhaseId,
                                "", obj.StrId,
                                "", "", "", ""
                                );
                            obPersons = JsonHelper.ToObject<List<LabInfoItemViewModel>>(result);
                            tmpOList = new ObservableCollection<LabInfoItemViewModel>(obPersons);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // RKeyword is written from Keyword, which was emptied above, so after an open
                    // the shown keyword is empty unless Keyword changed in the meantime.
                    Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        this.LabInfoItemItemList = tmpOList;
                        RKeyword = this.Keyword;
                        this.IsOpening = false;
                        this.IsNetworkConnected = _isNetworkConnected;
                    }));
                }
            });
        }

        /// <summary>
        /// Loads favorites in two stages. The first stage runs only when a phase or subject is not
        /// yet selected: it fetches the phase list, fetches the subjects of the first phase, and
        /// selects the first of each. With phases [P1,P2] and P1's subjects [S1,S2], the selection
        /// becomes P1 and S1. The continuation then fetches favorites for that selection and
        /// FKeyword.
        /// </summary>
        private void LoadFavorItemsCommandExecuted(string arg = "")
        {
            IsLoadingLabPhaseList = true;
            IsLoadingFavorItems = true;
            var wr = new WeakReference<WinExperimentMain>(Owner);
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            System.Threading.Tasks.Task.Run(() =>
            {
                // When both a phase and a subject are already selected, this stage does nothing
                // and only the continuation queries.
                if(selectedLabPhaseItem==null||selectedLabSubjectItem==null)
                {
                    string result = string.Empty;
                    List<LabPhaseViewModel> tmpLabPhaseItems=null;
                    List<SubjectPhaseItemViewModel> tmpLabSubjectItems = null;
                    CloudCenter tmpWRInstance=null;
                    bool _isNetworkConnected = false;
                    try
                    {                    
                        if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                        {
                            if (_isNetworkConnected = tmpWRInstance.IsNetworkConnected)
                            {
                                result = tmpWRInstance.GetLabPhaseList(tmpWRInstance.SwUserInfo?.StrTicket,
                                        new Dictionary<string, string>()
                                    );
                                tmpLabPhaseItems = JsonHelper.ToObject<List<LabPhaseViewModel>>(result);
                                // An empty phase list gives null here, and firstPhase.Id then
                                // throws. The exception is rethrown from the task, but the finally
                                // still posts the null lists, which the update methods ignore.
                                var firstPhase = tmpLabPhaseItems.FirstOrDefault();
                                // Only the first phase's subjects are requested.
                                result = tmpWRInstance.GetLabSubjectPhaseList(tmpWRInstance.SwUserInfo?.StrTicket,
                                        new Dictionary<string, string>() { { "phaseId", firstPhase.Id } }
                                    );
                                tmpLabSubjectItems = JsonHelper.ToObject<List<SubjectPhaseItemViewModel>>(result);
                                var firstsub = tmpLabSubjectItems.FirstOrDefault();
                                // The backing fields are written directly from the worker,
                                // bypassing the setters. The matching PropertyChanged calls come
                                // later, on the dispatcher.
                                selectedLabPhaseItem = tmpLabPhaseItems.FirstOrDefault();
                                selectedLabSubjectItem = tmpLabSubjectItems.FirstOrDefault();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        // This post is queued before the continuation can start, and both posts
                        // use ApplicationIdle, so the lists and the selection are updated before
                        // the favorites arrive.
                        Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            UpdateLabPhaseItems(tmpLabPhaseItems);
                            UpdateLabSubjectPhaseItems(tmpLabSubjectItems);
                            RaisePropertyChanged("SelectedLabPhaseItem");
                            RaisePropertyChanged("SelectedLabSubjectItem");
                            IsNetworkConnected = _isNetworkConnected;
                        }));
                    }                    
                }                                                                          
            }).ContinueWith((t)=> {
                // ContinueWith with no options runs after the first stage however that stage
                // ended, faults included, so favorites are still loaded when the phase and subject
                // lookup failed.
                string result = string.Empty;
                List<LabInfoItemViewModel> obPersons = null;
                ObservableCollection<LabInfoItemViewModel> tmpOList = null;
                CloudCenter tmpWRInstance = null;
                bool _isNetworkConnected = false;
                try
                {
                    if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                    {
                        if (_isNetworkConnected = tmpWRInstance.IsNetworkConnected)
                        {
                            result = tmpWRInstance.GetUserLabInfoList(tmpWRInstance.SwUserInfo?.StrTicket,
                                      new Dictionary<string, string>() { { "keywords", this.FKeyword }
                                        ,{ "phaseId", selectedLabPhaseItem?.Id }
                                        ,{ "subjectId", selectedLabSubjectItem?.StrId } }
                                    );
                            obPersons = JsonHelper.ToObject<List<LabInfoItemViewModel>>(result);
                            tmpOList = new ObservableCollection<LabInfoItemViewModel>(obPersons);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {                   
                    // Clears both busy flags set at the start. The selection notifications are
                    // raised here as well, which also covers the run in which the first stage was
                    // skipped.
                    Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        RaisePropertyChanged("SelectedLabPhaseItem");
                        RaisePropertyChanged("SelectedLabSubjectItem");
                        this.FavorItems =tmpOList;
                        this.IsLoadingFavorItems = false;
                        IsLoadingLabPhaseList = false;
                        IsNetworkConnected = _isNetworkConnected;
                    }));
                }
            });
        }

        /// <summary>
        /// Commits a collect toggle for obj. IsLabCollect is read as the state to reach: false
        /// deletes the collect record by StrLabCollectId, true adds one by StrId. The three values
        /// are copied before the worker starts. Back on the UI thread the reply is checked, and if
        /// it does not prove success, IsLabCollect is flipped back.
        /// </summary>
        private void FavorCommandExecuted(LabInfoItemViewModel obj)
        {            
            isCommitingFavor = true;
            var wr = new WeakReference<WinExperimentMain>(Owner);
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            
            var isLabCollect = obj.IsLabCollect;
            var strLabCollectId = obj.StrLabCollectId;
            var strId = obj.StrId;
            var status = 0;
            System.Threading.Tasks.Task.Run(() =>
            {
                // This placeholder stays if the call throws. It then fails both checks below (its
                // trimmed form is nuse), and the toggle is reverted.
                string result = "unused";
                
                try
                {
                    if (!isLabCollect)
                    {
                        result = CloudCenter.Instance.DelLabCollect(CloudCenter.Instance.SwUserInfo?.StrTicket,
                                strLabCollectId
                            );
                    }
                    else
                    {
                        result = CloudCenter.Instance.AddLabCollect(CloudCenter.Instance.SwUserInfo?.StrTicket,
                                strId
                            );
                    }                                            
                }
                catch(Exception)
                {
                    status = 1;
                }
                finally
                {
                    isCommitingFavor = false;
                    Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        // status is reset to 2 here, so the catch's 1 never survives. Only the two
                        // success checks below set it to 0.
                        status = 2;
                        if (!string.IsNullOrEmpty(result)&&result.Length>=2)
                        {
                            // The first and last characters are stripped. A reply of 123 in quotes
                            // gives collectId 123, which parses and is stored as the new
                            // StrLabCollectId. For a delete, a reply of two quote characters gives
                            // an empty string, which fails the parse but matches the second check.
                            var collectId = result.Substring(1,result.Length-2);
                            int tmpId = 0;
                            if(int.TryParse(collectId,out tmpId))
                            {
                                status = 0;
                                obj.StrLabCollectId = collectId;
                            }
                            else if(!isLabCollect&&result=="\"\"")
                            {
                                status = 0;
                            }
                        }
                        else
                        {
                            // A reply shorter than two characters is treated as a JSON object, and
                            // its msg value is shown.
                            MessageBox.Show(Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string,string>>(result)?["msg"]);
                        }
                        // Any reply other than a parsed id or an empty delete reply flips
                        // IsLabCollect back to its value before the user's toggle.
                        if(status!=0)
                        {
                            obj.IsLabCollect = !obj.IsLabCollect;
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// Remove-only variant of FavorCommandExecuted. When IsLabCollect has become false, it
        /// deletes the collect record and removes obj from FavorItems. When IsLabCollect is true,
        /// no request is made, result keeps its placeholder, and the final step sets IsLabCollect
        /// back to false.
        /// </summary>
        private void MyFavorCommandExecuted(LabInfoItemViewModel obj)
        {
            isCommitingFavor = true;
            var wr = new WeakReference<WinExperimentMain>(Owner);
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            
            var isLabCollect = obj.IsLabCollect;
            var strLabCollectId = obj.StrLabCollectId;
            var strId = obj.StrId;
            var status = 0;
            System.Threading.Tasks.Task.Run(() =>
            {
                string result = "unused";                
                try
                {
                    if (!isLabCollect)
                    {
                        result = CloudCenter.Instance.DelLabCollect(CloudCenter.Instance.SwUserInfo?.StrTicket,
                                strLabCollectId
                            );
                        // Queued before the finally's post at the same priority, so the item
                        // leaves the list before the reply is checked.
                        Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                        {                            
                            this.FavorItems.RemoveAt(this.FavorItems.IndexOf(obj));
                        }));
                    }                    
                }
                catch (Exception)
                {
                    status = 1;
                }
                finally
                {
                    isCommitingFavor = false;
                    Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        status = 2;
                        // Same reply check as in FavorCommandExecuted.
                        if (!string.IsNullOrEmpty(result) && result.Length >= 2)
                        {
                            var collectId = result.Substring(1, result.Length - 2);
                            int tmpId = 0;
                            if (int.TryParse(collectId, out tmpId))
                            {
                                status = 0;
                                obj.StrLabCollectId = collectId;
                            }
                            else if (!isLabCollect && result == "\"\"")
                            {
                                status = 0;
                            }
                        }
                        else
                        {
                            MessageBox.Show(Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(result)?["msg"]);
                        }
                        if (status != 0)
                        {
                            obj.IsLabCollect = !obj.IsLabCollect;
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// The constructor binds it to InsertToBoardExecuted with no CanExecute; the empty-path
        /// check is inside the method.
        /// </summary>
        public DelegateCommand InsertToBoardCommand { get; set; }

        /// <summary>
        /// Refreshes the phase list and diffs it into LabPhaseItems. The current selection is not
        /// changed here.
        /// </summary>
        private void LoadLabPhaseListCommandExecuted(string obj)
        {
            IsLoadingLabPhaseList = true;
            var wr = new WeakReference<WinExperimentMain>(Owner);
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            System.Threading.Tasks.Task.Run(() =>
            {
                string result =string.Empty;
                List<LabPhaseViewModel> tmpList= null;
                CloudCenter tmpWRInstance = null;
                bool _isNetworkConnected = false;
                try
                {
                    if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                    {
                        if (_isNetworkConnected = tmpWRInstance.IsNetworkConnected)
                        {
                            result = tmpWRInstance.GetLabPhaseList(tmpWRInstance.SwUserInfo?.StrTicket,
                                    new Dictionary<string, string>()
                                );
                            tmpList = JsonHelper.ToObject<List<LabPhaseViewModel>>(result);
                        }
                    }                                            
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        UpdateLabPhaseItems(tmpList);
                        IsLoadingLabPhaseList = false;
                        IsNetworkConnected = _isNetworkConnected;
                    }));
                }
            });
        }

        /// <summary>
        /// Reloads favorites after the phase selection changes, using the selection fields as they
        /// stand when the worker runs. The subject list is not reloaded here.
        /// </summary>
        private void SelectedPhaseItemChangedCommandExecuted(string obj)
        {
            IsLoadingFavorItems = true;
            var wr = new WeakReference<WinExperimentMain>(Owner);
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            System.Threading.Tasks.Task.Run(() =>
            {
                string result = string.Empty;                
                List<LabInfoItemViewModel> obPersons = null;
                ObservableCollection<LabInfoItemViewModel> tmpOList = null;
                CloudCenter tmpWRInstance = null;
                bool _isNetworkConnected = false;
                try
                {
                    if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                    {
                        if (_isNetworkConnected = tmpWRInstance.IsNetworkConnected)
                        {
                            result = tmpWRInstance.GetUserLabInfoList(tmpWRInstance.SwUserInfo?.StrTicket,
                                      new Dictionary<string, string>() { { "keywords", this.FKeyword }
                                        ,{ "phaseId", selectedLabPhaseItem?.Id }
                                        ,{ "subjectId", selectedLabSubjectItem?.StrId } }
                                    );
                            obPersons = JsonHelper.ToObject<List<LabInfoItemViewModel>>(result);
                            tmpOList = new ObservableCollection<LabInfoItemViewModel>(obPersons);
                        }
                    }                                            
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        this.FavorItems = tmpOList;
                        RFKeyword = this.FKeyword;
                        this.IsLoadingFavorItems = false;
                        IsNetworkConnected = _isNetworkConnected;
                    }));
                }
            });
        }

        /// <summary>
        /// Runs the same favorites query as SelectedPhaseItemChangedCommandExecuted, with the same
        /// busy flag and the same RFKeyword update.
        /// </summary>
        private void SelectedSubjectItemChangedCommandExecuted(string obj)
        {
            IsLoadingFavorItems = true;
            var wr = new WeakReference<WinExperimentMain>(Owner);
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            System.Threading.Tasks.Task.Run(() =>
            {
                string result = string.Empty;
                List<LabInfoItemViewModel> obPersons = null;
                ObservableCollection<LabInfoItemViewModel> tmpOList = null;

                CloudCenter tmpWRInstance = null;
                bool _isNetworkConnected = false;
                try
                {
                    if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                    {
                        if (_isNetworkConnected = tmpWRInstance.IsNetworkConnected)
                        {
                            result = tmpWRInstance.GetUserLabInfoList(tmpWRInstance.SwUserInfo?.StrTicket,
                                      new Dictionary<string, string>() { { "keywords", this.FKeyword }
                                        ,{ "phaseId", selectedLabPhaseItem?.Id }
                                        ,{ "subjectId", selectedLabSubjectItem?.StrId } }
                                    );
                            obPersons = JsonHelper.ToObject<List<LabInfoItemViewModel>>(result);
                            tmpOList = new ObservableCollection<LabInfoItemViewModel>(obPersons);
                        }
                    }                                            
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {                    
                    Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        this.FavorItems = tmpOList;
                        RFKeyword = this.FKeyword;
                        this.IsLoadingFavorItems = false;
                        IsNetworkConnected = _isNetworkConnected;
                    }));
                }
            });
        }

        /// <summary>
        /// Fetches the subjects of the selected phase and diffs them into LabSubjectPhaseItems. It
        /// needs SelectedLabPhaseItem: with none, selectedLabPhaseItem.Id throws inside the worker,
        /// and the finally then passes null to the update, which leaves the list unchanged.
        /// </summary>
        private void LoadLabSubjectPhaseListCommandExecuted(string obj)
        {                      
            var wr = new WeakReference<WinExperimentMain>(Owner);
            WeakReference<CloudCenter> wrCloudCenterInstance = new WeakReference<CloudCenter>(CloudCenter.Instance);
            System.Threading.Tasks.Task.Run(() =>
            {
                string result = string.Empty;
                List<SubjectPhaseItemViewModel> tmpList = null;

                CloudCenter tmpWRInstance = null;
                bool _isNetworkConnected = false;
                try
                {
                    if (wrCloudCenterInstance.TryGetTarget(out tmpWRInstance))
                    {
                        if (_isNetworkConnected = tmpWRInstance.IsNetworkConnected)
                        {
                            result = tmpWRInstance.GetLabSubjectPhaseList(tmpWRInstance.SwUserInfo?.StrTicket,
                                      new Dictionary<string, string>() { { "phaseId", selectedLabPhaseItem.Id } }
                                    );
                            tmpList = JsonHelper.ToObject<List<SubjectPhaseItemViewModel>>(result);
                        }
                    }                                            
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        UpdateLabSubjectPhaseItems(tmpList);
                        IsNetworkConnected = _isNetworkConnected;
                    }));
                }
            });
        }
        #endregion
    }
}
