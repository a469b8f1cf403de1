/*
 * Passes the chosen pen colour through ColorHelper.GetOpacityColor with 0.7 before storing it in
 * the drawing attributes.
 */
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows;
using TalmeRen.Utilities;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 荧光笔渲染器
    /// </summary>
    public class HighlightPenRenderer : PenRendererBase
    {
        public override void SetPenColor(Color color)
        {
            DrawingAttributes.Color = ColorHelper.GetOpacityColor(color, 0.7);
        }
    }
}
