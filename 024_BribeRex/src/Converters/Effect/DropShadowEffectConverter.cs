/*
 * Builds a WPF DropShadowEffect for an element from a multi-binding. Convert checks an enable flag
 * and an SWElement, creates a new effect and passes it to BindingEffectProperty, which ties five
 * effect properties to the element through two-way bindings. Because the effect reads its values
 * through those bindings rather than holding copies, later changes on the element show up on the
 * effect, and edits to the effect flow back to the element. ConvertBack always throws, so the
 * multi-binding can only run from source to target.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Effects;

namespace BribeRex.Converters.Effect
{
    public class DropShadowEffectConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null stays the result whenever the flag is false or the second value is not an
            // SWElement, so the target then gets no effect at all.
            DropShadowEffect dropShadowEffect = null;
            // values[0] is the enable flag, read through the ToBool extension; values[1] is the
            // element that supplies the shadow settings.
            if (values != null && values[0].ToBool() && values[1] != null && values[1] is SWElement)
            {
                SWElement swElement = values[1] as SWElement;
                dropShadowEffect = new DropShadowEffect();
                // A new effect is created on every evaluation, so no effect instance is shared
                // between elements.
                BindingEffectProperty(dropShadowEffect, swElement);
            }
            return dropShadowEffect;
        }

        private void BindingEffectProperty(DropShadowEffect dropShadowEffect, SWElement swElement)
        {
            // Each binding sets the element as its explicit Source, so it does not rely on a
            // DataContext, which the effect itself does not carry.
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
