/*
 * Builds the theme list for adding courseware: a built-in default theme first, then, when the user
 * is logged in, themes fetched from the cloud service on a background task, each with a thumbnail
 * cached on disk. A theme's content file is downloaded on demand into a folder named by its theme
 * id, and the download events drive the item's IsLoading, LoadingPercent and IsLoaded flags. A
 * theme counts as loaded when its content.xbdx exists in that folder, the test used by both
 * CheckThemeIsCache and GetCacheTheme. InitailData must run first, because it creates the
 * collection, the cancellation source and the download command.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using Brasator.Controls;
using TalmeRen.Cloud;
using TalmeRen.Entity;
using TalmeRen.Entity.Cloud;
using TalmeRen.ExMessageBox;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud.Downloader;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TalmeRen.Utilities.Cloud;

namespace TalmeRen.ViewModels.Cloud
{
    public class CloudAddCoursewareViewModel : NotificationObject
    {
        /// <summary>
        /// Stays null until InitailData runs.
        /// </summary>
        ObservableCollection<SWCloudTheme> coursewareItemList = null; 
        private string _themeTitleName;

        /// <summary>
        /// 取消线程任务
        /// </summary>
        public CancellationTokenSource CancellTaskToken { get; set; }

        #region [视图模型属性]

        public ObservableCollection<SWCloudTheme> CoursewareItemList
        {
            get { return coursewareItemList; }
            // Notifies on replacement so the view rebinds; additions made later notify through the
            // collection itself.
            set { coursewareItemList = value; RaisePropertyChanged("CoursewareItemList"); }
        }

        public string ThemeTitleName
        {
            // An empty or null title falls back to the shared TimeHelper value, so setting ""
            // brings the fallback back.
            get { if (string.IsNullOrEmpty(_themeTitleName)) {
                    return TimeHelper.Instance.ThemeTitleName;
                } return _themeTitleName; }
            set { _themeTitleName = value; RaisePropertyChanged("ThemeTitleName"); }
        }

        #endregion

        #region [绑定命令]

        /// <summary>
        /// Assigned at the end of InitailData, so it is null before that call.
        /// </summary>
        public DelegateCommand<SWCloudTheme> DownLoadCommand { get; set; }

        #endregion

        public WinCloudCourseware Owner { get; set; }

        #region [命令事件方法]

        /// <summary>
        /// 主题下载命令
        /// </summary>
        /// <param name="_theme"></param>
        void DownLoadCommand_Excute(SWCloudTheme _theme)
        {
            // Validates the theme, makes sure its folder exists, then starts the download on a
            // separate task and returns at once.
            try
            {
                if (_theme == null) throw new Exception("主题不能为Null");
                SWCloudFile _file = new SWCloudFile();
                _file.StrFileCode = _theme.StrFileCode;
                _file.StrCoursewareName = _theme.StrThemeName;

        
                // The folder is created before the download starts so that the save path below has
                // an existing directory.
                if (!IOHelper.Instance.ExistsDir(IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.ThemeOfCoursewarePath, _theme.StrThemeId)))
                {
                    IOHelper.Instance.CreateDir(IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.ThemeOfCoursewarePath, _theme.StrThemeId));
                }

                // The same content.xbdx path is what CheckThemeIsCache and GetCacheTheme look for
                // to decide that a theme is loaded.
                var savePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.ThemeOfCoursewarePath, _theme.StrThemeId + "\\content.xbdx");

                // Set before the task starts so the item shows its loading state at once.
                _theme.IsLoading = true;

                HttpDownloadTask _downLoadTask = new HttpDownloadTask();
                // Percent is scaled to 0–100 and truncated by the int cast, e.g. 0.427 gives 42.
                _downLoadTask.ProgressValue += (o, e) => { _theme.LoadingPercent = (int)(e.Percent * 100); };
                // The theme's file code is used directly as the download URL.
                _downLoadTask.StrUrl = _theme.StrFileCode;
                _downLoadTask.StrPath = savePath;
                _downLoadTask.DownloadFinish += (o, e) =>
                {
                    try
                    {
                        _theme.IsLoaded = true;
                        _theme.IsLoading = false;
                    }
                    catch (Exception)
                    {
                        _theme.IsLoaded = false;
                        _theme.IsLoading = false;
                    }

                };
                // On error both flags are cleared, so the item shows as not downloaded and can be
                // tried again.
                _downLoadTask.DownloadError += (o, e) => { _theme.IsLoaded = false; _theme.IsLoading = false; };
                //使用该方式启动线程下载 否者下载进度信息同时下载过多 将会导致界面无法进行交互直接卡死
                Task.Factory.StartNew(_downLoadTask.StartAsync);
            }
            catch (Exception e)
            {
                // Only failures raised before the task starts, such as a null theme or a directory
                // error, reach this handler; download failures come through DownloadError.
                ShowMessageBox.ShowError(e.Message, e);
            }
        }

        #endregion

        #region [数据加载事件方法]

        /// <summary>
        /// 数据初始化
        /// </summary>
        public void InitailData()
        {
            // Each call starts a fresh list and token source; the background loop reads
            // CancellTaskToken on every pass, so cancelling the source stored here stops the fetch
            // between themes.
            CoursewareItemList = new ObservableCollection<SWCloudTheme>();
            CancellTaskToken = new CancellationTokenSource();

            // The default theme gets a new GUID on every call and is marked loaded, so it never
            // needs a download; its thumbnail comes from a packaged resource.
            SWCloudTheme _defaultTheme = new SWCloudTheme();
            _defaultTheme.StrThemeId = Guid.NewGuid().ToString();
            _defaultTheme.StrThemeName = "默认";
            _defaultTheme.IsLoaded = true;
            _defaultTheme.StrThumbnalFilePath = "pack://application:,,,/Brasator.Resource;component/Images/Cloud/theme_default.png";

            CoursewareItemList.Add(_defaultTheme);

            // When not logged in, the list holds only the default theme.
            if (CloudCenter.Instance.LoginStatus)
            {  //启用任务线程进行数据加载

                 new Task(() =>
                {

                    try
                    {
                        // Requests the first page of at most 40 themes; the ticket is null when no
                        // user info is present.
                        SWCloudThemeCollection _themeCollection = CloudCenter.Instance.GetThemeList(CloudCenter.Instance.SwUserInfo?.StrTicket, 1, 40);
                        if (_themeCollection != null)
                        {
                            foreach (SWCloudTheme _theme in _themeCollection.LstSWCloudTheme)
                            {
                                //如果任务线程请求线程取消 直接退出数据查询
                                if (CancellTaskToken.IsCancellationRequested)
                                {
                                    break;
                                }

                                // Each server theme is copied into a new item rather than added as
                                // is.
                                SWCloudTheme _st = new SWCloudTheme();
                                _st.StrThemeId = _theme.StrThemeId;
                                _st.StrThemeName = _theme.StrThemeName;
                                // The theme folder is created here too, so the thumbnail can be
                                // saved into it.
                                string themeImagePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.ThemeOfCoursewarePath, _st.StrThemeId);
                                if (!Directory.Exists(themeImagePath))
                                {
                                    Directory.CreateDirectory(themeImagePath);
                                }
                                string themelocalpath = IOHelper.Instance.CombinePath(themeImagePath, "thumbnal.png");
                                // A thumbnail already on disk is reused without a network request.
                                if (IOHelper.Instance.ExistsFile(themelocalpath))
                                {
                                    _st.StrThumbnalFilePath = themelocalpath;
                                }
                                else
                                {
                                    try
                                    {
                                        WebHelper.Instance.GetServerFileToLocation(_theme.StrThemeThumbnalUrl, themelocalpath);
                                        _st.StrThumbnalFilePath = themelocalpath;
                                    }
                                    catch (Exception)
                                    {
                                        // A failed thumbnail download falls back to the packaged
                                        // error image; the theme is still listed.
                                        _st.StrThumbnalFilePath = "pack://application:,,,/Brasator.Resource;component/Images/Cloud/theme_error.png";
                                    }
                                }

                                // Loaded state comes from whether the content file already exists
                                // on disk.
                                _st.IsLoaded = CheckThemeIsCache(_theme.StrThemeId);
                                _st.StrFileCode = _theme.StrFileCode;
                                // The add is marshalled to the UI thread because the bound
                                // collection must change there; Invoke waits, so themes appear one
                                // by one in server order.
                                Application.Current.Dispatcher.Invoke(() => { CoursewareItemList.Add(_st); });

                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }



                }).Start();
            }

            // Created after the background load has started, so the first themes may already be
            // listed by this point.
            DownLoadCommand = new DelegateCommand<SWCloudTheme>(DownLoadCommand_Excute);
        }

        /// <summary>
        /// 获取缓存记录
        /// </summary>
        public void GetCacheTheme()
        {
            try
            {
                // A count of one or less means only the default theme is present, so there is
                // nothing to match.
                if (CoursewareItemList.Count <= 1) return;
                // The cache record is a JSON list of themes stored in a file named Cache at the
                // theme root.
                string jsonPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.ThemeOfCoursewarePath, "Cache");
                if (!IOHelper.Instance.ExistsFile(jsonPath))
                {
                    return;
                }

                // A listed id counts only if its content file still exists, so stale entries are
                // ignored.
                var _themes = JsonHelper.ToObject<List<SWCloudTheme>>(IOHelper.Instance.Read(jsonPath));
                List<string> ids = new List<string>();
                for (int i = 0; i < _themes.Count; i++)
                {
                    var id = _themes[i].StrThemeId;
                    string contentPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.ThemeOfCoursewarePath, id + "/content.xbdx");
                    if (IOHelper.Instance.ExistsFile(contentPath))
                    {
                        ids.Add(id);
                    }
                }
                if (ids.Count <= 0) return;
                // Only sets IsLoaded to true on matching items; items not found are left as they
                // are.
                CoursewareItemList.Where(p => ids.Contains(p.StrThemeId)).ToList().ForEach(f => f.IsLoaded = true);
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.Message, e); 
                
            }
        }

        /// <summary>
        /// Returns true only when the theme's content.xbdx exists; a missing file gives false, and
        /// so does an exception, after it is shown in a message box.
        /// </summary>
        public bool CheckThemeIsCache(string id)
        {
            try
            {
                string contentPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.ThemeOfCoursewarePath, id + "/content.xbdx");
                if (IOHelper.Instance.ExistsFile(contentPath))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.Message, e);
                
            }
            return false;
        }

        #endregion
    }
}
