/*
 * Code-behind for the main update window, which hands the update work to UpdateWindowViewModel
 * through its DataContext. The winStatus passed to the constructor picks the mode: ForceUpdate
 * makes the window nearly transparent and hidden, Error and AlreadyUpdate only display, and any
 * other status starts the update as soon as the window loads. The view model calls
 * CloseWinCallback so the tray icon is disposed on the UI thread, and declining the update shuts
 * the application down. Like the tip dialog, the window is owned by the owner program's window
 * when that window can be found.
 */
using Entity.Model;
using Microsoft.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Update.Controller;
using Update.Enumerates;
using Update.Utility;
using Update.ViewModel;

namespace Update.View
{
    /// <summary>
    /// 在线更新窗体 Window
    /// </summary>
    public partial class UpdateWindow : Window
    {
        /// <summary>
        /// Created once in the constructor; it serves as the DataContext and supplies the start
        /// command run on Loaded.
        /// </summary>
        private UpdateWindowViewModel winVM;

        #region 构造函数
        /// <summary>
        /// The parameterless constructor is private, so code outside the class must go through the
        /// two-argument constructor.
        /// </summary>
        private UpdateWindow()
        {

        }

        public UpdateWindow(UpdateConfig config, UpdateWinStatus winStatus)
        {
            if (winStatus == UpdateWinStatus.ForceUpdate)
            {
                // With a forced update, the window stays out of sight while the update runs.
                this.Opacity = 0.001;
                this.Visibility = Visibility.Hidden;
            }

            InitializeComponent();
            winVM = new UpdateWindowViewModel(config, winStatus);
            this.DataContext = winVM;
            // Assigned before Loaded can fire, so the callback is in place before the update
            // starts.
            winVM.CloseWinCallback = CloseWinExecuted;
            if (winStatus != UpdateWinStatus.Error && winStatus != UpdateWinStatus.AlreadyUpdate)
            {
                // Only statuses other than Error and AlreadyUpdate start work, and they do so once
                // the window has loaded.
                this.Loaded += UpdateWindow_Loaded;              
                if (winStatus != UpdateWinStatus.ForceUpdate)
                {
                    // The state handler is attached only when the window is visible, meaning for
                    // any status other than ForceUpdate.
                    this.StateChanged += UpdateWindow_StateChanged;
                }
            }
            IniData();
        }

        private void UpdateWindow_StateChanged(object sender, EventArgs e)
        {
            switch (this.WindowState)
            {
                case WindowState.Normal:
                case WindowState.Maximized:                    
                    break;
                case WindowState.Minimized:                 
                    break;
            }            
        }

        private void UpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            winVM.StartUpdateCommand.Execute();
        }
        #endregion
        //最小化按钮点击事件
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region 事件处理
        //窗体的鼠标监听事件
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //判断左键是否已经按下
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        //拒绝更新
        private void UpdateNextTime(object sender, RoutedEventArgs e)
        {
            // Invoke runs the delegate synchronously on the UI thread, so Shutdown happens on the
            // thread that owns the application.
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(() =>
                {
                    Application.Current.Shutdown();
                });
            }
        }

        //双击系统托盘，打开主窗口
        private void TaskbarIcon_TrayMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // Double-clicking the tray icon brings back a minimized window; a window in any other
            // state is left unchanged.
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
            }
        }

        private void CloseWinExecuted()
        {
            if (this.Dispatcher != null)
            {
                // The view model may call back from another thread, so the tray icon, a UI object,
                // is disposed through the dispatcher; disposing it removes the icon from the
                // notification area.
                this.Dispatcher.Invoke(() =>
                {
                    tbIcon.Dispose();
                });
            }
        }
        #endregion

        #region 数据初始化
        //初始化数据
        private void IniData()
        {           
            // Unlike the tip dialog, a failure to find or attach the owner is logged, and the
            // window still opens without an owner.
            try
            {
                IntPtr? hwnd = WindowsHelper.GetProcessWindow(UpdateController.AppConfig.OwnerProgramName);
                if (hwnd != null)
                {
                    WindowInteropHelper helper = new WindowInteropHelper(this);
                    helper.Owner = hwnd.Value;
                }
            }
            catch (Exception ex)
            {
                global::Utility.Logging.Error(ex);
            }
        }
        #endregion
    }
}
