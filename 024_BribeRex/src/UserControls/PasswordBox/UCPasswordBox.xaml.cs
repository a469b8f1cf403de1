/*
 * A password input that shows a masking text box while unfocused and swaps to the real PasswordBox
 * when the text box gets focus. Each password change rebuilds the mask text, and losing focus
 * swaps the masking box back in. Password reads and writes the inner box directly. Watermark,
 * EnableFloatingTip and PasswordChar are only stored here as dependency properties.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.UserControls.PasswordBox
{
    /// <summary>
    /// UCPasswordBox.xaml 的交互逻辑
    /// </summary>
    public partial class UCPasswordBox : UserControl
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof (string), typeof (UCPasswordBox), new PropertyMetadata("请输入密码"));

        public static readonly DependencyProperty EnableFloatingTipProperty = DependencyProperty.Register(
            "EnableFloatingTip", typeof (bool), typeof (UCPasswordBox), new PropertyMetadata(false));

        public static readonly DependencyProperty PasswordCharProperty = DependencyProperty.Register(
            "PasswordChar", typeof (string), typeof (UCPasswordBox), new PropertyMetadata("●"));

        public UCPasswordBox()
        {
            InitializeComponent();
        }

        public string Watermark
        {
            get { return (string) GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public bool EnableFloatingTip
        {
            get { return (bool) GetValue(EnableFloatingTipProperty); }
            set { SetValue(EnableFloatingTipProperty, value); }
        }

        public string PasswordChar
        {
            get { return (string) GetValue(PasswordCharProperty); }
            set { SetValue(PasswordCharProperty, value); }
        }

        public string Password
        {
            get { return pbPassword.Password; }
            set { this.pbPassword.Password = value; }
        }

        /// <summary>
        /// Hides the real input again, so only the mask text is visible while the control is
        /// unfocused.
        /// </summary>
        private void pbPassword_OnLostFocus(object sender, RoutedEventArgs e)
        {
            tbPassword.Visibility = Visibility.Visible;
            pbPassword.Visibility = Visibility.Collapsed;
        }

        private void pbPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            SetPasswordText();
        }

        /// <summary>
        /// Focus is forwarded to the inner box, so typing goes into the real input once the mask
        /// box is clicked.
        /// </summary>
        private void tbPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            tbPassword.Visibility = Visibility.Collapsed;
            pbPassword.Visibility = Visibility.Visible;
            pbPassword.Focus();
        }

        /// <summary>
        /// Repeats the inner box's own mask character once per password character; for example a
        /// three-letter password gives three mask characters, and an empty password gives empty
        /// text.
        /// </summary>
        private void SetPasswordText()
        {
            var sb = new StringBuilder();
            for (var i = 0; i < pbPassword.Password.Length; i++)
            {
                sb.Append(pbPassword.PasswordChar);
            }
            tbPassword.Text = sb.ToString();
        }
    }
}
