/*
 * A view model for the toolbar shown over the current canvas selection. The constructor copies the
 * selected designer items into a list and derives the toolbar's starting state from them: the
 * clone flag, a common line style, a cube expansion type and whether border thickness can be
 * edited. It then wires up the commands. Each command does one of three things: opens a popup
 * flag, forwards to ServiceRegistry.DesignerVM, or changes items directly and records the changes
 * through ServiceRegistry.HistoryHelper. Commands differ in which selection they read: the list
 * copied at construction, ServiceRegistry.Selection, or
 * DesignerCanvas.SelectionService.CurrentSelection, each read when the command runs.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Controls.Geometry3D;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using LineSegment = TalmeRen.Entity.Elements.Extension.SWLineSegment;

namespace BribeRex.ViewModels.Core
{
    public partial class SelectorViewToolsVM : NotificationObject
    {
        #region variables
        /// <summary>
        /// 选择对象
        /// </summary>
        private List<DesignerItem> _selectedDesignerItems;
        /// <summary>
        /// Open state of the border colour popup; ShowBorderColorExecuted sets it to the opposite
        /// of the state the view passes in.
        /// </summary>
        private bool borderSettingOpened;
        /// <summary>
        /// Starts true. SetGeometry3DOptionValue clears it when any selected 3D item is expanded,
        /// and writes this field without raising a change notification.
        /// </summary>
        private bool borderThicknessRadioBtnIsEnabled = true;
        private bool fillSettingOpened;
        private bool colorSettingOpened;
        #endregion

        #region properties
        /// <summary>
        /// Bound open flag for the border settings popup; every assignment raises PropertyChanged,
        /// including ones made in the constructor.
        /// </summary>
        public bool BorderSettingOpened
        {
            get
            {
                return borderSettingOpened;
            }
            set
            {
                borderSettingOpened = value;
                RaisePropertyChanged("BorderSettingOpened");
            }
        }

        /// <summary>
        /// Bound open flag for the fill colour popup; ShowFillColorExecuted toggles it.
        /// </summary>
        public bool FillSettingOpened
        {
            get
            {
                return fillSettingOpened;
            }

            set
            {
                fillSettingOpened = value;
                RaisePropertyChanged("FillSettingOpened");
            }
        }

        /// <summary>
        /// Bound open flag for the plain colour popup used by the stroke colour commands;
        /// ShowColorExecuted toggles it.
        /// </summary>
        public bool ColorSettingOpened
        {
            get { return colorSettingOpened; }

            set
            {
                colorSettingOpened = value;
                RaisePropertyChanged("ColorSettingOpened");
            }
        }

        /// <summary>
        /// Only LineSegmentSetHeadTailStyleCommandExecute sets this flag in this class, and it only
        /// ever sets it to true.
        /// </summary>
        private bool isLineSegmentHeadTailStylePopupOpen;
        public bool IsLineSegmentHeadTailStylePopupOpen
        {
            get { return isLineSegmentHeadTailStylePopupOpen; }
            set
            {
                isLineSegmentHeadTailStylePopupOpen = value;
                RaisePropertyChanged("IsLineSegmentHeadTailStylePopupOpen");
            }
        }

        /// <summary>
        /// SWArrowStyle.Error here marks a selection whose lines have different arrow styles.
        /// SetLineSegmentOption computes that value and writes it to this field directly.
        /// </summary>
        private SWArrowStyle lineSegmentHeadTailStyle;
        public SWArrowStyle LineSegmentHeadTailStyle
        {
            get { return lineSegmentHeadTailStyle; }
            // Assigning this property applies the style to every LineSegmentItem in the copied
            // selection and skips other items. All returned history items are collected into one
            // list, so a single undo step covers the whole selection. The setter has no equality
            // check, so setting the same value still calls into every line.
            set
            {
                lineSegmentHeadTailStyle = value;
                RaisePropertyChanged("LineSegmentHeadTailStyle");
                List<OperaterParamBase> history = new List<OperaterParamBase>();
                foreach (var item in _selectedDesignerItems)
                {
                    var lineItem = item as LineSegmentItem;
                    if (lineItem != null)
                    {
                        var hisItem = lineItem.SetLineStartEndPointStyleReturnHistory(value);
                        if (hisItem != null)
                        {
                            history.Add(hisItem);
                        }
                    }
                }
                // Adds history only when at least one line returned a change, so no empty undo
                // step is recorded.
                if (history.Any())
                {
                    ServiceRegistry.HistoryHelper.AddHistory(history);
                }
            }
        }


        /// <summary>
        /// Only LineSegmentSetDottedStyleCommandExecute sets this flag in this class.
        /// </summary>
        private bool isLineSegmentDottedStylePopupOpen;
        public bool IsLineSegmentDottedStylePopupOpen
        {
            get { return isLineSegmentDottedStylePopupOpen; }
            set
            {
                isLineSegmentDottedStylePopupOpen = value;
                RaisePropertyChanged("IsLineSegmentDottedStylePopupOpen");
            }
        }

        /// <summary>
        /// SWDottedStyle.Error here marks a selection whose lines have different dash styles; the
        /// constructor writes this field directly.
        /// </summary>
        private SWDottedStyle lineSegmentDottedStyle;
        public SWDottedStyle LineSegmentDottedStyle
        {
            get { return lineSegmentDottedStyle; }
            // Works like LineSegmentHeadTailStyle: it applies the dash style to each selected line
            // and records all returned history items as one batch.
            set
            {
                lineSegmentDottedStyle = value;
                RaisePropertyChanged("LineSegmentDottedStyle");
                List<OperaterParamBase> history = new List<OperaterParamBase>();
                foreach (var item in _selectedDesignerItems)
                {
                    var lineItem = item as LineSegmentItem;
                    if (lineItem != null)
                    {
                        var hisItem = lineItem.SetLineDottedStyleReturnHistory(value);
                        if (hisItem != null)
                        {
                            history.Add(hisItem);
                        }
                    }
                }
                if (history.Any())
                {
                    ServiceRegistry.HistoryHelper.AddHistory(history);
                }
            }
        }

        /// <summary>
        /// True when no selected element is a non-clone. That covers an all-clone selection and
        /// also an empty one.
        /// </summary>
        private bool isClone;
        public bool IsClone
        {
            get { return isClone; }
            set
            {
                isClone = value;
                RaisePropertyChanged("IsClone");
            }
        }

        /// <summary>
        /// Opened by ExpandG3DCommandExecuted for cubes so the user can choose an expansion layout,
        /// and closed once a layout item is clicked.
        /// </summary>
        private bool isG3DExpansionTypeListPopupOpen;
        public bool IsG3DExpansionTypeListPopupOpen
        {
            get { return isG3DExpansionTypeListPopupOpen; }
            set
            {
                isG3DExpansionTypeListPopupOpen = value;
                RaisePropertyChanged("IsG3DExpansionTypeListPopupOpen");
            }
        }

        /// <summary>
        /// Opened by ShowG3DFillColorListCommandExecuted; StartFill3D closes it only after a fill
        /// has been started.
        /// </summary>
        private bool is3DFillColorListPopupOpen;
        public bool Is3DFillColorListPopupOpen
        {
            get { return is3DFillColorListPopupOpen; }
            set
            {
                is3DFillColorListPopupOpen = value;
                RaisePropertyChanged("Is3DFillColorListPopupOpen");
            }
        }

        private object selected3DFillColorItem;
        public object Selected3DFillColorItem
        {
            get { return selected3DFillColorItem; }
            set
            {
                selected3DFillColorItem = value;
                RaisePropertyChanged("Selected3DFillColorItem");
            }
        }

        /// <summary>
        /// Set by SetGeometry3DOptionValue when a single expanded cube is selected; otherwise it
        /// keeps the enum's default value.
        /// </summary>
        private Cube3DExpansionType selectedG3DExpansionType;
        public Cube3DExpansionType SelectedG3DExpansionType
        {
            get { return selectedG3DExpansionType; }
            set
            {
                selectedG3DExpansionType = value;
                RaisePropertyChanged("SelectedG3DExpansionType");
            }
        }

        public bool BorderThicknessRadioBtnIsEnabled
        {
            get { return borderThicknessRadioBtnIsEnabled; }
            set
            {
                borderThicknessRadioBtnIsEnabled = value;
                RaisePropertyChanged("BorderThicknessRadioBtnIsEnabled");
            }
        }

        /// <summary>
        /// Opened by ShowSetG3dFrustumRadiusPopupCmdExecuted, whether or not any values were loaded
        /// into the slider.
        /// </summary>
        private bool _IsG3DSetFrustumRadiusPopupOpen;
        public bool IsG3DSetFrustumRadiusPopupOpen
        {
            get { return _IsG3DSetFrustumRadiusPopupOpen; }
            set
            {
                _IsG3DSetFrustumRadiusPopupOpen = value;
                RaisePropertyChanged("IsG3DSetFrustumRadiusPopupOpen");
            }
        }

        /// <summary>
        /// Upper bound for the slider, copied from the selected 3D item when the popup opens.
        /// </summary>
        private double _G3DMaxFrustumRadius;
        public double G3DMaxFrustumRadius
        {
            get { return _G3DMaxFrustumRadius; }
            set
            {
                _G3DMaxFrustumRadius = value;
                RaisePropertyChanged("G3DMaxFrustumRadius");
            }
        }

        /// <summary>
        /// Backing value for the slider. The popup loader writes this field directly, so loading
        /// the item's current radius does not push that radius back into the item.
        /// </summary>
        private double _G3DFrustumRadius;
        public double G3DFrustumRadius
        {
            get { return _G3DFrustumRadius; }

            set
            {
                // Skips repeated slider values. Without this check, each identical value would
                // call SetG3dFrustumRadius again.
                if (_G3DFrustumRadius == value)
                {
                    return;
                }

                _G3DFrustumRadius = value;
                RaisePropertyChanged("G3DFrustumRadius");
                SetG3dFrustumRadius(value);
            }
        }

        #endregion

        #region commands
        /// <summary>
        /// 显示或隐藏设定边框颜色
        /// </summary>
        public DelegateCommand<object> ShowBorderColorCommand { get; set; }
        /// <summary>
        /// 修改边框粗细
        /// </summary>
        public DelegateCommand<object> ChangeBorderThicknessCommand { get; set; }
        /// <summary>
        /// 修改边框颜色
        /// </summary>
        public DelegateCommand<object> ChangeBorderColorCommand { get; set; }
        /// <summary>
        /// 显示或隐藏设定填充颜色
        /// </summary>
        public DelegateCommand<object> ShowFillColorCommand { get; set; }
        /// <summary>
        /// 修改填充颜色
        /// </summary>
        public DelegateCommand<object> ChangeFillColorCommand { get; set; }
        /// <summary>
        /// 显示或隐藏设定颜色
        /// </summary>
        public DelegateCommand<object> ShowColorCommand { get; set; }
        /// <summary>
        /// 改变颜色
        /// </summary>
        public DelegateCommand<object> ChangeColorCommand { get; set; }
        /// <summary>
        /// 重置顶点
        /// </summary>
        public DelegateCommand ResetPointCommand { get; set; }
        /// <summary>
        /// 文稿识别
        /// </summary>
        public DelegateCommand TxtHandWriteCommand { get; set; }
        /// <summary>
        /// 克隆选择对象
        /// </summary>
        public DelegateCommand CloneCommand { get; set; }
        /// <summary>
        /// 设置选择对象置顶
        /// </summary>
        public DelegateCommand TopmostCommand { get; set; }
        /// <summary>
        /// 删除选中的对象
        /// </summary>
        public DelegateCommand DeleteCommand { get; set; }
        /// <summary>
        /// 线段重置顶点
        /// </summary>
        public DelegateCommand LineSegmentResetPointCommand { get; set; }
        public DelegateCommand LineSegmentSetHeadTailStyleCommand { get; set; }
        public DelegateCommand LineSegmentSetDottedStyleCommand { get; set; }
        /// <summary>
        /// 编辑几何圆
        /// </summary>
        public DelegateCommand EditGeometryCircleCommand { get; set; }
        /// <summary>
        /// 设置几何圆的圆周角
        /// </summary>
        public DelegateCommand SetGeometryCircleAngleCommand { get; set; }
        /// <summary>
        /// 设置圆规半径
        /// </summary>
        public DelegateCommand<object> SetCompassesCircleRadiusCommand { get; set; }
        /// <summary>
        /// 展开几何立体图形
        /// </summary>
        public DelegateCommand ExpandG3DCommand { get; set; }
        /// <summary>
        /// 调整几何立体图形大小
        /// </summary>
        public DelegateCommand AdjustG3DSizeCommand { get; set; }
        /// <summary>
        /// 旋转几何立体图形
        /// </summary>
        public DelegateCommand RotateG3DCommand { get; set; }
        /// <summary>
        /// 显示几何立体图形的填充颜色列表
        /// </summary>
        public DelegateCommand ShowG3DFillColorListCommand { get; set; }
        /// <summary>
        /// 打包聚拢几何立体图形
        /// </summary>
        public DelegateCommand PackG3DCommand { get; set; }
        /// <summary>
        /// 几何立体图形展开类型列表项点击事件命令
        /// </summary>
        public RelayCommand<object> Cube3DExpansionTypeItemClickCommand { get; set; }
        /// <summary>
        /// 几何立体图形的颜色点击事件命令
        /// </summary>
        public RelayCommand<object> G3DFillColorCommand { get; set; }
        /// <summary>
        /// 显示设置几何立体图形的视角半径弹出框命令
        /// </summary>
        public DelegateCommand ShowSetG3dFrustumRadiusPopupCommand { get; set; }
        /// <summary>
        /// 设置几何立体图形的视角半径滑动块开始事件命令
        /// </summary>
        public DelegateCommand G3DSetFrustumRadiusStartCommand { get; set; }
        /// <summary>
        /// 设置几何立体图形的视角半径滑动块结束事件命令
        /// </summary>
        public DelegateCommand G3DSetFrustumRadiusEndCommand { get; set; }
        #endregion

        #region ctor

        /// <summary>
        /// Takes the selection once, at the moment the toolbar is created. Later selection changes
        /// do not reach _selectedDesignerItems, but they do reach the commands that read
        /// ServiceRegistry.Selection.
        /// </summary>
        public SelectorViewToolsVM(IEnumerable<DesignerItem> lstSelectedItem)
        {
            // Counts selected elements that are not clones. For example, three clones give 0 and
            // IsClone becomes true; one non-clone among them gives 1 and IsClone becomes false.
            int rCloneCount = lstSelectedItem.Count(p => !p.SwElement.IsClone);
            IsClone = rCloneCount <= 0;

            // ToList builds a new list, so the stored selection is a snapshot that later changes
            // to lstSelectedItem do not alter.
            _selectedDesignerItems = lstSelectedItem.ToList();

            // init all open status as false
            BorderSettingOpened = false;
            FillSettingOpened = false;
            ColorSettingOpened = false;

            initCommand();
            // Must run after _selectedDesignerItems is assigned, because both option helpers read
            // it.
            SetElementOptionValue();
        }

        #endregion

        #region command functions

        /// <summary>
        /// Runs the two derivations of starting toolbar state; each one returns early when the
        /// selection does not fit it.
        /// </summary>
        private void SetElementOptionValue()
        {
            SetLineSegmentOption();
            SetGeometry3DOptionValue();
        }

        /// <summary>
        /// Derives one head/tail style and one dash style for a selection made up only of line
        /// segments, using Error as the "mixed" value. Example: arrow styles A, A, B with one
        /// shared dash style. Item 1 keeps A; item 2 differs, so the arrow style becomes Error
        /// while the dash style stays.
        /// </summary>
        private void SetLineSegmentOption()
        {
            //如果选中的对象中有非线段的就直接退出，不显示线段工具栏
            if (!_selectedDesignerItems.Any() || _selectedDesignerItems.Any(a => !(a is LineSegmentItem)))
            {
                return;
            }
            // Every item here is known to be a LineSegmentItem, so this cast holds. An empty
            // selection also returns above, so _selectedDesignerItems[0] exists.
            LineSegment firstOption = ((_selectedDesignerItems[0] as LineSegmentItem).DataContext as LineSegment);
            SWArrowStyle headTailStyle = firstOption.SwArrowStyle;
            SWDottedStyle dottedStyle = firstOption.SwDottedStyle;
            // Starts at 1 because item 0 supplied the starting values.
            for (int i = 1; i < _selectedDesignerItems.Count; i++)
            {
                var option = (_selectedDesignerItems[i] as LineSegmentItem).DataContext as LineSegment;
                // Stops early once both styles are already mixed, since later items cannot change
                // the result.
                if (headTailStyle == SWArrowStyle.Error && dottedStyle == SWDottedStyle.Error)
                {
                    break;
                }
                // Once a style is Error it stays Error; the first mismatch decides it.
                if (headTailStyle != SWArrowStyle.Error && headTailStyle != option.SwArrowStyle)
                {
                    headTailStyle = SWArrowStyle.Error;
                }
                if (dottedStyle != SWDottedStyle.Error && dottedStyle != option.SwDottedStyle)
                {
                    dottedStyle = SWDottedStyle.Error;
                }
            }
            // Writes the backing fields and raises notifications by hand. Using the property
            // setters would re-apply the styles to every line and push a history entry during
            // construction.
            lineSegmentHeadTailStyle = headTailStyle;
            RaisePropertyChanged("LineSegmentHeadTailStyle");
            lineSegmentDottedStyle = dottedStyle;
            RaisePropertyChanged("LineSegmentDottedStyle");
        }

        /// <summary>
        /// Reads the cube layout only for a single selected, expanded cube. The border thickness
        /// check, by contrast, looks across the whole selection.
        /// </summary>
        private void SetGeometry3DOptionValue()
        {
            //选中一个对象，且被选对象是已展开的正方体Geometry3D时，获取该正方体的展开方式
            if (_selectedDesignerItems.Count == 1)
            {
                var geo3D = _selectedDesignerItems[0] as Geometry3DItem;
                if (geo3D != null && geo3D.IsCube3D && geo3D.IsExpanded)
                {
                    SelectedG3DExpansionType = geo3D.Cube3DExpansionType;
                }
            }
            // Any expanded 3D item in the selection disables the thickness radio buttons, even
            // when other items are not 3D.
            var isAnyExpanded = _selectedDesignerItems.Any(a => { var geo3D = a as Geometry3DItem; return geo3D != null && geo3D.IsExpanded; });
            borderThicknessRadioBtnIsEnabled = !isAnyExpanded;
        }

        /// <summary>
        /// Two commands use RelayCommand&lt;object&gt; because they take a raw event argument or
        /// sender; the others use Prism DelegateCommand.
        /// </summary>
        private void initCommand()
        {
            ShowBorderColorCommand = new DelegateCommand<object>(ShowBorderColorExecuted);

            ChangeBorderColorCommand = new DelegateCommand<object>(ChangeBorderColorExecuted);

            ShowFillColorCommand = new DelegateCommand<object>(ShowFillColorExecuted);

            ChangeFillColorCommand = new DelegateCommand<object>(ChangeFillColorExecuted);

            ChangeBorderThicknessCommand = new DelegateCommand<object>(ChangeBorderThicknessExecuted);

            ShowColorCommand = new DelegateCommand<object>(ShowColorExecuted);

            ChangeColorCommand = new DelegateCommand<object>(ChangeColorExecuted);

            ResetPointCommand = new DelegateCommand(ResetPointExecuted);

            LineSegmentResetPointCommand = new DelegateCommand(LineSegmentResetPointCommandExecute);

            LineSegmentSetDottedStyleCommand = new DelegateCommand(LineSegmentSetDottedStyleCommandExecute);
            LineSegmentSetHeadTailStyleCommand = new DelegateCommand(LineSegmentSetHeadTailStyleCommandExecute);
            DeleteCommand = new DelegateCommand(DeleteExecuted);

            TopmostCommand = new DelegateCommand(TopmostExecuted);

            TxtHandWriteCommand = new DelegateCommand(TxtHandWriteExecuted);

            CloneCommand = new DelegateCommand(CloneExecuted);

            EditGeometryCircleCommand = new DelegateCommand(EditGeometryCircleExecuted);
            SetGeometryCircleAngleCommand = new DelegateCommand(SetGeometryCircleAngleExecuted);
            SetCompassesCircleRadiusCommand = new DelegateCommand<object>(SetCompassesCircleRadiusExecuted);

            ExpandG3DCommand = new DelegateCommand(ExpandG3DCommandExecuted);
            AdjustG3DSizeCommand = new DelegateCommand(AdjustG3DSizeCommandExecuted);
            RotateG3DCommand = new DelegateCommand(RotateG3DCommandExecuted);
            ShowG3DFillColorListCommand = new DelegateCommand(ShowG3DFillColorListCommandExecuted);
            PackG3DCommand = new DelegateCommand(PackG3DCommandExecuted);

            Cube3DExpansionTypeItemClickCommand = new RelayCommand<object>(Cube3DExpansionTypeItemClickExecuted);
            G3DFillColorCommand = new RelayCommand<object>(G3DFillColorCommandExecuted);

            ShowSetG3dFrustumRadiusPopupCommand = new DelegateCommand(ShowSetG3dFrustumRadiusPopupCmdExecuted);
            G3DSetFrustumRadiusStartCommand = new DelegateCommand(G3DSetFrustumRadiusStartCmdExecuted);
            G3DSetFrustumRadiusEndCommand = new DelegateCommand(G3DSetFrustumRadiusEndCmdExecuted);
        }



        private void ResetPointExecuted()
        {
            ServiceRegistry.DesignerVM.ResetPointCommand.Execute();
        }

        /// <summary>
        /// Reads the live ServiceRegistry.Selection and acts only when its first item is a
        /// LineSegmentItem; otherwise it does nothing.
        /// </summary>
        private void LineSegmentResetPointCommandExecute()
        {
            var theOne = ServiceRegistry.Selection.Count == 0 ? null : ServiceRegistry.Selection[0] as LineSegmentItem;
            if (theOne == null)
            {
                return;
            }
            theOne.BeginAdjustLinePoint();
        }

        private void LineSegmentSetHeadTailStyleCommandExecute()
        {
            IsLineSegmentHeadTailStylePopupOpen = true;
        }

        private void LineSegmentSetDottedStyleCommandExecute()
        {
            IsLineSegmentDottedStylePopupOpen = true;
        }

        /// <summary>
        /// Ignores temporary items and needs exactly one real item. A cube opens the layout popup
        /// and waits for Cube3DExpansionTypeItemClickExecuted; any other 3D shape expands directly.
        /// </summary>
        private void ExpandG3DCommandExecuted()
        {
            // Where is lazy, so Count and First each run the filter over the list again.
            var notTempItem = _selectedDesignerItems.Where(s => !s.IsTempItem);
            if (notTempItem.Count() != 1)
            {
                return;
            }
            var first = notTempItem.First() as Geometry3DItem;
            if (first != null)
            {
                if (first.IsCube3D)
                {
                    IsG3DExpansionTypeListPopupOpen = true;
                }
                else
                {
                    first.StartExpand3D(2);
                }
            }
        }

        /// <summary>
        /// Uses the same single non-temporary item rule as ExpandG3DCommandExecuted; items that are
        /// not 3D are ignored.
        /// </summary>
        private void AdjustG3DSizeCommandExecuted()
        {
            var notTempItem = _selectedDesignerItems.Where(s => !s.IsTempItem);
            if (notTempItem.Count() != 1)
            {
                return;
            }
            var first = notTempItem.First() as Geometry3DItem;
            if (first != null)
            {
                first.StartSet3DSize();
            }
        }

        /// <summary>
        /// Hides the selection decorator before starting the rotation, so it is out of view while
        /// the 3D item rotates.
        /// </summary>
        private void RotateG3DCommandExecuted()
        {
            var notTempItem = _selectedDesignerItems.Where(s => !s.IsTempItem);
            if (notTempItem.Count() != 1)
            {
                return;
            }
            var first = notTempItem.First() as Geometry3DItem;
            if (first != null)
            {
                ServiceRegistry.DesignerCanvas.HideSelectorDecorator();
                first.Start3DRotate();
            }
        }

        private void ShowG3DFillColorListCommandExecuted()
        {
            Is3DFillColorListPopupOpen = true;
        }

        /// <summary>
        /// Same item rule as expanding; packs the single 3D item with the same argument used for
        /// expansion.
        /// </summary>
        private void PackG3DCommandExecuted()
        {
            var notTempItem = _selectedDesignerItems.Where(s => !s.IsTempItem);
            if (notTempItem.Count() != 1)
            {
                return;
            }
            var first = notTempItem.First() as Geometry3DItem;
            if (first != null)
            {
                first.StartPack3D(2);
            }
        }

        /// <summary>
        /// Expects the mouse event args from a layout list item. The clicked element's DataContext
        /// must be a Geometry3DExpansionTypeItem. If it is not, the method returns and the popup
        /// stays open.
        /// </summary>
        private void Cube3DExpansionTypeItemClickExecuted(object arg)
        {
            var notTempItem = _selectedDesignerItems.Where(s => !s.IsTempItem);
            if (notTempItem.Count() != 1)
            {
                return;
            }
            var first = notTempItem.First() as Geometry3DItem;
            if (first != null && first.IsCube3D)
            {
                var e = arg as MouseButtonEventArgs;
                var item = (e?.Source as FrameworkElement)?.DataContext as Geometry3DExpansionTypeItem;
                if (item == null)
                {
                    return;
                }
                // Closes the popup before starting the cube expansion with the chosen layout.
                IsG3DExpansionTypeListPopupOpen = false;
                first.StartExpandCube3D(item.ExpansionType, 2);
            }
        }

        private void G3DFillColorCommandExecuted(object arg)
        {
            StartFill3D(arg);
        }

        /// <summary>
        /// Loads the slider range and current value only for a single non-temporary 3D item that is
        /// neither a cube nor expanded. In every other case the popup still opens, showing whatever
        /// values it held before.
        /// </summary>
        private void ShowSetG3dFrustumRadiusPopupCmdExecuted()
        {
            if (_selectedDesignerItems.Count(s => !s.IsTempItem) == 1)
            {
                var curItem = _selectedDesignerItems.Where(s => !s.IsTempItem).First() as Geometry3DItem;
                if (curItem != null)
                {
                    if (!curItem.IsCube3D && !curItem.IsExpanded)
                    {
                        G3DMaxFrustumRadius = curItem.MaxFrustumRadius;
                        // Sets the backing field and notifies by hand so the G3DFrustumRadius
                        // setter does not call ChangeFrustumRadius with the value it just read.
                        _G3DFrustumRadius = curItem.CurrentFrustumRadius;
                        RaisePropertyChanged("G3DFrustumRadius");
                    }
                }

            }
            IsG3DSetFrustumRadiusPopupOpen = true;
        }

        /// <summary>
        /// Called when a slider drag begins; it brackets the drag for a single non-cube 3D item
        /// together with G3DSetFrustumRadiusEndCmdExecuted.
        /// </summary>
        private void G3DSetFrustumRadiusStartCmdExecuted()
        {
            if (_selectedDesignerItems.Count(s => !s.IsTempItem) != 1)
            {
                return;
            }
            var curItem = _selectedDesignerItems.Where(s => !s.IsTempItem).First() as Geometry3DItem;
            if (curItem != null && !curItem.IsCube3D)
            {
                curItem.SetFrustumRadiusStart();
            }
        }

        /// <summary>
        /// Closes the drag bracket opened by SetFrustumRadiusStart on the same item.
        /// </summary>
        private void G3DSetFrustumRadiusEndCmdExecuted()
        {
            if (_selectedDesignerItems.Count(s => !s.IsTempItem) != 1)
            {
                return;
            }
            var curItem = _selectedDesignerItems.Where(s => !s.IsTempItem).First() as Geometry3DItem;
            if (curItem != null && !curItem.IsCube3D)
            {
                curItem.SetFrustumRadiusEnd();
            }
        }

        /// <summary>
        /// Uses the live ServiceRegistry.Selection, not the copied list. It applies only when that
        /// selection holds exactly one Geometry3DItem whose radius differs from the new value.
        /// </summary>
        private void SetG3dFrustumRadius(double radius)
        {
            if (ServiceRegistry.Selection.Count == 1)
            {
                var theOne = ServiceRegistry.Selection[0] as Geometry3DItem;
                if (theOne == null)
                {
                    return;
                }
                if (radius == theOne.CurrentFrustumRadius)
                {
                    return;
                }
                theOne.ChangeFrustumRadius(radius);
            }
        }

        /// <summary>
        /// Works out a fill colour from the clicked swatch. An Ellipse gives its Fill brush text;
        /// an Image gives transparent. Any other non-null argument leaves fillColor null when it is
        /// passed on. An empty copied selection or a null argument returns with the popup still
        /// open.
        /// </summary>
        private void StartFill3D(object arg)
        {
            if (!_selectedDesignerItems.Any())
            {
                return;
            }
            if (arg == null)
            {
                return;
            }
            string fillColor = null;
            Ellipse ellipse = arg as Ellipse;
            if (ellipse != null)
            {
                fillColor = ellipse.Fill.ToString();
            }
            else if (arg is Image)
            {
                fillColor = Colors.Transparent.ToString();
            }
            // Starts the fill-region mode on the designer before closing the colour list.
            ServiceRegistry.DesignerVM.StartGeometry3DFillRegion(fillColor);
            Is3DFillColorListPopupOpen = false;
        }

        /// <summary>
        /// 编辑几何圆
        /// </summary>
        private void EditGeometryCircleExecuted()
        {
            ServiceRegistry.DesignerVM.EditGeometryCircleCommand.Execute();
        }

        /// <summary>
        /// 设置几何圆的圆周角
        /// </summary>
        private void SetGeometryCircleAngleExecuted()
        {
            ServiceRegistry.DesignerVM.SetGeometryCircleAngleCommand.Execute();
        }

        /// <summary>
        /// 几何圆设置圆规半径
        /// </summary>
        public void SetCompassesCircleRadiusExecuted(object obj)
        {
            bool value = (bool)obj;
            if (ServiceRegistry.Selection.Count == 1)
            {
                if (ServiceRegistry.Selection[0] is GeometryCircleItem)
                {
                    GeometryCircleItem designerItem = (GeometryCircleItem)ServiceRegistry.Selection[0];
                    SWGeometryCircle theE = (SWGeometryCircle)designerItem.SwElement;

                    //添加历史记录
                    GeometryCircleChangeOperatorParam history = new GeometryCircleChangeOperatorParam()
                    {
                        ID = theE.ID,
                        Type = theE.SwElementType,
                        OldItemX = theE.DblX,
                        OldItemY = theE.DblY,
                        OldItemWidth = theE.DblWidth,
                        OldItemHeight = theE.DblHeight,
                        OldItemRotate = theE.DblRotate,
                        OldCirclesDataJson = theE.CircleList.ToJson()
                    };
                    // Only the first circle in CircleList receives the flag.
                    theE.CircleList[0].BlSetCompassesCircleRadius = value;
                    // Redraws before the New* values are read, so the history entry captures any
                    // position, size or rotation change the redraw makes.
                    designerItem.DrawUI(theE);

                    history.NewItemX = theE.DblX;
                    history.NewItemY = theE.DblY;
                    history.NewItemWidth = theE.DblWidth;
                    history.NewItemHeight = theE.DblHeight;
                    history.NewItemRotate = theE.DblRotate;
                    history.NewCirclesDataJson = theE.CircleList.ToJson();

                    ServiceRegistry.HistoryHelper.AddHistory(history);
                }
            }
        }

        /// <summary>
        /// The view passes the popup's current open state as text; bool.Parse accepts "True" or
        /// "true", and the popup takes the opposite state.
        /// </summary>
        private void ShowColorExecuted(object obj)
        {
            bool boolValue = bool.Parse(obj.ToString());

            ColorSettingOpened = !boolValue;
        }

        /// <summary>
        /// Applies obj's text as the stroke colour to every DesignerItem in the live selection
        /// service, recording old and new values per item in one batch.
        /// </summary>
        private void ChangeColorExecuted(object obj)
        {
            var selectionServiceItems = ServiceRegistry.DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();
            List<OperaterParamBase> history = new List<OperaterParamBase>();
            foreach (var item in selectionServiceItems)
            {
                //添加历史记录
                StrokeColorOperaterParam colorOperatorHistory = new StrokeColorOperaterParam()
                {
                    ID = item.ID,
                    Type = item.SwElement.SwElementType,
                    OldAttribute = item.SwElement.StrStrokeColor,
                    NewAttribute = obj.ToString()
                };
                history.Add(colorOperatorHistory);
                item.SwElement.StrStrokeColor = obj.ToString();
                // PenStrokeItem gets an explicit UpdateStrokeVisual call after its stroke colour
                // text changes.
                if (item is PenStrokeItem)
                {
                    (item as PenStrokeItem).UpdateStrokeVisual();
                }
            }
            
            ServiceRegistry.HistoryHelper.AddHistory(history);
        }

        private void ShowBorderColorExecuted(object obj)
        {
            bool boolValue = bool.Parse(obj.ToString());

            BorderSettingOpened = !boolValue;
        }

        /// <summary>
        /// The text "null", in any letter case, means no border: the colour becomes "#00ffffff" and
        /// the thickness becomes 0. Otherwise a thickness of 0 is raised to 1. Example: thickness 0
        /// with "#ff0000" gives thickness 1 and red; thickness 3 with "NULL" gives thickness 0 and
        /// transparent white.
        /// </summary>
        private void ChangeBorderColorExecuted(object obj)
        {
            string colorHexString = obj.ToString();
            bool isNullColor = colorHexString.ToUpper() == "NULL";

            var selectionServiceItems = ServiceRegistry.DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();
            List<OperaterParamBase> history = new List<OperaterParamBase>();
            foreach (var selectionServiceItem in selectionServiceItems)
            {
                // This check runs first, so a null colour still ends at thickness 0 after the next
                // block.
                if (selectionServiceItem.SwElement.IntStrokeThickness == 0)
                {
                    selectionServiceItem.SwElement.IntStrokeThickness = 1;
                }
                if (isNullColor)
                {
                    // Reassigns the shared variable; because isNullColor stays true, every later
                    // item in the loop gets the same value.
                    colorHexString = "#00ffffff";
                    selectionServiceItem.SwElement.IntStrokeThickness = 0;
                }

                var lineSegItem = selectionServiceItem as LineSegmentItem;
                // Lines with sub-lines build their own history. A line without sub-lines is not a
                // Geometry3DItem, so it falls through to the plain stroke colour path.
                if (lineSegItem != null && lineSegItem.HasSubLine)
                {
                    var newHis = lineSegItem.SetLineBorderColorReturnHistory(colorHexString);
                    if (newHis != null)
                    {
                        history.Add(newHis);
                    }
                }
                else
                {
                    var geo3DItem = selectionServiceItem as Geometry3DItem;
                    if (geo3DItem != null)
                    {
                        // Start and End bracket the change so the 3D item can report one history
                        // entry covering it.
                        geo3DItem.StartChangeBorderColor();
                        geo3DItem.SetBorderColorWithoutHistory(colorHexString);
                        var hisItem = geo3DItem.EndChangeBorderColor();
                        if (hisItem != null)
                        {
                            history.Add(hisItem);
                        }
                    }
                    else
                    {
                        //添加历史记录
                        StrokeColorOperaterParam colorOperatorHistory = new StrokeColorOperaterParam()
                        {
                            ID = selectionServiceItem.ID,
                            Type = selectionServiceItem.SwElement.SwElementType,
                            OldAttribute = selectionServiceItem.SwElement.StrStrokeColor,
                            NewAttribute = colorHexString
                        };
                        history.Add(colorOperatorHistory);
                        selectionServiceItem.SwElement.StrStrokeColor = colorHexString;
                    }
                }
            }

            ServiceRegistry.HistoryHelper.AddHistory(history);
        }

        /// <summary>
        /// Branches by item kind the same way ChangeBorderColorExecuted does. obj is converted with
        /// ToInt32 for each item, and the plain path records the old and new thickness as strings.
        /// </summary>
        private void ChangeBorderThicknessExecuted(object obj)
        {
            var selectionServiceItems = ServiceRegistry.DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();
            List<OperaterParamBase> history = new List<OperaterParamBase>();
            foreach (var selectionServiceItem in selectionServiceItems)
            {
                var lineSegItem = selectionServiceItem as LineSegmentItem;
                if (lineSegItem != null && lineSegItem.HasSubLine)
                {
                    var newHis = lineSegItem.SetLineBorderThicknessReturnHistory(obj.ToInt32());
                    if (newHis != null)
                    {
                        history.Add(newHis);
                    }
                }
                else
                {
                    var geo3DItem = selectionServiceItem as Geometry3DItem;
                    if (geo3DItem != null)
                    {
                        geo3DItem.StartChangeBorderThickness();
                        geo3DItem.SetBorderThicknessWithoutHistory(obj.ToInt32());
                        var hisItem = geo3DItem.EndChangeBorderThickness();
                        if (hisItem != null)
                        {
                            history.Add(hisItem);
                        }
                    }
                    else
                    {
                        //添加历史记录
                        StrokeThicknessOperaterParam colorOperatorHistory = new StrokeThicknessOperaterParam()
                        {
                            ID = selectionServiceItem.ID,
                            Type = selectionServiceItem.SwElement.SwElementType,
                            OldAttribute = selectionServiceItem.SwElement.IntStrokeThickness.ToString(),
                            NewAttribute = obj.ToString()
                        };
                        history.Add(colorOperatorHistory);
                        selectionServiceItem.SwElement.IntStrokeThickness = obj.ToInt32();
                    }
                }
            }
            ServiceRegistry.HistoryHelper.AddHistory(history);
        }

        /// <summary>
        /// Same toggle rule as ShowColorExecuted, applied to the fill popup.
        /// </summary>
        private void ShowFillColorExecuted(object obj)
        {
            bool boolValue = bool.Parse(obj.ToString());

            FillSettingOpened = !boolValue;
        }

        /// <summary>
        /// Records each item's old fill text and the new colour text, then sets the fill. All
        /// entries go into one history batch.
        /// </summary>
        private void ChangeFillColorExecuted(object obj)
        {
            var selectionServiceItems = ServiceRegistry.DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();
            List<OperaterParamBase> history = new List<OperaterParamBase>();
            foreach (var item in selectionServiceItems)
            {
                //添加历史记录
                FillColorOperaterParam colorOperatorHistory = new FillColorOperaterParam()
                {
                    ID = item.ID,
                    Type = item.SwElement.SwElementType,
                    OldAttribute = item.SwElement.StrFillColor,
                    NewAttribute = obj.ToString()
                };
                history.Add(colorOperatorHistory);

                // This is an exact type match, so types derived from GeometryCircleItem take the
                // else branch. Matching circles get the colour at 0.4 opacity.
                if (item.GetType() == typeof(GeometryCircleItem))
                {
                    SolidColorBrush brush = ColorHelper.GetBrushByColorOpacity(obj.ToString(), 0.4);
                    item.SwElement.StrFillColor = brush.ToString();
                }
                else
                {
                    item.SwElement.StrFillColor = obj.ToString();
                }
            }
            ServiceRegistry.HistoryHelper.AddHistory(history);
        }

        /// <summary>
        /// Acts only on the first ChsTableItem in the live selection; if there is none, it returns.
        /// </summary>
        private void TxtHandWriteExecuted()
        {
            List<ChsTableItem> chstableItem = ServiceRegistry.Selection.OfType<ChsTableItem>().ToList();
            if (chstableItem.Count < 1)
            {
                return;
            }
            chstableItem[0].SetChsTableHandwriting(true);
        }

        private void CloneExecuted()
        {
            // Passes this view model as the command parameter to the designer's clone command.
            ServiceRegistry.DesignerVM.CloneCommand.Execute(this);
        }

        private void TopmostExecuted()
        {
            DesignerVM.BringToFront();
        }

        private void DeleteExecuted()
        {
            ServiceRegistry.DesignerVM.DeleteCommand.Execute();
        }


        #endregion
    }
}
