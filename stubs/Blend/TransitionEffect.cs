// Stand-in for the Blend SDK's Microsoft.Expression.Media.Effects.TransitionEffect (not served by any
// registry here): a shader effect that blends from OldImage (sampler 1) to Input (sampler 0) as Progress
// (constant register 0) runs from 0 to 1. Subclasses set the PixelShader and say how they are copied.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Microsoft.Expression.Media.Effects
{
    public abstract class TransitionEffect : ShaderEffect
    {
        public static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof(TransitionEffect), 0, SamplingMode.NearestNeighbor);

        public static readonly DependencyProperty OldImageProperty =
            RegisterPixelShaderSamplerProperty("OldImage", typeof(TransitionEffect), 1, SamplingMode.NearestNeighbor);

        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(double), typeof(TransitionEffect),
                new PropertyMetadata(0d, PixelShaderConstantCallback(0)));

        protected TransitionEffect()
        {
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(OldImageProperty);
            UpdateShaderValue(ProgressProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public Brush OldImage
        {
            get { return (Brush)GetValue(OldImageProperty); }
            set { SetValue(OldImageProperty, value); }
        }

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        /// <summary>The copy that a transition applies; the effects here hand back themselves.</summary>
        protected abstract TransitionEffect DeepCopy();

        internal TransitionEffect CopyForTransition()
        {
            return DeepCopy();
        }
    }

    /// <summary>
    /// Stand-in for the Blend SDK's ripple transition: its ripple shader is the SDK's own compiled code and
    /// is not rebuilt here, so the element is drawn as it is while Progress runs.
    /// </summary>
    public class RippleTransitionEffect : TransitionEffect
    {
        protected override TransitionEffect DeepCopy()
        {
            return new RippleTransitionEffect { Progress = Progress };
        }
    }
}
