/*
 * A clickable answer target. It shows the option image, reports its clicked centre and index
 * through ClickOptions, and plays right or wrong frames. It signals PlayComplete when those frames
 * end.
 */
namespace TalmeRen.Game.UserControls.GameContentArea.Choice
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using Entity.Game.Choice;
	using Utilities;

	public partial class UCChoiceOptions : UserControl
	{
		internal SWChoiceOptionImage optionImage;
		internal Action PlayComplete;

		internal int OptionsIndex { get; set; }

		internal Action<Point, int> ClickOptions { get; set; }

		public UCChoiceOptions()
		{
			this.InitializeComponent();
			this.ClickArea.Click += this.ClickArea_Click;
		}

		private void ClickArea_Click(object sender, RoutedEventArgs e)
		{
			// The ClickArea centre is converted into the parent panel's coordinates, the same
			// space the bullet flight uses.
			var middle = new Point(ClickArea.ActualWidth / 2, ClickArea.ActualHeight / 2);
			middle = this.ClickArea.TranslatePoint(middle, this.Parent as UIElement);
			this.ClickOptions?.Invoke(middle, this.OptionsIndex);
		}

		/// <summary>
		/// Must run before either effect, since both read the stored image paths.
		/// </summary>
		internal void SetOptions(SWChoiceOptionImage optionImage)
		{
			this.optionImage = optionImage;
			this.ImgView.SetStaticImage(optionImage.StrImagePath);
		}

		internal void ShowWrongEffect()
		{
			// The handler removes itself after one completion, so each effect signals once.
			this.ImgView.PlayCompeleted += ImgView_PlayCompeleted;
			this.ImgView.SetDynamicPNG(optionImage.StrWrongPath, 1, 1, true);
		}

		internal void ShowRightEffect()
		{
			this.ImgView.PlayCompeleted += ImgView_PlayCompeleted;
			this.ImgView.SetDynamicPNG(optionImage.StrRightPath, 1, 1, true);
		}

		private void ImgView_PlayCompeleted(object sender, EventArgs e)
		{
			this.PlayComplete?.Invoke();
			this.ImgView.PlayCompeleted -= ImgView_PlayCompeleted;
		}
	}
}
