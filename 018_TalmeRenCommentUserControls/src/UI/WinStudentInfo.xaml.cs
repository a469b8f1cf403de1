using System.Windows;

namespace TalmeRen.Comment.UI
{
    /// <summary>
    /// 学情评价窗口：点名、随机抽取与点评（UcStudentList）
    /// </summary>
    public partial class WinStudentInfo : Window
    {
        public WinStudentInfo()
        {
            InitializeComponent();

            // Close, minimise and dragging are wired to controls inside UcStudentList.
            ucStudentList.btnClose.Click += (sender, e) => Close();
            ucStudentList.btnMini.Click += (sender, e) => WindowState = WindowState.Minimized;
            ucStudentList.plTitle.MouseLeftButtonDown += (sender, e) => DragMove();
        }

        /// <summary>
        /// 已打开时再次打开：还原并激活
        /// </summary>
        public void Active()
        {
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Activate();
        }
    }
}
