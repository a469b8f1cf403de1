/*
 * A text-box user control with a close image. It exposes Text and MaxLength as dependency
 * properties, raises RemoveItemEvent with itself when the close image is pressed, and forwards
 * text changes through TextChangedEvent. While its popup is open, each text change refreshes
 * layout and reopens the popup, then binds the popup's IsOpen to the mouse-over state of the
 * element named uc and of the popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Brasator.Controls.FillInBlanksEditor
{
    public partial class UcWaterMarkTextBox : UserControl
    {
        /// <summary>
        /// Defaults to the empty string rather than null when no value has been set.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(UcWaterMarkTextBox), new PropertyMetadata(""));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(UcWaterMarkTextBox), new PropertyMetadata(30));

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public UcWaterMarkTextBox()
        {
            InitializeComponent();
        }

        public event Action<UcWaterMarkTextBox> RemoveItemEvent;
        public event TextChangedEventHandler TextChangedEvent;

        private void ImageClose_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passes the control itself, so a listener holding several of these can tell which one
            // to remove.
            RemoveItemEvent?.Invoke(this);
        }

        private void TxtBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextChangedEvent?.Invoke(sender, e);

            // Closing and reopening after UpdateLayout makes the popup place itself again against
            // the new layout. Those local IsOpen assignments replace any binding on IsOpen, so the
            // binding is rebuilt afterwards.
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
            multiBinding.Converter = new UcWaterMarkTextBoxMultiConverter();
            multiBinding.ConverterParameter = "PopupVisibility";
            multiBinding.Mode = BindingMode.OneWay;
            multiBinding.Bindings.Add(new Binding("IsMouseOver")
            {
                ElementName = "uc",
                Mode = BindingMode.OneWay
            });
            // Self resolves to the popup, because the binding is set on the popup.
            multiBinding.Bindings.Add(new Binding("IsMouseOver")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
                Mode = BindingMode.OneWay
            });

            this.popup.SetBinding(Popup.IsOpenProperty, multiBinding);
        }
    }
}
