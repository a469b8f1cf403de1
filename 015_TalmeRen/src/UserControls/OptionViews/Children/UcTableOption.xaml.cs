/*
 * Table options panel. InitData subscribes to callbacks on the selected TableItem and sets the
 * delete-row, delete-column, merge and unmerge buttons from its current state; the callbacks then
 * keep those buttons in step as cell selection changes. Color pickers and the border thickness and
 * style lists forward their values to DesignerVM commands. The value-event, history-event and
 * default-value methods are empty.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.UserControls.OptionViews.Interface;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcTableOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcTableOption : UserControl, IOptionViewMethod, IOptionView
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UcTableOption()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 添加取消事件
        /// </summary>
        public void AddHistoryChangeEvent()
        {
        }

        /// <summary>
        /// 添加值改变事件
        /// </summary>
        public void AddValueChangeEvent()
        {
        }

        /// <summary>
        /// 设置界面数据
        /// </summary>
        /// <param name="lstSelection">
        /// 图元列表
        /// </param>
        public void InitData(List<ISelectable> lstSelection)
        {
            //取消属性改变事件监听
            this.RemoveValueChangeEvent();
            //添加取消撤销重做事件的
            this.AddHistoryChangeEvent();
            // Only the first selected item is examined, so an empty list throws here. If the first
            // item is not a TableItem, the method returns and leaves the buttons as they were.
            var designerItem = lstSelection[0] as TableItem;
            if (designerItem == null)
            {
                return;
            }
            // Removing before adding means that selecting the same table again does not subscribe
            // these handlers twice.
            designerItem.HasCellSelectCallback -= this.OnTableCellSelectionChanged;
            designerItem.HasCellSelectCallback += this.OnTableCellSelectionChanged;
            designerItem.CanMergeUmMergeCallback -= this.OnTableCanMerged;
            designerItem.CanMergeUmMergeCallback += this.OnTableCanMerged;
            // Both delete buttons are enabled only while at least one cell is selected.
            DeleteRowButton.IsEnabled = designerItem.IsAnyCellSelected;
            DeleteColumnButton.IsEnabled = designerItem.IsAnyCellSelected;
            MergeCellButton.IsEnabled = designerItem.CanMergeCell;
            UnMergeCellButton.IsEnabled = designerItem.CanUmMergeCell;
            this.SetDefaultValue();
        }
        private void OnTableCellSelectionChanged(bool hasCellSelected)
        {
            DeleteColumnButton.IsEnabled = hasCellSelected;
            DeleteRowButton.IsEnabled = hasCellSelected;
        }

        /// <summary>
        /// One callback serves both buttons: isMergeCell picks the merge button, otherwise the
        /// unmerge button, and isEnable sets that button's state.
        /// </summary>
        private void OnTableCanMerged(bool isMergeCell, bool isEnable)
        {
            if (isMergeCell)
            {
                MergeCellButton.IsEnabled = isEnable;
            }
            else
            {
                UnMergeCellButton.IsEnabled = isEnable;
            }
        }

        /// <summary>
        /// e.OriginalSource must be a boxed Color; any other value makes the unboxing cast throw.
        /// The DataContext must be a DesignerVM.
        /// </summary>
        private void cellBackgroundColorPicker_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            (DataContext as DesignerVM).SetCellBackgroundCommand.Execute((Color)e.OriginalSource);
        }

        private void borderBrushColorPicker_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            (DataContext as DesignerVM).SetTableBorderBrushCommand.Execute((Color)e.OriginalSource);
        }

        /// <summary>
        /// The index is passed as is: the command adds one, so the first item sets thickness 1.
        /// </summary>
        private void borderThiness_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as DesignerVM).SetBorderThinessCommand.Execute(borderThiness.SelectedIndex);
        }

        /// <summary>
        /// The index is the SWDottedStyle value, so the four items follow NULL, STYLE1, STYLE2, STYLE3.
        /// </summary>
        private void borderStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as DesignerVM).SetBorderStyleCommand.Execute(borderStyle.SelectedIndex);
        }

        /// <summary>
        /// 删除属性改变事件
        /// </summary>
        public void RemoveValueChangeEvent()
        {
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public void SetDefaultValue()
        {
        }
    }
}
