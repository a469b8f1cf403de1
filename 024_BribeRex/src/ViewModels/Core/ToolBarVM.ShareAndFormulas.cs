/*
 * Covers the toolbar view model's sharing and formula-insertion work. Sharing exports the current
 * content to the file at tempPathToShare on the UI dispatcher, either with PDFHelper or with a
 * supplied ShareCustomFile handler, and reports progress through ServiceRegistry.WinBase. When
 * sharing, it then starts an asynchronous resumable upload whose progress, finish and error events
 * go to the ShareFileByQrCode handlers, with a cancel handler attached to WinBase. Formula
 * insertion opens a modal math or chemistry editor owned by WinBase, passes the imported result to
 * DesignerPage and closes the editor. The shuttle-timer handlers work through a weak reference to
 * that window.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

using TalmeRen.SmallTools.UI.MainWindow;
using TalmeRen.SmallTools;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.Entity;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Enumerates;
using TalmeRen.CameraLib;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.ExMessageBox;
using TalmeRen.Cloud.AliYun;
using BrasatorLog;
using System.Windows.Controls;
using TalmeRen.PDF;

using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.ViewModels.Page;
using BribeRex.Common.Helpers;
using BribeRex.UI.MainWindows;
using System.Runtime.InteropServices;
using TalmeRen.FormulaEditor.View;
using TalmeRen.FormulaEditor.Utility;

namespace BribeRex.ViewModels.Core
{
    public partial class ToolBarVM : NotificationObject
    {        
        /// <summary>
        /// 定义自定义工具栏定义代理
        /// </summary>
        /// <param name="toolBar"></param>
        public delegate void CustomizedToolBarDelegate(TeachingToolBar toolBar);

        /// <summary>
        /// 定义自定工具窗体义代理
        /// </summary>
        /// <param name="window"></param>
        public delegate void CustomizedToolBarWindowDelegate(Window window);

        /// <summary>
        /// 定义自定义工具栏定义代理
        /// </summary>
        /// <param name="toolBar"></param>
        public delegate void PrepareCustomizedToolBarDelegate(PrepareToolBar toolBar);

        #region 分享
        /// <summary>
        /// Clears the weak reference once the timer window has closed, so later TryGetTarget calls
        /// fail and no closed window is reused.
        /// </summary>
        private void WinShuttleTimer_Closed(object s, EventArgs e)
        {
            w_WinShuttleTimer.SetTarget(null);
        }
        /// <summary>
        /// Closes the timer window along with the window raising this event, but only while the
        /// weak reference still holds a target.
        /// </summary>
        private void WinShuttleTimer_Closing(object sender, CancelEventArgs e)
        {
            WinShuttleTimer win;
            if (w_WinShuttleTimer.TryGetTarget(out win))
                win.Close();
        }
        public delegate void ShareCustomFileEventHandler(string savepath);
        #endregion

        #region 分享
        public delegate void StartCovertDelegate(string strSource, string TempFilesPath);

        /// <summary>
        /// Runs in two phases. First it exports the PDF on the UI dispatcher. Then, when share is
        /// true, it starts an asynchronous resumable upload. The upload starts only if the export succeeded.
        /// </summary>
        private void geneTempPdfSaveUpload(bool share)
        {
            // Set inside the dispatcher delegate and read right after it; Dispatcher.Invoke waits
            // for the delegate to finish, so the value is final when it is checked.
            bool isOK = false;
            //先导出pdf到本地temp文件夹下
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Share));
                try
                {
                    // With no ShareCustomFile handler, PDFHelper writes the file itself; otherwise
                    // the handler is expected to write the file at tempPathToShare.
                    if (ShareCustomFile == null)
                    {
                        #region 强制模式
                        PDFHelper helper = new PDFHelper();
                        helper.ExportToPDF(tempPathToShare);
                        #endregion
                    }
                    else
                        ShareCustomFile(tempPathToShare);
                    // Reached only if the export threw nothing, so Share_OK and isOK = true always
                    // come together.
                    ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.Share_OK));
                    isOK = true;
                }
                catch (Exception er)
                {
                    // Already running on the dispatcher thread, so this nested Invoke runs
                    // straight away, before the outer delegate returns.
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(er));
                        ShowMessageBox.ShowError(er.ToString(), er);
                    });
                }
            });
            // The failure was already reported inside the catch, so there is nothing left to do
            // here.
            if (!isOK)
                return;
            // In the save-only path the progress animation ends here. In the share path it stays
            // open for the upload handlers.
            if (!share)
            {
                Application.Current.Dispatcher.Invoke((Action)delegate { ServiceRegistry.WinBase.OnProgressEnd(this, null); });
                return;
            }
            try
            {
                // Resetting the stop flag keeps a cancel from an earlier share from affecting this
                // upload.
                isUploadStop = false;
                ServiceRegistry.WinBase.ProgressCancel += WinBase_ProgressCancel;
                // A fresh GUID per share keeps object names unique. For example, a temp file
                // "x.pdf" becomes "brasator-cloud-pdfshare/<guid>.pdf".
                string name = Guid.NewGuid().ToString();
                string objectName = $"brasator-cloud-pdfshare/{name}" + Path.GetExtension(tempPathToShare);
                // All three handlers are attached before the upload starts, so no event raised
                // early in the upload is lost.
                AliYunUploadTask task = new AliYunUploadTask("http://oss-cn-beijing.aliyuncs.com", "YOUR_ACCESS_KEY_ID", "YOUR_ACCESS_KEY_SECRET", name, objectName);
                task.ProgressChanged += ShareFileByQrCode_ProgressChanged;
                task.UploadFinished += ShareFileByQrCode_UploadFinished;
                task.UploadError += ShareFileByQrCode_UploadError;
                // Returns once the upload has started; the catch below sees only exceptions thrown
                // while building or starting the task, and later failures arrive through
                // UploadError.
                task.ResumableUploadAsyn("brasator-cloud-cour", objectName, tempPathToShare);
            }
            catch (Exception er)
            {
                // This path shows a message box only and does not call OnProgressError, unlike the
                // matching catch in ShareFileByQrCode1.
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    ShowMessageBox.ShowError(er.ToString(), er);
                });
            }
        }
        /// <summary>
        /// Same flow as geneTempPdfSaveUpload(true). The difference is that the progress animation is given
        /// the toolbar's screen rectangle as its area.
        /// </summary>
        private void ShareFileByQrCode1()
        {
            bool isOK = false;

            //先导出pdf到本地temp文件夹下
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                // The progress area takes X, Width and Height from the toolbar's screen rectangle
                // and fixes Y at 0. The int casts truncate, so a toolbar at (120.6, 900) with size
                // 640.4 x 60 gives (120, 0, 640, 60).
                Rect toolbarScreen = GetToolbarScreen(ServiceRegistry.WinBase.GetWinTeaching());
                double scrRect = ScreenHelper.GetDpiRatio(ServiceRegistry.WinBase.GetWinTeaching());
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle()
                {
                    X = (int)toolbarScreen.X,
                    Y = 0,
                    Width = (int)toolbarScreen.Width,
                    Height = (int)toolbarScreen.Height
                };
                // The second rectangle passed to the animation is empty, with all values zero.
                ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Share, rect, new System.Drawing.Rectangle()));
                try
                {
                    if (ShareCustomFile == null)
                    {
                        #region 强制模式
                        PDFHelper helper = new PDFHelper();
                        helper.ExportToPDF(tempPathToShare);
                        #endregion
                    }
                    else
                        ShareCustomFile(tempPathToShare);
                    ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.Share_OK));
                    isOK = true;
                }
                catch (Exception er)
                {
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(er));
                        ShowMessageBox.ShowError(er.ToString(), er);
                    });
                }
            });
            if (!isOK)
                return;
            try
            {
                isUploadStop = false;
                ServiceRegistry.WinBase.ProgressCancel += WinBase_ProgressCancel;
                string name = Guid.NewGuid().ToString();
                string objectName = $"brasator-cloud-pdfshare/{name}" + Path.GetExtension(tempPathToShare);
                AliYunUploadTask task = new AliYunUploadTask("http://oss-cn-beijing.aliyuncs.com", "YOUR_ACCESS_KEY_ID", "YOUR_ACCESS_KEY_SECRET", name, objectName);
                task.ProgressChanged += ShareFileByQrCode_ProgressChanged;
                task.UploadFinished += ShareFileByQrCode_UploadFinished;
                task.UploadError += ShareFileByQrCode_UploadError;
                task.ResumableUploadAsyn("brasator-cloud-cour", objectName, tempPathToShare);
            }
            catch (Exception er)
            {
                // Unlike geneTempPdfSaveUpload, a failure to start the upload also marks the
                // progress animation as failed.
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(er));
                    ShowMessageBox.ShowError(er.ToString(), er);
                });
            }
        }
        #endregion

        #region 板书设计

        /// <summary>
        /// Open popups are closed first. ShowDialog then blocks until one of the two handlers below
        /// closes the editor.
        /// </summary>
        private void AddExternalFormulaExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();

            MathFormulaWin win = new MathFormulaWin(ServiceRegistry.DesignerPage.IsColorDepth);
            win.Owner = ServiceRegistry.WinBase;

            win.Canceled += EditorWindow_Canceled;
            win.ImportFormulaToApp += EditorWindow_ImportFormulaToApp;

            win.ShowDialog();
        }

        /// <summary>
        /// Width and height go to DesignerPage unchanged; compare the chemistry import, which
        /// halves them.
        /// </summary>
        private void EditorWindow_ImportFormulaToApp(object sender, string document, Brush formulaColor, double width, double height)
        {
            DesignerPage designViewModel = ServiceRegistry.DesignerPage;
            designViewModel.AddExternalFormula(document, formulaColor, width, height);
            (sender as MathFormulaWin).Close();
        }

        private void EditorWindow_Canceled(object sender, EventArgs e)
        {
            (sender as MathFormulaWin).Close();
        }

        /// <summary>
        /// Starts in formula mode, and switches to chemical-equation mode only when the app started
        /// in student mode.
        /// </summary>
        private void AddExternalChemistryExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            EditorMode mode = EditorMode.FormulaEditor;

            if (StartupManager.Instance.Mode == AppStartupMode.Student)
            {
                mode = EditorMode.ChemicalEquationEditor;
            }
            ChemistryEditorWindow win = new ChemistryEditorWindow(mode, ServiceRegistry.DesignerPage.IsColorDepth);
            win.Owner = ServiceRegistry.WinBase;

            win.Canceled += ChemistryWindow_Canceled;
            win.ImportFormulaToApp += ChemistryWindow_ImportFormulaToApp;

            win.ShowDialog();
        }

        /// <summary>
        /// Halves the size reported by the editor before inserting, so 300 x 80 is inserted as 150
        /// x 40.
        /// </summary>
        private void ChemistryWindow_ImportFormulaToApp(object sender, string document, Brush formulaColor, double width, double height)
        {
            DesignerPage designViewModel = ServiceRegistry.DesignerPage;
            designViewModel.AddExternalChemistry(document, formulaColor, width / 2, height / 2);
            (sender as ChemistryEditorWindow).Close();
        }

        /// <summary>
        /// Closing the editor ends the ShowDialog call in AddExternalChemistryExecuted without
        /// importing anything.
        /// </summary>
        private void ChemistryWindow_Canceled(object sender, EventArgs e)
        {
            (sender as ChemistryEditorWindow).Close();
        }
        #endregion
    }

}
