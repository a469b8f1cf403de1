/*
 * Pause panel whose two buttons raise the shared game event center's continue and reset events; it
 * sets MainView as the animated view so the base class slides and fades it in on load.
 */
using TalmeRen.Game.BAL;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCPause.xaml 的交互逻辑
    /// </summary>
    public partial class UCPause : UcAnimationViewBase
    {
        public UCPause() : base()
        {
            InitializeComponent();
            AnimationView = MainView;
            btnContinue.Click += BtnContinue_Click;
            btnReset.Click += BtnReset_Click;
        }

        private void BtnContinue_Click(object sender, RoutedEventArgs e)
        {
            GameEventCenter.Instance.OnContinueGame();
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            GameEventCenter.Instance.OnResetGame();
        }
    }
}
