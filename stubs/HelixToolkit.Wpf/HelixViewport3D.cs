// Stand-in for HelixToolkit.Wpf's HelixViewport3D and its camera controller (not served by any registry
// here). A 3-D viewport is a renderer: this is a plain stand-in, a WPF Viewport3D that shows the visuals
// and camera it is given; the mouse and touch camera handling (rotate, zoom, spin, inertia, view cube,
// coordinate system) is not rebuilt, and its settings are only kept.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public class HelixViewport3D : ContentControl
    {
        private readonly Viewport3D viewport = new Viewport3D();

        public HelixViewport3D()
        {
            Content = viewport;
            CameraController = new CameraController();
        }

        public event RoutedEventHandler CameraChanged;

        public Visual3DCollection Children
        {
            get { return viewport.Children; }
        }

        public ProjectionCamera Camera
        {
            get { return viewport.Camera as ProjectionCamera; }
            set
            {
                viewport.Camera = value;
                CameraChanged?.Invoke(this, new RoutedEventArgs());
            }
        }

        public CameraController CameraController { get; private set; }

        public double RotationSensitivity { get; set; }

        public bool InfiniteSpin { get; set; }

        public bool ZoomExtentsWhenLoaded { get; set; }

        public bool IsInertiaEnabled { get; set; }

        public bool ShowCoordinateSystem { get; set; }

        public HorizontalAlignment CoordinateSystemHorizontalPosition { get; set; }

        public VerticalAlignment CoordinateSystemVerticalPosition { get; set; }

        public bool IsMoveEnabled { get; set; }

        public bool ZoomAroundMouseDownPoint { get; set; }

        public bool RotateAroundMouseDownPoint { get; set; }

        public bool ShowViewCube { get; set; }

        public CameraRotationMode CameraRotationMode { get; set; }

        public bool IsRotationEnabled { get; set; }

        public bool IsZoomEnabled { get; set; }
    }

    /// <summary>
    /// The spin and zoom settings only; no camera moves, so every zoom step is allowed.
    /// </summary>
    public class CameraController
    {
        public bool ManualInfiniteSpin { get; set; }

        public double ManualSpinSpeed { get; set; }

        public bool IsForbidRotate { get; set; }

        public void StartSpin(Vector speed, Point position, Point3D aroundPoint)
        {
        }

        public void AddZoom(double delta)
        {
        }

        public bool IsAllowZoom(double delta)
        {
            return true;
        }
    }

    public enum CameraRotationMode
    {
        Turntable,
    }
}
