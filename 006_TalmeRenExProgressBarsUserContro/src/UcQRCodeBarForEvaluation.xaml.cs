/*
 * Shows an upload overlay centred over a toolbar rectangle given at construction. Once loaded it
 * shows the uploading panel. Set then swaps in the jumping animation, or hides the overlay and
 * raises Stop on completion, or replaces the uploading panel with the error panel on failure. The
 * cancel button raises Cancel, and the other button hides the overlay and raises Stop, so the host
 * learns the outcome only through these two events.
 */
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Enumerates;

namespace TalmeRen.ExProgressBars.UserControls
{
    public partial class UcQRCodeBarForEvaluation : AnimationBase
    {
        private Rect r_owner;

        private Rect r_toolbar;

        public UcQRCodeBarForEvaluation()
        {
            InitializeComponent();
            this.Loaded += UcQRCodeBarForEvaluation_Loaded;
        }

        /// <summary>
        /// Stores the toolbar rectangle used for centring; the parameterless constructor leaves it
        /// at its default, a zero-sized rectangle at the origin.
        /// </summary>
        public UcQRCodeBarForEvaluation(Rect r_owner, Rect r_toolbar)
        {
            InitializeComponent();
            this.Loaded += UcQRCodeBarForEvaluation_Loaded;
            this.r_toolbar = r_toolbar;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            Size newSize = sizeInfo.NewSize;

            // Centres plRoot inside r_toolbar. For example, with a toolbar Left of 100 and Width
            // of 600 and a plRoot Width of 200, left = 100 + (600 - 200) * 0.5 = 300. The top
            // position follows the same rule using heights.
            double left = r_toolbar.Left + (r_toolbar.Width - plRoot.Width) * 0.5;
            double top = r_toolbar.Top + (r_toolbar.Height - plRoot.Height) * 0.5;

            Canvas.SetLeft(this.plRoot, left);
            Canvas.SetTop(this.plRoot, top);
        }

        private void UcQRCodeBarForEvaluation_Loaded(object sender, RoutedEventArgs e)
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
            // A fresh animation instance replaces whatever the container held.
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
