/*
 * Dissolve transition effect for pixel shaders. It loads a compiled shader from an assembly
 * resource, feeds a noise image to sampler register 2, and inherits the random seed constant in
 * register 1 from its base. DeepCopy returns the same instance, so all copies share one effect
 * object.
 */
using Microsoft.Expression.Media.Effects;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace TalmeRen.Animation.ShaderEffect
{
    /// <summary>
    /// 溶解
    /// </summary>
    public class DisolveTransitionEffect : RandomizedTransitionEffect
    {
        /// <summary>
        /// Registers NoiseImage as a shader sampler in register 2, using bilinear sampling.
        /// </summary>
        protected static readonly DependencyProperty NoiseImageProperty = RegisterPixelShaderSamplerProperty("NoiseImage", typeof(DisolveTransitionEffect), 2, SamplingMode.Bilinear);

        protected Brush NoiseImage
        {
            get { return (Brush)this.GetValue(NoiseImageProperty); }
            set { this.SetValue(NoiseImageProperty, value); }
        }

        public DisolveTransitionEffect() : base()
        {
            PixelShader pixelShader = new PixelShader();

            pixelShader.UriSource = new Uri(@"pack://application:,,,/TalmeRen.Animation;component/ShaderEffect/ShaderSource/DisolveTransitionEffect.ps");

            this.PixelShader = pixelShader;

            // The noise texture is loaded from an assembly resource, so the image must be built
            // into TalmeRen.Animation.
            Uri imageSource = new Uri(@"pack://application:,,,/TalmeRen.Animation;component/ShaderEffect/images/noise.png");
            this.NoiseImage = new ImageBrush(new BitmapImage(imageSource));
            
            // Pushes the noise brush to the shader right away, so the sampler holds the texture
            // from construction on.
            UpdateShaderValue(NoiseImageProperty);
        }
        protected override TransitionEffect DeepCopy()
        {
            return this;
        }
    }
}
