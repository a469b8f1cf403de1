/*
 * Answer playback for the group game: it sets the animation view that the base class uses on
 * Loaded, and its replay button raises the shared reset-game event.
 */
using TalmeRen.Game.BAL;

namespace TalmeRen.Game.UserControls.Answers
{
    /// <summary>
    /// UCAnswerGroup.xaml 的交互逻辑
    /// </summary>
    public partial class UCAnswerGroup : UCShowAnswerBase
    {
        public UCAnswerGroup()
        {
            InitializeComponent();
            AnimationView = MainView; //这一句，千万别忘记，在Loaded的时候是会去执行的，具体可以看基类。
            btnReset.Click += BtnReset_Click;
        }

        //重放按钮的回调
        private void BtnReset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GameEventCenter.Instance.OnResetGame();

        }
    }
}  
