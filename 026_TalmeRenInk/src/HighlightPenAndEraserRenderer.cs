/*
 * Highlighter renderer that stores each chosen color after passing it with 0.7 through
 * ColorHelper.GetOpacityColor, rather than using the color as given.
 */
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;

namespace TalmeRen.Ink
{
	/// <summary>
	/// 荧光笔
	/// </summary>
	public class HighlightPenAndEraserRenderer : PenAndEraserRenderer
	{
		/// <summary>
		/// 设置笔刷颜色
		/// </summary>
		/// <param name="color"></param>
		public override void SetPenColor(Color color)
		{
			DrawingAttributes.Color = TalmeRen.Utilities.ColorHelper.GetOpacityColor(color, 0.7);
		}
	}
}
