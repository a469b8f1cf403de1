/*
 * A text-box user control with a close image that exposes Text and MaxLength as dependency
 * properties and passes its inner events outward. A press on the close image raises
 * RemoveItemEvent with the control itself, and key presses and text changes are forwarded with
 * their original sender and arguments. While its popup is open, each text change refreshes layout
 * and reopens the popup, then binds the popup's IsOpen to the mouse-over state of the element
 * named uc and of the popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Brasator.Controls.OptionEditor
{
    public partial class UcRemovableTextBox : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(UcRemovableTextBox), new PropertyMetadata(""));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Used as the default of 30 when no value is set.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(UcRemovableTextBox), new PropertyMetadata(30));

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public UcRemovableTextBox()
        {
            InitializeComponent();
        }

        public event Action<UcRemovableTextBox> RemoveItemEvent;
        public event KeyEventHandler TextBoxPreviewKeyDownEvent;
        public event TextChangedEventHandler TextChangedEvent;

        private void ImageClose_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            RemoveItemEvent?.Invoke(this);
        }

        private void TextBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The same arguments object is passed on during the preview phase, before the text box
            // acts on the key, so a listener that sets Handled stops the key from reaching the
            // text box.
            TextBoxPreviewKeyDownEvent?.Invoke(sender, e);
        }

        private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextChangedEvent?.Invoke(sender, e);

            // Toggling IsOpen after UpdateLayout makes the popup recompute its position. The local
            // assignments also discard any IsOpen binding, which is why it is rebuilt next.
            if (this.popup.IsOpen)
            {
                this.UpdateLayout();

                this.popup.IsOpen = false;
                this.popup.IsOpen = true;

                AddIsOpenBinding();
            }
        }

        private void AddIsOpenBinding()
        {
            MultiBinding multiBinding = new MultiBinding();
            multiBinding.Converter = new UcRemovableTextBoxMultiConverter();
            multiBinding.ConverterParameter = "PopupVisibility";
            multiBinding.Mode = BindingMode.OneWay;
            multiBinding.Bindings.Add(new Binding("IsMouseOver")
            {
                ElementName = "uc",
                Mode = BindingMode.OneWay
            });
            // Self is the popup here, since the binding is set on it.
            multiBinding.Bindings.Add(new Binding("IsMouseOver")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
                Mode = BindingMode.OneWay
            });

            this.popup.SetBinding(Popup.IsOpenProperty, multiBinding);
        }
    }
}
