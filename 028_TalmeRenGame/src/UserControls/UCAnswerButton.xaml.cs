/*
 * Provides a show-answer button whose click only raises the show-answer event on the shared game
 * event center.
 */
using TalmeRen.Entity.Game;
using TalmeRen.Game.BAL;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCAnswerButton.xaml 的交互逻辑
    /// </summary>
    public partial class UCAnswerButton : UserControl
    {
        public UCAnswerButton()
        {
            InitializeComponent();
            InitEvent();
        }

        private void InitEvent()
        {
            btnShowAnswer.Click += (sender, e) =>
            {
                GameEventCenter.Instance.OnShowAnswer();
            };
        }
    }
}
