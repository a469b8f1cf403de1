/*
 * Implements the toolbar commands for screen capture, document and media import, launching saved
 * shortcuts, and adding curtains, tables, mind maps, shapes and math functions to the current
 * page. The three capture commands open a hidden capture window whose image event sends the saved
 * image path into the same file import used elsewhere. Office imports go into a first-in-first-out
 * queue held in two parallel lists, so only one conversion runs at a time on a worker thread. Each
 * converted page image is added as a page through the UI dispatcher. Most commands close open
 * popups first, and the import commands mark the document as unsaved.
 */
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.UI.Capture;
using BribeRex.UI.MainWindows;
using BribeRex.UI.BrasatorHelp;
using TalmeRen.Animation;
using TalmeRen.Cloud;
using TalmeRen.Common;
using TalmeRen.Enumerates;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Entity.ToolBar;
using TalmeRen.ExMessageBox;
using TalmeRen.Extension.Entity.MathFunction;
using TalmeRen.FileExplorer;
using TalmeRen.FlashPlayer;
using TalmeRen.Office;
using TalmeRen.PDF;
using TalmeRen.Snap;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using BrasatorLog;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
using ColorPicker = System.Windows.Forms.ColorDialog;
using Cursors = System.Windows.Input.Cursors;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.ViewModels.Core
{
    public partial class ToolBarVM : NotificationObject
    {
        private void SnapCustomExecuted()
        {
            // Custom-region capture. Unlike the other two capture modes, it also hides the desktop
            // when the capture setting is off, and it gives the capture window an owner.
            ServiceRegistry.Get<ElementManager>().Get<WinBase>().CloseAllPopup();
            if (GetCaptureSetting())
            {
                ServiceRegistry.WinBase.ShowDesktop();
            }
            else
            {
                ServiceRegistry.WinBase.CloseDesktop();
            }
            // The 500 ms pause runs on a worker thread, so the UI thread stays free to close
            // popups and switch the desktop before the capture window is created. The window must
            // then be built back on the dispatcher because it is a WPF object.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);
                ServiceRegistry.WinBase.Dispatcher.Invoke(new Action(() =>
                {
                    var wnd = new TalmeRen.Snap.SnapWindow()
                    {
                        Visibility = System.Windows.Visibility.Hidden,
                        Owner = winCapture
                    };
                    ServiceRegistry.WinBase?.Activate();
                    // Removing the handler before adding it leaves exactly one subscription, so a
                    // single capture triggers only one import.
                    wnd.GetImageEvent -= WinSnap_GetImageEvent;
                    wnd.GetImageEvent += WinSnap_GetImageEvent;
                    wnd.capture_Custom();
                }));
            });
        }

        private void SnapWinExecuted()
        {
            // Window-title capture. The desktop is shown only when the capture setting is on, and
            // nothing is hidden otherwise.
            ServiceRegistry.Get<ElementManager>().Get<WinBase>().CloseAllPopup();
            if (GetCaptureSetting())
            {
                ServiceRegistry.WinBase.ShowDesktop();
            }
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);
                ServiceRegistry.WinBase.Dispatcher.Invoke(new Action(() =>
                {
                    var wnd = new TalmeRen.Snap.SnapWindow()
                    {
                        Visibility = System.Windows.Visibility.Hidden
                    };
                    wnd.GetImageEvent -= WinSnap_GetImageEvent;
                    wnd.GetImageEvent += WinSnap_GetImageEvent;
                    wnd.capture_WinTitle();
                }));
            });
        }

        private void SnapAllExecuted()
        {
            // Full-screen capture. It follows the same delay-then-dispatch sequence as the other
            // two capture modes.
            ServiceRegistry.WinBase.CloseAllPopup();
            if (GetCaptureSetting())
            {
                ServiceRegistry.WinBase.ShowDesktop();
            }

            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);
                ServiceRegistry.WinBase.Dispatcher.Invoke(new Action(() =>
                {
                    var wnd = new TalmeRen.Snap.SnapWindow()
                    {
                        Visibility = System.Windows.Visibility.Hidden
                    };
                    wnd.GetImageEvent -= WinSnap_GetImageEvent;
                    wnd.GetImageEvent += WinSnap_GetImageEvent;
                    wnd.capture_All();
                }));
            });
        }

        /// <summary>
        /// 截屏
        /// </summary>
        /// <param name="path"></param>
        private void WinSnap_GetImageEvent(string path)
        {
            // Runs when any capture window delivers its image file. It restores the main window's
            // desktop and taskbar state, imports the image like a chosen file, and then returns
            // the designer to the selector tool.
            ServiceRegistry.WinBase.SnapCloseDesktop();
            ServiceRegistry.WinBase.ShowInTaskbar = true;
            ImportFileHelper.ImportFiles(new string[] { path });
            DesignerMode.ExecuteSelector();

        }

        private void ImportPDFExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            var pdfHelper = new PDFHelper();
            pdfHelper.ImportToPage();
            // The page now holds imported content, so the document is flagged unsaved. The same
            // step ends the PPT, Word and Excel imports below.
            ServiceRegistry.SwDocument.IsSaved = false;
        }

        private void ImportPPTExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            BribeRex.Common.Helpers.PPTHelper.ImportToPage();
            ServiceRegistry.SwDocument.IsSaved = false;
        }

        private void ImportWordExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            BribeRex.Common.Helpers.WordHelper.ImportToPage();
            ServiceRegistry.SwDocument.IsSaved = false;
        }

        private void ImportExcelExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            var excelHelper = new ExcelHelper();
            excelHelper.ImportToPage();
            ServiceRegistry.SwDocument.IsSaved = false;
        }

        /// <summary>
        /// Only closes popups. ImportTeachingDocument calls it before opening or converting a
        /// document.
        /// </summary>
        private void CanNotImportDocExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
        }

        private void HelpExecuted()
        {
            var wnd = new WinAbout();
            wnd.Owner = ServiceRegistry.WinBase;
            wnd.ShowDialog();
        }

        private void FeedbackExecuted()
        {
            var wnd = new WinFeedback();
            wnd.Owner = ServiceRegistry.WinBase;
            wnd.ShowDialog();
        }

        private void InstructionsExecuted()
        {
            ServiceRegistry.WinBase.ShowInstructions();
        }

        /// <summary>
        ///打开关联操作文件
        /// </summary>
        /// <param name="paramObj"></param>
        private void ProcessStartExecuted(object paramObj)
        {
            // The shortcut is used only when the parameter is a TeachingToolBar whose ObjParameter
            // is a string path to an existing file. Any other parameter, including null or a
            // non-string, goes to the delete prompt instead.
            if (paramObj is TeachingToolBar && File.Exists((paramObj as TeachingToolBar).ObjParameter as string))
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        var tmpParam = (paramObj as TeachingToolBar).ObjParameter as string;
                        // A .swf file (any letter case) plays in the built-in flash player window.
                        // Every other file is started as an external process with empty arguments.
                        if (Path.GetExtension(tmpParam)?.ToLower() == ".swf")
                        {
                            // BeginInvoke queues the dialog at idle priority and returns at once,
                            // so the finally block below can run before the flash window appears.
                            Application.Current.Dispatcher?.BeginInvoke(
                                DispatcherPriority.ApplicationIdle, new Action(() =>
                                {
                                    Window wnd = new WinFlashPlayer(tmpParam);
                                    wnd.Owner = ServiceRegistry.WinBase;
                                    wnd.ShowDialog();
                                }));
                        }
                        else
                        {
                            ProcessHelper.Instance.Start(tmpParam, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowMessageBox.ShowError(ex.Message, ex);
                    }
                    finally
                    {
                        // ActionProcessPathOpened runs on the UI thread whether the launch
                        // succeeded or threw.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            ActionProcessPathOpened?.Invoke();
                        }));
                    }
                });
            }
            else
            {
                if (ShowMessageBox.Show(
                        "程序已经被更改或者移动，因此该快捷方式无法正常使用。\r\n 是否删除该快捷方式", "快捷方式存在问题",
                        ExMessageBoxButton.YesNo) == ExMessageBoxResult.Yes)
                {
                    // The original parameter goes back to the delete handler, so it can find which
                    // shortcut to remove.
                    ActionProcessPathDelete?.Invoke(paramObj);
                }
            }
        }

        private void ProcessPathAddExecuted(object paramObj)
        {
            var ofd = new OpenFileDialog();
            ofd.Filter = "应用程序|*.lnk;*.exe;*.swf";
            ofd.Multiselect = false;
            // With DereferenceLinks off, picking a .lnk file returns the shortcut's own path
            // rather than its target, so the shortcut itself is stored.
            ofd.DereferenceLinks = false;
            var dr = ofd.ShowDialog();
            // Any result other than Yes or OK, such as Cancel, leaves the list unchanged.
            if (dr != DialogResult.Yes && dr != DialogResult.OK)
                return;
            //不支持文件位于共享文件夹、网络路径中
            if (!Regex.IsMatch(ofd.FileName,
                    @"^(?:[A-Z]\:|]+)(?:(?:\\|\/)[^\\\/\:\*\?\<\>\""\|]+)*(?:\\|\/)?$"))
            {
                ShowMessageBox.Show("暂不支持添加共享地址及网络地址的快捷方式!");
                return;
            }
            // A null result means no handler is attached or it returned null, and no tip is shown.
            // true shows the added-successfully text and false the already-exists text after the
            // file name, with 5 and the work-area height minus 100 passed to the tip.
            var result = ActionProcessPathAdd?.Invoke(ofd.FileName, paramObj);
            if (result != null)
            {
                WinShowMessageTip.Instance.ShowTip(Path.GetFileNameWithoutExtension(ofd.FileName) + (result.Value ? "添加成功" : "已存在"), ExMessageBoxImage.Waring, ExMessageBoxButton.OK, true, 5, SystemParameters.WorkArea.Height - 100, null);
            }
        }

        #region 场景

        private void OpenCurtainExecuted()
        {
            var wbase = ServiceRegistry.WinBase;
            wbase.CloseAllPopup();
            // In teaching mode the designer first leaves its current tool: it chooses
            // FillColorSelector when the selector title is the lasso text and Reset otherwise,
            // then checks the selector button.
            if (StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.DesignerMode.SetOperationType(SelectorTitle == "圈选"
                    ? SWOperationType.FillColorSelector
                    : SWOperationType.Reset);
                IsCheckedSelector = true;
            }
            // The curtain starts at the page origin and takes the page's full width and height, so
            // it covers the whole page.
            SWCurtain element = (SWElementFactory.Create(SWElementType.Curtain) as SWCurtain);
            {
                element.DblX = 0;
                element.DblY = 0;
                element.DblWidth = ServiceRegistry.DesignerPage.SwPage.DblWidth;
                element.DblHeight = ServiceRegistry.DesignerPage.SwPage.DblHeight;
            }
            ServiceRegistry.DesignerPage.GetCurtain(element);
            ServiceRegistry.DesignerPage.SwPage.LstSwElement.AddInPage(element);

            // Records a creation entry with no old element and a clone of the new one, so undo and
            // redo can remove and restore this curtain.
            List<OperaterParamBase> lstBeginParam = new List<OperaterParamBase>();
            lstBeginParam.Add(new CreateDeleteCurtainOperaterParam()
            {
                ID = element.ID,
                Type = element.SwElementType,
                SWElementOld = null,
                SWElementNew = element.Clone(false),
            });
            ServiceRegistry.HistoryHelper.AddHistory(lstBeginParam);
        }

        #endregion

        #region 打开文件浏览器（包括导入文件）
        private void OpenFileExploreExecuted()
        {
            try
            {
                ServiceRegistry.WinBase.CloseAllPopup();
                // In teaching mode the explorer shows all file types and gets false as its second
                // argument. In any other mode it shows the Dictionary type and gets true.
                var wnd = new FileExploreWnd(StartupManager.Instance.Mode == AppStartupMode.Teaching ? SWFileType.All : SWFileType.Dictionary, StartupManager.Instance.Mode != AppStartupMode.Teaching)
                {
                    Owner = ServiceRegistry.WinBase,
                };
                wnd.BlIsMultiSelect = true;
                wnd.CanImportFile = true;

                bool? res = wnd.ShowDialog();
                // Only an explicit false cancels. A null dialog result still continues to the
                // import code.
                if (false == res)
                {
                    return;
                }
                //选中了learning文件，关闭当前文档，打开新文档
                if (!string.IsNullOrEmpty(wnd.OpenXbdxFilePath))
                {
                    // A chosen learning document replaces the current document through the same
                    // path used for other single-file opens.
                    ImportTeachingDocument(wnd.OpenXbdxFilePath);
                }
                else
                {
                    ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Refresh, "正在导入文件"));
                    // The import runs in the background, so the selection check below happens
                    // right after the task starts, not after the import finishes.
                    Task.Factory.StartNew(new Action(() =>
                    {
                        ImportFileHelper.ImportFiles(wnd.ArrayChosedFiles);
                    }));
                    // When the single selected item is a math input, the method returns early and
                    // the current mode stays as it is instead of switching to the selector.
                    if (ServiceRegistry.Selection.Count == 1 && (ServiceRegistry.Selection[0] as DesignerItem).SwElement.SwElementType == SWElementType.MathInput)
                        return;
                    DesignerMode.ExecuteSelector();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #endregion

        #region 打开学习空间中的文件

        private void OpenFileInTeachingExecuted()
        {
            try
            {
                // Opens the cloud teaching space for one file only. The second argument is true
                // only in teaching mode.
                TalmeRen.FileExplorer.FileExploreWnd wnd = new TalmeRen.FileExplorer.FileExploreWnd(SWFileType.CloudTeach, StartupManager.Instance.IsTeaching);
                wnd.BlIsMultiSelect = false;
                wnd.CanImportFile = true;
                {
                    wnd.Owner = ServiceRegistry.WinBase;
                }
                bool? result = wnd.ShowDialog();
                string mtmp_TmpPath;
                if (false == result)
                {
                    return;
                }
                // Only the first chosen path is used. If the array is empty, the indexer throws
                // and the catch below reports the exception.
                mtmp_TmpPath = wnd.ArrayChosedFiles[0];
                ImportTeachingDocument(mtmp_TmpPath);

            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        #endregion

        /// <summary>
        /// Adds a conversion job to the queue, keeping source paths and converter delegates in step
        /// by index. A worker task starts only when this job is the only one queued. Later jobs
        /// wait for EndCoverInPool to start them. Example: A is queued, the count becomes 1 and A
        /// runs; B is queued, the count becomes 2 and B waits.
        /// </summary>
        public void StartCoverInPool(string strSource, StartCovertDelegate startCovert)
        {
            coverTaskPool.Add(strSource);
            coverTasDelegatekPool.Add(startCovert);
            if (coverTaskPool.Count == 1)
            {
                Task.Factory.StartNew(() =>
                {
                    coverTasDelegatekPool[0].Invoke(coverTaskPool[0], GlobalVariables.SWAppPath.TempFilesPath);
                });
            }
        }

        /// <summary>
        /// Called when a conversion completes. It removes the head job and starts the next one if
        /// any remain, then returns how many are left. Continuing the example: A finishes, B starts
        /// and 1 is returned; B finishes and 0 is returned. The queue must not be empty, because
        /// RemoveAt(0) on an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public int EndCoverInPool()
        {
            coverTaskPool.RemoveAt(0);
            coverTasDelegatekPool.RemoveAt(0);
            if (coverTaskPool.Count > 0)
            {
                Task.Factory.StartNew(() =>
                {
                    coverTasDelegatekPool[0].Invoke(coverTaskPool[0], GlobalVariables.SWAppPath.TempFilesPath);
                });
            }
            return coverTaskPool.Count;
        }

        /// <summary>
        /// Sends one path to the importer that matches its extension. The order of checks is
        /// learning document, then PPT, Word, Excel, PDF, then picture, flash, audio, video or
        /// text. Any other extension is opened as an external process. A null or empty path does
        /// nothing.
        /// </summary>
        public void ImportTeachingDocument(string strSource)
        {
            try
            {
                if (string.IsNullOrEmpty(strSource))
                {
                    return;
                }
                string mtmp_ExtensionLower = IOHelper.Instance.GetExtension(strSource);
                // This is a case-insensitive substring test, so any extension containing the Xbdx
                // type name opens as a new document instead of being imported.
                if (mtmp_ExtensionLower.ToUpper().Contains(SWFileType.Xbdx.ToString().ToUpper()))
                {
                    CanNotImportDocExecuted();
                    OpenDocument(strSource, "", "", false);
                    return;
                }
                // A new converter is created for each call. Its complete handler shares the queue,
                // so the page selection and end of progress happen only once the last queued job
                // has finished.
                OfficeToImageConverter converter = new OfficeToImageConverter();
                converter.InitEvent += Converter_InitEvent;
                converter.ErrorEvent += Converter_ErrorEvent;
                // Stores the page index from before the import, so the view can return to the
                // first imported position once conversion ends.
                int firstPptPageIndex = ServiceRegistry.DocumentVM.PageControllerVM.IntPageIndex;
                converter.CompleteEvent += () =>
                {
                    //开启新任务前完成后
                    if (EndCoverInPool() == 0)//等于0代表当前无任务处理
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // The index is selected only if it still exists in the page list. For
                            // example, a stored index of 3 needs at least 4 pages.
                            if (ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.Count > firstPptPageIndex)
                            {
                                ServiceRegistry.DocumentVM.PageControllerVM.SelectPageByIdx(firstPptPageIndex);
                            }
                        }));
                        ServiceRegistry.WinBase.OnProgressEnd(null, null);
                        ServiceRegistry.SwDocument.IsSaved = false;
                    }
                };
                converter.ProgressEvent += Converter_ProgressEvent;
                // These are substring tests, so an extension such as pptx already matches ppt. The
                // same holds for docx and doc, and for xlsx and xls.
                if (mtmp_ExtensionLower.Contains("ppt") || mtmp_ExtensionLower.Contains("pptx"))
                {
                    CanNotImportDocExecuted();
                    ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Refresh, "正在导入PPT"));
                    StartCoverInPool(strSource, converter.PPT2JPG);
                }
                else if (mtmp_ExtensionLower.Contains("doc") || mtmp_ExtensionLower.Contains("docx"))
                {
                    CanNotImportDocExecuted();
                    ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Refresh, "正在导入Word"));
                    StartCoverInPool(strSource, converter.Word2JPG);
                }
                else if (mtmp_ExtensionLower.Contains("xls") || mtmp_ExtensionLower.Contains("xlsx"))
                {
                    CanNotImportDocExecuted();
                    ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Refresh, "正在导入Excel"));
                    StartCoverInPool(strSource, converter.Excel2JPG);
                }
                else if (mtmp_ExtensionLower.Contains("pdf"))
                {
                    CanNotImportDocExecuted();
                    ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Refresh, "正在导入PDF"));
                    // PDF conversion is not queued. Each PDF gets its own converter and worker
                    // task, with handlers written inline that match the Office ones.
                    PDFToImageConverter pdfConverter = new PDFToImageConverter();
                    pdfConverter.InitEvent += intPageCount =>
                    {
                        ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.ChangeValue, intPageCount.ToString()));
                    };
                    pdfConverter.ErrorEvent += ex =>
                    {
                        ServiceRegistry.WinBase.OnProgressEnd(this, null);
                        ShowMessageBox.ShowError(ex.Message, ex);
                    };
                    int firstPdfPageIndex = ServiceRegistry.DocumentVM.PageControllerVM.IntPageIndex;
                    // Unlike the Office complete handler, this one selects the stored page and
                    // ends progress as soon as this single PDF finishes.
                    pdfConverter.CompleteEvent += () =>
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.Count > firstPdfPageIndex)
                            {
                                ServiceRegistry.DocumentVM.PageControllerVM.SelectPageByIdx(firstPdfPageIndex);
                            }
                        }));
                        ServiceRegistry.WinBase.OnProgressEnd(null, null);
                        ServiceRegistry.SwDocument.IsSaved = false;
                    };
                    pdfConverter.ProgressEvent += strImagePath =>
                    {
                        ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.HorizontalAnimat, string.Empty));
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            ServiceRegistry.Get<ElementManager>().Get<WinBase>().AddPageByImage(strImagePath);
                        }));
                    };
                    Task.Factory.StartNew(() =>
                    {
                        // Pages are rendered as PNG files into the temporary files folder, with
                        // 120 passed as the final argument.
                        pdfConverter.ConvertPDF2Image(strSource, GlobalVariables.SWAppPath.TempFilesPath,
                            System.Drawing.Imaging.ImageFormat.Png, 120);
                    });
                }
                else if (GlobalVariables.SWFileSuffix.ArrStrPictur.Contains(mtmp_ExtensionLower) ||
                         GlobalVariables.SWFileSuffix.ArrStrPictur.Contains(mtmp_ExtensionLower) ||
                         GlobalVariables.SWFileSuffix.ArrStrFlash.Contains(mtmp_ExtensionLower) ||
                         GlobalVariables.SWFileSuffix.ArrStrAudio.Contains(mtmp_ExtensionLower) ||
                         GlobalVariables.SWFileSuffix.ArrStrVideo.Contains(mtmp_ExtensionLower) ||
                         GlobalVariables.SWFileSuffix.ArrStrTxt.Contains(mtmp_ExtensionLower))
                {
                    ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Refresh, "正在导入文件"));
                    // Media and text files go to the general importer in the background. The
                    // math-input check and the switch to the selector then work as they do in the
                    // file explorer import.
                    Task.Factory.StartNew(new Action(() =>
                    {
                        ImportFileHelper.ImportFiles(new[] { strSource });
                    }));
                    if (ServiceRegistry.Selection.Count == 1 && (ServiceRegistry.Selection[0] as DesignerItem).SwElement.SwElementType == SWElementType.MathInput)
                        return;
                    DesignerMode.ExecuteSelector();
                }
                else
                {
                    ProcessHelper.Instance.Start(strSource, "");
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Groups paths into buckets keyed by the element type derived from each file's extension.
        /// Paths that map to the same type share one list in input order. An empty array returns an
        /// empty dictionary.
        /// </summary>
        private Dictionary<SWElementType, List<string>> GroupFile(string[] strPaths)
        {
            Dictionary<SWElementType, List<string>> dicToReturn = new Dictionary<SWElementType, List<string>>();
            foreach (var filePath in strPaths)
            {
                SWElementType type = GlobalVariables.SWFileSuffix.ConvertToElementType(GlobalVariables.SWFileSuffix.CheckIfIsSupportImport(IOHelper.Instance.GetExtension(filePath)));
                if (dicToReturn.ContainsKey(type))
                {
                    dicToReturn[type].Add(filePath);
                    continue;
                }
                dicToReturn.Add(type, new List<string>() { filePath });
            }
            return dicToReturn;

        }

        /// <summary>
        /// Office conversion failure: it stops the progress animation, tells the user to check the
        /// Office installation, and logs the exception.
        /// </summary>
        private void Converter_ErrorEvent(object sender, Exception ex)
        {
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
            ShowMessageBox.Show("office读取失败，请检查是否正确安装office。", ExMessageBoxButton.OK, ExMessageBoxImage.Error);
            LogManager.WriteErrorLog("", "ToolBarVM", "Converter_ErrorEvent", ex);
        }

        /// <summary>
        /// Called once per converted page. It advances the progress animation and then adds the
        /// image as a new page on the UI thread, since page objects belong to the dispatcher.
        /// </summary>
        private void Converter_ProgressEvent(object sender, string strImagePath)
        {
            ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.HorizontalAnimat, string.Empty));
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ServiceRegistry.Get<ElementManager>().Get<WinBase>().AddPageByImage(strImagePath);
            }));
        }
        /// <summary>
        /// Ends the progress display.
        /// </summary>
        private void Converter_CompleteEvent()
        {
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
        }

        /// <summary>
        /// Passes the total page count to the progress display as its new value.
        /// </summary>
        private void Converter_InitEvent(object sender, int intPageCount)
        {
            ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.ChangeValue, intPageCount.ToString()));
        }

        private void AddTableExecuted(int[] rowColumn)
        {
            // The array must hold at least rows then columns. Shorter arrays are ignored, and
            // entries after the second are unused.
            if (rowColumn.Length < 2)
                return;
            int intRows = rowColumn[0];
            int intColumns = rowColumn[1];
            ServiceRegistry.DesignerPage.AddTable(intRows, intColumns);
            ServiceRegistry.WinBase.CloseAllPopup();

            // Reports the added control with the user's phone, grades and subjects. Each of these
            // is null when no user info is loaded.
            CentralizedControlHelper.AddEnd(OperationInteractiveType.AddControl,
                CloudCenter.Instance.SwUserInfo?.StrPhone,
                CloudCenter.Instance.SwUserInfo?.GradeNames,
                CloudCenter.Instance.SwUserInfo?.SubjectNames);
        }

        //增加思维导图
        private void AddMindMapTreeExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.DesignerPage.AddMindMapTree();
            // The mind map is reported as a label addition, not as a control.
            CentralizedControlHelper.AddEnd(OperationInteractiveType.AddLabel,
               CloudCenter.Instance.SwUserInfo?.StrPhone,
               CloudCenter.Instance.SwUserInfo?.GradeNames,
               CloudCenter.Instance.SwUserInfo?.SubjectNames);
        }

        private void AddPolygonExecuted()
        {
            // The hint matches how drawing ends in each mode: a right click outside teaching mode,
            // closing the shape at its starting point in teaching mode.
            if (!StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.WinBase.ShowTipMsg("点击鼠标右键可退出绘制", true, 5);
            }
            else
            {
                ServiceRegistry.WinBase.ShowTipMsg("闭合起始点可结束绘制", true, 5);
            }
            ServiceRegistry.DesignerMode.OnDrawGeomtry();
        }

        private void AddMathFunctionExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            var wnd = new BribeRex.UI.MathFunction.WinEditMathFunction();
            wnd.Owner = ServiceRegistry.WinBase;
            // The handler is attached to each new dialog, and each save adds one function item to
            // the current page.
            wnd.SaveMathFunctionEvent += Wnd_SaveMathFunctionEvent;
            wnd.ShowDialog();
        }

        private void Wnd_SaveMathFunctionEvent(SWMathFunctionEntity entity)
        {
            ServiceRegistry.DesignerPage.AddMathFunctionItem(entity);
        }

        private void AddShapeExecuted(string strShapeType)
        {
            // Enum.Parse needs the exact, case-sensitive member name, so "Curtain" gives
            // SWElementType.Curtain. An unknown name throws ArgumentException before drawing mode
            // starts.
            var shapeType = (SWElementType)Enum.Parse(typeof(SWElementType), strShapeType);

            // Drawing mode is entered before the edit area opens for the parsed shape type.
            ServiceRegistry.DesignerMode.OnDrawElement();
            ServiceRegistry.DesignerMode.OpenEditArea(shapeType);
        }

        private void AddCurveShapeExecuted()
        {
            ServiceRegistry.DesignerMode.OnDrawCurveShape();
        }
    }
}
