/*
 * One answer label with right and wrong marks, of which at most one is visible after any of its
 * methods.
 */
namespace TalmeRen.Game.UserControls.GameContentArea.Choice
{
	using System.Windows.Controls;
	using System.Windows;

	/// <summary>
	/// UCOption.xaml 的交互逻辑
	/// </summary>
	public partial class UCOption : UserControl
	{
		/// <summary>
		/// Registered with an empty-string default so OptionName can be bound or styled from XAML.
		/// </summary>
		public static readonly DependencyProperty OptionNameProperty =
			DependencyProperty.Register("OptionName", typeof(string), typeof(UCOption), new PropertyMetadata(""));

		public string OptionName
		{
			get
			{
				return (string)GetValue(OptionNameProperty);
			}
			set
			{
				SetValue(OptionNameProperty, value);
			}
		}
		public UCOption()
		{
			this.InitializeComponent();
		}

		#region Public Method
		internal void SetContent(string content)
		{
			this.lblOption.Text = content;
		}

		/// <summary>
		/// Hides both marks, while ShowRight and ShowWrong each show one mark and hide the other.
		/// </summary>
		internal void Reset()
		{
			this.imgRight.Visibility = Visibility.Collapsed;
			this.imgWrong.Visibility = Visibility.Collapsed;
		}

		internal void ShowRight()
		{
			this.imgRight.Visibility = Visibility.Visible;
			this.imgWrong.Visibility = Visibility.Collapsed;
		}

		internal void ShowWrong()
		{
			this.imgRight.Visibility = Visibility.Collapsed;
			this.imgWrong.Visibility = Visibility.Visible;
		}
		#endregion
	}
}
