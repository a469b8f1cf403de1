using ScreenRecorder.ViewModels;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace ScreenRecorder.Views
{
    /// <summary>
    /// 区域录制选择框：拖动边框移动，拖动右下角改变大小；框内透明区域即录制区域
    /// </summary>
    public partial class RegionSelectorWindow : Window
    {
        private readonly RegionSelectorViewModel regionVM;

        public RegionSelectorWindow(RegionSelectorViewModel regionVM)
        {
            InitializeComponent();
            this.regionVM = regionVM;
            this.DataContext = regionVM;
            this.regionVM.PropertyChanged += RegionVM_PropertyChanged;
            this.LocationChanged += (s, e) => UpdateRegion();
            this.SizeChanged += (s, e) => UpdateRegion();
            this.Loaded += (s, e) => UpdateRegion();
            UpdateLock();
        }

        /// <summary>
        /// 选择框只创建一次：关闭时隐藏，以便再次选择区域录制时重新显示
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            this.Hide();
        }

        private void Frame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!regionVM.IsLocked && e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void RegionVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsLocked")
            {
                UpdateLock();
            }
        }

        private void UpdateLock()
        {
            this.ResizeMode = regionVM.IsLocked ? ResizeMode.NoResize : ResizeMode.CanResizeWithGrip;
        }

        //录制区域为边框以内
        private void UpdateRegion()
        {
            Thickness t = bdFrame.BorderThickness;
            regionVM.SelectedRegion = new Rect(Left + t.Left, Top + t.Top,
                Math.Max(0, ActualWidth - t.Left - t.Right), Math.Max(0, ActualHeight - t.Top - t.Bottom));
        }
    }
}
