/*
 * Manages a page list in which page number 0 carries a live camera item and the other pages hold
 * imported images, with single, page-compare, save-as-picture and export selection modes.
 * Selection events from the page list control arrive through ServiceRegistry and update each
 * page's IsSelected, SelectedPageVM, the working list multiSelectedPage and the IsSelectAll and
 * CanInsertOrSave flags. The commands that enter a multi-select mode set SelectionMode, configure
 * the control and seed multiSelectedPage; the save and export commands then render each page in
 * that list to PNG. Zoom and rotation act on the first camera or image element of the selected
 * page. Camera status changes swap the camera on page 0 for a tip image and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.Commands;
using BrilaTo.UI.MainWindows;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.CameraLib.Enumerates;
using TalmeRen.Enumerates;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.ExMessageBox;
using TalmeRen.FileExplorer;
using ImageHelper = TalmeRen.Utilities.ImageHelper;
using IOHelper = TalmeRen.Utilities.IOHelper;

namespace BrilaTo.ViewModel
{
    public partial class CameraPagesControllerVM : PageControllerVM
    {
        /// <summary>
        /// Key into isolated storage whose stored text, when it parses as a double, replaces the
        /// -90 degree rotation given to the camera item when SetCameraStatusTips first creates it.
        /// </summary>
        public const string BrilaToDblRotation = "BrilaToDblRotation";

        public delegate void OnExportToDocumentHandler(List<PageVM> selectedPages);

        public OnExportToDocumentHandler OnExportToDocument; //导出文档页

        /// <summary>
        /// Zoom levels run from 1 to 9 and start at the middle level 5. CurrentZoomValue starts at
        /// the same value, so a first ZoomExecuted at level 5 scales nothing.
        /// </summary>
        public CameraPagesControllerVM()
        {
            isMultiType = false;
            cameraSettingEnable = false;
            MinZoom = 1;
            MaxZoom = 9;
            zoomvalue = 5;
            CurrentZoomValue = zoomvalue;
        }

        /// <summary>
        /// Target zoom level shown to the view. The zoom-in and zoom-out commands only move this
        /// value; the element is scaled to it only when ZoomExecuted or ZoomAutoExecuted runs.
        /// </summary>
        public int ZoomValue
        {
            get { return zoomvalue; }
            set
            {
                zoomvalue = value;
                RaisePropertyChanged("ZoomValue");
            }
        }
        private int zoomvalue;

        /// <summary>
        /// Level already applied to the element by ZoomToValue. The gap between this and ZoomValue
        /// decides how many scaling steps the next zoom makes.
        /// </summary>
        private int CurrentZoomValue { get; set; }

        public int MinZoom { get; set; }

        public int MaxZoom { get; set; }

        public bool IsMultiType
        {
            get { return isMultiType; }
            set
            {
                isMultiType = value;
                RaisePropertyChanged("IsMultiType");
            }
        }
        private bool isMultiType;

        /// <summary>
        /// The setter returns early on an unchanged value, so repeated assignments raise no change
        /// notification.
        /// </summary>
        public bool IsSelectAll
        {
            get { return isSelectAll; }
            set
            {
                if (isSelectAll == value)
                {
                    return;
                }
                isSelectAll = value;
                RaisePropertyChanged(() => IsSelectAll);
            }
        }
        private bool isSelectAll;

        /// <summary>
        /// Computed in UpdateMultiSelectedPage and reset by the select-all and cancel commands.
        /// Like IsSelectAll, the setter raises nothing when the value is unchanged.
        /// </summary>
        public bool CanInsertOrSave
        {
            get { return canInsertOrSave; }
            set
            {
                if (canInsertOrSave == value)
                {
                    return;
                }
                canInsertOrSave = value;
                RaisePropertyChanged(() => CanInsertOrSave);
            }
        }
        private bool canInsertOrSave;

        /// <summary>
        /// Last status reported by the camera item, read by CheckCameraProperty together with
        /// IntPageIndex.
        /// </summary>
        private CameraStatus CurrentCameraStatus { get; set; }

        public bool CameraSettingEnable
        {
            get
            {
                return cameraSettingEnable;
            }
            set
            {
                cameraSettingEnable = value;
                RaisePropertyChanged("CameraSettingEnable");
            }
        }
        private bool cameraSettingEnable;

        /// <summary>
        /// Created once on page 0 and then kept. Later Normal statuses show and reset this item
        /// instead of creating another.
        /// </summary>
        private CameraItem CurrentCameraItem;

        /// <summary>
        /// The single tip image on page 0, if any. Each status change removes it before anything
        /// else is shown.
        /// </summary>
        private DesignerItem CurrentTips;

        /// <summary>
        /// Working selection for the multi-select modes. Each mode-entering command replaces it
        /// with a new list seeded with the current page, UpdateMultiSelectedPage swaps in the
        /// control's list, and the save and export commands iterate it.
        /// </summary>
        private List<PageVM> multiSelectedPage { get; set; }

        /// <summary>
        /// Decides what UpdateMultiSelectedPage does with a new selection: only PageComapre
        /// forwards it to MultiSelectionChanged.
        /// </summary>
        public SelectionType SelectionMode { get; set; }

        public DelegateCommand SingleMultiTypeCommand { get; set; }//单页连页切换

        public DelegateCommand AddPicPageCommand { get; set; }//插入图片页

        public DelegateCommand ImportToBoardCommand { get; set; }//导入到画板

        public DelegateCommand LeftRotateCommand { get; set; }
        public DelegateCommand RightRotateCommand { get; set; }
        public DelegateCommand ZoomOutCommand { get; set; }
        public DelegateCommand ZoomInCommand { get; set; }
        public DelegateCommand ZoomCommand { get; set; }
        public DelegateCommand ZoomAutoCommand { get; set; }

        public DelegateCommand SavePageAsPictureCommand { get; set; }//另存为图片
        public DelegateCommand SaveCommand { get; set; }//保存

        public DelegateCommand SelectAllCommand { get; set; }//全选
        public DelegateCommand CancelCommand { get; set; }//取消

        public DelegateCommand ExprotCommand { get; set; }//导出选定的页到文档,对所选择的页面进行处理

        /// <summary>
        /// 此页面切换通知事件
        /// </summary>
        public override event SelectedEventHandler SelectionChanged;
        public delegate void MultiSelectedEventHandler(List<PageVM> multiSelected);

        public event MultiSelectedEventHandler MultiSelectionChanged;
        /// <summary>
        /// Builds every command, then hooks the page list control's single and multi selection
        /// events to the handlers below.
        /// </summary>
        protected override void InitEvent()
        {
            SingleMultiTypeCommand = new DelegateCommand(SingleMultiTypeExecuted);
            AddPicPageCommand = new DelegateCommand(AddPicPageExecuted);
            ImportToBoardCommand = new DelegateCommand(ImportToBoardExecuted);
            SavePageAsPictureCommand = new DelegateCommand(SavePageAsPictureExecuted);
            SaveCommand = new DelegateCommand(ChooseExecuted);
            SelectAllCommand = new DelegateCommand(SelectAllExecuted);
            CancelCommand = new DelegateCommand(CancelExecuted);
            ExprotCommand = new DelegateCommand(ExprotExecuted);

            LeftRotateCommand = new DelegateCommand(LeftRotateExecuted);
            RightRotateCommand = new DelegateCommand(RightRotateExecuted);
            ZoomOutCommand = new DelegateCommand(ZoomOutExecuted);
            ZoomInCommand = new DelegateCommand(ZoomInExecuted);
            ZoomCommand = new DelegateCommand(ZoomExecuted);
            ZoomAutoCommand = new DelegateCommand(ZoomAutoExecuted);

            // Unsubscribing before subscribing keeps exactly one handler attached, even if
            // InitEvent runs more than once.
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().SelectionChanged -= CameraPagesControllerVM_SelectionChanged;
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().SelectionChanged += CameraPagesControllerVM_SelectionChanged;
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().MultiSelectionChanged -= CameraPagesControllerVM_MultiSelectionChanged;
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().MultiSelectionChanged += CameraPagesControllerVM_MultiSelectionChanged;
        }

        void CameraPagesControllerVM_MultiSelectionChanged(object selectedPages)
        {
            // The control passes an untyped IList. Each entry is cast to PageVM, so an entry of
            // any other type throws here.
            List<PageVM> pages = ((IList)selectedPages).Cast<PageVM>().ToList();
            UpdateMultiSelectedPage(pages);
        }

        private void CameraPagesControllerVM_SelectionChanged(object obj)
        {
            PageVM page = obj as PageVM;
            // In single mode the clicked page becomes the only page marked selected. In multi mode
            // other selections are left as they are.
            if (!IsMultiType)
            {
                //清空别的页面的选择状态
                foreach (var item in LstPageVM)
                {
                    if (item != page)
                    {
                        item.IsSelected = false;
                    }
                }
            }
            //触发选择页面事件,注意不要用==比较，应该用Equals
            if (!page.Equals(SelectedPageVM))
            {
                // Reselecting the page that is already current makes no update and raises no
                // event.
                UpdateSelected(page);
            }
        }

        /// <summary>
        /// Subscribers are notified before SelectedPageVM changes, so during the event
        /// SelectedPageVM still holds the previous page. CheckCameraProperty runs last so the
        /// camera settings flag is evaluated after the assignment.
        /// </summary>
        private void UpdateSelected(PageVM page)
        {
            //更新页面列表当前选择状态
            if (SelectionChanged != null)
            {
                SelectionChanged(page);
            }
            SelectedPageVM = page;
            CheckCameraProperty();
        }

        public override void RefreshSelected()
        {
            SelectionChanged?.Invoke(SelectedPageVM);
        }

        protected override void AddNewPageExecuted()
        {
            AddNewPage();
        }

        /// <summary>
        /// Every new page is 1920 by 1080 and is appended at the end. ReSetNumber then gives it a
        /// page number equal to its list index.
        /// </summary>
        public override PageVM AddNewPage() //添加新页面
        {
            PageVM pageVM = new PageVM(1920, 1080);
            LstPageVM.Add(pageVM);
            ReSetNumber();
            return pageVM;
        }

        protected override void DeleteExecuted() //删除一个页面
        {
            // This method never removes the last remaining page; CancelExecuted reads
            // LstPageVM[0].
            if (LstPageVM.Count < 2)
            {
                return;
            }
            (SelectedPageVM.PageVisual as DesignerPage).DeleteAllItem();
            // Designer items are deleted from the page's visual before the page leaves the list.
            // Renumbering afterwards closes the gap the page left.
            LstPageVM.Remove(SelectedPageVM);
            ReSetNumber();
        }

        public override void HidePageContainer()
        {
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().HidePageContainer();
        }

        public void ShowPageContainer()
        {
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().ShowPageContainer();
        }

        /// <summary>
        /// The index is one less than the page number: pageIndex 2 matches the page whose
        /// IntPageNumber is 3, the fourth in the list, and page number 0 is never matched by a
        /// non-negative index. The selection goes through the page list control instead of being
        /// set here.
        /// </summary>
        public override void SelectPageByIdx(int pageIndex)
        {
            var page = LstPageVM.FirstOrDefault(o => o.SwPage.IntPageNumber - 1 == pageIndex);
            if (page != null)
            {
                ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().UpdateSelected(page);
            }
        }

        public override void SelectPageByGuid(Guid pageGuid)
        {
            // Any exception from the lookup or the control call is swallowed. An unknown Guid does
            // nothing.
            try
            {
                var page = LstPageVM.FirstOrDefault(o => o.SwPage.Guid == pageGuid);
                if (page != null)
                {
                    ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().UpdateSelected(page);
                }
            }
            catch (Exception)
            {

            }
        }

        public void MultiRemove(Guid pageGuid)
        {
            try
            {
                // First throws when no page has the Guid, and the catch turns that into a no-op.
                // MultiAdd below handles a missing Guid the same way.
                var page = LstPageVM.First(o => o.SwPage.Guid == pageGuid);
                ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().MultiRemove(page);
            }
            catch (Exception)
            {

            }
        }

        public void MultiAdd(Guid pageGuid)
        {
            try
            {
                var page = LstPageVM.First(o => o.SwPage.Guid == pageGuid);
                ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().MultiAdd(page);
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Subscribed to the camera item when SetCameraStatusTips creates it.
        /// </summary>
        public void CameraInstance_StatusChanged(object sender, CameraStatus e)
        {
            CurrentCameraStatus = e;
            CheckCameraProperty();
        }

        /// <summary>
        /// Camera settings are enabled only when IntPageIndex is 0 and the last reported camera
        /// status is Available. Any other page or status disables them.
        /// </summary>
        public void CheckCameraProperty()
        {
            if (IntPageIndex == 0)
            {
                if (CurrentCameraStatus == CameraStatus.Available)
                {
                    CameraSettingEnable = true;
                }
                else
                {
                    CameraSettingEnable = false;
                }
            }
            else
            {
                CameraSettingEnable = false;
            }
        }

        /// <summary>
        /// The camera lives on page number 0. Each status other than Normal hides the camera and
        /// puts a tip image there instead through UpdateCameraPageTips. A status not listed in the
        /// switch changes nothing.
        /// </summary>
        public void SetCameraStatusTips(CameraPageStatus status)
        {
            switch (status)
            {
                case CameraPageStatus.Normal:
                    {
                        var item0 = LstPageVM.FirstOrDefault(i => i.SwPage.IntPageNumber == 0);
                        // The previous tip is removed first, so the tip does not stay on the page
                        // once the device is back.
                        if (CurrentTips != null)
                        {
                            item0.PageContent.RemoveControl(CurrentTips);
                            CurrentTips = null;
                        }
                        if (CurrentCameraItem == null)
                        {
                            CurrentCameraItem = item0.PageContent.AddCameraItem();
                            // The camera starts at -90 degrees unless a parsable value is stored
                            // under BrilaToDblRotation. An empty or unparsable stored value keeps
                            // -90. The value is added to the element's existing rotation, not
                            // assigned to it.
                            double dblRotation = -90;
                            string storedRotation = IOHelper.Instance.GetIsolatedStorageFileByKey(BrilaToDblRotation);
                            if (!string.IsNullOrEmpty(storedRotation))
                            {
                                double parsedRotation = 0;
                                if (double.TryParse(storedRotation, out parsedRotation))
                                {
                                    dblRotation = parsedRotation;
                                }
                            }
                            CurrentCameraItem.SwElement.DblRotate += dblRotation;
                            // The handler is attached only here, when the item is created, so
                            // repeated Normal statuses add no duplicate subscriptions.
                            CurrentCameraItem.StatusChanged += CameraInstance_StatusChanged;
                        }
                        else
                        {
                            // An existing camera item was only hidden by a tip, so it is shown
                            // again and reset rather than recreated.
                            CurrentCameraItem.ShowCamera();
                            CurrentCameraItem.ResetCamera();
                        }
                        break;
                    }
                case CameraPageStatus.RemoveAll:
                    {
                        var item0tip = "摄像头全部拔出";
                        var uri0 = new Uri("pack://application:,,,/BrilaTo;component/Images/Tips/removeall.png");
                        UpdateCameraPageTips(item0tip, uri0);
                        break;
                    }
                case CameraPageStatus.RemoveOne:
                    {
                        var item0tip = "摄像头拔出";
                        var uri0 = new Uri("pack://application:,,,/BrilaTo;component/Images/Tips/removeone.png");
                        UpdateCameraPageTips(item0tip, uri0);
                        break;
                    }
                case CameraPageStatus.NoDevice:
                    {
                        var item0tip = "没有设备";
                        var uri0 = new Uri("pack://application:,,,/BrilaTo;component/Images/Tips/nodevice.png");
                        UpdateCameraPageTips(item0tip, uri0);
                        break;
                    }
            }
        }

        /// <summary>
        /// Only one tip exists at a time because the previous one is removed first. The camera item
        /// is hidden, not removed, so a later Normal status can show it again.
        /// </summary>
        private void UpdateCameraPageTips(string tip, Uri location)
        {
            var item0 = LstPageVM.FirstOrDefault(i => i.SwPage.IntPageNumber == 0);
            if (CurrentTips != null)
            {
                item0.PageContent.RemoveControl(CurrentTips);
                CurrentTips = null;
            }
            if (CurrentCameraItem != null)
            {
                CurrentCameraItem.HideCamera();
            }
            var source0 = new BitmapImage(location);
            CurrentTips = DesignerItem.CreateDesignerItemByType(SWElementType.Image);
            if (CurrentTips != null)
            {
                (CurrentTips as ImageItem).SetSource(tip, tip, source0);
                // The tip sits at the page origin and takes the bitmap's width and height as its
                // size.
                CurrentTips.SetItemRect(0, 0, source0.Width, source0.Height);
            }
            item0.PageContent.AddControl(0, CurrentTips);
        }

        /// <summary>
        /// Numbers follow list order from 0. After deleting the middle one of three pages numbered
        /// 0, 1 and 2, the remaining two become 0 and 1. The camera lookups by page number 0 depend
        /// on this numbering.
        /// </summary>
        private void ReSetNumber()
        {
            for (int i = 0; i < LstPageVM.Count; i++)
            {
                LstPageVM[i].SwPage.IntPageNumber = i;
            }
        }

        private void UpdateMultiSelectedPage(List<PageVM> pages)
        {
            // Selection marks are rebuilt from scratch: every page is cleared, then each non-null
            // page in the new list is marked.
            foreach (var item in LstPageVM)
            {
                item.IsSelected = false;
            }
            foreach (var item in pages)
            {
                if (item != null)
                {
                    item.IsSelected = true;
                }
            }
            // The incoming list reference itself becomes the working selection used by the save
            // and export commands.
            multiSelectedPage = pages;

            switch (SelectionMode)
            {
                case SelectionType.PageComapre:
                    MultiSelectionChanged?.Invoke(multiSelectedPage);
                    break;
                case SelectionType.Normal:
                    break;
                case SelectionType.SaveAsPicture:
                    break;
                case SelectionType.ExportPic:
                    break;
            }

            // IsSelectAll is true only when every page is marked. An empty page list counts as all
            // selected.
            IsSelectAll = LstPageVM.All(p => p.IsSelected);
            // True when the selection is non-empty and at least one non-null page does not start
            // with a camera element. A camera page alone gives false, while the camera page plus
            // an image page gives true. A page whose element list is null or empty counts as
            // insertable here.
            CanInsertOrSave = !pages.All(p => p == null || p.SwPage.LstSwElement != null &&
                                              p.SwPage.LstSwElement.Count > 0 &&
                                              p.SwPage.LstSwElement[0] is SWCamera) && pages.Count > 0;
        }

        public void AddPicPage(string path)
        {
            // The image is imported at page size onto a freshly appended page, and the list
            // control then scrolls to that page.
            PageVM page = AddNewPage();
            ImportFileHelper.ImportImageWithPageSize(path, page.PageContent);
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>()
                .ScrollIntoView(page);
        }

        public void AddPicPageExecuted()
        {
            FileExploreWnd fileExploreWnd = new FileExploreWnd(SWFileType.Image, true);
            fileExploreWnd.Owner = ServiceRegistry.WinBase;
            fileExploreWnd.BlIsMultiSelect = true;
            // Cancelling the dialog imports nothing. Otherwise each chosen file becomes its own
            // page, in the order the dialog returns them.
            if (fileExploreWnd.ShowDialog() == false)
            {
                return;
            }

            foreach (var path in fileExploreWnd.ArrayChosedFiles)
            {
                AddPicPage(path);
            }
        }
        /// <summary>
        /// Enters the export mode: false is passed to LitMaxSelectionCount, the working list is
        /// seeded with the current page, and SelectAllExecuted then toggles select-all. If
        /// IsSelectAll was false, that toggle discards the seed and selects every page. If it was
        /// already true, it deselects everything instead.
        /// </summary>
        public void ImportToBoardExecuted()
        {
            IsMultiType = true;
            SelectionMode = SelectionType.ExportPic;
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().LitMaxSelectionCount(false);
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().SetMultiMode();
            multiSelectedPage?.Clear();
            multiSelectedPage = new List<PageVM>();
            var page = SelectedPageVM;
            multiSelectedPage.Add(page);
            SelectAllExecuted();
        }

        private void LeftRotateExecuted()// 向左旋转
        {
            // Only the first camera or image element on the selected page turns. DblRotate is
            // lowered by 90 and not wrapped, so -90 becomes -180.
            var element = SelectedPageVM.PageContent.SwPage.LstSwElement.FirstOrDefault(p => p is SWCamera || p is SWImage);
            if (element == null)
            {
                return;
            }
            element.DblRotate -= 90;
        }

        private void RightRotateExecuted()// 向右旋转
        {
            // Mirror of the left turn: the same element gains 90, so -90 becomes 0.
            var element = SelectedPageVM.PageContent.SwPage.LstSwElement.FirstOrDefault(p => p is SWCamera || p is SWImage);
            if (element == null)
            {
                return;
            }
            element.DblRotate += 90;
        }

        public void ZoomOutExecuted()// 放大
        {
            // Only lowers the target level and stops at MinZoom. The element itself is not scaled
            // until ZoomExecuted runs.
            if (ZoomValue <= MinZoom)
            {
                return;
            }
            ZoomValue -= 1;
        }

        public void ZoomInExecuted()// 缩小
        {
            // Only raises the target level and stops at MaxZoom. As with the other direction,
            // scaling waits for ZoomExecuted.
            if (ZoomValue >= MaxZoom)
            {
                return;
            }
            ZoomValue += 1;
        }

        public void ZoomExecuted()
        {
            ZoomToValue(ZoomValue);
        }

        public void ZoomAutoExecuted()// 适应展台
        {
            // Scales back to level 5 first, then sets the shown target to match.
            ZoomToValue(5);
            ZoomValue = 5;
        }

        /// <summary>
        /// Scales one level per step so every level maps to one total factor. Going from 5 to 7
        /// calls ZoomIn twice, for 1.1 × 1.1 = 1.21. Going from 5 to 2 calls ZoomOut three times,
        /// for about 0.751. CurrentZoomValue moves with each step.
        /// </summary>
        private void ZoomToValue(int value)
        {
            try
            {
                if (this.CurrentZoomValue == value)
                {
                    return;
                }
                if (this.CurrentZoomValue > value)
                {
                    do
                    {
                        this.ZoomOut();
                        this.CurrentZoomValue -= 1;
                    } while (this.CurrentZoomValue != value);
                }
                else
                {
                    do
                    {
                        this.ZoomIn();
                        this.CurrentZoomValue += 1;
                    } while (this.CurrentZoomValue != value);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 放大一级：当前页第一个摄像头或图片元素以中心为基准放大 ZoomStep 倍
        /// </summary>
        private void ZoomIn()
        {
            ScaleElement(ZoomStep);
        }

        /// <summary>
        /// 缩小一级，与 ZoomIn 互逆
        /// </summary>
        private void ZoomOut()
        {
            ScaleElement(1 / ZoomStep);
        }

        /// <summary>
        /// Factor per level. ZoomOut divides by it, so one zoom in followed by one zoom out
        /// restores the size apart from rounding.
        /// </summary>
        private const double ZoomStep = 1.1;

        /// <summary>
        /// Scales around the element's centre. A 100 by 50 element at X 0, Y 0 scaled by 1.1
        /// becomes 110 by 55 and moves to X -5, Y -2.5, so its centre stays at (50, 25). A page
        /// with no camera or image element is left unchanged.
        /// </summary>
        private void ScaleElement(double scale)
        {
            var element = SelectedPageVM.PageContent.SwPage.LstSwElement.FirstOrDefault(p => p is SWCamera || p is SWImage);
            if (element == null)
            {
                return;
            }
            double width = element.DblWidth * scale;
            double height = element.DblHeight * scale;
            element.DblX -= (width - element.DblWidth) / 2;
            element.DblY -= (height - element.DblHeight) / 2;
            element.DblWidth = width;
            element.DblHeight = height;
        }

        /// <summary>
        /// Same steps as ImportToBoardExecuted, but in SaveAsPicture mode. The pages chosen here
        /// are the ones SaveCommand writes out.
        /// </summary>
        private void SavePageAsPictureExecuted()
        {
            IsMultiType = true;
            SelectionMode = SelectionType.SaveAsPicture;
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().LitMaxSelectionCount(false);
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().SetMultiMode();
            multiSelectedPage?.Clear();
            multiSelectedPage = new List<PageVM>();
            var page = SelectedPageVM;
            multiSelectedPage.Add(page);
            SelectAllExecuted();
        }

        /// <summary>
        /// 选择导出目录
        /// </summary>
        private void ChooseExecuted()
        {
            System.Windows.Forms.FolderBrowserDialog path = new System.Windows.Forms.FolderBrowserDialog { Description = "请选择保存文件夹" };
            if (path.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            string savePath = path.SelectedPath;
            try
            {
                foreach (var item in multiSelectedPage)
                {
                    if (item != null)
                    {
                        ImageHelper.Instance.SaveVisualToImage(item.PageVisual,
                            (int)item.PageContent.Width,
                            (int)item.PageContent.Height,
                            System.IO.Path.Combine(savePath, item.SwPage.Guid + ".png"),
                            ImageHelper.ImageFormat.Png);
                    }
                }
                ShowMessageBox.Show("保存成功");
            }
            catch (Exception)
            {
                ShowMessageBox.Show("保存失败");
            }
        }

        /// <summary>
        /// 导出选定的页到白板：每页存为PNG，再把文件交给启动本程序的白板（"ExportPageToWhiteBoard&amp;文件&amp;文件…"）
        /// </summary>
        private void ExprotExecuted()
        {
            try
            {
                var fileNames = new List<string>();
                foreach (var item in multiSelectedPage)
                {
                    if (item != null)
                    {
                        var fileName = System.IO.Path.Combine(GlobalVariables.SWAppPath.TempFilesPath, item.SwPage.Guid + ".png");
                        ImageHelper.Instance.SaveVisualToImage(item.PageVisual,
                            (int)item.PageContent.Width,
                            (int)item.PageContent.Height,
                            fileName,
                            ImageHelper.ImageFormat.Png);
                        fileNames.Add(fileName);
                    }
                }
                if (!(Application.Current as App).SendMessageToCaller("\"ExportPageToWhiteBoard&" + string.Join("&", fileNames) + "\""))
                {
                    ShowMessageBox.Show("导出失败，未能找到正在运行的白板软件！");
                }
            }
            catch (Exception)
            {
                ShowMessageBox.Show("导出失败");
            }
        }

        /// <summary>
        /// Switches between single mode and page-compare mode, depending on the current
        /// IsMultiType.
        /// </summary>
        public void SingleMultiTypeExecuted()
        {
            if (IsMultiType) //单页模式,即变成非连页状态
            {
                IsMultiType = false;
                SelectionMode = SelectionType.Normal;
                ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().LitMaxSelectionCount(true);
                ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().SetSingleMode();
                // Clear is called without a null check, so this branch relies on multiSelectedPage
                // having been created when multi mode was entered.
                multiSelectedPage.Clear();
                if (SelectedPageVM.SwPage.IntPageNumber == 0) //在下面senduserUpdate下会将IsMultiType = false,界面上摄像头控件的状态以及比较辅助线的状态这里给忽略掉，需要在这手动add相应的状态触发
                {
                    SelectionChanged(SelectedPageVM);
                }
                (ServiceRegistry.WinBase as WinCamera).ExitCompareView();
            }
            else//连页状态
            {
                // Unlike the export and save modes, compare mode passes true to
                // LitMaxSelectionCount. It also reports the seeded list, holding only the current
                // page, to MultiSelectionChanged straight away.
                IsMultiType = true;
                SelectionMode = SelectionType.PageComapre;
                ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().LitMaxSelectionCount(true);
                ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().SetMultiMode();
                multiSelectedPage?.Clear();
                multiSelectedPage = new List<PageVM>();
                var page = SelectedPageVM;
                multiSelectedPage.Add(page);
                MultiSelectionChanged?.Invoke(multiSelectedPage);
            }
        }

        /// <summary>
        /// Turning select-all on replaces the working list with every page, marking each one and
        /// registering it with the control through MultiAdd. Turning it off unregisters each
        /// non-null page through MultiRemove and empties the list. Both paths expect
        /// multiSelectedPage to exist already.
        /// </summary>
        private void SelectAllExecuted()
        {
            IsSelectAll = !IsSelectAll;
            if (IsSelectAll)
            {
                multiSelectedPage.Clear();
                foreach (var item in LstPageVM)
                {
                    if (IsSelectAll)
                    {
                        if (!multiSelectedPage.Contains(item))
                        {
                            item.IsSelected = IsSelectAll;
                            multiSelectedPage.Add(item);
                            MultiAdd(item.SwPage.Guid);
                        }
                    }
                }
                // With more than one selected page, CanInsertOrSave ends true. With exactly one,
                // insertPageState stays false, so the final assignment sets it false.
                bool insertPageState = false;
                if (multiSelectedPage.Count == 0)
                {
                    insertPageState = false;
                }
                if (multiSelectedPage.Count == 1)
                {
                    if (multiSelectedPage[0] == null)
                    {
                        insertPageState = false;
                    }
                    else if (multiSelectedPage[0].SwPage.LstSwElement.Count == 0)
                    {
                        canInsertOrSave = false;
                    }
                    else if (multiSelectedPage[0].SwPage.LstSwElement[0] is SWCamera)
                    {
                        canInsertOrSave = false;
                    }
                    else
                    {
                        canInsertOrSave = true;
                    }
                }
                else
                {
                    insertPageState = true;
                }
                CanInsertOrSave = insertPageState;
            }
            else
            {
                multiSelectedPage.ForEach(p =>
                {
                    if (p != null)
                    {
                        MultiRemove(p.SwPage.Guid);
                    }
                });
                multiSelectedPage.Clear();
                CanInsertOrSave = false;
            }
        }

        private void CancelExecuted()
        {
            // Returns to single mode, clears the working list and leaves only the first page
            // marked. The select-all and insert-or-save flags are reset last.
            IsMultiType = false;
            SelectionMode = SelectionType.Normal;
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().LitMaxSelectionCount(true);
            ServiceRegistry.Get<ElementManager>().Get<UserControls.PageList.UcCameraPagesController>().SetSingleMode();
            multiSelectedPage?.Clear();
            foreach (var item in LstPageVM)
            {
                item.IsSelected = false;
            }
            // LstPageVM[0] must exist; DeleteExecuted never removes the last page.
            LstPageVM[0].IsSelected = true;
            if (SelectedPageVM.SwPage.IntPageNumber == 0) //在下面senduserUpdate下会将IsMultiType = false,界面上摄像头控件的状态以及比较辅助线的状态这里给忽略掉，需要在这手动add相应的状态触发
            {
                SelectionChanged(SelectedPageVM);
            }
            IsSelectAll = false;
            CanInsertOrSave = false;
        }
    }
}
