/*
 * Builds and drives a WPF bottom toolbar whose tools change with the selected school subject, and
 * lets users add their own per-subject file shortcuts. Initial sorts the supplied tools into a
 * common list and a per-subject master list (built-in, then saved custom tools, then one add
 * button per subject) and picks a starting subject. Each subject change filters that master list
 * and the picture list into the view model's collections, grouping pictures by name.
 * ActionProcessPathAdd is handed to the document toolbar view model; it appends a file tool before
 * the current subject's add button and saves every custom tool to isolated storage as JSON. Tool
 * clicks either open a child panel or call the host's click callback, and load buttons download
 * and unzip an image pack in the background.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BribeRex.Common;
using TalmeRen.Cloud;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Entity;
using TalmeRen.Entity.ToolBar;
using TalmeRen.ExMessageBox;
using TalmeRen.ViewModels;
using TalmeRen.Common;
using TalmeRen.Utilities;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace TalmeRen.UserControls.ToolBar
{
    /// <summary>
    /// UcSubjectBottomTool.xaml 的交互逻辑
    /// </summary>
    public partial class UcSubjectBottomTool : UserControl
    {
        /// <summary>
        /// Isolated storage key under which the JSON list of user-added subject tools is read and
        /// rewritten; the list holds tools of every subject, each tagged by its StrSubjectName.
        /// </summary>
        public const string CustomSubjectToolKey = "CustomTeachingToolBar";
        /// <summary>
        /// Host callback run after an ordinary tool click; Initial also hands it to the document
        /// toolbar as ActionProcessPathOpened.
        /// </summary>
        public Action ClickButton = null;

        /// <summary>
        /// View model bound as DataContext; the XAML reads LstCommon, LstSubjectTool, LstPic,
        /// LstSubjectToolChildren and BtnPicContent from it.
        /// </summary>
        UcTeachingSubjectToolViewModel ucToolVM = null;
        /// <summary>
        /// Master list of subject tools for all subjects; the visible list is always a filtered
        /// view of it, so items added at runtime must go into both.
        /// </summary>
        List<TeachingToolBar> lstPrepareSubjectTool = null;
        /// <summary>
        /// Subject picture entries for all subjects, filtered per subject into picture groups.
        /// </summary>
        List<ToolBarPicEntity> lstPrepareSubjectPic = null;
        public UcSubjectBottomTool()
        {
            InitializeComponent();
            this.ucToolVM = new UcTeachingSubjectToolViewModel();
            this.DataContext = ucToolVM;
            this.Loaded += UcSubjectBottomTool_Loaded;
            
            // Starts empty so a subject change that arrives before Initial shows no tools instead
            // of failing on a null list.
            this.lstPrepareSubjectTool = new List<TeachingToolBar>();
            // Subject selector reports changes through this delegate, which rebuilds the tool and
            // picture lists.
            this.ucSelSubject.SelSubjectChanged = new Action<string>(this.OnChangedSubject);
        }

        private void UcSubjectBottomTool_Loaded(object sender, RoutedEventArgs e)
        {
            // The document toolbar view model may not exist yet when the control loads, so the
            // hookup is passed to TimeHelper together with a one-second span and a check that
            // ToolBarVM exists.
            TimeHelper.Instance.WaitToEndTimeRun(TimeSpan.FromSeconds(1), () =>
            {
                ServiceRegistry.DocumentVM.ToolBarVM.ActionProcessPathAdd = ActionProcessPathAdd;
                ServiceRegistry.DocumentVM.ToolBarVM.ActionProcessPathDelete = this.ucToolVM.DeleteTeachingToolBarItemCommand.Execute;
            }, () =>
            {
                return ServiceRegistry.DocumentVM?.ToolBarVM != null;
            });
        }

        /// <summary>
        /// Returns null when the path is empty or no such file exists, false when the same file is
        /// already saved for the same subject, and true once the tool is shown and saved.
        /// </summary>
        private bool? ActionProcessPathAdd(string path,object paramObj)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            else if (!File.Exists(path))
            {
                return null;
            }
            // Id -2 marks a user-added tool; BtnSubTool_Click skips the host callback for it. The
            // path serves as command argument and icon, and the file name without extension
            // becomes the title.
            TeachingToolBar temp = new TeachingToolBar
            {
                Id = -2,
                Command = "ProcessStartCommand",
                ObjParameter = path,
                Icon = path,
                Title = Path.GetFileNameWithoutExtension(path),
                HeadTitle = "学科",
                StrSubjectName = (paramObj as TeachingToolBar)?.StrSubjectName,
                IsRadio = false,
            };
            // Reloads the saved list from storage on every add rather than keeping it in memory.
            var lstCustom = this.GetCustomSubjectTool();
            // Duplicate check compares path and subject ignoring case, so one file may be added
            // under several subjects but only once per subject; for example "C:\A.exe" under "数学"
            // twice returns false the second time.
            if(lstCustom.Any(s=> string.Equals(s.ObjParameter as string,temp.ObjParameter as string,StringComparison.CurrentCultureIgnoreCase) && string.Equals(s.StrSubjectName,temp.StrSubjectName,StringComparison.CurrentCultureIgnoreCase)))
            {
                return false;
            }
            // The last visible item is the current subject's add button, so the new tool goes just
            // before it and the button stays at the end.
            ucToolVM.LstSubjectTool.Insert(ucToolVM.LstSubjectTool.Count - 1, temp);
            // LstSubjectTool is filtered from lstPrepareSubjectTool, so its last item is the same
            // add button object; finding its index in the master list keeps both lists in the same
            // order.
            this.lstPrepareSubjectTool.Insert(this.lstPrepareSubjectTool.IndexOf(ucToolVM.LstSubjectTool[ucToolVM.LstSubjectTool.Count - 1]), temp);
            lstCustom.Add(temp);
            // Truncate rewrites the whole stored JSON with the full list, the new tool included.
            IOHelper.Instance.SetIsolatedStorageFileByKey(CustomSubjectToolKey, JsonHelper.ToJson(lstCustom), FileMode.Truncate);
            return true;
        }

        /// <summary>
        /// Must run before subject changes can show pictures, since it is the only place
        /// lstPrepareSubjectPic is filled; any failure inside is shown in an error box instead of
        /// thrown.
        /// </summary>
        public void Initial<T>(Dictionary<int, T> dicPrepareTool,
            Dictionary<int, ToolBarPicEntity> dicPreparePic
            , Action clickCallBack) where T : TeachingToolBar
        {
            try
            {
                this.ucToolVM.DblWid = 360;
                // Tools flagged Custom are left out of both lists here; common tools are those
                // headed "通用" or "云资源".
                this.ucToolVM.LstCommon = new ObservableCollection<TeachingToolBar>(dicPrepareTool.Values.Where(p => !p.Custom && (p.HeadTitle == "通用" || p.HeadTitle == "云资源")));
                this.lstPrepareSubjectTool = new List<TeachingToolBar>(dicPrepareTool.Values.Where(p => !p.Custom && p.HeadTitle == "学科"));
                // Order matters: for subject "数学" the filtered list becomes its built-in tools,
                // then its saved custom tools, then its add button, which ActionProcessPathAdd
                // relies on being last.
                this.lstPrepareSubjectTool.AddRange(GetCustomSubjectTool());
                this.lstPrepareSubjectTool.AddRange(this.GetCustomSubjectToolAddButton());
                this.lstPrepareSubjectPic = new List<ToolBarPicEntity>(dicPreparePic.Values.Where(p => !p.Custom && p.HeadTitle == "学科"));

                // Starting subject comes from the session first, then from the signed-in user's
                // cloud subject, and otherwise falls back to "语文".
                if (!string.IsNullOrEmpty(StaticSession.CurrentSelSubjectName))
                {
                    this.SetSubjectSelByName(StaticSession.CurrentSelSubjectName);
                }
                else if (CloudCenter.Instance.SwUserInfo != null && !string.IsNullOrEmpty(CloudCenter.Instance.CurrentSubjectToolBar.StrSubjectName))
                {
                    this.SetSubjectSelByName(CloudCenter.Instance.CurrentSubjectToolBar.StrSubjectName);
                }
                else
                {
                    this.SetSubjectSelByName("语文");
                }
                // Calls the selector's selection handler directly, with null sender and args,
                // right after the selection is set.
                this.ucSelSubject.LsbSubject_SelectionChanged(null, null);
                // Chained assignment: the same callback is stored in ClickButton and in the
                // document toolbar's ActionProcessPathOpened.
                ServiceRegistry.DocumentVM.ToolBarVM.ActionProcessPathOpened = ClickButton = clickCallBack;
                // Repeats the hookup from the Loaded handler, so whichever runs later sets these
                // delegates again.
                ServiceRegistry.DocumentVM.ToolBarVM.ActionProcessPathAdd = ActionProcessPathAdd;
                ServiceRegistry.DocumentVM.ToolBarVM.ActionProcessPathDelete = this.ucToolVM.DeleteTeachingToolBarItemCommand.Execute;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Any failure reading or parsing the stored JSON, including a missing key or a null
        /// result, is swallowed and yields an empty list.
        /// </summary>
        private List<TeachingToolBar> GetCustomSubjectTool()
        {
            var lst = new List<TeachingToolBar>();
            try
            {
                lst.AddRange(IOHelper.Instance.GetIsolatedStorageFileByKey(CustomSubjectToolKey).ToObject<List<TeachingToolBar>>());
            }
            catch (Exception)
            {
            }

            return lst;
        }

        private TeachingToolBar[] GetCustomSubjectToolAddButton()
        {
            // Twelve add buttons, one per subject, each with Id -1 and ProcessPathAddCommand; the
            // last four are PrepareToolBar instances. Because Id -1 is above -2, clicking one
            // still runs the host callback.
            return new[]
            {
                new TeachingToolBar
                {
                    Id= -1,
                   GadgetType = "subjects",
                    StrSubjectName = "语文",
                    ControlType = "Button",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new TeachingToolBar
                {
                   Id= -1,
                    StrSubjectName = "数学",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new TeachingToolBar
                {
                   Id= -1,
                    StrSubjectName = "英语",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new TeachingToolBar
                {
                   Id= -1,
                    StrSubjectName = "物理",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new TeachingToolBar
                {
                   Id= -1,
                    StrSubjectName = "化学",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new TeachingToolBar
                {
                   Id= -1,
                    StrSubjectName = "生物",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new TeachingToolBar
                {
                   Id= -1,
                    StrSubjectName = "地理",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new TeachingToolBar
                {
                   Id= -1,
                    StrSubjectName = "历史",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new PrepareToolBar
                {
                   Id= -1,
                    StrSubjectName = "音乐",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new PrepareToolBar
                {
                   Id= -1,
                    StrSubjectName = "美术",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },new PrepareToolBar
                {
                   Id= -1,
                    StrSubjectName = "信息技术",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                },
                new PrepareToolBar
                {
                   Id= -1,
                    StrSubjectName = "其它",
                    ControlType = "Button",
                   GadgetType = "subjects",
                    Title = "添加",
                    Command = "ProcessPathAddCommand",
                    Icon = "drawingImage_icon_tianjia",
                    CurrentImage = "drawingImage_icon_tianjia",
                    MouseOverImage = "",
                    PressedImage = "",
                    DisableImage = "",
                    IsRadio = false,
                }
            };
        }

        /// <summary>
        /// 科目选择
        /// </summary>
        /// <param name="subjectName"></param>
        private void SetSubjectSelByName(string subjectName)
        {
            // Moves the selector and updates the picture button label; the tool lists are rebuilt
            // separately through OnChangedSubject.
            this.ucSelSubject.SetSubjectSelByName(subjectName);
            this.ResetBtnPicContent(subjectName);
        }

        /// <summary>
        /// 设置图形标签
        /// </summary>
        /// <param name="subjectName"></param>
        private void ResetBtnPicContent(string subjectName)
        {
            // Only "化学" gets the label "仪器"; every other subject, null included, gets "图形".
            if (subjectName == "化学")
            {
                ucToolVM.BtnPicContent = "仪器";
            }
            else
                ucToolVM.BtnPicContent = "图形";
        }

        /// <summary>
        /// 通过科目显示工具栏
        /// </summary>
        /// <param name="subjectName"></param>
        private void ShowSubjectToolBySubjectName(string subjectName)
        {
            // Before Initial runs, the master list is the empty list made in the constructor, so
            // this guard passes and the filter below simply yields nothing.
            if (this.lstPrepareSubjectTool == null) return;
            if (string.IsNullOrEmpty(subjectName))
            {
                // An empty subject name falls back to "语文", matching the default in Initial.
                subjectName = "语文";
            }

            // Replacing the whole collection rather than editing it means the binding must pick up
            // the new LstSubjectTool instance.
            ucToolVM.LstSubjectTool =
                new ObservableCollection<TeachingToolBar>(this.lstPrepareSubjectTool.Where(p => p.StrSubjectName == subjectName));
            ObservableCollection<ToolBarPicEntity> lstPics =
                new ObservableCollection<ToolBarPicEntity>(this.lstPrepareSubjectPic.Where(p => p.StrSubjectName == subjectName));

            // Pictures are grouped by StrGroupName with "_Min" removed, so "Cell_Min" and "Cell"
            // land in one group named "Cell"; entries with a null group name are skipped.
            ucToolVM.LstPic = new ObservableCollection<ToolBarPicGroup>();
            foreach (var item in lstPics)
            {
                if (item == null) continue;
                if(item.StrGroupName == null)
                {
                    continue;
                }
                // Later entries join the first group with the same stripped name, keeping the
                // order in which entries appear.
                var temp = ucToolVM.LstPic.FirstOrDefault(p => p.StrGroupName == item.StrGroupName.Replace("_Min", ""));
                if (temp != null)
                    temp.LstPics.Add(item);
                else
                {
                    // Show name is set only by the entry that creates the group: "Cell" first
                    // gives "1", while "Cell_Min" first gives an empty show name.
                    var index = item.StrGroupName.LastIndexOf("_Min");
                    var showName = "";
                    if (index < 0)
                    {
                        showName = "1";
                    }
                    ucToolVM.LstPic.Add(new ToolBarPicGroup
                    {
                        StrGroupName = item.StrGroupName.Replace("_Min", ""),
                        StrShowName = showName,
                        LstPics = new ObservableCollection<ToolBarPicEntity>
                        {
                            item
                        }
                    });
                }
            }
        }

        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the wheel turn on the outer scroll viewer as a new MouseWheelEvent so it
            // scrolls while the pointer is over the list.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = scrollView;
            scrollView.RaiseEvent(eventArg);
        }

        private void BtnSubTool_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.Button btn))
            {
                return;
            }
            var toolBar = btn.DataContext as TeachingToolBar;
            // GetPrepareToolBar fills PrepareToolBar's own DicChildToolBar, which hides TeachingToolBar's.
            var children = toolBar is PrepareToolBar prepareToolBar ? prepareToolBar.DicChildToolBar?.Values : (IEnumerable<TeachingToolBarBase>)toolBar?.DicChildToolBar?.Values;
            // A non-radio tool with children opens the child panel, under either heading, and
            // nothing else: Click is raised before the button runs its command, so the parent's
            // own command is taken off. Every other click hides the panel.
            if (toolBar != null && !toolBar.IsRadio && children != null && children.Any())
            {
                btn.Command = null;
                // Child panel content is replaced on each such click, so only the last opened
                // tool's children are listed.
                ucToolVM.LstSubjectToolChildren = new System.Collections.ObjectModel.ObservableCollection<TeachingToolBarBase>(children);
                this.subTool.Visibility = Visibility.Visible;
            }
            else
            {
                if (this.ClickButton != null)
                {
                    // User-added tools carry Id -2 and do not trigger the host callback; built-in
                    // tools, add buttons (-1) and a button with no tool (treated as 0) do.
                    if ((toolBar?.Id ?? 0) > -2)
                    {
                        this.ClickButton();
                    }
                }
                this.subTool.Visibility = Visibility.Hidden;
            }
        }

        private void OnChangedSubject(string name)
        {
            // Empty names are ignored, so nothing is stored or rebuilt for them.
            if (!string.IsNullOrEmpty(name))
            {
                // Child panel is cleared and hidden only when the subject really changes;
                // reselecting the same subject keeps it open.
                if (StaticSession.CurrentSelSubjectName != name)
                {
                    ucToolVM.LstSubjectToolChildren = new System.Collections.ObjectModel.ObservableCollection<TeachingToolBarBase>();
                    this.subTool.Visibility = Visibility.Hidden;
                }
                this.ShowSubjectToolBySubjectName(name);
                // The new subject is stored in the session and cloud cache after the lists are
                // rebuilt, and the session value is checked first by Initial on the next start.
                StaticSession.CurrentSelSubjectName = name;
                CloudCenter.Instance.SaveCurrentSubjectCache(name);
                this.ResetBtnPicContent(name);
            }
        }

        private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void BtnLoad_Click(object sender, RoutedEventArgs e)
        {
            Button button = (sender as Button);
            var tool = button.DataContext as TeachingToolBarBase;
            if (tool != null)
            {
                // Ignored while WebHelper reports a load in progress or this tool is already
                // loading; IsLoading is set below before the task starts, so repeated clicks do
                // not start a second download.
                if (WebHelper.Instance.IsLoading)
                {
                    return;
                }
                if (tool.IsLoading)
                {
                    return;
                }
                // Pack name is the part of ObjParameter before the first '/', e.g. "Orion/x" gives
                // "Orion"; it names the folder, the downloaded file and, lowercased, the remote
                // object "StarImageLoad/orion.zip".
                var starName = tool.ObjParameter.ToString().Split('/')[0];
                var dir = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.StarPicPath, starName);
                IOHelper.Instance.CreateDir(dir);
                // Zip is saved inside its own target folder under the pack name without an
                // extension, then unzipped there and deleted.
                var picPath = IOHelper.Instance.CombinePath(dir, starName);
                tool.IsLoading = true;
                new Task(() =>
                {
                    var key = Guid.NewGuid();
                    var aliyunTaskDmage = new AliYunDownloadTask(key.ToString(), "http://oss-cn-beijing.aliyuncs.com",
                        "YOUR_ACCESS_KEY_ID", "YOUR_ACCESS_KEY_SECRET");
                    aliyunTaskDmage.ProgressChanged += (o, ee) =>
                    {
                        // Transfer percent is scaled to 0..1 for the binding, e.g. 45 becomes
                        // 0.45.
                        tool.LoadingPrecent = ee.TransferPercent / 100d;
                    };
                    aliyunTaskDmage.DownloadFinish += (o, ee) =>
                    {
                        try
                        {
                            // An unzip or delete failure shows an error and leaves the tool not
                            // loaded but ready for another try.
                            SharpZipHelper.UnZip(picPath, dir);
                            IOHelper.Instance.DeleteFile(picPath);
                            tool.IsLoaded = true;
                            tool.IsLoading = false;
                            tool.LoadingPrecent = 1;
                        }
                        catch (Exception ex)
                        {
                            ShowMessageBox.ShowError(ex.Message, ex);
                            tool.IsLoaded = false;
                            tool.IsLoading = false;
                        }
                    };
                    aliyunTaskDmage.DownloadError += (o, ee) =>
                    {
                        // Download error resets both flags without any message, so the user can
                        // click again.
                        tool.IsLoaded = false;
                        tool.IsLoading = false;
                    };
                    aliyunTaskDmage.NormalDownloadAsyn("brasator-cloud-sys", "StarImageLoad/" + starName.ToLower() + ".zip", picPath);
                }).Start();
            }
        }

        private void btnSelTool_Checked(object sender, RoutedEventArgs e)
        {
            // Checking a tool button, touching or pressing a button all close the subject
            // selector's popup.
            this.ucSelSubject.ClosePopup();
        }

        private void btn_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            this.ucSelSubject.ClosePopup();
        }

        private void btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ucSelSubject.ClosePopup();
        }
    }
}
