/*
 * Turns toolbar actions into Prism DelegateCommands and implements a group of them: putting a
 * planet model on a new page, opening the teaching and experiment resource windows, hiding or
 * closing the main window, saving every page as a JPG, and taking screenshots. Most handlers first
 * close the open popups on ServiceRegistry.WinBase and then reach shared services through
 * ServiceRegistry. Screenshots pass through the winCapture field. ChooseSnapExecuted creates or
 * reuses the chooser window. Its SelectedCapture event calls SnapExecuted or SnapCustomExecuted,
 * SnapExecuted builds a SnapWindow owned by that chooser, and the chooser's Closed event releases
 * the field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.UI.Capture;
using BribeRex.ViewModels.Page;
using TalmeRen.Cloud;
using TalmeRen.Cloud.UI.BrasatorExperiment;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Extension.Entity.Models3D;
using TalmeRen.Snap;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using BrasatorLog;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.ViewModels.Core
{
    public partial class ToolBarVM : NotificationObject
    {
        #region 初始化命令

        /// <summary>
        /// Assigns each command property of this partial class a new DelegateCommand. The generic
        /// forms (string, object, int[], Dictionary&lt;string, string&gt;) pass the command
        /// parameter on to the handler, while the plain forms ignore it. These are plain
        /// assignments, so calling this method again replaces every command with a new instance.
        /// </summary>
        private void InitCommand()
        {
            AddPolygonCommand = new DelegateCommand(AddPolygonExecuted);
            AddMathFunctionCommand = new DelegateCommand(AddMathFunctionExecuted);
            AddGeometryCircleCommand = new DelegateCommand(AddGeometryCircleExecuted);
            AddShapeCommand = new DelegateCommand<string>(AddShapeExecuted);
            AddCurveShapeCommand = new DelegateCommand(AddCurveShapeExecuted);
            AddTeachingShapeCommand = new DelegateCommand<object>(AddTeachingShapeExecuted);
            AddLineSegmentCommand = new DelegateCommand(AddLineSegmentCommandExecuted);
            Add3DCubeCommand = new DelegateCommand(Add3DCubeCommandExecuted);
            Add3DCylinderCommand = new DelegateCommand(Add3DCylinderCommandExecuted);
            Add3DConeCommand = new DelegateCommand(Add3DConeCommandExecuted);
            AddTextCommand = new DelegateCommand(AddTextExecuted);
            AddVerticalTextCommand = new DelegateCommand(AddVerticalTextExecuted);
            OpenFileExploreCommand = new DelegateCommand(OpenFileExploreExecuted);
            AddTableCommand = new DelegateCommand<int[]>(AddTableExecuted);
            AddMindMapTreeCommand = new DelegateCommand(AddMindMapTreeExecuted);
            OpenFileInTeachingCommand = new DelegateCommand(OpenFileInTeachingExecuted);
            AddChsTableCommand = new DelegateCommand(AddChsTableExecuted);
            AddPoetryCommand = new DelegateCommand(AddPoetryExecuted);
            AddEnTableCommand = new DelegateCommand(AddEnTableExecuted);
            AddExternalFormulaCommand = new DelegateCommand(AddExternalFormulaExecuted);
            AddExternalChemistryCommand = new DelegateCommand(AddExternalChemistryExecuted);
            ImportPPTCommand = new DelegateCommand(ImportPPTExecuted);
            ImportWordCommand = new DelegateCommand(ImportWordExecuted);
            ImportExcelCommand = new DelegateCommand(ImportExcelExecuted);
            ImportPDFCommand = new DelegateCommand(ImportPDFExecuted);
            ChooseSnapCommand = new DelegateCommand(ChooseSnapExecuted);
            SnapCommand = new DelegateCommand(SnapExecuted);
            SnapWinCommand = new DelegateCommand(SnapWinExecuted);
            SnapCustomCommand = new DelegateCommand(SnapCustomExecuted);
            SnapAllCommand = new DelegateCommand(SnapAllExecuted);
            ImportXBDCommand = new DelegateCommand(ImportXBDExecuted);
            ExportXBDCommand = new DelegateCommand(ExportXBDExecuted);
            SaveAsCommand = new DelegateCommand(SaveAsExecuted);
            CreateDocumentCommand = new DelegateCommand(CreateDocumentExecuted);
            OpenEduResourceCommand = new DelegateCommand(OpenResourceLibraryExecuted);
            OpenLibResourceCommand = new DelegateCommand(OpenLibResourceExecuted);
            SavePageImageCommand = new DelegateCommand(SavePageImageExecuted);
            ExitEasyBoardCommand = new DelegateCommand(ExitEasyBoardExecuted);
            HelpCommand = new DelegateCommand(HelpExecuted);
            FeedbackCommand = new DelegateCommand(FeedbackExecuted);
            InstructionsCommand = new DelegateCommand(InstructionsExecuted);
            OpenCurtainCommand = new DelegateCommand(OpenCurtainExecuted);
            OpenCLoudCoursewareCommand = new DelegateCommand(OpenCLoudCoursewareExecuted);
            QrCodeShareCommand = new DelegateCommand(ShareFileByQrCode);
            UploadFilesForEvaluationCommand = new DelegateCommand<Dictionary<string, string>>(UploadFilesForEvaluationExecuted);

            UploadFilesForEvaluationShowOptionsCommand = new DelegateCommand(UploadFilesForEvaluationShowOptionsExecuted);
            UploadCommand = new DelegateCommand(UploadFileToCloud);
            UploadCommand_Rename = new DelegateCommand(UploadFileToCloud_Rename);
            SelectorCommand = new DelegateCommand(SelectorExecuted);
            PathSelectionCommand = new DelegateCommand(PathSelectionExecuted);
            BoxSelectionCommand = new DelegateCommand(BoxSelectionExecuted);
            PreviewCommand = new DelegateCommand(PreviewExecuted);
            GestureZoomCommand = new DelegateCommand(GestureZoomExecuted);
            ShowHomeworkWndCommand = new DelegateCommand(ShowHomeworkWndExecuted);
            ShowResourceCenterWndCmd = new DelegateCommand(ShowResourceCenterWndExecuted);
            ShowCapturCommand = new DelegateCommand(ShowCapturExecuted);
            ShowPaintBoardCommand = new DelegateCommand(ShowPaintBoardExecuted);
            ShowSelectorViewCommand = new DelegateCommand<object>(ShowSelectorViewExecuted);
            EraserCommand = new DelegateCommand(EraserExecuted);
            CircleEraserCommand = new DelegateCommand(CircleEraserExecuted);
            PointEraserCommand = new DelegateCommand(PointEraserExecuted);
            AllSelectionCommand = new DelegateCommand(AllSelectionExecuted);
            PencilCommand = new DelegateCommand(PencilExecuted);
            SoftPenCommand = new DelegateCommand(SoftPenExecuted);
            ShowEraserSettingViewCommand = new DelegateCommand<object>(ShowEraserSettingViewExecuted);
            UndoCommand = new DelegateCommand(UndoExecuted);
            RedoCommand = new DelegateCommand(RedoExecuted);
            MoreToolsCommand = new DelegateCommand(MoreToolsExecuted);
            ChangedPenColorCommand = new DelegateCommand<object>(ChangedPenColorExecuted);
            ChangedPenSizeCommand = new DelegateCommand(ChangedPenSizeExecuted);
            ChangedPenSizeBySizeCommand = new DelegateCommand<object>(paramSize =>
            {
                // The parameter must be a boxed int. Any other type, or null, becomes a null int?
                // and falls to the default case. For example, 2 gives DblPenSize 16 and 3 gives
                // 22, while 7, the string "2" or null all give 4.
                var size = paramSize as int?;
                switch (size)
                {
                    case 0:
                        DblPenSize = 4d;
                        break;
                    case 1:
                        DblPenSize = 8d;
                        break;
                    case 2:
                        DblPenSize = 16d;
                        break;
                    case 3:
                        DblPenSize = 22d;
                        break;
                    default:
                        DblPenSize = 4d;
                        break;
                }
                // DblPenSize is written before ChangedPenSizeExecuted runs, so that handler sees
                // the newly chosen width.
                ChangedPenSizeExecuted();
            });
            ShowEasyBoardCommand = new DelegateCommand(ShowEasyBoardExecuted);
            OpenMagnifierCommand = new DelegateCommand(OpenMagnifierExecuted);
            OpenPPTHelperMagnifierCommand = new DelegateCommand<object>(OpenPPTHelperMagnifierExecuted);
            ScratchCommand = new DelegateCommand(ScratchExecuted);
            OpenSpotlightCommand = new DelegateCommand(OpenSpotlightExecuted);
            OpenXRayedCommand = new DelegateCommand(OpenXRayedExecuted);
            OpenTimerCommand = new DelegateCommand(OpenTimerExecuted);
            OpenCameraCommand = new DelegateCommand(OpenCameraExecuted);
            OpenRulerCommand = new DelegateCommand(OpenRulerExecuted);
            Open45TriangleRulerCommand = new DelegateCommand(Open45TriangleRulerExecuted);
            Open30TriangleRulerCommand = new DelegateCommand(Open30TriangleRulerExecuted);
            TurnOffTheLightCommand = new DelegateCommand(TurnOffTheLightExecuted);
            OpenProtractorCommand = new DelegateCommand(OpenProtractorExecuted);
            OpenTeachingChildToolPanelCommand = new DelegateCommand<object>(OpenTeachingChildToolBarPanelExecuted);
            OpenCompassesCommand = new DelegateCommand(OpenCompassesExecuted);
            OpenCommentCommand = new DelegateCommand(OpenCommentExecuted);
            OpenGroupCommentCommand = new DelegateCommand(OpenGroupCommentExecuted);
            ChangedTextureSelectionCommand = new DelegateCommand(ChangedTextureSelectionExecuted);
            ChangedObjectSelectionCommand = new DelegateCommand(ChangedObjectSelectionExecuted);
            LoadedTextureSelectionCommand = new DelegateCommand(LoadedTextureSelectionExecuted);
            LoadedObjectSelectionCommand = new DelegateCommand(LoadedObjectSelectionExecuted);

            DesktopMouseCommand = new DelegateCommand(DesktopMouseExecute);
            DesktopPenCommand = new DelegateCommand(DesktopPenExecute);
            DesktopEraserCommand = new DelegateCommand(DesktopEraserExecute);
            DesktopEraserPageCommand = new DelegateCommand(DesktopEraserPageExecute);
            DesktopSnapCommand = new DelegateCommand(DesktopSnapExecuted);
            DesktopMaximizedCommand = new DelegateCommand(DesktopMaximizedExecuted);
            DrawSubjectPicCommand = new DelegateCommand<object>(DrawSubjectPicExcuted);
            DrawSubjectFlashCommand = new DelegateCommand<object>(DrawSubjectFlashExcuted);
            AddStarModelCommand = new DelegateCommand<object>(AddStarModelExcuted);
            AddExtendChartCommand = new DelegateCommand<object>(AddExtendChartExcuted);

            OpenTestQuestionsCommand = new DelegateCommand(OpenTestQuestionsCommandExecuted);
            AddGameCommand = new DelegateCommand(AddGameExcuted);

            ExportJPGCommand = new DelegateCommand(ExportJPGExcuted);
            ExportPDFCommand = new DelegateCommand(ExportPDFExcuted);
            ProcessStartCommand = new DelegateCommand<object>(ProcessStartExecuted);
            ProcessPathAddCommand = new DelegateCommand<object>(ProcessPathAddExecuted);

            EBookCommand = new DelegateCommand(EBookPathStartExeuted);

            AddYuGuTuCommand = new DelegateCommand(AddYuGuTuExcuted);
            AddZuZhiJGCommand = new DelegateCommand(AddZuZhiJGExcuted);

            changeScree = new DelegateCommand(MainScrennChangedSecondaryScreen);
            ChangeModeCopy = new DelegateCommand(MainChangeModeCopy);
            ChangeModeExtend = new DelegateCommand(MainChangeModeExtend);
            HalfDesktop = new DelegateCommand(HalfDesktopExecuted);
            AllDesktop = new DelegateCommand(AllDesktopExecuted);
            ChangeDesktop = new DelegateCommand(ChangeDesktopExecuted);
        }

        #endregion

        #region 星球模型-命令实现


        private void AddStarModelExcuted(object starModelType)
        {
            // Switches to path selection mode before the argument is checked. The mode therefore
            // changes even when the parameter is rejected and nothing is inserted.
            BribeRex.Common.ServiceRegistry.DocumentVM.ToolBarVM.TryToSwitchToPathSelectionMode();
            //获取星球模型类型
            TeachingToolBarBase starType = starModelType as TeachingToolBarBase;
            // Only a loaded TeachingToolBarBase is accepted. Null, any other type, or an entry
            // whose IsLoaded is false ends the command with no page added.
            if (starType == null || !starType.IsLoaded)
            {
                return;
            }
            // The planet always goes on a freshly added page rather than the current one. On that
            // page BlChangeBackground is cleared and the background is set to the universe image
            // under the application domain path.
            var pageVM = BribeRex.Common.ServiceRegistry.DocumentVM.PageControllerVM.AddNewPage();
            //配置星球页面背景

            pageVM.SwPage.BlChangeBackground = false;
            pageVM.PageContent.SetBackgroundByImage(IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.AppDoaminPath, @"Images\Background\BgImage\universe.jpg"));
            // Forces a synchronous layout pass of the page content after the background change and
            // before any design item is added.
            pageVM.PageContent.UpdateLayout();

            var starModelItem =
                SWElementFactory.Create(SWElementType.SWStarModel) as SWStarModel;
            //星球数据

            starModelItem.StarType = starType.ObjParameter.ToString().StringToEnum<SWStarType>();
            var starData = new SWStar();
            starData.ID = Guid.Empty;
            starData.StarType = starType.ObjParameter.ToString();
            //星球贴图
            var starImgPath = GetStarImageByType(starData.StarType);
            // Textures are copied with ImportFileHelper.CopyFile, and the model stores the paths
            // of the copies (NewCopyedPath), not the bundled originals. The HD and thumbnail
            // versions are copied separately.
            starData.HDMaterial = ImportFileHelper.CopyFile(starImgPath).NewCopyedPath;
            var starThumbnailImgPath = GetStarImageByType(starData.StarType, false);
            starData.ThumbnailMaterial = ImportFileHelper.CopyFile(starThumbnailImgPath).NewCopyedPath;
            //加入模型
            if (starModelItem.StarType == SWStarType.Saturn)
            {
                // Saturn also copies its ring textures, HD and thumbnail.
                var imagePath = GlobalVariables.SWAppPath.StarPicPath + @"/saturn/hd_ring.png";
                starData.HDRingMaterial = ImportFileHelper.CopyFile(imagePath).NewCopyedPath;
                imagePath = GlobalVariables.SWAppPath.StarPicPath + @"/saturn/thumbnail_ring.png";
                starData.ThumbnailRingMaterial = ImportFileHelper.CopyFile(imagePath).NewCopyedPath;
            }
            starModelItem.Data = starData;
            // The design item is built from the element, sized to its own default size, placed at
            // the top-left corner (0, 0) and then added to ServiceRegistry.DesignerPage.
            var designeritem = DesignerItemFactory.Create(starModelItem);
            var itemSize = designeritem.GetDefaultSize();
            designeritem.SetItemRect(0, 0, itemSize.Width, itemSize.Height);
            BribeRex.Common.ServiceRegistry.DesignerPage.AddDesignerItem(designeritem);
            List<OperaterParamBase> operParamList = new List<OperaterParamBase>();
            // Undo history gets one INSERT entry for the whole page. OldAttribute is empty, and
            // NewAttribute is the page's JSON, serialized after the planet item has been added.
            operParamList.Add(new PageUpdateOperaterParam()
            {
                ID = pageVM.SwPage.Guid,
                Type = SWElementType.SWPage,
                Action = SWOperationAction.INSERT,
                OldAttribute = string.Empty,
                NewAttribute = pageVM.SwPage.ToJson(),
            });

            BribeRex.Common.ServiceRegistry.HistoryHelper.AddHistory(operParamList);
            // Ends by clearing the selection and raising the selection-changed notification
            // through ClearAndCallSelectionChanged.
            BribeRex.Common.ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
        }

        //在这个方法里面去查找贴图所对应的path
        public string GetStarImageByType(string type, bool isHd = true)
        {
            // Builds the texture path as StarPicPath + "/<name>/<prefix>_<name>.jpg", where the
            // prefix is hd or, when isHd is false, thumbnail. For example, type "Saturn" with isHd
            // false gives StarPicPath + "/saturn/thumbnail_saturn.jpg". Because the type is
            // lowercased first, case does not matter. A name outside the ten cases leaves
            // imagePath empty, so the bare StarPicPath is returned. A null type throws at ToLower.
            Stopwatch timer = new Stopwatch();
            timer.Start();
            string imagePath = "";
            string hd = "hd";
            if (isHd == false)
            {
                hd = "thumbnail";
            }
            switch (type.ToLower())
            {
                case "earth":
                    imagePath = @"/earth/" + hd + "_earth.jpg";
                    break;
                case "moon":
                    imagePath = @"/moon/" + hd + "_moon.jpg";
                    break;
                case "sun":
                    imagePath = @"/sun/" + hd + "_sun.jpg";
                    break;
                case "mercury":
                    imagePath = @"/mercury/" + hd + "_mercury.jpg";
                    break;
                case "venus":
                    imagePath = @"/venus/" + hd + "_venus.jpg";
                    break;
                case "mars":
                    imagePath = @"/mars/" + hd + "_mars.jpg";
                    break;
                case "jupiter":
                    imagePath = @"/jupiter/" + hd + "_jupiter.jpg";
                    break;
                case "saturn":
                    imagePath = @"/saturn/" + hd + "_saturn.jpg";
                    break;
                case "uranus":
                    imagePath = @"/uranus/" + hd + "_uranus.jpg";
                    break;
                case "neptune":
                    imagePath = @"/neptune/" + hd + "_neptune.jpg";
                    break;
            }
            return GlobalVariables.SWAppPath.StarPicPath + imagePath;
        }

        #endregion

        #region 打开资源库

        /// <summary>
        /// 打开教学资源库
        /// </summary>
        private void OpenResourceLibraryExecuted()
        {
            // Login is required first: when CheckLogin fails, the command returns without closing
            // popups. Login is checked once more after CloseAllPopup, and the resource platform
            // opens only if both checks pass.
            if (!CheckLogin())
            {
                return;
            }
            try
            {
                ServiceRegistry.WinBase.CloseAllPopup();

                if (!CheckLogin())
                {
                    return;
                }
                // CloudResource.Instance is shared, so each handler is removed before it is added.
                // Repeated opens therefore leave the main window's progress handlers attached once
                // instead of stacking duplicates.
                CloudResource.Instance.OnProgressStarted -= ServiceRegistry.WinBase.OnProgressStarted;
                CloudResource.Instance.OnProgressStarted += ServiceRegistry.WinBase.OnProgressStarted;
                CloudResource.Instance.OnProgressEnd -= ServiceRegistry.WinBase.OnProgressEnd;
                CloudResource.Instance.OnProgressEnd += ServiceRegistry.WinBase.OnProgressEnd;
                CloudResource.Instance.OpenResourcePlatform();
            }
            catch (Exception exception)
            {
                // Any failure while opening is shown to the user with the full text of the
                // exception.
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        /// <summary>
        /// 打开实验资源库
        /// </summary>
        private void OpenLibResourceExecuted()
        {
            if (!CheckLogin())
            {
                return;
            }
            try
            {
                ServiceRegistry.WinBase.CloseAllPopup();
                if (!CheckLogin())
                {
                    return;
                }
                // Creates a new experiment window on every call and shows it modally over the main
                // window. Items inserted from it go to DesignerPage.CreateExperimentFlashItem
                // through InsertToBoardAction. ShowDialog blocks this handler until the window
                // closes.
                WinExperimentMain winExperimentMain = new WinExperimentMain();
                winExperimentMain.ExperimentView.InsertToBoardAction = ServiceRegistry.DesignerPage.CreateExperimentFlashItem;
                winExperimentMain.Owner = ServiceRegistry.WinBase;
                winExperimentMain.ShowDialog();

            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }
        #endregion



        #region 保存页面截图和退出易黑板

        /// <summary>
        /// 退出易黑板
        /// </summary>
        private void ExitEasyBoardExecuted()
        {
            try
            {
                ServiceRegistry.WinBase.CloseAllPopup();
                // In tools mode the main window is hidden instead of closed. The secondary
                // teaching view is then shown only outside EducationAssistant startup and only
                // when ScreenModeHelper.GetScreen returns 2.
                if (ServiceRegistry.WinBase.IsTools)
                {
                    ServiceRegistry.WinBase.Hide();
                    if (StartupManager.Instance.Mode != AppStartupMode.EducationAssistant && ScreenModeHelper.GetScreen() == 2)
                        ServiceRegistry.WinBase.ShowMinorTeaching();
                }
                else
                {
                    ServiceRegistry.WinBase.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures here go to the log only, with no message box.
                LogManager.WriteLog(ex.Message, ex);
            }

        }

        /// <summary>
        /// 保存页面截图
        /// </summary>
        private void SavePageImageExecuted()
        {
            // Nothing happens when the folder dialog returns null or an empty string.
            string strFolder = IOHelper.Instance.FolderBrowserDialog("请选择保存位置");
            if (!string.IsNullOrEmpty(strFolder))
            {
                IOHelper.Instance.CreateDir(strFolder);
                // The work runs on a background task that starts the progress animation, but
                // rendering the pages is marshalled back to the UI thread with Dispatcher.Invoke,
                // because WPF visuals can only be rendered on the thread that owns them. Invoke
                // waits for that work, so OnProgressEnd and the success message come only after
                // every page is saved.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.ImageLoad, "正在保存课件，请稍等！"));
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            foreach (PageVM pageVM in ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM)
                            {
                                // Each file is named by page number and the current time to the
                                // second. For example, page 3 becomes 3_ followed by a 14-digit
                                // yyyyMMddHHmmss stamp and .jpg. The stamp is taken per page, so
                                // pages saved across a second boundary carry different stamps.
                                string path = IOHelper.Instance.CombinePath(strFolder, pageVM.SwPage.IntPageNumber.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                                var designPage = pageVM.PageContent;
                                // Renders the page's plRoot visual at the page's own DblWidth and
                                // DblHeight, converted to integers, rather than at its on-screen
                                // size.
                                ImageHelper.Instance.SaveVisualToImage(designPage.plRoot, pageVM.SwPage.DblWidth.ToInt32(), pageVM.SwPage.DblHeight.ToInt32(), path, ImageHelper.ImageFormat.JPG);
                            }
                        });
                        ServiceRegistry.WinBase.OnProgressEnd(this, null);
                        ShowMessageBox.Show("保存成功！");
                    }
                    catch (Exception exception)
                    {
                        // The progress animation is ended on the error path too, so a failure on
                        // any page does not leave it running. Files already written before the
                        // failure remain in the folder.
                        ServiceRegistry.WinBase.OnProgressEnd(this, null);
                        ShowMessageBox.ShowError(exception.ToString(), exception);
                    }

                });
            }

        }


        #endregion

        #region 截屏

        /// <summary>
        /// 选择截屏
        /// </summary>
        private void ChooseSnapExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            // The chooser window is kept in winCapture and reused while it is open. A new one is
            // created only after WinCapture_Closed has set the field back to null. Removing each
            // handler before adding it keeps every handler attached once.
            if (winCapture == null)
            {
                winCapture = new WinChooseCapture();
                winCapture.Owner = ServiceRegistry.WinBase;
                winCapture.Closed -= WinCapture_Closed;
                winCapture.Closed += WinCapture_Closed;
                winCapture.SelectedCapture -= WinCapture_SelectedCapture;
                winCapture.SelectedCapture += WinCapture_SelectedCapture;
            }

            winCapture.Show();
        }

        /// <summary>
        /// Code 1 starts a full capture through SnapExecuted, and code 2 starts a custom capture
        /// through SnapCustomExecuted. Any other code is ignored. The chooser is hidden rather than
        /// closed, so winCapture stays set and can be the Owner of the SnapWindow that SnapExecuted
        /// creates.
        /// </summary>
        private void WinCapture_SelectedCapture(object sender, int e)
        {
            switch (e)
            {
                case 1:
                    winCapture.Visibility = Visibility.Hidden;
                    SnapExecuted();
                    break;
                case 2:
                    winCapture.Visibility = Visibility.Hidden;
                    SnapCustomExecuted();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Removes the closed chooser from the ElementManager and clears the field. The next
        /// ChooseSnapExecuted then builds a fresh window, since a closed WPF window cannot be shown
        /// again.
        /// </summary>
        private void WinCapture_Closed(object sender, EventArgs e)
        {
            ServiceRegistry.Get<ElementManager>().Remove<WinChooseCapture>(winCapture);
            winCapture = null;
        }

        /// <summary>
        /// 获取截屏设置信息
        /// </summary>
        /// <returns></returns>
        private bool GetCaptureSetting()
        {
            // Reads the Default key of the Screenshot section from the Config.ini file under the
            // system document path. Returns true only when the value parses as boolean true. An
            // empty, missing or unparsable value, such as yes, gives false.
            string type = new IniFiles(GlobalVariables.SWAppPath.GetSystemDocumentPath() + @"\" + @"TalmeRenConfig\TalmeRen\Config.ini").IniReadValue("Screenshot", "Default");
            if (!string.IsNullOrEmpty(type))
            {
                bool result = false;
                if (bool.TryParse(type, out result))
                {
                    return result;
                }

            }
            return false;
        }

        /// <summary>
        /// 截屏
        /// </summary>
        private void SnapExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            // The setting read by GetCaptureSetting decides whether the main window shows or
            // closes its desktop view before the capture starts.
            if (GetCaptureSetting())
            {
                ServiceRegistry.WinBase.ShowDesktop();
            }
            else
            {
                ServiceRegistry.WinBase.CloseDesktop();
            }

            // The capture is prepared on a background task, so the 500 ms wait does not block the
            // UI thread. The SnapWindow itself is then created through the main window's
            // dispatcher.
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(500);//延时截屏，避免图片上有提示快捷键的图标
                ((DispatcherObject)ServiceRegistry.WinBase).Dispatcher.Invoke(new Action(() =>
                    {
                        // The SnapWindow starts hidden and is owned by winCapture. When
                        // SnapCommand is invoked directly, winCapture is null and the window has
                        // no owner. The main window is activated before capture_Rectangle runs,
                        // and the result comes back through WinSnap_GetImageEvent, attached once
                        // per window.
                        var winSnap = new SnapWindow
                        {
                            Visibility = Visibility.Hidden
                            ,
                            Owner = winCapture
                        };

                        ((Window)ServiceRegistry.WinBase)?.Activate();
                        winSnap.GetImageEvent -= WinSnap_GetImageEvent;
                        winSnap.GetImageEvent += WinSnap_GetImageEvent;
                        winSnap.capture_Rectangle();
                    }));

            });
        }
        #endregion
    }
}
