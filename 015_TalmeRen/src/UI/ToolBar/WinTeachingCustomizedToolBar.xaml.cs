/*
 * Builds a dialog that lists the teaching-mode tools from the shared toolbar view model as buttons
 * grouped by head title, so the user can choose which tools appear on the customized toolbar.
 * Loaded creates the buttons and maps them in dicAllTool. A click passes one tool to the view
 * model's CustomizedToolBar, and a reset clears every Custom flag before calling
 * ResetCustomizedToolBar; both then call CurrentCountSetting. That method recounts the Custom
 * tools and widens the count column for two-digit counts. At or above the tbkMaxCount limit it
 * disables unchosen buttons and shows the count in red. Closing after any tool click reports back
 * through CustomizedToolBarWindow.
 */
using BribeRex.Common;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.ToolBar;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Brushes = System.Windows.Media.Brushes;

namespace TalmeRen.UI.ToolBar
{
    /// <summary>
    /// WinTeachingCustomizedToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class WinTeachingCustomizedToolBar : Window
    {
        /// <summary>
        /// 当前状态：是否点击过单个工具
        /// </summary>
        private bool boolCustomizedToolBar = false;

        /// <summary>
        /// 无参数的构造方法
        /// </summary>
        public WinTeachingCustomizedToolBar()
        {
            InitializeComponent();

            // Multiplies the XAML-defined size by the screen ratio, so it must come after
            // InitializeComponent.
            Width = Width * ScreenVisualRatio;

            Height = Height * ScreenVisualRatio;

            // Bindings in the XAML resolve against this window's own dependency and CLR
            // properties.
            DataContext = this;
        }

        /// <summary>
        /// A dependency property, so the shown count refreshes when CurrentCountSetting assigns it;
        /// it starts at 0.
        /// </summary>
        private static readonly DependencyProperty CurrentCountProperty =
            DependencyProperty.Register("CurrentCount",
                typeof (int), typeof (WinTeachingCustomizedToolBar),
                new PropertyMetadata(0));

        /// <summary>
        /// 当前勾选的工具数量
        /// </summary>
        public int CurrentCount
        {
            get { return (int) GetValue(CurrentCountProperty); }
            set { SetValue(CurrentCountProperty, value); }
        }

        /// <summary>
        /// Starts at 10, the same width CurrentCountSetting uses for single-digit counts.
        /// </summary>
        private static readonly DependencyProperty CurrentCountColumnWidthProperty =
            DependencyProperty.Register("CurrentCountColumnWidth",
                typeof (int), typeof (WinTeachingCustomizedToolBar),
                new PropertyMetadata(10));

        /// <summary>
        /// 勾选数量显示的列宽
        /// </summary>
        public int CurrentCountColumnWidth
        {
            get { return (int) GetValue(CurrentCountColumnWidthProperty); }
            set { SetValue(CurrentCountColumnWidthProperty, value); }
        }

        /// <summary>
        /// 勾选得数量的颜色
        /// </summary>
        private static readonly DependencyProperty CurrentCountForegroundProperty =
            DependencyProperty.Register("CurrentCountForeground", typeof (SolidColorBrush),
                typeof (WinTeachingCustomizedToolBar));

        /// <summary>
        /// 勾选数量的颜色
        /// </summary>
        public SolidColorBrush CurrentCountForeground
        {
            // Has no default metadata, so the brush stays null until the first CurrentCountSetting
            // call.
            get { return (SolidColorBrush) GetValue(CurrentCountForegroundProperty); }
            set { SetValue(CurrentCountForegroundProperty, value); }
        }

        /// <summary>
        /// 批注工具栏视图模型
        /// </summary>
        private ToolBarVM toolBarVM
        {
            // Resolved through ServiceRegistry on every access, not cached in the window.
            get { return ServiceRegistry.DocumentVM.ToolBarVM; }
        }

        /// <summary>
        /// 屏幕比例
        /// </summary>
        private double ScreenVisualRatio
        {
            get { return ScreenHelper.ScreenVisualRatio; }
        }

        /// <summary>
        /// 自定义工具条数量/10
        /// </summary>
        public int CustomizedToolBarCount
        {
            get { return toolBarVM.CustomizedToolBarCount; }
        }

        /// <summary>
        /// 记录所有工具的容器（真正选择的为 StackPanel里面的Button）
        /// </summary>
        private Dictionary<int, ContentControl> dicAllTool = new Dictionary<int, ContentControl>();

        /// <summary>
        /// 拖拽窗体事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdDefault_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, hence the check.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The window closes first, and only then, if a tool was clicked, passes itself to the
            // view model's CustomizedToolBarWindow.
            Close();
            if (boolCustomizedToolBar)
            {
                toolBarVM.CustomizedToolBarWindow(this);
            }
        }

        /// <summary>
        /// 窗体加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinCustomizedToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            UniformGrid uniformGrid = null;
            TextBlock tbkTitle = null;
            Line lineTitle = null;

            // Tools appear in the dictionary's enumeration order, and those that are not IsRadio
            // get no button.
            foreach (var item in toolBarVM.DicTeachingToolBar)
            {
                if (!item.Value.IsRadio)
                    continue;

                // When the head title changes from the previous shown tool, a new title, grid and
                // separator are added. Tools with equal titles must therefore be adjacent to share
                // one grid.
                if (tbkTitle == null || tbkTitle.Text != item.Value.HeadTitle)
                {
                    tbkTitle = new TextBlock() {Style = (Style) TryFindResource("tbkTitle"), Text = item.Value.HeadTitle};
                    splCustomized.Children.Add(tbkTitle);

                    // The column count is read from the panel's Tag, and no style resource is
                    // applied to this grid.
                    uniformGrid = new UniformGrid() {Columns = splCustomized.Tag.ToInt32()};
                    splCustomized.Children.Add(uniformGrid);

                    lineTitle = new Line(){Style = (Style)TryFindResource("LineTitle")};
                    splCustomized.Children.Add(lineTitle);
                }

                var btn = new Button();
                btn.Style = (Style) TryFindResource("ButtonToolStyle");
                btn.DataContext = item.Value;
                btn.Click += Button_Click;
                uniformGrid.Children.Add(btn);

                // A repeated key overwrites the earlier entry, leaving one button per key.
                if (dicAllTool.ContainsKey(item.Key))
                    dicAllTool[item.Key] = btn;
                else
                    dicAllTool.Add(item.Key, btn);
            }
            // Drops the trailing separator after the final section.
            if (splCustomized.Children.Contains(lineTitle))
                splCustomized.Children.Remove(lineTitle);
            CurrentCountSetting();
        }

        /// <summary>
        /// 单击自定义工具条按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button) sender;
            if (btn != null)
            {
                // Set before the view model call and never cleared, so any click during this
                // window's lifetime triggers the callback on close. A reset alone does not set it.
                boolCustomizedToolBar = true;
                // The button's DataContext is the TeachingToolBar assigned in the Loaded handler.
                TeachingToolBar tool = (TeachingToolBar) btn.DataContext;
                toolBarVM.CustomizedToolBar(tool);

                CurrentCountSetting();
            }
        }

        /// <summary>
        /// 重置默认工具条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            var result = toolBarVM.DicTeachingToolBar.Where(a => a.Value.Custom);
            // Custom flags are cleared directly on the tool objects before the view model's
            // ResetCustomizedToolBar runs.
            foreach (var r in result)
            {
                r.Value.Custom = false;
            }

            toolBarVM.ResetCustomizedToolBar();

            // The recount reflects whatever Custom flags remain after the view model's reset.
            CurrentCountSetting();
        }

        /// <summary>
        /// 刷新字体颜色及禁用没用得工具条
        /// </summary>
        private void CurrentCountSetting()
        {
            // Counts Custom entries across the whole dictionary, including tools that got no
            // button because they are not IsRadio.
            CurrentCount = toolBarVM.DicTeachingToolBar.Where(a => a.Value.Custom).Count();
            // Integer division gives a non-zero result once the count reaches 10, so two-digit
            // counts get the wider column: 9 gives a width of 10, and 12 gives 18.
            if (CurrentCount/10 != 0)
            {
                CurrentCountColumnWidth = 18;
            }
            else
            {
                CurrentCountColumnWidth = 10;
            }

            var iadollCustom = toolBarVM.DicTeachingToolBar.Where(a => !a.Value.Custom);
            foreach (var item in dicAllTool)
            {
                // A button locks only when its tool, matched by Id, is not Custom and the count
                // has reached or passed the limit in tbkMaxCount. With a limit of 12 and 12 tools
                // chosen, the unchosen buttons disable while the chosen ones stay clickable for
                // deselecting.
                if (iadollCustom.Where(a => a.Value.Id == ((TeachingToolBar) item.Value.DataContext).Id).Any() &&
                    CurrentCount >= tbkMaxCount.Text.ToInt32())
                    item.Value.IsEnabled = false;
                else
                    item.Value.IsEnabled = true;
            }
            // The same threshold paints the count red; below it, the C3_Brush resource is used.
            if (CurrentCount >= tbkMaxCount.Text.ToInt32())
                CurrentCountForeground = Brushes.Red;
            else
            {
                CurrentCountForeground = (SolidColorBrush) TryFindResource("C3_Brush");
            }
        }
    }
}
