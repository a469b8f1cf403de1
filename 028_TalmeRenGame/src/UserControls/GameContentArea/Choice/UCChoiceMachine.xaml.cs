/*
 * Places the cannon at its configured position and size and switches its frame animations between
 * before-launch, prepare, firing and after-firing images. It also turns the cannon toward a point.
 * Game data comes from DataContext, which must be an SWChoiceGameData before any method runs. The
 * end of firing is reported through LaunchComplete, which the choice area assigns.
 */
namespace TalmeRen.Game.UserControls.GameContentArea.Choice
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using Entity.Game.Choice;
	using Utilities;

	public partial class UCChoiceMachine : UserControl
	{
		internal Action LaunchComplete;

		/// <summary>
		/// Null whenever DataContext is not an SWChoiceGameData.
		/// </summary>
		private SWChoiceGameData gameData => this.DataContext as SWChoiceGameData;

		public UCChoiceMachine()
		{
			this.InitializeComponent();
		}

		#region Public Method
		/// <summary>
		/// Disabled shows the static prepare image, while enabled plays the before-launch frames.
		/// </summary>
		internal void Init(bool isEnabled)
		{
			this.Margin = new Thickness(this.gameData.MachineInfo.DblX, this.gameData.MachineInfo.DblY, 0, 0);
			this.Width = this.gameData.MachineInfo.DblWidth;
			this.Height = this.gameData.MachineInfo.DblHeight;
			if (!isEnabled)
			{
				this.imgView.SetStaticImage(this.gameData.MachineInfo.StrLaunchPrepare);
			}
			else
			{
				this.imgView.SetDynamicPNG(this.gameData.MachineInfo.StrLaunchBefore, 0, 2, false);
			}
		}

		internal void ResetLaunchBefore()
		{
			this.imgView.SetDynamicPNG(this.gameData.MachineInfo.StrLaunchBefore, 0, 2, false);
		}

		/// <summary>
		/// 加载后变成静态图
		/// </summary>
		internal void Activate()
		{
			this.imgView.SetStaticImage(this.gameData.MachineInfo.StrLaunchPrepare);
		}

		/// <summary>
		/// 挂起（失去焦点）
		/// </summary>
		internal void HangUp()
		{
			this.imgView.SetDynamicPNG(this.gameData.MachineInfo.StrLaunchBefore, 0, 2, false);
		}

		/// <summary>
		/// 设置炮的方向
		/// </summary>
		internal void SetMachineAngle(Point point)
		{
			var middle = new Point(this.gameData.MachineInfo.DblX + this.gameData.MachineInfo.DblWidth / 2, this.gameData.MachineInfo.DblY + this.gameData.MachineInfo.DblHeight / 2);
			var muzzle = new Point(this.gameData.MachineInfo.DblX + this.gameData.MachineInfo.DblMuzzleX, this.gameData.MachineInfo.DblY + this.gameData.MachineInfo.DblMuzzleY);
			var p3 = new Point(middle.X + this.gameData.MachineInfo.DblWidth / 2, middle.Y);
			// The angle toward the target is measured from the cannon centre against a horizontal
			// reference to the right.
			var angle = MathHelper.GetAngle(middle, point, p3).ToInt32();
			var length = MathHelper.GetLineLength(middle, point);
			var p4 = new Point(middle.X + length, middle.Y);
			var p5 = new Point(middle.X, muzzle.Y);
			// This correction comes from the muzzle's vertical offset at the target's distance, so
			// the muzzle rather than the sprite's horizontal axis faces the target. Both angles
			// are whole degrees.
			var muzzleangle = MathHelper.GetAngle(p4, middle, p5).ToInt32();
			this.rotateTransform.Angle = -angle + muzzleangle;
		}

		internal void PlayLaunchEffect()
		{
			// Subscribing before starting the frames ensures completion is caught. The handler
			// unsubscribes itself, so repeated shots do not stack handlers.
			this.imgView.PlayCompeleted += this.LaunchinglayCompeleted;
			this.imgView.SetDynamicPNG(this.gameData.MachineInfo.StrLaunching, 1, 0, false);
		}
		#endregion

		private void LaunchinglayCompeleted(object sender, EventArgs e)
		{
			// LaunchComplete runs before the after-launch frames start, so the bullet leaves as
			// the firing frames end.
			this.LaunchComplete?.Invoke();
			this.imgView.PlayCompeleted -= this.LaunchinglayCompeleted;
			this.imgView.SetDynamicPNG(this.gameData.MachineInfo.StrLaunchAfter, 1, 0, true);
		}
	}
}
