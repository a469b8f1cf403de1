/*
 * Defines a Button whose normal, mouse-over, pressed and disabled images are ImageSource
 * dependency properties, so bitmap sources as well as DrawingImage values can be assigned. A
 * default style keyed to this type supplies its look. When loaded, missing images are filled from
 * CurrentImage, directly or through MouseOverImage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Brasator.Controls.CustomButton
{
    public class ImageFileButton : Button
    {
        //停留图片
        public static readonly DependencyProperty CurrentImageProperty =
            DependencyProperty.Register("CurrentImage", typeof(ImageSource), typeof(ImageFileButton));

        public ImageSource CurrentImage
        {
            get { return (ImageSource)GetValue(CurrentImageProperty); }
            set { SetValue(CurrentImageProperty, value); }
        }

        //鼠标想过时图片
        public static readonly DependencyProperty MouseOverImageProperty =
            DependencyProperty.Register("MouseOverImage", typeof(ImageSource), typeof(ImageFileButton));

        public ImageSource MouseOverImage
        {
            get { return (ImageSource)GetValue(MouseOverImageProperty); }
            set { SetValue(MouseOverImageProperty, value); }
        }

        //鼠标点击时图片
        public static readonly DependencyProperty PressedImageProperty =
            DependencyProperty.Register("PressedImage", typeof(ImageSource), typeof(ImageFileButton));

        public ImageSource PressedImage
        {
            get { return (ImageSource)GetValue(PressedImageProperty); }
            set { SetValue(PressedImageProperty, value); }
        }

        //禁用时图片
        public static readonly DependencyProperty DisableImageProperty =
            DependencyProperty.Register("DisableImage", typeof(ImageSource), typeof(ImageFileButton));

        public ImageSource DisableImage
        {
            get { return (ImageSource)GetValue(DisableImageProperty); }
            set { SetValue(DisableImageProperty, value); }
        }

        static ImageFileButton()
        {
            // Makes the theme style keyed to ImageFileButton the default instead of the base
            // Button style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageFileButton), new FrameworkPropertyMetadata(typeof(ImageFileButton)));
        }

        public ImageFileButton()
        {
            Loaded += ImageButton_Loaded;
        }

        /// <summary>
        /// MouseOverImage is resolved before PressedImage because PressedImage copies it. With only
        /// CurrentImage set, all four properties end up holding that same source; with nothing set,
        /// all stay null. Nothing already set is overwritten.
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
