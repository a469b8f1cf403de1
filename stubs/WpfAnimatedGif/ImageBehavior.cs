// Stand-in for WpfAnimatedGif's ImageBehavior (not served by any registry here): the AnimatedSource
// attached property decodes the GIF that the source was loaded from, composes its frames at their offsets
// and plays them on the Image, forever, with each frame's own delay.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty =
            DependencyProperty.RegisterAttached("AnimatedSource", typeof(ImageSource), typeof(ImageBehavior),
                new PropertyMetadata(null, OnAnimatedSourceChanged));

        public static ImageSource GetAnimatedSource(Image image)
        {
            return (ImageSource)image.GetValue(AnimatedSourceProperty);
        }

        public static void SetAnimatedSource(Image image, ImageSource value)
        {
            image.SetValue(AnimatedSourceProperty, value);
        }

        private static void OnAnimatedSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var image = d as Image;
            if (image == null)
            {
                return;
            }
            image.BeginAnimation(Image.SourceProperty, null);
            image.Source = e.NewValue as ImageSource;
            var bitmap = e.NewValue as BitmapImage;
            // Only a BitmapImage with a UriSource is animated here; WpfAnimatedGif also reads the
            // GIF from a BitmapImage's StreamSource.
            if (bitmap?.UriSource == null)
            {
                return;
            }
            var decoder = new GifBitmapDecoder(bitmap.UriSource, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            if (decoder.Frames.Count < 2)
            {
                return;
            }
            image.BeginAnimation(Image.SourceProperty, CreateAnimation(decoder));
        }

        private static ObjectAnimationUsingKeyFrames CreateAnimation(GifBitmapDecoder decoder)
        {
            // This stub always loops forever, whereas WpfAnimatedGif by default uses the repeat
            // count stored in the GIF.
            var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            int width = decoder.Frames[0].PixelWidth;
            int height = decoder.Frames[0].PixelHeight;
            ushort screenWidth = GetMetadata<ushort>(decoder.Metadata, "/logscrdesc/Width");
            ushort screenHeight = GetMetadata<ushort>(decoder.Metadata, "/logscrdesc/Height");
            if (screenWidth > 0 && screenHeight > 0)
            {
                width = screenWidth;
                height = screenHeight;
            }
            TimeSpan time = TimeSpan.Zero;
            // After disposal 2 the next frame starts from an empty canvas, and after disposal 3
            // the frame is kept; WpfAnimatedGif instead clears only the frame's rectangle for 2
            // and restores the prior image for 3.
            BitmapSource previous = null;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                var metadata = frame.Metadata as BitmapMetadata;
                double left = GetMetadata<ushort>(metadata, "/imgdesc/Left");
                double top = GetMetadata<ushort>(metadata, "/imgdesc/Top");
                // The delay is stored in hundredths of a second; 0 plays as 100 ms, as browsers do.
                ushort delay = GetMetadata<ushort>(metadata, "/grctlext/Delay");
                byte disposal = GetMetadata<byte>(metadata, "/grctlext/Disposal");

                var visual = new DrawingVisual();
                using (var context = visual.RenderOpen())
                {
                    if (previous != null)
                    {
                        context.DrawImage(previous, new Rect(0, 0, width, height));
                    }
                    context.DrawImage(frame, new Rect(left, top, frame.PixelWidth, frame.PixelHeight));
                }
                var composed = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                composed.Render(visual);
                composed.Freeze();
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(composed, KeyTime.FromTimeSpan(time)));
                time += TimeSpan.FromMilliseconds(delay > 0 ? delay * 10 : 100);
                // Disposal 2 clears the frame's area before the next one; the others keep it.
                previous = disposal == 2 ? null : composed;
            }
            animation.Duration = time;
            return animation;
        }

        private static T GetMetadata<T>(BitmapMetadata metadata, string query)
        {
            try
            {
                if (metadata != null && metadata.ContainsQuery(query) && metadata.GetQuery(query) is T value)
                {
                    return value;
                }
            }
            catch (NotSupportedException)
            {
            }
            return default(T);
        }
    }
}
