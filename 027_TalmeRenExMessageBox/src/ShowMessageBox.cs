/*
 * Shows modal message dialogs in a MahApps Metro window and returns the button that closed them,
 * and also shows two update-notice dialogs. The short Show overloads supply any missing title,
 * button set or icon, using 温馨提示, OK and Asterisk, and then forward to one of three full
 * overloads. Each full overload builds a SysMessageBox inside
 * Application.Current.Dispatcher.Invoke and shows it with ShowDialog. After the dialog closes, it
 * reads the user's choice back through GetDialogResult. In those three overloads, any exception is
 * logged with the message text, and ExMessageBoxResult.None is returned.
 */
using MahApps.Metro.Controls;
using TalmeRen.ExMessageBox.Enumerates;
using TalmeRen.ExMessageBox.ViewModels;
using BrasatorLog;
using System;
using System.Diagnostics;
using System.Windows;
using TalmeRen.ExMessageBox.Update;

namespace TalmeRen.ExMessageBox
{
    /// <summary>
    /// Stateless static entry points; every call builds a new window, so no dialog state carries
    /// over between calls.
    /// </summary>
    public class ShowMessageBox
    {
        public static void Show(string strMessage)
        {
            Show(strMessage, "温馨提示", ExMessageBoxButton.OK, ExMessageBoxImage.Asterisk);
        }

        public static void Show(Window owner, string strMessage)
        {
            Show(strMessage, "温馨提示", ExMessageBoxButton.OK, ExMessageBoxImage.Asterisk);
        }

        public static void Show(string strMessage, string strTitle)
        {
            Show(strMessage, strTitle, ExMessageBoxButton.OK, ExMessageBoxImage.Asterisk);
        }

        public static ExMessageBoxResult Show(string strMessage, ExMessageBoxButton mbButton)
        {
            return Show(strMessage, "温馨提示", mbButton, ExMessageBoxImage.Asterisk);
        }

        public static ExMessageBoxResult Show(string strMessage, string strTitle, ExMessageBoxButton mbButton)
        {
            return Show(strMessage, strTitle, mbButton, ExMessageBoxImage.Asterisk);
        }

        public static ExMessageBoxResult Show(string strMessage, ExMessageBoxButton mbButton, ExMessageBoxImage mbImage)
        {
            return Show(strMessage, "温馨提示", mbButton, mbImage);
        }

        /// <summary>
        /// 显示所属窗体的消息模态框
        /// </summary>
        /// <param name="owner">所属窗体</param>
        /// <param name="strMessage">消息提示</param>
        /// <param name="mbButton">按钮组</param>
        /// <param name="mbImage">图标</param>
        public static ExMessageBoxResult Show(Window owner, string strMessage, ExMessageBoxButton mbButton, ExMessageBoxImage mbImage)
        {
            return Show(owner, strMessage, "温馨提示", mbButton, mbImage);
        }

        /// <summary>
        /// 在窗体上显示模态框，可指定显示区域
        /// </summary>
        /// <param name="owner">所属父类窗体</param>
        /// <param name="strMessage">消息提示框</param>
        /// <param name="strTitle">标题</param>
        /// <param name="mbButton">按钮组</param>
        /// <param name="mbImage">图标</param>
        /// <param name="displayArea">显示区域</param>
        public static ExMessageBoxResult Show(Window owner, string strMessage, string strTitle, ExMessageBoxButton mbButton, ExMessageBoxImage mbImage, Rect? displayArea)
        {
            // Stays None when creating or showing the dialog throws, so callers cannot tell a
            // failure apart from a dialog closed without a choice.
            ExMessageBoxResult dialogresult = ExMessageBoxResult.None;
            try
            {
                // Invoke runs synchronously on the UI thread. A call from a worker thread blocks
                // until the user closes the dialog, and the window is always created on the thread
                // that owns it.
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    // The casts convert by underlying integer value, so each ExMessageBoxButton
                    // and ExMessageBoxImage member maps to the WPF member with the same number.
                    // This constructor centres the window inside displayArea once it has loaded.
                    SysMessageBox sysMessageBox = new SysMessageBox(strMessage, strTitle, (MessageBoxButton)mbButton, (MessageBoxImage)mbImage, displayArea);
                    // With a null owner the dialog has no owner window, but displayArea still
                    // positions it through the constructor.
                    if (owner != null)
                    {
                        sysMessageBox.Owner = owner;
                        if (displayArea.HasValue)
                        {
                            sysMessageBox.WindowStartupLocation = WindowStartupLocation.Manual;
                        }
                    }
                    sysMessageBox.ShowDialog();
                    MessageBoxResult dialogResult = sysMessageBox.GetDialogResult();
                    // The result goes back by integer value too: MessageBoxResult.Yes (6) becomes
                    // the ExMessageBoxResult member whose value is 6.
                    dialogresult = (ExMessageBoxResult)(int)dialogResult;
                });
            }
            catch (Exception ex)
            {
                // Reached, for example, when the icon resource lookup in the view model fails or
                // when there is no Application.Current; the dispatcher rethrows such exceptions
                // here.
                LogManager.WriteLog(strMessage, ex);
            }
            return dialogresult;
        }

        /// <summary>
        /// 摸态框
        /// </summary>
        /// <param name="strMessage">内容</param>
        /// <param name="strTitle">标题</param>
        /// <param name="mbButton">按钮</param>
        /// <param name="mbImage">弹框图片</param>
        public static ExMessageBoxResult Show(string strMessage, string strTitle, ExMessageBoxButton mbButton, ExMessageBoxImage mbImage)
        {
            ExMessageBoxResult dialogresult = ExMessageBoxResult.None;

            try
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    SysMessageBox sysMessageBox = new SysMessageBox(strMessage, strTitle, (MessageBoxButton)mbButton, (MessageBoxImage)mbImage);
                    sysMessageBox.ShowDialog();
                    MessageBoxResult dialogResult = sysMessageBox.GetDialogResult();
                    dialogresult = (ExMessageBoxResult)(int)dialogResult;
                });
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(strMessage, ex);
            }

            return dialogresult;
        }


        /// <summary>
        /// 模态框
        /// </summary>
        /// <param name="owner">所属窗体</param>
        /// <param name="strMessage">消息提示框</param>
        /// <param name="strTitle">标题框</param>
        /// <param name="mbButton">按钮组</param>
        /// <param name="mbImage">图片</param>
        public static ExMessageBoxResult Show(Window owner, string strMessage, string strTitle, ExMessageBoxButton mbButton, ExMessageBoxImage mbImage)
        {
            ExMessageBoxResult dialogresult = ExMessageBoxResult.None;
            try
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    // WPF throws InvalidOperationException for an owner that has not been shown
                    // yet; that exception is caught below, and None is returned.
                    SysMessageBox sysMessageBox = new SysMessageBox(strMessage, strTitle, (MessageBoxButton)mbButton, (MessageBoxImage)mbImage)
                    {
                        Owner = owner
                    };
                    sysMessageBox.ShowDialog();
                    MessageBoxResult dialogResult = sysMessageBox.GetDialogResult();
                    dialogresult = (ExMessageBoxResult)(int)dialogResult;
                });
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(strMessage, ex);
            }
            return dialogresult;
        }

        /// <summary>
        /// 发生异常,所弹出的错误框
        /// </summary>
        /// <param name="strMessage">错误提示</param>
        /// <param name="ex">异常内容</param>
        /// <param name="windowName">发生窗体</param>
        /// <param name="className">发生类</param>
        /// <param name="functionName">发生的方法</param>
        public static void ShowError(string strMessage, Exception ex, string windowName = "", string className = "", string functionName = "")
        {
            try
            {
                // The dialog appears only while a debugger is attached; otherwise the error is
                // only logged. Show catches its own failures, so the log write after it still
                // runs.
                if (Debugger.IsAttached)
                {
                    Show(strMessage, "温馨提示", ExMessageBoxButton.OK, ExMessageBoxImage.Exclamation);
                }
                LogManager.WriteLog(strMessage, ex);
            }
            catch (Exception exception)
            {
                // Reached only if logging the original exception throws; the message is logged
                // again with that newer exception.
                LogManager.WriteLog(strMessage, exception);
            }
        }


        /// <summary>
        /// 显示更新模态框
        /// </summary>
        /// <param name="owner">夫类窗体</param>
        /// <param name="version">期望版本</param>
        public static void ShowUpdateLatestVersion(Window owner, string version)
        {
            // Unlike Show, this method uses no dispatcher and no try/catch, so it is meant for the
            // UI thread, and its exceptions reach the caller.
            UpdateMessageViewModel updateMessageVM = new UpdateMessageViewModel();
            updateMessageVM.EnumUpdateMessage = EnumUpdateMessage.LatestVersion;
            updateMessageVM.StrVersionText = version;
            UpdateMessageWindow updateMessage = new UpdateMessageWindow(updateMessageVM);
            // A null owner leaves the update window unowned.
            updateMessage.Owner = owner == null ? null : owner;
            updateMessage.ShowDialog();
        }

        public static void ShowUpdateError(Window owner, string UpdateFailureText)
        {
            UpdateMessageViewModel updateMessageVM = new UpdateMessageViewModel();
            // Error mode carries the failure text instead of a version string.
            updateMessageVM.EnumUpdateMessage = EnumUpdateMessage.Error;
            updateMessageVM.UpdateFailureText = UpdateFailureText;
            UpdateMessageWindow updateMessageWindow = new UpdateMessageWindow(updateMessageVM);
            updateMessageWindow.Owner = owner == null ? null : (owner);
            updateMessageWindow.ShowDialog();
        }
    }



    /// <summary>
    /// SysMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class SysMessageBox : MetroWindow
    {
        /// <summary>
        /// Holds DialogResult, which the commands write and GetDialogResult reads after ShowDialog
        /// returns.
        /// </summary>
        private readonly SysMessageBoxViewModel sysMessageBoxVM;
        private Rect? displayArea;

        /// <summary>
        /// Leaves WindowStartupLocation as it is after InitializeComponent.
        /// </summary>
        public SysMessageBox(string strMessage, string strTitle, MessageBoxButton mbButton, MessageBoxImage mbImage)
        {

            InitializeComponent();

            // Created after InitializeComponent, because the view model looks up the icon resource
            // on this window while it is being constructed.
            sysMessageBoxVM = new SysMessageBoxViewModel(strMessage, strTitle, mbButton, mbImage, this);
            DataContext = sysMessageBoxVM;
        }

        public SysMessageBox(string strMessage, string strTitle, MessageBoxButton mbButton, MessageBoxImage mbImage, Rect? displayArea)
        {

            InitializeComponent();

            sysMessageBoxVM = new SysMessageBoxViewModel(strMessage, strTitle, mbButton, mbImage, this);
            DataContext = sysMessageBoxVM;

            if (displayArea.HasValue)
            {
                this.displayArea = displayArea;
                // Manual makes WPF honour Left and Top instead of its own startup placement.
                WindowStartupLocation = WindowStartupLocation.Manual;
            }

            Loaded += (object ss, RoutedEventArgs ee) =>
            {
                if (displayArea.HasValue)
                {
                    // Centres the window in the area: X=100, area width 800 and window Width 400
                    // give Left = 100 + (800 − 400) × 0.5 = 300; Top works the same way with Y and
                    // the heights.
                    Left = displayArea.Value.X + ((displayArea.Value.Width - Width) * 0.5);
                    Top = displayArea.Value.Y + ((displayArea.Value.Height - Height) * 0.5);
                }
            };
        }

        private void Border_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, and this handler runs only while it is
            // pressed.
            DragMove();
        }

        internal MessageBoxResult GetDialogResult()
        {
            // Returns MessageBoxResult.None when the window closed without any of the view model's
            // commands running.
            return this.sysMessageBoxVM.DialogResult;
        }
    }
}
