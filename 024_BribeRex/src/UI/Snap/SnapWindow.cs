using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using TalmeRen.Utilities;
using Drawing = System.Drawing;

namespace TalmeRen.Snap
{
    /// <summary>
    /// 截图完成，参数为截图文件的路径
    /// </summary>
    public delegate void GetImagePath(string path);

    /// <summary>
    /// 截屏窗口：截全屏、当前窗口、矩形区域或任意形状区域，存为 PNG 后发出 GetImageEvent 并关闭
    /// </summary>
    public class SnapWindow : Window
    {
        /// <summary>
        /// Fills the rectangle in screen pixels and returns false when the handle cannot be read.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out NativeRect rect);

        /// <summary>
        /// The field order and the 32-bit ints must match the native RECT layout: left, top, right,
        /// bottom.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect
        {
            public int Left, Top, Right, Bottom;
        }

        /// <summary>
        /// 截图完成
        /// </summary>
        public event GetImagePath GetImageEvent;

        /// <summary>
        /// A frozen capture of the whole virtual screen in pixels. Its origin is _screenBounds.X/Y,
        /// which is negative when a monitor sits left of or above the primary one.
        /// </summary>
        private BitmapSource _screen;
        private Drawing.Rectangle _screenBounds;
        private readonly Canvas _canvas = new Canvas { Background = Brushes.Transparent, Cursor = Cursors.Cross };
        private readonly System.Windows.Shapes.Path _selection = new System.Windows.Shapes.Path { Stroke = Brushes.DeepSkyBlue, StrokeThickness = 2, Fill = new SolidColorBrush(Color.FromArgb(0x33, 0x00, 0xBF, 0xFF)) };
        /// <summary>
        /// Null while no press is in progress, so MouseMove draws nothing until a left button
        /// press.
        /// </summary>
        private Point? _startPoint;
        private PolyLineSegment _lasso;
        private bool _isLasso;

        public SnapWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            _canvas.Children.Add(_selection);
            Content = _canvas;
            _canvas.MouseLeftButtonDown += Canvas_MouseLeftButtonDown;
            _canvas.MouseMove += Canvas_MouseMove;
            _canvas.MouseLeftButtonUp += Canvas_MouseLeftButtonUp;
            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            };
        }

        /// <summary>
        /// 截全屏
        /// </summary>
        public void capture_All()
        {
            CaptureScreen();
            Finish(_screen);
        }

        /// <summary>
        /// 截当前的前台窗口
        /// </summary>
        public void capture_WinTitle()
        {
            CaptureScreen();
            // If the foreground window's rectangle cannot be read, or lies wholly off the screens,
            // the full capture is used instead.
            if (GetWindowRect(Win32APIHelper.GetForegroundWindow(), out NativeRect rect))
            {
                var window = Drawing.Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
                window.Intersect(_screenBounds);
                if (window.Width > 0 && window.Height > 0)
                {
                    // Shifts screen coordinates to bitmap coordinates. With the virtual screen
                    // starting at X=-1920, a window at X=-1800 is cropped from column 120.
                    Finish(new CroppedBitmap(_screen, new Int32Rect(window.X - _screenBounds.X, window.Y - _screenBounds.Y, window.Width, window.Height)));
                    return;
                }
            }
            Finish(_screen);
        }

        /// <summary>
        /// 拖出矩形区域截图
        /// </summary>
        public void capture_Rectangle()
        {
            _isLasso = false;
            ShowOverScreen();
        }

        /// <summary>
        /// 画出任意形状的区域截图（区域外透明）
        /// </summary>
        public void capture_Custom()
        {
            _isLasso = true;
            ShowOverScreen();
        }

        private void CaptureScreen()
        {
            _screenBounds = System.Windows.Forms.SystemInformation.VirtualScreen;
            using (var bitmap = new Drawing.Bitmap(_screenBounds.Width, _screenBounds.Height))
            {
                using (var graphics = Drawing.Graphics.FromImage(bitmap))
                {
                    // Copies from the virtual-screen origin to bitmap (0,0), so pixel (0,0) is the
                    // top-left corner of the leftmost, topmost monitor.
                    graphics.CopyFromScreen(_screenBounds.X, _screenBounds.Y, 0, 0, _screenBounds.Size);
                }
                // GetHbitmap creates a GDI handle that garbage collection does not release; the
                // finally deletes it even when the conversion throws.
                IntPtr hBitmap = bitmap.GetHbitmap();
                try
                {
                    _screen = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    // Freezing makes the capture read-only, so the background brush and every crop
                    // can share it.
                    _screen.Freeze();
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 以截下的屏幕为背景铺满所有屏幕，等待选取
        /// </summary>
        private void ShowOverScreen()
        {
            CaptureScreen();
            // The window spans all monitors in device-independent units, while the capture is in
            // pixels; on a scaled display the two sizes differ.
            Left = SystemParameters.VirtualScreenLeft;
            Top = SystemParameters.VirtualScreenTop;
            Width = SystemParameters.VirtualScreenWidth;
            Height = SystemParameters.VirtualScreenHeight;
            Background = new ImageBrush(_screen);
            Visibility = Visibility.Visible;
            Show();
            Activate();
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(_canvas);
            // A new segment for each press, so a new lasso never extends the last one.
            _lasso = new PolyLineSegment();
            // Capture keeps MouseMove and the button-up event on the canvas even when the pointer
            // leaves it.
            _canvas.CaptureMouse();
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (_startPoint == null)
            {
                return;
            }
            Point point = e.GetPosition(_canvas);
            if (_isLasso)
            {
                _lasso.Points.Add(point);
                // The figure is closed, so the lasso always ends with a straight line back to the
                // start point.
                _selection.Data = new PathGeometry(new[] { new PathFigure(_startPoint.Value, new[] { _lasso.Clone() }, true) });
            }
            else
            {
                // Rect(Point, Point) normalizes the corners, so dragging up or left still gives a
                // positive size.
                _selection.Data = new RectangleGeometry(new Rect(_startPoint.Value, point));
            }
        }

        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _canvas.ReleaseMouseCapture();
            Geometry area = _selection.Data;
            // Cleared before either exit, so later moves draw nothing until the next press.
            _startPoint = null;
            // A click, or a drag under 2 units in either direction, discards the shape and keeps
            // the window open for another try.
            if (area == null || area.Bounds.Width < 2 || area.Bounds.Height < 2)
            {
                _selection.Data = null;
                return;
            }
            // The window is laid out in device-independent units and the screenshot in pixels.
            double scaleX = _screen.PixelWidth / ActualWidth;
            double scaleY = _screen.PixelHeight / ActualHeight;
            Rect bounds = area.Bounds;
            // At 150% scaling, scaleX is 1.5, so a selection at X=100 with width 200 becomes pixel
            // X=150 with width 300. The casts truncate any fraction.
            var pixels = new Int32Rect((int)(bounds.X * scaleX), (int)(bounds.Y * scaleY), (int)(bounds.Width * scaleX), (int)(bounds.Height * scaleY));
            BitmapSource image = new CroppedBitmap(_screen, pixels);
            if (_isLasso)
            {
                // The outline is scaled to pixels and shifted so the crop's top-left is the
                // origin, which is where the cropped image is drawn.
                Geometry mask = area.Clone();
                mask.Transform = new MatrixTransform(scaleX, 0, 0, scaleY, -pixels.X, -pixels.Y);
                var visual = new DrawingVisual();
                using (var context = visual.RenderOpen())
                {
                    context.PushClip(mask);
                    context.DrawImage(image, new Rect(0, 0, pixels.Width, pixels.Height));
                    context.Pop();
                }
                // At 96 DPI one unit is one pixel. Pixels outside the clip are never drawn and
                // stay transparent.
                var masked = new RenderTargetBitmap(pixels.Width, pixels.Height, 96, 96, PixelFormats.Pbgra32);
                masked.Render(visual);
                image = masked;
            }
            Finish(image);
        }

        /// <summary>
        /// 保存截图，发出 GetImageEvent 并关闭窗口
        /// </summary>
        private void Finish(BitmapSource image)
        {
            string folder = TalmeRen.Entity.GlobalVariables.SWAppPath.TempFilesPath;
            Directory.CreateDirectory(folder);
            string path = System.IO.Path.Combine(folder, Guid.NewGuid() + ".png");
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(stream);
            }
            // The window is closed before the event is raised, so handlers run after it has
            // closed.
            Close();
            GetImageEvent?.Invoke(path);
        }
    }
}
