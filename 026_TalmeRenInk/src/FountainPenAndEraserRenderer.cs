/*
 * Fountain-pen renderer whose SetPenSize keeps the given width but uses a fifth of the height,
 * giving a flat nib: 10 by 10 becomes 10 by 2.
 */
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input.StylusPlugIns;

namespace TalmeRen.Ink
{
	/// <summary>
	/// 钢笔
	/// </summary>
	public class FountainPenAndEraserRenderer : PenAndEraserRenderer
	{
		/// <summary>
		/// 设置笔刷大小(宽度)
		/// </summary>
		/// <param name="size"></param>
		public override void SetPenSize(Size size)
		{
			DrawingAttributes.Width = size.Width;
			DrawingAttributes.Height = size.Height / 5;
		}
	}
}
