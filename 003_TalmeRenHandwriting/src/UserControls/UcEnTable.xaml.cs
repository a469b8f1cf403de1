/*
 * A text-entry control built around txtContent whose own size follows the text box's rendered
 * size. Before the box is measured, it falls back to the bound SWElement's stored size. The
 * formatting setters write values as properties of txtContent itself, so they apply to its whole
 * content. GetTextFontFormat reads them back, and every selection change raises
 * TextSelectionChanged with that format. Edits are reported with the previous and new text,
 * tracked in OldContent. Focus and edit toggling drive a watermark callback, and paste is refused
 * for some clipboard contents.
 */
namespace TalmeRen.Handwriting.UserControls
{
    using TalmeRen.Entity.Elements;
    using TalmeRen.Entity.Font;
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// 文本框
    /// </summary>
    public partial class UcEnTable : UserControl
    {
        /// <summary>
        /// 旧版文字
        /// </summary>
        public string OldContent { get; set; }
        public UcEnTable()
        {
            this.InitializeComponent();
            this.txtContent.SizeChanged += TxtContent_SizeChanged;
            this.txtContent.TextChanged += TxtContent_TextChanged;
            this.txtContent.SelectionChanged += RichBox_SelectionChanged;
            this.Loaded += UcEnTable_Loaded;
        }
        /// <summary>
        /// Zero width and height mean the box has not been measured yet, so the control takes
        /// DblWidth and DblHeight from the bound SWElement, which must then be the DataContext.
        /// Otherwise it copies the box's actual size.
        /// </summary>
        private void TxtContent_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (this.txtContent.ActualWidth == 0 && this.txtContent.ActualHeight == 0)
            {
                var element = this.DataContext as SWElement;
                this.Width = element.DblWidth;
                this.Height = element.DblHeight;
            }
            else
            {
                this.Width = this.txtContent.ActualWidth;
                this.Height = this.txtContent.ActualHeight;

            }
        }

        private void UcEnTable_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 设置是否可用
        /// </summary>
        /// <param name="isEnabled"></param>
        public void SetIsEnableEdit(bool isEnabled)
        {
            // Focuses and selects all text both when enabling and when disabling. The watermark is
            // asked to show when editing is disabled and to hide when it is enabled.
            this.IsEnabled = isEnabled;
            this.txtContent.Focus();
            this.txtContent.SelectAll();
            ShowWaterMarkCallBack?.Invoke(!isEnabled);
        }

        /// <summary>
        /// 给文本赋值
        /// </summary>
        /// <param name="text"></param>
        public void SetTextContent(string text)
        {
            // OldContent is set before the assignment, so the TextChanged it raises passes the
            // same text as both old and new to OntTextChangedCallback.
            OldContent = text;

            this.txtContent.Text = text;
        }

        /// <summary>
        /// 设置选中文字字体色
        /// </summary>
        /// <param name="foreground"></param>
        public void SetSelectionForeground(Color foreground)
        {
            // With empty text the whole box is selected first. The value is then set on
            // txtContent, not on the selection, so it covers the entire content. The other setters
            // follow the same pattern.
            if (string.IsNullOrEmpty(this.txtContent.Text))
            {
                this.txtContent.SelectAll();
            }
            this.txtContent.SetValue(TextElement.ForegroundProperty, new SolidColorBrush(foreground));
        }

        /// <summary>
        /// 设置选中文字字体大小
        /// </summary>
        /// <param name="fontSize"></param>
        public void SetSelectionFontSize(double fontSize)
        {
            if (string.IsNullOrEmpty(this.txtContent.Text))
            {
                this.txtContent.SelectAll();
            }
            this.txtContent.SetValue(TextElement.FontSizeProperty, fontSize);
        }

        /// <summary>
        /// 设置选中文字字体类型
        /// </summary>
        /// <param name="fontFamily"></param>
        public void SetSelectionFontFamily(FontFamily fontFamily)
        {
            if (string.IsNullOrEmpty(this.txtContent.Text))
            {
                this.txtContent.SelectAll();
            }
            this.txtContent.SetValue(TextElement.FontFamilyProperty, fontFamily);
        }

        /// <summary>
        /// 设置文字加粗
        /// </summary>
        /// <param name="isBold"></param>
        public void SetSelectionBold(bool isBold)
        {
            if (string.IsNullOrEmpty(this.txtContent.Text))
            {
                this.txtContent.SelectAll();
            }
            if (isBold)
            {
                this.txtContent.SetValue(TextElement.FontWeightProperty, FontWeights.Bold);
            }
            else
            {
                this.txtContent.SetValue(TextElement.FontWeightProperty, FontWeights.Normal);
            }
        }

        /// <summary>
        /// 设置文字斜体
        /// </summary>
        /// <param name="isItalic"></param>
        public void SetSelectionItalic(bool isItalic)
        {
            if (string.IsNullOrEmpty(this.txtContent.Text))
            {
                this.txtContent.SelectAll();
            }
            if (isItalic)
            {
                this.txtContent.SetValue(TextElement.FontStyleProperty, FontStyles.Italic);
            }
            else
            {
                this.txtContent.SetValue(TextElement.FontStyleProperty, FontStyles.Normal);
            }

        }

        /// <summary>
        /// 设置文字下划线
        /// </summary>
        /// <param name="isUnderLine"></param>
        public void SetSelectionUnderLine(bool isUnderLine)
        {
            if (string.IsNullOrEmpty(this.txtContent.Text))
            {
                this.txtContent.SelectAll();
            }
            if (isUnderLine)
            {
                // Turning underline off stores an empty collection instead of clearing the value.
                // GetTextFontFormat then still finds a collection and reports false.
                this.txtContent.SetValue(TextBlock.TextDecorationsProperty, TextDecorations.Underline);
            }
            else
            {
                this.txtContent.SetValue(TextBlock.TextDecorationsProperty, new TextDecorationCollection());
            }
        }

        /// <summary>
        /// 设置文字对齐方式
        /// </summary>
        /// <param name="textAlignment"></param>
        public void SetTextAlignment(TextAlignment textAlignment)
        {
            // Executes the matching editing command against txtContent. Any value other than
            // Right, Center or Justify, including Left, aligns left.
            switch (textAlignment)
            {
                case TextAlignment.Right:
                    EditingCommands.AlignRight.Execute(null, this.txtContent);
                    break;
                case TextAlignment.Center:
                    EditingCommands.AlignCenter.Execute(null, this.txtContent);
                    break;
                case TextAlignment.Justify:
                    EditingCommands.AlignJustify.Execute(null, this.txtContent);
                    break;
                default:
                    EditingCommands.AlignLeft.Execute(null, this.txtContent);
                    break;
            }
        }

        /// <summary>
        /// 获取格式化对象
        /// </summary>
        /// <returns></returns>
        public FontFormat GetTextFontFormat()
        {
            // Reads each property from txtContent and uses a default when the value is unset: size
            // 0, not bold, not italic, no underline and left alignment. Any exception shows a
            // message box and the method returns null, which RichBox_SelectionChanged passes on to
            // its subscribers.
            try
            {
                var fontFamily = this.txtContent.GetValue(TextElement.FontFamilyProperty) as FontFamily;
                double fontSize = 0;
                if (this.txtContent.GetValue(TextElement.FontSizeProperty) != DependencyProperty.UnsetValue)
                {
                    fontSize = (double)this.txtContent.GetValue(TextElement.FontSizeProperty);
                }

                var foreground = this.txtContent.GetValue(TextElement.ForegroundProperty) as SolidColorBrush;
                var backgroundBrush = this.txtContent.GetValue(TextElement.BackgroundProperty) as SolidColorBrush;
                // A background that is not a SolidColorBrush is reported as transparent.
                SolidColorBrush background = backgroundBrush == null ? Brushes.Transparent : backgroundBrush;


                bool isBold = false;
                if (this.txtContent.GetValue(Control.FontWeightProperty) != DependencyProperty.UnsetValue)
                {
                        isBold = (FontWeight)this.txtContent.GetValue(Control.FontWeightProperty) == FontWeights.Bold;
                }

                bool isItalic = false;
                if (this.txtContent.GetValue(Control.FontStyleProperty) != DependencyProperty.UnsetValue)
                {
                    isItalic = (FontStyle)this.txtContent.GetValue(Control.FontStyleProperty) == FontStyles.Italic;
                }

                bool isUnderLine = false;
                var underline = this.txtContent.GetValue(Inline.TextDecorationsProperty);
                if (underline != DependencyProperty.UnsetValue)
                {
                    // Underline counts as set when any decoration in the collection sits at the
                    // underline location.
                    isUnderLine = (underline as TextDecorationCollection).Any(p => p.Location == TextDecorationLocation.Underline);
                }

                var alignment = this.txtContent.GetValue(Block.TextAlignmentProperty);
                TextAlignment textAlignment = TextAlignment.Left;
                if (alignment != DependencyProperty.UnsetValue)
                {
                    textAlignment = (TextAlignment)this.txtContent.GetValue(Block.TextAlignmentProperty);
                }
                return new FontFormat()
                {
                    FontSize = fontSize,
                    FontFamily = fontFamily,
                    Background = background,
                    Foreground = foreground,
                    IsBold = isBold,
                    IsItalic = isItalic,
                    IsUnderLine = isUnderLine,
                    SwTextAlignment = textAlignment,
                };
            }
            catch (Exception exp)
            {
                MessageBox.Show("格式化：" + exp.ToString());
            }
            return null;
        }

        /// <summary>
        /// 鼠标悬停在文字是事件
        /// </summary>
        public event TextSelectionDelegate TextSelectionChanged;
        public delegate void TextSelectionDelegate(object sender, FontFormat font);
        /// <summary>
        /// Every selection change rebuilds the format from the box and raises TextSelectionChanged,
        /// with a null format after a read failure.
        /// </summary>
        private void RichBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            var format = GetTextFontFormat();
            TextSelectionChanged?.Invoke(sender, format);
        }

        /// <summary>
        /// 尺寸大小变化事件
        /// </summary>
        public event SizeChangedEventHandler SizeChangedEvent;
        public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

        public virtual void OnSizeChangedEvent(SizeChangedEventArgs obj)
        {
            if (SizeChangedEvent != null)
            {
                SizeChangedEvent(this, obj);
            }
        }

        /// <summary>
        /// 显示水文本处理
        /// </summary>
        public Action<bool> ShowWaterMarkCallBack { get; set; }

        /// <summary>
        /// Forces arrange and layout first, so the box's new size is measured and SizeChanged can
        /// resize this control. It then reports the previous and current text and stores the
        /// current text as OldContent for the next change.
        /// </summary>
        private void TxtContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtContent.InvalidateArrange();
            txtContent.UpdateLayout();
            if (OntTextChangedCallback != null)
            {
                OntTextChangedCallback?.Invoke(OldContent, txtContent.Text);
            }
            OldContent = txtContent.Text;
        }

        public Action<string, string> OntTextChangedCallback { get; set; }

        /// <summary>
        /// Reruns the text-changed path with null arguments. This also invokes
        /// OntTextChangedCallback, with old and new text equal since OldContent already matches.
        /// </summary>
        public void UpdateSize()
        {
            TxtContent_TextChanged(null, null);
        }

        /// <summary>
        /// Marks the command handled without setting CanExecute to true, so the command bound to
        /// this handler is reported as unavailable.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var text = Clipboard.GetText();
            Regex.IsMatch(text, "");
        }

        /// <summary>
        /// Marks paste handled without setting CanExecute, so paste is refused when the clipboard
        /// has no text. It is also refused when the text ends with one or more characters in the
        /// U+4E00 to U+9FA5 range. Only the end is tested: "abc中" is refused but "中abc" passes.
        /// Text that passes is left to the default handling.
        /// </summary>
        private void Paste_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!Clipboard.ContainsText())
            {
                e.Handled = true;
                return;
            }
            var text = Clipboard.GetText();
            if (Regex.IsMatch(text, @"[\u4E00-\u9FA5]+$"))
            {
                e.Handled = true;
                return;
            }
        }

        private void txtContent_GotFocus(object sender, RoutedEventArgs e)
        {
            // The watermark is hidden whenever the box has focus.
            ShowWaterMarkCallBack?.Invoke(false);
        }

        private void txtContent_LostFocus(object sender, RoutedEventArgs e)
        {
            // On leaving the box, the watermark shows only when the text is empty.
            ShowWaterMarkCallBack?.Invoke(txtContent.Text.Length < 1);
        }
    }
}
