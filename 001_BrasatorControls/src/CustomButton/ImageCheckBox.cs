/*
 * Defines a CheckBox with five DrawingImage dependency properties for normal, mouse-over, pressed,
 * selected and disabled looks, styled by a default style keyed to its own type. On load, images
 * that were not set are filled in a chain that starts at CurrentImage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Brasator.Controls.CustomButton
{
    public class ImageCheckBox : CheckBox
    {
        // 默认图片
        public static readonly DependencyProperty CheckBoxCurrentImageProperty =
            DependencyProperty.Register("CurrentImage", typeof(DrawingImage), typeof(ImageCheckBox));

        /// <summary>
        /// The registered names drop the CheckBox prefix used in the field names, so XAML and
        /// bindings use CurrentImage, MouseOverImage, PressedImage, SelectImage and DisableImage.
        /// </summary>
        public DrawingImage CurrentImage
        {
            get { return (DrawingImage)GetValue(CheckBoxCurrentImageProperty); }
            set { SetValue(CheckBoxCurrentImageProperty, value); }
        }

        //鼠标滑过时图片
        public static readonly DependencyProperty CheckBoxMouseOverImageProperty =
            DependencyProperty.Register("MouseOverImage", typeof(DrawingImage), typeof(ImageCheckBox));

        public DrawingImage MouseOverImage
        {
            get { return (DrawingImage)GetValue(CheckBoxMouseOverImageProperty); }
            set { SetValue(CheckBoxMouseOverImageProperty, value); }
        }

        //鼠标点击时图片
        public static readonly DependencyProperty CheckBoxPressedImageProperty =
            DependencyProperty.Register("PressedImage", typeof(DrawingImage), typeof(ImageCheckBox));

        public DrawingImage PressedImage
        {
            get { return (DrawingImage)GetValue(CheckBoxPressedImageProperty); }
            set { SetValue(CheckBoxPressedImageProperty, value); }
        }

        //鼠标选中时图片
        public static readonly DependencyProperty CheckBoxSelectImageProperty =
            DependencyProperty.Register("SelectImage", typeof(DrawingImage), typeof(ImageCheckBox));

        public DrawingImage SelectImage
        {
            get { return (DrawingImage)GetValue(CheckBoxSelectImageProperty); }
            set { SetValue(CheckBoxSelectImageProperty, value); }
        }

        //禁用时图片
        public static readonly DependencyProperty CheckBoxDisableImageProperty =
            DependencyProperty.Register("DisableImage", typeof(DrawingImage), typeof(ImageCheckBox));

        public DrawingImage DisableImage
        {
            get { return (DrawingImage)GetValue(CheckBoxDisableImageProperty); }
            set { SetValue(CheckBoxDisableImageProperty, value); }
        }

        static ImageCheckBox()
        {
            // Points the default style lookup at ImageCheckBox, so a theme style for this type
            // replaces the plain CheckBox look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageCheckBox), new FrameworkPropertyMetadata(typeof(ImageCheckBox)));
        }

        public ImageCheckBox() : base()
        {
            Loaded += ImageCheckBox_Loaded;
        }

        /// <summary>
        /// MouseOverImage is filled first because SelectImage and PressedImage both copy it, while
        /// DisableImage copies CurrentImage. Example: with CurrentImage and MouseOverImage set,
        /// SelectImage and PressedImage become MouseOverImage and DisableImage becomes
        /// CurrentImage. Only null values are replaced, so images set explicitly are kept.
        /// </summary>
        public void ImageCheckBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (MouseOverImage == null)
            {
                MouseOverImage = CurrentImage;
            }
            if (SelectImage == null)
            {
                SelectImage = MouseOverImage;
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
