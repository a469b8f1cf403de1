/*
 * Runs an upload-sharing overlay that behaves like UcQRCodeBarForEvaluation. On load it shows the
 * uploading panel, and Set swaps in the jumping animation, hides the overlay and raises Stop on
 * completion, or shows the error panel. Its buttons raise Cancel, or hide the overlay and raise
 * Stop. It differs only in how it positions plRoot over the toolbar rectangle.
 */
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Enumerates;

namespace TalmeRen.ExProgressBars.UserControls
{
    public partial class UcShareQRCode : AnimationBase
    {
        private Rect r_owner;

        private Rect r_toolbar;

        public UcShareQRCode()
        {
            InitializeComponent();
            this.Loaded += UcShareQRCode_Loaded;
        }

        public UcShareQRCode(Rect r_owner, Rect r_toolbar)
        {
            InitializeComponent();
            this.Loaded += UcShareQRCode_Loaded;
            // The parameterless constructor leaves r_toolbar at its default, a zero-sized
            // rectangle at the origin.
            this.r_toolbar = r_toolbar;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            Size newSize = sizeInfo.NewSize;

            // The scale maps the toolbar width onto 1920, so for any nonzero width the horizontal
            // span becomes 1920 and the height grows by the same ratio. For example, a toolbar at
            // Left 0, Top 1000 with Width 960 and Height 80, and a 400 by 300 plRoot, give iscale
            // 2. Then left = (1920 - 400) * 0.5 = 760 and top = 1000 + (160 - 300) * 0.5 = 930.
            double iscale = 1920 / r_toolbar.Width;
            double left = r_toolbar.Left + (r_toolbar.Width * iscale - plRoot.Width) * 0.5;
            double top = r_toolbar.Top + (r_toolbar.Height * iscale - plRoot.Height) * 0.5;

            Canvas.SetLeft(this.plRoot, left);
            Canvas.SetTop(this.plRoot, top);
        }

        private void UcShareQRCode_Loaded(object sender, RoutedEventArgs e)
        {
            OnSharing();
        }

        /// <summary>
        /// Hides the overlay before raising Stop, so handlers see it already hidden.
        /// </summary>
        public void OnUploadComplete()
        {
            Visibility = Visibility.Hidden;
            OnStopEventHandler();
        }

        public void OnUploadError()
        {
            this.plUploading.Visibility = Visibility.Hidden;
            this.plError.Visibility = Visibility.Visible;
        }

        public void OnSharing()
        {
            Visibility = Visibility.Visible;
            this.plUploading.Visibility = Visibility.Visible;
            this.plError.Visibility = Visibility.Hidden;
        }

        public void OnUploading()
        {
            this.Visibility = Visibility.Visible;
            this.plAnimationContainer.Content = new JumpingAnimation();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
            OnStopEventHandler();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            OnCancelEventHandler();
        }

        /// <summary>
        /// The value argument is unused, and operation types other than these three are ignored.
        /// </summary>
        public override void Set(AnimationOperaterType property, object value)
        {
            switch (property)
            {
                case AnimationOperaterType.ShareUploading:
                    OnUploading();
                    return;
                case AnimationOperaterType.UploadComplete:
                    OnUploadComplete();
                    break;
                case AnimationOperaterType.UploadError:
                    OnUploadError();
                    return;
            }
        }

        public override void Stop()
        {
            this.Visibility = Visibility.Hidden;
        }
    }
}
