/*
 * Reset panel with one button that raises the reset event on the shared game event center; unlike
 * the pause panel it has no slide-in animation.
 */
using TalmeRen.Game.BAL;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCReset.xaml 的交互逻辑
    /// </summary>
    public partial class UCReset : UserControl
    {
        public UCReset()
        {
            InitializeComponent();
            InitEvent();
        }

        private void InitEvent()
        {
            btnReset.Click += BtnReset_Click;
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            GameEventCenter.Instance.OnResetGame();
        }
    }
}
