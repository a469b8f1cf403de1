/*
 * Base for transition shaders that need a seed. RandomSeed is a double dependency property tied to
 * pixel shader constant register 1.
 */
using System.Windows;
using System.Windows.Media.Effects;
using Microsoft.Expression.Media.Effects;

namespace TalmeRen.Animation.ShaderEffect
{
    public abstract class RandomizedTransitionEffect : TransitionEffect
    {
        /// <summary>
        /// Each change calls PixelShaderConstantCallback(1), which updates shader constant register
        /// 1.
        /// </summary>
        public static readonly DependencyProperty RandomSeedProperty =
            DependencyProperty.Register("RandomSeed",
                typeof(double), typeof(RandomizedTransitionEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(1)));
        public double RandomSeed
        {
            get { return (double)GetValue(RandomSeedProperty); }
            set { SetValue(RandomSeedProperty, value); }
        }
        internal RandomizedTransitionEffect()
        {
            // Pushes the default 0.0 at construction, so the shader has a seed before any value is
            // set.
            UpdateShaderValue(RandomSeedProperty);
        }
    }
}
