/*
 * Abstract base for an animation's on-canvas mirror: redraw everything, redraw only the curve, and
 * release held references.
 */
using TalmeRen.Animation.Enumerates;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.Animation.AnimationMirrors
{
    /// <summary>
    /// 动画虚拟镜像接口。
    /// </summary>
    public abstract class AnimationMirror : Control
    {
        public abstract void ReDraw();

        public abstract void DrawCurveLine();

        public abstract void Release();
    }
}
