// Stand-in for the Blend SDK's Microsoft.Expression.Interactivity.Core.ExtendedVisualStateManager (not
// served by any registry here): a VisualStateManager that, when the transition into a state carries a
// TransitionEffect, shows the element through that effect for the transition's GeneratedDuration: the
// element as it was before the change is the effect's OldImage and Progress runs from 0 to 1.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Expression.Media.Effects;

namespace Microsoft.Expression.Interactivity.Core
{
    public class ExtendedVisualStateManager : VisualStateManager
    {
        public static readonly DependencyProperty TransitionEffectProperty =
            DependencyProperty.RegisterAttached("TransitionEffect", typeof(TransitionEffect), typeof(ExtendedVisualStateManager), new PropertyMetadata(null));

        public static TransitionEffect GetTransitionEffect(DependencyObject obj)
        {
            return (TransitionEffect)obj.GetValue(TransitionEffectProperty);
        }

        public static void SetTransitionEffect(DependencyObject obj, TransitionEffect value)
        {
            obj.SetValue(TransitionEffectProperty, value);
        }

        protected override bool GoToStateCore(FrameworkElement control, FrameworkElement stateGroupsRoot, string stateName, VisualStateGroup group, VisualState state, bool useTransitions)
        {
            VisualTransition transition = useTransitions && group != null && state != group.CurrentState ? FindTransition(group, state) : null;
            TransitionEffect effect = transition == null ? null : GetTransitionEffect(transition);
            FrameworkElement element = stateGroupsRoot ?? control;
            if (effect == null || element == null || !transition.GeneratedDuration.HasTimeSpan)
                return base.GoToStateCore(control, stateGroupsRoot, stateName, group, state, useTransitions);

            effect = effect.CopyForTransition();
            effect.OldImage = Snapshot(element);
            bool changed = base.GoToStateCore(control, stateGroupsRoot, stateName, group, state, useTransitions);

            System.Windows.Media.Effects.Effect previous = element.Effect;
            element.Effect = effect;
            var progress = new DoubleAnimation(0, 1, transition.GeneratedDuration);
            progress.Completed += (s, e) =>
            {
                if (element.Effect == effect)
                    element.Effect = previous;
                effect.BeginAnimation(TransitionEffect.ProgressProperty, null);
            };
            effect.BeginAnimation(TransitionEffect.ProgressProperty, progress);
            return changed;
        }

        /// <summary>The transition into the state: one from the current state first, else one from any state.</summary>
        private static VisualTransition FindTransition(VisualStateGroup group, VisualState state)
        {
            string from = group.CurrentState?.Name;
            VisualTransition fromAny = null;
            foreach (VisualTransition transition in group.Transitions)
            {
                if (transition.To != state?.Name)
                    continue;
                if (transition.From == from && from != null)
                    return transition;
                if (transition.From == null && fromAny == null)
                    fromAny = transition;
            }
            return fromAny;
        }

        private static Brush Snapshot(FrameworkElement element)
        {
            int width = (int)System.Math.Ceiling(element.ActualWidth);
            int height = (int)System.Math.Ceiling(element.ActualHeight);
            if (width <= 0 || height <= 0)
                return null;
            // Drawn through a brush so that the element's place in its parent does not shift the image.
            var visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
                context.DrawRectangle(new VisualBrush(element), null, new Rect(0, 0, width, height));
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return new ImageBrush(bitmap);
        }
    }
}
