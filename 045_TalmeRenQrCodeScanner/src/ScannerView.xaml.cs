/*
 * On each timer tick, captures the screen area under the QrCodeImage element and tries to decode a
 * QR code from it. StartScanning creates the DispatcherTimer that drives ScanQrCode. A decoded
 * http or https address plays a sound, is handed to GotResultCallback and stops the timer.
 * StopScanning and the back button both drop the timer, and the button then calls
 * ExitScanCallback.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace TalmeRen.QrCodeScanner;

/// <summary>
///     ScannerView.xaml 的交互逻辑
/// </summary>
public partial class ScannerView : UserControl
{
    private DispatcherTimer? timer;

    public ScannerView()
    {
        InitializeComponent();
    }

    public Action? ExitScanCallback { get; set; }

    public Action<string>? GotResultCallback { get; set; }

    private void ScanQrCode(object sender, EventArgs e)
    {
        var sourcePoint = new Point();
        var QrCodeImageWidth = QrCodeImage.Width;
        var QrCodeImageHeight = QrCodeImage.Height;
        // WPF's PointToScreen returns device pixels, but Width and Height are in
        // device-independent units, so the capture size is scaled by the DPI ratio below.
        System.Windows.Point QrCodeImagepoint = QrCodeImage.PointToScreen(new System.Windows.Point(0, 0));

        _ = GetScreenScaleRatio();
        var relSize = new Getrelsize();
        Size screensize = relSize.Getsize();

        //缩放比
        var ratio = GetScreenScaleRatio();
        // Example: at 144 DPI the ratio is 1.5, so a 200×200 element captures a 300×300-pixel
        // bitmap.
        using var getscreenimg =
            new Bitmap((int)(QrCodeImageWidth * ratio), (int)(QrCodeImageHeight * ratio)); //实际抓到的画面
        using Graphics mygraphics = Graphics.FromImage(getscreenimg);
        sourcePoint.X = (int)QrCodeImagepoint.X;
        sourcePoint.Y = (int)QrCodeImagepoint.Y;

        try
        {
            mygraphics.CopyFromScreen(sourcePoint, new Point(0, 0), new Size(
                (int)(QrCodeImageWidth * ratio), (int)(QrCodeImage.Height * ratio)));
        }
        catch (Exception)
        {
            // A failed screen copy only skips this tick, and the timer tries again on the next
            // one.
            return;
        }

        string result = QrCodeReader.Read(getscreenimg);

        if (string.IsNullOrEmpty(result)) return;
        // Only text accepted as a web address ends the scan; any other decoded text is ignored and
        // scanning continues.
        if (!isValidateNetAdress(result)) return;
        var hwq = new HWQPlayer();
        hwq.PlayWav(new StreamReader(AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Media\\5383.wav")
            .BaseStream);

        // GotResultCallback must be set before scanning starts, because it is invoked without a
        // null check. The timer may already be null here if the callback called StopScanning.
        GotResultCallback!(result);
        timer?.Stop();
    }

    public static double GetScreenScaleRatio()
    {
        using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
        {
            return g.DpiX / 96f; // 96是标准DPI，返回1表示无缩放
        }
    }

    private class Getrelsize
    {
        private const int DESKTOPVERTRES = 117;
        private const int DESKTOPHORZRES = 118;

        //下面的是使用Api取得信息的代码
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr ptr);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(
            IntPtr hdc, // handle to DC
            int nIndex // index of capability
        );

        [DllImport("user32.dll")]
        private static extern IntPtr ReleaseDC(
            IntPtr hWnd, // handle to window
            IntPtr hDc // handle to DC
        );

        //用来取得真实的物理分辨率
        public Size Getsize()
        {
            // Handle zero gives the whole screen's device context. DESKTOPHORZRES and
            // DESKTOPVERTRES return physical pixels, and the context is released right after.
            IntPtr vhdc = GetDC(new IntPtr(0));
            var size = new Size
            {
                Width = GetDeviceCaps(vhdc, DESKTOPHORZRES),
                Height = GetDeviceCaps(vhdc, DESKTOPVERTRES)
            };
            ReleaseDC(IntPtr.Zero, vhdc);
            return size;
        }

        public double Getw()
        {
            IntPtr vhdc = GetDC(new IntPtr(0));
            Size mysize = new Size();
            mysize.Width = GetDeviceCaps(vhdc, DESKTOPHORZRES);
            mysize.Height = GetDeviceCaps(vhdc, DESKTOPVERTRES);
            ReleaseDC(IntPtr.Zero, vhdc);

            return mysize.Width;
        }
    }

    private bool isValidateNetAdress(string netAdress)
    {
        var pattern = @"^([hH][tT]{2}[pP]:\/\/|[hH][tT]{2}[pP][sS]:\/\/)(([A-Za-z0-9-~]+)\.)+([A-Za-z0-9-~\/])+$";
        return Regex.IsMatch(netAdress, pattern);
    }

    public void StartScanning(int period)
    {
        // The period is in milliseconds, so 200 gives a scan every 200 ms.
        timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(period) };
        timer.Tick += ScanQrCode;
        timer.Start();
    }

    public void StopScanning()
    {
        // Calling this with no active timer does nothing.
        if (timer == null) return;
        timer.Stop();
        timer = null;
        GC.Collect();
    }

    //返回
    private void Button_Click(object sender, RoutedEventArgs e)
    {
        // Same teardown as StopScanning, done before ExitScanCallback runs.
        if (timer != null)
        {
            timer.Stop();
            timer = null;
            GC.Collect();
        }

        ExitScanCallback?.Invoke();
    }
}
