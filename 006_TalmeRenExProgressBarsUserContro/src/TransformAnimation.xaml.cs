/*
 * Wraps a storyboard resource keyed OnPlay so that callers can start and halt it with Play and
 * Stop.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TalmeRen.ExProgressBars.UserControls
{
    /// <summary>
    /// TransformAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class TransformAnimation : UserControl
    {
        private Storyboard onPlay;

        public TransformAnimation()
        {
            InitializeComponent();
            // Looked up after InitializeComponent so the XAML resources exist; Play and Stop
            // assume this cast produced a Storyboard.
            onPlay = FindResource("OnPlay") as Storyboard;
        }

        public void Play()
        {
            onPlay.Begin();
        }

        public void Stop()
        {
            onPlay.Stop();
        }
    }
}
