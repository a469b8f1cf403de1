/*
 * Defines a CheckBox with five ImageSource dependency properties for normal, mouse-over, pressed,
 * selected and disabled looks, so bitmap sources or drawings can be assigned. A default style
 * keyed to this type supplies its look. On load, images that were not set are filled in a chain
 * that starts at CurrentImage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Brasator.Controls.CustomButton
{
    public class ImageFileCheckBox : CheckBox
    {
        // 默认图片
        public static readonly DependencyProperty CheckBoxCurrentImageProperty =
            DependencyProperty.Register("CurrentImage", typeof(ImageSource), typeof(ImageFileCheckBox));

        /// <summary>
        /// Registered as CurrentImage, not under the field's CheckBox prefix, and the same holds
        /// for the other four properties, so XAML and bindings use the short names.
        /// </summary>
        public ImageSource CurrentImage
        {
            get { return (ImageSource)GetValue(CheckBoxCurrentImageProperty); }
            set { SetValue(CheckBoxCurrentImageProperty, value); }
        }

        //鼠标滑过时图片
        public static readonly DependencyProperty CheckBoxMouseOverImageProperty =
            DependencyProperty.Register("MouseOverImage", typeof(ImageSource), typeof(ImageFileCheckBox));

        public ImageSource MouseOverImage
        {
            get { return (ImageSource)GetValue(CheckBoxMouseOverImageProperty); }
            set { SetValue(CheckBoxMouseOverImageProperty, value); }
        }

        //鼠标点击时图片
        public static readonly DependencyProperty CheckBoxPressedImageProperty =
            DependencyProperty.Register("PressedImage", typeof(ImageSource), typeof(ImageFileCheckBox));

        public ImageSource PressedImage
        {
            get { return (ImageSource)GetValue(CheckBoxPressedImageProperty); }
            set { SetValue(CheckBoxPressedImageProperty, value); }
        }

        //鼠标选中时图片
        public static readonly DependencyProperty CheckBoxSelectImageProperty =
            DependencyProperty.Register("SelectImage", typeof(ImageSource), typeof(ImageFileCheckBox));

        public ImageSource SelectImage
        {
            get { return (ImageSource)GetValue(CheckBoxSelectImageProperty); }
            set { SetValue(CheckBoxSelectImageProperty, value); }
        }

        //禁用时图片
        public static readonly DependencyProperty CheckBoxDisableImageProperty =
            DependencyProperty.Register("DisableImage", typeof(ImageSource), typeof(ImageFileCheckBox));

        public ImageSource DisableImage
        {
            get { return (ImageSource)GetValue(CheckBoxDisableImageProperty); }
            set { SetValue(CheckBoxDisableImageProperty, value); }
        }

        static ImageFileCheckBox()
        {
            // Points the default style lookup at ImageFileCheckBox, so a theme style for this type
            // replaces the plain CheckBox look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageFileCheckBox), new FrameworkPropertyMetadata(typeof(ImageFileCheckBox)));
        }

        public ImageFileCheckBox() : base()
        {
            Loaded += ImageFileCheckBox_Loaded;
        }

        /// <summary>
        /// MouseOverImage is filled first because SelectImage and PressedImage both copy it, while
        /// DisableImage copies CurrentImage. Example: with only CurrentImage set, all five
        /// properties hold that source after loading. Only null values are replaced, and clearing
        /// an image later leaves it null until Loaded fires again.
        /// </summary>
        public void ImageFileCheckBox_Loaded(object sender, RoutedEventArgs e)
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
