/*
 * Defines a Button with four DrawingImage dependency properties for its normal, mouse-over,
 * pressed and disabled looks. It also gets its own default style key, so a theme style keyed to
 * this type is applied. When the control loads, each missing image is filled from another one, so
 * setting only CurrentImage is enough.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Brasator.Controls.CustomButton
{
    public class ImageButton : Button
    {
        //停留图片
        public static readonly DependencyProperty CurrentImageProperty =
            DependencyProperty.Register("CurrentImage", typeof(DrawingImage), typeof(ImageButton));

        public DrawingImage CurrentImage
        {
            get { return (DrawingImage)GetValue(CurrentImageProperty); }
            set { SetValue(CurrentImageProperty, value); }
        }

        //鼠标想过时图片
        public static readonly DependencyProperty MouseOverImageProperty =
            DependencyProperty.Register("MouseOverImage", typeof(DrawingImage), typeof(ImageButton));

        public DrawingImage MouseOverImage
        {
            get { return (DrawingImage)GetValue(MouseOverImageProperty); }
            set { SetValue(MouseOverImageProperty, value); }
        }

        //鼠标点击时图片
        public static readonly DependencyProperty PressedImageProperty =
            DependencyProperty.Register("PressedImage", typeof(DrawingImage), typeof(ImageButton));

        public DrawingImage PressedImage
        {
            get { return (DrawingImage)GetValue(PressedImageProperty); }
            set { SetValue(PressedImageProperty, value); }
        }

        //禁用时图片
        public static readonly DependencyProperty DisableImageProperty =
            DependencyProperty.Register("DisableImage", typeof(DrawingImage), typeof(ImageButton));

        public DrawingImage DisableImage
        {
            get { return (DrawingImage)GetValue(DisableImageProperty); }
            set { SetValue(DisableImageProperty, value); }
        }

        static ImageButton()
        {
            // Without this override the control would keep the base Button's default style instead
            // of a style keyed to ImageButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public ImageButton()
        {
            Loaded += ImageButton_Loaded;
        }

        /// <summary>
        /// Order matters: MouseOverImage is filled first so PressedImage can copy it. With only
        /// CurrentImage set, all three become CurrentImage; if CurrentImage is also null, every
        /// image stays null. Only null values are replaced, and images cleared after loading are
        /// not refilled until Loaded fires again.
        /// </summary>
        public void ImageButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (MouseOverImage == null)
            {
                MouseOverImage = CurrentImage;
            }
            if (PressedImage == null)
            {
                PressedImage = MouseOverImage;
            }
            if (DisableImage == null)
            {
                DisableImage = CurrentImage;
            }
        }
    }
}
