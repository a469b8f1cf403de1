/*
 * Runs a round of the choice game. Options are laid out as targets for the current question, and a
 * click aims the cannon and plays its firing frames. The bullet then flies from the muzzle to the
 * clicked option, and the answer is scored. Player 0's score, right count and error count live on
 * the shared game data. QuestionIndex is advanced only after a tip animation ends, and then the
 * questions, progress, cannon and options refresh in that order. Hit testing is off from the click
 * until the next question is ready, so a second shot cannot start mid-flight.
 */
namespace TalmeRen.Game.UserControls.GameContentArea.Choice
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using Entity.Game;
	using Entity.Game.Choice;
	using Interface;
	using BAL;
	using Common;
	using Utilities;

    /// <summary>
    /// UCChoiceArea.xaml 的交互逻辑
    /// </summary>
    public partial class UCChoiceArea : UCGameAreaBase, IAnimationView
	{
		/// <summary>
		/// Cast with as, so this is null when the constructor receives another SWGameData type.
		/// </summary>
		private SWChoiceGameData gameData;

		/// <summary>
		/// The clicked option's centre in the options area's coordinates. It is set on click and
		/// read when the bullet flight is built.
		/// </summary>
		private Point targetPoint;
		public UCChoiceArea(SWGameData gameData)
		{
			this.InitializeComponent();
			this.gameData = gameData as SWChoiceGameData;
		}

		#region Public Method
		/// <summary>
		/// Starts a playable or preview game. Beyond ResetStyle, it wires the launch callback,
		/// sizes progress to the question count and zeroes player 0's score and counts. With
		/// isEnabled false no click handlers are attached.
		/// </summary>
		internal void Init(bool isEnabled)
		{
			this.ucQuestions.SetQuestions();
			this.imgBullet.Source = TalmeRen.Common.ImageResourceManager.Instance.GetImageSource(this.gameData.BulletInfo.StrImagePath);
			this.ucMachine.Init(isEnabled);
			this.ucMachine.LaunchComplete = this.OnLaunchComplete;
			this.ucProgress.Init(gameData.TitleInfo.LstChildren.Count);
			this.InitOptions(isEnabled);
			gameData.LstPlayer[0].DblScore = 0;
			gameData.LstPlayer[0].IntErrorCount = 0;
			gameData.LstPlayer[0].IntRightCount = 0;
		}
		
		/// <summary>
		/// Redraws the current question without touching scores, progress or the launch callback,
		/// and always leaves the options unclickable.
		/// </summary>
		internal void ResetStyle()
		{
			this.ucQuestions.SetQuestions();
			this.imgBullet.Source = TalmeRen.Common.ImageResourceManager.Instance.GetImageSource(this.gameData.BulletInfo.StrImagePath);
			this.ucMachine.Init(false);
			this.InitOptions(false);
		}

		internal void InitOptions(bool isEnabled = true)
		{
			this.optionsArea.Children.Clear();
			// The current question's option count selects the position table; counts 2, 3 and 4
			// each have their own table.
			var titleChildren = this.gameData.TitleInfo.LstChildren[gameData.QuestionIndex];
			var lstOptionPoint = default(System.Collections.Generic.List<SWChoiceOptionPoint>);
			var optionsCount = titleChildren.LstOptions.Count;
			switch (optionsCount)
			{
				case 2:
					lstOptionPoint = this.gameData.Answerinfo2;
					break;
				case 3:
					lstOptionPoint = this.gameData.Answerinfo3;
					break;
				case 4:
					lstOptionPoint = this.gameData.Answerinfo4;
					break;
			}

			for (int i = 0; i < titleChildren.LstOptions.Count; i++)
			{
				// With right and top alignment, DblX is the distance from the area's right edge
				// and DblY from its top.
				var option = new UCChoiceOptions
				{
					OptionsIndex = i,
					IsHitTestVisible = isEnabled,
					HorizontalAlignment = HorizontalAlignment.Right,
					VerticalAlignment = VerticalAlignment.Top,
					Margin = new Thickness(0, lstOptionPoint[i].DblY, lstOptionPoint[i].DblX, 0),
					Width = this.gameData.Answerinfo.AnswerImageInfo.DblWidth,
					Height = this.gameData.Answerinfo.AnswerImageInfo.DblHeight
				};

				// The click region is inset inside the option image by the configured margin.
				option.ClickArea.Margin = this.gameData.Answerinfo.AnswerImageInfo.ClickArea;

				var imageInfo = this.GetOptionImage(i);
				option.SetOptions(imageInfo);

				this.optionsArea.Children.Add(option);

				// Handlers are attached only when enabled, matching IsHitTestVisible, so preview
				// options never fire.
				if (isEnabled)
				{
					option.ClickOptions = this.OnClickOptions;
				}
			}
		}

		/// <summary>
		/// Maps index 0 to 3 onto answer images A to D; any other index returns null.
		/// </summary>
		private SWChoiceOptionImage GetOptionImage(int index)
		{
			switch (index)
			{
				case 0:
					return this.gameData.Answerinfo.AnswerA;
				case 1:
					return this.gameData.Answerinfo.AnswerB;
				case 2:
					return this.gameData.Answerinfo.AnswerC;
				case 3:
					return this.gameData.Answerinfo.AnswerD;
				default:
					return null;
			}
		}

		/// <summary>
		/// Aims the cannon without firing.
		/// </summary>
		internal void SetMachineAngle(Point point)
		{
			this.ucMachine.SetMachineAngle(point);
		}

		/// <summary>
		/// After SetQuestions, AnswerIndex is still -1, so ShowResult marks only the correct option
		/// and the timeout counts as one error.
		/// </summary>
		internal void TimesUp()
		{
			this.ucQuestions.ShowResult();
			this.gameData.LstPlayer[0].IntErrorCount++;
			if (this.gameData.HasNext())
			{
				this.ucTips.PlayComplete = () =>
				{
					// Incremented first because every refresh below reads QuestionIndex.
					this.gameData.QuestionIndex += 1;
					this.ucQuestions.SetQuestions();
					this.ucProgress.SetProgress(this.gameData.QuestionIndex);
					this.ucMachine.ResetLaunchBefore();
					this.InitOptions();
					GameEventCenter.Instance.OnNextQuestion();
				};
				this.ucTips.ShowTimesUpAndNextQuestion();
			}
			else
			{
				this.ucTips.PlayComplete = () => 
				{
					GameEventCenter.Instance.OnGameOver();
				};
				this.ucTips.ShowTimesUp();
			}
		}
		#endregion

		#region Private Method
		/// <summary>
		/// Disables further clicks and stores the chosen index for ShowResult and scoring. It then
		/// aims and starts the firing frames; OnLaunchComplete continues once they end.
		/// </summary>
		private void OnClickOptions(Point point, int index)
		{
			this.IsHitTestVisible = false;
			GameEventCenter.Instance.OnAnswerQuestion();
			this.ucQuestions.AnswerIndex = index;
			this.targetPoint = point;
			this.ucMachine.SetMachineAngle(point);
			this.ucMachine.PlayLaunchEffect();
		}

		private void OnLaunchComplete()
		{
			// 播放炮弹发射音乐
			this.PlayBulletoutMusic();
			// The bullet is rotated to match the cannon's current angle.
			this.bulletRotate.Angle = this.ucMachine.rotateTransform.Angle;
			// The translations place the bullet's top-left, so subtracting half its size moves its
			// centre. For example, a 40x20 bullet aimed at (300,100) ends at translation (280,90).
			var bulletMiddle = new Point(this.gameData.BulletInfo.DblWidth / 2, this.gameData.BulletInfo.DblHeight / 2);
			Point muzzle = this.GetMuzzlePoint();

			var translatex = new DoubleAnimation()
			{
				From = muzzle.X - bulletMiddle.X,
				To = this.targetPoint.X - bulletMiddle.X,
				Duration = TimeSpan.FromSeconds(0.3),
			};
			Storyboard.SetTarget(translatex, this.imgBullet);
			// Relies on the bullet's RenderTransform being a TransformGroup whose child at index 1
			// is a TranslateTransform.
			Storyboard.SetTargetProperty(translatex, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));

			var translatey = new DoubleAnimation()
			{
				From = muzzle.Y - bulletMiddle.Y,
				To = this.targetPoint.Y - bulletMiddle.Y,
				Duration = TimeSpan.FromSeconds(0.3),
			};
			Storyboard.SetTarget(translatey, this.imgBullet);
			Storyboard.SetTargetProperty(translatey, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));

			var sb = new Storyboard()
			{
				Children = { translatex, translatey }
			};
			// The end of the 0.3 s flight triggers scoring.
			sb.Completed += this.Storyboard_Completed;
			sb.Begin();
			// A XAML storyboard resource runs alongside the flight. FindResource throws if the key
			// is absent.
			var storyboard = this.FindResource("bulletStoryboard") as Storyboard;
			storyboard.Begin();
		}

		private void Storyboard_Completed(object sender, EventArgs e)
		{
			this.AnswerQuestion(this.ucQuestions.AnswerIndex);
		}

		/// <summary>
		/// The muzzle offset is given for the unrotated cannon. It is rotated about the cannon
		/// centre by the current angle to find where the barrel points after aiming.
		/// </summary>
		private Point GetMuzzlePoint()
		{
			var machineMiddle = new Point(this.gameData.MachineInfo.DblX + this.gameData.MachineInfo.DblWidth / 2, this.gameData.MachineInfo.DblY + this.gameData.MachineInfo.DblHeight / 2);
			var muzzle = new Point(this.gameData.MachineInfo.DblX + this.gameData.MachineInfo.DblMuzzleX, this.gameData.MachineInfo.DblY + this.gameData.MachineInfo.DblMuzzleY);
		    return MathHelper.RotatePoint(muzzle, machineMiddle, this.ucMachine.rotateTransform.Angle);
		}

		/// <summary>
		/// Plays the firing sound only when music is on. Any exception from the player is
		/// swallowed, so the shot goes on silently.
		/// </summary>
		protected void PlayBulletoutMusic()
		{
			try
			{
				if (this.gameData.IsPlayMusic)
				{
					string musicpath = this.gameData.StrBulletoutMusicPath;
					var _soundPlayer = new global::TalmeRen.PreviewMedia.NAudioPlayer();
					_soundPlayer.InitialPlay(musicpath, 0);
					_soundPlayer.PlayMedia(false);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reveals the result in the question panel and plays a right or wrong effect on the chosen
		/// target. It moves on only when that effect's PlayComplete fires; the callback is set
		/// before the effect starts.
		/// </summary>
		private void AnswerQuestion(int index)
		{
			this.ucQuestions.ShowResult();
			var answer = this.gameData.TitleInfo.LstChildren[this.gameData.QuestionIndex].IntAnswer;
			(this.optionsArea.Children[index] as UCChoiceOptions).PlayComplete = () =>
			{
				if (this.gameData.HasNext())
				{
					this.ucTips.PlayComplete = () =>
					{
						this.gameData.QuestionIndex += 1;
						this.ucQuestions.SetQuestions();
						this.ucProgress.SetProgress(this.gameData.QuestionIndex);
						this.ucMachine.ResetLaunchBefore();
						this.InitOptions();
						GameEventCenter.Instance.OnNextQuestion();
						// Clicks are re-enabled only once the new options exist.
						this.IsHitTestVisible = true;
					};
					this.ucTips.ShowNextQuestion();
				}
				else
				{
					// The clearance tip plays only when every question was answered right;
					// otherwise the game ends at once.
					if (this.gameData.LstPlayer[0].IntRightCount == this.gameData.TitleInfo.LstChildren.Count)
					{
						this.ucTips.PlayComplete = () =>
						{
							GameEventCenter.Instance.OnGameOver();
							this.IsHitTestVisible = true;
						};
						this.ucTips.ShowClearance();
					}
					else
					{
						GameEventCenter.Instance.OnGameOver();
						this.IsHitTestVisible = true;
					}
				}
			};
			if (index != answer)
			{
				(this.optionsArea.Children[index] as UCChoiceOptions).ShowWrongEffect();
				this.gameData.LstPlayer[0].IntErrorCount++;
			}
			else
			{
				(this.optionsArea.Children[index] as UCChoiceOptions).ShowRightEffect();
				this.gameData.LstPlayer[0].IntRightCount++;
				// Each right answer adds 10 points, so 8 right of 10 gives 80.
				this.gameData.LstPlayer[0].DblScore += 10;

			}
		}
		#endregion
		#region IAnimationView 成员
		public void OnRelease()
		{
			// Drops the visual tree when the view is released.
			this.Content = null;
		}

		public void OnActivate()
		{
			this.ucMachine.Activate();
		}

		public void OnHangUp()
		{
			this.ucMachine.HangUp();
		}

		/// <summary>
		/// Pausing and continuing only toggle hit testing on the whole area.
		/// </summary>
		internal override void PauseGame()
		{
			this.IsHitTestVisible = false;
		}

		internal override void ContinueGame()
		{
			this.IsHitTestVisible = true;
		}

		#endregion
	}
}
