/*
 * Handles page background editing in the designer view model: solid colour, gradient, and images
 * taken from a local file or from the resource library. It also covers copying the current page's
 * background to other pages, music-list editing, node-remark commands, polygon colour edits with
 * undo history, and shape property holders. Most background edits go through
 * AddChangeBackgroundHistory, which clones the current page's SwBackground before and after an
 * action and records both clones. The cached BrushBackground and ImageBackground objects are
 * created lazily by the Init methods, assigned to the current page by reference and then mutated.
 * DesignerPage.InitBackground then re-renders the page, and CurrentImageBackground copies the
 * resulting brush. PolygonHistoryEnd reads the list that PolygonHistoryStarted builds, so the two
 * must be called in that order around a polygon edit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Designer;
using System.Windows;
using App = System.Windows.Application;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Enumerates;
using TalmeRen.Entity.Pages.Background;

using System.Windows.Media;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Pages;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Entity.Elements.Geometry;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using TalmeRen.Entity.AppData;
using TalmeRen.Extension;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Common;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Animation;
using TalmeRen.Entity.Elements;
using BribeRex.UI.PolygonAngle;
using BribeRex.Common.Helpers;
using TalmeRen.ExMessageBox;
using TalmeRen.FileExplorer;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
        #region 音频清单
        /// <summary>
        /// Builds an SWMusic with an empty location list and inserts it at index location in
        /// mItem's SWMusicList, then renumbers through ReFreshMusicIndex. Insert throws when
        /// location is greater than the list's count, and the cast gives null if SwElement is not
        /// an SWMusicList.
        /// </summary>
        public void AddMusicSource(MusicListItem mItem, int location, string path, string name)
        {
            SWMusic swMusic = new SWMusic();
            swMusic.StrPath = path;
            swMusic.StrFileName = name;           
            swMusic.LstLocation = new ObservableCollection<double>();
            ((mItem.SwElement) as SWMusicList).LstSwMusic.Insert(location, swMusic);
            ReFreshMusicIndex();
        }

        public void DeleteMusicSource(MusicListItem mItem, int location, string path)
        {
            // The entry is found by index and then removed by reference, so location must be a
            // valid index into the current list.
            SWMusic swMusic = ((mItem.SwElement) as SWMusicList).LstSwMusic[location];
            ((mItem.SwElement) as SWMusicList).LstSwMusic.Remove(swMusic);
            ReFreshMusicIndex();
        }

        /// <summary>
        /// swMusic is read from mItem's list at sourceLocation, while the insert and remove below
        /// act on MusicListSwElement.LstSwMusic. ReFreshMusicIndex runs after the move in both
        /// branches.
        /// </summary>
        public void SortMusicList(MusicListItem mItem, int sourceLocation, int targetLocation)
        {
            SWMusic swMusic = ((mItem.SwElement) as SWMusicList).LstSwMusic[sourceLocation];
            // Moving down: for [A,B,C,D] with A moved from 0 to 2, inserting at 3 gives
            // [A,B,C,A,D]. Remove then deletes the first A, giving [B,C,A,D], with A at 2.
            if (sourceLocation < targetLocation)
            {
                // The insert must come before the remove. Remove deletes the first occurrence,
                // which is the original at the lower index, and that shifts the new copy back onto
                // targetLocation.
                MusicListSwElement.LstSwMusic.Insert(targetLocation + 1, swMusic);
                MusicListSwElement.LstSwMusic.Remove(swMusic);
            }
            else
            {
                // Moving up or staying put: removing at sourceLocation does not shift any index
                // before it. So moving D from 3 to 1 in [A,B,C,D] gives [A,B,C] and then
                // [A,D,B,C]. Equal indices leave the list unchanged.
                MusicListSwElement.LstSwMusic.Remove(swMusic);
                MusicListSwElement.LstSwMusic.Insert(targetLocation, swMusic);
            }
            ReFreshMusicIndex();
        }
        #endregion

        #region 备注
        public DelegateCommand ResetNodeRemarkCommand { get; set; }
        public DelegateCommand HiddenNodeRemarkCommand { get; set; }

        /// <summary>
        /// 重置备注框位置和大小
        /// </summary>
        public void ResetNodeReamrkExecuted()
        {
            // Only the first NodeRemarkItem in the selection is reset, and nothing happens when
            // none is selected.
            var nodeRemark = ServiceRegistry.Selection.OfType<NodeRemarkItem>().FirstOrDefault();
            if (nodeRemark != null)
            {
                nodeRemark.Reset();
            }
        }

        public void HiddenNodeRemarkExecuted()
        {
            // Same lookup as the reset command: only the first selected NodeRemarkItem is hidden,
            // and an empty selection is a no-op.
            var nodeRemark = ServiceRegistry.Selection.OfType<NodeRemarkItem>().FirstOrDefault();
            if (nodeRemark != null)
            {
                nodeRemark.Hidden();
            }
        }
        #endregion

        #region 页面背景属性


        /// <summary>
        /// 修改背景为纯色
        /// </summary>
        public DelegateCommand<object> ChangePageBackgroundByColorCommand { get; set; }

        public DelegateCommand<object> ChangePageBgByImgKeyCommand { get; set; }
        /// <summary>
        /// 本地上传背景
        /// </summary>
        public DelegateCommand ChangePageBackgroundByLocalFileCommand { get; set; }
        /// <summary>
        /// 清空背景图片
        /// </summary>
        public DelegateCommand ClearPageBackgroundByImageCommand { get; set; }

        //ApplyToAllPage
        public DelegateCommand ApplyToAllPageCommand { get; set; }

        public DelegateCommand ClearAllCommand { get; set; }

        public DelegateCommand ShowImageListCommand { get; set; }

        public DelegateCommand<object> BgImageListBoxItemClickCommand { get; set; }
        public DelegateCommand<object> ChangeGradientTypeCommand { get; set; }

        /// <summary>
        /// 背景类型
        /// </summary>
        public SWBackgroundType BackgroundType
        {
            // Like the other properties here, the setter raises PropertyChanged on every
            // assignment, even when the value is unchanged. Of the methods shown, only
            // ClearPageBackgroundByImageExecuted and ChangeBackgroundByPageID set BackgroundType.
            get => backgroundType;
            set
            {
                backgroundType = value;
                RaisePropertyChanged(() => BackgroundType);
            }
        }

        /// <summary>
        /// 纯色背景
        /// </summary>
        public SWBrushBackground BrushBackground
        {
            // Once assigned to the page's SwBackground this object is shared by reference, so
            // later writes to its StrSourceOrKey change the page's background too.
            get => brushBackground;
            set
            {
                brushBackground = value;
                RaisePropertyChanged(() => BrushBackground);
            }
        }

        /// <summary>
        /// 渐变背景
        /// </summary>
        public SWGradientBrushBackground GradientBackground
        {
            get => gradientBackground;
            set
            {
                gradientBackground = value;
                RaisePropertyChanged(() => GradientBackground);
            }
        }

        /// <summary>
        /// 图片背景
        /// </summary>
        public SWImageBackground ImageBackground
        {
            // A single instance serves both local-file and resource-library images, and its
            // SwBackgroundType is rewritten on each use.
            get => imageBackground;
            set
            {
                imageBackground = value;
                RaisePropertyChanged(() => ImageBackground);
            }
        }

        public Brush CurrentImageBackground
        {
            // Holds the brush read from DesignerPage.BackgroundBrush after InitBackground has
            // rebuilt it.
            get => currentImageBackground;
            set
            {
                currentImageBackground = value;
                RaisePropertyChanged(() => CurrentImageBackground);
            }
        }

        public Color CurrentPageColor
        {
            // ChangeBackgroundByPageID sets this to the solid colour for a solid background, or to
            // the start colour for a gradient.
            get => currentPageColor;
            set
            {
                currentPageColor = value;
                RaisePropertyChanged(() => CurrentPageColor);
            }
        }

        /// <summary>
        /// 是否显示背景图片列表
        /// </summary>
        public bool IsShowImgListPopup
        {
            get => isShowImgListPopup;
            set
            {
                isShowImgListPopup = value;
                RaisePropertyChanged(() => IsShowImgListPopup);
            }
        }

        /// <summary>
        /// 背景图片集合
        /// </summary>
        public ObservableCollection<BackgroundThumbnail> BackgroundImageList
        {
            get => backgroundImageList;
            set
            {
                backgroundImageList = value;
                RaisePropertyChanged(() => BackgroundImageList);
            }
        }

        /// <summary>
        /// obj is converted with StringToEnum; only the two gradient types handled change
        /// GradientType. The history entry and the re-render happen for any value. The change
        /// reaches the page only when the page's SwBackground is this same GradientBackground
        /// object, as ChangeBackgroundByPageID makes it for the current page.
        /// </summary>
        private void ChangeGradientTypeExecuted(object obj)
        {
            AddChangeBackgroundHistory(() =>
            {
                switch (obj.StringToEnum<SWGradientType>())
                {
                    case SWGradientType.线性渐变:
                        GradientBackground.GradientType = SWGradientType.线性渐变;
                        break;
                    case SWGradientType.径向渐变:
                        GradientBackground.GradientType = SWGradientType.径向渐变;
                        break;
                }
                ServiceRegistry.DesignerPage.InitBackground();
            });
        }

        /// <summary>
        /// 纯色改变页面背景
        /// </summary>
        /// <param name="obj"></param>
        private void ChangePageBackgroundByColorExecuted(object obj)
        {
            // BrushBackground is created on first use, assigned to the page, and then given the
            // new colour key. InitBackground runs after both, and BackgroundBrush is read only
            // after that, so the preview brush matches the page.
            AddChangeBackgroundHistory(() =>
            {
                if (BrushBackground == null)
                {
                    InitBrushBackground();
                }

                ServiceRegistry.DesignerPage.SwPage.SwBackground = BrushBackground;

                BrushBackground.StrSourceOrKey = obj.ToString();
                ServiceRegistry.DesignerPage.InitBackground();
                CurrentImageBackground = ServiceRegistry.DesignerPage.BackgroundBrush;
            });
        }

        /// <summary>
        /// 本地图片改变页面背景
        /// </summary>
        private void ChangePageBackgroundByImageExecuted()
        {
            // The filter limits selection to jpg, jpeg, png and bmp files; the second argument
            // depends on the startup mode. Only a dialog result of false cancels the change.
            var win = new FileExploreWnd("*.jpg|*.jpeg|*.png|*.bmp",!(StartupManager.Instance.Mode == AppStartupMode.校本电子教室版))
            {
                Owner = ServiceRegistry.WinBase
            };
            if (win.ShowDialog() == false)
                return;
            string strSource;
            // Only the first chosen file is used, even if several are returned.
            strSource = win.ArrayChosedFiles[0];
            ChangePageBgByImgAndStoreHistory(strSource);

        }

        /// <summary>
        /// 清除背景图片
        /// </summary>
        private void ClearPageBackgroundByImageExecuted()
        {
            // Returns early when the page already has the default background's type and key, so
            // repeated clears add no history entries.
            if (ServiceRegistry.DesignerPage.SwPage.SwBackground.SwBackgroundType == ServiceRegistry.DefaultBackground.SwBackgroundType
                  && ServiceRegistry.DesignerPage.SwPage.SwBackground.StrSourceOrKey == ServiceRegistry.DefaultBackground.StrSourceOrKey)
            {
                return;
            }

            AddChangeBackgroundHistory(() =>
            {
                if (BrushBackground == null)
                {
                    InitBrushBackground();
                }

                ServiceRegistry.DesignerPage.SwPage.SwBackground = BrushBackground;
                // Clearing always ends as a white solid background, reusing the cached
                // BrushBackground.
                BrushBackground.StrSourceOrKey = "#FFFFFF";
                ServiceRegistry.DesignerPage.InitBackground();
                // Parses "#FFFFFF" into a Color for the colour picker; ColorConverter throws a
                // FormatException on text it cannot parse.
                CurrentPageColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString(BrushBackground.StrSourceOrKey);
                CurrentImageBackground = ServiceRegistry.DesignerPage.BackgroundBrush;
                BackgroundType = SWBackgroundType.纯色;
            });
        }

        /// <summary>
        /// Opens the thumbnail popup; BgImageListBoxItemClickExecuted closes it again after a pick.
        /// </summary>
        private void ShowImageListExecuted()
        {
            IsShowImgListPopup = true;
        }

        /// <summary>
        /// 一键同步所有页面背景
        /// </summary>
        private void ApplyToAllPageExecuted()
        {
            // Only pages with BlChangeBackground set are candidates, and the current page is
            // skipped. Each target gets its own Clone() result rather than the current page's
            // object, and a second clone goes into the history entry.
            var orderPageVMs = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.Where(p => p.SwPage.BlChangeBackground);
            List<OperaterParamBase> lstOperaterParamBase = new List<OperaterParamBase>();
            foreach (var pageVM in orderPageVMs)
            {
                if (ServiceRegistry.DesignerPage.SwPage.Guid != pageVM.SwPage.Guid)
                {
                    var param = new PageBackgroundOperaterParam()
                    {
                        ID = pageVM.SwPage.Guid,
                        OldBackground = pageVM.SwPage.SwBackground.Clone()
                    };
                    pageVM.SwPage.SwBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
                    // The page view is refreshed right after its background is replaced, before
                    // the next page is processed.
                    pageVM.UpdateVisual();
                    param.NewBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
                    lstOperaterParamBase.Add(param);
                }
            }
            // All per-page entries are handed to AddHistory in one call, after the loop.
            ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParamBase);


        }

        /// <summary>
        /// SelectAll must run first, because DeleteCurrentSelection removes only what is selected.
        /// </summary>
        private void ClearAllExecuted()
        {
            ServiceRegistry.SelectionService.SelectAll();
            ServiceRegistry.DesignerPage.DeleteCurrentSelection();
        }

        private void BgImageListBoxItemClickExecuted(object obj)
        {
            // A BackgroundThumbnail applies its BigImgKey as a resource-library image, and any
            // other item clears the page to the default background. The popup closes in both
            // cases.
            if (obj is BackgroundThumbnail)
            {
                var vm = (BackgroundThumbnail)obj;

                ChangePageBgByImgKeyAndStoreHistory(vm.BigImgKey);
            }                
            else
            {
                ClearPageBackgroundByImageExecuted();
            }               
            IsShowImgListPopup = false;
        }

        private void ChangePageBgByImgKeyExecuted(object obj)
        {
            // Goes through the same duplicate and missing-resource checks as a thumbnail click,
            // then records history.
            ChangePageBgByImgKeyAndStoreHistory(obj.ToString());
        }

        #region Method
        /// <summary>
        /// 改变背景前，配合添加历史记录使用
        /// </summary>
        /// <param name="action"></param>
        public void AddChangeBackgroundHistory(System.Action action)
        {
            // Snapshots the current page's background, runs action, snapshots again and records
            // both under the current page's Guid. The action must therefore change DesignerPage's
            // page only. If it throws, no entry is added.
            var param = new PageBackgroundOperaterParam()
            {
                ID = ServiceRegistry.DesignerPage.SwPage.Guid,
                OldBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone()
            };
            action();
            param.NewBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
            ServiceRegistry.HistoryHelper.AddHistory(param);
        }

        public void InitPageData()
        {
            // The view model gets its own collection, so adding to or removing from it leaves the
            // manager's list alone; the thumbnail objects themselves are shared.
            BackgroundImageList = new ObservableCollection<BackgroundThumbnail>(EntranceInitialDataManager.Instance.BackgroundImageList);
        }

        /// <summary>
        /// Creates a white solid background and stores it only in BrushBackground; the page is not
        /// changed here.
        /// </summary>
        public void InitBrushBackground()
        {
            SWBrushBackground pageBackgroundInfo = new SWBrushBackground();
            pageBackgroundInfo.SwBackgroundType = SWBackgroundType.纯色;
            pageBackgroundInfo.StrSourceOrKey = "#FFFFFF";
            BrushBackground = pageBackgroundInfo;
        }


        /// <summary>
        /// Default gradient: linear, angle 0, offsets 0 to 1, with colours from the application
        /// resources C0_Color and C1_Color. FindResource throws if either key is missing.
        /// </summary>
        public void InitGradientBackground()
        {
            SWGradientBrushBackground pageBackgroundInfo = new SWGradientBrushBackground();
            pageBackgroundInfo.SwBackgroundType = SWBackgroundType.渐变;
            pageBackgroundInfo.Angle = 0;
            pageBackgroundInfo.StartColor = (Color)App.Current.FindResource("C0_Color");
            pageBackgroundInfo.EndColor = (Color)App.Current.FindResource("C1_Color");

            pageBackgroundInfo.StartOffset = 0.0;
            pageBackgroundInfo.EndOffset = 1.0;
            pageBackgroundInfo.GradientType = SWGradientType.线性渐变;

            GradientBackground = pageBackgroundInfo;
        }

        /// <summary>
        /// Stores a local-image background with an empty key on the registry's DesignerVM. Callers
        /// here then set the key and type themselves.
        /// </summary>
        public void InitImageBackground()
        {
            var viewModel = ServiceRegistry.DesignerVM;
            SWImageBackground pageBackgroundInfo = new SWImageBackground();
            pageBackgroundInfo.SwBackgroundType = SWBackgroundType.本地图片;
            pageBackgroundInfo.StrSourceOrKey = string.Empty;
            viewModel.ImageBackground = pageBackgroundInfo;
        }

        /// <summary>
        /// 修改背景为图片并添加历史记录
        /// </summary>
        /// <param name="key"></param>
        private void ChangePageBgByImgKeyAndStoreHistory(string key)
        {
            // Skips the change when the page already shows this resource-library image. A key that
            // ImageResourceManager cannot resolve shows a message box and leaves the page and
            // history untouched.
            if (ServiceRegistry.DesignerPage.SwPage.SwBackground.SwBackgroundType == SWBackgroundType.资源图库
                && key == ServiceRegistry.DesignerPage.SwPage.SwBackground.StrSourceOrKey)
            {
                return;
            }

            if (ImageResourceManager.Instance.GetBackgroundImageResourceByKey(key) == null)
            {
                ShowMessageBox.Show("找不到相应的图片资源");
                return;
            }
            AddChangeBackgroundHistory(() =>
            {
                if (ImageBackground == null)
                {
                    InitImageBackground();
                }
                // The type is set on every call because the shared ImageBackground may last have
                // held a local file.
                ImageBackground.SwBackgroundType = SWBackgroundType.资源图库;
                ServiceRegistry.DesignerPage.SwPage.SwBackground = ImageBackground;
                ImageBackground.StrSourceOrKey = key;
                ServiceRegistry.DesignerPage.InitBackground();
                CurrentImageBackground = ServiceRegistry.DesignerPage.BackgroundBrush;
            });
        }

        /// <summary>
        /// 修改页面背景为图片并添加历史记录
        /// </summary>
        /// <param name="strSource"></param>
        private void ChangePageBgByImgAndStoreHistory(string strSource)
        {
            // The file is copied before any history is taken, and the copy's NewCopyedPath becomes
            // the key, not the path the user picked. If the copy throws, nothing changes.
            var fileInfo = ImportFileHelper.CopyFile(strSource);

            
            AddChangeBackgroundHistory(() =>
            {
                if (ImageBackground == null)
                {
                    InitImageBackground();
                }
                ServiceRegistry.DesignerPage.SwPage.SwBackground = ImageBackground;
                ImageBackground.StrSourceOrKey = fileInfo.NewCopyedPath;
                // The type is reset to local image because the shared object may last have held a
                // resource-library key.
                ImageBackground.SwBackgroundType = SWBackgroundType.本地图片;
                ServiceRegistry.DesignerPage.InitBackground();
                CurrentImageBackground = ServiceRegistry.DesignerPage.BackgroundBrush;
            });
        }

        /// <summary>
        /// 通过指定的页面ID改变背景
        /// </summary>
        /// <param name="pageID">页面ID</param>
        /// <param name="swBackground">页面背景实体</param>
        public void ChangeBackgroundByPageID(Guid pageID, SWBackground swBackground)
        {
            // Assigns swBackground to the page by reference, without cloning, and re-renders that
            // page. BackgroundType is updated even when pageID is not the page open in the
            // designer.
            var pageVM = ServiceRegistry.DocumentVM.PageControllerVM.GetPageVMByID(pageID);
            BackgroundType = swBackground.SwBackgroundType;
            pageVM.SwPage.SwBackground = swBackground;
            pageVM.PageContent.InitBackground();

            // Only the page open in the designer updates the cached editors, which then share the
            // same object as that page. The `as` casts give null when the runtime type does not
            // match SwBackgroundType.
            if (ServiceRegistry.DesignerPage.SwPage.Guid == pageID)
            {
                switch (swBackground.SwBackgroundType)
                {
                    case SWBackgroundType.本地图片:
                    case SWBackgroundType.资源图库:
                        ImageBackground = swBackground as SWImageBackground;
                        CurrentImageBackground = ServiceRegistry.DesignerPage.BackgroundBrush;
                        break;
                    case SWBackgroundType.纯色:
                        BrushBackground = swBackground as SWBrushBackground;
                        // Throws a FormatException if StrSourceOrKey is not text that
                        // ColorConverter can parse.
                        CurrentPageColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString(BrushBackground.StrSourceOrKey);
                        break;
                    case SWBackgroundType.渐变:
                        // For a gradient the left thumb is selected and the picker shows
                        // StartColor, matching that thumb.
                        IsLeftGradientThumbSelected = true;
                        GradientBackground = swBackground as SWGradientBrushBackground;
                        CurrentPageColor = GradientBackground.StartColor;
                        break;
                    default:
                        break;
                }
            }


        }

        public bool IsLeftGradientThumbSelected
        {
            get => isLeftGradientThumbSelected;
            set
            {
                isLeftGradientThumbSelected = value;
                RaisePropertyChanged(() => IsLeftGradientThumbSelected);
            }
        }

        #endregion

        #endregion

        #region 多边形相关属性

        public SWPolygon PolygonSwElement
        {
            get => polygonSwElement;
            set
            {
                polygonSwElement = value;
                RaisePropertyChanged(nameof(PolygonSwElement));
            }
        }
        public string CurrentPolygonFillColor
        {
            get => currentPolygonFillColor;
            set
            {
                currentPolygonFillColor = value;
                RaisePropertyChanged(() => CurrentPolygonFillColor);
            }
        }


        public string CurrentPolygonBorderColor
        {
            get => currentPolygonBorderColor;
            set
            {
                currentPolygonBorderColor = value;
                RaisePropertyChanged(() => CurrentPolygonBorderColor);
            }
        }

        public DelegateCommand<object> ChangePolygonFillColorCommand { get; set; }

        public DelegateCommand ChangePolygonFillColorStartedCommand { get; set; }
        public DelegateCommand ChangePolygonFillColorEndCommand { get; set; }

        public DelegateCommand<object> ChangePolygonBorderColorCommand { get; set; }
        public DelegateCommand ChangePolygonBorderColorStartedCommand { get; set; }
        public DelegateCommand ChangePolygonBorderColorEndCommand { get; set; }

        /// <summary>
        /// 重置多边形的点
        /// </summary>
        public DelegateCommand ResetPointCommand { get; set; }
        /// <summary>
        /// 重置多边形的角度和缩放比例
        /// </summary>
        public DelegateCommand ResetAngleCommand { get; set; }

        /// <summary>
        /// Errors thrown while resetting the geometry are shown in an error message box instead of
        /// propagating.
        /// </summary>
        public void ResetPointExecuted()
        {
            try
            {
                ServiceRegistry.DesignerMode.OnEditGeometry(true);
            }
            catch(Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        public void ResetAngleExecuted()
        {
            // Opens the angle editor modally only when exactly one item is selected and it is a
            // PolygonItem; otherwise nothing happens.
            if (ServiceRegistry.Selection.Count == 1 && ServiceRegistry.Selection[0] is PolygonItem polygonItem)
            {
                Window editWindow = new WinPolygonAngle(ServiceRegistry.Selection[0] as PolygonItem) {
                    Owner = ServiceRegistry.WinBase
                };
                editWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 设置选中的多边形的属性
        /// </summary>
        /// <param name="swElement"></param>
        public void SetPolygonOptionElement(SWPolygon swElement)
        {
            // A null element keeps the previous PolygonSwElement and sets both colour properties
            // to the literal string "null".
            if (swElement!=null)
            {
                PolygonSwElement = swElement;
                CurrentPolygonFillColor = PolygonSwElement.StrFillColor;
                CurrentPolygonBorderColor = PolygonSwElement.StrStrokeColor;
            }
            else
            {
                CurrentPolygonFillColor = "null";
                CurrentPolygonBorderColor = "null";
            }

        }

        /// <summary>
        /// Writes the colour text to every selected PolygonItem, then reads CurrentPolygonFillColor
        /// back from PolygonSwElement rather than from obj. No history is recorded here;
        /// PolygonHistoryStarted and PolygonHistoryEnd capture the before and after values.
        /// </summary>
        public void ChangePolygonFillColorExecuted(object obj)
        {
            foreach (var item in ServiceRegistry.Selection)
            {
                if (item is PolygonItem)
                {
                    (item as PolygonItem).SwElement.StrFillColor = obj.ToString();
                }
            }

            CurrentPolygonFillColor = PolygonSwElement.StrFillColor;

        }

        /// <summary>
        /// Same pattern as the fill colour: every selected PolygonItem gets obj's text, and the
        /// displayed border colour is read back from PolygonSwElement.
        /// </summary>
        public void ChangePolygonBorderColorExecuted(object obj)
        {
            foreach (var item in ServiceRegistry.Selection)
            {
                if (item is PolygonItem)
                {
                    (item as PolygonItem).SwElement.StrStrokeColor = obj.ToString();
                }
            }

            CurrentPolygonBorderColor = PolygonSwElement.StrStrokeColor;
        }

        /// <summary>
        /// 多边形线条类属性历史记录开始
        /// </summary>
        public void PolygonHistoryStarted()
        {
            // Replaces any earlier snapshot list. Every selected item must be a DesignerItem whose
            // SwElement is an SWPolygon, as the foreach cast and the SwDottedStyle read require.
            lstPolygonOperaterParam = new List<OperaterParamBase>();
            foreach (DesignerItem item in ServiceRegistry.Selection)
            {
                PolygonOperaterParam param = new PolygonOperaterParam()
                {
                    ID = item.ID,
                    IntStrokeThicknessOld = item.SwElement.IntStrokeThickness,
                    CurrentPolygonBorderColorOld = item.SwElement.StrStrokeColor,
                    CurrentPolygonFillColorOld = item.SwElement.StrFillColor,
                    SwDottedStyleOld = (item.SwElement as SWPolygon).SwDottedStyle
                };
                lstPolygonOperaterParam.Add(param);
            }

        }
        /// <summary>
        /// 多边形线条类属性历史记录结束
        /// </summary>
        public void PolygonHistoryEnd()
        {
            // Fills in the new values for each snapshot from the item currently on the canvas with
            // the same ID, so those items must still exist. PolygonHistoryStarted must have run
            // first, or the list is missing.
            foreach (var item in lstPolygonOperaterParam)
            {
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.ID);
                var temp = lstPolygonOperaterParam.FirstOrDefault(o => o.ID == item.ID);
                if (temp != null)
                {
                    (temp as PolygonOperaterParam).IntStrokeThicknessNew = designerItem.SwElement.IntStrokeThickness;
                    (temp as PolygonOperaterParam).CurrentPolygonBorderColorNew = designerItem.SwElement.StrStrokeColor;
                    (temp as PolygonOperaterParam).CurrentPolygonFillColorNew = designerItem.SwElement.StrFillColor;
                    (temp as PolygonOperaterParam).SwDottedStyleNew = (designerItem.SwElement as SWPolygon).SwDottedStyle;
                }
            }

            // Keeps only snapshots where thickness, border colour, fill colour or dotted style
            // differ. For example, with two polygons selected and only one refilled, one entry is
            // recorded. If nothing changed, no history is added.
            var paramPolygon = from operaterParam in lstPolygonOperaterParam
                               let temp = operaterParam as PolygonOperaterParam
                               where temp.IntStrokeThicknessOld != temp.IntStrokeThicknessNew ||
                               temp.CurrentPolygonBorderColorOld != temp.CurrentPolygonBorderColorNew ||
                               temp.CurrentPolygonFillColorOld != temp.CurrentPolygonFillColorNew ||
                               temp.SwDottedStyleOld != temp.SwDottedStyleNew
                               select operaterParam;
            if (paramPolygon.ToList().Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(paramPolygon.ToList());
            }
        }

        #endregion

        #region 形状属性
        public SWShape ShapeSwElement
        {
            get => shapeSwElement;
            set
            {
                shapeSwElement = value;
                RaisePropertyChanged(() => ShapeSwElement);
            }
        }


        /// <summary>
        /// Holds the shape fill colour as text, with a change notification on each assignment like
        /// the polygon colour properties.
        /// </summary>
        public string CurrentShapeFillColor
        {
            get => currentShapeFillColor;
            set
            {
                currentShapeFillColor = value;
                RaisePropertyChanged(() => CurrentShapeFillColor);
            }
        }
        #endregion
    }
}
