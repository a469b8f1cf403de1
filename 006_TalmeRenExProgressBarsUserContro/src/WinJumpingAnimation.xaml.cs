/*
 * A window that shows a tip text during loading, through a dependency property that the window's
 * markup can bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.ExProgressBars.UserControls
{
    /// <summary>
    /// WinJumpingAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class WinJumpingAnimation : Window
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public WinJumpingAnimation()
        {
            InitializeComponent();
        }
        #endregion
        #region 属性
        /// <summary>
        /// 文本内容
        /// </summary>
        public string TipText
        {
            // Reading through GetValue returns the default loading message until a value is set,
            // and includes any value set through a binding or style.
            get { return (string)GetValue(TipTextProperty); }
            set { SetValue(TipTextProperty, value); }
        }
        #region 依赖属性
        /// <summary>
        /// 文本内容--依赖属性
        /// </summary>
        public static readonly DependencyProperty TipTextProperty =
            DependencyProperty.Register("TipText", typeof(string), typeof(WinJumpingAnimation), new PropertyMetadata("正在加载，请稍候..."));
        #endregion
        #endregion
    }
}
