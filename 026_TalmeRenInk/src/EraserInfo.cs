/*
 * Decides from the size of a touch whether it should act as an eraser and, if so, how large the
 * eraser is. CheckEraseDevice scales the touch size by ScreenHelper.ScreenVisualRatio and takes
 * its area. Based on the screen type, which is detected once from connected HID devices, it
 * applies either the normal or the capacitive thresholds. A touch under the threshold returns
 * null. Both checks start from a 50 by 85 eraser and enlarge it 1.5 or 3 times for large, wide or
 * tall contacts.
 */
using TalmeRen.Ink.Helper;
using TalmeRen.Utilities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalmeRen.Ink
{
	public class EraserInfo
	{
		/// <summary>
		/// 屏幕类型
		/// </summary>
		private static TouchScreenType screenType = TouchScreenType.Unknown;


		/// <summary>
		/// 屏幕类型
		/// </summary>
		public static TouchScreenType ScreenType
		{
			get
			{
				// Detection runs once. When no connected HID device has that VID and one of those
				// PIDs the type is Normal, otherwise Capacitive; any exception also gives Normal,
				// and the result is cached in screenType.
				if (screenType == TouchScreenType.Unknown)
				{
					try
					{
						HIDDevice.interfaceDetails[] hDevices = HIDDevice.getConnectedDevices();
						var device = hDevices.FirstOrDefault(i => i.VID == 8146 && (i.PID == 33281 || i.PID == 33282 || i.PID == 33283 || i.PID == 33284));
						if (device.VID == 0)
							screenType = TouchScreenType.Normal;
						else
							screenType = TouchScreenType.Capacitive;
					}
					catch
					{
						screenType = TouchScreenType.Normal;
					}
				}
				return screenType;
			}
		}

		/// <summary>
		/// 橡皮擦图形
		/// </summary>
		public BitmapImage EraserImage { get; set; }

		/// <summary>
		/// 橡皮擦cursor
		/// </summary>
		public Cursor EraserCursor { get; set; }

		/// <summary>
		/// 橡皮擦宽度
		/// </summary>
		public double Width { get; set; }

		/// <summary>
		/// 橡皮擦高度
		/// </summary>
		public double Height { get; set; }

		/// <summary>
		/// 获取橡皮擦图形
		/// </summary>
		/// <returns></returns>
		private static BitmapImage GetEraserImage()
		{
			BitmapImage eraserImage = new BitmapImage(new System.Uri("Images/eraser.png", System.UriKind.Relative));
			return eraserImage;
		}

		/// <summary>
		/// 获取橡皮擦鼠标样式
		/// </summary>
		/// <returns></returns>
		private static Cursor GetEraserCursor(BitmapImage eraserImage, double width, double height)
		{
			FrameworkElement ug = new System.Windows.Controls.Image
			{
				Width = width,
				Height = height,
				Stretch = Stretch.Fill,
				Source = eraserImage
			};
			// The hotspot is the image center, found with integer division: 50 by 85 gives (25,
			// 42).
			return CustomCursor.Create(ug, (int)ug.Width / 2, (int)ug.Height / 2);
		}

		/// <summary>
		/// 橡皮擦
		/// </summary>
		/// <param name="touchSize"></param>
		/// <param name="leftPoint"></param>
		/// <returns></returns>
		public static EraserInfo CheckEraseDevice(Size touchSize, double leftPoint)
		{
			// The touch size is scaled before the area is taken: 100 by 100 at ratio 1 gives area
			// 10000, which passes the Normal threshold of 9000 without a debugger.
			Size newSize1 = new Size(touchSize.Width * ScreenHelper.ScreenVisualRatio, touchSize.Height * ScreenHelper.ScreenVisualRatio);
			double area = newSize1.Width * newSize1.Height;
			switch (ScreenType)
			{
				case TouchScreenType.Normal:
					return CheckNormalSize(area, newSize1, leftPoint);
				case TouchScreenType.Capacitive:
					return CheckCapacitiveSize(area, newSize1, leftPoint);
			}

			return null;
		}

		/// <summary>
		/// 普通屏的点击面积
		/// </summary>
		/// <param name="area"></param>
		/// <param name="touchSize"></param>
		/// <param name="leftPoint">触点离左边和上边的距离</param>
		/// <returns></returns>
		private static EraserInfo CheckNormalSize(double area, Size touchSize, double leftPoint)
		{
			bool IsEraser = false;
			float defaultArea = 9000;
			float widthBigArea = 40000;
			float allBigArea = 80000;
			int bignessLimit = 200;
			int bignessLimit2 = 270;
			// With a debugger attached, the Normal threshold drops to 1800, and a negative
			// leftPoint alone also counts as an eraser.
			if (System.Diagnostics.Debugger.IsAttached)
			{
				if (area > 1800 || leftPoint < 0)
				{
					IsEraser = true;
				}
			}
			else
			{
				if (area > defaultArea)
				{
					IsEraser = true;
				}
			}
			if (IsEraser)
			{
				EraserInfo eraserInfo = new EraserInfo();
				eraserInfo.Width = 50;
				eraserInfo.Height = 85;
				// The tiers test the scaled size, larger tier first: 280 by 100 gives 150 by 255,
				// 210 by 100 gives 75 by 127.5, and 150 by 150 keeps 50 by 85.
				if (touchSize.Width > bignessLimit2 || (touchSize.Height > bignessLimit2 && area > allBigArea))
				{
					eraserInfo.Width *= 3;
					eraserInfo.Height *= 3;
				}
				else if (touchSize.Width > bignessLimit || (touchSize.Height > bignessLimit && area > widthBigArea))
				{
					eraserInfo.Width *= 1.5;
					eraserInfo.Height *= 1.5;
				}

				return eraserInfo;
			}
			return null;
		}

		/// <summary>
		/// 电容屏的点触面积
		/// </summary>
		/// <param name="area"></param>
		/// <param name="touchSize"></param>
		/// <param name="leftPoint"></param>
		/// <returns></returns>
		private static EraserInfo CheckCapacitiveSize(double area, Size touchSize, double leftPoint)
		{
			bool IsEraser = false;
			float defaultArea = 7e7f;
			float widthBigArea = 9e7f;
			float allBigArea = 2e8f;
			int bignessLimit = 200;
			int bignessLimit2 = 270;
			// Capacitive contacts use much larger area thresholds and have no debugger branch; the
			// size tiers match the Normal check.
			if (area > defaultArea)
			{
				IsEraser = true;
			}

			if (IsEraser)
			{
				EraserInfo eraserInfo = new EraserInfo();
				eraserInfo.Width = 50;
				eraserInfo.Height = 85;
				if (touchSize.Width > bignessLimit2 || (touchSize.Height > bignessLimit2 && area > allBigArea))
				{
					eraserInfo.Width *= 3;
					eraserInfo.Height *= 3;
				}
				else if (touchSize.Width > bignessLimit || (touchSize.Height > bignessLimit && area > widthBigArea))
				{
					eraserInfo.Width *= 1.5;
					eraserInfo.Height *= 1.5;
				}
				return eraserInfo;
			}
			return null;
		}
	}
}
