/*
 * Shows the current question's text and up to four option labels, then marks the correct option
 * and a wrong pick. Game data comes from DataContext, and QuestionIndex selects the question.
 * AnswerIndex carries the player's pick, with -1 meaning none.
 */
namespace TalmeRen.Game.UserControls.GameContentArea.Choice
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using Entity.Game.Choice;
	using Common;

	public partial class UCChoiceQuestions : UserControl
	{
		/// <summary>
		/// -1 means no pick. The choice area sets it on click, and ShowResult reads it.
		/// </summary>
		internal int AnswerIndex;

		private SWChoiceGameData gameData => this.DataContext as SWChoiceGameData;

		public UCChoiceQuestions()
		{
			this.InitializeComponent();
		}

		#region Public Method
		internal void SetQuestions()
		{
			this.Background = new ImageBrush(TalmeRen.Common.ImageResourceManager.Instance.GetImageSource(this.gameData.TitleInfo.StrImagePath));
			// Clearing the pick means a timeout marks only the correct option.
			this.AnswerIndex = -1;
			this.lblQuestions.Text = this.gameData.TitleInfo.LstChildren[gameData.QuestionIndex].StrQuestion;
			this.ucOptionA.SetContent(this.gameData.TitleInfo.LstChildren[gameData.QuestionIndex].LstOptions[0]);
			// Options A and B are always filled, so every question needs at least two options.
			this.ucOptionB.SetContent(this.gameData.TitleInfo.LstChildren[gameData.QuestionIndex].LstOptions[1]);
			//OptionC OptionD是否显示
			if (this.gameData.TitleInfo.LstChildren[gameData.QuestionIndex].LstOptions.Count > 2)
			{
				this.ucOptionC.SetContent(this.gameData.TitleInfo.LstChildren[gameData.QuestionIndex].LstOptions[2]);
				this.ucOptionC.Visibility = Visibility.Visible;
			}
			else
			{
				this.ucOptionC.Visibility = Visibility.Collapsed;
			}
			if (this.gameData.TitleInfo.LstChildren[gameData.QuestionIndex].LstOptions.Count > 3)
			{
				this.ucOptionD.SetContent(this.gameData.TitleInfo.LstChildren[gameData.QuestionIndex].LstOptions[3]);
				this.ucOptionD.Visibility = Visibility.Visible;
			}
			else
			{
				this.ucOptionD.Visibility = Visibility.Collapsed;
			}
			// All four are reset, collapsed ones included, clearing marks left from the previous
			// question.
			this.ucOptionA.Reset();
			this.ucOptionB.Reset();
			this.ucOptionC.Reset();
			this.ucOptionD.Reset();
		}

		internal void ShowResult()
		{
			var titleChildren = this.gameData.TitleInfo.LstChildren[gameData.QuestionIndex];
			// Child position must match option index. With answer 2 and pick 0, the third label
			// shows right and the first wrong; a correct pick matches the first branch and shows
			// only right.
			for (int i = 0; i < this.optionView.Children.Count; i++)
			{
				var box = this.optionView.Children[i] as UCOption;
				if (i == titleChildren.IntAnswer)
				{
					box.ShowRight();
				}
				else if (i == this.AnswerIndex)
				{
					box.ShowWrong();
				}
			}
		}
		#endregion
	}
}
