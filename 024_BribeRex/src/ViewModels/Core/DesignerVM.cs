/*
 * Holds the animation, game and shape-editing state that the designer's panels bind to, and
 * applies panel choices to the current selection through ServiceRegistry. SetAnimationOrientation,
 * SetAnimationDirention and SetAnimationMagnitude first store the choice in the AnimationProperty
 * picked by GetObByType. They then write it to the animations of selected DesignerItems whose
 * ParentID is Guid.Empty, or, for orientation and direction, to the current page's animation when
 * no such item is selected. Where history is kept, old and new values are captured around each
 * change and passed to HistoryHelper once the changes are made. Game handlers load image lists on
 * background tasks into one shared collection and change page or item backgrounds.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using TalmeRen.Common;
using TalmeRen.Entity.AppData;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Pages.Background;
using TalmeRen.Enumerates;
using AnimationType = TalmeRen.Animation.Enumerates.AnimationType;
using TalmeRen.Extension.Entity.Chart;
using TalmeRen.FileExplorer;
using TalmeRen.Game.BAL;
using TalmeRen.Tree;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Struct;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using OP = BribeRex.HistoryCenter.OperaterParameter;
using SL = TalmeRen.Entity.Elements.Line;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
        #region 动画效果相关的属性
        /// <summary>
        /// 清除动画的命令
        /// </summary>
        public DelegateCommand ClearAnimationCommand
        {
            get;
            set;
        }
        #region 动画的属性部分
        /// <summary>
        /// Backing field for PageAnimationIndex. ClearAnimationExecuted sets it back to 0 when
        /// nothing is selected and the current page's player holds a page animation.
        /// </summary>
        private int pageAnimationIndex;

        /// <summary>
        /// 页面动画索引
        /// </summary>
        public int PageAnimationIndex
        {
            get { return pageAnimationIndex; }
            set
            {
                pageAnimationIndex = value;
                // The notification is raised on every assignment, even when the value is
                // unchanged, so a binding refreshes each time the index is set.
                RaisePropertyChanged("PageAnimationIndex");
            }
        }

        /// <summary>
        /// 出现动画
        /// </summary>
        public AnimationProperty AppearAnimationProperty
        {
            // GetObByType returns this object for every AnimationType other than ACTION and
            // DISAPPEAR, so appear settings chosen in the panel are written here before they are
            // applied to any animation.
            get { return appearAnimationProperty; }
            set
            {
                appearAnimationProperty = value;
                RaisePropertyChanged("AppearAnimationProperty");
            }
        }

        /// <summary>
        /// 强调动画
        /// </summary>
        public AnimationProperty ActionAnimationProperty
        {
            // GetObByType returns this object for AnimationType.ACTION.
            get { return actionAnimationProperty; }
            set
            {
                actionAnimationProperty = value;
                RaisePropertyChanged("ActionAnimationProperty");
            }
        }

        /// <summary>
        /// 消失动画
        /// </summary>
        public AnimationProperty DisAppearAnimationProperty
        {
            // GetObByType returns this object for AnimationType.DISAPPEAR.
            get { return disAppearAnimationProperty; }
            set
            {
                disAppearAnimationProperty = value;
                RaisePropertyChanged("DisAppearAnimationProperty");
            }
        }

        #endregion

        #region 全部的动画删除方法
        /// <summary>
        /// 清除动画事件
        /// </summary>
        private void ClearAnimationExecuted()
        {
            // Collects the removal operations so they can be handed to the history in one call
            // after all animations are removed.
            List<OperaterParamBase> lstOperaters = new List<OperaterParamBase>();
            // With a selection, the animations owned by the selected items are removed. With no
            // selection, only the page animation index is touched.
            if (ServiceRegistry.Selection.Count > 0)
            {
                List<Guid> lstIDS = new List<Guid>();
                // Only DesignerItems whose ParentID is Guid.Empty are considered. Other selected
                // objects are ignored, and so are their animations.
                var selects = ServiceRegistry.Selection.OfType<DesignerItem>().Where(o => o.ParentID == Guid.Empty);
                foreach (var item in selects)
                {
                    lstIDS.Add(item.ID);
                }
                // The animation service may return null instead of an empty list, which is why the
                // result is checked before it is added.
                var opers = ServiceRegistry.Animation.RemoveAnimationByOwner(lstIDS);
                if (opers != null)
                {
                    lstOperaters.AddRange(opers);
                }
                // The selection is cleared and then rebuilt from the saved IDs. Re-adding each
                // item makes the selection service run its update again, so panels that depend on
                // the selection show that the animations are gone.
                ServiceRegistry.SelectionService.ClearSelection();
                //强制刷新选择状态，重新更新必要的节点
                lstIDS.ForEach((id) =>
                {
                    ServiceRegistry.SelectionService.AddToSelection(ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id));
                });

                // The collected operations are passed to the history after the removal and the
                // reselection. The list can be empty when none of the selected items owned an
                // animation.
                ServiceRegistry.HistoryHelper.AddHistory(lstOperaters);
            }
            else
            {
                // Nothing is removed in this branch. The index is reset to 0 only when the current
                // page's player holds a page animation.
                if (ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid).Page != null)
                {
                    this.PageAnimationIndex = 0;
                }
            }
        }
        #endregion
        #region 动画流程方向与效果设置相关
        public void SetAnimationOrientation(AnimationOrientation orientation, AnimationType type)
        {
            // The chosen orientation is stored on the type's AnimationProperty before any
            // animation is touched, so the panel keeps the last choice even if no animation
            // accepts it.
            var owner = GetObByType(type);
            owner.AOrientation = orientation;
            var items = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => item.ParentID == Guid.Empty);
            // If at least one qualifying item is selected, their animations are changed. Otherwise
            // the page animation of the current page is changed instead.
            if (items.Count() > 0)//设置动画
            {
                List<ItemAnimation> lstAnimations = new List<ItemAnimation>();
                List<OperaterParamBase> lstOps = new List<OperaterParamBase>();
                foreach (var sel in items)
                {
                    //设置动画的属性
                    var animation = ServiceRegistry.Animation.GetAnimationByOwner(sel.ID, type);
                    var iAttr = animation as IOrientation;
                    if (iAttr != null)
                    {
                        OP.Animations.AnimationOrientationOperaterParam op =
                            new OP.Animations.AnimationOrientationOperaterParam();
                        op.ID = animation.ID;
                        // The old orientation is read before the assignment below. Reversing these
                        // steps would store the new value as both old and new, and undo would
                        // restore nothing.
                        op.OrientationOld = iAttr.Orientation;
                        op.OrientationNew = owner.AOrientation;
                        lstOps.Add(op);
                        iAttr.Orientation = owner.AOrientation;
                        lstAnimations.Add(animation);
                    }
                }
                // Preview and history run only when at least one animation changed. For example,
                // with three selected items of which one animation implements IOrientation, one
                // operation is recorded and one animation is previewed.
                if (lstAnimations.Count > 0)
                {
                    ServiceRegistry.Animation.PreviewAnimation(lstAnimations);
                    ServiceRegistry.HistoryHelper.AddHistory(lstOps);
                }
            }
            else//设置页面动画
            {
                Guid pageID = ServiceRegistry.DesignerPage.SwPage.Guid;
                AnimationPlayer player = ServiceRegistry.Animation.GetAnimationPlayer(pageID);
                if (player != null)
                {
                    // When the page animation does not implement IOrientation, attr is null and
                    // nothing is changed.
                    var attr = player.Page as IOrientation;
                    // The change is skipped when the orientation is already the chosen one, so
                    // reselecting the same value adds no history entry.
                    if (attr != null && attr.Orientation != owner.AOrientation)
                    {
                        OP.Animations.UpdatePageAnimationOperaterParam opers =
                            new OP.Animations.UpdatePageAnimationOperaterParam();
                        // The whole page animation is serialized to JSON before and after the
                        // assignment, so the history holds both complete snapshots. The first
                        // ToJson call must come before the orientation is changed.
                        opers.OldAttribute = JsonHelper.ToJson(attr);
                        attr.Orientation = owner.AOrientation;
                        opers.NewAttribute = JsonHelper.ToJson(attr);
                        //启动历史记录
                        ServiceRegistry.HistoryHelper.AddHistory(opers);
                        //刷新页面动画列表与预览效果
                        ServiceRegistry.Animation.PreviewPageAnimation(attr as PageAnimation);
                    }
                }
            }
        }
        #endregion


        #region 动画流程方向与效果设置相关
        /// <summary>
        /// Follows the same path as SetAnimationOrientation, but for animations that implement
        /// IFlowDirection and with AnimationDirectionOperaterParam entries.
        /// </summary>
        public void SetAnimationDirention(AnimationFlowDirection direction, AnimationType type)
        {
            var owner = GetObByType(type);
            owner.FlowDirection = direction;
            var items = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => item.ParentID == Guid.Empty);
            if (items.Count() > 0)//设置动画
            {
                List<ItemAnimation> lstAnimations = new List<ItemAnimation>();
                List<OperaterParamBase> lstOps = new List<OperaterParamBase>();
                foreach (var sel in items)
                {
                    //设置动画的属性
                    var animation = ServiceRegistry.Animation.GetAnimationByOwner(sel.ID, type);
                    var iAttr = animation as IFlowDirection;
                    if (iAttr != null)
                    {
                        OP.Animations.AnimationDirectionOperaterParam op =
                            new OP.Animations.AnimationDirectionOperaterParam();
                        op.ID = animation.ID;
                        // The old direction is captured before it is overwritten below, so each
                        // history entry holds the value that undo restores.
                        op.DirectionOld = iAttr.FlowDirection;
                        op.DirectionNew = owner.FlowDirection;
                        lstOps.Add(op);
                        iAttr.FlowDirection = owner.FlowDirection;
                        lstAnimations.Add(animation);
                    }
                }
                // Preview and history are skipped when no selected item's animation implements
                // IFlowDirection.
                if (lstAnimations.Count > 0)
                {
                    ServiceRegistry.Animation.PreviewAnimation(lstAnimations);
                    ServiceRegistry.HistoryHelper.AddHistory(lstOps);
                }
            }
            else//设置页面动画
            {
                Guid pageID = ServiceRegistry.DesignerPage.SwPage.Guid;
                AnimationPlayer player = ServiceRegistry.Animation.GetAnimationPlayer(pageID);
                if (player != null)
                {
                    // When the page animation does not implement IFlowDirection, attr is null and
                    // nothing is changed.
                    var attr = player.Page as IFlowDirection;
                    // The page animation is changed only when it implements IFlowDirection and its
                    // direction differs from the chosen one.
                    if (attr != null && attr.FlowDirection != owner.FlowDirection)
                    {
                        OP.Animations.UpdatePageAnimationOperaterParam opers =
                            new OP.Animations.UpdatePageAnimationOperaterParam();
                        // JSON snapshots are taken on both sides of the assignment. The old
                        // snapshot must be taken first.
                        opers.OldAttribute = JsonHelper.ToJson(attr);
                        attr.FlowDirection = owner.FlowDirection;
                        opers.NewAttribute = JsonHelper.ToJson(attr);
                        //启动历史记录
                        ServiceRegistry.HistoryHelper.AddHistory(opers);
                        //刷新页面动画列表与预览效果
                        ServiceRegistry.Animation.PreviewPageAnimation(attr as PageAnimation);
                    }
                }
            }
        }
        #endregion
        #region 动画流程方向与效果设置相关
        /// <summary>
        /// 设置动画的效果
        /// </summary>
        /// <param name="magnitude"></param>
        /// <param name="type"></param>
        public void SetAnimationMagnitude(AnimationMagnitude magnitude, AnimationType type)
        {
            // Unlike orientation and direction, a magnitude change adds no history entry. When no
            // qualifying item is selected, only the property object is updated and the page
            // animation is left as it is.
            var owner = GetObByType(type);
            owner.Magnitude = magnitude;
            var items = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => item.ParentID == Guid.Empty);
            if (items.Count() > 0)//设置动画
            {
                List<ItemAnimation> lstAnimations = new List<ItemAnimation>();
                foreach (var sel in items)
                {
                    //设置动画的属性
                    var animation = ServiceRegistry.Animation.GetAnimationByOwner(sel.ID, type);

                    // Animations that do not implement IMagnitude are skipped. They keep their
                    // magnitude and are not previewed.
                    var iAttr = animation as IMagnitude;
                    if (iAttr != null)
                    {
                        iAttr.Magnitude = owner.Magnitude;
                        lstAnimations.Add(animation);
                    }
                }
                // The preview is called even when no animation accepted the magnitude, in which
                // case it receives an empty list.
                ServiceRegistry.Animation.PreviewAnimation(lstAnimations);
            }
        }
        #endregion
        /// <summary>
        /// 设置动画的持续时间
        /// </summary>
        /// <param name="duration"></param>
        /// <param name="type"></param>
        public void SetDuration(double duration, AnimationType type)
        {
            // The duration is stored only on the property object. No existing animation is changed
            // here.
            var owner = GetObByType(type);
            owner.DblDuration = duration;
        }

        /// <summary>
        /// 设置动画延时
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="type"></param>
        public void SetDelay(double delay, AnimationType type)
        {
            // The delay is likewise stored only on the property object, not on any existing
            // animation.
            var owner = GetObByType(type);
            owner.DblDelay = delay;
        }

        /// <summary>
        /// Maps an animation type to the property object the panel edits. ACTION and DISAPPEAR have
        /// their own objects, and every other value, APPEAR included, falls to
        /// AppearAnimationProperty.
        /// </summary>
        private AnimationProperty GetObByType(AnimationType type)
        {
            switch (type)
            {
                case AnimationType.ACTION:
                    return ActionAnimationProperty;
                case AnimationType.DISAPPEAR:
                    return DisAppearAnimationProperty;
                default:
                    return AppearAnimationProperty;
            }
        }
        #endregion

        /// <summary>
        /// View source over the page's animation list. RefreshAnimationView refreshes its view when
        /// both the source and its View are set.
        /// </summary>
        public CollectionViewSource AnimationCvs
        {
            get;
            set;
        }

        /// <summary>
        /// Backing field for ItemAnimationIndex, which RefreshAnimationView sets to the position of
        /// the given animation in the player's item list.
        /// </summary>
        private int itemAnimationIndex;

        /// <summary>
        /// 动画内部的序号
        /// </summary>
        public int ItemAnimationIndex
        {
            get { return itemAnimationIndex; }
            set
            {
                itemAnimationIndex = value;
                RaisePropertyChanged("ItemAnimationIndex");
            }
        }

        /// <summary>
        /// 刷新动画计划组件
        /// </summary>
        public void RefreshAnimationView(ItemAnimation sourceItem = null)
        {
            // The player's order is refreshed in every startup mode. Refreshing the list view and
            // moving the index happen only in FULL_VERSION mode.
            AnimationPlayer player = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid);
            player.RefreshOrder();
            if (StartupManager.Instance.Mode == AppStartupMode.FULL_VERSION)
            {
                var acvs = this.AnimationCvs;
                if (acvs != null)
                {
                    if (acvs.View != null)
                    {
                        acvs.View.Refresh();
                    }
                }

                // Without a source item the index is left unchanged. With one, the index follows
                // that item's position after the reorder above.
                if (sourceItem != null)
                {
                    this.ItemAnimationIndex = player.Items.IndexOf(sourceItem);
                }
            }
        }

        #region 游戏相关属性与方法
        #region 游戏相关属性

        public DelegateCommand ShowGameStyleListCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 游戏模板切换命令
        /// </summary>
        public DelegateCommand<object> GameTemplateClickCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 游戏样式切换命令
        /// </summary>
        public DelegateCommand<object> GameStyleClickCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 修改游戏中所选择项的背景
        /// </summary>
        public DelegateCommand<object> GameBrushChangedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 选择本地游戏中所选择项的背景
        /// </summary>
        public DelegateCommand GameLocalImageClickCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 编辑器的命令
        /// </summary>
        public static DelegateCommand EditGameCommand
        {
            // The command is static, so it is shared by every DesignerVM instance, and assigning
            // it from one instance replaces it for all of them.
            get;
            set;
        }

        /// <summary>
        /// Filled in one synchronous call by SetGameThemeList from the game cache for a single game
        /// type.
        /// </summary>
        private ObservableCollection<SWGameListModel> lstGameThemes;

        /// <summary>
        /// 根题目类型获得的背景主题
        /// </summary> 
        public ObservableCollection<SWGameListModel> LstGameThemes
        {
            get { return lstGameThemes; }
            set
            {
                lstGameThemes = value;
                RaisePropertyChanged("LstGameThemes");
            }
        }

        private bool isShowGameStyleListPopup;

        /// <summary>
        /// 是否显示游戏背景样式列表悬浮窗
        /// </summary>
        public bool IsShowGameStyleListPopup
        {
            get { return isShowGameStyleListPopup; }
            set
            {
                isShowGameStyleListPopup = value;
                RaisePropertyChanged("IsShowGameStyleListPopup");
            }
        }

        /// <summary>
        /// A single collection shared by the background, question-image and answer-image loaders.
        /// Whichever background task assigns it last decides what the popup lists.
        /// </summary>
        private ObservableCollection<SWGamePropertyImg> lstGameItemBackground;

        /// <summary>
        /// 游戏实例的背景列表
        /// </summary>
        public ObservableCollection<SWGamePropertyImg> LstGameItemBackground
        {
            get { return lstGameItemBackground; }
            set
            {
                lstGameItemBackground = value;
                RaisePropertyChanged("LstGameItemBackground");
            }
        }

        /// <summary>
        /// Set to Image by the image handlers and to Pure by the color handler.
        /// </summary>
        private SWBackgroundType gameItemBackgroundType;

        /// <summary>
        /// 当前选项的背景类型
        /// </summary>
        public SWBackgroundType GameBackgroundType
        {
            get { return gameItemBackgroundType; }
            set
            {
                gameItemBackgroundType = value;
                RaisePropertyChanged("GameBackgroundType");
            }
        }

        /// <summary>
        /// Shows the image most recently picked from the style list or from a local file, whether
        /// it was applied to the page or to game items.
        /// </summary>
        private ImageSource currentBackground;

        /// <summary>
        /// 当前选项的背景
        /// </summary>
        public ImageSource CurrentBackground
        {
            get { return currentBackground; }
            set
            {
                currentBackground = value;
                RaisePropertyChanged("CurrentBackground");
            }
        }

        private bool isPlayMusic;

        public bool IsPlayMusic
        {
            get { return isPlayMusic; }
            set
            {
                isPlayMusic = value;
                RaisePropertyChanged("IsPlayMusic");
            }
        }

        /// <summary>
        /// 图片的高度
        /// </summary>
        private double imgListHeight;

        public double DblImgListHeight
        {
            get { return imgListHeight; }
            set
            {
                imgListHeight = value;
                RaisePropertyChanged("DblImgListHeight");
            }
        }
        #endregion 游戏相关属性

        #region 游戏相关方法
        /// <summary>
        /// 获得对象的主题列表
        /// </summary>
        /// <param name="type"></param>
        public void SetGameThemeList(SWGameType type)
        {
            LstGameThemes = GameCacheHelper.Instance.GetCacheListByType(type);
        }

        public void GetGameBackgroundList(SWGameType type)
        {
            // The list is fetched on a started Task, so the method returns before
            // LstGameItemBackground is assigned. Callers cannot read the new list right after the
            // call.
            Task task = new Task(() =>
            {
                LstGameItemBackground = GameCacheHelper.Instance.GetGameBackgroundByType(type);
            });
            task.Start();
        }

        public void GetGameQuestionImgList(SWGameType type)
        {
            Task task = new Task(() =>
            {
                // Writes to the same LstGameItemBackground as the other two loaders, so loaders
                // started close together overwrite one another in the order their tasks finish.
                LstGameItemBackground = GameCacheHelper.Instance.GetGameQuestionByType(type);
            });
            task.Start();
        }

        public void GetGameAnswerImgList(SWGameType type)
        {
            Task task = new Task(() =>
            {
                LstGameItemBackground = GameCacheHelper.Instance.GetGameAnswerByType(type);
            });
            task.Start();
        }

        #region 命令方法

        /// <summary>
        /// 显示样式列表
        /// </summary>
        public void ShowGameStyleListExcute()
        {
            // The old list is cleared first, so the popup does not show a stale list while the
            // background load is still running.
            LstGameItemBackground = null;

            var items = ServiceRegistry.Selection.OfType<GameItem>().ToList();
            if (items.Count() > 0)
            {
                // Only the first selected GameItem decides which list is loaded. For example, if a
                // PairQuestionItem is selected first, question images are loaded even when answer
                // items are also selected.
                var item = items[0];
                if (item is ClassifyQuestionItem || item is PairQuestionItem)
                {
                    GetGameQuestionImgList(ServiceRegistry.DesignerPage.SwPage.GameData.Type);
                }
                else if (item is FillBlankAnswerItem || item is PairAnswerItem ||
                    item is GroupAnswerItem || item is XiaoXiaoLeAnswerItem || item is ClassifyAnswerItem)
                {
                    GetGameAnswerImgList(ServiceRegistry.DesignerPage.SwPage.GameData.Type);
                }
            }
            else
            {
                GetGameBackgroundList(ServiceRegistry.DesignerPage.SwPage.GameData.Type);
            }
            // The popup opens at once, before the started task has filled LstGameItemBackground.
            IsShowGameStyleListPopup = true;
        }

        /// <summary>
        /// 切换样式模板
        /// </summary>
        /// <param name="obj"></param>
        public void GameTemplateClickExcute(object obj)
        {
            var modle = obj as SWGameListModel;
            // Arguments that are not SWGameListModel are ignored.
            if (modle == null)
            {
                return;
            }
            ServiceRegistry.GameService.ChangeGameStyle(modle.StrId);
        }

        /// <summary>
        /// 切换背景样式
        /// </summary>
        /// <param name="obj"></param>
        public void GameStyleClickExcute(object obj)
        {
            // The popup is closed before the style is applied.
            this.IsShowGameStyleListPopup = false;
            SWGamePropertyImg property = obj as SWGamePropertyImg;
            var items = ServiceRegistry.Selection.OfType<GameItem>();
            this.CurrentBackground = ImageResourceManager.Instance.GetImageSource(property.StrImagePath);
            this.GameBackgroundType = SWBackgroundType.Image;
            // With no GameItem selected, the image becomes the page background. Otherwise the
            // chosen style is applied to the selected game items through the game service.
            if (items.Count() <= 0)
            {
                // The page color shown in the panel is set to transparent, because the page now
                // uses an image instead of a color.
                this.CurrentPageColor = Colors.Transparent;
                this.AddChangeBackgroundHistory(() =>
                {
                    ServiceRegistry.DesignerPage.SetBackgroundByImage(property.StrImagePath);
                });
            }
            else
            {
                ServiceRegistry.GameService.ChangeGameDIStyle(property);
            }
        }

        /// <summary>
        /// 游戏背景颜色切换
        /// </summary>
        /// <param name="obj"></param>
        public void GameBrushChangedExcute(object obj)
        {
            this.AddChangeBackgroundHistory(() =>
            {
                // The string is parsed as a color. For example, "#FFFF0000" gives opaque red, and
                // the same text is then passed to SetBackgroundByColor. If the string cannot be
                // parsed, the conversion throws and the page background is not changed.
                this.CurrentPageColor = (Color)ColorConverter.ConvertFromString(obj.ToString());
                this.GameBackgroundType = SWBackgroundType.Pure;
                string color = obj.ToString();
                ServiceRegistry.DesignerPage.SetBackgroundByColor(color);
            });

        }

        /// <summary>
        /// 选择游戏本地图片修改背景
        /// </summary>
        public void GameLocalImageClickExcute()
        {
            // The window accepts jpg, jpeg, png and bmp files. Its second argument is true in
            // every mode except FULL_VERSION.
            FileExploreWnd fileExploreWnd = new FileExploreWnd("*.jpg|*.jpeg|*.png|*.bmp", !(StartupManager.Instance.Mode == AppStartupMode.FULL_VERSION));
            fileExploreWnd.Owner = ServiceRegistry.WinBase;
            // Only an explicit false result returns early.
            if (fileExploreWnd.ShowDialog() == false)
            {
                return;
            }
            // Only the first chosen file is used.
            string sourcePath = fileExploreWnd.ArrayChosedFiles[0];
            // The file is copied first, and the copy's path is used for the preview, for the
            // background and in the history from here on, not the source path.
            FilePathOldAndNew fileInfo = ImportFileHelper.CopyFile(sourcePath);
            this.CurrentBackground = ImageHelper.Instance.GetImageSource(fileInfo.NewCopyedPath);
            this.GameBackgroundType = SWBackgroundType.Image;
            var items = ServiceRegistry.Selection.OfType<GameItem>();
            if (items.Count() <= 0)
            {
                this.CurrentPageColor = Colors.Transparent;
                this.AddChangeBackgroundHistory(() =>
                {
                    ServiceRegistry.DesignerPage.SetBackgroundByImage(fileInfo.NewCopyedPath);
                });
            }
            else
            {
                List<OperaterParamBase> lstOperater = new List<OperaterParamBase>();
                foreach (var item in items)
                {
                    if (item != null)
                    {
                        var dstItem = item as GameItem;
                        var dstEle = dstItem.SwElement as SWGameItemBase;
                        // The old key is read before it is overwritten, so the history entry can
                        // restore it.
                        var oldPath = dstEle.StrBackgroundKey;
                        dstEle.StrBackgroundKey = fileInfo.NewCopyedPath;
                        // SetSource is given the new key so the item shows the new image at once.
                        dstItem.SetSource(dstEle.StrBackgroundKey);
                        lstOperater.Add(new OP.Game.ChangeGameImgOperaterParam()
                        {
                            ID = dstItem.ID,
                            OldAttribute = oldPath,
                            NewAttribute = dstEle.StrBackgroundKey,
                        });
                    }
                }
                // All the item changes are passed to the history in one call after the loop.
                ServiceRegistry.HistoryHelper.AddHistory(lstOperater);
            }
        }

        /// <summary>
        /// 编辑游戏
        /// </summary>
        public void EditGameExcute()
        {
            ServiceRegistry.GameService.EditGame();
        }

        /// <summary>
        /// 修改游戏中的某个选项的图片
        /// </summary>
        /// <param name="id"></param>
        /// <param name="imgPath"></param>
        public void ChangeGameImg(Guid id, string imgPath)
        {
            // Sets the key and refreshes the item without adding a history entry. An id that
            // matches no item does nothing.
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
            if (item != null)
            {
                (item.SwElement as SWGameItemBase).StrBackgroundKey = imgPath;
                item.SetSource(imgPath);
            }
        }
        #endregion 命令方法
        #endregion 游戏相关属性与方法
        #endregion

        /// <summary>
        /// 阴影效果显示状态命令
        /// </summary>
        public DelegateCommand<object> ShadowEffectShowStateCommand
        {
            get;
            set;
        }

        #region 作用于图形的属性与逻辑处理      

        #region 作用于自定义形状的命令      

        #region 自定形状属性          

        private List<OperaterParamBase> lstCustomShapeOperaterParam;

        private SWCustomShape customShapeSwElement;

        private string currentCustomShapeFillColor;

        private string currentCustomShapeBorderColor;

        #endregion 自定义属性        

        #endregion 作用于自定形状的命令

        #region 作用线的命令与属性

        #region 作用于属性的命令方法

        #region 作用于图表组件属性

        private SWChart chartSwElement;

        private ExChartStyle currentChartStyle;

        #endregion 作用于图表组件属性

        #region 作用于图片的属性

        private SWImage imageSwElement;

        private string currentImageBorderColor;

        /// <summary>
        /// 图层操作命令
        /// </summary>
        public Action<string> LayoutItemChangedCallback;

        /// <summary>
        /// 元素列表ID
        /// </summary>
        private List<Guid> LayoutItemsID = null;
        #endregion 作用于图片的属性

        #region 线段属性

        private SL.SWLine lineSwElement;

        #endregion 线段属性


        #region 目录树属性

        private SWMapTree mapTreeSwElement;
        #endregion 目录树属性

        #region 音频列表属性

        private SWMusicList musiclistSwElement;
        #endregion 音频列表属性

        #endregion 作用于属性的命令方法

        #endregion 作用线的命令与属性

        #region 页面相关属性

        #region 页面背景相关命令属性

        /// <summary>
        /// A public const is compiled into the code that uses it, so a change to this value reaches
        /// other assemblies only when they are rebuilt.
        /// </summary>
        public const double elementOffset = 5;
        #region 背景类型

        /// <summary>
        /// 得到比例背景的各种属性
        /// </summary>
        private SWBackgroundType backgroundType;

        private SWBrushBackground brushBackground;

        private SWGradientBrushBackground gradientBackground;

        private SWImageBackground imageBackground;

        #endregion 背景类型

        #region 背景图片路径

        /// <summary>
        /// 当前图片的背景
        /// </summary>
        private Brush currentImageBackground;

        /// <summary>
        /// 当前页面的背景，提供界面更新
        /// </summary> 
        private Color currentPageColor;

        /// <summary>
        /// 是否显示图片列表
        /// </summary>
        private bool isShowImgListPopup;

        private ObservableCollection<BackgroundThumbnail> backgroundImageList;
        #endregion 背景图片路径

        #endregion 页面背景相关命令属性

        #region 页面背景的命令与属性方法

        #region 页面作用的属性
        private SWElement firstSwElement;
        #endregion 页面作用的属性

        #region 命令属性
        private List<OperaterParamBase> lstOperaterParam;

        public Action<OptionPanelType> SelectionOptionViewPanelCallback;

        private bool canOperate;

        #endregion 命令属性

        #endregion 页面背景的命令与属性方法

        #region 多边形属性

        /// <summary>
        /// 多边形元素绑定
        /// </summary>
        private SWPolygon polygonSwElement;

        private string currentPolygonFillColor;

        private string currentPolygonBorderColor;
        #endregion 多边形属性

        #region 形状相关属性

        private SWShape shapeSwElement;

        private string currentShapeFillColor;

        private string currentShapeBorderColor;

        #endregion 形状相关属性            

        #region 文本的命令与属性方法

        #region 文本框文本属性

        /// <summary>
        /// 文本字体的最大值
        /// </summary>
        private double _maxFontSize = 200;
        /// <summary>
        /// 文本字体的最小值
        /// </summary>
        private double _minFontSize = 10;

        /// <summary>
        /// 判定是否由文本框作用于命令属性
        /// </summary>
        private bool isFromTextControl = false;

        /// <summary>
        /// 作用的属性
        /// </summary>
        private double? fontSize;

        private bool isBold;

        private bool isItalic;

        private bool isUnderLine;

        private string fontFamily;

        private Color? foreground;

        private int fontIndex;

        private bool? _isLeftAlign;

        private bool? _isRightAlign;

        private bool _IsSuperScriptChecked;

        private bool _IsSubScriptChecked;

        private bool _IsTopAlignChecked;

        private bool _IsVerticalCenterAlignChecked;

        private bool _IsBottomAlignChecked;

        private int selectedTextMarkerStyleIndex;

        private int selectedTextArtStyleIndex;

        //行间距
        private int _selectedLineSpaceIndex;

        //文本背景色
        private Color? _fontBackground;

        #endregion 文本框文本属性

        #endregion 文本的命令与属性方法

        #region 视频相关命令与属性

        #region 视频的属性

        private SWVideo videoSwElement;

        private double defaultWidth;

        private double defaultHeight;

        #endregion 视频的属性

        #endregion 视频相关命令与属性

        #region 几何曲面图形属性

        private SWGeometryCircle _geometryCircleSwElement;

        private string _geometryCircleFillColor;

        private string _geometryCircleBorderColor;

        #endregion 几何曲面图形属性

        #region 3D图形属性

        /// <summary>
        /// 作用于立方体的特殊属区域
        /// </summary>
        private Cursor _gmtry3DFillRegionCursor;

        private bool _g3dIsResettingMaxFrustumRadius;

        /// <summary>
        /// 扩展类型列表的可见性
        /// </summary>
        private Visibility g3DUcExpansionTypeListVisibility;

        private Visibility g3DBtnExpand3DVisibility;

        private Visibility g3DGridExpandPackVisibility;

        private Visibility g3DGridExpandTimeSpanVisibility;

        /// <summary>
        /// 立方体选项面板光标
        /// </summary>
        private Cursor geometry3DOptionPanelCursor;

        private bool isCheckedAdjustGmtry3DSize;

        private bool isCheckedRotateGmtry3D;

        /// <summary>
        /// 3D展开属性
        /// </summary>
        private Cube3DExpansionType g3DSelectedExpansionType;

        private double _g3dFrustumRadius;

        /// <summary>
        /// Kept next to _g3dFrustumRadius as the largest radius allowed for it.
        /// </summary>
        private double _g3dMaxFrustumRadius;
        #endregion 3D图形属性
        #endregion        

        #region 线段属性逻辑

        #region 线段的属性

        /// <summary>
        /// 线段选中后的光标
        /// </summary>
        private Cursor _lineSegmentFillCursor;

        private bool isCheckedSubLineTgBtn;

        /// <summary>
        /// 线段选项面板光标
        /// </summary>
        private Cursor _lineSegmentOptionPanelCursor;

        /// <summary>
        /// 线段宽度
        /// </summary>
        private double lineSegmentStrokeThickness;

        /// <summary>
        /// 线段长度设置有效
        /// </summary>
        private bool _lineSegmentIsLineLengthSettingEnabled;

        /// <summary>
        /// 线段长度
        /// </summary>
        private double lineSegmentMainLineLength;

        #endregion 线段的属性
        #endregion 线段属性逻辑

        #endregion 作用于图形的属性与逻辑处理
    }
}
