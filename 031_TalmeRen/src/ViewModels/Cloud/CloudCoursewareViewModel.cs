/*
 * Backs the cloud courseware window: it loads the signed-in user's courseware files, groups and
 * prepared lessons from CloudCenter and exposes them as two bindable lists. It also turns the
 * window's commands into cloud calls for opening, saving, renaming, deleting, sharing and moving
 * items. Group navigation uses a stack of group IDs whose top is the group being shown: entering a
 * group pushes its ID, going back pops one, and an empty stack means the top level. Slow calls run
 * on a task or a background thread, and their results come back through the owner window's
 * Dispatcher, so bound collections change on the UI thread. Inline renaming shares one TextBox,
 * the name it held when editing began, and a queue of IDs that decides whether a rename reports
 * its result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Cloud;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Cloud.Common;
using TalmeRen.Cloud.QrCode;
using TalmeRen.Cloud.ViewModels.Cloud;
using TalmeRen.Common;
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Cloud.Users;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.ViewModels.Cloud
{
    /// <summary>
    /// Created by WinCloudCourseware with itself as owner. Most members read the owner's
    /// lstCourseware and lstWebCourseware list boxes directly, so the view model needs that window
    /// and its commands must run on that window's UI thread.
    /// </summary>
    public class CloudCoursewareViewModel : NotificationObject
    {
        /// <summary>
        /// 树最顶层的ID为0
        /// </summary>
        private const string GroupTopNode = "00000000000000000000";

        /// <summary>
        /// Holds the editor text captured when editing starts. The rename methods compare the new
        /// name with it to skip unchanged saves, and restore it when the new name is empty. The
        /// courseware rename also takes the file extension from it.
        /// </summary>
        private string strCoursewareFirstName = string.Empty;
        /// <summary>
        /// The single inline name editor in use. It is set by the TbxCoursewareName setter or by
        /// EditCoursewareNameExcuted and stays null until then; while it is null, both rename
        /// methods return without doing anything.
        /// </summary>
        private TextBox tbxCoursewareName;

        /// <summary>
        /// Upper limit for the length of the editor text, checked by both rename methods. With this
        /// value a 96-character entry is rejected, and focus is returned to the editor through
        /// DispatcherToFileName.
        /// </summary>
        private readonly int coursewareNameLenght = 95;
        /// <summary>
        /// Drag-and-drop helper supplied from outside through DragManager. The edit and rename
        /// paths switch IsEnable off while a name is being edited, and the lost-focus command
        /// switches it back on. It is used without null checks, so it must be assigned before any
        /// edit or rename command runs.
        /// </summary>
        private ListBoxDragDropManager<SWCloudFile> dragManager;

        /// <summary>
        /// Copied from CloudCenter at construction and exposed for binding. The cloud calls below
        /// read CloudCenter.Instance.SwUserInfo again each time instead of using this field.
        /// </summary>
        private SWUserInfo swUserInfo;

        /// <summary>
        /// 头部目录栈
        /// </summary>
        private Stack<string> StackGroupID { get; set; }

        /// <summary>
        /// Prepared lesson list. InitData replaces it as a whole, and the lesson delete methods
        /// remove items from it in place.
        /// </summary>
        private ObservableCollection<SWWebCloudFile> lstSWCloudWebFile;

        /// <summary>
        /// Files and groups of every level fetched by InitData. Entering or leaving a group only
        /// changes StackGroupID and calls CollectionViewSourceRefresh without reloading, so the
        /// refreshed view decides which entries appear for a group.
        /// </summary>
        private ObservableCollection<SWCloudFile> lstSWCloudFile;
        /// <summary>
        /// 新建和返回按钮的显示属性
        /// </summary>
        private Visibility backAndNewBeushButtomVisibility;

        /// <summary>
        /// Decides which gesture opens a courseware. ClickDownloadExcuted opens a file only in
        /// Icerenban mode, and DoubleDownloadExcuted opens one only outside that mode.
        /// </summary>
        private AppStartupMode appStartupMode;

        /// <summary>
        /// 从Owner向ViewModel传值
        /// </summary>
        public TextBox TbxCoursewareName
        {
            get { return tbxCoursewareName; }
            set
            {
                // A null assignment is ignored, so the previously registered editor stays in
                // place.
                if (value != null)
                {
                    tbxCoursewareName = value;
                    // The original text is captured before focus moves, so later renames can
                    // compare against it and restore it.
                    strCoursewareFirstName = tbxCoursewareName.Text;
                    tbxCoursewareName.Visibility = Visibility.Visible;
                    // Focus comes before SelectAll so that the first keystroke replaces the whole
                    // current name.
                    tbxCoursewareName.Focus();
                    tbxCoursewareName.SelectAll();
                }
            }
        }

        /// <summary>
        /// 华思云课件窗体
        /// </summary>
        public WinCloudCourseware Owner { get; set; }

        /// <summary>
        /// 延时设置焦点
        /// </summary>
        private DispatcherTimer DispatcherToFileName { get; set; }

        /// <summary>
        /// 从Owner向ViewModel传值
        /// </summary>
        public void UpdataValueFromOwner()
        {
            // Raises a change for Owner only. Bindings that go through Owner re-read their values,
            // and nothing else is recomputed.
            this.RaisePropertyChanged("Owner");
        }

        /// <summary>
        /// 下载的课件路径
        /// </summary>
        public string StrXBDPath { get; set; }

        /// <summary>
        /// 当前展示的课件或课件组（如果是从课件组新建课件时，需要关联父ID）
        /// </summary>
        public SWCloudFile CurrentCloudFile { get; set; }

        /// <summary>
        /// 课件名称字符长度
        /// </summary>
        public int CoursewareNameLenght => this.coursewareNameLenght;

        /// <summary>
        /// 当前登录用户信息
        /// </summary>
        public SWUserInfo SwUserInfo
        {
            get => this.swUserInfo;
            set
            {
                this.swUserInfo = value;
                this.RaisePropertyChanged("SwUserInfo");
            }
        }

        /// <summary>
        /// 文档库课件列表
        /// </summary>
        public ObservableCollection<SWWebCloudFile> LstSWCloudWebFile
        {
            get { return this.lstSWCloudWebFile; }
            set
            {
                this.lstSWCloudWebFile = value;
                // The ToShow snapshot is notified as well, because it is computed on read and has
                // no setter that could raise its own change.
                this.RaisePropertyChanged("LstSWCloudWebFile");
                this.RaisePropertyChanged("LstSWCloudWebFileToShow");
            }
        }

        /// <summary>
        /// 由于AddRange方法中，新增元素不会触发绑定，所以将绑定集合中的每个元素单独进行通知前台
        /// </summary>
        public List<SWWebCloudFile> LstSWCloudWebFileToShow
        {
            get
            {
                // Built anew on every read from the items of the owner's lstWebCourseware, so it
                // follows the list box's current view rather than lstSWCloudWebFile directly. An
                // item that is not an SWWebCloudFile becomes a null entry because of the as cast.
                // Owner must already be set.
                var target = new List<SWWebCloudFile>();
                foreach (var item in Owner.lstWebCourseware.Items)
                {
                    target.Add(item as SWWebCloudFile);
                }
                return target;
            }
        }

        /// <summary>
        /// 课件列表
        /// </summary>
        public ObservableCollection<SWCloudFile> LstSWCloudFile
        {
            get { return this.lstSWCloudFile; }
            set
            {
                this.lstSWCloudFile = value;
                this.RaisePropertyChanged("LstSWCloudFile");
                this.RaisePropertyChanged("LstSWCloudFileToShow");
            }
        }

        /// <summary>
        /// 由于AddRange方法中，新增元素不会触发绑定，所以将绑定集合中的每个元素单独进行通知前台
        /// </summary>
        public List<SWCloudFile> LstSWCloudFileToShow
        {
            get
            {
                // Same construction as LstSWCloudWebFileToShow, taken from the owner's
                // lstCourseware items. Entries that are not SWCloudFile come out as null.
                var target = new List<SWCloudFile>();
                foreach (var item in Owner.lstCourseware.Items)
                {
                    target.Add(item as SWCloudFile);
                }
                return target;
            }
        }


        /// <summary>
        /// 树当前节点ID
        /// </summary>
        public string GetGroupID
        {
            get
            {
                // The stack top is the group being shown, and a stack that is empty or not yet
                // created means the top level. For example, after entering group A and then group
                // B this returns B, and after one read of BackGroupID it returns A.
                if (StackGroupID != null && StackGroupID.Any())
                {
                    return StackGroupID.Peek();
                }
                return GroupTopNode;
            }
        }

        /// <summary>
        /// 进入子节点时添加目录
        /// </summary>
        public string SetGroupID
        {
            set
            {
                // This property can only be written: each assignment pushes one level and creates
                // the stack on first use. Assigning the same ID twice adds two levels, so leaving
                // takes two back steps.
                if (StackGroupID == null) { StackGroupID = new Stack<string>(); }
                StackGroupID.Push(value);
                // BackButtomVisibility depends on whether the stack is empty, so its change is
                // raised after every push.
                this.RaisePropertyChanged("BackButtomVisibility");
            }
        }

        /// <summary>
        /// 返回上一组时弹出目录
        /// </summary>
        public string BackGroupID
        {
            get
            {
                // A getter with a side effect: every read pops one level and then returns the new
                // current group. At the top level nothing is popped and GroupTopNode comes back,
                // so any extra read, including one from a binding, moves the view up a level.
                if (StackGroupID != null && StackGroupID.Any())
                {
                    StackGroupID.Pop();
                    this.RaisePropertyChanged("BackButtomVisibility");
                }
                return GetGroupID;
            }
        }

        /// <summary>
        /// 回到顶层时清除目录
        /// </summary>
        public string ReSetGroupID
        {
            get
            {
                // Each read empties the stack, creating it first if needed, and returns the
                // top-level ID. It also raises BackButtomVisibility, which then collapses.
                if (StackGroupID == null) { StackGroupID = new Stack<string>(); }
                StackGroupID.Clear();
                this.RaisePropertyChanged("BackButtomVisibility");
                return GroupTopNode;
            }
        }


        /// <summary>
        /// 新建和返回元素的整体显示属性
        /// </summary>
        public Visibility BackButtomVisibility
        {
            get
            {
                // The element is shown only inside a group. At the top level it stays collapsed
                // whatever value was stored, so the back element never appears at the root.
                if (StackGroupID != null && StackGroupID.Any())
                {
                    return backAndNewBeushButtomVisibility;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            set
            {
                // Shares its backing field with NewBrushButtomVisibility. Setting either property
                // raises both names, so both bindings stay in step.
                backAndNewBeushButtomVisibility = value;
                this.RaisePropertyChanged("BackButtomVisibility");
                this.RaisePropertyChanged("NewBrushButtomVisibility");
            }
        }

        /// <summary>
        /// 新建组元素的整体显示属性
        /// </summary>
        public Visibility NewBrushButtomVisibility
        {
            get
            {
                // Unlike BackButtomVisibility, this returns the stored value even at the top
                // level.
                return backAndNewBeushButtomVisibility;
            }
            set
            {
                backAndNewBeushButtomVisibility = value;
                this.RaisePropertyChanged("NewBrushButtomVisibility");
                this.RaisePropertyChanged("BackButtomVisibility");
            }
        }

        /// <summary>
        /// Ctrl键是否按下
        /// </summary>
        public bool CtrlIsFree
        {
            // Reads the live keyboard state on every access instead of storing a value. It is true
            // only when neither Ctrl key is down.
            get => Keyboard.IsKeyUp(Key.LeftCtrl) && Keyboard.IsKeyUp(Key.RightCtrl);

            set
            {
                // The assigned value is ignored; the setter only raises a change so that bindings
                // query the keyboard again.
                this.RaisePropertyChanged("CtrlIsFree");
            }
        }

        /// <summary>
        /// ID queue filled by the two edit-selection commands and by AddNewGroupExcuted. Each
        /// rename method notes whether the queue holds anything, clears it, and shows its result
        /// message only when it did.
        /// </summary>
        public List<string> IDForEditList { get; set; }

        /// <summary>
        /// 启动教学模式：后备/激活/备课
        /// </summary>
        public AppStartupMode AppStartupMode
        {
            get { return this.appStartupMode; }
            set
            {
                this.appStartupMode = value;
                this.RaisePropertyChanged("AppStartupMode");
            }
        }

        #region Command

        /// <summary>
        /// 下载课件命令
        /// </summary>
        public DelegateCommand<SWCloudFile> DownloadCommand { get; set; }

        /// <summary>
        /// 下载课程命令
        /// </summary>
        public DelegateCommand<SWWebCloudFile> DownloadLessonCommand { get; set; }

        /// <summary>
        /// 修改课件名命令
        /// </summary>
        public DelegateCommand<SWCloudFile> RenameCommand { get; set; }

        /// <summary>
        /// 修改课程名称命令
        /// </summary>
        public DelegateCommand<SWWebCloudFile> RenameLessonCommand { get; set; }

        /// <summary>
        /// 删除课件或课件组命令
        /// </summary>
        public DelegateCommand<SWCloudFile> DeleteCommand { get; set; }

        /// <summary>
        /// 删除课程命令
        /// </summary>
        public DelegateCommand<SWWebCloudFile> DeleteWebCommand { get; set; }

        /// <summary>
        /// 新建课件
        /// </summary>
        public DelegateCommand NewCoursewareCommand { get; set; }

        /// <summary>
        /// 退出登录，关闭窗口
        /// </summary>
        public DelegateCommand SignOutCommand { get; set; }

        /// <summary>
        /// 分享课件
        /// </summary>
        public DelegateCommand<SWCloudFile> ShareCoursewareCommand { get; set; }

        /// <summary>
        /// 保存课件
        /// </summary>
        public DelegateCommand<SWCloudFile> SaveCoursewareCommand { get; set; }
        /// <summary>
        /// 保存课程
        /// </summary>
        public DelegateCommand<SWWebCloudFile> SaveLessonCommand { get; set; }

        /// <summary>
        /// 编辑课件名称命令
        /// </summary>
        public DelegateCommand<TextBox> EditCoursewareNameCommand { get; set; }

        /// <summary>
        /// 失去焦点事件
        /// </summary>
        public DelegateCommand EditCoursewareNameLostFocusCommand { get; set; }

        /// <summary>
        /// 双击直接下载命令
        /// </summary>
        public DelegateCommand<SWCloudFile> DoubleDownloadCommand { get; set; }

        /// <summary>
        /// 单击下载命令
        /// </summary>
        public DelegateCommand<SWCloudFile> ClickDownloadCommand { get; set; }

        /// <summary>
        /// 单击移动课件文件的命令
        /// </summary>
        public DelegateCommand<SWCloudFile> MoveFileGroupCommand { get; set; }

        /// <summary>
        /// 单击新建组命令
        /// </summary>
        public DelegateCommand AddNewGroupCommand { get; set; }

        /// <summary>
        /// 单击返回上一组命令
        /// </summary>
        public DelegateCommand BackGroupCommand { get; set; }

        /// <summary>
        /// 单击返回根组命令
        /// </summary>
        public DelegateCommand NewBrushGroupCommand { get; set; }

        /// <summary>
        /// 分享页面获取课件的命令
        /// </summary>
        public DelegateCommand<SWCloudFile> GetShareCommand { get; set; }

        /// <summary>
        /// 编辑选中的课件名称命令
        /// </summary>
        public DelegateCommand EditSelectCoursewareNameCommand { get; set; }

        /// <summary>
        /// 编辑选中课程名称命令
        /// </summary>
        public DelegateCommand EditSelectWebCoursewareNameCommand { get; set; }

        /// <summary>
        /// 保存选中的课件命令
        /// </summary>
        public DelegateCommand SaveSelectCoursewareCommand { get; set; }

        /// <summary>
        /// 保存选中的课程命令
        /// </summary>
        public DelegateCommand SaveSelectLessonCommand { get; set; }

        /// <summary>
        /// 删除选中的课件命令
        /// </summary>
        public DelegateCommand DeleteSelectCoursewareCommand { get; set; }
        /// <summary>
        /// 删除选中的课程命令
        /// </summary>
        public DelegateCommand DeleteSelectWebCoursewareCommand { get; set; }

        /// <summary>
        /// 分享选中的课件命令
        /// </summary>
        public DelegateCommand ShareSelectCoursewareCommand { get; set; }

        /// <summary>
        /// 移动选中的课件命令
        /// </summary>
        public DelegateCommand MoveSelectCoursewareCommand { get; set; }

        /// <summary>
        /// 视图刷新
        /// </summary>
        public Action CollectionViewSourceRefresh { get; set; }

        /// <summary>
        /// 第三方page页查询结束动画
        /// </summary>
        public Action<bool> LoadCloudFileEnd { get; set; }

        /// <summary>
        /// 第三方page页查询开始动画
        /// </summary>
        public Action LoadCloudFileStart { get; set; }
        #endregion

        /// <summary>
        /// 拖动功能类
        /// </summary>
        public ListBoxDragDropManager<SWCloudFile> DragManager
        {
            get => this.dragManager;
            set => this.dragManager = value;
        }

        public CloudCoursewareViewModel(WinCloudCourseware owner)
        {
            // Owner is assigned first because the callbacks started by InitData dispatch through
            // Owner.Dispatcher.
            this.Owner = owner;

            this.SwUserInfo = CloudCenter.Instance.SwUserInfo;

            // InitCommand also creates IDForEditList and the refocus timer, so it must run before
            // anything that might rename or edit.
            this.InitCommand();

            // Starts the first load in the background. Both lists stay null until the dispatched
            // callback runs, and they stay null for good if the user is not logged in.
            this.InitData();
        }

        /// <summary>
        /// 初始化课件组和课件信息(paramParentId用于对改名课件定位)
        /// </summary>
        /// <param name="paramParentId"></param>
        /// <param name="isGoTop"></param>
        private void InitData(string paramParentId = "", bool isGoTop = false)
        {
            // When the user is not logged in, nothing happens at all, and the load animation is
            // not ended either.
            if (CloudCenter.Instance.LoginStatus == true)
            {
                try
                {
                    // Both requests run on a thread-pool task so the window stays responsive while
                    // the server answers.
                    Task.Factory.StartNew(() =>
                    {
                        // Asks for the first page of up to 999 items under paramParentId. Every
                        // caller in this class passes an empty string here.
                        var swLstFiles = CloudCenter.Instance.GetCloudCourseware(CloudCenter.Instance.SwUserInfo?.StrTicket, paramParentId, 1, 999);

                        // Prepared lessons are fetched on every load, but they are applied only
                        // when the courseware request succeeds.
                        var cloudWebFile = CloudCenter.Instance.GetPrepareLessons(CloudCenter.Instance.SwUserInfo.StrTicket, 1, 999);

                        // Only a non-null reply with Code 200 updates the lists. Any other reply
                        // leaves both lists as they were and only ends the animation.
                        if (swLstFiles != null && swLstFiles.Code == 200)
                        {
                            // The lists are replaced on the UI thread because they are bound to
                            // the window's list boxes.
                            this.Owner.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Assigning the empty collection raises both LstSWCloudFile and
                                // LstSWCloudFileToShow before any item is added. The Add calls
                                // that follow reach the bound list through collection change
                                // events.
                                this.LstSWCloudFile = new ObservableCollection<SWCloudFile>();

                                foreach (var item in swLstFiles.LstSwCloudFiles)
                                {
                                    this.LstSWCloudFile.Add(item);
                                }
                                //加载云端课件完毕后，加载UPWill课件
                                this.LstSWCloudWebFile = cloudWebFile;
                                // isGoTop is handed to LoadCloudFileEnd unchanged, so the page
                                // receives true only for the return-to-top reload.
                                this.EndLoadAnimation(isGoTop);
                            }));
                        }
                        else
                        {
                            // On this branch the callback runs on the task's thread rather than
                            // the UI thread, so LoadCloudFileEnd must be able to handle a call
                            // from a background thread.
                            this.EndLoadAnimation(isGoTop);
                        }
                    });
                }
                catch (Exception ex)
                {
                    this.EndLoadAnimation();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 结束加载动画
        /// </summary>
        private void EndLoadAnimation(bool isGoTop = false)
        {
            // Does nothing when no page has assigned an end callback.
            if (this.LoadCloudFileEnd != null)
            {
                this.LoadCloudFileEnd(isGoTop);
            }
        }

        /// <summary>
        /// 初始化命令
        /// </summary>
        private void InitCommand()
        {
            // Created here rather than in InitData, so the queue exists before any load, rename or
            // edit-selection command reads it.
            IDForEditList = new List<string>();

            this.DownloadCommand = new DelegateCommand<SWCloudFile>(this.DownloadCommandExcuted);
            this.DownloadLessonCommand = new DelegateCommand<SWWebCloudFile>(this.DownloadLessonExcuted);
            this.RenameCommand = new DelegateCommand<SWCloudFile>(this.RenameCommandExcuted);
            this.DeleteCommand = new DelegateCommand<SWCloudFile>(this.DeleteCommandExcuted);
            this.NewCoursewareCommand = new DelegateCommand(this.NewCoursewareCommandExcuted);
            this.SignOutCommand = new DelegateCommand(this.SignOutCommandExcuted);
            this.ShareCoursewareCommand = new DelegateCommand<SWCloudFile>(this.ShareCoursewareExcuted);
            this.SaveCoursewareCommand = new DelegateCommand<SWCloudFile>(this.SaveCoursewareExcuted);
            this.SaveLessonCommand = new DelegateCommand<SWWebCloudFile>(this.SaveLessonExcuted);
            this.EditCoursewareNameCommand = new DelegateCommand<TextBox>(this.EditCoursewareNameExcuted);
            this.EditCoursewareNameLostFocusCommand = new DelegateCommand(this.EditCoursewareNameLostFocusExcuted);
            this.DoubleDownloadCommand = new DelegateCommand<SWCloudFile>(DoubleDownloadExcuted);
            this.ClickDownloadCommand = new DelegateCommand<SWCloudFile>(this.ClickDownloadExcuted);

            this.MoveFileGroupCommand = new DelegateCommand<SWCloudFile>(this.MoveFileGroupExcuted);
            this.AddNewGroupCommand = new DelegateCommand(this.AddNewGroupExcuted);
            this.BackGroupCommand = new DelegateCommand(this.BackGroupExcuted);
            this.NewBrushGroupCommand = new DelegateCommand(this.NewBrushGroupExcuted);

            this.GetShareCommand = new DelegateCommand<SWCloudFile>(this.GetShareCommandExcuted);
            this.EditSelectCoursewareNameCommand = new DelegateCommand(this.EditSelectCoursewareNameExcuted);
            this.EditSelectWebCoursewareNameCommand = new DelegateCommand(this.EditSelectWebCoursewareNameExcuted);
            this.SaveSelectCoursewareCommand = new DelegateCommand(this.SaveSelectCoursewareExcuted);
            this.SaveSelectLessonCommand = new DelegateCommand(this.SaveSelectLessonExcuted);
            this.ShareSelectCoursewareCommand = new DelegateCommand(this.ShareSelectCoursewareExcuted);
            this.DeleteSelectCoursewareCommand = new DelegateCommand(this.DeleteSelectCoursewareExcuted);
            this.DeleteSelectWebCoursewareCommand = new DelegateCommand(this.DeleteSelectWebCoursewareExcuted);
            this.MoveSelectCoursewareCommand = new DelegateCommand(this.MoveSelectCoursewareExcuted);
            this.DeleteWebCommand = new DelegateCommand<SWWebCloudFile>(this.DeleteWebCommandExcuted);
            this.RenameLessonCommand = new DelegateCommand<SWWebCloudFile>(this.RenameLessonCommandExcuted);
            // A one-shot timer with a 0.2-second delay that returns focus to the name editor after
            // an over-long name is rejected. It ticks on the UI dispatcher, and its Tick handler
            // stops it again.
            this.DispatcherToFileName = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromSeconds(0.2) };
            this.DispatcherToFileName.Tick += this.DispatcherToFileName_Tick;
        }

        /// <summary>
        /// 返回顶层组
        /// </summary>
        private void NewBrushGroupExcuted()
        {
            if (this.LoadCloudFileStart != null)
            {
                // The start animation is shown before the reload; InitData later ends it through
                // LoadCloudFileEnd.
                this.LoadCloudFileStart();
            }
            // Reloads from the server with isGoTop set to true. This method does not change the
            // group stack.
            InitData("", true);
        }
        
        /// <summary>
        /// 退出登录，关闭窗口
        /// </summary>
        private void SignOutCommandExcuted()
        {
            // The window closes only when sign-out reports success. On failure it stays open and
            // no message is shown.
            if (CloudCenter.Instance.SignOut(CloudCenter.Instance.SwUserInfo.StrTicket))
            {
                Owner.Close();
            }
        }

        /// <summary>
        /// 新建课件
        /// </summary>
        private void NewCoursewareCommandExcuted()
        {
            // Raises the owner's new-file event with no argument, then sets DialogResult to false.
            // This false result is what tells it apart from opening a downloaded file, which sets
            // true in openCloudFileDown.
            Owner.OnNewFile(null);
            Owner.DialogResult = false;
        }

        /// <summary>
        /// 删除选中的课件
        /// </summary>
        private void DeleteSelectCoursewareExcuted()
        {
            // The selection is copied into a plain list so that the background thread and later
            // selection changes work on a fixed snapshot.
            List<object> selectedItems = new List<object>();

            foreach (var item in Owner.lstCourseware.SelectedItems)
            {
                selectedItems.Add(item);
            }

            // A single selection takes the one-item path, which names the item in its prompt and
            // treats groups separately.
            if (selectedItems.Count == 1)
            {
                this.DeleteCommandExcuted(selectedItems[0] as SWCloudFile);
                return;
            }

            string strDeleteMsg;

            // IntCoursewareType 0 marks a courseware file and 1 marks a group, and the prompt
            // counts each kind. For example, 3 files and 2 groups give the combined message with 3
            // and 2, while 4 groups alone give the group-only message with 4.
            if (selectedItems.Any(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == 0))
            {
                if (selectedItems.Any(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == 1))
                {
                    strDeleteMsg = string.Format("确定要删除{0}份课件和{1}个课件组吗？",
                        selectedItems.Count(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == 0),
                        selectedItems.Count(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == 1));
                }
                else
                {
                    strDeleteMsg = string.Format("确定要删除{0}份课件吗？", selectedItems.Count(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == 0));
                }
            }
            else if (selectedItems.Any(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == 1))
            {
                strDeleteMsg = string.Format("确定要删除{0}个课件组吗？", selectedItems.Count(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == 1));
            }
            else
            {
                // This stays empty when no selected item is an SWCloudFile, and then no prompt
                // appears and nothing is deleted.
                strDeleteMsg = string.Empty;
            }

            if (!string.IsNullOrWhiteSpace(strDeleteMsg))
            {
                if (ShowMessageBox.Show(strDeleteMsg, "系统提示",
                                        ExMessageBoxButton.OkCancel, ExMessageBoxImage.Question) == ExMessageBoxResult.Ok)
                {
                    // Stored objects are deleted on this background thread. The server records are
                    // deleted afterwards, in the dispatched callback on the UI thread, and only if
                    // the storage step succeeded.
                    Thread thread = new Thread(() =>
                    {
                        var aliYunFileManageService = new AliYunFileManageService(
                            "http://oss-cn-beijing.aliyuncs.com",
                            AliCloudConfigData.AccessKeyId,
                            AliCloudConfigData.AccessKeySecret);

                        var result = false;

                        // Groups have no stored object, so a selection made up only of groups
                        // skips the storage call and counts as a success.
                        if (selectedItems.Any(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == 0))
                        {
                            result = aliYunFileManageService.DeleteObject(
                                "brasator-cloud-cour",
                                selectedItems.Where(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == 0).Select(s => (s as SWCloudFile).StrFileCode).ToList());
                        }
                        else
                        {
                            result = true;
                        }

                        Owner.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (result)
                            {
                                List<KeyValuePair<string, int>> lstKv = new List<KeyValuePair<string, int>>();

                                foreach (var item in selectedItems)
                                {
                                    if (item is SWCloudFile)
                                    {
                                        // Files and groups are both sent to DeleteFile as ID/type
                                        // pairs, so the server can tell them apart.
                                        lstKv.Add(new KeyValuePair<string, int>((item as SWCloudFile).StrID, (item as SWCloudFile).IntCoursewareType));
                                    }
                                }

                                result = CloudCenter.Instance.DeleteFile(CloudCenter.Instance.SwUserInfo.StrTicket, lstKv);

                                if (result)
                                {
                                    foreach (var swCloudFile in selectedItems.Where(s => s is SWCloudFile))
                                    {
                                        // Items leave the list only after both deletions
                                        // succeeded.
                                        this.LstSWCloudFile.Remove((SWCloudFile)swCloudFile);

                                        if ((swCloudFile as SWCloudFile).IntCoursewareType == 0)
                                        {
                                            // Only files raise OnDeleteFile; a removed group
                                            // simply leaves the list.
                                            Owner.OnDeleteFile(new CommonEventArgs((swCloudFile as SWCloudFile).StrID, string.Empty));
                                        }
                                    }
                                }
                            }

                            // One message covers both failure points, the storage step and the
                            // server step.
                            if (!result)
                            {
                                ShowMessageBox.Show("删除文件失败", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                            }
                        }));
                    })
                    {
                        IsBackground = true
                    };

                    thread.Start();
                }
            }
        }
        
        /// <summary>
        /// 删除选中的课程
        /// </summary>
        private void DeleteSelectWebCoursewareExcuted()
        {
            List<object> selectedItems = new List<object>();

            // The selection is snapshotted for the same reason as in the courseware delete.
            foreach (var item in Owner.lstWebCourseware.SelectedItems)
            {
                selectedItems.Add(item);
            }

            if (selectedItems.Count == 1)
            {
                this.DeleteWebCommandExcuted(selectedItems[0] as SWWebCloudFile);
                return;
            }

            string strDeleteMsg;

            // The count includes every selected item, while the ID list below takes only
            // SWWebCloudFile entries.
            strDeleteMsg = string.Format("确定要删除{0}份课件吗？", selectedItems.Count());

            if (!string.IsNullOrWhiteSpace(strDeleteMsg))
            {
                if (ShowMessageBox.Show(strDeleteMsg, "系统提示",
                                        ExMessageBoxButton.OkCancel, ExMessageBoxImage.Question) == ExMessageBoxResult.Ok)
                {
                    Thread thread = new Thread(() =>
                    {
                        var result = false;

                        // The thread only queues the work: DeleteWebFile is called inside the
                        // dispatched callback, that is, on the UI thread.
                        Owner.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var ids = new List<string>();

                            foreach (var item in selectedItems)
                            {
                                if (item is SWWebCloudFile)
                                {
                                    ids.Add((item as SWWebCloudFile).Id);
                                }
                            }

                            result = CloudCenter.Instance.DeleteWebFile(CloudCenter.Instance.SwUserInfo.StrTicket, ids);

                            if (result)
                            {
                                foreach (var swWebCloudFile in selectedItems.Where(s => s is SWWebCloudFile))
                                {
                                    this.LstSWCloudWebFile.Remove((SWWebCloudFile)swWebCloudFile);

                                    // Unlike the single-lesson delete, this path raises
                                    // OnDeleteFile for each removed lesson.
                                    Owner.OnDeleteFile(new CommonEventArgs((swWebCloudFile as SWWebCloudFile).Id, string.Empty));
                                }
                            }

                            if (!result)
                            {
                                ShowMessageBox.Show("删除文件失败", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                            }
                        }));
                    })
                    {
                        IsBackground = true
                    };

                    thread.Start();
                }
            }
        }

        /// <summary>
        /// 删除课件或课件组
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteCommandExcuted(SWCloudFile obj)
        {
            try
            {
                // The selection is narrowed to the target so the list highlights the item the
                // prompt is about.
                Owner.lstCourseware.SelectedItems.Clear();
                Owner.lstCourseware.SelectedItems.Add(obj);

                if (obj.IntCoursewareType == 0)
                {
                    // The wording depends on IntState: state "1" gives the delete wording and any
                    // other state the ignore wording. The failure message below uses the same
                    // test.
                    if (ShowMessageBox.Show(
                        "确定要" + (string.Equals(obj.IntState, "1", StringComparison.CurrentCultureIgnoreCase) ? "删除" : "忽略") +
                        "课件：" + obj.StrCoursewareName + " 吗？",
                        "系统提示", ExMessageBoxButton.OkCancel, ExMessageBoxImage.Question) == ExMessageBoxResult.Ok)
                    {
                        Thread thread = new Thread(() =>
                        {
                            var aliYunFileManageService = new AliYunFileManageService(
                                "http://oss-cn-beijing.aliyuncs.com",
                                AliCloudConfigData.AccessKeyId,
                                AliCloudConfigData.AccessKeySecret);

                            // Removes the single stored object named by the file's StrFileCode.
                            var result = aliYunFileManageService.DeleteObject(
                                "brasator-cloud-cour",
                                new List<string>() { obj.StrFileCode });

                            Owner.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (result)
                                {
                                    // The server record is removed only after the stored object
                                    // has been deleted.
                                    result = CloudCenter.Instance.DeleteFile(CloudCenter.Instance.SwUserInfo.StrTicket, new List<KeyValuePair<string, int>>() 
                                    { new KeyValuePair<string, int>(obj.StrID, obj.IntCoursewareType) });

                                    if (result)
                                    {
                                        this.LstSWCloudFile.Remove(obj);
                                        // The owner's delete event is raised only after both steps
                                        // succeed.
                                        Owner.OnDeleteFile(new CommonEventArgs(obj.StrID, string.Empty));
                                    }
                                }

                                if (!result)
                                {
                                    ShowMessageBox.Show((string.Equals(obj.IntState, "1", StringComparison.CurrentCultureIgnoreCase) ? "删除" : "忽略") + "文件失败", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                                }
                            }));
                        })
                        {
                            IsBackground = true
                        };

                        thread.Start();
                    }
                }
                else if (ShowMessageBox.Show("确定要删除课件组：" + obj.StrCoursewareName + " 吗？\n" + "删除后组内的课件无法找回！", "系统提示",
                    ExMessageBoxButton.OkCancel, ExMessageBoxImage.Question) ==
                    ExMessageBoxResult.Ok)
                {
                    Thread thread = new Thread(() =>
                    {
                        // DeleteFile runs inside the dispatched callback, that is, on the UI
                        // thread.
                        Owner.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var result = CloudCenter.Instance.DeleteFile(CloudCenter.Instance.SwUserInfo.StrTicket, new List<KeyValuePair<string, int>>() { new KeyValuePair<string, int>(obj.StrID, obj.IntCoursewareType) });

                            if (result)
                            {
                                this.LstSWCloudFile.Remove(obj);
                            }
                        }));
                    })
                    {
                        IsBackground = true
                    };

                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while prompting or starting the thread are shown as their full
                // text.
                ShowMessageBox.Show(ex.ToString(), "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 删除课程
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteWebCommandExcuted(SWWebCloudFile obj)
        {
            // The selection is narrowed to the lesson the prompt names.
            Owner.lstWebCourseware.SelectedItems.Clear();
            Owner.lstWebCourseware.SelectedItems.Add(obj);

            if (ShowMessageBox.Show(
                "确定要删除文件：" + obj.File_name + " 吗？",
                "系统提示", ExMessageBoxButton.OkCancel, ExMessageBoxImage.Question) == ExMessageBoxResult.Ok)
            {
                Thread thread = new Thread(() =>
                {
                    Owner.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The server delete runs on the UI thread through the dispatched callback,
                        // and the lesson leaves the list only when the call succeeds.
                        var result = CloudCenter.Instance.DeleteWebFile(CloudCenter.Instance.SwUserInfo.StrTicket, new List<string>() { obj.Id });

                        if (result)
                        {
                            this.LstSWCloudWebFile.Remove(obj);
                        }

                        if (!result)
                        {
                            ShowMessageBox.Show("删除文件失败", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                        }
                    }));
                })
                {
                    IsBackground = true
                };

                thread.Start();
            }
        }

        /// <summary>
        /// 新建课件需要延迟导航设置焦点
        /// </summary>
        private void DispatcherToFileName_Tick(object sender, EventArgs e)
        {
            // Tick runs on the UI thread. Because the timer stops after the first tick, each Start
            // gives exactly one refocus.
            if (this.tbxCoursewareName != null)
            {
                this.tbxCoursewareName.SelectAll();
                this.tbxCoursewareName.Focus();
            }
            DispatcherToFileName.Stop();
        }

        /// <summary>
        /// 修改课程名称
        /// </summary>
        /// <param name="obj"></param>
        private void RenameLessonCommandExcuted(SWWebCloudFile obj)
        {
            // Reading and clearing the queue in one step means only the first rename after queuing
            // shows result messages; a rename with an empty queue stays silent.
            var haventNewGroupID = IDForEditList.Any(); IDForEditList.Clear();

            if (this.tbxCoursewareName == null)
            {
                return;
            }

            // The limit applies to the raw editor text, counted in UTF-16 characters, before any
            // trimming.
            if (this.tbxCoursewareName.Text.Length > coursewareNameLenght)
            {
                ShowMessageBox.Show(string.Format("课件名称不能超过{0}个字符!", this.coursewareNameLenght), "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                DispatcherToFileName.Start();
                return;
            }

            // Dragging stays disabled from here on until the lost-focus command switches it back
            // on.
            DragManager.IsEnable = false;
            this.tbxCoursewareName.Visibility = Visibility.Hidden;

            //文件名称（不包含后缀）
            string strFileName = Path.GetFileNameWithoutExtension(obj.File_name).Trim() + obj.File_Type;

            // Only the part before the extension is tested, so a name that is blank apart from the
            // type is rejected and the editor text is restored.
            if (string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(strFileName)))
            {
                ShowMessageBox.Show("课件课件组名称不能为空!", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                this.tbxCoursewareName.Text = this.strCoursewareFirstName;
                return;
            }

            // An unchanged name skips the server call. The comparison is exact and case-sensitive.
            if (strFileName == this.strCoursewareFirstName)
            {
                return;
            }

            Thread thread = new Thread(() =>
            {
                // The server update runs on the background thread, and its result is applied on
                // the UI thread.
                var result = CloudCenter.Instance.UpdateWebCloudCourseware(CloudCenter.Instance.SwUserInfo.StrTicket, obj.Id, strFileName);

                Owner.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (result)
                    {
                        // The local object takes the new name only after the server accepts it.
                        obj.File_name = strFileName;
                        if (haventNewGroupID)
                        {
                            ShowMessageBox.Show("课件名称修改成功!", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        if (haventNewGroupID)
                        {
                            ShowMessageBox.Show("课件名称修改失败", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                        }
                    }
                }));
            })
            {
                IsBackground = true
            };

            thread.Start();
        }

        /// <summary>
        /// 修改课件名称或课件组名称
        /// </summary>
        /// <param name="obj"></param>
        private void RenameCommandExcuted(SWCloudFile obj)
        {
            try
            {
                // Same queue handling as the lesson rename: result messages appear only when the
                // queue held IDs.
                var haventNewGroupID = IDForEditList.Any(); IDForEditList.Clear();

                if (this.tbxCoursewareName == null)
                {
                    return;
                }

                if (this.tbxCoursewareName.Text.Length > coursewareNameLenght)
                {
                    ShowMessageBox.Show(string.Format((obj.IntCoursewareType == 0 ? "课件" : "课件组") + "名称不能超过{0}个字符!", this.coursewareNameLenght), "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                    // Focus goes back to the editor after the message closes, and dragging stays
                    // off while the user corrects the name.
                    DispatcherToFileName.Start();
                    DragManager.IsEnable = false;
                    return;
                }

                this.tbxCoursewareName.Visibility = Visibility.Hidden;

                string strFileName;

                if (obj.IntCoursewareType == 0)
                {
                    //课件本身后缀
                    string strExtension = Path.GetExtension(this.strCoursewareFirstName);
                    //文件名称（不包含后缀）
                    strFileName = Path.GetFileNameWithoutExtension(obj.StrCoursewareName).Trim() + ((!string.IsNullOrEmpty(strExtension)) ? strExtension : ".xbdx");
                }
                else
                {
                    // Groups keep their whole trimmed name, with no extension handling.
                    strFileName = obj.StrCoursewareName.Trim();
                }

                // && binds tighter than ||, so this means either a file with an empty stem or a
                // group with an empty name.
                if (string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(strFileName)) && obj.IntCoursewareType == 0 || string.IsNullOrWhiteSpace(strFileName) && obj.IntCoursewareType == 1)
                {
                    ShowMessageBox.Show((obj.IntCoursewareType == 0 ? "课件" : "课件组") + "名称不能为空!", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                    this.tbxCoursewareName.Text = this.strCoursewareFirstName;
                    return;
                }


                if (strFileName == this.strCoursewareFirstName)
                {
                    return;
                }

                Thread thread = new Thread(() =>
                {
                    // Sends the single ID with the new name and 0. MoveIdGroupAction uses the same
                    // call with an empty name and a target group ID.
                    var result = CloudCenter.Instance.UpdateCloudCourseware(CloudCenter.Instance.SwUserInfo.StrTicket, new List<string>() { obj.StrID }, strFileName, 0);

                    Owner.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (result)
                        {
                            obj.StrCoursewareName = strFileName;
                            if (haventNewGroupID)
                            {
                                ShowMessageBox.Show(obj.IntCoursewareType == 0 ? "课件名称修改成功!" : "课件组名称修改成功!", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Information);
                            }
                        }
                        else
                        {
                            if (haventNewGroupID)
                            {
                                ShowMessageBox.Show(obj.IntCoursewareType == 0 ? "课件名称修改失败" : "课件组名称修改失败", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                            }
                        }
                    }));
                })
                {
                    IsBackground = true
                };

                thread.Start();
            }
            catch (Exception e)
            {
                ShowMessageBox.Show(e.ToString(), "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                // Dragging is switched back on only in this catch; the other exit paths leave that
                // to the lost-focus command.
                DragManager.IsEnable = true;
            }
        }

        /// <summary>
        /// 编辑命令，在XAML中绑定编辑按钮
        /// </summary>
        /// <param name="textBox"></param>
        private void EditCoursewareNameExcuted(TextBox textBox)
        {
            if (textBox != null)
            {
                // Does the same as the TbxCoursewareName setter and additionally disables dragging
                // while the name is being edited.
                this.tbxCoursewareName = textBox;
                this.strCoursewareFirstName = tbxCoursewareName.Text;
                this.tbxCoursewareName.Visibility = Visibility.Visible;
                this.tbxCoursewareName.Focus();
                this.tbxCoursewareName.SelectAll();
                DragManager.IsEnable = false;
            }
        }

        /// <summary>
        /// 取消编辑状态，在XAML中绑定失去焦点函数
        /// </summary>
        private void EditCoursewareNameLostFocusExcuted()
        {
            if (this.tbxCoursewareName != null && this.tbxCoursewareName.Visibility != Visibility.Collapsed)
            {
                // Moving focus to the next element ends the edit. A collapsed editor is skipped,
                // and dragging is re-enabled in every case.
                this.tbxCoursewareName.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            DragManager.IsEnable = true;
        }

        /// <summary>
        /// 下载课件命令
        /// </summary>
        /// <param name="obj"></param>
        private void DownloadCommandExcuted(SWCloudFile obj)
        {
            if (!CtrlIsFree)
            {
                // With Ctrl held, a click only toggles the item in the selection and never opens
                // or enters it.
                if (Owner.lstCourseware.SelectedItems.Contains(obj))
                {
                    Owner.lstCourseware.SelectedItems.Remove(obj);
                }
                else
                {
                    Owner.lstCourseware.SelectedItems.Add(obj);
                }
                return;
            }

            if (obj.IntCoursewareType == 0)
            {
                // A file opens only when IntState is "1".
                if (CtrlIsFree && string.Equals(obj.IntState, "1", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.openCloudFileDown(obj);
                }
            }
            else
            {
                if (CtrlIsFree)
                {
                    // A group is entered by pushing its ID and refreshing the view, without
                    // reloading from the server.
                    this.SetGroupID = obj.StrID;
                    if (this.CollectionViewSourceRefresh != null)
                    {
                        this.CollectionViewSourceRefresh();
                    }
                }
            }
        }
        
        /// <summary>
        /// 下载课程命令
        /// </summary>
        /// <param name="obj"></param>
        private void DownloadLessonExcuted(SWWebCloudFile obj)
        {
            if (!CtrlIsFree)
            {
                if (Owner.lstWebCourseware.SelectedItems.Contains(obj))
                {
                    Owner.lstWebCourseware.SelectedItems.Remove(obj);
                }
                else
                {
                    Owner.lstWebCourseware.SelectedItems.Add(obj);
                }
                return;
            }

            // Lessons open without any state check.
            openCloudFileDown(obj);
        }

        /// <summary>
        /// 双击直接下载课件
        /// </summary>
        /// <param name="obj"></param>
        private void DoubleDownloadExcuted(SWCloudFile obj)
        {
            if (obj.IntCoursewareType == 0)
            {
                // Outside Icerenban mode a double click opens a file in state "1". Double-clicking
                // a group does nothing here.
                if (CtrlIsFree && string.Equals(obj.IntState, "1", StringComparison.CurrentCultureIgnoreCase) && AppStartupMode != AppStartupMode.Icerenban)
                {
                    this.openCloudFileDown(obj);
                }
            }
        }

        /// <summary>
        /// 单击直接下载课件
        /// </summary>
        /// <param name="obj"></param>
        private void ClickDownloadExcuted(SWCloudFile obj)
        {
            if (!CtrlIsFree)
            {
                if (Owner.lstCourseware.SelectedItems.Contains(obj))
                {
                    Owner.lstCourseware.SelectedItems.Remove(obj);
                }
                else
                {
                    Owner.lstCourseware.SelectedItems.Add(obj);
                }
                return;
            }

            if (obj.IntCoursewareType == 0)
            {
                // In Icerenban mode a single click opens a file in state "1". In any mode a click
                // on a group enters it.
                if (CtrlIsFree && string.Equals(obj.IntState, "1", StringComparison.CurrentCultureIgnoreCase) && AppStartupMode == AppStartupMode.Icerenban)
                {
                    this.openCloudFileDown(obj);
                }
            }
            else
            {
                if (CtrlIsFree)
                {
                    this.SetGroupID = obj.StrID;
                    if (this.CollectionViewSourceRefresh != null)
                    {
                        this.CollectionViewSourceRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// 分享选中的课件
        /// </summary>
        private void ShareSelectCoursewareExcuted()
        {
            foreach (var item in Owner.lstCourseware.SelectedItems)
            {
                // Groups also pass this type test. Each call queues its own share dialog on the
                // dispatcher.
                if (item is SWCloudFile)
                {
                    this.ShareCoursewareExcuted(item as SWCloudFile);
                }
            }
        }

        /// <summary>
        /// 分享课件
        /// </summary>
        /// <param name="obj"></param>
        private void ShareCoursewareExcuted(SWCloudFile obj)
        {
            // The dialog work is queued and the method returns at once, so the usage record at the
            // end is sent without waiting for the dialog.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // The share ID is the file code with every occurrence of the bucket
                        // prefix, "/" and ".xbdx" removed. For example,
                        // "brasator-cloud-xbdx/abc123.xbdx" becomes "abc123", and the shared PDF
                        // is named "abc123.pdf".
                        string strCloudXBDXCode = obj.StrFileCode.Replace("brasator-cloud-xbdx", "").Replace("/", "").Replace(".xbdx", "");

                        StringBuilder strBInput = new StringBuilder();

                        // Every ".xbdx" in the courseware name is removed before it goes into the
                        // share text.
                        strBInput.Append("name=" + obj.StrCoursewareName.Replace(".xbdx", ""));
                        strBInput.Append("&user=");
                        strBInput.Append(CloudCenter.Instance.SwUserInfo.StrUserName);
                        strBInput.Append("&time=");
                        // The share date is the local date in yyyy-MM-dd form.
                        strBInput.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                        strBInput.Append("&bucket=");
                        strBInput.Append("brasator-cloud-cour");
                        strBInput.Append("&dir=brasator-cloud-pdfshare/");//保存分享课件的目录独立出来
                        strBInput.Append("&fid=" + strCloudXBDXCode + ".pdf");

                        // The query text is URL-encoded, then Base64-encoded as UTF-8 and appended
                        // to the QRCodeShare base, so a reader must undo the Base64 before
                        // URL-decoding.
                        string strQrCodeOutPut = CloudCenter.Instance.QRCodeShare + EncryptionHelper.Base64Encode(Encoding.UTF8, System.Web.HttpUtility.UrlEncode(strBInput.ToString()));

                        QrCodeViewModel qrCode = new QrCodeViewModel();
                        // The QR image encodes the full share address built above.
                        qrCode.ImageSourceImage = QrCodeEncoder.EncodeMsgToQrCodeWithLogo(strQrCodeOutPut);
                        qrCode.StrCoursewareName = Path.GetFileName(obj.StrCoursewareName);
                        qrCode.IsShowCopyBtn = true;
                        qrCode.SourceFile = obj;

                        // The parent window is the one that owns the courseware window, and it may
                        // be null.
                        Window ownerWindow = this.Owner?.Owner;

                        var winQrCode = new WinQrCode(qrCode, ownerWindow) { Topmost = true };

                        winQrCode.ShowDialog();

                        // The share state is sent after the dialog closes, whether or not the user
                        // copied anything.
                        CloudCenter.Instance.SendShareState();
                    }
                    catch (Exception ex)
                    {
                        ShowMessageBox.ShowError(ex.ToString(), ex);
                    }
                }));

            // Recorded for every share attempt. The user fields are read null-safely.
            CentralizedControlHelper.AddEnd(OperationInteractiveType.HsjkShare, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
        }

        /// <summary>
        /// 保存选中的课件
        /// </summary>
        private void SaveSelectCoursewareExcuted()
        {
            // The selection is copied first, because SaveCoursewareExcuted clears and resets
            // SelectedItems for each item.
            foreach (var item in Owner.lstCourseware.SelectedItems.Cast<object>().ToList())
            {
                if (item is SWCloudFile)
                {
                    // Groups also pass this test, and each item opens its own save dialog and
                    // download window in turn.
                    this.SaveCoursewareExcuted(item as SWCloudFile);
                }
            }
        }
        
        /// <summary>
        /// 保存选中的课程
        /// </summary>
        private void SaveSelectLessonExcuted()
        {
            // The selection is copied because SaveLessonExcuted clears and resets it for each
            // item.
            var selectItems = new List<SWWebCloudFile>();
            foreach (var item in Owner.lstWebCourseware.SelectedItems)
            {
                var s = item as SWWebCloudFile;
                if (s != null)
                {
                    selectItems.Add(s);
                }
            }

            foreach (var item in selectItems)
            {
                this.SaveLessonExcuted(item);
            }
        }

        /// <summary>
        /// 保存课程
        /// </summary>
        /// <param name="obj"></param>
        private void SaveLessonExcuted(SWWebCloudFile obj)
        {
            Owner.lstWebCourseware.SelectedItems.Clear();
            Owner.lstWebCourseware.SelectedItems.Add(obj);

            // Both the filter and the default name come from the lesson, so the dialog offers the
            // lesson's own file type.
            string saveFilePath = IOHelper.Instance.SaveFileDialog("课件文件(*" + obj.File_Type + ")|*" + obj.File_Type, "保存课件", obj.File_name);

            // A cancelled dialog returns an empty path and ends the save.
            if (string.IsNullOrEmpty(saveFilePath))
            {
                return;
            }

            string saveFileDirPath = IOHelper.Instance.GetDirectoryPath(saveFilePath);
            // The chosen directory must still exist. Otherwise a message is shown and nothing is
            // downloaded.
            if (!IOHelper.Instance.ExistsDir(saveFileDirPath))
            {
                ShowMessageBox.Show("存储此文件时发生错误。" + "\r\n" + "无法找到保存目录：" + saveFileDirPath);
                return;
            }

            // The modal downloader writes to the chosen path, and its result is not checked.
            new WinCloudFileDownloader(obj, saveFilePath) { Owner = Owner }.ShowDialog();
        }

        /// <summary>
        /// 保存课件
        /// </summary>
        /// <param name="obj"></param>
        private void SaveCoursewareExcuted(SWCloudFile obj)
        {
            Owner.lstCourseware.SelectedItems.Clear();
            Owner.lstCourseware.SelectedItems.Add(obj);

            // Courseware is always saved with the .xbdx filter, and the default name is
            // StrCoursewareName.
            string saveFilePath = IOHelper.Instance.SaveFileDialog("课件文件(*.xbdx)|*.xbdx", "保存课件", obj.StrCoursewareName);

            if (string.IsNullOrEmpty(saveFilePath))
            {
                return;
            }

            string saveFileDirPath = IOHelper.Instance.GetDirectoryPath(saveFilePath);
            if (!IOHelper.Instance.ExistsDir(saveFileDirPath))
            {
                ShowMessageBox.Show("存储此文件时发生错误。" + "\r\n" + "无法找到保存目录：" + saveFileDirPath);
                return;
            }

            new WinCloudFileDownloader(obj, saveFilePath) { Owner = Owner }.ShowDialog();
        }

        /// <summary>
        /// 移动选中的课件
        /// </summary>
        private void MoveSelectCoursewareExcuted()
        {
            // The selection is snapshotted before any cloud call.
            List<object> selectedItems = new List<object>();

            foreach (var item in Owner.lstCourseware.SelectedItems)
            {
                selectedItems.Add(item);
            }

            // Nothing happens when the selection holds no SWCloudFile.
            if (selectedItems.Any(s => s is SWCloudFile))
            {
                MoveFileToGroupControl moveFileToGroupControl = new MoveFileToGroupControl();

                // The IDs are joined with "|" so one request returns the target groups for every
                // item being moved; IDs a and b are sent as "a|b".
                var groups = CloudCenter.Instance.GetCloudCoursewareGroup(
                    CloudCenter.Instance.SwUserInfo.StrTicket,
                    string.Join("|", selectedItems.Where(s => s is SWCloudFile).Select(s => (s as SWCloudFile).StrID)));

                moveFileToGroupControl.ItemsSource = groups;

                moveFileToGroupControl.MoveItemSource = new List<SWCloudFile>(
                    selectedItems.Where(s => s is SWCloudFile).Select(s => (s as SWCloudFile)));

                // The control calls MoveIdGroupAction with the chosen target once the user picks a
                // group.
                moveFileToGroupControl.MoveToAction = MoveIdGroupAction;

                // A borderless, transparent, modal window sized to the control and centred on
                // screen.
                var win = new Window()
                {
                    Content = moveFileToGroupControl,
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    WindowState = WindowState.Normal,
                    WindowStyle = WindowStyle.None,
                    Background = new SolidColorBrush(Colors.Transparent),
                    AllowsTransparency = true
                };

                win.ShowDialog();
            }
        }

        /// <summary>
        /// 移动课件
        /// </summary>
        /// <param name="obj"></param>
        private void MoveFileGroupExcuted(SWCloudFile obj)
        {
            Owner.lstCourseware.SelectedItems.Clear();
            Owner.lstCourseware.SelectedItems.Add(obj);

            MoveFileToGroupControl moveFileToGroupControl = new MoveFileToGroupControl();

            // The group request runs on the UI thread before the window opens.
            var groups = CloudCenter.Instance.GetCloudCoursewareGroup(CloudCenter.Instance.SwUserInfo.StrTicket, obj.StrID);

            moveFileToGroupControl.ItemsSource = groups;

            moveFileToGroupControl.MoveItemSource = new List<SWCloudFile>() { obj };

            moveFileToGroupControl.MoveToAction = MoveIdGroupAction;

            var win = new Window()
            {
                Content = moveFileToGroupControl,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                WindowState = WindowState.Normal,
                WindowStyle = WindowStyle.None,
                Background = new SolidColorBrush(Colors.Transparent),
                AllowsTransparency = true
            };

            win.ShowDialog();
        }

        /// <summary>
        /// 建立新组
        /// </summary>
        private void AddNewGroupExcuted()
        {
            // Creates the group inside the group currently shown, with a fixed default name. The
            // values 0, "" and 1 are passed as they stand.
            var result = CloudCenter.Instance.AddCloudCourseware(
                 CloudCenter.Instance.SwUserInfo.StrTicket,
                 "新建分组", 0, "", 1, GetGroupID);

            // On failure nothing changes and no message is shown.
            if (result.Result)
            {
                if (this.LoadCloudFileStart != null)
                {
                    this.LoadCloudFileStart();
                }
                // StrMsg carries the new item as JSON.
                var group = JsonConvert.DeserializeObject<SWCloudFile>(result.StrMsg);

                group.StrUpdateTime = $"{TimeHelper.Instance.GetTime(group.StrUpdateTime):yyyy-MM-dd hh:mm:ss}";
                group.StrCreateTime = $"{TimeHelper.Instance.GetTime(group.StrCreateTime):yyyy-MM-dd hh:mm:ss}";

                // The deserialized group is not added to the list. Only its ID is queued, and the
                // reload fetches the group from the server.
                IDForEditList.Add(group.StrID);
                InitData("", false);
            }
        }

        /// <summary>
        /// 返回上一组
        /// </summary>
        private void BackGroupExcuted()
        {
            // Read only for its pop side effect; the returned ID is not used.
            var temp = this.BackGroupID;

            if (this.CollectionViewSourceRefresh != null)
            {
                this.CollectionViewSourceRefresh();
            }
        }

        /// <summary>
        /// 分享页面获得云课件
        /// </summary>
        /// <param name="obj"></param>
        private void GetShareCommandExcuted(SWCloudFile obj)
        {
            Owner.lstCourseware.SelectedItems.Clear();
            Owner.lstCourseware.SelectedItems.Add(obj);

            // Only files in state "2" are acted on; see shareCloudDownload.
            this.shareCloudDownload(obj);
        }

        /// <summary>
        /// 编辑课件或课件组名称
        /// </summary>
        private void EditSelectCoursewareNameExcuted()
        {
            // Replaces the queue with the IDs of the selected files and groups, then reloads; the
            // rename methods later test and clear this queue.
            IDForEditList.Clear();

            foreach (var item in Owner.lstCourseware.SelectedItems)
            {
                if (item is SWCloudFile)
                {
                    IDForEditList.Add((item as SWCloudFile).StrID);
                }
            }
            InitData("", false);
        }
        
        /// <summary>
        /// 编辑课程名称
        /// </summary>
        private void EditSelectWebCoursewareNameExcuted()
        {
            // Same as the courseware version, using lesson Id values from the lesson list.
            IDForEditList.Clear();

            foreach (var item in Owner.lstWebCourseware.SelectedItems)
            {
                if (item is SWWebCloudFile)
                {
                    IDForEditList.Add((item as SWWebCloudFile).Id);
                }
            }

            InitData("", false);
        }

        /// <summary>
        /// 移动课件或课件组
        /// </summary>
        /// <param name="paramFromIds"></param>
        /// <param name="paramToId"></param>
        private void MoveIdGroupAction(IEnumerable<String> paramFromIds, String paramToId)
        {
            try
            {
                // The start animation is shown before the server call.
                if(this.LoadCloudFileStart != null) { this.LoadCloudFileStart(); }

                Thread thread = new Thread(() =>
                {
                    // The IDs are copied into a list and sent with an empty name, 0 and the target
                    // group ID.
                    var result = CloudCenter.Instance.UpdateCloudCourseware(CloudCenter.Instance.SwUserInfo.StrTicket, new List<String>(paramFromIds), string.Empty, 0, paramToId);

                    Owner.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (result)
                        {
                            // On success the lists are fully reloaded. On failure they stay as
                            // they were and no message is shown.
                            this.InitData();
                        }
                    }));
                })
                {
                    IsBackground = true
                };

                thread.Start();
            }
            catch (Exception e)
            {
                ShowMessageBox.Show(e.ToString(), "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
            }
            finally
            {
                // Runs as soon as the thread is started, not when the move finishes; on success
                // the later InitData ends the animation again.
                this.EndLoadAnimation();
            }
        }

        /// <summary>
        /// 主页面里拖拽实现的移动
        /// </summary>
        /// <param name="paramFrom"></param>
        /// <param name="paramTo"></param>
        public void MoveItemGroupAction(SWCloudFile paramFrom, SWCloudFile paramTo)
        {
            try
            {
                // Handles drag-and-drop moves: an item moves only onto a group and never onto
                // itself. For example, dropping file F on group G sends F's ID with G's ID, while
                // dropping onto a file does nothing.
                if (paramTo.IntCoursewareType == 1 && !String.Equals(paramFrom.StrID, paramTo.StrID))
                {
                    Thread thread = new Thread(() =>
                    {
                        var result = CloudCenter.Instance.UpdateCloudCourseware(CloudCenter.Instance.SwUserInfo.StrTicket, new List<String>() { paramFrom.StrID }, string.Empty, 0, paramTo.StrID);

                        Owner.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The local item is updated only if it is still in the list, and the
                            // view is then refreshed without a server reload.
                            if (result && this.LstSWCloudFile.Contains(paramFrom))
                            {
                                paramFrom.IntParentId = paramTo.StrID;

                                if (this.CollectionViewSourceRefresh != null)
                                {
                                    this.CollectionViewSourceRefresh();
                                }
                            }
                        }));
                    })
                    {
                        IsBackground = true
                    };

                    thread.Start();
                }
            }
            catch (Exception e)
            {
                ShowMessageBox.Show(e.ToString(), "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 下载课件
        /// </summary>
        /// <param name="swCloudFile"></param>
        private void openCloudFileDown(SWCloudFile swCloudFile)
        {
            // Downloads into a new temp file with the .xbdx extension in the temp folder.
            WinCloudFileDownloader winLoader = new WinCloudFileDownloader(swCloudFile, IOHelper.Instance.CreateTempFileName(SWAppPath.TempFilesPath, ".xbdx"));

            winLoader.Owner = this.Owner;
            bool? dialogResult = winLoader.ShowDialog();

            // On success, the path and the file are stored for the owner to read after it closes
            // with a true result.
            if (dialogResult == true)
            {
                this.StrXBDPath = winLoader.GetXBDPath();
                this.CurrentCloudFile = swCloudFile;
                this.Owner.DialogResult = true;
            }
        }

        /// <summary>
        /// 向托盘程序发送消息
        /// </summary>
        /// <param name="command"></param>
        /// <param name="args"></param>
        private void SendMsgToEDUTray(string command, string args)
        {
            try
            {
                string trayExePath = RegisterAppConfig.Instance.AppConfig.CyraVo;

                // Starts the executable at the configured CyraVo path with one argument string:
                // the command, a space, and the Base64 form of args.
                ProcessHelper.Instance.Start(trayExePath, command + " " + args.ToBase64String());
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 下载创建课件窗体的课件
        /// </summary>
        /// <param name="obj"></param>
        private void openCloudFileDown(SWWebCloudFile obj)
        {
            // The temp file takes the lesson's own file type as its extension.
            WinCloudFileDownloader winLoader = new WinCloudFileDownloader(obj, IOHelper.Instance.CreateTempFileName(SWAppPath.TempFilesPath, obj.File_Type));

            winLoader.Owner = this.Owner;
            bool? dialogResult = winLoader.ShowDialog();

            if (dialogResult == true)
            {
                this.StrXBDPath = winLoader.GetXBDPath();
                // The new SWCloudFile carries only the code and the name, so for a lesson
                // CurrentCloudFile has no ID or parent.
                this.CurrentCloudFile = new SWCloudFile() { StrFileCode = obj.File_code, StrCoursewareName = obj.File_name };
                this.Owner.DialogResult = true;
            }
        }

        /// <summary>
        /// 下载 并跳转到课件库窗体创建课件
        /// </summary>
        /// <param name="obj"></param>
        private void shareCloudDownload(SWCloudFile obj)
        {
            try
            {
                if (obj.IntCoursewareType == 0)
                {
                    // Only files in state "2" are handled. The update passes "1" as its last
                    // argument, and on success the lists reload; groups and other states do
                    // nothing.
                    if (string.Equals(obj.IntState, "2", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Thread thread = new Thread(() =>
                        {
                            var result = CloudCenter.Instance.UpdateCloudCourseware(CloudCenter.Instance.SwUserInfo.StrTicket, new List<string>() { obj.StrID }, string.Empty, 0, string.Empty, "1");

                            Owner.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (result)
                                {
                                    this.InitData();
                                }
                                else
                                {
                                    // Shown when the server rejects the update; the item keeps its
                                    // old state in the list.
                                    ShowMessageBox.Show("课件接收失败", "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
                                }
                            }));
                        })
                        {
                            IsBackground = true
                        };

                        thread.Start();
                    }
                }
            }
            catch (Exception e)
            {
                ShowMessageBox.Show(e.ToString(), "系统提示", ExMessageBoxButton.Ok, ExMessageBoxImage.Error);
            }
        }
    }
}
