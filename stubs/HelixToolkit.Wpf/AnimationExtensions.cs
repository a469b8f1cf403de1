// Stand-in for HelixToolkit.Wpf's camera animation extension (not served by any registry here). Animating
// the camera is the renderer's work: the camera takes the new view at once, and ChangedCompleted is called
// afterwards from the dispatcher, as when an animation ends.
using System;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

namespace HelixToolkit.Wpf
{
    public static class AnimationExtensions
    {
        public static Action ChangedCompleted { get; set; }

        public static void ChangedAnimation(this ProjectionCamera camera, Point3D position, Vector3D lookDirection, Vector3D upDirection, double animationTime)
        {
            camera.Position = position;
            camera.LookDirection = lookDirection;
            camera.UpDirection = upDirection;
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => ChangedCompleted?.Invoke()));
        }
    }
}
