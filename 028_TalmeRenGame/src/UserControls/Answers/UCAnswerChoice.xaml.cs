/*
 * Shows the answer list for a choice game: once loaded, it pairs each question in its data context
 * with the lettered text of its correct option and binds the pairs for display, while the reset
 * button asks the shared game event center to restart the game.
 */
using TalmeRen.Entity.Game.Choice;
using System.Collections.Generic;
using System.Windows;

namespace TalmeRen.Game.UserControls.Answers
{
    /// <summary>
    /// UCAnswerChoice.xaml 的交互逻辑
    /// </summary>
    public partial class UCAnswerChoice : UCShowAnswerBase
    {
        #region  属性

        private SWChoiceGameData gameData
        {
            get
            {
                // Yields null when the data context is not a choice game data object, so the data
                // context must be set before the Loaded handler runs.
                return DataContext as SWChoiceGameData;
            }
        }

        #endregion

        #region  构造

        public UCAnswerChoice()
        {
            InitializeComponent();
            AnimationView = MainView;

            btnReset.Click += new RoutedEventHandler(BtnReset_Click);
            Loaded += new RoutedEventHandler(UCAnswerChoice_Loaded);
        }

        #endregion

        #region 事件

        /// <summary>
        /// 加载
        /// </summary>
        private void UCAnswerChoice_Loaded(object sender, RoutedEventArgs e)
        {
            var lstAnswer = new List<KeyValuePair<string, string>>();    //答案

            string[] optionFlag = new string[] { "A.", "B.", "C.", "D." };

            gameData.TitleInfo.LstChildren.ForEach((item) =>
            {
                var question = item.StrQuestion;
                // IntAnswer is a zero-based index used for both the letter and the option text.
                // For example, 2 gives "C." followed by the third option.
                var answer = optionFlag[item.IntAnswer] + item.LstOptions[item.IntAnswer];
                lstAnswer.Add(new KeyValuePair<string, string>(question, answer));
            });

            lstAnswerBox.ItemsSource = lstAnswer;
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            Game.BAL.GameEventCenter.Instance.OnResetGame();
        }

        #endregion
    }
}
