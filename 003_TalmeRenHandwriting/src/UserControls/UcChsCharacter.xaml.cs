/*
 * One cell of a character table: the user types or handwrites a Chinese character, and the cell
 * shows that character's radical, stroke count and pinyin. Keys pressed in the text box are passed
 * to the owning UcChsTable, which moves focus between cells or ends editing. Editing ends when the
 * table calls SetEditorStatus(false). The typed character is then looked up through
 * ChsCharacterHelper, copied onto the cell's DataContext and into the table's own character list,
 * and reported to the owner's change callback. The remaining setters apply fonts and styles to the
 * pinyin and text box controls, and GetTextFontFormat reads those settings back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TalmeRen.Entity.Elements.Tables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.Entity.Font;

namespace TalmeRen.Handwriting.UserControls
{
    public partial class UcChsCharacter : UserControl
    {
        bool isFormHistory = false;

        /// <summary>
        /// Null whenever DataContext is not an SWChsCharacter; LoadInfo, SetEditorStatus and
        /// ClearCharacterInfo all write through it without a check, so a cell must have its data
        /// bound before it is edited.
        /// </summary>
        private SWChsCharacter currentChsCharacter => this.DataContext as SWChsCharacter;

        UcChsTable owner;

        /// <summary>
        /// Last colour passed to SetSelectionForeground; starts as black.
        /// </summary>
        Color foreground = Colors.Black;

        public UcChsCharacter(UcChsTable owner)
        {
            InitializeComponent();
            // A 6-by-3 rectangular tip draws strokes twice as wide as they are tall, like a flat
            // pen nib.
            this.inkHandWriting.DefaultDrawingAttributes = new System.Windows.Ink.DrawingAttributes();
            this.inkHandWriting.DefaultDrawingAttributes.Width = 6;
            this.inkHandWriting.DefaultDrawingAttributes.Height = 3;
            this.inkHandWriting.DefaultDrawingAttributes.StylusTip = System.Windows.Ink.StylusTip.Rectangle;
            this.owner = owner;
            // The table item finds the cell of a handwriting canvas through its Tag.
            this.inkHandWriting.Tag = this;
            this.txtCharacter.LostFocus += TxtCharacter_LostFocus;
            this.txtCharacter.PreviewKeyDown += TxtCharacter_PreviewKeyDown;
            // A new cell starts in display mode: the label fully opaque and the text box hidden,
            // matching SetEditorStatus(false).
            this.lblCharacter.Opacity = 1;
            this.txtCharacter.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Runs as a preview event, before the text box handles the key. The event is not marked
        /// handled, so the text box still receives the key after focus has moved.
        /// </summary>
        private void TxtCharacter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Back)
                {
                    // Backspace only leaves the cell once the box is already empty; until then it
                    // deletes text as normal.
                    if (string.IsNullOrEmpty(this.txtCharacter.Text))
                    {
                        owner.PreviousFocus(this);
                    }
                }
                else if (e.Key == Key.Up)
                {
                    owner.MoveFocus(this, Key.Up);
                }
                else if (e.Key == Key.Down)
                {
                    owner.MoveFocus(this, Key.Down);
                }
                else if (e.Key == Key.Left)
                {
                    owner.MoveFocus(this, Key.Left);
                }
                else if (e.Key == Key.Right)
                {
                    owner.MoveFocus(this, Key.Right);
                }
                else if (e.Key == Key.Return)
                {
                    // Enter ends editing for the whole table, passing no sender or event
                    // arguments.
                    owner.OnExitEditEvent(null, null);
                }
            }
            catch (Exception)
            { }
        }

        private void TxtCharacter_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Trims surrounding spaces so the value SetEditorStatus reads later has none.
                string strUText = this.txtCharacter.Text.Trim();
                this.txtCharacter.Text = strUText;
            }
            catch (Exception)
            { }
        }


        /// <summary>
        /// Only fills the text box. The lookup and the label update happen later, when the table
        /// ends editing with SetEditorStatus(false).
        /// </summary>
        public void SetCharacterByHandWriting(string strText)
        {
            this.txtCharacter.Text = strText;
        }

        /// <summary>
        /// Looks up the trimmed text-box content. SetEditorStatus calls this before it clears the
        /// box, so the text is still present here.
        /// </summary>
        public void LoadInfo()
        {
            // When the lookup finds nothing, the previous character's details are cleared, and
            // StrCharacter keeps the caller's change.
            SWChsCharacter currentChar = Handwriting.DAL.ChsCharacterHelper.Instance.QueryByCharacter(this.txtCharacter.Text.Trim());
            if (currentChar != null)
            {
                currentChsCharacter.StrCharacter = currentChar.StrCharacter;
                currentChsCharacter.StrDetailed = currentChar.StrDetailed;
                currentChsCharacter.StrFivePen = currentChar.StrFivePen;
                currentChsCharacter.StrNoRadicalStrokeCount = currentChar.StrNoRadicalStrokeCount;
                currentChsCharacter.StrPinyin = currentChar.StrPinyin;
                currentChsCharacter.StrPinYinList = currentChar.StrPinYinList;
                currentChsCharacter.StrRadical = currentChar.StrRadical;
                currentChsCharacter.StrSimple = currentChar.StrSimple;
                currentChsCharacter.StrStrokeCount = currentChar.StrStrokeCount;
            }
            else
            {
                ClearCharacterInfo();
            }
        }

        // 设置编辑状态
        internal void SetEditorStatus(bool isEnabled)
        {

            // Edit mode dims the printed character to 0.1 opacity and shows the text box over it.
            // Both this cell's input area and the table's parent Viewbox are made hit-testable.
            // The owner's parent must be a Viewbox, otherwise the cast yields null and the
            // assignment throws.
            if (isEnabled)
            {
                this.lblCharacter.Opacity = 0.1;
                this.txtCharacter.Visibility = Visibility.Visible;
                this.txtCharacter.Focus();
                this.inputEara.IsHitTestVisible = true;
                (this.owner.Parent as Viewbox).IsHitTestVisible = true;
            }
            else
            {
                this.lblCharacter.Opacity = 1;
                this.txtCharacter.Visibility = Visibility.Hidden;
                this.inputEara.IsHitTestVisible = false;
                (this.owner.Parent as Viewbox).IsHitTestVisible = false;
                //获取输入的文本
                string strUText = this.txtCharacter.Text.Trim();
                // Snapshot taken before any change, so the callback below receives separate before
                // and after copies.
                SWChsCharacter oldChar = this.CloneSWChsCharacter(currentChsCharacter);

                //执行操作 
                if (!string.IsNullOrWhiteSpace(strUText) && IsChinese(strUText[0]))
                {
                    // A lookup only runs when the first character is in the CJK range and differs
                    // from the stored one. Re-entering the same character keeps its details
                    // without querying again. Empty or non-Chinese input leaves the stored
                    // character as it was.
                    if (this.currentChsCharacter.StrCharacter != strUText)
                    {
                        this.currentChsCharacter.StrCharacter = strUText;
                        this.LoadInfo();
                    }
                }
                else
                {
                    // When nothing usable was typed and the cell had no character, stale details
                    // are wiped. A cell that already held a character keeps it.
                    if (string.IsNullOrWhiteSpace(this.currentChsCharacter.StrCharacter))
                    {
                        this.ClearCharacterInfo();
                    }
                }

                // The shown data is copied into this cell's entry of the table's character list
                // (entry i belongs to child i). The radical, stroke-count and pinyin labels below
                // are then filled from that entry.
                SWChsCharacter newChar = (this.owner.DataContext as SWChsTable).LstChsCharacter[this.owner.plCharacters.Children.IndexOf(this)];
                newChar.StrCharacter = this.currentChsCharacter.StrCharacter;
                newChar.StrDetailed = this.currentChsCharacter.StrDetailed;
                newChar.StrFivePen = this.currentChsCharacter.StrFivePen;
                newChar.StrNoRadicalStrokeCount = this.currentChsCharacter.StrNoRadicalStrokeCount;
                newChar.StrPinyin = this.currentChsCharacter.StrPinyin;
                newChar.StrPinYinList = this.currentChsCharacter.StrPinYinList;
                newChar.StrRadical = this.currentChsCharacter.StrRadical;
                newChar.StrSimple = this.currentChsCharacter.StrSimple;
                newChar.StrStrokeCount = this.currentChsCharacter.StrStrokeCount;

                // 修改字符
                if (this.owner.OnCharactorChangedCallback != null && this.currentChsCharacter.StrCharacter != oldChar.StrCharacter && strUText.Length < 2)
                {
                    this.owner.OnCharactorChangedCallback?.Invoke(oldChar, this.CloneSWChsCharacter(this.currentChsCharacter));
                }

                // Cleared only after LoadInfo has read it, so the next edit starts empty.
                this.txtCharacter.Text = string.Empty;

                this.radical.Text = newChar.StrRadical;
                this.strokeCount.Text = newChar.StrStrokeCount;
                this.phonetic.Text = newChar.StrPinyin;
            }
        }

        // 验证字符串是不是中文
        public bool IsChinese(char c)
        {
            // True only for code points U+4E00 to U+9FBB. For example, '字' (U+5B57) is in that
            // range and returns true, while 'a' returns false.
            string s = c.ToString(CultureInfo.InvariantCulture);
            return Regex.IsMatch(s, "[\\u4e00-\\u9fbb]+$");
        }

        // 清空数据
        private void ClearCharacterInfo()
        {
            currentChsCharacter.StrDetailed = string.Empty;
            currentChsCharacter.StrFivePen = string.Empty;
            currentChsCharacter.StrNoRadicalStrokeCount = string.Empty;
            currentChsCharacter.StrPinyin = string.Empty;
            currentChsCharacter.StrPinYinList = string.Empty;
            currentChsCharacter.StrRadical = string.Empty;
            currentChsCharacter.StrSimple = string.Empty;
            currentChsCharacter.StrStrokeCount = string.Empty;
        }

        // 选中当前输入格
        internal void SelectCell()
        {
            // Selecting everything lets the next keystroke replace the current character instead
            // of adding to it.
            this.txtCharacter.Focus();
            this.txtCharacter.SelectAll();
        }

        /// <summary>
        /// Builds a new object from the nine string fields. Later edits to the source therefore do
        /// not change the copy.
        /// </summary>
        public SWChsCharacter CloneSWChsCharacter(SWChsCharacter chsCharacter)
        {
            return new SWChsCharacter()
            {
                StrCharacter = chsCharacter.StrCharacter,
                StrDetailed = chsCharacter.StrDetailed,
                StrFivePen = chsCharacter.StrFivePen,
                StrNoRadicalStrokeCount = chsCharacter.StrNoRadicalStrokeCount,
                StrPinyin = chsCharacter.StrPinyin,
                StrPinYinList = chsCharacter.StrPinYinList,
                StrRadical = chsCharacter.StrRadical,
                StrSimple = chsCharacter.StrSimple,
                StrStrokeCount = chsCharacter.StrStrokeCount
            };
        }

        /// <summary>
        /// 判断是否包含中文字符
        /// </summary>
        public bool IsChinese(string CString)
        {
            // Any non-ASCII first character counts: "é" returns true, "a" returns false. An empty
            // string falls through to the regex, which needs at least one character and returns
            // false.
            if (CString.Length > 0)
            {
                return CString[0] > 127;
            }
            return System.Text.RegularExpressions.Regex.IsMatch(CString, "^[\\u4e00-\\u9fa5]+$");
        }

        // 设置手写输入状态
        internal void SetHandWritingStatus(bool isHandWriting)
        {
            // While handwriting, the text box is disabled so pen input goes to the ink canvas. The
            // recognised text comes back through SetCharacterByHandWriting. Both modes leave the
            // input area hit-testable.
            if (isHandWriting)
            {
                this.inkHandWriting.Visibility = Visibility.Visible;
                this.txtCharacter.IsEnabled = false;

                this.inputEara.IsHitTestVisible = true;
            }
            else
            {
                this.inkHandWriting.Visibility = Visibility.Hidden;
                this.txtCharacter.IsEnabled = true;
                this.inputEara.IsHitTestVisible = true;
            }
        }

        public void LoackCharctor()
        {
            this.isFormHistory = true;
        }

        public void SetTextContent(string text)
        {

        }

        /// <summary>
        /// The pinyin is shown at a quarter of the given size and the text box at double it. For
        /// 40, pinyin is 10 and the box is 80. Zero or negative sizes are ignored.
        /// </summary>
        public void SetSelectionFontSize(double fontSize)
        {
            if (fontSize <= 0)
                return;
            this.phonetic.FontSize = fontSize / 4;
            this.txtCharacter.FontSize = fontSize * 2;
        }

        /// <summary>
        /// A null family leaves both controls unchanged.
        /// </summary>
        public void SetSelectionFontFamily(FontFamily fontFamily)
        {
            if (fontFamily == null)
                return;
            this.phonetic.FontFamily = fontFamily;
            this.txtCharacter.FontFamily = fontFamily;
        }

        /// <summary>
        /// Unlike the other setters, this also recolours the printed character label, not just the
        /// pinyin and the text box. Each control receives its own brush.
        /// </summary>
        public void SetSelectionForeground(Color foreground)
        {
            this.foreground = foreground;
            this.phonetic.Foreground = new SolidColorBrush(foreground);
            this.lblCharacter.Foreground = new SolidColorBrush(foreground);
            this.txtCharacter.Foreground = new SolidColorBrush(foreground);
        }

        public void SetSelectionBold(bool isBold)
        {
            if (isBold)
            {
                // Set through the TextElement attached property. Control.FontWeightProperty is the
                // same property, so GetTextFontFormat reads back what is written here.
                this.phonetic.SetValue(TextElement.FontWeightProperty, FontWeights.Bold);
                this.txtCharacter.SetValue(TextElement.FontWeightProperty, FontWeights.Bold);
            }
            else
            {
                this.phonetic.SetValue(TextElement.FontWeightProperty, FontWeights.Normal);
                this.txtCharacter.SetValue(TextElement.FontWeightProperty, FontWeights.Normal);
            }
        }

        /// <summary>
        /// 设置斜体格式
        /// </summary>
        public void SetSelectionItalic(bool isItalic)
        {
            if (isItalic)
            {
                // Control.FontStyleProperty shares this property's identity, so GetTextFontFormat
                // can read the italic state back.
                this.phonetic.SetValue(TextElement.FontStyleProperty, FontStyles.Italic);
                this.txtCharacter.SetValue(TextElement.FontStyleProperty, FontStyles.Italic);
            }
            else
            {
                this.phonetic.SetValue(TextElement.FontStyleProperty, FontStyles.Normal);
                this.txtCharacter.SetValue(TextElement.FontStyleProperty, FontStyles.Normal);
            }
        }

        /// <summary>
        /// 设置下划线格式
        /// </summary>
        public void SetSelectionUnderLine(bool isUnderLine)
        {
            if (isUnderLine)
            {
                // TextBlock.TextDecorationsProperty and Inline.TextDecorationsProperty are the
                // same dependency property, so GetTextFontFormat can read this value back.
                this.phonetic.SetValue(TextBlock.TextDecorationsProperty, TextDecorations.Underline);
                this.txtCharacter.SetValue(TextBlock.TextDecorationsProperty, TextDecorations.Underline);
            }
            else
            {
                this.phonetic.SetValue(TextBlock.TextDecorationsProperty, null);
                this.txtCharacter.SetValue(TextBlock.TextDecorationsProperty, null);
            }
        }

        /// <summary>
        /// 设置段落对齐
        /// </summary>
        public void SetTextAlignment(TextAlignment alignment)
        {
            // Alignment is applied by running the matching editing command on each control. Any
            // value other than Right, Center or Justify is treated as Left.
            switch (alignment)
            {
                case TextAlignment.Right:
                    EditingCommands.AlignRight.Execute(null, this.phonetic);
                    EditingCommands.AlignRight.Execute(null, this.txtCharacter);
                    break;
                case TextAlignment.Center:
                    EditingCommands.AlignCenter.Execute(null, this.phonetic);
                    EditingCommands.AlignCenter.Execute(null, this.txtCharacter);
                    break;
                case TextAlignment.Justify:
                    EditingCommands.AlignJustify.Execute(null, this.phonetic);
                    EditingCommands.AlignJustify.Execute(null, this.txtCharacter);
                    break;
                case TextAlignment.Left:
                default:
                    EditingCommands.AlignLeft.Execute(null, this.phonetic);
                    EditingCommands.AlignLeft.Execute(null, this.txtCharacter);
                    break;
            }
        }

        // 获取格式
        public FontFormat GetTextFontFormat()
        {
            // Everything is read from the text box alone. The pinyin label gets the same settings,
            // but its values are not consulted.
            FontFormat format = new FontFormat();

            // The text box shows twice the set size, so halving it reports the size that was set:
            // a cell set to 40 has a box size of 80 and reports 40.
            format.FontSize = this.txtCharacter.FontSize / 2;
            format.FontFamily = this.txtCharacter.FontFamily;
            // A brush other than a SolidColorBrush comes back as null.
            format.Foreground = this.txtCharacter.Foreground as SolidColorBrush;
            object ob = this.txtCharacter.GetValue(Control.FontWeightProperty);
            if (ob != DependencyProperty.UnsetValue)
            {
                var fontWeight = (FontWeight)ob;
                // Only Bold counts as bold; weights such as SemiBold report false.
                format.IsBold = fontWeight == FontWeights.Bold;
            }

            object obStyle = this.txtCharacter.GetValue(Control.FontStyleProperty);
            if (obStyle != DependencyProperty.UnsetValue)
            {
                format.IsItalic = (FontStyle)obStyle == FontStyles.Italic;
            }

            ob = this.txtCharacter.GetValue(Inline.TextDecorationsProperty);
            if (ob != DependencyProperty.UnsetValue)
            {
                // SetSelectionUnderLine(false) stores null, which reads as no underline.
                format.IsUnderLine = (ob as TextDecorationCollection)?.Any(p => p.Location == TextDecorationLocation.Underline) == true;
            }

            ob = this.txtCharacter.GetValue(Block.TextAlignmentProperty);
            // Left is reported when no alignment value is available.
            TextAlignment alignment = TextAlignment.Left;
            if (ob != DependencyProperty.UnsetValue)
            {
                alignment = (TextAlignment)ob;
            }
            format.SwTextAlignment = alignment;
            return format;
        }
    }
}
