// Plain stand-in for the Flash player window: the Flash player is a renderer that is not rebuilt here. The
// window names the movie it was given; its window tool really draws on an ink layer over the movie (pencil
// mode) and lets the ink be selected (select mode), as the designer's toolbar asks.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace TalmeRen.FlashPlayer
{
    /// <summary>
    /// Flash 播放窗口
    /// </summary>
    public class WinFlashPlayer : Window
    {
        /// <summary>
        /// 当前打开的播放窗口的数据；没有打开的窗口时为 null
        /// </summary>
        public static FlashPlayerViewModel FlashPlayerViewModelData { get; private set; }

        public WinFlashPlayer(string strPath)
        {
            Title = Path.GetFileName(strPath);
            Width = 1024;
            Height = 768;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InkCanvas inkCanvas = new InkCanvas { Background = Brushes.Transparent, EditingMode = InkCanvasEditingMode.None };
            Grid root = new Grid { Background = Brushes.Black };
            root.Children.Add(new TextBlock
            {
                Text = strPath,
                Foreground = Brushes.White,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            });
            root.Children.Add(inkCanvas);
            Content = root;
            FlashPlayerViewModelData = new FlashPlayerViewModel(new WindowsTool(inkCanvas));
            Closed += (s, e) =>
            {
                if (FlashPlayerViewModelData?.WondowsTool.InkCanvas == inkCanvas)
                {
                    FlashPlayerViewModelData = null;
                }
            };
        }
    }

    /// <summary>
    /// 播放窗口的数据
    /// </summary>
    public class FlashPlayerViewModel
    {
        public FlashPlayerViewModel(WindowsTool windowsTool)
        {
            WondowsTool = windowsTool;
        }

        /// <summary>
        /// 播放窗口上的画笔工具
        /// </summary>
        public WindowsTool WondowsTool { get; }
    }

    /// <summary>
    /// 播放窗口上的画笔工具：在影片上方的墨迹层上书写或选择
    /// </summary>
    public class WindowsTool
    {
        public WindowsTool(InkCanvas inkCanvas)
        {
            InkCanvas = inkCanvas;
        }

        internal InkCanvas InkCanvas { get; }

        /// <summary>
        /// 选择模式
        /// </summary>
        public void SelectMode()
        {
            InkCanvas.EditingMode = InkCanvasEditingMode.Select;
        }

        /// <summary>
        /// 画笔模式
        /// </summary>
        public void PencilMode(double penSize, Color penColor)
        {
            InkCanvas.DefaultDrawingAttributes = new DrawingAttributes { Width = penSize, Height = penSize, Color = penColor };
            InkCanvas.EditingMode = InkCanvasEditingMode.Ink;
        }
    }
}
