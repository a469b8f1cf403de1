/*
 * Defines a ToggleButton with four DrawingImage dependency properties for normal, mouse-over,
 * selected and disabled looks, with no separate pressed image. A default style keyed to this type
 * supplies its look. On load, images that were not set are filled from CurrentImage, directly or
 * through MouseOverImage.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Brasator.Controls.CustomButton
{
    public class ImageToggleButton : ToggleButton
    {
        // 默认图片
        public static readonly DependencyProperty ToggleButtonCurrentImageProperty =
            DependencyProperty.Register("CurrentImage", typeof(DrawingImage), typeof(ImageToggleButton));

        /// <summary>
        /// Registered as CurrentImage without the ToggleButton prefix of the field name, as are the
        /// other three, so XAML and bindings use the short names.
        /// </summary>
        public DrawingImage CurrentImage
        {
            get { return (DrawingImage)GetValue(ToggleButtonCurrentImageProperty); }
            set { SetValue(ToggleButtonCurrentImageProperty, value); }
        }

        //鼠标滑过时图片
        public static readonly DependencyProperty ToggleButtonMouseOverImageProperty =
            DependencyProperty.Register("MouseOverImage", typeof(DrawingImage), typeof(ImageToggleButton));

        public DrawingImage MouseOverImage
        {
            get { return (DrawingImage)GetValue(ToggleButtonMouseOverImageProperty); }
            set { SetValue(ToggleButtonMouseOverImageProperty, value); }
        }

        //鼠标选中时图片
        public static readonly DependencyProperty ToggleButtonSelectImageProperty =
            DependencyProperty.Register("SelectImage", typeof(DrawingImage), typeof(ImageToggleButton));

        public DrawingImage SelectImage
        {
            get { return (DrawingImage)GetValue(ToggleButtonSelectImageProperty); }
            set { SetValue(ToggleButtonSelectImageProperty, value); }
        }

        //禁用时图片
        public static readonly DependencyProperty ToggleButtonDisableImageProperty =
            DependencyProperty.Register("DisableImage", typeof(DrawingImage), typeof(ImageToggleButton));

        public DrawingImage DisableImage
        {
            get { return (DrawingImage)GetValue(ToggleButtonDisableImageProperty); }
            set { SetValue(ToggleButtonDisableImageProperty, value); }
        }

        static ImageToggleButton()
        {
            // Makes the theme style keyed to ImageToggleButton the default instead of the base
            // ToggleButton style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageToggleButton), new FrameworkPropertyMetadata(typeof(ImageToggleButton)));
        }

        public ImageToggleButton() : base()
        {
            Loaded += ImageToggleButton_Loaded;
        }

        /// <summary>
        /// MouseOverImage is filled before SelectImage because SelectImage copies it, and
        /// DisableImage copies CurrentImage. With only CurrentImage set, all four properties hold
        /// it after loading; if CurrentImage is null too, they all stay null. Explicitly set images
        /// are never overwritten.
        /// </summary>
        public void ImageToggleButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (MouseOverImage == null)
            {
                MouseOverImage = CurrentImage;
            }
            if (SelectImage == null)
            {
                SelectImage = MouseOverImage;
            }
            if (DisableImage == null)
            {
                DisableImage = CurrentImage;
            }
        }
    }
}
