/*
 * Builds a movable, resizable image from a four-layer Grid: the image, a transparent move thumb
 * stretched over it, a corner resize thumb and a delete button. Thumb drags and the button click
 * become the control's events. The control never changes its own position. A resize also sets the
 * image's Width and Height itself before reporting the change. Each drag on either thumb is
 * bracketed by ImageDragStartEvent and ImageDragEndEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Brasator.Controls.ResizableImage
{
    /// <summary>
    /// Image lying over a text box that can be moved, resized from its bottom-right corner and
    /// deleted. The owner places it by its Margin: a move reports the deltas through
    /// ImageBoundsChanged (left, top, width, height changes) and the owner shifts the margin.
    /// </summary>
    public class UcResizableImage : UserControl
    {
        /// <summary>
        /// Floor for both sides during a resize, so dragging the corner past the opposite edge
        /// leaves a 10 by 10 image rather than a zero or negative size.
        /// </summary>
        private const double MinImageSize = 10;

        private readonly Image image;
        private readonly Thumb resizeThumb;
        private readonly Button btnDelete;

        /// <summary>
        /// Tuple items are (left, top, width, height) changes: a move sends (dx, dy, 0, 0), and a
        /// resize sends (0, 0, dw, dh) with the sizes actually applied after clamping.
        /// </summary>
        public event Action<UcResizableImage, Tuple<double, double, double, double>> ImageBoundsChanged;
        public event Action<UcResizableImage> DeleteImageEvent;
        public event Action<UcResizableImage> ImageDragStartEvent;
        public event Action<UcResizableImage> ImageDragEndEvent;

        public Guid Id { get; set; }

        public string ImagePath { get; set; }

        public ImageSource ImgSource
        {
            get { return image.Source; }
            set { image.Source = value; }
        }

        /// <summary>
        /// Reads and writes the Image's own Width, which is NaN until set; the resize handler falls
        /// back to ActualWidth in that case.
        /// </summary>
        public double ImageWidth
        {
            get { return image.Width; }
            set { image.Width = value; }
        }

        public double ImageHeight
        {
            get { return image.Height; }
            set { image.Height = value; }
        }

        /// <summary>
        /// Shows or hides the resize handle and the delete button.
        /// </summary>
        public Visibility ResizeThumbVisibility
        {
            get { return resizeThumb.Visibility; }
            set
            {
                resizeThumb.Visibility = value;
                // The delete button shares the handle's visibility, so the two are always shown or
                // hidden together.
                btnDelete.Visibility = value;
            }
        }

        public UcResizableImage()
        {
            image = new Image { Stretch = Stretch.Fill };

            // A Transparent background, unlike a null one, still takes mouse hits over the whole
            // image area, so a drag anywhere on the picture moves it.
            var moveThumb = new Thumb { Cursor = System.Windows.Input.Cursors.SizeAll, Template = CreateThumbTemplate(Brushes.Transparent) };
            moveThumb.DragStarted += (s, e) => ImageDragStartEvent?.Invoke(this);
            // Passes the raw drag deltas only; the owner applies them to the margin, so the
            // control does not move by itself.
            moveThumb.DragDelta += (s, e) => ImageBoundsChanged?.Invoke(this, Tuple.Create(e.HorizontalChange, e.VerticalChange, 0d, 0d));
            moveThumb.DragCompleted += (s, e) => ImageDragEndEvent?.Invoke(this);

            resizeThumb = new Thumb
            {
                Width = 10,
                Height = 10,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Cursor = System.Windows.Input.Cursors.SizeNWSE,
                Template = CreateThumbTemplate(Brushes.DodgerBlue),
                Visibility = Visibility.Hidden
            };
            resizeThumb.DragStarted += (s, e) => ImageDragStartEvent?.Invoke(this);
            resizeThumb.DragDelta += ResizeThumb_DragDelta;
            resizeThumb.DragCompleted += (s, e) => ImageDragEndEvent?.Invoke(this);

            btnDelete = new Button
            {
                Content = "×",
                Width = 20,
                Height = 20,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Visibility = Visibility.Hidden
            };
            btnDelete.Click += (s, e) => DeleteImageEvent?.Invoke(this);

            // Grid children stack in the order they are added, so the resize thumb and delete
            // button sit above the move thumb and get their own drags and clicks.
            var grid = new Grid();
            grid.Children.Add(image);
            grid.Children.Add(moveThumb);
            grid.Children.Add(resizeThumb);
            grid.Children.Add(btnDelete);
            Content = grid;
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // An image that was never sized explicitly has NaN Width and Height, so its rendered
            // size is the starting point.
            double width = double.IsNaN(ImageWidth) ? image.ActualWidth : ImageWidth;
            double height = double.IsNaN(ImageHeight) ? image.ActualHeight : ImageHeight;
            // Example: width 100 and a drag of -95 gives Max(5, 10) = 10, so the reported width
            // change is 10 - 100 = -90, not -95.
            ImageWidth = Math.Max(width + e.HorizontalChange, MinImageSize);
            ImageHeight = Math.Max(height + e.VerticalChange, MinImageSize);
            ImageBoundsChanged?.Invoke(this, Tuple.Create(0d, 0d, ImageWidth - width, ImageHeight - height));
        }

        /// <summary>
        /// Replaces the Thumb's default look with a bare Border of the given brush, so the move
        /// thumb is invisible and the resize thumb is a plain square.
        /// </summary>
        private static ControlTemplate CreateThumbTemplate(Brush background)
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, background);
            return new ControlTemplate(typeof(Thumb)) { VisualTree = border };
        }
    }
}
