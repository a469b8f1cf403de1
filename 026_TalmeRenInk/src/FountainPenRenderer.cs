/*
 * Sets the ink width to the given width and the height to one fifth of the given height, giving a
 * thin flat nib.
 */
using System.Windows.Ink;
using System.Windows;
using TalmeRen.Utilities;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 钢笔渲染器
    /// </summary>
    public class FountainPenRenderer : PenRendererBase
    {
        public override void SetPenSize(Size size)
        {
            DrawingAttributes.Width = size.Width;
            DrawingAttributes.Height = size.Height / 5;
        }
    }
}
