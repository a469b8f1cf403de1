/*
 * XAML-only animation control that the upload overlays place into their animation containers.
 */
using System.Windows.Controls;

namespace TalmeRen.ExProgressBars.UserControls
{
    /// <summary>
    /// JumpingAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class JumpingAnimation : UserControl
    {
        public JumpingAnimation()
        {
            InitializeComponent();
        }
    }
}
