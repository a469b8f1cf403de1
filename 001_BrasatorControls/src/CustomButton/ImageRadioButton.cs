/*
 * Defines a RadioButton with four DrawingImage dependency properties for normal, mouse-over,
 * selected and disabled looks; it has no pressed image. A default style keyed to this type
 * supplies its look. On load, missing images are filled from CurrentImage, directly or through
 * MouseOverImage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Brasator.Controls.CustomButton
{
    public class ImageRadioButton : RadioButton
    {
        //停留图片
        public static readonly DependencyProperty RadioButtonCurrentImageProperty =
            DependencyProperty.Register("CurrentImage", typeof(DrawingImage), typeof(ImageRadioButton));

        /// <summary>
        /// Registered as CurrentImage without the RadioButton prefix of the field name, as are the
        /// other three, so XAML and bindings use the short names.
        /// </summary>
        public DrawingImage CurrentImage
        {
            get { return (DrawingImage)GetValue(RadioButtonCurrentImageProperty); }
            set { SetValue(RadioButtonCurrentImageProperty, value); }
        }

        //鼠标想过时图片
        public static readonly DependencyProperty RadioButtonMouseOverImageProperty =
            DependencyProperty.Register("MouseOverImage", typeof(DrawingImage), typeof(ImageRadioButton));

        public DrawingImage MouseOverImage
        {
            get { return (DrawingImage)GetValue(RadioButtonMouseOverImageProperty); }
            set { SetValue(RadioButtonMouseOverImageProperty, value); }
        }

        //鼠标点击图片
        public static readonly DependencyProperty RadioButtonSelectImageProperty =
            DependencyProperty.Register("SelectImage", typeof(DrawingImage), typeof(ImageRadioButton));

        public DrawingImage SelectImage
        {
            get { return (DrawingImage)GetValue(RadioButtonSelectImageProperty); }
            set { SetValue(RadioButtonSelectImageProperty, value); }
        }

        //禁用时图片
        public static readonly DependencyProperty RadioButtonDisableImageProperty =
            DependencyProperty.Register("DisableImage", typeof(DrawingImage), typeof(ImageRadioButton));

        public DrawingImage DisableImage
        {
            get { return (DrawingImage)GetValue(RadioButtonDisableImageProperty); }
            set { SetValue(RadioButtonDisableImageProperty, value); }
        }

        static ImageRadioButton()
        {
            // Makes the theme style keyed to ImageRadioButton the default instead of the base
            // RadioButton style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageRadioButton), new FrameworkPropertyMetadata(typeof(ImageRadioButton)));
        }

        public ImageRadioButton() : base()
        {
            Loaded += ImageRadioButton_Loaded;
        }

        /// <summary>
        /// MouseOverImage is filled before SelectImage because SelectImage copies it; DisableImage
        /// copies CurrentImage. Example: with CurrentImage and SelectImage set, MouseOverImage and
        /// DisableImage become CurrentImage and SelectImage is kept. Only null values are replaced.
        /// </summary>
        public void ImageRadioButton_Loaded(object sender, RoutedEventArgs e)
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
