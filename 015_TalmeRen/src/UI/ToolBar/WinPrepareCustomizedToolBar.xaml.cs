/*
 * Builds a dialog that lists the prepare-mode tools from the shared toolbar view model as buttons
 * grouped under their head titles, so the user can choose which tools go on the customized
 * toolbar. The Loaded handler creates the buttons once and records them in dicAllTool. Each click
 * or reset passes tools to the view model's PrepareCustomizedToolBar and then calls
 * CurrentCountSetting. That method recounts the Custom tools and, at the limit shown in
 * tbkMaxCount, disables the unchosen buttons and turns the count red.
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
    /// WinPrepareCustomizedToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class WinPrepareCustomizedToolBar : Window
    {
        /// <summary>
        /// 无参数的构造方法
        /// </summary>
        public WinPrepareCustomizedToolBar()
        {
            InitializeComponent();

            // Scaling runs after InitializeComponent, so it multiplies the sizes set in XAML: with
            // a ratio of 1.25, a window 400 wide becomes 500.
            Width = Width * ScreenVisualRatio;

            Height = Height * ScreenVisualRatio;

            // The window is its own binding source, so bindings in its XAML resolve against these
            // properties.
            DataContext = this;
        }


        /// <summary>
        /// Registered as a dependency property so the displayed count refreshes whenever
        /// CurrentCountSetting assigns it; it starts at 0.
        /// </summary>
        private static readonly DependencyProperty CurrentCountProperty =
            DependencyProperty.Register("CurrentCount", typeof (int), typeof (WinPrepareCustomizedToolBar),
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
        /// 勾选得数量的颜色
        /// </summary>
        private static readonly DependencyProperty CurrentCountForegroundProperty =
            DependencyProperty.Register("CurrentCountForeground", typeof (SolidColorBrush),
                typeof (WinPrepareCustomizedToolBar));

        /// <summary>
        /// 勾选数量的颜色
        /// </summary>
        public SolidColorBrush CurrentCountForeground
        {
            // Has no default metadata, so the brush is null until CurrentCountSetting first runs
            // from the Loaded handler.
            get { return (SolidColorBrush) GetValue(CurrentCountForegroundProperty); }
            set { SetValue(CurrentCountForegroundProperty, value); }
        }

        /// <summary>
        /// 批注工具栏视图模型
        /// </summary>
        private ToolBarVM toolBarVM
        {
            // Looked up through ServiceRegistry on every access rather than stored, so it reads
            // whatever DocumentVM holds at that moment.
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
            // DragMove can only run while the left button is down, so presses of other buttons are
            // ignored.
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
            Close();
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

            // Tools are laid out in the dictionary's enumeration order, and tools that are not
            // IsRadio get no button at all.
            foreach (var item in toolBarVM.DicPrepareToolBar)
            {
                if (!item.Value.IsRadio)
                    continue;

                // A new section starts whenever the head title differs from the previous shown
                // tool's title, so tools that share a title must be adjacent: the titles A, A, B,
                // A give three sections, two of them titled A.
                if (tbkTitle == null || tbkTitle.Text != item.Value.HeadTitle)
                {
                    tbkTitle = new TextBlock() {Style = (Style) TryFindResource("tbkTitle"), Text = item.Value.HeadTitle};
                    splCustomized.Children.Add(tbkTitle);

                    // The column count comes from the panel's Tag, converted with ToInt32.
                    uniformGrid = new UniformGrid()
                    {
                        Columns = splCustomized.Tag.ToInt32(),
                        Style = (Style) TryFindResource("UniformGridTool"),
                    };
                    splCustomized.Children.Add(uniformGrid);

                    // Each section ends with a separator line, and only the newest one is
                    // remembered so that it can be dropped after the loop.
                    lineTitle = new Line() {Style = (Style) TryFindResource("LineTitle")};

                    splCustomized.Children.Add(lineTitle);
                }

                var btn = new Button();
                btn.Style = (Style) TryFindResource("ButtonToolStyle");
                btn.DataContext = item.Value;
                btn.Click += Button_Click;
                uniformGrid.Children.Add(btn);

                // Keyed by the view model's dictionary key; a repeated key replaces the earlier
                // entry, so the map holds the last button created for that key.
                if (dicAllTool.ContainsKey(item.Key))
                    dicAllTool[item.Key] = btn;
                else
                    dicAllTool.Add(item.Key, btn);
            }
            // Removing the final section's separator leaves lines only between sections.
            if(splCustomized.Children.Contains(lineTitle))
                splCustomized.Children.Remove(lineTitle);
            // Sets the initial count, colour and enabled state for the buttons just created.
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
                // DataContext holds the PrepareToolBar assigned in the Loaded handler. The view
                // model decides what the click changes, and the recount afterwards reads the
                // resulting Custom flags.
                PrepareToolBar tool = (PrepareToolBar) btn.DataContext;
                toolBarVM.PrepareCustomizedToolBar(tool);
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
            var result = toolBarVM.DicPrepareToolBar.Where(a => a.Value.Custom);
            // When no tool is Custom, nothing is passed to the view model and no recount happens.
            if (result.Count() > 0)
            {
                foreach (var item in result)
                {
                    var tool = item.Value;
                    // Every currently Custom tool goes through the same view model call that a
                    // single button click uses.
                    toolBarVM.PrepareCustomizedToolBar(tool);
                }
                CurrentCountSetting();
            }
        }

        /// <summary>
        /// 刷新字体颜色及禁用没用得工具条
        /// </summary>
        private void CurrentCountSetting()
        {
            // Counts every Custom entry in the dictionary, including entries left out of the grid
            // because they are not IsRadio.
            CurrentCount = toolBarVM.DicPrepareToolBar.Where(a => a.Value.Custom).Count();

            var iadollCustom = toolBarVM.DicPrepareToolBar.Where(a => !a.Value.Custom);
            foreach (var item in dicAllTool)
            {
                // A button is disabled only when its tool, matched by Id, is not Custom and the
                // count equals the limit parsed from tbkMaxCount. With a limit of 10 and 10 tools
                // chosen, the unchosen buttons lock while the chosen ones stay clickable; at 9,
                // every button is enabled.
                if (iadollCustom.Where(a => a.Value.Id == ((PrepareToolBar) item.Value.DataContext).Id).Count() > 0 &&
                    CurrentCount == tbkMaxCount.Text.ToInt32())
                    item.Value.IsEnabled = false;
                else
                    item.Value.IsEnabled = true;
            }
            // The same equality test colours the count red at the limit; otherwise the C3_Brush
            // resource is used.
            if (CurrentCount == tbkMaxCount.Text.ToInt32())
                CurrentCountForeground = Brushes.Red;
            else
            {
                CurrentCountForeground = (SolidColorBrush) TryFindResource("C3_Brush");
            }
        }
    }
}
