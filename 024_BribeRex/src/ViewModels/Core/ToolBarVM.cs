/*
 * Holds a drawing toolbar's bindable state (tool toggles, selector title and icon, pen size and
 * colour, popup placement, opacity, texture and stamp pen lists) and the handlers behind its
 * commands, which forward work to ServiceRegistry.DesignerMode and ServiceRegistry.WinBase.
 * Choosing a selector mode sets the designer operation type, then also switches the first curtain
 * paper and any flash player tool into select mode. Resource-center download events become a
 * DownloadAndInsertData object, serialised to JSON and handed to an external process as
 * command-line arguments. Import events wrap ImportFileHelper calls in the progress animation and
 * put the designer back into selector mode afterwards. Magnifier windows are tracked per screen
 * board through a shared SmallToolsAgent dictionary, and the recorder launch is guarded by a
 * StartupManager.DictApps entry.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.UI.Capture;
using TalmeRen.Cloud;
using TalmeRen.Entity.AppCommunication;
using TalmeRen.Entity.Elements.Cloud;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FlashPlayer;
using TalmeRen.SmallTools.UI.MainWindow;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.WritingPaper.UserControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BribeRex.ViewModels.Core
{
    public partial class ToolBarVM : NotificationObject
    {

        public CustomizedToolBarDelegate CustomizedToolBar;
        public Action ResetCustomizedToolBar;

        #region PPT辅助
        /// <summary>
        /// Holds the PPT helper magnifier window; a non-null value means it is open, and
        /// ClosePPTMagnifier resets it to null after closing.
        /// </summary>
        private MagnifierSpotlight _pptHelperMagnifier;

        public CustomizedToolBarWindowDelegate CustomizedToolBarWindow;
        #endregion

        //开启工具面板的方法，在启动的时候，需要赋值
        public Action<TeachingToolBar> OpenChildToolBarPanelCallback;

        #region 属性
        /// <summary>
        /// Plain auto-properties: setting them raises no change notification, unlike the properties
        /// below.
        /// </summary>
        public String TexturePenFile { get; set; }
        public String ImagePenFile { get; set; }
        #endregion

        private bool isAISelPenColor;

        /// <summary>
        /// Each notifying setter raises RaisePropertyChanged with the property name as a literal
        /// string, so renaming a property also means changing that string or bindings stop
        /// updating.
        /// </summary>
        public bool IsAISelPenColor
        {
            get { return isAISelPenColor; }
            set
            {
                isAISelPenColor = value;
                RaisePropertyChanged("IsAISelPenColor");
            }
        }

        /// <summary>
        /// Backing field for IsCheckedPenMode, which is declared after IsCheckedSelector.
        /// </summary>
        private bool isCheckedPenMode;
        public bool IsCheckedSelector
        {
            get { return isCheckedSelector; }
            set
            {
                isCheckedSelector = value;
                RaisePropertyChanged("IsCheckedSelector");
            }
        }

        public bool IsCheckedPenMode
        {
            get { return isCheckedPenMode; }
            set
            {
                isCheckedPenMode = value;
                RaisePropertyChanged("IsCheckedPenMode");
            }
        }


        /// <summary>
        /// SelectorExecuted compares this title with the string PathSelectionExecuted assigns, to
        /// decide which selection mode to restore.
        /// </summary>
        public string SelectorTitle
        {
            get { return selectorTitle; }
            set
            {
                selectorTitle = value;
                RaisePropertyChanged("SelectorTitle");
            }
        }

        private bool isCheckedEraser;
        public bool IsCheckedEraser
        {
            get { return isCheckedEraser; }
            set
            {
                isCheckedEraser = value;
                RaisePropertyChanged("IsCheckedEraser");
            }
        }

        public string EraserTitle
        {
            get { return eraserTitle; }
            set
            {
                eraserTitle = value;
                RaisePropertyChanged("EraserTitle");
            }
        }

        private bool isShowEraserSettingView;
        public bool IsShowEraserSettingView
        {
            get { return isShowEraserSettingView; }
            set
            {
                isShowEraserSettingView = value;
                RaisePropertyChanged("IsShowEraserSettingView");
            }
        }

        private bool isShowSelectorView;
        public bool IsShowSelectorView
        {
            get { return isShowSelectorView; }
            set
            {
                isShowSelectorView = value;
                RaisePropertyChanged("IsShowSelectorView");
            }
        }

        private bool isShowMoreView;
        public bool IsShowMoreView
        {
            get { return isShowMoreView; }
            set
            {
                isShowMoreView = value;
                RaisePropertyChanged("IsShowMoreView");
            }
        }

        /// <summary>
        /// Assigned from application resources by PathSelectionExecuted and BoxSelectionExecuted,
        /// so the button icon follows the last chosen selection mode.
        /// </summary>
        public Visual SelectorImage
        {
            get { return selectorImage; }
            set
            {
                selectorImage = value;
                RaisePropertyChanged("SelectorImage");
            }
        }
        /// <summary>
        /// The setter only stores and notifies; the designer receives the new size only when
        /// NewBrushDblPenSize is called.
        /// </summary>
        public double DblPenSize
        {
            get { return dblPenSize; }
            set
            {
                dblPenSize = value;
                RaisePropertyChanged("DblPenSize");
            }
        }
        /// <summary>
        /// Re-raises DblPenSize even if it did not change, then pushes both the current size and
        /// PenColor to the designer in one UpdateRenderAttributes call.
        /// </summary>
        public void NewBrushDblPenSize()
        {
            RaisePropertyChanged("DblPenSize");
            ServiceRegistry.DesignerMode.UpdateRenderAttributes(DblPenSize, PenColor);
        }
        /// <summary>
        /// As with DblPenSize, setting the colour alone does not reach the designer;
        /// NewBrushDblPenSize sends it.
        /// </summary>
        public Color PenColor
        {
            get { return penColor; }
            set
            {
                penColor = value;
                RaisePropertyChanged("PenColor");
            }

        }
        //选择颜色面板
        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                selectedColor = value;
                RaisePropertyChanged("SelectedColor");
                // SelectedColorString is computed from SelectedColor, so it must be announced here
                // or bindings to it would keep showing the old colour.
                RaisePropertyChanged("SelectedColorString");
            }

        }
        /// <summary>
        /// WPF Color.ToString gives the #AARRGGBB form, for example opaque red becomes "#FFFF0000".
        /// </summary>
        public string SelectedColorString => SelectedColor.ToString();

        public PlacementMode PopupPlacement
        {
            get { return popupPlacement; }
            set
            {
                // Equal values return early, so assigning the same placement raises no
                // notification.
                if (popupPlacement == value)
                    return;

                popupPlacement = value;
                RaisePropertyChanged("PopupPlacement");
            }
        }

        private double left;
        public double Left
        {
            get
            {
                return left;
            }
            set
            {
                // Left, Top, Width and Height skip equal values but raise no change notification
                // at all, so a value set through them is stored without bindings being told.
                if (left == value)
                {
                    return;
                }

                left = value;
            }
        }

        private double top;
        public double Top
        {
            get
            {
                return top;
            }
            set
            {
                if (top == value)
                {
                    return;
                }

                top = value;
            }
        }

        private double width;
        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                if (width == value)
                {
                    return;
                }

                width = value;
            }
        }

        private double height;
        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                if (height == value)
                {
                    return;
                }

                height = value;
            }
        }

        #region 纹理笔和图章笔
        private ObservableCollection<ImagePenToolBarBase> objectSelectionItems;
        /// <summary>
        /// The setter replaces the whole collection and notifies; adding or removing items is
        /// reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<ImagePenToolBarBase> ObjectSelectionItems
        {
            get { return objectSelectionItems; }
            set
            {
                objectSelectionItems = value;

                RaisePropertyChanged("ObjectSelectionItems");
            }
        }

        private ObservableCollection<ImagePenToolBarBase> textureSelectionItems;
        public ObservableCollection<ImagePenToolBarBase> TextureSelectionItems
        {
            get { return textureSelectionItems; }
            set
            {
                textureSelectionItems = value;
                RaisePropertyChanged("TextureSelectionItems");
            }

        }
        private ImagePenToolBarBase TextureSelectionTemp { get; set; }
        private ImagePenToolBarBase ObjectSelectionTemp { get; set; }
        private ImagePenToolBarBase textureSelectionItem;
        public ImagePenToolBarBase TextureSelectionItem
        {
            get { return textureSelectionItem; }
            set
            {
                textureSelectionItem = value;

                RaisePropertyChanged("TextureSelectionItem");
            }
        }

        private ImagePenToolBarBase objectSelectionItem;
        public ImagePenToolBarBase ObjectSelectionItem
        {
            get { return objectSelectionItem; }
            set
            {
                objectSelectionItem = value;

                RaisePropertyChanged("ObjectSelectionItem");
            }
        }



        #endregion

        #region 上传任务
        private Timer timerUploadFile;
        public Action CoursewareUploadComplete;
        private Dictionary<string, string> UploadFilesForEvaluationInfo;
        private bool isUploadStop;
        #endregion


        /// <summary>
        /// Prism DelegateCommand properties exposed for binding; the generic
        /// DelegateCommand&lt;object&gt; ones receive the view's command parameter as an object.
        /// </summary>
        public DelegateCommand SelectorCommand { get; set; }
        public DelegateCommand PreviewCommand { get; set; }
        public DelegateCommand GestureZoomCommand { get; set; }

        public DelegateCommand ShowHomeworkWndCommand { get; set; }
        public DelegateCommand ShowResourceCenterWndCmd { get; set; }

        public DelegateCommand ShowCapturCommand { get; set; }
        public DelegateCommand ShowPaintBoardCommand { get; set; }
        public DelegateCommand<object> ShowSelectorViewCommand { get; set; }
        public DelegateCommand PathSelectionCommand { get; set; }
        public DelegateCommand BoxSelectionCommand { get; set; }
        public DelegateCommand CircleEraserCommand { get; set; }
        public DelegateCommand PointEraserCommand { get; set; }
        public DelegateCommand AllSelectionCommand { get; set; }
        public DelegateCommand PencilCommand { get; set; }
        public DelegateCommand SoftPenCommand { get; set; }
        public DelegateCommand<object> ShowEraserSettingViewCommand { get; set; }
        public DelegateCommand EraserCommand { get; set; }
        public DelegateCommand UndoCommand { get; set; }
        public DelegateCommand RedoCommand { get; set; }
        public DelegateCommand MoreToolsCommand { get; set; }
        public DelegateCommand<object> ChangedPenColorCommand { get; set; }
        public DelegateCommand ChangedPenSizeCommand { get; set; }
        public DelegateCommand<object> ChangedPenSizeBySizeCommand { get; set; }
        public DelegateCommand ShowEasyBoardCommand { get; set; }
        public DelegateCommand OpenMagnifierCommand { get; set; }
        public DelegateCommand OpenSpotlightCommand { get; set; }
        public DelegateCommand OpenXRayedCommand { get; set; }
        public DelegateCommand OpenTimerCommand { get; set; }
        public DelegateCommand OpenCameraCommand { get; set; }
        public DelegateCommand OpenRulerCommand { get; set; }
        public DelegateCommand Open45TriangleRulerCommand { get; set; }
        public DelegateCommand Open30TriangleRulerCommand { get; set; }
        public DelegateCommand TurnOffTheLightCommand { get; set; }
        public DelegateCommand OpenProtractorCommand { get; set; }
        public DelegateCommand<object> OpenTeachingChildToolPanelCommand { get; set; }

        public DelegateCommand OpenCompassesCommand { get; set; }
        /// <summary>
        /// 备课时用
        /// </summary>
        public DelegateCommand<object> OpenPPTHelperMagnifierCommand { get; set; }
        public DelegateCommand OpenCommentCommand { get; set; }
        public DelegateCommand OpenGroupCommentCommand { get; set; }

        public DelegateCommand ScratchCommand { get; set; }
        public DelegateCommand changeScree { get; set; }
        public DelegateCommand ChangeModeCopy { get; set; }
        public DelegateCommand ChangeModeExtend { get; set; }

        public PrepareCustomizedToolBarDelegate PrepareCustomizedToolBar;

        private bool redoState;
        private bool undoState;
        private const int customizedTeachingToolBarCount = 7;
        private const int customizedPrepareToolBarCount = 6;
        public WinChooseCapture winCapture;
        private bool IsProcessStarted;
        private bool boolPenIsChecked;

        //添加ImagePen选择笔改变命令响应
        public DelegateCommand ChangedTextureSelectionCommand { get; set; }
        public DelegateCommand ChangedObjectSelectionCommand { get; set; }
        public DelegateCommand LoadedTextureSelectionCommand { get; set; }
        public DelegateCommand LoadedObjectSelectionCommand { get; set; }

        /// <summary>
        /// Nulling the field after Close makes a second call a no-op and makes
        /// CheckIsPPTMagnifierOpen return false.
        /// </summary>
        public void ClosePPTMagnifier()
        {
            if (this._pptHelperMagnifier != null)
            {
                _pptHelperMagnifier.Close();
                _pptHelperMagnifier = null;
            }
        }

        public bool CheckIsPPTMagnifierOpen()
        {
            return this._pptHelperMagnifier != null;
        }

        /// <summary>
        /// For each screen board, closes the MagnifierSpotlight registered for it, if any, and
        /// removes the board's key whether or not an entry was found.
        /// </summary>
        public void CloseMagnifier()
        {
            var boards = ScreenHelper.Instance.WinBoards;
            for (int i = 0; i < boards.Count; i++)
            {
                var board = boards[i];
                object oo;
                if (SmallToolsAgent.Instance.WinMagnifierSpotlightDic.TryGetValue(board, out oo))
                {
                    // The as-cast plus ?. means an entry that is null or not a MagnifierSpotlight
                    // is simply skipped before removal.
                    var win = oo as MagnifierSpotlight;
                    win?.Close();
                }
                SmallToolsAgent.Instance.WinMagnifierSpotlightDic.Remove(board);
            }
        }

        /// <summary>
        /// The first board that has an entry decides the result, and later boards are not checked.
        /// For example, if board A maps to null and board B to a window, the result is false. With
        /// no entries at all it returns false.
        /// </summary>
        public bool CheckIsMagnifierOpen()
        {
            var boards = ScreenHelper.Instance.WinBoards;
            for (int i = 0; i < boards.Count; i++)
            {
                var board = boards[i];
                object oo;
                if (SmallToolsAgent.Instance.WinMagnifierSpotlightDic.TryGetValue(board, out oo))
                {
                    return oo != null;
                }
            }
            return false;
        }


        /// <summary>
        /// Starts fully opaque; ToolBarOpacitySetting switches between 1 and 0.3.
        /// </summary>
        private double toolBarOpacity = 1d;
        /// <summary>
        /// 工具栏不透明度，工具栏绑定此值
        /// </summary>
        public double ToolBarOpacity
        {
            get { return toolBarOpacity; }
            set
            {
                toolBarOpacity = value;
                RaisePropertyChanged("ToolBarOpacity");
            }
        }

        /// <summary>
        /// Shows the toolbar fully opaque (true) or faded (false).
        /// </summary>
        public void ToolBarOpacitySetting(bool isOpaque)
        {
            ToolBarOpacity = isOpaque ? 1d : 0.3d;
        }

        /// <summary>
        /// Restores full opacity before switching the light off, so the toolbar is not left in its
        /// faded state.
        /// </summary>
        private void TurnOffTheLightExecuted()
        {
            ToolBarOpacitySetting(true);
            ServiceRegistry.WinBase.IsTurnOffLight = true;

        }



        /// <summary>
        /// Restores the last chosen selection mode. A SelectorTitle equal to the path-selection
        /// string gives PathSelector; any other value, including null before either mode was
        /// picked, gives BoxSelection.
        /// </summary>
        private void SelectorExecuted()
        {
            ServiceRegistry.DesignerMode.SetOperationType(SelectorTitle == "圈选" ? SWOperationType.PathSelector : SWOperationType.BoxSelection);
            IsCheckedSelector = true;


            var elementMgr = ServiceRegistry.Get<ElementManager>();
            // The null-conditional chain skips the curtain step when there is no ElementManager or
            // PageExtendPanel; only the first CurtainPaper found is switched to select mode.
            var curtainPapers = elementMgr?.Get<PageExtendPanel>()?.Children
                                          .OfType<CurtainPaper>()
                                          .ToList();
            if (curtainPapers != null && curtainPapers.Any())
            {
                curtainPapers.First().SelectMode();
            }

            WinFlashPlayer.FlashPlayerViewModelData?.WondowsTool?.SelectMode();
        }

        private void PathSelectionExecuted()
        {
            // FindResource throws if the key is missing; the as-cast yields null if the resource
            // is not a Visual.
            SelectorImage = Application.Current.FindResource("appbar_CursorPointer") as Visual;
            // Storing the title lets SelectorExecuted later return to path selection rather than
            // box selection.
            SelectorTitle = "圈选";
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.PathSelector);
            IsCheckedSelector = true;
        }

        private void BoxSelectionExecuted()
        {
            SelectorImage = Application.Current.FindResource("appbar_BoxSelection") as Visual;
            SelectorTitle = "框选";
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.BoxSelection);
            IsCheckedSelector = true;
        }
        private void PreviewExecuted()
        {
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.Preview);
        }

        private void GestureZoomExecuted()
        {
            // Clears all three tool toggles so no tool button stays checked while the designer is
            // in Zoom mode.
            IsCheckedEraser = IsCheckedSelector = IsCheckedPenMode = false;
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.Zoom);
        }

        private void ShowHomeworkWndExecuted()
        {
            // When CheckLogin returns false, popups stay open and nothing is shown.
            if (!CheckLogin())
            {
                return;
            }
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.WinBase.ShowHomework();
        }

        private void ShowResourceCenterWndExecuted()
        {
            if (!CheckLogin())
            {
                return;
            }
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.WinBase.ShowResourceCenter();
            //统计PPT引导资源中心的次数
            CentralizedControlHelper.AddEnd(OperationInteractiveType.PPT资源中心, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
        }

        /// <summary>
        /// Dispatcher.Invoke runs the block synchronously on the UI thread, so the raising thread
        /// waits until the message has been sent. It differs from the file variant only in the
        /// error tip, the command name and the lack of experiment data.
        /// </summary>
        public void ResourceCenterDownloadStreamAndInsert(object sender, DownloadEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var data = CreateDownloadAndInsertData(e.Url, e.FileName, e.SaveDirectory, "试题下载失败");
                //下载时还能关闭资源中心，由哪方面提示本次操作
                ServiceRegistry.WinBase.ShowTipMsg("开始下载试题", true, 5);
                SendMsgToEDUTray("DownloadStreamAndInsert", JsonHelper.ToJson(data));
            }));
        }

        public void ResourceCenterDownloadFileAndInsert(object sender, DownloadEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var data = CreateDownloadAndInsertData(e.Url, e.FileName, e.SaveDirectory, "文件下载失败", e.ExperimentData);
                //下载时还能关闭资源中心，由哪方面提示本次操作
                ServiceRegistry.WinBase.ShowTipMsg("开始下载文件", true, 5);
                SendMsgToEDUTray("DownloadFileAndInsert", JsonHelper.ToJson(data));
            }));
        }

        /// <summary>
        /// Each call gets a fresh Guid as TaskId, so two downloads of the same URL are still
        /// separate tasks. It expects CloudCenter.Instance.SwUserInfo to be set, and takes the
        /// PageId from whichever page is selected at the moment of the call.
        /// </summary>
        private DownloadAndInsertData CreateDownloadAndInsertData(string url, string saveFileName, string saveDirectory, string errorTip, string experimentData = "")
        {
            var data = new DownloadAndInsertData();
            data.TaskId = Guid.NewGuid().ToString();
            data.UserId = CloudCenter.Instance.SwUserInfo.IntId?.ToString();
            data.Ticket = CloudCenter.Instance.SwUserInfo.StrTicket;
            data.Url = url;
            data.DocumentId = ServiceRegistry.SwDocument.DocumentID.ToString();
            data.PageId = ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.Guid.ToString();
            data.IsTeaching = StartupManager.Instance.IsTeaching;
            data.SaveFileName = saveFileName;
            data.SaveDirectory = saveDirectory;
            data.ErrorTip = errorTip;
            data.ExperimentData = experimentData;
            return data;
        }

        /// <summary>
        /// Starts the process configured as AppConfig.CyraVo with the arguments "command payload",
        /// e.g. "DownloadFileAndInsert" followed by the encoded JSON. The payload goes through
        /// ToBase64String rather than being sent as raw JSON, whose spaces and quotes would split
        /// it into several command-line arguments.
        /// </summary>
        private void SendMsgToEDUTray(string command, string args)
        {
            var proc = StartupManager.AppConfig.CyraVo;
            ProcessHelper.Instance.Start(proc, $"{command} {args.ToBase64String()}");
        }

        /// <summary>
        /// e.Args is taken as the PPT file path; any failure, including a null Args, is shown to
        /// the user with the full exception text.
        /// </summary>
        public void ResourceCenterImportPPT(object sender, CommonEventArgs e)
        {
            try
            {
                var filePath = e.Args.ToString();
                PPTHelper.ImportPPTToPage(filePath);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// async void cannot pass exceptions back to the event raiser, so every failure has to be
        /// caught and reported inside this method.
        /// </summary>
        public async void ResourceCenterImportFiles(object sender, CommonEventArgs e)
        {
            try
            {
                // The progress animation starts here. ImportFiles and ImportTeachingDocument end
                // it themselves; an unsupported file ends it below, and so does the catch.
                ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.StretchAndRotation, "正在导入文件"));
                var filePath = e.Args.ToString();
                // The file extension decides the branch: the listed office, PDF, text, picture and
                // music types go through ImportFiles, WPS files through ImportTeachingDocument,
                // and anything else only ends the progress animation.
                var fileType = TalmeRen.Entity.GlobalVariables.SWFileSuffix.CheckIfIsSupportImport(IOHelper.Instance.GetExtension(filePath));
                switch (fileType)
                {
                    case SWFileType.Word:
                    case SWFileType.Excel:
                    case SWFileType.PowerPoint:
                    case SWFileType.PDF:
                    case SWFileType.Text:
                    case SWFileType.Picture:
                    case SWFileType.Music:
                        {
                            // Only one path is passed, so only the first returned item is styled
                            // and renamed.
                            var designerItems = await ImportFileHelper.ImportFiles(new string[] { filePath });

                            var designerItem = designerItems[0];
                            // Gives the imported item a black drop shadow: opacity 0.5, depth 2,
                            // blur radius 15, direction 315.
                            designerItem.SwElement.BlHasEffect = true;
                            designerItem.SwElement.DblShadowOpacity = 0.5;
                            designerItem.SwElement.IntShadowDepth = 2;
                            designerItem.SwElement.IntShadowBlurRadius = 15;
                            designerItem.SwElement.IntShadowDirection = 315;
                            designerItem.SwElement.StrShadowColor = "#000000";

                            // The caller's display name replaces the item's file name only when it
                            // is not an empty string.
                            if (e.filename != "")
                            {
                                this.UpdateFileName(designerItem, e.filename);
                            }

                            // Goes through the window's dispatcher so ExecuteSelector runs on the
                            // UI thread, whatever thread the code after the await resumed on.
                            ServiceRegistry.WinBase.Dispatcher.Invoke(new Action(() =>
                            {
                                DesignerMode.ExecuteSelector();
                            }));
                        }
                        break;
                    case SWFileType.WPS:
                        ImportTeachingDocument(filePath);
                        break;
                    // Nothing is imported for an unsupported type, so the animation started above
                    // is ended here.
                    default:
                        ServiceRegistry.WinBase.OnProgressEnd(null, null);
                        break;

                }

            }
            catch (Exception ex)
            {
                ServiceRegistry.WinBase.OnProgressEnd(null, null);
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 更新文件名
        /// </summary>
        /// <param name="item"></param>
        /// <param name="fileName"></param>
        private void UpdateFileName(DesignerItem item, string fileName)
        {
            // Chooses which model object receives the name. Video and Flash use the SWMedia
            // element. MusicList uses the last track of the list when the item is a MusicListItem,
            // otherwise the element as SWMedia. DataItem uses the SWHomework element. Other
            // element types are left unchanged.
            switch (item.SwElement.SwElementType)
            {
                case SWElementType.Video:
                case SWElementType.Flash:
                    {
                        var media = item.SwElement as SWMedia;
                        media.StrFileName = fileName;
                    }
                    break;
                case SWElementType.MusicList:
                    {
                        if (item is MusicListItem)
                        {
                            var music = (item.SwElement as SWMusicList).LstSwMusic.LastOrDefault();
                            music.StrFileName = fileName;
                        }
                        else
                        {
                            var media = item.SwElement as SWMedia;
                            media.StrFileName = fileName;
                        }
                    }
                    break;
                case SWElementType.DataItem:
                    {
                        var homework = item.SwElement as SWHomework;
                        homework.StrFileName = fileName;
                    }
                    break;
            }
        }

        /// <summary>
        /// Follows the same pattern as ResourceCenterImportFiles: progress on, import, progress
        /// off, selector mode. The catch also ends the progress, so a failed import never leaves
        /// the animation running.
        /// </summary>
        public async void HomeworkCompare(object sender, CommonEventArgs e)
        {
            try
            {
                // e.Args is cast with as, so an argument of any other type reaches
                // ImportHomeworkFiles as null.
                ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.StretchAndRotation, "正在导入对比"));
                await ImportFileHelper.ImportHomeworkFiles(e.Args as List<SWOriginHomework>);

                //隐藏进度条动画
                ServiceRegistry.WinBase.OnProgressEnd(null, null);

                ServiceRegistry.WinBase.Dispatcher.Invoke(new Action(() =>
                {
                    DesignerMode.ExecuteSelector();
                }));

            }
            catch (Exception ex)
            {
                ServiceRegistry.WinBase.OnProgressEnd(null, null);
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public void WndResource_StartDownload(object sender, CommonEventArgs e)
        {
            // The progress caption is whatever text the resource window passes in e.Args.
            ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.StretchAndRotation, e.Args.ToString()));
        }

        public void WndResource_ErrorEnd(object sender, CommonEventArgs e)
        {
            // Ends the progress started by WndResource_StartDownload before showing the error
            // text, so the message is not hidden behind the animation.
            ServiceRegistry.WinBase.OnProgressEnd(null, null);
            ShowMessageBox.Show(e.Args.ToString());
        }

        /// <summary>
        /// Renders page number 1 to a PNG in the upload task folder, then starts the recorder with
        /// that image path and the user's ticket and id.
        /// </summary>
        private void ShowCapturExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            var exe = StartupManager.AppConfig.BrasatorRecorder;
            // A null or empty recorder path stops here with a message, before any page image is
            // written.
            if (exe == null || exe == string.Empty)
            {
                ShowMessageBox.Show("未检测到录屏工具");
                return;
            }

            var p = ServiceRegistry.WinBase.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(i => i.SwPage.IntPageNumber == 1);
            // The file name is a 14-digit local timestamp, so each click in a different second
            // writes a separate image.
            var pic = DateTime.Now.ToString("yyyyMMddHHmmss");
            var path = Path.Combine(TalmeRen.Entity.GlobalVariables.SWAppPath.UploadTaskPath, $"{pic}.png");
            // The image is rendered at the page content's own width and height, converted to
            // integers.
            ImageHelper.Instance.SaveVisualToImage(p.PageContent.plRoot,
                p.PageContent.Width.ToInt32(),
                p.PageContent.Height.ToInt32(),
                path,
                ImageHelper.ImageFormat.png);


            // The recorder is launched only when no "BrasatorRecorder" entry is registered. A null
            // DictApps counts as "not registered", so the launch still goes ahead. This keeps a
            // second click from starting a second recorder while one is running.
            if (!StartupManager.DictApps?.ContainsKey("BrasatorRecorder") ?? true)
            {
                // The path is quoted so spaces in it stay in one argument; if no user is logged
                // in, the ticket and id interpolate as empty text.
                var process = ProcessHelper.Instance.Start(exe, $"\"{path}\"  {CloudCenter.Instance.SwUserInfo?.StrTicket}  {CloudCenter.Instance.SwUserInfo?.IntId}");
                // Registering the entry here is what makes the ContainsKey guard above block a
                // second launch.
                StartupManager.AddApps("BrasatorRecorder", "录播", StartupManager.AppConfig.BrasatorRecorder, true);
                // The background task waits for the recorder to exit and then removes the entry,
                // so the next click can start it again.
                new Task(() =>
                {
                    process.WaitForExit();
                    if (StartupManager.DictApps?.ContainsKey("BrasatorRecorder") ?? false)
                    {
                        StartupManager.DictApps?.Remove("BrasatorRecorder");
                    }
                }).Start();
            }
        }

        private void ShowSelectorViewExecuted(object obj)
        {
            // Only a parameter that ToBool turns into true shows the view; a false parameter does
            // nothing and does not hide it.
            if (obj.ToBool())
            {
                Task.Factory.StartNew(() =>
                {
                    IsShowSelectorView = true;
                });
            }
        }

    }
}
