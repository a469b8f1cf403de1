/*
 * Keeps a static registry of companion programs, plus a lazily created shared instance that
 * exposes the current window and startup mode. AddApps registers each program once by key.
 * ExitApps, LogoutApp and Check then walk that registry and ask ProcessHelper which keys are
 * running. LogoutApp relies on Check to collect the running programs and get the user's
 * confirmation before any of them gets a close request. Mode reads and writes
 * EDUMode.Instance.StartupMode, and IsTeaching, IsCamera and CurrentPageNum are all derived from
 * it.
 */
using BribeRex.UI.MainWindows;
using TalmeRen.Enumerates;
using TalmeRen.Entity.AppData;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;

namespace BribeRex
{
    public class StartupManager
    {
        // 系统配置信息
        public static AppConfig AppConfig;

        #region 单例
        private static StartupManager instance = null;

        /// <summary>
        /// 系统启动管理
        /// </summary>
        public StartupManager()
        {
            
        }
        #endregion

        // 配套应用集
        public static Dictionary<string, ApplicationData> DictApps = new Dictionary<string, ApplicationData>();


        /// <summary>
        /// 注册配套应用
        /// </summary>
        /// <param name="key"></param>
        public static void AddApps(string key,string name,string path,bool usedLogin=true)
        {
            // A key that is already registered is ignored, so the first registration's name, path
            // and UsedLogin stay and later calls with that key change nothing.
            if (!DictApps.ContainsKey(key))
            {
                ApplicationData item = new ApplicationData()
                {
                    ProgramKey = key,
                    ProgramName= name,
                    ProgramPath = path,
                    UsedLogin= usedLogin
                };
                DictApps.Add(key, item);
            }
        }

        /// <summary>
        /// 退出配套应用
        /// </summary>
        public static void ExitApps()
        {
            try
            {
                // Unlike LogoutApp, this covers every registered program whatever its UsedLogin
                // value, and it shows no confirmation.
                foreach (var v in DictApps)
                {
                    if (ProcessHelper.Instance.Check(v.Value.ProgramKey))
                    {
                        // The close request reuses the program's own path and passes its key
                        // followed by " close" as the argument string.
                        ProcessHelper.Instance.Start(v.Value.ProgramPath, v.Value.ProgramKey + " close");
                    }
                }
            }
            catch(Exception ex)
            {
                // An exception from checking or starting a process ends the loop, so programs
                // later in the dictionary are not reached; the error is shown rather than
                // rethrown.
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }

        /// <summary>
        /// 配套应用退登
        /// </summary>
        /// <returns></returns>
        public static bool LogoutApp()
        {
            var result = Check("创维优课退出登录时将同时关闭", true);
            // Returning false tells the caller the user declined, and no program has been sent a
            // close request.
            if (result.IsCancel)
                return false;

            foreach (var v in result.AppDatas)
            {
                // AppDatas holds the programs that were running when Check ran, so each one is
                // checked again before Start.
                if (ProcessHelper.Instance.Check(v.ProgramKey))
                {
                    ProcessHelper.Instance.Start(v.ProgramPath, v.ProgramKey + " close");
                }
            }


            // This is also true when no companion program was running, because Check then shows no
            // dialog.
            return true;
        }

        /// <summary>
        /// Collects the running programs, filtered by UsedLogin when usedLogin is true, and asks
        /// for confirmation only if at least one is found. Example: A has UsedLogin true and is
        /// running, B has UsedLogin false and is running, and C has UsedLogin true but is stopped.
        /// Check(msg, true) finds only A, with name "A"; Check(msg, false) finds A and B, with name
        /// "A、B".
        /// </summary>
        public static SWCheckAppResult Check(string msg, bool usedLogin)
        {
            List<ApplicationData> appdatas = new List<ApplicationData>();
            string name = string.Empty;

            foreach (var v in DictApps)
            {
                var isCheck = false;
                if (usedLogin)
                {
                    if (v.Value.UsedLogin)
                        isCheck = true;
                }
                else
                {
                    isCheck = true;
                }

                if (isCheck == true)
                {
                    if (ProcessHelper.Instance.Check(v.Key))
                    {
                        // The first name is appended bare and each later one after the "、"
                        // separator, so the joined list never starts with a separator.
                        if (string.IsNullOrEmpty(name))
                        {
                            name += v.Value.ProgramName;
                        }
                        else
                        {
                            name = name + "、" + v.Value.ProgramName;
                        }
                        appdatas.Add(v.Value);
                    }
                }


            }

            // When nothing is running the dialog is skipped, and the result has IsCancel false and
            // an empty list.
            if (appdatas.Count > 0)
            {
                msg = msg + name + "，您确定要退出吗？";
                var mes = ShowMessageBox.Show(msg, ExMessageBoxButton.OKCancel, ExMessageBoxImage.Question);
                // Any result other than OK counts as cancel, and the collected list is still
                // returned.
                if (mes != ExMessageBoxResult.OK)
                {
                    return new SWCheckAppResult()
                    {
                        IsCancel = true,
                        AppDatas = appdatas
                    };
                }
            }

            return new SWCheckAppResult()
            {
                IsCancel = false,
                AppDatas = appdatas
            };
        }

        #region 当前窗口信息管理

        /// <summary>
        /// 获取或设置当前窗口
        /// </summary>
        public WinBase CurrentWin { get; set; }

        /// <summary>
        /// 系统模式
        /// </summary>
        public AppStartupMode Mode {
            get
            {
                return EDUMode.Instance.StartupMode;
            }
            set
            {
                EDUMode.Instance.StartupMode = value;
            }
        }

        /// <summary>
        /// 系统启动管理实例
        /// </summary>
        public static StartupManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StartupManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// 是否为授课模式
        /// </summary>
        public bool IsTeaching
        {
            get
            {
                if (this.Mode != AppStartupMode.Courseware && this.Mode!= AppStartupMode.Camera)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 是否摄像头模式
        /// </summary>
        public bool IsCamera
        {
            get
            {
                if (this.Mode == AppStartupMode.Camera)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 当前所在页码
        /// </summary>
        public int CurrentPageNum
        {
            get
            {
                // Returns -1 outside Courseware and Lesson modes. Otherwise the number is read
                // from the selected page's SWPage through CurrentWin, which must already be set.
                if (this.Mode != AppStartupMode.Courseware && this.Mode != AppStartupMode.Lesson)
                    return -1;
                return CurrentWin.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.IntPageNumber;
            }
        }
        #endregion
    }
}
