/*
 * Shows the bound StrContent in a centred, borderless TextBox that stays read-only and
 * click-through until SetIsEnableEdit(true) opens it. Opening takes a snapshot of the text, then
 * focuses and selects it. Losing keyboard focus closes editing again, and a bubbling ChangedText
 * event is raised only when the text differs from the snapshot.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Entity.Game;

namespace TalmeRen.Game.Controls
{
    /// <summary>
    /// 游戏元件上的文字：显示元素的 StrContent，双击元件后可编辑；编辑结束时文字有变化则发出 ChangedTextEvent
    /// （事件的 OriginalSource 是 GameContentChangedEventArgs）
    /// </summary>
    public class GameContent : UserControl
    {
        public static readonly RoutedEvent ChangedTextEvent =
            EventManager.RegisterRoutedEvent("ChangedText", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GameContent));

        private readonly TextBox _textBox = new TextBox
        {
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0),
            TextWrapping = TextWrapping.Wrap,
            TextAlignment = TextAlignment.Center,
            VerticalContentAlignment = VerticalAlignment.Center,
            FontSize = 28,
            IsReadOnly = true,
            IsHitTestVisible = false
        };

        /// <summary>
        /// 开始编辑时的文字
        /// </summary>
        private string _oldText;

        public GameContent()
        {
            // TwoWay with the PropertyChanged trigger writes each keystroke straight into
            // StrContent on the DataContext, so the old text has to be kept separately in _oldText
            // for the change event.
            _textBox.SetBinding(TextBox.TextProperty, new Binding("StrContent") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            _textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
            Content = _textBox;
        }

        /// <summary>
        /// 设置是否可编辑
        /// </summary>
        /// <param name="isEnable">是否可编辑</param>
        /// <param name="isHitTest">是否响应鼠标</param>
        public void SetIsEnableEdit(bool isEnable, bool isHitTest = true)
        {
            IsHitTestVisible = isHitTest;
            _textBox.IsReadOnly = !isEnable;
            _textBox.IsHitTestVisible = isEnable;
            if (isEnable)
            {
                // The snapshot is taken before focusing, and TextBox_LostKeyboardFocus compares
                // the final text against it.
                _oldText = _textBox.Text;
                _textBox.Focus();
                _textBox.SelectAll();
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Read-only means no edit session is open, so a focus loss outside editing raises
            // nothing.
            if (_textBox.IsReadOnly)
            {
                return;
            }
            // Editing is closed before the event is raised, so handlers see the control read-only
            // and click-through again.
            SetIsEnableEdit(false);
            // Retyping the same text counts as no change and raises nothing.
            if (_oldText != _textBox.Text)
            {
                RaiseEvent(new RoutedEventArgs(ChangedTextEvent, new GameContentChangedEventArgs { StrOldContent = _oldText, StrNewContent = _textBox.Text }));
            }
        }
    }
}
