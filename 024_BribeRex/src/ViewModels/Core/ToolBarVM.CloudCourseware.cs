/*
 * Opens courseware through the cloud courseware window, handles cloud login and subject changes,
 * creates courseware from a theme, and uploads courseware together with a PDF preview to cloud
 * storage. CheckLogin shows a modal login window only when CloudCenter reports no login; opening
 * and the main upload call it first, but the evaluation upload does not. Opening goes through the
 * static OpenCLoudCourseware, which builds a fresh ToolBarVM, shows the window and returns an
 * SWCloudFile whose StrID chooses between cloud import and local import. Both uploads share the
 * fields tempPathToUpload and fileName. Each upload exports and starts sending the PDF first, then
 * exports the pages to the temp .xbdx file and sends the courseware from the exporter's
 * ProgressEnd callback.
 */
#region Using Directives
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Cloud;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Entity;
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Document;
using TalmeRen.Entity.Pages;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FileExplorer;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.WritingPaper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.FormulaEditor;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Media;
using TalmeRen.Ink;
using TalmeRen.Extension;
using System.Windows.Shapes;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.UI.BrasatorCloud;

using System.IO;
using TalmeRen.SmallTools;


using HtmlAgilityPack; 


using System.Windows.Threading;
using TalmeRen.ExRichTextBox;
using System.Drawing.Printing;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;
#endregion
namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 工具栏视图模型
    /// </summary>
    public partial class ToolBarVM : NotificationObject
    {
        #region 导入、导出、分享、授课 处理逻辑

        /// <summary>
        /// 注册登录窗口实例
        /// </summary>
        RegisterLoginWindow regLoginWin { get; set; }
        /// <summary>
        /// 打开云课件
        /// </summary>
        private void OpenCLoudCoursewareExecuted()
        {
            // Login is checked here and again inside the static OpenCLoudCourseware; the second
            // check passes without a prompt once this one has succeeded.
            if (!CheckLogin())
            {
                return;
            }
            try
            {
                // The static overload is used, so the courseware window and its event handlers are
                // bound to a new ToolBarVM instance, not to this one.
                SWCloudFile swCloudFile = OpenCLoudCourseware();
                if (swCloudFile != null)
                {
                    string extension = System.IO.Path.GetExtension(swCloudFile.StrXBDPath).ToLower();
                    // A non-empty StrID marks a file picked from the cloud list, which is imported
                    // with its ID and file code. A file picked through the local-open callback
                    // carries only StrXBDPath, so it takes the else branch.
                    if (!string.IsNullOrEmpty(swCloudFile.StrID))
                    {
                        // ProgressStarted, ProgressEnd and ProgressError all route to this view
                        // model's shared progress handlers, so the import reports through the same
                        // UI as other imports.
                        XBDHelper xbdHelper = new XBDHelper();
                        xbdHelper.ProgressStarted += ImportHelper_ProgressStarted;
                        xbdHelper.ProgressEnd += ImportHelper_ProgressEnd;
                        xbdHelper.ProgressError += Helper_ProgressError;
                        xbdHelper.Import(swCloudFile.StrXBDPath, swCloudFile.StrID, swCloudFile.StrFileCode, true);
                        // When the import finishes, the document takes the cloud ID and a title
                        // cut from the courseware name.
                        xbdHelper.ProgressEnd += (sender, e) =>
                        {
                            string coursewarename = swCloudFile.StrCoursewareName;
                            // The title is the name with its last five characters removed. For
                            // example, "Lesson.xbdx" (11 characters) gives "Lesson". The check
                            // matches ".xbdx" anywhere in the name, case-insensitively, but the
                            // cut always drops the final five characters.
                            if (coursewarename.Length > 4 && coursewarename.ToLower().IndexOf(".xbdx") > -1)
                            {
                                ServiceRegistry.SwDocument.StrTitle = coursewarename.Substring(0, coursewarename.Length - 5);
                                ServiceRegistry.SwDocument.StrID = swCloudFile.StrID;
                            }
                        } ;
                    }
                    else
                    {
                        // Local files are passed on by path to the document view model's toolbar,
                        // which handles non-cloud imports.
                        ServiceRegistry.DocumentVM.ToolBarVM.ImportTeachingDocument(swCloudFile.StrXBDPath);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure in opening or importing is shown as an error box; nothing is
                // rethrown.
                ShowMessageBox.ShowError(ex.Message.ToString(), ex);
            }

        }
         
        /// <summary>
        /// 检查登录状态
        /// </summary>
        public bool CheckLogin()
        {
            // A false LoginStatus leads to the interactive login; any other value returns true at
            // once without contacting the cloud.
            if (CloudCenter.Instance.LoginStatus == false)
            {
                return LoginCloud();
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 开机快速检查登录状态
        /// </summary>
        /// <returns></returns>
        private bool EntranceCheckLogin()
        {
            // Reads the status only and never shows the login window, so startup can test for a
            // session without prompting.
            return CloudCenter.Instance.LoginStatus;
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <returns></returns>
        bool LoginCloud()
        {
            try
            {
                // At most one login window is kept: a leftover instance is closed and dropped
                // before a new one is built.
                if (regLoginWin != null)
                {
                    regLoginWin.Close();
                    regLoginWin = null;
                }
                regLoginWin = new RegisterLoginWindow();
                regLoginWin.Owner = ServiceRegistry.WinBase.GetWinTeaching();
                regLoginWin.ShowInTaskbar = false;
                // ShowDialog blocks until the window closes, and only a true result counts as a
                // successful login.
                bool? dialogResult = regLoginWin.ShowDialog();
                if (dialogResult == true)
                {
                    // After a successful login the user's grade list is fetched before true is
                    // returned.
                    CloudCenter.Instance.GetUserGradeList();
                    return true;
                }
            }
            catch (Exception)
            {
                // Any exception while building or showing the window ends the attempt, and the
                // method then returns false.
                regLoginWin.Close();
                GC.Collect();
                GC.Collect();
            }
            return false;
        }

        /// <summary>
        /// Shows the courseware window modally and returns the chosen file. It returns null when
        /// the window is cancelled and no local file was picked through the callback.
        /// </summary>
        private SWCloudFile OpenCloudCourseware(bool isOpenTheme = false)
        {
            SWCloudFile swCloudFile = null;
            bool isSaved = true;

            // Only teaching mode passes the real save state to the window; in other modes it is
            // told the document is saved.
            if (StartupManager.Instance.Mode == AppStartupMode.Teaching)
            {
                isSaved = ServiceRegistry.SwDocument.IsSaved;
            }

            WinCloudCourseware win = new WinCloudCourseware();
            win.IsSaved = isSaved;
            win.Owner = ServiceRegistry.WinBase.GetWinTeaching();
            win.ShowInTaskbar = false;
            win.AppStartupMode = StartupManager.Instance.Mode;
            win.OpenTheme = isOpenTheme;
            win.CurrentDocumentId = ServiceRegistry.SwDocument.DocumentID;
            // Lets the window save the open courseware by running the .xbdx export command.
            win.SaveCurrentCourse = () => { ExportXBDExecuted(); };
            // The teaching flag is pushed through the window's callback only if the window has
            // already set one.
            if (win.IsTeachingCallback != null)
            {
                win.IsTeachingCallback(StartupManager.Instance.IsTeaching);
            }
            win.NewFileByTheme += WinCloudCourseware_NewFileByTheme;
            if (StartupManager.Instance.IsTeaching)
            {
                // In teaching mode, picking a local file only records its path in the captured
                // swCloudFile, with no StrID. If the window then returns a non-true result, this
                // captured value is what the method returns, and the caller treats it as a local
                // import.
                win.OpenLocalCourseware = () =>
                {
                    FileExploreWnd wnd = new FileExploreWnd(SWFileType.CouresewareFile, StartupManager.Instance.IsTeaching);
                    wnd.Owner = ServiceRegistry.WinBase.GetWinTeaching();
                    wnd.BlIsMultiSelect = false;
                    bool? dlgResult = wnd.ShowDialog();
                    if (dlgResult == true)
                    {
                        // Multi-select is off, so only the first chosen entry is used.
                        string path = wnd.ArrayChosedFiles[0];
                        if (!string.IsNullOrEmpty(path))
                        {
                            swCloudFile = new SWCloudFile();
                            swCloudFile.StrXBDPath = path;
                            return true;
                        }
                    }
                    return false;
                };
            }
            else
            {
                // Outside teaching mode, a local pick is opened or imported straight away by
                // WinCloudOpenLocalFileOnPrepare.
                win.OpenLocalCourseware = WinCloudOpenLocalFileOnPrepare;
            }
            // When the window deletes a cloud file matching the open document's ID, compared
            // trimmed and case-insensitively, the document's ID and file code are cleared. The
            // next upload then generates a fresh file code.
            win.DeleteFile += (object sender, EventArgs e) =>
            {
                string strFieldCode = (e as CommonEventArgs).Args.ToString();
                if ((ServiceRegistry.SwDocument.StrID ?? "").ToLower().Trim() == (strFieldCode ?? "").ToLower().Trim())
                {
                    ServiceRegistry.SwDocument.StrID = string.Empty;
                    ServiceRegistry.SwDocument.StrFileCode = string.Empty;
                }
            };
            // Both the prepare and the teaching toolbar handlers run on each subject change, in
            // this order.
            win.ChangeCurrentSubject += ChangedSubjectForPrepareHandle;
            win.ChangeCurrentSubject += ChangedSubjectForTeachingHandle;
            // A true dialog result replaces any locally picked file with the window's cloud
            // selection and its downloaded .xbdx path.
            if (win.ShowDialog() == true)
            {
                swCloudFile = win.GetCloudFile();
                swCloudFile.StrXBDPath = win.GetXBDPath();
            }
            return swCloudFile;
        }

        /// <summary>
        /// 授课opening
        /// </summary>
        /// <returns></returns>
        private bool WinCloudOpenLocalFileOnPrepare()
        {
            // Returns true once a non-empty path is chosen, whatever happens to the file
            // afterwards. Returns false if the picker is cancelled or returns an empty path.
            FileExploreWnd wnd = new FileExploreWnd(SWFileType.CouresewareFile, StartupManager.Instance.IsTeaching);
            wnd.Owner = ServiceRegistry.WinBase.GetWinTeaching();
            wnd.BlIsMultiSelect = false;
            bool? dlgResult = wnd.ShowDialog();
            if (dlgResult == true)
            {
                string path = wnd.ArrayChosedFiles[0];
                if (!string.IsNullOrEmpty(path))
                {
                    string extension = IOHelper.Instance.GetExtension(path);
                    // A path whose extension contains "XBDX", in any case, is opened as a
                    // document. Every other extension is imported into pages of the current
                    // document.
                    if (extension.ToUpper().Contains(SWFileType.XBDX.ToString()))
                    {
                        OpenDocument(path);
                    }
                    else
                    {
                        // CanNotImportDocExecuted runs before the type checks. The checks use
                        // Contains, so ".pptx" already matches "ppt", ".docx" matches "doc" and
                        // ".xlsx" matches "xls".
                        CanNotImportDocExecuted();
                        if (extension.Contains("ppt") || extension.Contains("pptx"))
                        {
                            PPTHelper.ImportPPTToPage(path);
                        }
                        else if (extension.Contains("doc") || extension.Contains("docx"))
                        {
                            WordHelper.ImportWordFileToPage(path);
                        }
                        else if (extension.Contains("xls") || extension.Contains("xlsx"))
                        {
                            ExcelHelper excelHelper = new ExcelHelper();
                            excelHelper.ImportExcel(path);
                        }
                        else if (extension.Contains("pdf"))
                        {
                            PDFHelper pdfHelper = new PDFHelper();
                            pdfHelper.ImportPdf(path);
                        }
                        // The document is marked unsaved even when the extension matches none of
                        // the import branches.
                        ServiceRegistry.SwDocument.IsSaved = false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Marks the prepare toolbar entries to show for the new subject, then rebuilds that
        /// toolbar. Only entries whose StrSubjectName is not "" are touched; null names still pass
        /// the filter.
        /// </summary>
        private void ChangedSubjectForPrepareHandle(string subjectName, List<int> lstPrepareTool, List<int> lstTeachingTool)
        {
            if (ServiceRegistry.WinBase == null || ServiceRegistry.DocumentVM == null)
            {
                return;
            }
            if (ServiceRegistry.DocumentVM.ToolBarVM.PrepareCustomizedToolBar != null)
            {
                foreach (var item in ServiceRegistry.DocumentVM.ToolBarVM.DicPrepareToolBar.Where(a => a.Value.StrSubjectName != ""))
                {
                    // Custom is set to whether the entry's Id is in lstPrepareTool. Entries not in
                    // the list are switched off, not left unchanged.
                    if (lstPrepareTool.Contains(item.Value.Id))
                    {
                        item.Value.Custom = true;
                    }
                    else
                    {
                        item.Value.Custom = false;
                    }
                }
                // The rebuild delegate is called with null only when it is set; without it the
                // flags change but the toolbar is not redrawn.
                ServiceRegistry.DocumentVM.ToolBarVM.PrepareCustomizedToolBar(null);
            }
        }

        /// <summary>
        /// Same as the prepare handler, but applied to DicTeachingToolBar with lstTeachingTool and
        /// rebuilt through CustomizedToolBar.
        /// </summary>
        private void ChangedSubjectForTeachingHandle(string subjectName, List<int> lstPrepareTool, List<int> lstTeachingTool)
        {
            if (ServiceRegistry.WinBase == null || ServiceRegistry.DocumentVM == null)
            {
                return;
            }
            if (ServiceRegistry.DocumentVM.ToolBarVM.CustomizedToolBar != null)
            {
                foreach (var item in ServiceRegistry.DocumentVM.ToolBarVM.DicTeachingToolBar.Where(a => a.Value.StrSubjectName != ""))
                {
                    if (lstTeachingTool.Contains(item.Value.Id))
                    {
                        item.Value.Custom = true;
                    }
                    else
                    {
                        item.Value.Custom = false;
                    }
                }
                ServiceRegistry.DocumentVM.ToolBarVM.CustomizedToolBar(null);
            }
        }

        /// <summary>
        /// 主窗口继续调用该方法，打开我的课件窗口
        /// </summary>
        /// <returns></returns>
        public static SWCloudFile OpenCLoudCourseware()
        {
            // A new instance is created on each call, so it can be used without an existing
            // toolbar view model.
            ToolBarVM toolBarVM = new ToolBarVM();
            if (!toolBarVM.CheckLogin())
            {
                return null;
            }
            else
            {
                return toolBarVM.OpenCloudCourseware();
            }
        }

        /// <summary>
        /// 开机快速调用该方法，打开我的课件窗口
        /// </summary>
        /// <returns></returns>
        public static bool EntranceOpenCLoudCourseware()
        {
            // Reports the current login status without prompting.
            ToolBarVM toolBarVM = new ToolBarVM();
            return toolBarVM.EntranceCheckLogin();
        }

        private void WinCloudCourseware_NewFile(object sender, System.EventArgs e)
        {
            // Runs the create-document command.
            CreateDocumentCommand.Execute();
        }

        /// <summary>
        /// 根据课件模板新建课件的响应方法
        /// </summary>
        /// <param name="tempFilePath"></param>
        /// <param name="coursewareTile"></param>
        private void WinCloudCourseware_NewFileByTheme(string tempFilePath, string coursewareTile)
        {
            try
            {

                // A null template path means a blank courseware. Both the default background and
                // the designer page are set to opaque white before the document is created. It is
                // then titled and marked saved, so closing it without edits does not prompt.
                if (tempFilePath == null)
                {
                    ServiceRegistry.DefaultBackground.SwBackgroundType = SWBackgroundType.Color;
                    ServiceRegistry.DefaultBackground.StrSourceOrKey = "#FFFFFFFF";
                    ServiceRegistry.DesignerPage.SetBackgroundByColor("#FFFFFFFF");
                    CreateDocument();
                    ServiceRegistry.SwDocument.StrTitle = coursewareTile;
                    ServiceRegistry.SwDocument.IsSaved = true;
                    return;
                }
                XBDHelper xbdHelper = new XBDHelper();
                xbdHelper.ProgressStarted += ImportHelper_ProgressStarted;
                xbdHelper.ProgressEnd += ImportHelper_ProgressEnd;
                xbdHelper.ProgressError += Helper_ProgressError;
                // Creation from a theme goes through the exporter's progress events; the title is
                // applied only when ProgressEnd fires.
                xbdHelper.CreateByTheme(tempFilePath);
                xbdHelper.ProgressEnd += (sender, e) =>
                {
                    //课件title
                    ServiceRegistry.SwDocument.StrTitle = coursewareTile;
                };

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message.ToString(), ex);
            }
        }

        /// <summary>
        /// 上传课件到云端 -- 需要重命名
        /// </summary>
        public void UploadFileToCloud_Rename()
        {
            // The rename dialog is prefilled with TimeHelper's theme title name.
            TextInputMessageBox renameWin = new TextInputMessageBox(TimeHelper.Instance.ThemeTitleName, "UploadFileToCloud");
            renameWin.Owner = ServiceRegistry.WinBase.GetWinTeaching();

            // A cancelled or null dialog result uploads nothing.
            if (renameWin.ShowDialog().GetValueOrDefault())
            {
                var swDoc = ServiceRegistry.WinBase.GetDocument();
                // The typed name becomes the document title and is also passed as the file name,
                // so ".xbdx" is appended only if it has no extension.
                swDoc.StrTitle = renameWin.VievModelContext.FileName;
                UploadFileWithPDFToCloud(swDoc, renameWin.VievModelContext.FileName);
            }
        }

        /// <summary>
        /// 上传课件到云端 -- 备课,默认保存当前课件名称
        /// </summary>
        public void UploadFileToCloud()
        {
            // With no file name given, the upload name comes from the document title, or from the
            // temp file name if the title is empty.
            UploadFileWithPDFToCloud(ServiceRegistry.WinBase.GetDocument());
        }

        /// <summary>
        /// 上传课件到云端 --  同步上传PDF
        /// </summary>
        /// <param name="paramFileName">保存文件名称</param>
        /// <param name="uploadType">上传动画类型</param>
        public void UploadFileWithPDFToCloud(SWDocument swDoc, string paramFileName = "", AnimationType uploadType = AnimationType.UploadFileWindow)
        {
            try
            {
                // A failed or cancelled login stops the upload before any progress UI or temp file
                // is created.
                if (!CheckLogin())
                {
                    return;
                }
                // Titles longer than 95 characters are refused, so a 95-character title plus
                // ".xbdx" stays within 100 characters.
                if (!string.IsNullOrEmpty(swDoc.StrTitle) && swDoc.StrTitle.Length > 95)
                {
                    ShowMessageBox.Show("课件名称不能超过100个字符!", "系统提示", ExMessageBoxButton.OK, ExMessageBoxImage.Warning);
                    return;
                }
                // The temp .xbdx path is kept in a field and read later from the export and upload
                // callbacks.
                tempPathToUpload = IOHelper.Instance.CreateTempFileName(GlobalVariables.SWAppPath.TempFilesPath, ".xbdx");
                // A new file code is generated whenever either the code or the ID is missing. For
                // example, a document never uploaded gets "brasator-cloud-xbdx/" plus a new GUID
                // plus ".xbdx".
                if (string.IsNullOrEmpty(swDoc.StrFileCode) || string.IsNullOrEmpty(swDoc.StrID))
                {
                    swDoc.StrFileCode = "brasator-cloud-xbdx/" + Guid.NewGuid().ToString() + System.IO.Path.GetExtension(tempPathToUpload);

                }

                // fileName is a field read by the ProgressEnd callback, so it holds the value set
                // by the most recent upload at the time the export ends.
                fileName = string.Empty;
                if (!string.IsNullOrWhiteSpace(paramFileName))
                {
                    // An explicit name without an extension gets ".xbdx": "Unit1" becomes
                    // "Unit1.xbdx", while "Unit1.xbdx" is kept as it is.
                    if (string.IsNullOrWhiteSpace(System.IO.Path.GetExtension(paramFileName)))
                    {
                        fileName = paramFileName + ".xbdx";
                    }
                    else
                    {
                        fileName = paramFileName;
                    }
                }
                else if (string.IsNullOrEmpty(swDoc.StrTitle))
                {
                    // With no name and no title, the random base name of the temp file is used, so
                    // the upload still has a unique name.
                    fileName = IOHelper.Instance.GetFileNameWithoutExtension(tempPathToUpload) + ".xbdx";
                }
                else
                {
                    fileName = swDoc.StrTitle + ".xbdx";
                }

                // The progress animation starts before the PDF export, so the export and both
                // uploads run under one progress display.
                ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(uploadType));


                // The share key is the file code with the folder prefix, every slash and ".xbdx"
                // removed, e.g. "brasator-cloud-xbdx/ab12.xbdx" gives "ab12"; the PDF preview is
                // named after it so the lesson and its preview share one key.
                string shareFilePath = swDoc.StrFileCode.Replace("brasator-cloud-xbdx", "").Replace("/", "").Replace(".xbdx", "");
                string strPDFFilePath = System.IO.Path.Combine(GlobalVariables.SWAppPath.TempFilesPath, shareFilePath + ".pdf");
                // Any PDF left from an earlier upload with the same key is deleted so the export
                // writes a fresh file.
                if (File.Exists(strPDFFilePath))
                {
                    File.Delete(strPDFFilePath);
                }
                PDFHelper pdfHelper = new PDFHelper();
                pdfHelper.ExportToPDF(strPDFFilePath);

                // The cancel handler is subscribed on each upload call.
                ServiceRegistry.WinBase.ProgressCancel += WinBase_ProgressCancel;
                string strObjectNamePDF = "brasator-cloud-pdfshare/" + shareFilePath + System.IO.Path.GetExtension(strPDFFilePath);
                AliYunUploadTask pdfTask = new AliYunUploadTask("http://oss-cn-beijing.aliyuncs.com", "YOUR_OSS_ACCESS_KEY_ID", "YOUR_OSS_ACCESS_KEY_SECRET", shareFilePath, strObjectNamePDF);
                pdfTask.ProgressChanged += ShareFileByQrCode_ProgressChanged;
                pdfTask.UploadError += ShareFileByQrCode_UploadError;
                // The PDF goes to object "brasator-cloud-pdfshare/<key>.pdf". Its progress and
                // errors feed the QR-code share handlers. It is started before the courseware
                // export below.
                pdfTask.ResumableUploadAsyn("brasator-cloud-cour", strObjectNamePDF, strPDFFilePath);

                XBDHelper xbdHelper = new XBDHelper();
                // The courseware is uploaded only after the export to the temp path has finished.
                // It uses the document's ID and file code as they are when the export ends.
                xbdHelper.ProgressEnd += (sender, e) =>
                {
                    Upload(fileName, swDoc.StrID, swDoc.StrFileCode, swDoc);
                };
                xbdHelper.ProgressError += (sender, e) =>
                {
                    ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(e.Error));
                };
                List<SWPage> lstSwPage = new List<SWPage>();
                // Pages are collected in the order of the page controller's list, so the export
                // keeps the on-screen page order.
                ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.ToList().ForEach(p => { lstSwPage.Add(p.SwPage); });
                // The pages are passed as JSON together with their count, and written to the temp
                // .xbdx path.
                xbdHelper.Export(swDoc, JsonHelper.ToJson(lstSwPage), lstSwPage.Count, tempPathToUpload);
            }
            catch (Exception ex)
            {
                // Exceptions go to the progress error handler instead of a message box, so the
                // progress display receives the failure.
                ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(ex));
            }
        }

        /// <summary>
        /// 上传课件至环境评估系统
        /// </summary>
        /// <param name="paramFileName">保存文件名称</param>
        /// <param name="uploadType">上传动画类型</param>
        public void UploadFilesForEvaluation(SWDocument swDoc, string paramFileName = "", AnimationType uploadType = AnimationType.UploadFileWindow)
        {
            try
            {
                // Same 95-character title limit as the cloud upload. No login check is made on
                // this path.
                if (!string.IsNullOrEmpty(swDoc.StrTitle) && swDoc.StrTitle.Length > 95)
                {
                    ShowMessageBox.Show("课件名称不能超过100个字符!", "系统提示", ExMessageBoxButton.OK, ExMessageBoxImage.Warning);
                    return;
                }
                tempPathToUpload = IOHelper.Instance.CreateTempFileName(GlobalVariables.SWAppPath.TempFilesPath, ".xbdx");

                // The evaluation upload keeps its own file code in StrFileCode_brasator_cloud_sys,
                // with a "courseware/" prefix, and leaves StrFileCode untouched. A new code is
                // made if it or StrID is empty.
                if (string.IsNullOrEmpty(swDoc.StrFileCode_brasator_cloud_sys) || string.IsNullOrEmpty(swDoc.StrID))
                {
                    swDoc.StrFileCode_brasator_cloud_sys = "courseware/" + Guid.NewGuid().ToString() + System.IO.Path.GetExtension(tempPathToUpload);

                }

                fileName = string.Empty;
                if (!string.IsNullOrWhiteSpace(paramFileName))
                {
                    if (string.IsNullOrWhiteSpace(System.IO.Path.GetExtension(paramFileName)))
                    {
                        fileName = paramFileName + ".xbdx";
                    }
                    else
                    {
                        fileName = paramFileName;
                    }
                }
                else if (string.IsNullOrEmpty(swDoc.StrTitle))
                {
                    fileName = IOHelper.Instance.GetFileNameWithoutExtension(tempPathToUpload) + ".xbdx";
                }
                else
                {
                    fileName = swDoc.StrTitle + ".xbdx";
                }

                // Starts the common export animation and immediately switches it into the upload
                // phase.
                ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.CommonExportAni));
                ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.UpLoad));


                // The key is the code without "courseware/" and ".xbdx", so "courseware/ab12.xbdx"
                // gives "ab12". The PDF then lands at "courseware/ab12.pdf", beside the courseware
                // object.
                string shareFilePath = swDoc.StrFileCode_brasator_cloud_sys.Replace("courseware/", "").Replace(".xbdx", "");
                string strPDFFilePath = System.IO.Path.Combine(GlobalVariables.SWAppPath.TempFilesPath, shareFilePath + ".pdf");
                if (File.Exists(strPDFFilePath))
                {
                    File.Delete(strPDFFilePath);
                }
                PDFHelper pdfHelper = new PDFHelper();
                pdfHelper.ExportToPDF(strPDFFilePath);
                ServiceRegistry.WinBase.ProgressCancel += WinBase_ProgressCancel;
                string strObjectNamePDF = "courseware/" + shareFilePath + System.IO.Path.GetExtension(strPDFFilePath);
                AliYunUploadTask pdfTask = new AliYunUploadTask("http://oss-cn-beijing.aliyuncs.com", "YOUR_OSS_ACCESS_KEY_ID", "YOUR_OSS_ACCESS_KEY_SECRET", shareFilePath, strObjectNamePDF);
                pdfTask.ProgressChanged += ShareFileByQrCode_ProgressChanged;
                pdfTask.UploadError += ShareFileByQrCode_UploadError;
                // Unlike the main upload, the PDF goes to the "brasator-cloud-image" bucket.
                pdfTask.ResumableUploadAsyn("brasator-cloud-image", strObjectNamePDF, strPDFFilePath);
                // The preview URL is stored as soon as the PDF upload starts. It is built from the
                // cloud base URL plus "/" plus the object name.
                UploadFilesForEvaluationInfo["previewPath"] = CloudCenter.Instance.StrAliyunUrl + @"/" + strObjectNamePDF;

                XBDHelper xbdHelper = new XBDHelper();
                xbdHelper.ProgressEnd += (sender, e) =>
                {
                    try
                    {
                        // The courseware upload is created only once the export has written the
                        // temp file; it reuses the same object name as the file code.
                        AliYunUploadTask aliYunTask = new AliYunUploadTask("http://oss-cn-beijing.aliyuncs.com", "YOUR_OSS_ACCESS_KEY_ID", "YOUR_OSS_ACCESS_KEY_SECRET", Guid.NewGuid().ToString(), swDoc.StrFileCode_brasator_cloud_sys);
                        aliYunTask.UploadFinished += UploadFilesForEvaluationUploadFinished;
                        aliYunTask.UploadError += UploadFilesForEvaluationUploadError;
                        string strXBDSavePath = swDoc.StrFileCode_brasator_cloud_sys;
                        // The courseware object goes to the "brasator-cloud-sys" bucket, and
                        // completion and errors go to the evaluation handlers.
                        aliYunTask.ResumableUploadAsyn("brasator-cloud-sys", strXBDSavePath, tempPathToUpload);
                        FileInfo file = new FileInfo(tempPathToUpload);
                        UploadFilesForEvaluationInfo["coursewareName"] = swDoc.StrTitle;
                        // fileId is the code without the folder prefix, for example "ab12.xbdx";
                        // filePath keeps the full "courseware/ab12.xbdx".
                        UploadFilesForEvaluationInfo["fileId"] = swDoc.StrFileCode_brasator_cloud_sys.Replace("courseware/", "");
                        UploadFilesForEvaluationInfo["fileName"] = fileName;
                        UploadFilesForEvaluationInfo["filePath"] = swDoc.StrFileCode_brasator_cloud_sys;
                        // The upload-finished animation is posted through the application
                        // dispatcher right after the upload has been started. The actual
                        // completion goes to UploadFilesForEvaluationUploadFinished.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.UpLoadFinished));
                            }));
                    }
                    catch (Exception ex)
                    {
                        // Failures inside the export callback are caught here, because the outer
                        // try has already returned by then.
                        ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(ex));
                    }
                };
                xbdHelper.ProgressError += (sender, e) =>
                {
                    ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(e.Error));
                };
                List<SWPage> lstSwPage = new List<SWPage>();
                ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.ToList().ForEach(p => { lstSwPage.Add(p.SwPage); });
                // The export serializes the pages in display order, as in the cloud upload, into
                // the shared temp path.
                xbdHelper.Export(swDoc, JsonHelper.ToJson(lstSwPage), lstSwPage.Count, tempPathToUpload);
            }
            catch (Exception ex)
            {
                ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(ex));
            }
        }

        private void UploadFilesForEvaluationUploadError(object sender, TransmissionEventArgs e)
        {
            // The upload's error text is wrapped in a new Exception so it goes through the same
            // progress error path as other failures.
            ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(new Exception(e.ErrorMsg)));
        }
        #endregion
    }
}
