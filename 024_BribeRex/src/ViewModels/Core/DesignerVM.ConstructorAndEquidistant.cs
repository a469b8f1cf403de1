/*
 * Gives the designer view model its constructor, a command that spaces the selected items evenly
 * along one axis, a bounding-rectangle helper, and the state it keeps: lock and rotate flags,
 * command properties, undo-history lists and per-item-type settings. EquidistantSetting reads
 * ServiceRegistry.Selection, moves items by changing their SwElement coordinates, and records an
 * old/new snapshot of each move in CommonOptionHistoryParam. It then passes that list to
 * ServiceRegistry.HistoryHelper.AddHistory in a single call. When only one item qualifies, it runs
 * the matching center-align command instead, so those two command properties must already be
 * assigned. Moving a group item also shifts its selected children by the same offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using TalmeRen.Enumerates;
using BribeRex.Designer.DesignerItems;
using BribeRex.Common.Structs;
using System.Collections.ObjectModel;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Font;
using System.Windows.Media;
using System.Runtime.Serialization.Json;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
        /// <summary>
        /// Field initializers such as the history lists and the font-size table run before this
        /// body, so InitCommand can already use them.
        /// </summary>
        public DesignerVM()
        {
            InitCommand();
        }

        #region 等距离设置

        /// <summary>
        /// Keeps the lowest item in place and moves the others so that every gap between neighbours
        /// is equal, along X when BlHorizontal is true and along Y otherwise. Example: X=0 width
        /// 10, X=15 width 10, X=50 width 20 gives span 70, widths 40 and gap 15. The middle item
        /// moves to 25 and gets a history entry. The last item works out to 25+10+15=50, equal to
        /// where it is, so it is left alone.
        /// </summary>
        private void EquidistantSetting(bool BlHorizontal = true)
        {
            // Only DesignerItems whose SwElement.BlSelectedValue is true are spaced. The query is
            // deferred, so each Count() call here evaluates the filter again.
            var lstDesignerItems =
                ServiceRegistry.Selection.OfType<DesignerItem>().Where(a => a.SwElement.BlSelectedValue);

            // A fresh list for each call means the list handed to AddHistory is not cleared or
            // refilled by a later run of this method.
            CommonOptionHistoryParam = new List<OperaterParamBase>();

            if (BlHorizontal)
            {
                // One item cannot have a gap, so the horizontal case centers it instead and
                // records nothing here.
                if (lstDesignerItems.Count() == 1)
                {
                    AlignHorizontalCentersCommand.Execute();
                    return;
                }
                // The selection is sorted by DblX once and copied to a list, so every Count(),
                // First(), Last() and ElementAt() call sees the order the gaps were measured from,
                // even though the loop writes DblX while it runs.
                var lstDesignerHor = lstDesignerItems.OrderBy(a => a.SwElement.DblX).ToList();
                // The first item in X order is never written, and the span below is measured from
                // its left edge.
                var frist = lstDesignerHor.First();
                var last = lstDesignerHor.Last();

                // Span from the leftmost left edge to the right edge of the item that sorts last
                // by X. Width is not part of the sort, so this assumes that item also reaches
                // furthest right.
                var flTotal = last.SwElement.DblX + last.SwElement.DblWidth 
                    - frist.SwElement.DblX;
                double itemWidth = 0;
                foreach (var item in lstDesignerHor)
                {
                    itemWidth += item.SwElement.DblWidth;
                }
                // The leftover space is shared among Count-1 gaps. When the widths add up to more
                // than the span, the gap is negative and the items overlap evenly.
                var flSpace = (flTotal - itemWidth) / (lstDesignerHor.Count() - 1);
                // Starts at index 1 and reads previousItem's DblX after it was updated in the last
                // pass, so positions chain from the fixed first item.
                for (int i = 1; i < lstDesignerHor.Count(); i++)
                {
                    DesignerItem previousItem = lstDesignerHor.ElementAt(i - 1);
                    DesignerItem currentItem = lstDesignerHor.ElementAt(i);
                    var oldX = currentItem.SwElement.DblX;
                    double newXLocaltion = previousItem.SwElement.DblX + previousItem.SwElement.DblWidth + flSpace;
                    // Exact double comparison. An item already at its target gets no history entry
                    // and is not moved.
                    if (newXLocaltion != currentItem.SwElement.DblX)
                    {
                        // The "Old" fields are captured here, before DblX is written. The "New"
                        // fields are filled on the same entry right after the write through
                        // LastOrDefault().
                        CommonOptionHistoryParam.Add(new MoveResizeRotateOperaterParam()
                        {
                            ID = currentItem.ID,
                            Type = currentItem.SwElement.SwElementType,
                            Action = SWOperationAction.Move,
                            DblLocationXOld = currentItem.SwElement.DblX,
                            DblLocationYOld = currentItem.SwElement.DblY,
                            DblWidthOld = currentItem.SwElement.DblWidth,
                            DblHeightOld = currentItem.SwElement.DblHeight,
                            RotateAngelOld = currentItem.SwElement.DblRotate
                        });
                        // Only X changes. Y, size and rotation are copied into the New fields as
                        // they are, so the entry records a pure move.
                        currentItem.SwElement.DblX = newXLocaltion;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblLocationXNew = currentItem.SwElement.DblX;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblLocationYNew = currentItem.SwElement.DblY;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblWidthNew = currentItem.SwElement.DblWidth;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblHeightNew = currentItem.SwElement.DblHeight;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).RotateAngelNew = currentItem.SwElement.DblRotate;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMovedOld = currentItem.SwElement.IsMoved;

                        // The flag is read from the history entry just built, not from the
                        // element. IsMoved on the element is sampled before and after
                        // OnDragCompleted, so both states are stored.
                        if ((CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMoved)
                        {
                            currentItem.OnDragCompleted();
                        }
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMovedNew = currentItem.SwElement.IsMoved;

                        // Children are looked up across the whole Selection by ParentID, not only
                        // among the filtered items. Each child gets its own history entry after
                        // the group's entry.
                        if (currentItem is GroupsItem)
                        {
                            foreach (var item in ServiceRegistry.Selection.OfType<DesignerItem>().Where(a =>
                                a.ID != currentItem.ID).Where(a => a.SwElement.ParentID == currentItem.ID))
                            {
                                CommonOptionHistoryParam.Add(new MoveResizeRotateOperaterParam()
                                {
                                    ID = item.ID,
                                    Type = item.SwElement.SwElementType,
                                    Action = SWOperationAction.Move,
                                    DblLocationXOld = item.SwElement.DblX,
                                    DblLocationYOld = item.SwElement.DblY,
                                    DblWidthOld = item.SwElement.DblWidth,
                                    DblHeightOld = item.SwElement.DblHeight,
                                    RotateAngelOld = item.SwElement.DblRotate
                                });
                                // oldX was taken before the group moved, so each child is shifted
                                // by exactly the group's X delta and keeps its place within the
                                // group.
                                item.SwElement.DblX += currentItem.SwElement.DblX - oldX;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblLocationXNew = item.SwElement.DblX;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblLocationYNew = item.SwElement.DblY;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblWidthNew = item.SwElement.DblWidth;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblHeightNew = item.SwElement.DblHeight;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).RotateAngelNew = item.SwElement.DblRotate;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMovedOld = item.SwElement.IsMoved;

                                if ((CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMoved)
                                {
                                    item.OnDragCompleted();
                                }
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMovedNew = item.SwElement.IsMoved;
                            }
                        }
                    }
                }
                // Called once after the loop, even when no item moved and the list is empty.
                ServiceRegistry.HistoryHelper.AddHistory(CommonOptionHistoryParam);
            }
            else
            {
                // Mirrors the horizontal branch with DblY and DblHeight. A single item is centered
                // vertically instead.
                if (lstDesignerItems.Count() == 1)
                {
                    AlignVerticalCentersCommand.Execute();
                    return;
                }
                // Copied to a list after sorting by DblY, for the same reason as the horizontal
                // copy: the loop writes DblY while ElementAt reads by index.
                var lstDesignerVer = lstDesignerItems.OrderBy(a => a.SwElement.DblY).ToList();
                var frist = lstDesignerVer.First();
                var last = lstDesignerVer.Last();

                var flTotal = last.SwElement.DblY + last.SwElement.DblHeight
                    - frist.SwElement.DblY;
                // Despite its name, itemWidth sums heights in this branch.
                double itemWidth = 0;
                foreach (var item in lstDesignerVer)
                {
                    itemWidth += item.SwElement.DblHeight;
                }
                // Same gap rule as horizontal. Example: heights 10, 10, 20 at Y 0, 15, 50 give
                // (70-40)/2 = 15.
                var flSpace = (flTotal - itemWidth) / (lstDesignerVer.Count() - 1);
                for (int i = 1; i < lstDesignerVer.Count(); i++)
                {
                    DesignerItem previousItem = lstDesignerVer.ElementAt(i - 1);
                    DesignerItem currentItem = lstDesignerVer.ElementAt(i);
                    var oldY = currentItem.SwElement.DblY;
                    // Chains from the previous item's updated DblY, so only the first item's Y
                    // stays fixed.
                    double newYLocaltion = previousItem.SwElement.DblY + previousItem.SwElement.DblHeight + flSpace;
                    if (newYLocaltion != currentItem.SwElement.DblY)
                    {
                        CommonOptionHistoryParam.Add(new MoveResizeRotateOperaterParam()
                        {
                            ID = currentItem.ID,
                            Type = currentItem.SwElement.SwElementType,
                            Action = SWOperationAction.Move,
                            DblLocationXOld = currentItem.SwElement.DblX,
                            DblLocationYOld = currentItem.SwElement.DblY,
                            DblWidthOld = currentItem.SwElement.DblWidth,
                            DblHeightOld = currentItem.SwElement.DblHeight,
                            RotateAngelOld = currentItem.SwElement.DblRotate
                        });
                        currentItem.SwElement.DblY = newYLocaltion;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblLocationXNew = currentItem.SwElement.DblX;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblLocationYNew = currentItem.SwElement.DblY;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblWidthNew = currentItem.SwElement.DblWidth;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblHeightNew = currentItem.SwElement.DblHeight;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).RotateAngelNew = currentItem.SwElement.DblRotate;
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMovedOld = currentItem.SwElement.IsMoved;

                        if ((CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMoved)
                        {
                            currentItem.OnDragCompleted();
                        }
                        (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMovedNew = currentItem.SwElement.IsMoved;

                        if (currentItem is GroupsItem)
                        {
                            foreach (var item in ServiceRegistry.Selection.OfType<DesignerItem>().Where(a =>
                                a.ID != currentItem.ID).Where(a => a.SwElement.ParentID == currentItem.ID))
                            {
                                CommonOptionHistoryParam.Add(new MoveResizeRotateOperaterParam()
                                {
                                    ID = item.ID,
                                    Type = item.SwElement.SwElementType,
                                    Action = SWOperationAction.Move,
                                    DblLocationXOld = item.SwElement.DblX,
                                    DblLocationYOld = item.SwElement.DblY,
                                    DblWidthOld = item.SwElement.DblWidth,
                                    DblHeightOld = item.SwElement.DblHeight,
                                    RotateAngelOld = item.SwElement.DblRotate
                                });
                                // Children move by the group's Y delta, measured from oldY
                                // captured before the group's DblY was written.
                                item.SwElement.DblY += currentItem.SwElement.DblY - oldY;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblLocationXNew = item.SwElement.DblX;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblLocationYNew = item.SwElement.DblY;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblWidthNew = item.SwElement.DblWidth;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).DblHeightNew = item.SwElement.DblHeight;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).RotateAngelNew = item.SwElement.DblRotate;
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMovedOld = item.SwElement.IsMoved;

                                if ((CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMoved)
                                {
                                    item.OnDragCompleted();
                                }
                                (CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam).IsMovedNew = item.SwElement.IsMoved;
                            }
                        }
                    }
                }
                // One AddHistory call for all vertical moves, including any group children.
                ServiceRegistry.HistoryHelper.AddHistory(CommonOptionHistoryParam);
            }


        }

        #endregion

        #region 获取外接矩形

        /// <summary>
        /// Returns the axis-aligned box around the points: the smallest X and Y as origin and the
        /// max-minus-min extents as size. Example: (3,5), (1,8), (4,2) give X=1, Y=2, Width=3,
        /// Height=6. With no points, FirstOrDefault yields default Point values, so the result is a
        /// zero-sized Rect at 0,0.
        /// </summary>
        private Rect GetBounds(params Point[] ArrayPoint)
        {
            Rect GetRect = new Rect();
            // Two separate orderings because the smallest X and the smallest Y can come from
            // different points. Both are deferred and are sorted again on each First/Last call.
            var listX = ArrayPoint.OrderBy(a => a.X);
            var listY = ArrayPoint.OrderBy(a => a.Y);
            // Width and Height are never negative because the last X or Y in sort order is at
            // least the first, which Rect's setters require.
            GetRect.X = listX.FirstOrDefault().X;
            GetRect.Y = listY.FirstOrDefault().Y;
            GetRect.Width = listX.LastOrDefault().X - listX.FirstOrDefault().X;
            GetRect.Height = listY.LastOrDefault().Y - listY.FirstOrDefault().Y;
            return GetRect;
        }

        #endregion

        #region Override

        public OptionPanelType CurrentOptionPanelType { get; set; }

        #endregion

        #region 可操作属性

        /// <summary>
        /// Unlike the two flags below, this setter raises PropertyChanged on every assignment, even
        /// when the value does not change.
        /// </summary>
        public bool IsCanOperate
        {
            get
            {
                return canOperate;
            }
            set
            {
                canOperate = value;
                RaisePropertyChanged("IsCanOperate");
            }
        }

        /// <summary>
        /// 锁定状态下能够选中组件，能拷贝剪切
        /// </summary>
        private bool canOperateUnderLockSate = true;

        public bool CanOperateUnderLockSate
        {
            get
            {
                return canOperateUnderLockSate;
            }
            set
            {
                // Equality guard: assigning the current value raises no PropertyChanged, so bound
                // views are not refreshed needlessly.
                if (canOperateUnderLockSate == value)
                {
                    return;
                }

                canOperateUnderLockSate = value;
                RaisePropertyChanged(() => this.CanOperateUnderLockSate);
            }
        }

        /// <summary>
        /// Starts true. Like canOperateUnderLockSate, it only notifies on a real change.
        /// </summary>
        private bool blCanRotateItemState = true;

        public bool BlCanRotateItemState
        {
            get
            {
                return blCanRotateItemState;
            }
            set
            {
                if (blCanRotateItemState == value)
                {
                    return;
                }

                blCanRotateItemState = value;
                RaisePropertyChanged(() => this.BlCanRotateItemState);
            }
        }
        /// <summary>
        /// Prism commands exposed for binding. EquidistantSetting calls Execute on the two
        /// center-align commands, so those two must be assigned before it runs.
        /// </summary>
        public DelegateCommand<SelectorViewToolsVM> CloneCommand { get; set; }
        public DelegateCommand ExportToDesktopCommand { get; set; }
        public DelegateCommand GroupCommand { get; set; }
        public DelegateCommand UngroupCommand { get; set; }
        public DelegateCommand LockCommand { get; set; }
        public DelegateCommand UnlockCommand { get; set; }
        public DelegateCommand<double?> UcChsTableRowCommand { get; set; }
        public DelegateCommand<double?> UcChsTableColumnCommand { get; set; }
        public DelegateCommand SetLinkCommand { get; set; }
        public DelegateCommand ClearLinkCommand { get; set; }
        public DelegateCommand BringForwardCommand { get; set; }
        public DelegateCommand BringToFrontCommand { get; set; }
        public DelegateCommand SendBackwardCommand { get; set; }
        public DelegateCommand SendToBackCommand { get; set; }
        public DelegateCommand AlignTopCommand { get; set; }
        public DelegateCommand AlignVerticalCentersCommand { get; set; }
        public DelegateCommand AlignBottomCommand { get; set; }
        public DelegateCommand AlignLeftCommand { get; set; }
        public DelegateCommand AlignHorizontalCentersCommand { get; set; }
        public DelegateCommand AlignRightCommand { get; set; }
        public DelegateCommand SelectAllCommand { get; set; }
        public DelegateCommand CutCommand { get; set; }
        public DelegateCommand CopyCommand { get; set; }
        public DelegateCommand PasteCommand { get; set; }
        public DelegateCommand PasteByKeyboardCommand { get; set; }
        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand AddToFavoritesCommand { get; set; }
        /// <summary>
        /// These four are static, so one assignment is shared by every DesignerVM instance and
        /// replaces the command for all of them.
        /// </summary>
        public static DelegateCommand<object> OpenHyperlinkCommand { get; set; }
        public static DelegateCommand<object> OpenChartDataCommand { get; set; }
        public static DelegateCommand ChartTo3dCommand { get; set; }
        public static DelegateCommand ChartTo2dCommand { get; set; }

        public DelegateCommand PressUpCommand { get; set; }
        public DelegateCommand PressDownCommand { get; set; }
        public DelegateCommand PressLeftCommand { get; set; }
        public DelegateCommand PressRightCommand { get; set; }

        public DelegateCommand CloneOnMoveCommand { get; set; }
        public DelegateCommand SetClonePropertyCommand { get; set; }
        public DelegateCommand ClearClonePropertyCommand { get; set; }
        public DelegateCommand AddMaskedLayerCommand { get; set; }
        public DelegateCommand RemoveMaskedLayerCommand { get; set; }
        public DelegateCommand AddShadeLayerCommand { get; set; }
        public DelegateCommand RemoveShadeLayerCommand { get; set; }

        /// <summary>
        /// These three use MvvmLight's RelayCommand rather than Prism's DelegateCommand. Bindings
        /// see them the same way through ICommand.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<object> NumUpDnKeyDownCommand { get; set; }
        public GalaSoft.MvvmLight.Command.RelayCommand HiddenInTeachingCommand { get; set; }
        public GalaSoft.MvvmLight.Command.RelayCommand UnHiddenInTeachingCommand { get; set; }

        /// <summary>
        /// Three separate AnimationProperty instances, told apart only by their DirectorGroupName.
        /// </summary>
        private AnimationProperty appearAnimationProperty = new AnimationProperty() { DirectorGroupName = "Appear" };

        private AnimationProperty actionAnimationProperty = new AnimationProperty() { DirectorGroupName = "Action" };

        private AnimationProperty disAppearAnimationProperty = new AnimationProperty() { DirectorGroupName = "DisAppear" };

        #endregion

        #region Excute history parameter
        /// <summary>
        /// Shared scratch list for history entries. EquidistantSetting replaces it before each run
        /// rather than clearing it.
        /// </summary>
        private List<OperaterParamBase> CommonOptionHistoryParam = new List<OperaterParamBase>();
        #endregion

        #region 记录初始状态
        /// <summary>
        /// Keyed by Guid, so each item has at most one stored entry. Adding a second one under the
        /// same key with Add throws.
        /// </summary>
        private Dictionary<Guid, ItemOregionInfomation> dictInitialInfo = new Dictionary<Guid, ItemOregionInfomation>();
        #endregion

        #region Shadow Effect
        private Visibility showShadowEffectSetting = Visibility.Collapsed;
        #endregion

        /// <summary>
        /// Readonly, so it stays at 1 for the life of the instance.
        /// </summary>
        private readonly double PressKeyForChangeLocationUnit = 1d;

        private string icon1 = "drawingImage_icon_tub1";
        private string icon2 = "drawingImage_icon_tub2";
        private string icon3 = "drawingImage_icon_tub3";
        private string icon4 = "drawingImage_icon_tub4";
        private string icon5 = "drawingImage_icon_tub5";
        private string icon6 = "drawingImage_icon_tub6";

        private List<OperaterParamBase> lstImageOperaterParam = new List<OperaterParamBase>();
        /// <summary>
        /// Public fields, unlike the private lists beside them, so code outside this class can read
        /// or replace these lists directly.
        /// </summary>
        public List<OperaterParamBase> lstLineOperaterParam = new List<OperaterParamBase>();
        private List<LineSegmentItem> _previousLineSegmentItems = new List<LineSegmentItem>();
        private Color geometryFillColor = Colors.LightGray;
        private string lineSegmentBorderColor = Colors.Black.ToString();
        /// <summary>
        /// Both start at -1, which is below any zero-based index.
        /// </summary>
        private int lineSegmentDottedStyleIndex = -1;
        private int lineSegmentArrowStyleIndex = -1;
        public List<OperaterParamBase> lstMapTreeOperaterParam = new List<OperaterParamBase>();
        private bool isLeftGradientThumbSelected = true;
        private List<OperaterParamBase> lstPolygonOperaterParam = new List<OperaterParamBase>();
        private List<OperaterParamBase> lstShapeOperaterParam = new List<OperaterParamBase>();

        public ObservableCollection<string> SystemFontFamilys { get; set; } = new ObservableCollection<string>();

        private FontFormat currentFontFormat = new FontFormat();
        private List<OperaterParamBase> historyRecords = new List<OperaterParamBase>();
        /// <summary>
        /// Each value is 1.5 times its key, e.g. 16 maps to 24 and 100 to 150. Keys are doubles and
        /// must match exactly: 18 is absent, so the indexer would throw KeyNotFoundException and
        /// TryGetValue returns false.
        /// </summary>
        private Dictionary<double, double> fontSizeCollection = new Dictionary<double, double>()
        {
            { 16d, 24d }, { 20d, 30d }, { 24d, 36d }, { 36d, 54d }, { 40d, 60d }, { 48d, 72d },
            { 56d, 84d }, { 64d, 96d }, { 72d, 108d }, { 80d, 120d }, { 100d, 150d }
        };
        /// <summary>
        /// Nullable, so besides true and false it can hold null as a third state.
        /// </summary>
        private bool? _isCenterAlign = true;
        /// <summary>
        /// Public field, so table code outside this class can add entries to it directly.
        /// </summary>
        public List<OperaterParamBase> TableHistoryParams = new List<OperaterParamBase>();
        private List<OperaterParamBase> _geometryCircleOperaterParamList = new List<OperaterParamBase>();

        /// <summary>
        /// Like _previousLineSegmentItems, this list holds item references, not copies.
        /// </summary>
        private List<Geometry3DItem> _previousGeometry3DItems = new List<Geometry3DItem>();
        private bool g3DBtnResizeIsEnabled = true;
        private bool g3DBtnRotateIsEnabled = true;
        private Visibility g3DBtnPack3DVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts at 20. The unit is whatever the code that reads it expects.
        /// </summary>
        private double g3DExpandPackTimeSpan = 20d;
        private Color geometry3DBorderColor = Colors.Transparent;
        private double geometry3DBorderThickness = 2d;
        private Color selectedFillG3DSurface = Colors.Transparent;
        private bool g3DIsBorderThicknessSettingEnabled = true;
        private Visibility _g3DGridFrustumConeSettingVisibility = Visibility.Collapsed;
    }
}
