/*
 * Does the same effect building as the plain drop-shadow converter, but only for maskable elements
 * and only while a third flag is off. Convert needs the enable flag, an SWMaskableElement and a
 * false select flag before it creates a DropShadowEffect. BindingEffectProperty then links that
 * effect two-way to five shadow properties of the element. A new effect is built on each
 * evaluation, and ConvertBack always throws NotSupportedException.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Effects;

namespace BribeRex.Converters.Effect
{
    public class MaskableItemDropShadowEffectCvter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DropShadowEffect dropShadowEffect = null;
            // values[2] is read only after the first two checks pass, so any binding that can turn
            // the shadow on must supply three values.
            if (values != null && values[0].ToBool() && values[1] != null)
            {
                SWMaskableElement swMaskableElement = values[1] as SWMaskableElement;
                bool isSelect = values[2].ToBool();
                // A second value of any other type, or a true select flag, leaves the result null,
                // so no shadow is drawn.
                if (null != swMaskableElement && false == isSelect)
                {
                    dropShadowEffect = new DropShadowEffect();
                    BindingEffectProperty(dropShadowEffect, swMaskableElement);
                }
            }
            return dropShadowEffect;
        }

        /// <summary>
        /// The parameter type is SWElement, but the property paths are resolved by name at runtime,
        /// so a misspelled path is not caught by the compiler and leaves that effect property
        /// unbound.
        /// </summary>
        private void BindingEffectProperty(DropShadowEffect dropShadowEffect, SWElement swElement)
        {
            Binding binding = new Binding();
            binding.Path = new PropertyPath(("IntShadowBlurRadius"));
            binding.Mode = BindingMode.TwoWay;
            binding.Source = swElement;
            BindingOperations.SetBinding(dropShadowEffect, DropShadowEffect.BlurRadiusProperty, binding);

            Binding binding2 = new Binding();
            binding2.Path = new PropertyPath(("IntShadowDirection"));
            binding2.Mode = BindingMode.TwoWay;
            binding2.Source = swElement;
            BindingOperations.SetBinding(dropShadowEffect, DropShadowEffect.DirectionProperty, binding2);

            Binding binding3 = new Binding();
            binding3.Path = new PropertyPath(("DblShadowOpacity"));
            binding3.Mode = BindingMode.TwoWay;
            binding3.Source = swElement;
            BindingOperations.SetBinding(dropShadowEffect, DropShadowEffect.OpacityProperty, binding3);

            Binding binding4 = new Binding();
            binding4.Path = new PropertyPath(("StrShadowColor"));
            binding4.Mode = BindingMode.TwoWay;
            binding4.Source = swElement;
            BindingOperations.SetBinding(dropShadowEffect, DropShadowEffect.ColorProperty, binding4);

            Binding binding5 = new Binding();
            binding5.Path = new PropertyPath(("IntShadowDepth"));
            binding5.Mode = BindingMode.TwoWay;
            binding5.Source = swElement;
            BindingOperations.SetBinding(dropShadowEffect, DropShadowEffect.ShadowDepthProperty, binding5);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
