/*
 * A WPF side panel that shows a row of tab buttons and opens the option view in ucViewList that
 * matches the designer's current selection. SelectionChanged is the main entry: it stores the
 * selection, cancels the format brush when needed, sets which tabs are visible (SetMenuState),
 * picks a checked tab (SetButtonState, CheckElementOption) and then calls Open for the first
 * checked button. Open hides all views, records the panel type in _currentOptionPanelType and in
 * ServiceRegistry.DesignerVM, and ends element editing when leaving the Element tab. Close raises
 * _isClosing so that selection changes arriving while it runs are ignored.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using TalmeRen.Enumerates;
using TalmeRen.Interface.Text;
using TalmeRen.UserControls.OptionViews.Children;
using TalmeRen.UserControls.OptionViews.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.UserControls.OptionViews
{
    /// <summary>
    /// UcOptionView.xaml 的交互逻辑
    /// </summary>
    public partial class UcOptionView : UserControl
    {
        /// <summary>
        /// Holds the selection last passed to SelectionChanged, which assigns it before
        /// SetMenuState and SetButtonState read it.
        /// </summary>
        private List<ISelectable> lstSelection;

        /// <summary>
        /// 当前选项面板类型
        /// </summary>
        private OptionPanelType _currentOptionPanelType = OptionPanelType.None;

        /// <summary>
        /// 面板是否展开
        /// </summary>
        public bool IsExpand
        {
            // The expanded state is derived from plRoot's current width rather than stored, so it
            // reflects the layout at the moment of the call.
            get { return plRoot.Width > 0; }
        }

        /// <summary>
        /// 控制Options面板是否关闭、打开的Flag，
        /// 解决重置日志中，设置选中元素、取消选中元素、Options面板关闭打开存在顺序不同冲突bug
        /// </summary>
        private bool _isClosing;

        public UcOptionView()
        {
            InitializeComponent();
            // Registration is deferred to Loaded, so the ServiceRegistry callbacks only point at
            // this panel once it has loaded.
            Loaded += UcOptionView_Loaded;
        }

        private void UcOptionView_Loaded(object sender, RoutedEventArgs e)
        {
            // Lets the designer view model request a tab and lets the toolbar trigger
            // AutoOpenOptionPanel.
            ServiceRegistry.DesignerVM.SelectionOptionViewPanelCallback = SelectionOptionViewPanelExecute;
            ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel = AutoOpenOptionPanel;
        }

        /// <summary>
        /// 根据选中元素设置选项菜单显示
        /// </summary>
        private void SetMenuState()
        {
            // 判断是否为游戏页
            bool isGamePage = ServiceRegistry.DesignerPage.SwPage.IsGamePage();
            bool isHasStarItem = false;
            if (isGamePage)
            {
                btnPage.Visibility = Visibility.Collapsed;
                btnLayout.Visibility = Visibility.Collapsed;
                btnGame.Visibility = Visibility.Visible;
                btnAnimation.Visibility = Visibility.Visible;
            }
            else
            {
                btnGame.Visibility =  Visibility.Collapsed;
                btnAnimation.Visibility = Visibility.Visible;
                // Any star model item on the canvas hides the Page and Layout tabs. When nothing
                // is selected and the panel is expanded, it also forces the Animation tab.
                isHasStarItem = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().ToList().Any(o => o is StarModelItem);
                btnLayout.Visibility = btnPage.Visibility = isHasStarItem ? Visibility.Collapsed : Visibility.Visible;
            }

            // 当前元素没有选中，则仅显示页相关设置
            if (lstSelection.Count == 0)
            {
                btnCommon.Visibility = Visibility.Collapsed;
                btnElement.Visibility = Visibility.Collapsed;
                btnTextFormat.Visibility = Visibility.Collapsed;
                // A default tab is forced only while the panel is open: on a game page, Game is
                // checked unless Animation already is.
                if (IsExpand)
                {
                    if (isGamePage)
                    {
                        if (btnAnimation.IsChecked != true)
                        {
                            btnGame.IsChecked = true;
                        }
                    }
                    else if (isHasStarItem)
                    {
                        btnAnimation.IsChecked = true;
                    }
                }
            }
            else
            {
                btnCommon.Visibility = Visibility.Visible;
                Type type = DesignerItem.CheckItemsTypeIsSame(lstSelection);
                // A selection containing any game item shows only the Game tab, plus Animation
                // unless an answer item is selected. Common, Element and TextFormat are hidden.
                if (lstSelection.Any(p => p is GameItem))
                {
                    btnElement.Visibility = Visibility.Collapsed;
                    btnGame.Visibility = Visibility.Visible;
                    btnCommon.Visibility = Visibility.Collapsed;
                    btnTextFormat.Visibility = Visibility.Collapsed;
                    // Answer items have no Animation tab, so if Animation was the checked tab it
                    // is moved to Game before the button is hidden.
                    if (lstSelection.Any(p => p is GroupAnswerItem || p is XiaoXiaoLeAnswerItem))
                    {
                        if (IsExpand)
                        {
                            if (btnAnimation.IsChecked == true)
                            {
                                btnGame.IsChecked = true;
                            }
                        }
                        btnAnimation.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        btnAnimation.Visibility = Visibility.Visible;
                    }

                    // An expanded panel gets Game checked whenever Animation is not, for example
                    // when Common was checked before the game item was selected.
                    if (IsExpand)
                    {
                        if (btnAnimation.IsChecked != true)
                        {
                            btnGame.IsChecked = true;
                        }
                    }
                }
                else
                {
                    // Outside game pages the Game tab stays hidden. The Element tab below needs
                    // the items to share one type (CheckItemsTypeIsSame not returning
                    // typeof(Nullable)) and no item of the listed kinds.
                    if (!isGamePage)
                    {
                        btnGame.Visibility = Visibility.Collapsed;
                    }
                    // 混合元素, 没有元素类型, 多个元素且不是同样元素类型，则不显示元素设置,多个元素且是相同元素则显示类型设置

                    btnElement.Visibility = type != typeof(Nullable) &&
                        !lstSelection.Any(p => p is TextItem || p is ErasableShapeItem || p is FlashItem ||
                        p is PenStrokeItem || p is AngularItem || p is EnTableItem ||
                        p is ChsTableItem || p is ExternalFormulaItem || p is MathFunctionItem ||
                        p is ExternalChemistryItem || p is HomeworkItem || p is VerticalTextItem || p is ArcItem || p is NodeRemarkItem
                        || p is MusicSelPartItem || p is QuestionItem)
                        ? Visibility.Visible : Visibility.Collapsed;

                    // Any node remark item in the selection hides the Animation tab.
                    btnAnimation.Visibility = lstSelection.Any(p => p is NodeRemarkItem) ? Visibility.Collapsed : Visibility.Visible;

                    // 将文字和所有图形改为文字格式化
                    Visibility visibility = Visibility.Visible;
                    // isShape is true when every item is text, a custom shape, a table, or a shape
                    // other than a rectangle or ellipse. A single rectangle ShapeItem makes it
                    // false.
                    bool isShape = lstSelection.All(p =>
                        (p is TextItem) || (p is CustomShapeItem) || (p is ShapeItem &&
                        (p as DesignerItem).SwElement.SwElementType != SWElementType.Rectangle &&
                        (p as DesignerItem).SwElement.SwElementType != SWElementType.Ellipse) || (p is TableItem));

                    bool isTreeNode = lstSelection.All(p => p is TreeBaseItem);
                    
                    // TextFormat shows only when exactly one of isShape and isTreeNode holds, and
                    // for tree nodes not when every node's AllSelection is larger than its
                    // Selection. For example, one rectangle makes both false, so TextFormat is
                    // collapsed; two text items make only isShape true, so it is visible.
                    if (!(isShape || isTreeNode) || (isShape && isTreeNode) ||
                        isTreeNode && lstSelection.OfType<TreeBaseItem>().All(p => p.AllSelection.Count > p.Selection.Count))
                    {
                        visibility = Visibility.Collapsed;
                    }
                    btnTextFormat.Visibility = visibility;
                }
            }
        }

        /// <summary>
        /// 根据选中元素设置选项菜单被选中按钮
        /// </summary>
        private void SetButtonState()
        {
            // With an empty selection the panel falls back to Page, unless Animation or Layout is
            // the checked tab.
            if (lstSelection.Count == 0)
            {
                // 当前元素没有选中，则仅显示页相关设置
                if (btnAnimation.IsChecked == false &&
                    btnLayout.IsChecked == false)
                {
                    btnPage.IsChecked = true;
                }
            }
            else
            {
                // 选中进行以下判断
                // 1.是否在当前选项未选中页设置
                // 2.当前选项菜单无效的情况下
                // 3.公共设置无效的情况下
                if (btnPage.IsChecked == true ||
                   (btnAnimation.IsChecked == false && btnCommon.IsChecked == false) ||
                    btnAnimation.IsChecked == true && btnAnimation.Visibility == Visibility.Collapsed)
                {
                    CheckElementOption();
                }
            }
        }

        /// <summary>
        /// 检查默认应该选中的元素选项
        /// </summary>
        private void CheckElementOption()
        {
            // An already checked TextFormat tab is kept when every selected item is a
            // RichTextItem.
            if (btnTextFormat.IsChecked == true && lstSelection.All(a => a is RichTextItem))
            {
                return;
            }

            // 是不进入排版设置
            btnTextFormat.IsChecked = lstSelection.Count > 0 &&
                 lstSelection.All(p => p is TextItem);
            // TextFormat is checked exactly when all items are TextItem. Otherwise the choice
            // falls to Element or Common.
            if (btnTextFormat.IsChecked == false)
            {
                if (btnElement.Visibility == Visibility.Visible)
                {
                    // A single item always gets the Element tab. With several items, Element is
                    // kept only if it was already checked and the items still share one type;
                    // otherwise Common is chosen.
                    if (lstSelection.Count == 1)
                    {
                        btnElement.IsChecked = true;
                    }
                    else
                    {
                        Type type = DesignerItem.CheckItemsTypeIsSame(lstSelection);
                        if (btnElement.IsChecked == true && type != typeof(Nullable))
                        {
                            // 之前已经选中，则不作修改
                        }
                        else
                        {
                            btnCommon.IsChecked = true;
                        }
                    }
                }
                else
                {
                    // When the Element tab is hidden because of mixed or excluded item kinds,
                    // Common is the only remaining choice.
                    btnCommon.IsChecked = true;
                }
            }
        }


        internal void SelectTextFormat()
        {
            // Does nothing on a collapsed panel or when TextFormat is hidden for the current
            // selection.
            if (IsExpand && btnTextFormat.Visibility== Visibility.Visible)
            {
                btnTextFormat.IsChecked = true;
                Open(OptionPanelType.TextFormat);
            }
        }

        public void AutoOpenOptionPanel()
        {
            // Replays the stored selection with a null sender, which makes SelectionChanged act
            // even while the panel is collapsed. With no selection the Page view is opened, which
            // also starts the open animation.
            if (lstSelection?.Any() == true)
            {
                SelectionChanged(null, lstSelection);
            }
            else
            {
                Open(OptionPanelType.Page);
            }
        }


        internal void SelectionChanged(object sender,List<ISelectable> lstSelection)
        {
            // Selection changes raised while Close runs are dropped, so SelectionChanged cannot
            // re-check the tabs that Close is unchecking.
            if (_isClosing)
            {
                return;
            }
            this.lstSelection = lstSelection;
            CanelLongFormatBrush(lstSelection);
            SetMenuState();
            // A collapsed panel only updates tab visibility. A null sender, as sent by
            // AutoOpenOptionPanel, forces the full update.
            if (IsExpand || sender == null)
            {
                // 游戏页不随页面改变按钮状态
                if (ServiceRegistry.DesignerPage.SwPage.GameData == null)
                {
                    SetButtonState();
                }
                // The first checked button, in the order Common, Element, Page, Animation,
                // TextFormat, Game, decides the tab. If none is checked, nothing opens.
                if (btnCommon.IsChecked == true)
                {
                    Open(OptionPanelType.Common);
                }
                else if (btnElement.IsChecked == true)
                {
                    // Open函数是根据选中的元素判断进入相关选项卡
                    Open(OptionPanelType.Element);
                }
                else if (btnPage.IsChecked == true)
                {
                    Open(OptionPanelType.Page);
                }
                else if (btnAnimation.IsChecked == true)
                {
                    Open(OptionPanelType.Animation);
                }
                else if (btnTextFormat.IsChecked == true)
                {
                    Open(OptionPanelType.TextFormat);
                }
                else if (btnGame.IsChecked == true)
                {
                    Open(OptionPanelType.Game);
                }
            }
        }

   
        internal void Open(OptionPanelType optionPanelType)
        {
            // The OnOpen storyboard starts only from the collapsed state; the views are switched
            // either way.
            if (!IsExpand)
            {
                ((Storyboard)FindResource("OnOpen")).Begin();
            }
            // All views are hidden first so that only the chosen one ends up visible. None, or any
            // type not listed below, therefore leaves the panel empty.
            ucViewList.HiddenAllViews();
            ServiceRegistry.DocumentVM.ShowItemAnimationView = false;
            ServiceRegistry.DesignerVM.CurrentOptionPanelType = optionPanelType;
            switch (optionPanelType)
            {
                case OptionPanelType.Element:
                    {
                        SetElementOption();
                        break;
                    }
                case OptionPanelType.Common:
                case OptionPanelType.Page:
                case OptionPanelType.Layout:
                case OptionPanelType.Animation:
                case OptionPanelType.TextFormat:
                case OptionPanelType.Game:
                    ucViewList.OpenOtherView(optionPanelType, lstSelection);
                    break;
                default:
                    break;
            }

            // Leaving the Element tab ends any editing in progress on selected items. The
            // comparison needs the previous type, so _currentOptionPanelType is updated only
            // afterwards.
            if (_currentOptionPanelType == OptionPanelType.Element && optionPanelType != OptionPanelType.Element)
            {
                CheckToEndEditState();
            }
            _currentOptionPanelType = optionPanelType;
        }

        /// <summary>
        /// 指定OptionView选项卡
        /// </summary>
        /// <param name="optionPanelType">选项卡类型</param>
        private void SelectionOptionViewPanelExecute(OptionPanelType optionPanelType)
        {
            // Only Common is acted on; any other requested type is ignored.
            if (optionPanelType == OptionPanelType.Common)
            {
                btnCommon.IsChecked = true;
            }
        }

        /// <summary>
        /// 取消格式刷，将样式归零
        /// </summary>
        private void CanelLongFormatBrush(List<ISelectable> lstSelection)
        {
            // The format brush stays active while every selected item is text or a shape. Any
            // other selection, including an empty one, cancels it.
            if (lstSelection.Count > 0)
            {
                if (lstSelection.All(p => p is TextItem || p is ShapeItem || p is CustomShapeItem))
                {
                    return;
                }
            }
            // Clears the brush on every text-input item on the canvas. If the text format panel is
            // the current view, it also resets that panel's brush button colour to the C22_Brush
            // resource.
            foreach (var item in ServiceRegistry.DesignerPage.DesignerCanvas.Children)
            {
                ITextInputable textInputItem = item as ITextInputable;
                if (textInputItem != null)
                {
                    textInputItem.SetFormatBrush(null);
                    textInputItem.SetIsFormatBrushModeValid(false);
                    UcTextFormatOption panel = ucViewList.CurrentView as UcTextFormatOption;
                    if (panel != null)
                    {
                        panel.formatBrushButton.Foreground = Application.Current.FindResource("C22_Brush") as SolidColorBrush;
                    }
                }
            }
        }

        /// <summary>
        /// 根据选中打开对应选项卡
        /// </summary>
        private void SetElementOption()
        {
            Type type = DesignerItem.CheckItemsTypeIsSame(lstSelection);
            // A selection of mixed types returns without showing any element view.
            if (type == typeof(Nullable))
            {
                return;
            }
            ucViewList.HiddenAllElementViews();
            ucViewList.ShowElementView(type, lstSelection);
            // Operations under lock are disabled only when every selected item is locked; a single
            // unlocked item keeps them enabled.
            ServiceRegistry.DesignerVM.CanOperateUnderLockSate = !lstSelection.All(p => (p as DesignerItem).SwElement.IsLock);
        }

        /// <summary>
        /// 关闭选项面板
        /// </summary>
        internal void Close()
        {
            if (IsExpand)
            {
                // Stays set for the duration of the closing steps so that SelectionChanged ignores
                // calls they raise synchronously, and is cleared before returning.
                _isClosing = true;
                // 关闭编辑状态的物体
                if (_currentOptionPanelType == OptionPanelType.Element)
                {
                    // Editing has to end before UnCheckOptions resets _currentOptionPanelType to
                    // None, because after that the fact that the Element tab was open is lost.
                    CheckToEndEditState();
                }
                UnCheckOptions();
                ucViewList.HiddenAllElementViews();
                ucViewList.HiddenAllViews();
                ((Storyboard)FindResource("OnClose")).Begin();
                _isClosing = false;
            }
        }

        /// <summary>
        /// 取消选中所有选项卡按钮
        /// </summary>
        public void UnCheckOptions()
        {
            // Only RadioButton children of plOptions are unchecked; other children are skipped.
            foreach (var item in plOptions.Children)
            {
                RadioButton rb = item as RadioButton;
                if (rb != null)
                {
                    rb.IsChecked = false;
                }
            }
            // Resetting to None means the next Open does not end editing again.
            _currentOptionPanelType = OptionPanelType.None;
        }

        /// <summary>
        /// 隐藏整体选项面板内所有视图
        /// </summary>
        public void HiddenAllViews(Grid plRoot)
        {
            // Collapses every direct child of the grid passed in.
            foreach (var item in plRoot.Children)
            {
                (item as FrameworkElement).Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 切换选中选项卡按钮时打开对应选项卡
        /// </summary>
        private void btnCommon_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb == null)
            {
                return;
            }
            OptionPanelType type;
            // The tab type comes from the button's CommandParameter; a button without an
            // OptionPanelType parameter opens nothing.
            if (rb.CommandParameter is OptionPanelType)
            {
                type = (OptionPanelType)rb.CommandParameter;
                Open(type);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 结束编辑状态
        /// </summary>
        private void CheckToEndEditState()
        {
            // Works on ServiceRegistry.Selection rather than lstSelection, ending editing on each
            // selected DesignerItem that is currently editing.
            if (ServiceRegistry.Selection.Count == 0)
            {
                return;
            }
            // Walking backwards keeps the remaining indices valid should ending an edit remove an
            // item from the selection.
            for (var i = ServiceRegistry.Selection.Count - 1; i >= 0; i--)
            {
                var item = ServiceRegistry.Selection[i] as DesignerItem;
                if (item != null && item.IsEditing)
                {
                    item.EndEditState();
                }
            }
        }
    }
}
