/*
 * Shows question progress as a bar plus a current-of-total label.
 */
namespace TalmeRen.Game.UserControls.GameContentArea.Choice
{
	using System.Windows.Controls;

	/// <summary>
	/// UCAnswerProgress.xaml 的交互逻辑
	/// </summary>
	public partial class UCAnswerProgress : UserControl
	{
		public UCAnswerProgress()
		{
			this.InitializeComponent();
		}

		internal void Init(int maxNum)
		{
			this.progressBar.Maximum = maxNum;
			this.SetProgress(0);
		}

		internal void SetProgress(int value)
		{
			// The index is zero-based but shown one-based, so index 0 of 5 displays 1/5.
			this.progressBar.Value = ++value;
			this.lblContent.Text = $"{value}/{this.progressBar.Maximum}";
		}
	}
}
