/*
 * Reads the lesson-preparation toolbar layout from an XML resource bundled with the application
 * into DicPrepareToolBar, and parses lists of toolbar ids from XML text. It exports the current
 * document's pages as numbered JPG images or as a PDF, and launches an external e-book program
 * once a user is logged in. It adds pages with preset SVG backgrounds and records each addition in
 * the undo history. It also switches the desktop ink overlay and the teaching and main windows
 * between layouts. Shared state lives in ServiceRegistry (document, page view models, main window)
 * and in this class's fields, such as the ink colour, isAllDesktop and IsProcessStarted, and the
 * ink handlers fetch the InkCanvas anew on each access.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.ViewModels.Page;
using TalmeRen.Animation;
using TalmeRen.Cloud;
using TalmeRen.Entity;
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Cloud.Users;
using TalmeRen.Entity.Pages;
using TalmeRen.Entity.Table;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Extension;
using TalmeRen.FileExplorer;
using TalmeRen.Ink;
using TalmeRen.UI;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using TalmeRen.Snap;
using TalmeRen.ExMessageBox;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.ViewModels.Core
{
    public partial class ToolBarVM : NotificationObject
    {
        #region 归类

        #region 预备课
        /// <summary>
        /// 获取预备课工具栏
        /// </summary>
        public void GetPrepareToolBar()
        {
            // Any exception raised while opening or parsing the resource is caught below and shown
            // to the user; entries already added to DicPrepareToolBar before the failure stay
            // there, so a failure can leave a partly filled toolbar.
            try
            {
                #region 获取预备课信息

                // The relative URI is resolved with GetResourceStream, so the layout comes from a
                // resource bundled with the application, not from a file on disk; the using block
                // disposes the stream once parsing ends.
                using (Stream stream = Application.GetResourceStream(new Uri(PrepareToolBarMainPath, UriKind.Relative)).Stream)
                {
                    var xdoc = XmlHelper.Instance.Load(stream);
                    if (xdoc != null)
                    {
                        // Expected shape: HeadTitle groups under the PrepareToolBar element, each
                        // with its own Title and any number of ToolBar entries; every ToolBar
                        // becomes a separate PrepareToolBar that copies its group's Title into
                        // HeadTitle, so grouping is flattened into one dictionary keyed by Id.
                        var elements = XmlHelper.Instance.ReadXDocument(xdoc, "PrepareToolBar").Elements("HeadTitle");
                        foreach (var element in elements)
                        {
                            var eltoolbars = element.Elements("ToolBar");
                            foreach (var eltoolbar in eltoolbars)
                            {
                                var preparetoolbar = new PrepareToolBar();
                                preparetoolbar.HeadTitle = XmlHelper.Instance.XElementToString(element, "Title");
                                // Id is the key of DicPrepareToolBar across all HeadTitle groups,
                                // so two ToolBar entries sharing an Id in different groups collide
                                // and the later one replaces the earlier.
                                preparetoolbar.Id = XmlHelper.Instance.XElementToString(eltoolbar, "Id").ToInt32();
                                preparetoolbar.Title = XmlHelper.Instance.XElementToString(eltoolbar, "Title");
                                preparetoolbar.GadgetType = XmlHelper.Instance.XElementToString(eltoolbar, "GadgetType");
                                preparetoolbar.Icon = XmlHelper.Instance.XElementToString(eltoolbar, "Icon");
                                preparetoolbar.CurrentImage = XmlHelper.Instance.XElementToString(eltoolbar, "CurrentImage");
                                preparetoolbar.MouseOverImage = XmlHelper.Instance.XElementToString(eltoolbar, "MouseOverImage");
                                preparetoolbar.PressedImage = XmlHelper.Instance.XElementToString(eltoolbar, "PressedImage");
                                preparetoolbar.DisableImage = XmlHelper.Instance.XElementToString(eltoolbar, "DisableImage");
                                preparetoolbar.Command = XmlHelper.Instance.XElementToString(eltoolbar, "Command");
                                // IsRadio decides whether ChildToolBar entries are read at all;
                                // for a radio item no children are added even if the XML lists
                                // them.
                                preparetoolbar.IsRadio = XmlHelper.Instance.XElementToString(eltoolbar, "IsRadio").ToBool();
                                preparetoolbar.ObjParameter = XmlHelper.Instance.XElementToString(eltoolbar, "ObjParameter");
                                preparetoolbar.StrToolTipTitle = XmlHelper.Instance.XElementToString(eltoolbar, "StrToolTipTitle");
                                preparetoolbar.StrToolTipText = XmlHelper.Instance.XElementToString(eltoolbar, "StrToolTipText");
                                preparetoolbar.StrSubjectName = XmlHelper.Instance.XElementToString(eltoolbar, "StrSubjectName");
               
                                #region 获取子菜单栏
                                if (!preparetoolbar.IsRadio)
                                {
                                    var childtoolbars = eltoolbar.Elements("ChildToolBar");
                                    foreach (var childtoolbar in childtoolbars)
                                    {
                                        var childprepare = new PrepareToolBarBase();
                                        childprepare.Id = XmlHelper.Instance.XElementToString(childtoolbar, "Id").ToInt32();
                                        childprepare.Title = XmlHelper.Instance.XElementToString(childtoolbar, "Title");
                                        childprepare.Icon = XmlHelper.Instance.XElementToString(childtoolbar, "Icon");
                                        childprepare.CurrentImage = XmlHelper.Instance.XElementToString(childtoolbar, "CurrentImage");
                                        childprepare.MouseOverImage = XmlHelper.Instance.XElementToString(childtoolbar, "MouseOverImage");
                                        childprepare.PressedImage = XmlHelper.Instance.XElementToString(childtoolbar, "PressedImage");
                                        childprepare.DisableImage = XmlHelper.Instance.XElementToString(childtoolbar, "DisableImage");
                                        childprepare.Command = XmlHelper.Instance.XElementToString(childtoolbar, "Command");
                                        childprepare.ControlType = XmlHelper.Instance.XElementToString(childtoolbar, "ControlType");
                                        childprepare.ObjParameter = XmlHelper.Instance.XElementToString(childtoolbar, "ObjParameter");
                                        // A child's ObjParameter also serves as the folder name
                                        // for its image files below; a null value becomes an empty
                                        // string instead of throwing on ToString.
                                        string strfoldername = childprepare.ObjParameter==null ?"":childprepare.ObjParameter.ToString();
                                        // Only children of the toolbar whose Title is "星球" get
                                        // this file check; for every other toolbar IsLoaded keeps
                                        // whatever value PrepareToolBarBase starts with.
                                        if (preparetoolbar.Title == "星球")
                                        {
                                            //星球图片                                            
                                            string filehd = strfoldername + "/hd_" + strfoldername + ".jpg";
                                            // With ObjParameter "abc" the two files are
                                            // abc/hd_abc.jpg and abc/thumbnail_abc.jpg, both
                                            // combined with GlobalVariables.SWAppPath.StarPicPath.
                                            string filethumbnail = strfoldername + "/thumbnail_" + strfoldername + ".jpg";
                                            string srcfilehd = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.StarPicPath, filehd);
                                            string srcfilethumbnail = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.StarPicPath, filethumbnail);
                                            // IsLoaded turns true only when both images exist; if
                                            // either is missing the flag is left as it was, not
                                            // set to false.
                                            if (IOHelper.Instance.ExistsFile(srcfilehd) && IOHelper.Instance.ExistsFile(srcfilethumbnail))
                                            {
                                                childprepare.IsLoaded = true; 
                                            }
                                            // The child titled "土星" also needs hd_ring.png and
                                            // thumbnail_ring.png in the same folder; this runs
                                            // after the check above, so a missing ring file turns
                                            // a true result back to false.
                                            if (childprepare.Title == "土星")
                                            {
                                                //土星贴图
                                                string filering = strfoldername + "/hd_ring.png";
                                                string filethumbnailring = strfoldername + "/thumbnail_ring.png";
                                                string srcfilehdring = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.StarPicPath, filering);
                                                string srcfilethumbnailring = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.StarPicPath, filethumbnailring);
                                                if (!IOHelper.Instance.ExistsFile(srcfilehdring) || !IOHelper.Instance.ExistsFile(srcfilethumbnailring))
                                                {
                                                    childprepare.IsLoaded = false;
                                                }
                                            }
                                        }

                                        // Update-or-add keeps a repeated Id from throwing on Add;
                                        // the last ChildToolBar with a given Id wins.
                                        if (preparetoolbar.DicChildToolBar.ContainsKey(childprepare.Id))
                                        {
                                            preparetoolbar.DicChildToolBar[childprepare.Id] = childprepare;
                                        }
                                        else
                                        {
                                            preparetoolbar.DicChildToolBar.Add(childprepare.Id, childprepare);
                                        }
                                    }

                                } 
                                #endregion

                                preparetoolbar.ControlType = XmlHelper.Instance.XElementToString(eltoolbar, "ControlType");
                                // Same last-wins rule for toolbars; it also lets this method be
                                // called again to refresh existing entries without a duplicate-key
                                // exception.
                                if (DicPrepareToolBar.ContainsKey(preparetoolbar.Id))
                                {
                                    DicPrepareToolBar[preparetoolbar.Id] = preparetoolbar;
                                }
                                else
                                {
                                    DicPrepareToolBar.Add(preparetoolbar.Id, preparetoolbar);
                                }
                            }
                        }
                    }
                }

                #endregion
            }
            catch (Exception e)
            {
                // The message shows the full exception text including the stack trace; the method
                // then returns normally with whatever was loaded.
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }

        /// <summary>
        /// 根据获得来的数据查看
        /// </summary>
        public List<int> GetToolIds(string xmlContent, string model = "PrepareCustomizedToolBar")
        {
            // This method has no try/catch of its own, so any exception from the XML helpers
            // reaches the caller. The list keeps document order and duplicates: ToolBar Ids 3, 1,
            // 3 give [3, 1, 3]. model names the element whose ToolBar children are read.
            List<int> lstids = new List<int>();
            var xdoc = XmlHelper.Instance.LoadXml(xmlContent);
            var toolbars = XmlHelper.Instance.ReadXDocument(xdoc, model).Elements("ToolBar");
            foreach (var toolbar in toolbars)
            {
                var id = XmlHelper.Instance.XElementToString(toolbar, "Id").ToInt32();
                lstids.Add(id);
            }
            return lstids;
        }
        #endregion

        #region 教学卡片

        /// <summary>
        /// 导出jpg命令
        /// </summary>

        public void ExportJPGExcuted()
        {
            // The output folder comes from one of two sources: the folder remembered in
            // StrDocumentPicPath, emptied before reuse, or a folder derived from a name the user
            // picks in a save dialog.
            try
            {
                string strFolder = "";

                if (!string.IsNullOrEmpty(ServiceRegistry.SwDocument.StrDocumentPicPath) && IOHelper.Instance.ExistsDir(ServiceRegistry.SwDocument.StrDocumentPicPath))
                {
                    // Emptying the remembered folder first means it ends up holding only the
                    // images written by this export, not leftovers from pages that no longer
                    // exist.
                    IOHelper.Instance.ClearDir(ServiceRegistry.SwDocument.StrDocumentPicPath);
                    strFolder = ServiceRegistry.SwDocument.StrDocumentPicPath;
                }
                else
                {
                    // The suggested name ends in a twelve-digit timestamp, two digits each for
                    // year, month, day, hour, minute and second.
                    string path = IOHelper.Instance.SaveFileDialog("图片组(JPG)|*", "保存板书", "优课_" + DateTime.Now.ToString("yyMMddHHmmss"));
                    // An empty path from the dialog ends the export without writing anything.
                    if (string.IsNullOrEmpty(path))
                    {
                        return;
                    }
                    //是否存在上一层目录
                    string strDirecotryPath = IOHelper.Instance.GetDirectoryPath(path);
                    // The parent directory of the chosen name must already exist; only the final
                    // folder is created below.
                    if (!IOHelper.Instance.ExistsDir(strDirecotryPath))
                    {
                        ShowMessageBox.Show("存储此文件时发生错误。\r\n无法找到保存目录：" + strDirecotryPath);
                        return;
                    }

                    // The chosen name becomes a folder beside it: picking C:\Out\lesson.jpg gives
                    // C:\Out\lesson, and each page is written inside it.
                    strFolder = Path.GetDirectoryName(path) + "\\" + Path.GetFileNameWithoutExtension(path);

                    // StrDocumentPicPath is set only when the folder is created here, so exporting
                    // into a folder that already exists does not make it the default for the next
                    // export.
                    if (!Directory.Exists(strFolder))
                    {
                        Directory.CreateDirectory(strFolder);
                        ServiceRegistry.SwDocument.StrDocumentPicPath = strFolder;
                    }
                }

                // The page list is copied into a new collection before the task starts, so pages
                // added or removed during the export do not change which pages are written.
                ObservableCollection<PageVM> lstPage = new ObservableCollection<PageVM>(ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM);

                // The loop runs inside a started Task, but each page is rendered through
                // Dispatcher.Invoke because plRoot is a UI element that has to be used on the UI
                // thread; each Invoke blocks the loop until that page is saved, so pages are
                // written one at a time.
                Task task = new Task(() =>
                {
                    foreach (PageVM pageVM in lstPage)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // Each file is named by page number, so page 3 becomes 3.jpg; the
                            // image size is the page's DblWidth and DblHeight converted to
                            // integers.
                            string filePath = IOHelper.Instance.CombinePath(strFolder, pageVM.SwPage.IntPageNumber.ToString() + ".jpg");
                            var designerpage = pageVM.PageContent;
                            ImageHelper.Instance.SaveVisualToImage(designerpage.plRoot, pageVM.SwPage.DblWidth.ToInt32(), pageVM.SwPage.DblHeight.ToInt32(), filePath, ImageHelper.ImageFormat.JPG);
                        });
                    }
                    // The success tip appears once, after the last page has been saved.
                    ServiceRegistry.WinBase.ShowTipMsg("板书保存成功");
                });
                task.Start();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 导出pdf命令
        /// </summary>
        private void ExportPDFExcuted()
        {
            try
            {
                string path;
                // A remembered PDF path is reused only while that file still exists; otherwise the
                // user is asked for a path.
                if (!string.IsNullOrEmpty(ServiceRegistry.SwDocument.StrDocumentPDFPath) && IOHelper.Instance.ExistsFile(ServiceRegistry.SwDocument.StrDocumentPDFPath))
                {
                    IOHelper.Instance.ClearDir(ServiceRegistry.SwDocument.StrDocumentPDFPath);
                    path = ServiceRegistry.SwDocument.StrDocumentPDFPath;
                }
                else
                {
                    path = IOHelper.Instance.SaveFileDialog("板书(*.PDF)|*.PDF", "保存板书", "优课_" + DateTime.Now.ToString("yyMMddHHmmss"));
                }
                // Each pass either saves and breaks, or fails and asks whether to try again; an
                // empty path, including one from a cancelled dialog, ends the loop without saving.
                while (!string.IsNullOrEmpty(path))
                {
                    try
                    {
                        // The progress indicator started here is closed in the outer finally, so
                        // it ends on success, on cancel and on error alike.
                        ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Progress, "正在导出PDF"));
                        PDFHelper pdfHelper = new PDFHelper();
                        pdfHelper.ExportToPDF(path);
                        // The path is remembered only after a successful export, so the next
                        // export writes to the same file without showing a dialog.
                        ServiceRegistry.SwDocument.StrDocumentPDFPath = path;
                        ServiceRegistry.WinBase.ShowTipMsg("板书保存成功");
                        break;
                    }
                    catch (Exception)
                    {
                        //保存失败时询问是否另存
                        if (ShowMessageBox.Show(string.Format("文件\"{0}\"保存失败，是否重新保存", IOHelper.Instance.GetFileName(path)), ExMessageBoxButton.OKCancel) != ExMessageBoxResult.OK)
                        {
                            break;
                        }
                        // The retry dialog proposes the name returned by RenameByFileExists for
                        // the failed path, not the failed name itself.
                        path = IOHelper.Instance.SaveFileDialog("板书(*.PDF)|*.PDF", "保存板书", IOHelper.Instance.RenameByFileExists(path));
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                // OnProgressEnd runs even when no progress was started, for example after a
                // cancelled first dialog.
                ServiceRegistry.WinBase.OnProgressEnd(null, null);
            }
        }

        private void EBookPathStartExeuted()
        {
            // A user must be logged in before the e-book program starts; if the login dialog does
            // not close with true, the method returns before the try, so the finally below is
            // skipped.
            if (!CloudCenter.Instance.LoginStatus)
            {
                // 如果不是有效用户,则弹出登录界面
                if (!new RegisterLoginWindow { Owner = BribeRex.Common.ServiceRegistry.WinBase }.ShowDialog().GetValueOrDefault())
                {
                    return;
                }
                // The grade list is fetched only right after a fresh login, not when the user was
                // already logged in.
                CloudCenter.Instance.GetUserGradeList();
            }
            try
            {
                // An empty BrasatorEBook setting in AppConfig only shows a message; nothing is
                // started.
                if (StartupManager.AppConfig.BrasatorEBook != string.Empty)
                {
                    // The lookup is by process name, so any running process with that name counts,
                    // whether this application started it or not.
                    Process[] pro = Process.GetProcessesByName("BrasatorEBook");
                    Console.WriteLine("prolength" + (pro == null ? -1 : pro.Length).ToString());
                    // When BrasatorEBook is already running, the launcher next to it is started
                    // instead. The user Id is passed in quotes, padded with zeros to 20 digits,
                    // for example 42 gives 00000000000000000042.
                    if (pro != null && pro.Length > 0)
                    {
                        //设计思路是：打开的话  重启电子书课本程序
                        string path = Path.Combine(Path.GetDirectoryName(StartupManager.AppConfig.BrasatorEBook), "BrasatorEBook.Launcher", "BrasatorEBook.Launcher.exe");
                        // If the launcher file is missing, nothing is started and no message is
                        // shown.
                        if (File.Exists(path))
                        {
                            var p = new Process();
                            p.StartInfo = new ProcessStartInfo(path);
                            p.StartInfo.Arguments = "\"" + CloudCenter.Instance.SwUserInfo.IntId.ToString().PadLeft(20, '0') + "\"";
                            // UseShellExecute has to be false for the standard streams to be
                            // redirected; the redirected streams are not read here, and no console
                            // window is created.
                            p.StartInfo.UseShellExecute = false;
                            p.StartInfo.RedirectStandardInput = true;
                            p.StartInfo.RedirectStandardOutput = true;
                            p.StartInfo.RedirectStandardError = true;
                            p.StartInfo.CreateNoWindow = true;
                            p.Start();
                        }
                    }
                    else
                    {
                        // IsProcessStarted is set before the start call and cleared right after
                        // it, so a start is skipped only when the flag is already true on entry.
                        if (!IsProcessStarted)
                        {
                            IsProcessStarted = true;
                            // The arguments are AppConfig.Unique, then AppConfig.TalmeRen in
                            // quotes, then the zero-padded user Id in quotes.
                            ProcessHelper.Instance.Start(StartupManager.AppConfig.BrasatorEBook, StartupManager.AppConfig.Unique + " \"" + StartupManager.AppConfig.TalmeRen + "\" \"" + CloudCenter.Instance.SwUserInfo.IntId.ToString().PadLeft(20, '0') + "\"");
                            IsProcessStarted = false;
                        }
                    }
                }
                else
                {
                    ShowMessageBox.Show("电子课本程序无法启动，未检测到电子课本程序");
                }

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                // The null-conditional accesses keep this record call from throwing when
                // SwUserInfo is null; it runs after a start, after the missing-program message and
                // after an error.
                CentralizedControlHelper.AddEnd(OperationInteractiveType.ViewLocalAttend, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
            }

        }
        #endregion


        #endregion

        #region 绘图工具栏
        /// <summary>
        /// 添加鱼骨图页面
        /// </summary>
        public void AddYuGuTuExcuted()
        {
            // Adds a page, gives it a fixed SVG background and records one history entry of type
            // Update, with an empty OldAttribute and the whole page serialized to JSON as
            // NewAttribute.
            PageVM pageVM = ServiceRegistry.DocumentVM.PageControllerVM.AddNewPage();
            pageVM.SwPage.BlChangeBackground = false;
            pageVM.PageContent.SetBackgroundBySvg("drawingImage_icon_yugut");
            pageVM.PageContent.UpdateLayout();
            List<OperaterParamBase> lstParam = new List<OperaterParamBase>();
            lstParam.Add(new PageUpdateOperaterParam
            {
                ID = pageVM.SwPage.Guid,
                Type = SWElementType.SWPage,
                Action = SWOperationAction.Update,
                OldAttribute = string.Empty,
                NewAttribute = JsonHelper.ToJson(pageVM.SwPage)
            });
            // The entry is built after the background flag is set, so the serialized page carries
            // BlChangeBackground as false.
            ServiceRegistry.HistoryHelper.AddHistory(lstParam);
            // Listeners of SelectionChanged see an empty selection once the new page has been
            // added.
            ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
        }

        /// <summary>
        /// 添加组织结构图页面
        /// </summary>
        public void AddZuZhiJGExcuted()
        {
            // Works like AddYuGuTuExcuted with a different SVG resource key; keep the two in step
            // when changing how the history entry is built.
            PageVM pageVM = ServiceRegistry.DocumentVM.PageControllerVM.AddNewPage();
            pageVM.SwPage.BlChangeBackground = false;
            pageVM.PageContent.SetBackgroundBySvg("drawingImage_icon_zuzhijgt");
            pageVM.PageContent.UpdateLayout();
            List<OperaterParamBase> lstParam = new List<OperaterParamBase>();
            lstParam.Add(new PageUpdateOperaterParam
            {
                ID = pageVM.SwPage.Guid,
                Type = SWElementType.SWPage,
                Action = SWOperationAction.Update,
                OldAttribute = string.Empty,
                NewAttribute = JsonHelper.ToJson(pageVM.SwPage)
            });
            ServiceRegistry.HistoryHelper.AddHistory(lstParam);
            ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
        }
        #endregion

        #region 桌面工具栏
        public InkCanvas ink
        {
            get
            {
                // The InkCanvas is looked up from ElementManager on every access, so it can be
                // null when none is registered; the desktop handlers test for that first.
                return ServiceRegistry.Get<ElementManager>().Get<InkCanvas>();
            }
        }
        /// <summary>
        /// 白板区颜色
        /// </summary>
        public Color InkCanvasColor
        {
            get { return inkCanvasColor; }
            set
            {
                // Change notification is raised on every set, even when the value is unchanged;
                // the same holds for the properties below.
                inkCanvasColor = value;
                RaisePropertyChanged("InkCanvasColor");
            }
        }

        public double ScreenWidth
        {
            get { return screenWidth; }
            set
            {
                screenWidth = value;
                RaisePropertyChanged("ScreenWidth");
            }
        }
        public double ScreenHeight
        {
            get { return screenHeight; }
            set
            {
                screenHeight = value;
                RaisePropertyChanged("ScreenHeight");
            }
        }
        /// <summary>
        /// 是否选择鼠标命令的布尔值
        /// </summary>
        public bool BoolMouseIsChecked
        {

            get
            {
                return boolMouseIsChecked;
            }
            set
            {
                boolMouseIsChecked = value;
                RaisePropertyChanged("BoolMouseIsChecked");
            }
        }
        /// <summary>
        /// 是否选择铅笔命令的布尔值
        /// </summary>
        public bool BoolPenIsChecked
        {

            get
            {
                return boolPenIsChecked;
            }
            set
            {
                boolPenIsChecked = value;
                RaisePropertyChanged("BoolPenIsChecked");
            }
        }
    
        /// <summary> 将鼠标更换为电脑鼠标命令 </summary>
        public DelegateCommand DesktopMouseCommand { get; set; }

        /// <summary> 将鼠标更换为画笔的命令 </summary>
        public DelegateCommand DesktopPenCommand { get; set; }

        /// <summary> 将鼠标更换为橡皮(无视)的命令 </summary>
        public DelegateCommand DesktopEraserCommand { get; set; }

        /// <summary> 将鼠标更换为橡皮(全部擦除)的命令 </summary>
        public DelegateCommand DesktopEraserPageCommand { get; set; }

        /// <summary> 将鼠标更换为截图的命令 </summary>
        public DelegateCommand DesktopSnapCommand { get; set; }

        /// <summary> 将鼠标更换为全屏模式的命令 </summary>
        public DelegateCommand DesktopMaximizedCommand { get; set; }

        /// <summary> 将鼠标更换为半屏模式的命令 </summary>
        public DelegateCommand HalfDesktop { get; set; }

        /// <summary> 将桌面切换为全屏显示的命令 </summary>
        public DelegateCommand AllDesktop { get; set; }

        /// <summary> 切换桌面的命令 </summary>
        public DelegateCommand ChangeDesktop { get; set; }

        /// <summary>
        /// 相应DesktopMouse命令的方法；将鼠标更换为电脑鼠标的方法
        /// </summary>
        private void DesktopMouseExecute()
        {
            // SelectMouse uses ink without its own null test, so this check is what guards it.
            if(ink != null)
            {
                this.SelectMouse();
            }
            
        }
        /// <summary>
        /// 相应DesktopPen命令的方法；将鼠标更换为画笔的方法
        /// </summary>
        private void DesktopPenExecute()
        {
            if (ink != null)
            {
                // Pen mode reverses SelectMouse: InkCanvasColor goes from Transparent to White,
                // hit testing is turned back on and the canvas draws ink.
                InkCanvasColor = Colors.White;
                ink.IsHitTestVisible = true;
                ink.EditingMode = InkCanvasEditingMode.Ink;
                ink.Cursor = Cursors.Arrow;
            }
            
        }

        /// <summary>
        /// 相应DesktopEraser命令的方法；取消书写模式的方法
        /// </summary>
        private void DesktopEraserExecute()
        {
            if(ink != null)
            {
                InkCanvasColor = Colors.White;
                ink.IsHitTestVisible = true;
                ink.Cursor = Cursors.Arrow;
                // EditingMode None keeps the canvas hit-testable with a white colour but makes it
                // neither draw nor erase strokes.
                ink.EditingMode = InkCanvasEditingMode.None;
            }
           
        }

        /// <summary>
        /// 相应DesktopEraserPage命令的方法；将鼠标更换为一键擦除的方法
        /// </summary>
        public void DesktopEraserPageExecute()
        {
            if (ink != null)
            {
                // Every stroke is removed, then pen mode is entered; BoolPenIsChecked is set and
                // raised as changed so the pen option shows as selected.
                ink.Strokes.Clear();
                BoolPenIsChecked = true;
                DesktopPenExecute();
            }
           
        }

        /// <summary>
        /// 设置为鼠标模式的方法
        /// </summary>
        private void SelectMouse()
        {
            // With hit testing off, mouse input is no longer received by the canvas; existing
            // strokes stay in place, only the colour becomes Transparent.
            InkCanvasColor = Colors.Transparent;
            ink.IsHitTestVisible = false;
            
        }
        /// <summary>
        /// 相应DesktopSnap命令的方法；打开截图窗口
        /// </summary>
        private void DesktopSnapExecuted()
        {
            // The snap window stays hidden while capture_Rectangle runs; the captured image's path
            // arrives only through GetImageEvent.
            SnapWindow winDesktopSnap = new SnapWindow();
            winDesktopSnap.Visibility = Visibility.Hidden;
            winDesktopSnap.GetImageEvent += new GetImagePath(WinDesktopSnap_GetImageEvent);
            winDesktopSnap.capture_Rectangle();
        }
        private void WinDesktopSnap_GetImageEvent(string path)
        {
            //路径传递之后关闭窗体
            StartupManager.Instance.CurrentWin.Close();
            BribeRex.Common.ServiceRegistry.WinBase.Close();
            //调用import方法，导入截图
            BribeRex.Common.Helpers.ImportFileHelper.ImportFiles(new string[] { path });
        }
        /// <summary>
        /// 相应DesktopMaximized命令的方法；最大化授课窗口
        /// </summary>
        private void DesktopMaximizedExecuted()
        {
            if (ProcessHelper.Instance.Check("BrilaTo"))
            {
                // The configured BrilaTo program is started with the arguments "<Unique> close
                // false" only when ProcessHelper.Check returns true for that name.
                ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, StartupManager.AppConfig.Unique + " close false");
            }
            BribeRex.Common.ServiceRegistry.WinBase.FromWin.HideEasyBoard();
            BribeRex.Common.ServiceRegistry.WinBase.FromWin.DesktopShowTeachingCopyAndExtende();
            BribeRex.Common.ServiceRegistry.WinBase.HideDesktop();
            BribeRex.Common.ServiceRegistry.WinBase.FromWin?.Maximized();
            BribeRex.Common.ServiceRegistry.WinBase.ShowMinorTeaching();
        }
        private void HalfDesktopExecuted()
        {
            // Clearing isAllDesktop first lets ChangeDesktopExecuted act again while the half
            // layout is shown.
            isAllDesktop = false;
            BribeRex.Common.ServiceRegistry.WinBase.HalfShowDesktop();
            BribeRex.Common.ServiceRegistry.WinBase.FromWin?.Maximized();
            ScreenHelper.Instance.MainChangeScreen(BribeRex.Common.ServiceRegistry.WinBase.GetWinTeaching());
            BribeRex.Common.ServiceRegistry.WinBase.GetWinTeaching().HideMinorTeaching();
        }
        private void AllDesktopExecuted()
        {
            // While isAllDesktop is true, ChangeDesktopExecuted does nothing, until
            // HalfDesktopExecuted clears it.
            isAllDesktop = true;
            // Minimized(false) is called only when the teaching window is not already minimized.
            if (BribeRex.Common.ServiceRegistry.WinBase.GetWinTeaching().WindowState != WindowState.Minimized)
            {
                BribeRex.Common.ServiceRegistry.WinBase.GetWinTeaching().Minimized(false);
            }
            ScreenHelper.Instance.ScreenChangeMain(BribeRex.Common.ServiceRegistry.WinBase);
            // The main window's final layout is applied 0.2 seconds after the screen switch, first
            // returning it to Normal if it is maximized or minimized, then calling AllShowDesktop.
            TimeHelper.Instance.WaitSomeTimeRun(System.TimeSpan.FromSeconds(0.2), () =>
            {
                if (BribeRex.Common.ServiceRegistry.WinBase.WindowState != WindowState.Normal)
                {
                    BribeRex.Common.ServiceRegistry.WinBase.WindowState = WindowState.Normal;
                }
                BribeRex.Common.ServiceRegistry.WinBase.AllShowDesktop();
            });

        }
        private void ChangeDesktopExecuted()
        {
            // Switching desktops is ignored in the full-desktop layout set by AllDesktopExecuted.
            if (!isAllDesktop)
            {
                BribeRex.Common.ServiceRegistry.WinBase.ChangeDesktop();
            }
        }
        #endregion

    }
}
