using Microsoft.Expression.Media.Effects;
using System;
using System.Windows;
using System.Windows.Media.Effects;

namespace TalmeRen.Animation.ShaderEffect
{
    /// <summary>
    /// 擦除
    /// </summary>
    public class CircleStretchTransitionEffect : TransitionEffect
    {
        public CircleStretchTransitionEffect() : base()
        {
            PixelShader pixelShader = new PixelShader();

            // The compiled shader is loaded from a resource in the TalmeRen.Animation assembly.
            // The .ps file must be built into that assembly, or loading fails.
            pixelShader.UriSource = new Uri(@"pack://application:,,,/TalmeRen.Animation;component/ShaderEffect/ShaderSource/circlestretchtransitioneffect.ps");

            this.PixelShader = pixelShader;
        }
        /// <summary>
        /// Returns the same instance, so every copy shares this effect and its values.
        /// </summary>
        protected override TransitionEffect DeepCopy()
        {
            return this;
        }
    }
}
