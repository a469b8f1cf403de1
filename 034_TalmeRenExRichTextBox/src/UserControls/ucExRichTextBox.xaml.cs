/*
 * Extends the RichTextBox RichBox with a hand-placed Caret, growth to fit content, selection
 * formatting, list, indent, spacing and sub/superscript commands, art text coded into the
 * foreground brush and drawn by ArtView, and images either embedded in the document or floating in
 * grid above or beneath the text. Many commands share one pattern: if RichBox lacks focus, enable
 * editing and select everything, apply the change, then restore the selection or move the caret to
 * the end and disable editing. RichBox_TextChanged detects changes by comparing serialized XAML
 * and reports them through DocumentChangedCallback. Image operations raise begin/end events with
 * before-and-after data.
 */
using System.Windows;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using Brasator.Controls.Adorner;
using Brasator.Controls.ResizableImage;
using TalmeRen.Entity.Font;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;
using System.Windows.Media.Animation;
using System;
using System.Linq;
using System.Text;
using System.IO;
using TalmeRen.ExRichTextBox;

namespace TalmeRen.ExRichTextBox.UserControls
{
    /// <summary>
    /// 拓展富文本框
    /// </summary>
    public partial class UcExRichTextBox
    {
        #region 常量/字段
        /// <summary>
        /// 如果设置IsAutoHorizontalExpand=true，则当前的Width属性就会被控件使用
        /// 所以必须重置为-1，否则IsAutoHorizontalExpand就不能起作用了
        /// </summary>
        private double _originalSetWidth = -1;
        /// <summary>
        /// 如果设置IsAutoHorizontalExpand=true，则当前的Height属性就会被控件使用
        /// 所以必须重置为-1，否则IsAutoHorizontalExpand就不能起作用了
        /// </summary>
        private double _originalSetHeight = -1;
        /// <summary>
        /// indent缩进
        /// </summary>
        private const double INDENT = 40;
        /// <summary>
        /// 行高倍数，需要缩放字体的时候每次倍数是0.5，(比如上标或下标需要小于原有字体）
        /// </summary>
        private const double FONT_SIZE_SCALE = 0.5;
        /// <summary>
        /// 1.5倍文本行高
        /// </summary>
        private const double LineSpace1_5 = 55;
        /// <summary>
        /// 2倍文本行高
        /// </summary>
        private const double LineSpace2 = 68;
        /// <summary>
        /// 2.5倍文本行高
        /// </summary>
        private const double LineSpace2_5 = 81;
        /// <summary>
        /// 3倍文本行高
        /// </summary>
        private const double LineSpace3 = 92;
        /// <summary>
        /// 4倍文本行高
        /// </summary>
        private const double LineSpace4 = 100;
        /// <summary>
        /// 艺术样式色值(字符串)枚举值
        /// </summary>
        public static Dictionary<string, SWArtStyle> DictArtColor = null;
        /// <summary>
        /// 艺术样式描边色值(字符串)枚举值
        /// </summary>
        public static Dictionary<SWArtStyle, SolidColorBrush> DictArtStroke = null;
        /// <summary>
        /// 是否内嵌图片类型
        /// </summary>
        public static readonly DependencyProperty IsEnableEmbedImageProperty =
            DependencyProperty.Register("IsEnableEmbedImage", typeof(bool), typeof(UcExRichTextBox),
                new PropertyMetadata(false));
        /// <summary>
        /// 获取/设置 调整是否启用内嵌图片类型
        /// </summary>
        public bool IsEnableEmbedImage
        {
            // Read by TextChanged, PreviewKeyDown, SelectionChanged, LostFocus and the
            // context-menu handlers each time they run, so switching it at runtime takes effect at
            // once.
            get { return (bool)GetValue(IsEnableEmbedImageProperty); }
            set { SetValue(IsEnableEmbedImageProperty, value); }
        }
        /// <summary>
        /// 内容垂直对齐方式
        /// </summary>
        public static readonly DependencyProperty ContentVerticalAlignmentProperty =
            DependencyProperty.Register("ContentVerticalAlignment", typeof(VerticalAlignment), typeof(UcExRichTextBox),
                new PropertyMetadata(VerticalAlignment.Top));
        /// <summary>
        /// 内容垂直对齐
        /// </summary>
        public VerticalAlignment ContentVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(ContentVerticalAlignmentProperty); }
            set { SetValue(ContentVerticalAlignmentProperty, value); }
        }
        /// <summary>
        /// 插入图片事件
        /// </summary>
        public event Action InsertImageEvent;
        /// <summary>
        /// 内嵌图片转换开始事件
        /// </summary>
        public event Action<UcExRichTextBox> ImageEmbedTypeConvertBeginEvent;
        /// <summary>
        /// 内嵌图片转换结束事件
        /// </summary>
        public event Action<UcExRichTextBox, TextImageEmbedTypeConvertData> ImageEmbedTypeConvertEndEvent;
        /// <summary>
        /// 非内嵌图片类型切换事件
        /// </summary>
        public event Action<UcExRichTextBox, Guid, TextItemImageType> UnEmbedImageTypeConvertEvent;
        /// <summary>
        /// 删除非内嵌图片开始事件
        /// </summary>
        public event Action<UcExRichTextBox> UnEmbedImageDeleteBeginEvent;
        /// <summary>
        /// 删除非内嵌图片结束事件
        /// </summary>
        public event Action<UcExRichTextBox, TextUnEmbedImageData> UnEmbedImageDeleteEndEvent;
        /// <summary>
        /// 拖拽非内嵌图片开始事件
        /// </summary>
        public event Action<UcExRichTextBox, TextUnEmbedImageData> UnEmbedImageBeginMoveResizeEvent;
        /// <summary>
        /// 拖拽非内嵌图片结束事件
        /// </summary>
        public event Action<UcExRichTextBox, TextUnEmbedImageData> UnEmbedImageEndMoveResizeEvent;
        /// <summary>
        /// 是否不处理文档变化通知
        /// </summary>
        public bool DoNotHandleDocumentChanged { get; set; }
        /// <summary>
        /// 富文本框大小改变通知
        /// </summary>
        public event Action<double, double> RichTextBoxSizeChanged;
        /// <summary>
        /// 定义KeyDown事件声明
        /// </summary>
        public event KeyEventHandler RichTextBoxPreviewKeyDownEvent;
        /// <summary>
        /// 上下标状态改变通知
        /// </summary>
        public event Action<UcExRichTextBox, BaselineAlignment> BaselineAlignmentStateChanged;
        /// <summary>
        /// 行间距改变
        /// </summary>
        public event Action<UcExRichTextBox, double> LineSpaceChanged;
        /// <summary>
        /// 是列表或者数字列表改变
        /// </summary>
        public event Action<UcExRichTextBox, TextMarkerStyle> MarkerStyleChanged;
        /// <summary>
        /// 文档内容发生变化通知
        /// </summary>
        public event Action<string, string> DocumentChangedCallback;
        /// <summary>
        /// 获取/设置 富文本框文本
        /// </summary>
        public string StrTextContent
        {
            get
            {
                // The text of the whole document, paragraph breaks included. Trim removes leading
                // and trailing whitespace and breaks, so a document holding only blank paragraphs
                // gives an empty string.
                var textRange = new TextRange(RichBox.Document.ContentStart, RichBox.Document.ContentEnd);
                return textRange.Text.Trim();
            }
        }
        /// <summary>
        /// 是否处于编辑状态
        /// </summary>
        public bool IsEditing
        {
            // Many commands branch on this value. When RichBox is not focused, they select
            // everything first and turn editing off again afterwards.
            get { return RichBox.IsFocused; }
        }
        /// <summary>
        /// 是否水平自动扩大
        /// </summary>
        public bool IsAutoHorizontalExpand
        {
            get { return (bool)GetValue(IsAutoHorizontalExpandProperty); }
            set { SetValue(IsAutoHorizontalExpandProperty, value); }
        }
        /// <summary>
        /// 是否水平自动扩大依赖属性
        /// </summary>
        public static readonly DependencyProperty IsAutoHorizontalExpandProperty =
            DependencyProperty.Register("IsAutoHorizontalExpand", typeof(bool), typeof(UcExRichTextBox),
                new PropertyMetadata(false, (s, a) =>
                {
                    // Only switching the property on does anything. A NaN (auto) Width is replaced
                    // by 20, and an explicit Width is left for the Loaded handler to record as the
                    // floor.
                    if ((bool)a.NewValue)
                    {
                        UcExRichTextBox uc = s as UcExRichTextBox;
                        if (double.IsNaN(uc.Width))
                        {
                            //预料最少一个字的宽度
                            uc.Width = 20;
                        }
                    }
                }));
        /// <summary>
        /// 是否鼠标左键正在按下
        /// </summary>
        private bool _isEmbedImageMouseDown = true;
        /// <summary>
        /// 记录所有的内嵌图片
        /// </summary>
        private List<Image> _allEmbedImages = new List<Image>();
        /// <summary>
        /// 记录所有非内嵌图片
        /// </summary>
        private List<UcResizableImage> _allUndergroundImages = new List<UcResizableImage>();
        /// <summary>
        /// 记录上一次的节点
        /// </summary>
        private TextPointer _lastEndPointer = null;
        /// <summary>
        /// 切换图片类型时，图片布局弹窗是否打开
        /// </summary>
        private bool _isPopupImgLayoutOpenWhenDragStart = false;
        /// <summary>
        /// 在右键时，记录之前的文档
        /// </summary>
        private string oldDocument = "<FlowDocument AllowDrop=\"True\" NumberSubstitution.CultureSource=\"User\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph /></FlowDocument>";
        /// <summary>
        /// 是否鼠标右击点落在图片上
        /// </summary>
        private bool _isRightBtnOnImage = false;
        /// <summary>
        /// 标识是否已经上浮
        /// </summary>
        private bool _isTempFloating = false;
        /// <summary>
        /// 判断是否是第一次设置MarkerStyle
        /// </summary>
        private bool _isFirstSetMarkerStyle = true;
        /// <summary>
        /// 设置文字的艺术样式时，记录各部分文字所占绘画区域的信息
        /// </summary>
        private List<TextArtParam> lstArtParam = new List<TextArtParam>();
        /// <summary>
        /// 上一次的文本内容
        /// </summary>
        private string OldText;
        /// <summary>
        /// 文本内容是否发生了变化
        /// </summary>
        private bool hasTextChanged;
        #endregion

        #region 构造&属性
        public UcExRichTextBox()
        {
            // Must run first: InitEvent and the rest of the class use the named elements it
            // creates, such as RichBox, Caret, grid and the popups.
            InitializeComponent();

            // Fills the static art dictionaries read by SetForeground, GetTextFontFormat,
            // SetSelectionArtStyle and DrawTextArt before any of them can run.
            InitArtColor();
            InitEvent();
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            this.RichBox.SizeChanged += RichBox_SizeChanged;
            RichBox.GotFocus += (sender, e) =>
            {
                // On focus, the above-button popup opens only if some floating image lies beneath
                // the text.
                popupImageAbove.IsOpen = _allUndergroundImages.Any();
                Caret.Visibility = Visibility.Visible;
            };
            RichBox.KeyUp += (sender, e) =>
            {
                // KeyUp acts only after a TextChanged that altered plain text. Formatting-only
                // changes redraw art inside TextChanged instead.
                if (hasTextChanged == false)
                {
                    return;
                }
                // Cleared before the work, so each text change is handled once even if several
                // keys are released.
                hasTextChanged = false;
                this.MoveCustomCaret();
                this.DrawTextArt();
            };
            RichBox.TextChanged += RichBox_TextChanged;
            this.Loaded += UcExRichTextBox_Loaded;
        }
        #endregion

        #region 根据内容调整尺寸
        /// <summary>
        /// 根据内容调整控件的宽高
        /// </summary>
        private void AdjustSizeByContent()
        {
            // Measures the whole document as one unwrapped FormattedText and adds the widest block
            // offset and the horizontal page padding. Example: block offset 40, text width 100,
            // padding 5 and 5 gives a content width of 150. With no floor, RichBox.Width becomes
            // 150, clamped between MinWidth and MaxWidth. With a floor of 200, the width stays as
            // it is until the content exceeds 200.
            FormattedText formattedText = GetFormattedText(RichBox.Document);
            bool isWidthChanged = true;
            bool isHeightChanged = true;
            double maxMarginLeft = GetMaxBlockMarginLeft();
            double paddingLeft = GetDoubleValue(RichBox.Document.PagePadding.Left);
            double paddingRight = GetDoubleValue(RichBox.Document.PagePadding.Right);
            double contentWidth = maxMarginLeft + formattedText.WidthIncludingTrailingWhitespace + paddingLeft + paddingRight;
            // -1 means size strictly follows content. Otherwise the recorded width holds until the
            // content passes it, and then the floor is dropped for good.
            if (_originalSetWidth == -1)
            {
                RichBox.Width = Math.Min(this.MaxWidth, Math.Max(this.MinWidth, contentWidth));
            }
            else if (contentWidth > _originalSetWidth)
            {
                _originalSetWidth = -1;
                RichBox.Width = Math.Min(this.MaxWidth, Math.Max(this.MinWidth, contentWidth));
            }
            else
            {
                isWidthChanged = false;
            }

            // Height uses the FormattedText height alone, with no page padding or block margins,
            // under the same floor rule as the width.
            if (_originalSetHeight == -1)
            {
                RichBox.Height = Math.Min(this.MaxHeight, Math.Max(this.MinHeight, formattedText.Height));
            }
            else if (formattedText.Height > _originalSetHeight)
            {
                _originalSetHeight = -1;
                RichBox.Height = Math.Min(this.MaxHeight, Math.Max(this.MinHeight, formattedText.Height));
            }
            else
            {
                isHeightChanged = false;
            }

            // An empty document measures 0 high. A one-paragraph document with default font
            // settings is measured instead, so the box keeps the height of one line.
            if (RichBox.Height == 0)
            {
                //空文档时至少保留一行文字的高度
                FormattedText emptyText = GetFormattedText(CreateFlowDocumentByContent(""));
                RichBox.Height = emptyText.Height;
                isHeightChanged = true;
            }
            // The outer control copies only the dimensions that changed, so while a floor applies
            // its size stays as originally set.
            if (isWidthChanged)
            {
                this.Width = RichBox.Width;
            }
            if (isHeightChanged)
            {
                this.Height = RichBox.Height;
            }
        }
        /// <summary>
        /// 获取所有段落中最大的左边距（包含首行缩进和列表的偏移）
        /// </summary>
        /// <returns></returns>
        private double GetMaxBlockMarginLeft()
        {
            // Only top-level blocks are examined. Items inside a List are not visited, but the
            // List's margin, MarkerOffset and left padding are added together. Example: a
            // paragraph with margin 40 and TextIndent 20 counts as 60. Unset (NaN) parts count as
            // 0.
            double maxLeft = 0;
            foreach (Block block in RichBox.Document.Blocks)
            {
                double left = GetDoubleValue(block.Margin.Left);
                var paragraph = block as Paragraph;
                if (paragraph != null)
                {
                    left += GetDoubleValue(paragraph.TextIndent);
                }
                else
                {
                    var list = block as List;
                    if (list != null)
                    {
                        left += GetDoubleValue(list.MarkerOffset);
                        left += GetDoubleValue(list.Padding.Left);
                    }
                }
                if (left > maxLeft)
                {
                    maxLeft = left;
                }
            }
            return maxLeft;
        }
        /// <summary>
        /// NaN时返回0
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double GetDoubleValue(double value)
        {
            // Unset margins, padding and indents can be NaN, and a single NaN would turn every sum
            // that includes it into NaN.
            if (double.IsNaN(value))
            {
                return 0;
            }
            return value;
        }
        /// <summary>
        /// 获取内容宽度
        /// </summary>
        /// <returns></returns>
        public double GetContentWidth()
        {
            // Caps the measured text width at ActualWidth and then adds the horizontal page
            // padding. Unlike AdjustSizeByContent, it uses Width without trailing whitespace and
            // ignores block margins.
            FormattedText formattedText = GetFormattedText(RichBox.Document);
            double paddingLeft = GetDoubleValue(RichBox.Document.PagePadding.Left);
            double paddingRight = GetDoubleValue(RichBox.Document.PagePadding.Right);
            return Math.Min(this.ActualWidth, formattedText.Width) + paddingLeft + paddingRight;
        }
        /// <summary>
        /// 获取内容高度
        /// </summary>
        /// <returns></returns>
        public double GetContentHeight()
        {
            // ExtentHeight is the laid-out height of the content, so wrapping is included here,
            // unlike the FormattedText measurement.
            double paddingTop = GetDoubleValue(RichBox.Document.PagePadding.Top);
            double paddingBottom = GetDoubleValue(RichBox.Document.PagePadding.Bottom);
            return RichBox.ExtentHeight + paddingTop + paddingBottom;
        }
        /// <summary>
        /// 根据文档生成带格式的文本，用于计算文本尺寸
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private static FormattedText GetFormattedText(FlowDocument doc)
        {
            // Builds one FormattedText from GetText using the document's font, then overlays each
            // Run's font family, size, stretch, style, weight, brush and decorations on that run's
            // own span. No MaxTextWidth is set, so lines break only at the inserted newlines.
            FormattedText formattedText = new FormattedText(GetText(doc), CultureInfo.CurrentCulture, doc.FlowDirection,
                new Typeface(doc.FontFamily, doc.FontStyle, doc.FontWeight, doc.FontStretch), doc.FontSize, doc.Foreground);
            // Walks the same element sequence as GetText, so offsets match the string. Example:
            // runs "ab" and "c" in one paragraph give "abc\r\n". "ab" styles offsets 0–1 and "c"
            // styles offset 2.
            int offset = 0;
            foreach (TextElement element in GetRunsAndParagraphs(doc))
            {
                var run = element as Run;
                if (run != null)
                {
                    int count = run.Text.Length;
                    formattedText.SetFontFamily(run.FontFamily, offset, count);
                    formattedText.SetFontSize(run.FontSize, offset, count);
                    formattedText.SetFontStretch(run.FontStretch, offset, count);
                    formattedText.SetFontStyle(run.FontStyle, offset, count);
                    formattedText.SetFontWeight(run.FontWeight, offset, count);
                    formattedText.SetForegroundBrush(run.Foreground, offset, count);
                    formattedText.SetTextDecorations(run.TextDecorations, offset, count);
                    offset += count;
                }
                else
                {
                    // Paragraph and LineBreak ends contributed Environment.NewLine in GetText, so
                    // the offset skips the same number of characters.
                    offset += Environment.NewLine.Length;
                }
            }
            return formattedText;
        }
        /// <summary>
        /// 获取文档的纯文本，段落和换行以换行符表示
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private static string GetText(FlowDocument doc)
        {
            // A Run contributes its text and any other yielded element contributes a newline.
            // Embedded images and other inline containers add nothing.
            StringBuilder builder = new StringBuilder();
            foreach (TextElement element in GetRunsAndParagraphs(doc))
            {
                var run = element as Run;
                builder.Append(run == null ? Environment.NewLine : run.Text);
            }
            return builder.ToString();
        }
        /// <summary>
        /// 按顺序枚举文档中的Run、Paragraph和LineBreak
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private static IEnumerable<TextElement> GetRunsAndParagraphs(FlowDocument doc)
        {
            // Steps through every context position and yields an element when the next symbol is
            // its closing tag, so each Run, Paragraph and LineBreak appears once, in closing
            // order: a Run comes before the Paragraph that contains it.
            for (TextPointer position = doc.ContentStart;
                 position != null && position.CompareTo(doc.ContentEnd) <= 0;
                 position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                // Positions in front of text, opening tags or embedded objects are passed over.
                if (position.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.ElementEnd)
                {
                    continue;
                }
                DependencyObject parent = position.Parent;
                if (parent is Run || parent is Paragraph || parent is LineBreak)
                {
                    yield return (TextElement)parent;
                }
            }
        }
        #endregion

        /// <summary>
        /// 设置是否可以编辑
        /// </summary>
        /// <param name="isEnable">是否可编辑</param>
        /// <param name="isHitTest">是否响应鼠标</param>
        public void SetIsEnableEdit(bool isEnable, bool isHitTest = true)
        {
            // Hit testing is set first. Enabling tries to focus RichBox, which makes IsEditing
            // true. Disabling hands logical focus to the nearest focusable ancestor through
            // MoveRichTextBoxFocus.
            this.IsHitTestVisible = isHitTest;
            RichBox.IsEnabled = isEnable;
            if (isEnable)
            {
                RichBox.Focus();
                return;
            }
            MoveRichTextBoxFocus();
        }

        public void PrepareToInput()
        {
            // Layout is updated before focusing so the selection and caret positions are valid.
            // Input is then accepted while mouse hit testing is off and the custom caret is
            // transparent.
            this.RichBox.UpdateLayout();
            this.IsHitTestVisible = false; // 富文本框只有输入的时候才能响应鼠标操作
            this.RichBox.IsEnabled = true; //为什么要设置IsEnabled=true?因为要输入。
            Caret.Opacity = 0; //输入时不显示光标
            RichBox.Focus();
            //修改样式时全选文本，用于修改全材质不生效的问题
            var textContent = this.StrTextContent;
            if (!String.IsNullOrEmpty(textContent) && textContent != "\r\n")//当文本内容非空时才全选
            {
                // Nonempty text is selected with a transparent selection brush, so later style
                // calls reach all the text without a visible highlight. RestoreToNormalInputStatus
                // undoes this.
                TempSelectedAll();
                RichBox.SelectionBrush = Brushes.Transparent;//隐藏选中的文字
            }
        }

        public void RestoreToNormalInputStatus()
        {
            // Shows the caret, collapses the selection to the end while the selection handler is
            // detached, and clears the local SelectionBrush so the styled brush applies again.
            Caret.Opacity = 1;//输入完成后显示光标
            RichBox.SelectionChanged -= RichBox_SelectionChanged;
            MoveCaretToEnd();
            RichBox.SelectionChanged += RichBox_SelectionChanged;
            RichBox.ClearValue(TextBoxBase.SelectionBrushProperty);
        }
        /// <summary>
        /// 获取文本块有效大小，这个方法主要是应用于图片批注的情况，能获取全部文本需要的尺寸
        /// </summary>
        /// <returns></returns>
        public Size GetExtentSize()
        {
            // Extent size covers all laid-out content, including any part scrolled out of view.
            var width = RichBox.ExtentWidth;
            var height = RichBox.ExtentHeight;
            return new Size(width, height);
        }
        /// <summary>
        /// 选中输入框中所有文本，但是屏蔽此操作导致的文本选择改变事件(在输入隐藏时用户看不见这段文本被选中了)
        /// </summary>
        private void TempSelectedAll()
        {
            // Detaching the handler keeps caret, toolbar and image updates from firing for a
            // selection the user does not see. The same detach, act, reattach pattern appears
            // wherever a selection is made programmatically.
            RichBox.SelectionChanged -= RichBox_SelectionChanged;
            RichBox.SelectAll();
            RichBox.SelectionChanged += RichBox_SelectionChanged;
        }
        /// <summary>
        /// 选择某区域文本，但是屏蔽此操作导致的文本选择改变事件
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        private void SelectText(TextPointer start, TextPointer end)
        {
            // Same detach pattern as TempSelectedAll, for an arbitrary range.
            RichBox.SelectionChanged -= RichBox_SelectionChanged;
            RichBox.Selection.Select(start, end);
            RichBox.SelectionChanged += RichBox_SelectionChanged;
        }
        /// <summary>
        /// 当用户没有选中文本的时候是无法设置字体的，所以需要这个方法来判断设置字体以避免报错
        /// </summary>
        /// <param name="dependencyProperty"></param>
        /// <param name="value"></param>
        private void DoNormalFontSetting(DependencyProperty dependencyProperty, object value)
        {
            // Saves the selection (often an empty caret), applies the value to the whole document,
            // then reselects the saved range. Example: with only a caret, choosing bold makes all
            // text bold and leaves the caret where it was. Block.X and Inline.X font identifiers
            // are the same inherited TextElement fields.
            var start = RichBox.Selection.Start;
            var end = RichBox.Selection.End;
            TempSelectedAll();
            RichBox.Selection.ApplyPropertyValue(dependencyProperty, value);
            SelectText(start, end);
        }
        /// <summary>
        /// 放大或者缩小字体
        /// </summary>
        /// <param name="scale">缩放倍数</param>
        public void ScaleFontSize(double scale)
        {
            // A document with no blocks is left unchanged.
            if (!RichBox.Document.Blocks.Any())
            {
                return;
            }

            // Scaling works on the serialized XAML rather than on the element tree. Each FontSize
            // attribute is multiplied and rounded to a whole number with F0, then the document is
            // reloaded. Example: scale 1.5 turns FontSize="16" into "24" and FontSize="13" into
            // "20" (19.5 rounded).
            string xmlDoc = GetDocumentXmlString();
            //如果没有设置文字大小，直接缩放文档的字体大小
            if (!xmlDoc.Contains("FontSize=\""))
            {
                // When no element sets FontSize, only the document-level size changes, and the
                // runs inherit it.
                RichBox.Document.FontSize = RichBox.Document.FontSize * scale;
                return;
            }

            string docTemp = xmlDoc;
            // findIndex moves to the closing quote of each value, so the search continues after
            // the attribute just handled. The edits go into docTemp, so later searches run on the
            // edited text.
            int findIndex = 0;
            while (findIndex < docTemp.Length)
            {
                int searchIndex = docTemp.IndexOf("FontSize=\"", findIndex);
                if (searchIndex < 0)
                {
                    break;
                }
                int startIndex = searchIndex + "FontSize=\"".Length;
                int endIndex = docTemp.IndexOf("\"", startIndex);
                // When there is no closing quote, the search resumes after the attribute name
                // instead of stopping.
                if (endIndex < 0)
                {
                    findIndex = startIndex;
                    continue;
                }
                findIndex = endIndex;
                double oldFontSize;
                // Values that do not parse as a number are left unchanged.
                if (double.TryParse(docTemp.Substring(startIndex, endIndex - startIndex), out oldFontSize))
                {
                    double newFontSize = oldFontSize * scale;
                    //修改xmlDoc的值从第startIndex到endIndex的值为newFontSize的值
                    docTemp = ReplaceStringOnce(docTemp, newFontSize.ToString("F0"), startIndex, endIndex);
                }
            }
            // Reloading replaces the document, hides the image popup and moves the caret to the
            // end.
            SetXmlDocument(docTemp);
        }

        /// <summary>
        /// 替换特殊的指定位置的字符串
        /// </summary>
        /// <param name="strAll">原字符串</param>
        /// <param name="strReplaceTo">需要替换掉原来文字的新的文字</param>
        /// <param name="startIndex">从原字符串的哪里开始替换</param>
        /// <param name="endIndex">到原字符串的哪里结束替换</param>
        /// <returns></returns>
        private string ReplaceStringOnce(string strAll, string strReplaceTo, int startIndex, int endIndex)
        {
            // Replaces the characters from startIndex up to, but not including, endIndex. Example:
            // for FontSize="16", startIndex points at 1 and endIndex at the closing quote, so "16"
            // is replaced and the quote stays. An out-of-range index returns the string unchanged.
            if (startIndex >= strAll.Length || endIndex >= strAll.Length)
            {
                return strAll;
            }
            //注意这个是先删除再插入的
            strAll = strAll.Remove(startIndex, endIndex - startIndex);
            return strAll.Insert(startIndex, strReplaceTo);
        }
        #region 事件处理

        /// <summary>
        /// 控件加载时，检查宽度高度初始值
        /// </summary>
        private void UcExRichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribed at once, so the floor capture and empty-document reset happen on the
            // first load only.
            Loaded -= UcExRichTextBox_Loaded;
            // An explicit positive Width or Height becomes the floor for AdjustSizeByContent. A
            // NaN size fails the > 0 test and leaves the -1 default.
            if (IsAutoHorizontalExpand)
            {
                //设置控件的宽度、高度为自动扩展的最小宽高
                if (Width > 0)
                {
                    _originalSetWidth = Width;
                }
                if (Height > 0)
                {
                    _originalSetHeight = Height;
                }
                if (RichBox?.Document != null)
                {
                    var xmlDocument = GetDocumentXmlString();
                    // A document that IsNullDocument judges empty is replaced with a document
                    // built from an empty string.
                    if (IsNullDocument(xmlDocument))
                    {
                        SetTextContent("");
                    }
                }
            }
            // DrawTextArt returns early before load, so this is the first point at which existing
            // art text can be drawn.
            DrawTextArt();
        }
        /// <summary>
        /// 按键被按下，对选中的图片进行删除以及其他的事件通知上层
        /// </summary>
        private void RichBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //通知上层
            RichTextBoxPreviewKeyDownEvent?.Invoke(sender, e);
            // Image deletion applies only to Delete and Back with embedded images enabled. With
            // the layout popup open, a floating target goes through the delete path its own button
            // uses; otherwise an embedded image carrying an adorner is deleted. With the popup
            // closed, a floating image showing its thumbs is deleted first. Marking the key
            // handled stops RichTextBox from also deleting text.
            if (!IsEnableEmbedImage)
            {
                return;
            }
            if (e.Key != Key.Delete && e.Key != Key.Back)
            {
                return;
            }
            if (popupImageLayout.IsOpen)
            {
                UcResizableImage ucImage = popupImageLayout.PlacementTarget as UcResizableImage;
                if (ucImage != null)
                {
                    UcResizableImg_DeleteImageEvent(ucImage);
                    e.Handled = true;
                }
                else if (CheckDeleteEmbedImage())
                {
                    e.Handled = true;
                }
            }
            else
            {
                var firstSelectedImg = grid.Children.OfType<UcResizableImage>().FirstOrDefault(a => a.ResizeThumbVisibility == Visibility.Visible);
                if (firstSelectedImg != null)
                {
                    UcResizableImg_DeleteImageEvent(firstSelectedImg);
                    e.Handled = true;
                }
                else if (CheckDeleteEmbedImage())
                {
                    e.Handled = true;
                }
            }
        }

        private void RichBox_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Scrolls that leave the extent height unchanged are ignored, so subscribers hear only
            // about content growing or shrinking.
            if (e.ExtentHeightChange == 0)
            {
                return;
            }
            RichTextBoxSizeChanged?.Invoke(e.ExtentHeight, e.ExtentHeightChange);
        }
        /// <summary>
        /// 当控件大小改变时，刷新尺寸
        /// </summary>
        private void RichBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // An open popup is closed and reopened so it recomputes its placement against its
            // resized target.
            if (popupImageLayout.IsOpen)
            {
                popupImageLayout.IsOpen = false;
                popupImageLayout.IsOpen = true;
            }
            if (popupImageAbove.IsOpen)
            {
                popupImageAbove.IsOpen = false;
                popupImageAbove.IsOpen = true;
            }
            // The caret is placed again on every size change, because wrapping can move the
            // caret's character.
            MoveCustomCaret();

            //富文本尺寸改变时重新绘制艺术字
            if (e.WidthChanged || e.HeightChanged)
            {
                // Art positions come from character rectangles, which shift when the box is
                // resized.
                this.DrawTextArt();
            }
        }

        private void RichBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Handler order: resize to content, report a changed XAML against oldDocument,
                // sync embedded images, then tell text edits apart from formatting-only changes.
                if (IsAutoHorizontalExpand)
                {
                    AdjustSizeByContent();
                }
                // The whole document is serialized on each change. oldDocument is advanced even
                // when NotifyDocumentChanged returned early.
                string xmlDocument = GetDocumentXmlString();
                if (xmlDocument != oldDocument)
                {
                    NotifyDocumentChanged(xmlDocument);
                }
                oldDocument = xmlDocument;

                if (IsEnableEmbedImage)
                {
                    UpdateEmbedImage();
                }

                var textRange = new TextRange(RichBox.Document.ContentStart, RichBox.Document.ContentEnd);
                // Equal plain text means only formatting or embedded objects changed. Art is
                // redrawn here unless a command holding isPropertySetting will redraw it itself.
                // New text instead sets hasTextChanged and leaves the caret and art to the KeyUp
                // handler.
                if (OldText == textRange.Text)
                {
                    hasTextChanged = false;
                    if (isPropertySetting == false)
                        this.DrawTextArt();
                    return;
                }
                else
                {
                    OldText = textRange.Text;
                    hasTextChanged = true;
                }


            }
            catch (Exception ex)
            {
                // Errors are shown in a message box instead of escaping the event handler.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 设置富文本内容
        /// </summary>
        /// <param name="strContent"></param>
        public void SetTextContent(string strContent)
        {
            // Replaces the document outright, so all formatting, lists and embedded images are
            // dropped.
            RichBox.Document = CreateFlowDocumentByContent(strContent);
        }
        /// <summary>
        /// 根据内容创建FlowDocument
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private FlowDocument CreateFlowDocumentByContent(string content)
        {
            // Splits only on CRLF and drops empty pieces, producing one Paragraph with one Run per
            // piece. Example: "a\r\n\r\nb" gives paragraphs "a" and "b", so the blank line is
            // lost. Text without CRLF, including "", gives one paragraph. "\r\n" alone gives a
            // document with no blocks.
            List<Paragraph> paraList = new List<Paragraph>();
            if (content.Contains("\r\n"))
            {
                foreach (var t in content.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    paraList.Add(CreateParagraph(t));
                }
            }
            else
            {
                paraList.Add(CreateParagraph(content));
            }
            FlowDocument flowDocument = new FlowDocument();
            flowDocument.Blocks.AddRange(paraList);
            return flowDocument;
        }
        /// <summary>
        /// 创建段落
        /// </summary>
        /// <param name="text">文本</param>
        /// <returns></returns>
        private Paragraph CreateParagraph(string text)
        {
            return new Paragraph(new Run { Text = text });
        }
        /// <summary>
        /// 设置XML格式化的文档
        /// </summary>
        /// <param name="strXml">XML格式化的文档</param>
        public void SetXmlDocument(string strXml)
        {
            // The string must be FlowDocument XAML; a load failure surfaces as an exception to the
            // caller. Afterwards, the image popup is closed and layout is forced so that character
            // rectangles are valid for placing the caret at the end.
            var doc = (FlowDocument)XamlReader.Load(XmlReader.Create(new StringReader(strXml)));
            RichBox.Document = doc;
            HidePopup();
            this.UpdateLayout();//富文本框设置值完以后立即更新布局避免闪烁
            MoveCaretToEnd();//设置值以后光标总是会跑到头部，为了用户的体验，要求默认显示在最后
            MoveCustomCaret();
        }
        /// <summary>
        /// 判断是否是空文档
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <returns></returns>
        public bool IsNullDocument(string xmlDocument)
        {
            // Parses the XAML as plain XML and checks the first child of the root's first child,
            // which for serialized FlowDocument XAML is the first block. The result is empty when
            // that block has no inner text; later blocks are not examined. A root with no children
            // also counts as empty.
            var stringReader = new StringReader(xmlDocument);
            var xReader = XmlReader.Create(stringReader);
            var xDocument = new XmlDocument();
            xDocument.Load(xReader);
            if (xDocument.FirstChild != null && xDocument.FirstChild.FirstChild != null)
            {
                return string.IsNullOrEmpty(xDocument.FirstChild.ChildNodes[0].InnerText);
            }

            return true;
        }
        /// <summary>
        /// 文档发生了变化
        /// </summary>
        /// <param name="newDocument"></param>
        private void NotifyDocumentChanged(string newDocument)
        {
            // No callback is raised when the text matches the baseline or when notifications are
            // switched off. Otherwise the callback receives the old and new XAML and the baseline
            // advances. It is also called after an adorner resize, with oldDocument snapshotted at
            // drag start.
            if (oldDocument == newDocument || DoNotHandleDocumentChanged)
            {
                return;
            }
            DocumentChangedCallback?.Invoke(oldDocument, newDocument);
            oldDocument = newDocument;
        }

        /// <summary>
        /// 获取XAML字符串
        /// </summary>
        public string GetDocumentXmlString()
        {
            // Serializes the live document. Change detection, FontSize scaling, image conversion
            // events and DeleteEmbedImage all work on this string.
            return XamlWriter.Save(RichBox.Document);
        }
        /// <summary>
        /// 获取页面的边线大小
        /// </summary>
        public Thickness GetDocPagePadding()
        {
            return RichBox.Document.PagePadding;
        }

        private void UpdateEmbedImage()
        {
            // Reconciles _allEmbedImages with the Image elements found in RichBox. allimages
            // starts as a copy of the tracked list and ends up holding the images no longer
            // present. Example: tracked {A, B} and found {B, C} registers C, drops A, and leaves
            // {B, C}.
            var lstEmbedImages = FlowDocumentHelper.FindEmbedElements<Image>(RichBox);
            List<Image> allimages = new List<Image>(_allEmbedImages);
            foreach (var image in lstEmbedImages)
            {
                //已经存在的
                if (_allEmbedImages.Contains(image))
                {
                    allimages.Remove(image);
                    continue;
                }
                // New images get their mouse, size and right-click handlers here before being
                // tracked.
                RegisterEmbedImageEvent(image);
                _allEmbedImages.Add(image);
            }
            foreach (var image in allimages)
            {
                _allEmbedImages.Remove(image);
            }
        }
        /// <summary>
        /// Raised after each handled selection change with the format at the selection. The
        /// FontFormat is null when reading it failed.
        /// </summary>
        public event TextSelectionDelegate TextSelectionChanged;
        public delegate void TextSelectionDelegate(object sender, FontFormat font);
        /// <summary>
        /// 处理选定文本块改变事件
        /// </summary>
        private void RichBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            //更新光标大小
            if (IsEnableEmbedImage)
            {
                // A selection change that follows a press on an embedded image is consumed by
                // clearing the flag, so the image keeps its adorner and popup. Any other change
                // records the selection end as the image insertion point and hides image handles
                // and the layout popup, but not the above-button popup.
                if (!_isEmbedImageMouseDown)
                {
                    _lastEndPointer = RichBox.Selection.End;
                    HideAllImageRelateElement(false);
                }
                else
                {
                    _isEmbedImageMouseDown = false;
                }
            }
            MoveCustomCaret();
            FontFormat curFontFormat = GetTextFontFormat();
            // State notifications are sent only while RichBox has focus, and each getter runs only
            // when its event has a subscriber.
            if (IsEditing)
            {
                if (BaselineAlignmentStateChanged != null)
                {
                    BaselineAlignment baselineAlignment = GetBaselineAlignment();
                    BaselineAlignmentStateChanged(this, baselineAlignment);
                }
                if (LineSpaceChanged != null)
                {
                    double lineSpaceValue = GetSelectionLineSpace();
                    LineSpaceChanged(this, lineSpaceValue);
                }
                if (MarkerStyleChanged != null)
                {
                    TextMarkerStyle markerStyle = GetTextMarkerStyle();
                    MarkerStyleChanged(this, markerStyle);
                }
            }
            //更新字体工具栏状态
            if (TextSelectionChanged != null)
            {
                // Sent whether or not RichBox has focus.
                TextSelectionChanged(this, curFontFormat);
            }
            MoveCustomCaret();
        }

        void CommandBinding_CanExecute(object sender,
                                       CanExecuteRoutedEventArgs e)
        {
            // A clipboard image is discarded and the event marked handled with CanExecute left
            // false, so the bound command is refused.
            if (Clipboard.ContainsImage())
            {
                e.Handled = true;
                Clipboard.Clear();
            }
        }
        #endregion
        #region 设置字体属性
        /// <summary>
        /// 设置文字的字体大小
        /// </summary>
        /// <param name="fontSize">字体大小的数值</param>
        public void SetSelectionFontSize(double fontSize)
        {
            // When RichBox is unfocused, editing is switched on for this call and back off
            // afterwards. With no selected text the size goes to the whole document; otherwise it
            // goes to the selection.
            var isChangedEdit = false;
            if (!IsEditing)
            {
                isChangedEdit = true;
                SetIsEnableEdit(true, true);
            }
            if (String.IsNullOrEmpty(RichBox.Selection.Text))
            {
                DoNormalFontSetting(Block.FontSizeProperty, fontSize);
            }
            else
            {
                RichBox.Selection.ApplyPropertyValue(Inline.FontSizeProperty, fontSize);
            }
            if (isChangedEdit)
            {
                SetIsEnableEdit(false, true);
                MoveRichTextBoxFocus();
            }
        }
        /// <summary>
        /// 字体大小刷模式
        /// </summary>
        /// <param name="fontSize">要设置的字体大小</param>
        public void FontSizeBrushMode(double fontSize)
        {
            //当前选择文本为空时,返回
            if (string.IsNullOrEmpty(RichBox.Selection.Text))
                return;
            // Unlike SetSelectionFontSize, brush mode does not fall back to the whole document; an
            // empty selection has already returned.
            RichBox.Selection.ApplyPropertyValue(Inline.FontSizeProperty, fontSize);
        }
        /// <summary>
        /// 设置文字的字体样式
        /// </summary>
        /// <param name="fontFamily"></param>
        public void SetSelectionFontFamily(FontFamily fontFamily)
        {
            // Same whole-document fallback as the size setter, but without switching edit mode, so
            // an unfocused RichBox is changed directly.
            if (String.IsNullOrEmpty(RichBox.Selection.Text))
            {
                DoNormalFontSetting(Block.FontFamilyProperty, fontFamily);
            }
            else
            {
                RichBox.Selection.ApplyPropertyValue(Inline.FontFamilyProperty, fontFamily);
            }
        }
        /// <summary>
        /// 字体刷模式
        /// </summary>
        /// <param name="fontFamily">字体样式</param>
        public void FontFamilyBrushMode(FontFamily fontFamily)
        {
            //当前选择文本为空时,返回
            if (string.IsNullOrEmpty(RichBox.Selection.Text))
                return;
            RichBox.Selection.ApplyPropertyValue(Inline.FontFamilyProperty, fontFamily);
        }
        /// <summary>
        /// 设置文字的字体颜色
        /// </summary>
        /// <param name="foreground"></param>
        public void SetSelectionForeground(Color foreground)
        {
            // Delegates to SetForeground, which keeps each art character's style group while
            // changing its color.
            SetForeground(foreground);
        }

        /// <summary>
        /// 判断是是否艺术颜色
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private bool ColorHasArtFlag(string color)
        {
            // Accepts only a nine-character #AARRGGBB string whose alpha pair is 01, 02 or 03.
            // SetForeground writes such values to keep an art group in the alpha byte and the
            // user's color in RGB. Example: "#02FF0000" returns true; "#FFFF0000" and "#F00"
            // return false.
            if (color.Length == 9 && color.Substring(0, 1) == "#")
            {
                switch (color.Substring(1, 2))
                {
                    case "01":
                    case "02":
                    case "03":
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取艺术风格
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private SWArtStyle GetColorArtStyle(string color)
        {
            // Maps each alpha-coded group to the first style of that group: 01 gives ArtStyle1, 02
            // gives ArtStyle4 and 03 gives ArtStyle7. Anything else gives ArtStyleNull. This
            // matches SetForeground, where styles 1–3, 4–6 and 7–9 collapse to 01, 02 and 03.
            if (color.Length == 9 && color.Substring(0, 1) == "#")
            {
                switch (color.Substring(1, 2))
                {
                    case "01":
                        return SWArtStyle.ArtStyle1;
                    case "02":
                        return SWArtStyle.ArtStyle4;
                    case "03":
                        return SWArtStyle.ArtStyle7;
                }
            }
            return SWArtStyle.ArtStyleNull;
        }

        /// <summary>
        /// Set while a formatting command runs, so RichBox_TextChanged skips its own DrawTextArt;
        /// the command redraws once at the end.
        /// </summary>
        bool isPropertySetting = false;

        /// <summary>
        /// 设置字体颜色
        /// </summary>
        /// <param name="color"></param>
        private void SetForeground(Color color)
        {
            // Nothing happens before load. The selection is saved so the finally block can restore
            // it.
            if (IsLoaded == false)
                return;
            isPropertySetting = true;
            var bDontNeedRecover = false;
            TextPointer startTp = RichBox.Selection.Start;
            TextPointer endTp = RichBox.Selection.End;

            try
            {
                //当对象没有处于编辑状态和没有选中任何文本时则全选
                if (!IsEditing && String.IsNullOrEmpty(RichBox.Selection.Text))
                {
                    // Unfocused with nothing selected, the whole document is recolored, and
                    // afterwards the caret goes to the end instead of the old selection being
                    // restored.
                    bDontNeedRecover = true;
                    TempSelectedAll();
                }

                //获取选择开始和结束位置
                TextPointer firstTextPointer = RichBox.Selection.Start;
                TextPointer lastTextPointer = RichBox.Selection.End;

                //循环设置区域文字颜色
                while (firstTextPointer != null && firstTextPointer.GetNextInsertionPosition(LogicalDirection.Forward)?.CompareTo(lastTextPointer) <= 0)
                {
                    // Steps one insertion position at a time so each character is handled on its
                    // own, letting art characters keep their group while plain ones take the new
                    // color. The loop ends when the next position would pass the selection end or
                    // no position exists.
                    TextPointer nextTextPointer = firstTextPointer.GetNextInsertionPosition(LogicalDirection.Forward);
                    if (nextTextPointer == null) break;
                    try
                    {
                        //获取选择文字内容
                        TextRange targetTarea = new TextRange(firstTextPointer, nextTextPointer);
                        //文字内容
                        string strTextContent = targetTarea.Text;
                        // Everything up to and including a tab is ignored, so a range whose text
                        // ends at a tab counts as blank.
                        if (targetTarea.Text.IndexOf("\t") > -1)
                        {
                            strTextContent = targetTarea.Text.Substring(targetTarea.Text.IndexOf("\t") + 1);
                        }
                        //过滤空字符
                        if (string.IsNullOrEmpty(strTextContent.Trim()))
                        {
                            // Whitespace and paragraph breaks are skipped and keep their current
                            // brush.
                            firstTextPointer = nextTextPointer;
                            continue;
                        }
                        //获取字体样式
                        SolidColorBrush fontColorBrush = (SolidColorBrush)targetTarea.GetPropertyValue(TextElement.ForegroundProperty);

                        //颜色值为艺术风格颜色
                        if (fontColorBrush != null && (DictArtColor.ContainsKey(fontColorBrush.ToString()) || ColorHasArtFlag(fontColorBrush.ToString())))
                        {
                            // Art text keeps its group and takes the picked RGB. Example:
                            // ArtStyle5 text recolored with #FFFF0000 gets the group prefix "#02"
                            // plus "FF0000" (the picked color's string after its first three
                            // characters), giving #02FF0000.
                            SWArtStyle artStyle = SWArtStyle.ArtStyleNull;
                            if (DictArtColor.ContainsKey(fontColorBrush.ToString()))
                            {
                                artStyle = DictArtColor[fontColorBrush.ToString()];
                            }
                            else if (ColorHasArtFlag(fontColorBrush.ToString()))
                            {
                                artStyle = GetColorArtStyle(fontColorBrush.ToString());
                            }
                            var style = fontColorBrush.ToString();
                            switch (artStyle)
                            {
                                case SWArtStyle.ArtStyle1:
                                case SWArtStyle.ArtStyle2:
                                case SWArtStyle.ArtStyle3:
                                    style = "#01";
                                    break;
                                case SWArtStyle.ArtStyle4:
                                case SWArtStyle.ArtStyle5:
                                case SWArtStyle.ArtStyle6:
                                    style = "#02";
                                    break;
                                case SWArtStyle.ArtStyle7:
                                case SWArtStyle.ArtStyle8:
                                case SWArtStyle.ArtStyle9:
                                    style = "#03";
                                    break;
                            }
                            if (style != fontColorBrush.ToString())
                            {
                                style += color.ToString().Substring(3);
                            }
                            // ColorConverter parses the rebuilt #AARRGGBB string, and the
                            // character gets a new brush of that color.
                            targetTarea.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString(style)));
                        }
                        else
                        {
                            //设置新的字体颜色
                            targetTarea.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(color));
                        }

                    }
                    catch (Exception ex)
                    {
                        // A failure on one character is reported and the loop moves on to the next
                        // one.
                        ShowMessageBox.ShowError(ex.ToString(), ex);
                    }
                    firstTextPointer = nextTextPointer;
                }
                // Art is redrawn once, after every character has been processed.
                DrawTextArt();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            finally
            {
                // Cleared first, so later TextChanged events resume redrawing art on their own.
                isPropertySetting = false;
                //恢复设置前所选择的文本
                if (!bDontNeedRecover)
                {
                    RichBox.Selection.Select(startTp, endTp);
                }
                else
                {
                    MoveCaretToEnd();
                }
                // Layout is brought up to date before the caret is placed, so its rectangle
                // reflects the new formatting.
                this.UpdateLayout();
                MoveCustomCaret();
            }
        }
        /// <summary>
        /// 设置文字背景
        /// </summary>
        public void SetSelectionBackground(Color bg)
        {
            //当对象没有处于编辑状态和没有选中任何文本时则全选
            var dontNeedRecover = false;
            // Same whole-document fallback as SetForeground, but with no art handling. When text
            // was selected, the selection is simply left in place.
            if (!IsEditing && String.IsNullOrEmpty(RichBox.Selection.Text))
            {
                dontNeedRecover = true;
                TempSelectedAll();
            }

            RichBox.Selection.ApplyPropertyValue(Inline.BackgroundProperty, new SolidColorBrush(bg));
            if (dontNeedRecover)
            {
                //全选过的文本恢复为光标在尾部
                MoveCaretToEnd();
            }
        }
        /// <summary>
        /// 设置字体颜色刷
        /// </summary>
        /// <param name="foreground">字体颜色</param>
        public void ForegroundBrushMode(Color foreground)
        {
            //当前选择文本为空时,返回
            if (string.IsNullOrEmpty(RichBox.Selection.Text)) return;
            // A plain brush replaces any art encoding on the selected characters.
            RichBox.Selection.ApplyPropertyValue(Inline.ForegroundProperty, new SolidColorBrush(foreground));
        }

        /// <summary>
        /// 设置文字的粗体或者正常
        /// </summary>
        public void SetSelectionBold(bool isBold)
        {
            // No edit-mode switching here; an empty selection changes every run through
            // DoNormalFontSetting.
            if (String.IsNullOrEmpty(RichBox.Selection.Text))
            {
                DoNormalFontSetting(Block.FontWeightProperty, isBold ? FontWeights.Bold : FontWeights.Normal);
            }
            else
            {
                RichBox.Selection.ApplyPropertyValue(Inline.FontWeightProperty, isBold ? FontWeights.Bold : FontWeights.Normal);
            }
        }

        /// <summary>
        /// 加粗刷激活模式
        /// </summary>
        /// <param name="isBold">是否加粗</param>
        public void BoldBrushMode(bool isBold)
        {
            if (string.IsNullOrEmpty(RichBox.Selection.Text)) return;
            RichBox.Selection.ApplyPropertyValue(Inline.FontWeightProperty, isBold ? FontWeights.Bold : FontWeights.Normal);
        }
        /// <summary>
        /// 设置英文字母的偏移
        /// </summary>
        /// <param name="baselineAlignment"></param>
        public void SetBaselineAlignByBrushMode(BaselineAlignment baselineAlignment)
        {
            // Changes only the alignment, without the size halving that SetSuperOrSubscript
            // applies.
            if (string.IsNullOrEmpty(RichBox.Selection.Text))
            {
                return;
            }
            RichBox.Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, baselineAlignment);
        }
        /// <summary>
        /// 设置文字的斜体或者正常
        /// </summary>
        public void SetSelectionItalic(bool isItalic)
        {
            if (String.IsNullOrEmpty(RichBox.Selection.Text))
            {
                DoNormalFontSetting(Block.FontStyleProperty, isItalic ? FontStyles.Italic : FontStyles.Normal);
            }
            else
            {
                RichBox.Selection.ApplyPropertyValue(Inline.FontStyleProperty, isItalic ? FontStyles.Italic : FontStyles.Normal);
            }
        }

        /// <summary>
        /// 斜体刷激活模式
        /// </summary>
        /// <param name="isItalic">是否斜体</param>
        public void ItalicMode(bool isItalic)
        {
            if (string.IsNullOrEmpty(RichBox.Selection.Text))
                return;
            RichBox.Selection.ApplyPropertyValue(Inline.FontStyleProperty, isItalic ? FontStyles.Italic : FontStyles.Normal);
        }
        /// <summary>
        /// 设置文字的下划线或者正常
        /// </summary>
        public void SetSelectionUnderLine(bool isUnderLine)
        {
            // The whole-document path passes a TextDecorationCollection and the selection path
            // passes the string "UnderLine". Null clears decorations in both.
            if (String.IsNullOrEmpty(RichBox.Selection.Text))
            {
                DoNormalFontSetting(TextBlock.TextDecorationsProperty, isUnderLine ? TextDecorations.Underline : null);
            }
            else
            {
                RichBox.Selection.ApplyPropertyValue(Inline.TextDecorationsProperty, isUnderLine ? "UnderLine" : null);
            }
        }
        /// <summary>
        /// 下划线刷激活模式
        /// </summary>
        /// <param name="isUnderLine">是否下划线</param>
        public void UnderLineBrushMode(bool isUnderLine)
        {
            if (string.IsNullOrEmpty(RichBox.Selection.Text))
                return;
            RichBox.Selection.ApplyPropertyValue(Inline.TextDecorationsProperty, isUnderLine ? "UnderLine" : null);
        }
        /// <summary>
        /// 设置文本对齐方式
        /// </summary>
        /// <param name="alignment"></param>
        public void SetTextAlignment(TextAlignment alignment)
        {
            // With no selected text the alignment goes to every block through DoNormalFontSetting;
            // otherwise the EditingCommands align the paragraphs the selection touches. Any value
            // other than Right, Center or Justify counts as Left.
            switch (alignment)
            {
                case TextAlignment.Right:
                    if (string.IsNullOrEmpty(RichBox.Selection.Text))
                    {
                        DoNormalFontSetting(Block.TextAlignmentProperty, TextAlignment.Right);
                    }
                    else
                    {
                        EditingCommands.AlignRight.Execute(null, RichBox);
                    }
                    break;
                case TextAlignment.Center:
                    if (string.IsNullOrEmpty(RichBox.Selection.Text))
                    {
                        DoNormalFontSetting(Block.TextAlignmentProperty, TextAlignment.Center);
                    }
                    else
                    {
                        EditingCommands.AlignCenter.Execute(null, RichBox);
                    }
                    break;
                case TextAlignment.Justify:
                    if (string.IsNullOrEmpty(RichBox.Selection.Text))
                    {
                        DoNormalFontSetting(Block.TextAlignmentProperty, TextAlignment.Justify);
                    }
                    else
                    {
                        EditingCommands.AlignJustify.Execute(null, RichBox);
                    }
                    break;
                default:
                    if (string.IsNullOrEmpty(RichBox.Selection.Text))
                    {
                        DoNormalFontSetting(Block.TextAlignmentProperty, TextAlignment.Left);
                    }
                    else
                    {
                        EditingCommands.AlignLeft.Execute(null, RichBox);
                    }
                    break;
            }
            // Alignment moves characters horizontally, so layout is updated before the caret is
            // placed.
            this.UpdateLayout();
            MoveCustomCaret();
        }
        /// <summary>
        /// 清除文档的所有样式
        /// </summary>
        public void ClearAllFormat(double defaultFontSize, Brush defaultForeground, FontFamily defaultFontFamily)
        {
            // Resets to the given defaults. When unfocused, everything is selected first. Block
            // margins, list markers and line heights are cleared across the whole document, while
            // run properties apply to the current selection.
            var isChangedEdit = false;
            if (!IsEditing)
            {
                isChangedEdit = true;
                SetIsEnableEdit(true, true);
                TempSelectedAll();
            }
            foreach (Block block in RichBox.Document.Blocks)
            {
                block.Margin = new Thickness(0);
            }
            //清除列表或数字样式
            var clearStart = RichBox.Selection.Start;
            // RemoveAllMarkerStyle selects each list in turn, so the range is saved here.
            // Afterwards it is reselected, or the whole document is selected again when the call
            // started unfocused, before run properties are applied.
            var clearEnd = RichBox.Selection.End;
            RemoveAllMarkerStyle();
            if (isChangedEdit) TempSelectedAll(); else SelectText(clearStart, clearEnd);
            //清除行距
            ResetAllLineSpace();
            //清除下标上标文字基线对齐方式
            RichBox.Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, BaselineAlignment.Baseline);
            RichBox.Selection.ApplyPropertyValue(Inline.FontSizeProperty, defaultFontSize);
            RichBox.Selection.ApplyPropertyValue(Inline.ForegroundProperty, defaultForeground);
            RichBox.Selection.ApplyPropertyValue(Inline.FontFamilyProperty, defaultFontFamily);
            RichBox.Selection.ApplyPropertyValue(Inline.TextDecorationsProperty, null);
            RichBox.Selection.ApplyPropertyValue(Inline.FontWeightProperty, FontWeights.Normal);
            RichBox.Selection.ApplyPropertyValue(Inline.FontStyleProperty, FontStyles.Normal);
            // A transparent brush is written rather than the value being cleared, so the
            // background stays explicitly set.
            RichBox.Selection.ApplyPropertyValue(Inline.BackgroundProperty, Brushes.Transparent);
            ContentVerticalAlignment = VerticalAlignment.Top;
            if (isChangedEdit)
            {
                MoveCaretToEnd();
                SetIsEnableEdit(false, true);
            }
            this.UpdateLayout();//富文本框设置值完以后立即更新布局避免闪烁
            MoveCustomCaret();
        }
        /// <summary>
        /// 去除所有列表样式
        /// </summary>
        private void RemoveAllMarkerStyle()
        {
            // Lists are gathered first, since toggling replaces blocks in the collection being
            // walked. Each list is selected in full and toggled with its own marker style, turning
            // it back into paragraphs. Only top-level lists are found.
            var isChangedEdit = false;
            if (!IsEditing)
            {
                isChangedEdit = true;

                SetIsEnableEdit(true, true);
                TempSelectedAll();
            }
            List<List> allListBlocks = new List<List>();
            foreach (var item in RichBox.Document.Blocks)
            {
                var list = item as List;
                if (list != null)
                {
                    allListBlocks.Add(list);
                }
            }
            if (allListBlocks.Any())
            {
                foreach (var list in allListBlocks)
                {
                    SelectText(list.ElementStart, list.ElementEnd);
                    ToggleBulletOrNumbering(list.MarkerStyle);
                }
            }
            if (isChangedEdit)
            {
                MoveCaretToEnd();
                SetIsEnableEdit(false, true);
            }
        }
        private void ResetAllLineSpace()
        {
            // NaN is the default LineHeight, which GetSelectionLineSpace reads as single spacing.
            // Only top-level blocks are reset.
            foreach (var item in RichBox.Document.Blocks)
            {
                //恢复段落的行高
                item.LineHeight = double.NaN;
            }
        }
        #endregion
        #region 查询文本的格式
        /// <summary>
        /// 从当前选中文本的第一个字符取得字体格式。
        /// </summary>
        /// <returns></returns>
        public FontFormat CopyFirstTextFont()
        {
            // Narrows the selection to its first character, reads that character's formatting, and
            // restores the original start and end. The selection handler stays detached
            // throughout, and the finally block reattaches it on every path.
            RichBox.SelectionChanged -= RichBox_SelectionChanged;
            TextSelection selection = RichBox.Selection;
            TextPointer end = selection.End;
            try
            {
                //选中第一个字符，取它的格式
                RichBox.Selection.Select(selection.Start, selection.Start.GetPositionAtOffset(1));
                TextSelection sel = RichBox.Selection;
                FontFamily fontFamily = sel.GetPropertyValue(Inline.FontFamilyProperty) as FontFamily;
                var fontSize = 0.0;
                // GetPropertyValue returns UnsetValue for mixed values. Size then reads as 0, and
                // other fields fall back to false, Left or Baseline.
                var fontSizeValue = sel.GetPropertyValue(Inline.FontSizeProperty);
                if (fontSizeValue != DependencyProperty.UnsetValue)
                {
                    fontSize = (double)fontSizeValue;
                }
                // A missing or non-solid foreground falls back to RichBox.Foreground, and a
                // missing background falls back to Transparent.
                SolidColorBrush foreground = sel.GetPropertyValue(Block.ForegroundProperty) as SolidColorBrush;
                foreground = foreground ?? RichBox.Foreground as SolidColorBrush;
                SolidColorBrush background = sel.GetPropertyValue(Inline.BackgroundProperty) as SolidColorBrush ?? Brushes.Transparent;

                bool isBold = false;
                object fontWeightObj = sel.GetPropertyValue(Control.FontWeightProperty);
                FontWeight fontweight;
                if (fontWeightObj != DependencyProperty.UnsetValue)
                {
                    fontweight = (FontWeight)fontWeightObj;
                    isBold = (FontWeight)fontWeightObj == FontWeights.Bold;
                }

                bool isItalic = false;
                object fontStyleObj = sel.GetPropertyValue(Control.FontStyleProperty);
                if (fontStyleObj != DependencyProperty.UnsetValue)
                {
                    isItalic = (FontStyle)fontStyleObj == FontStyles.Italic;
                }

                bool isUnderline = false;
                TextDecorationCollection underLineObj = sel.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
                // Underline counts if any decoration in the collection sits at the underline
                // location.
                if (underLineObj != DependencyProperty.UnsetValue && underLineObj != null)
                {
                    isUnderline = underLineObj.Any(p => p.Location == TextDecorationLocation.Underline);
                }

                object textAlignmentObj = sel.GetPropertyValue(Block.TextAlignmentProperty);
                TextAlignment textAlignment = TextAlignment.Left;
                if (textAlignmentObj != DependencyProperty.UnsetValue)
                {
                    textAlignment = (TextAlignment)textAlignmentObj;
                }
                //基线对齐格式
                object baselineAlignmentObj = RichBox.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
                BaselineAlignment baselineAlignment;
                if (baselineAlignmentObj == DependencyProperty.UnsetValue)
                {
                    baselineAlignment = BaselineAlignment.Baseline;
                }
                else
                {
                    baselineAlignment = (BaselineAlignment)baselineAlignmentObj;
                }

                FontFormat result = new FontFormat
                {
                    FontSize = fontSize,
                    FontFamily = fontFamily,
                    Background = background,
                    Foreground = foreground,
                    IsBold = isBold,
                    IsItalic = isItalic,
                    IsUnderLine = isUnderline,
                    SwTextAlignment = textAlignment,
                    BaselineAlignment = baselineAlignment
                };
                //还原原来选中的文本
                selection.Select(selection.Start, end);
                return result;
            }
            catch (Exception ex)
            {
                selection.Select(selection.Start, end);
                ShowMessageBox.Show("格式化：" + ex.ToString());
            }
            finally
            {
                RichBox.SelectionChanged += RichBox_SelectionChanged;
            }
            // Reached only after a failure has been shown; callers get null.
            return null;
        }
        /// <summary>
        /// 从当前选中文本取得字体格式（包含艺术样式）。
        /// </summary>
        /// <returns></returns>
        public FontFormat GetTextFontFormat()
        {
            // Reads the whole current selection without changing it, then adds the art style.
            // Values that differ across the selection fall back to 0, false, Left or Baseline.
            // Returns null after showing a message if reading fails.
            try
            {
                TextSelection sel = RichBox.Selection;
                FontFamily fontFamily = sel.GetPropertyValue(Inline.FontFamilyProperty) as FontFamily;
                var fontSize = 0.0;
                if (sel.GetPropertyValue(Inline.FontSizeProperty) != DependencyProperty.UnsetValue)
                {
                    fontSize = (double)sel.GetPropertyValue(Inline.FontSizeProperty);
                }
                // A non-solid or missing foreground falls back to RichBox.Foreground.
                SolidColorBrush foreground = sel.GetPropertyValue(Block.ForegroundProperty) as SolidColorBrush;
                foreground = foreground == null ? RichBox.Foreground as SolidColorBrush : foreground;
                SolidColorBrush background = sel.GetPropertyValue(Inline.BackgroundProperty) as SolidColorBrush;
                SolidColorBrush rbackground = background == null ? Brushes.Transparent : background;

                bool isBold = false;
                // Weight counts as bold only when the whole selection is exactly Bold.
                object fontWeightObj = sel.GetPropertyValue(Control.FontWeightProperty);
                FontWeight fontweight;
                if (fontWeightObj != DependencyProperty.UnsetValue)
                {
                    fontweight = (FontWeight)fontWeightObj;
                    isBold = (FontWeight)sel.GetPropertyValue(Control.FontWeightProperty) == FontWeights.Bold;
                }

                bool isItalic = false;
                if (sel.GetPropertyValue(Control.FontStyleProperty) != DependencyProperty.UnsetValue)
                {
                    isItalic = (FontStyle)sel.GetPropertyValue(Control.FontStyleProperty) == FontStyles.Italic;
                }

                bool isUnderline = false;
                // Mixed decorations read as UnsetValue and leave underline false.
                object underLineObj = sel.GetPropertyValue(Inline.TextDecorationsProperty);
                if (underLineObj != DependencyProperty.UnsetValue && underLineObj != null)
                {
                    isUnderline = (underLineObj as TextDecorationCollection).Any(p => p.Location == TextDecorationLocation.Underline);
                }

                object textAlignmentObj = sel.GetPropertyValue(Block.TextAlignmentProperty);
                TextAlignment textAlignment = TextAlignment.Left;
                if (textAlignmentObj != DependencyProperty.UnsetValue)
                {
                    textAlignment = (TextAlignment)textAlignmentObj;
                }
                //基线对齐格式
                object baselineAlignmentObj = RichBox.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
                BaselineAlignment baselineAlignment;
                if (baselineAlignmentObj == DependencyProperty.UnsetValue)
                {
                    baselineAlignment = BaselineAlignment.Baseline;
                }
                else
                {
                    baselineAlignment = (BaselineAlignment)baselineAlignmentObj;
                }
                FontFormat format = new FontFormat
                {
                    FontSize = fontSize,
                    FontFamily = fontFamily,
                    Background = rbackground,
                    Foreground = foreground,
                    IsBold = isBold,
                    IsItalic = isItalic,
                    IsUnderLine = isUnderline,
                    SwTextAlignment = textAlignment,
                    BaselineAlignment = baselineAlignment,
                    ArtStyle = SWArtStyle.ArtStyleNull
                };
                //艺术样式
                if (foreground != null && (DictArtColor.ContainsKey(foreground.ToString()) || ColorHasArtFlag(foreground.ToString())))
                {
                    // Art text reports a visible color instead of its coded brush. A dictionary
                    // style reports its color from DictArtStroke, and an alpha-coded value reports
                    // the same RGB at full alpha. Example: #02FF0000 gives ArtStyle4 with
                    // Foreground #FFFF0000.
                    if (DictArtColor.ContainsKey(foreground.ToString()))
                    {
                        format.ArtStyle = DictArtColor[foreground.ToString()];
                        // The stored brush is printed and parsed into a new brush, so the shared
                        // dictionary brush is not handed out.
                        format.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(DictArtStroke[format.ArtStyle].ToString()));
                    }
                    else if (ColorHasArtFlag(foreground.ToString()))
                    {
                        format.ArtStyle = GetColorArtStyle(foreground.ToString());
                        format.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF" + foreground.ToString().Substring(3)));
                    }
                }
                return format;
            }
            catch (Exception ex)
            {
                ShowMessageBox.Show("格式化：" + ex.ToString());
            }
            return null;
        }
        #endregion
        #region 设置段落格式
        /// <summary>
        /// 设置上标或者下标,isSuperScript=true 上标，否则下标
        /// </summary>
        /// <param name="isSuperScript"></param>
        public void SetSuperOrSubscript(bool isSuperScript)
        {
            // Focused with only a caret, nothing happens. Unfocused, the whole document is
            // affected and the caret ends at the end.
            if (IsEditing && RichBox.Selection.IsEmpty)
            {
                return;
            }
            var isChangedEdit = false;
            if (!IsEditing)
            {
                isChangedEdit = true;
                SetIsEnableEdit(true, true);
                TempSelectedAll();
            }
            // Mixed alignments read as UnsetValue and are treated as Baseline.
            object temp = RichBox.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
            BaselineAlignment curBaselineAlignment;
            if (temp == DependencyProperty.UnsetValue)
            {
                curBaselineAlignment = BaselineAlignment.Baseline;
            }
            else
            {
                curBaselineAlignment = (BaselineAlignment)(temp);
            }
            //已经是上标或者下标时，当前调整为默认，不进一步判断是不是另一个标
            if (!RichBox.Selection.IsEmpty && curBaselineAlignment != BaselineAlignment.Superscript && curBaselineAlignment != BaselineAlignment.Subscript)
            {
                // Size is halved only when the selection is not already raised or lowered, so
                // switching from superscript to subscript does not halve it twice. Example: 20pt
                // text becomes 10pt superscript, and switching it to subscript keeps 10pt.
                ChangeFontSizeLargeOrSmall();
            }
            RichBox.Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty,
                isSuperScript ? BaselineAlignment.Superscript : BaselineAlignment.Subscript);
            if (isChangedEdit)
            {
                SetIsEnableEdit(false, true);
                MoveCaretToEnd();
            }
            this.UpdateLayout();//富文本框设置值完以后立即更新布局避免闪烁
            MoveCustomCaret();
        }
        /// <summary>
        /// 重置上下标为默认
        /// </summary>
        public void ResetSubSupScript()
        {
            // Restores baseline and doubles the size, but only when the whole selection is
            // uniformly superscript or uniformly subscript. Mixed or baseline selections are left
            // unchanged, with the edit state undone.
            var isChangedEdit = false;
            if (!IsEditing)
            {
                isChangedEdit = true;
                SetIsEnableEdit(true, true);
                TempSelectedAll();
            }
            object alignmentVal = RichBox.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
            if (!(alignmentVal is BaselineAlignment) || ((BaselineAlignment)alignmentVal != BaselineAlignment.Superscript && (BaselineAlignment)alignmentVal != BaselineAlignment.Subscript))
            {
                // Mixed baseline values, or text that is neither raised nor lowered, leave the
                // text unchanged.
                if (isChangedEdit)
                {
                    MoveCaretToEnd();
                    SetIsEnableEdit(false, true);
                }
                return;
            }
            if (alignmentVal is BaselineAlignment)
            {
                BaselineAlignment curBaselineAlignment = (BaselineAlignment)alignmentVal;
                if ((curBaselineAlignment == BaselineAlignment.Superscript || curBaselineAlignment == BaselineAlignment.Subscript))
                {
                    //是上标或者下标才可以进行字体大小调整
                    RichBox.Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, BaselineAlignment.Baseline);
                    // Alignment is reset before resizing, and the false flag doubles every
                    // character. Example: 10pt superscript becomes 20pt baseline.
                    ChangeFontSizeLargeOrSmall(false);
                    this.UpdateLayout();//富文本框设置值完以后立即更新布局避免闪烁
                    if (isChangedEdit)
                    {
                        MoveCaretToEnd();
                        SetIsEnableEdit(false, true);
                    }
                    MoveCustomCaret();
                }
            }
        }
        /// <summary>
        /// 更改字体为原来的倍数(一半、两倍为单位)
        /// </summary>
        /// <param name="isSmall">是否是缩小字体</param>
        private void ChangeFontSizeLargeOrSmall(bool isSmall = true)
        {
            // With isSmall, sizes are multiplied by FONT_SIZE_SCALE (halved); otherwise they are
            // divided by it (doubled). A uniform size is changed in one call at the end.
            object fontSizeObj = RichBox.Selection.GetPropertyValue(Inline.FontSizeProperty);
            //部分下标或者上标选中时，需要对每一个字符进行上标、下标判断，否则会造成以下情况：
            //1、当选择的字体已经是上下标的时候，再选择部分非上下标字体，按此能无限放大或者无限缩小
            //2、当选择的字体不是上下标的时候，再选择部分上下标字体，按此能无限放大或者无限缩小
            if (IsEditing && !RichBox.Selection.IsEmpty && fontSizeObj == DependencyProperty.UnsetValue)
            {
                // Mixed sizes in a focused, nonempty selection are handled one character at a time
                // from the selection start. When shrinking, characters already raised or lowered
                // are skipped. Example: 20pt "ab" followed by a 10pt superscript "c" gives 10pt
                // "ab" and leaves "c" at 10pt.
                TextRange textRange = new TextRange(RichBox.Selection.Start, RichBox.Selection.End);
                for (int i = 0; i < textRange.Text.Length; i++)
                {
                    TextPointer startPointer;
                    if (i == 0)
                    {
                        startPointer = RichBox.Selection.Start;
                    }
                    else
                    {
                        startPointer = FlowDocumentHelper.GetInsertionPositionAtOffset(RichBox.Selection.Start, i, LogicalDirection.Forward);
                    }
                    var nextPointer = FlowDocumentHelper.GetInsertionPositionAtOffset(RichBox.Selection.Start, i + 1, LogicalDirection.Forward);
                    if (nextPointer != null)
                    {
                        TextRange charTextRange = new TextRange(startPointer, nextPointer);
                        var alignmentObj = charTextRange.GetPropertyValue(Inline.BaselineAlignmentProperty);
                        if (isSmall && alignmentObj is BaselineAlignment)
                        {
                            var curAlignment = (BaselineAlignment)alignmentObj;
                            if (curAlignment == BaselineAlignment.Subscript || curAlignment == BaselineAlignment.Superscript)
                            {
                                //如果是变小状态，且当前字符是下标或者上标时，不重复做行高调整
                                continue;
                            }
                        }
                        object fontSizeTemp = charTextRange.GetPropertyValue(Control.FontSizeProperty);
                        double trueFontSize;
                        // Characters whose size cannot be read or parsed are left unchanged.
                        if (fontSizeTemp != DependencyProperty.UnsetValue && double.TryParse(fontSizeTemp.ToString(), out trueFontSize))
                        {
                            charTextRange.ApplyPropertyValue(Control.FontSizeProperty, isSmall ? trueFontSize * FONT_SIZE_SCALE : trueFontSize / FONT_SIZE_SCALE);
                        }
                    }
                }
                return;
            }
            double curFontSize;
            // UnsetValue does not parse as a number, so in that case nothing changes.
            if (double.TryParse(fontSizeObj.ToString(), out curFontSize))
            {
                RichBox.Selection.ApplyPropertyValue(Inline.FontSizeProperty, isSmall ? curFontSize * FONT_SIZE_SCALE : curFontSize / FONT_SIZE_SCALE);
            }
        }
        /// <summary>
        /// 得到文本的基线对齐状态
        /// </summary>
        /// <returns></returns>
        public BaselineAlignment GetBaselineAlignment()
        {
            // Unfocused, the whole document is read by selecting it without selection events, and
            // the caret is then moved to the end as a side effect. Mixed values report Baseline.
            if (!IsEditing)
            {
                TempSelectedAll();
                var firstBaseLineAlign = RichBox.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
                MoveCaretToEnd();
                if (firstBaseLineAlign != DependencyProperty.UnsetValue)
                {
                    return (BaselineAlignment)firstBaseLineAlign;//其他状态默认为平缓状态
                }
                else
                {
                    return BaselineAlignment.Baseline;
                }
            }
            if (RichBox.Selection.IsEmpty && RichBox.CaretPosition.IsAtLineStartPosition)
            {
                //考虑到输入上标或者下标后已经光标在行首的情况
                return BaselineAlignment.Baseline;
            }
            object temp = RichBox.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
            if (temp != DependencyProperty.UnsetValue)
            {
                return (BaselineAlignment)temp;//其他状态默认为平缓状态
            }
            return BaselineAlignment.Baseline;
        }
        /// <summary>
        /// 加大缩进
        /// </summary>
        public void IncreaseIndent()
        {
            // Adds INDENT (40) to the left margin of each selected block, or of every block when
            // unfocused. Example: ActualWidth 300, margins 0 and padding 5 each side give 290 of
            // room, enough for a normal indent to 40.
            if (!RichBox.Document.Blocks.Any())
            {
                return;
            }
            try
            {
                // The finally block clears this on every path, including the early return for no
                // blocks.
                isPropertySetting = true;
                List<Block> selectedBlocks = new List<Block>();
                var isChangedEdit = false;
                if (!IsEditing)
                {
                    isChangedEdit = true;
                    SetIsEnableEdit(true, true);
                    TempSelectedAll();
                }
                selectedBlocks = FlowDocumentHelper.GetSelectedBlocks(RichBox);
                //显示编辑状态时，如果没有选中文档的段落，那么下面的方法可能导致崩溃
                if (!selectedBlocks.Any())
                {
                    return;
                }
                foreach (var block in selectedBlocks)
                {
                    Thickness margin = block.Margin;
                    //如果不是水平自动扩大时，需要计算最后一个字符位置+缩进，是否超过整个段落最右边
                    if (!IsAutoHorizontalExpand)
                    {
                        var restWidth = this.ActualWidth - GetDoubleValue(margin.Left) - GetDoubleValue(margin.Right) -
                                        GetDoubleValue(RichBox.Document.PagePadding.Left) -
                                        GetDoubleValue(RichBox.Document.PagePadding.Right);
                        // Without auto expand, when less than 60 would remain after indenting, the
                        // block shifts only far enough for its widest character to fit. Example:
                        // 90 of room and a widest character of 60 give 90−40 < 60 and 90−60 = 30 ≤
                        // 40, so the margin grows by 30.
                        if (restWidth - INDENT < 60)
                        {
                            //如果是没满，但是无法增加整体的缩进的情况，那么，增加最大字符的左边距Margin（目的：当有拖动艺术字的时候能拖动等长的缩进）
                            var maxCharacterWidth = FlowDocumentHelper.GetBlockMaxCharacterWidth(block);
                            if (restWidth - maxCharacterWidth <= INDENT)
                            {
                                block.Margin = new Thickness(margin.Left + restWidth - maxCharacterWidth, margin.Top, margin.Right, margin.Bottom);
                                continue;
                            }
                        }
                    }

                    if (Double.IsNaN(margin.Left) || margin.Left == 0)
                    {
                        //Left=0和double.Nan在渲染的时候结果一致
                        block.Margin = new Thickness(INDENT, margin.Top, margin.Right, margin.Bottom);
                    }
                    else
                    {
                        block.Margin = new Thickness(margin.Left + INDENT, margin.Top, margin.Right, margin.Bottom);
                    }
                }
                if (isChangedEdit)
                {
                    SetIsEnableEdit(false, true);
                    // ResetSelection collapses the selection to the caret instead of moving it to
                    // the end.
                    ResetSelection();
                }
                this.UpdateLayout();
                MoveCustomCaret();
                // Margins move characters, so art positions are recomputed.
                this.DrawTextArt();
            }
            finally
            {
                isPropertySetting = false;
            }
        }
        /// <summary>
        /// 减少缩进
        /// </summary>
        public void DecreaseIndent()
        {
            // Subtracts INDENT from every block with a nonzero left margin. A result of 0 or less
            // becomes NaN (auto). Example: 60 becomes 20, and 30 or 40 become NaN. Unfocused,
            // every top-level block is used.
            if (!RichBox.Document.Blocks.Any())
            {
                return;
            }
            try
            {
                isPropertySetting = true;

                List<Block> selectedBlocks = new List<Block>();
                var isChangedEdit = false;
                if (!IsEditing)
                {
                    isChangedEdit = true;
                    SetIsEnableEdit(true, true);
                    selectedBlocks = RichBox.Document.Blocks.ToList();
                    TempSelectedAll();
                }
                else
                {
                    selectedBlocks = FlowDocumentHelper.GetSelectedBlocks(RichBox);
                }
                foreach (var block in selectedBlocks)
                {
                    Thickness margin = block.Margin;
                    if (!Double.IsNaN(margin.Left) && margin.Left != 0)
                    {
                        block.Margin = new Thickness(margin.Left - INDENT <= 0 ? Double.NaN : margin.Left - INDENT, margin.Top, margin.Right, margin.Bottom);
                    }
                }
                if (isChangedEdit)
                {
                    SetIsEnableEdit(false, true);
                    ResetSelection();
                }
                this.UpdateLayout();
                MoveCustomCaret();
                this.DrawTextArt();
            }
            finally
            {
                isPropertySetting = false;
            }
        }
        /// <summary>
        /// 获取当前选中文本段落列表样式
        /// </summary>
        /// <returns></returns>
        public TextMarkerStyle GetTextMarkerStyle()
        {
            // Returns a style only when every selected block is a List with the same MarkerStyle
            // (every block when unfocused). No blocks, any non-list block, or differing styles
            // give None.
            List<Block> selectedBlocks;
            if (!IsEditing)
            {
                selectedBlocks = RichBox.Document.Blocks.ToList();
            }
            else
            {
                selectedBlocks = FlowDocumentHelper.GetSelectedBlocks(RichBox);
            }
            if (!selectedBlocks.Any() || selectedBlocks.Any(a => (a as List) == null))
            {
                return TextMarkerStyle.None;
            }
            var firstListMarkerStyle = (selectedBlocks[0] as List).MarkerStyle;
            if (selectedBlocks.Any(a => ((a as List).MarkerStyle != firstListMarkerStyle)))
            {
                return TextMarkerStyle.None;
            }
            return firstListMarkerStyle;
        }
        /// <summary>
        /// 设置选中文本段落列表样式
        /// </summary>
        /// <param name="markerStyle"></param>
        public void SetSelectionMarkerStyle(TextMarkerStyle markerStyle)
        {
            // Applies a list style by first unlisting every selected list, then toggling the whole
            // range into the requested kind, so a mixed selection ends up as one list. None turns
            // the selected lists back into paragraphs with their margins kept. Does nothing before
            // load.
            if (!IsLoaded)
                return;
            var isChangedEdit = false;
            TextPointer oldStartTp = RichBox.Selection.Start;
            TextPointer oldEndTp = RichBox.Selection.End;
            try
            {
                if (!IsEditing)
                {
                    isChangedEdit = true;
                    SetIsEnableEdit(true, true);
                    TempSelectedAll();
                }

                List<Block> selectedBlocks = FlowDocumentHelper.GetSelectedBlocks(RichBox);
                if (markerStyle == TextMarkerStyle.None)
                {
                    ConvertBlocksToParagraph(selectedBlocks);
                    return;
                }
                TextPointer startSelect;
                TextPointer endSelect;
                // Unfocused, the range to relist is the whole document. Focused, it starts as the
                // old selection and widens to cover any partly selected list, because unlisting
                // converts the entire list.
                if (isChangedEdit)
                {
                    startSelect = RichBox.Document.ContentStart;
                    endSelect = RichBox.Document.ContentEnd;
                }
                else
                {
                    startSelect = oldStartTp;
                    endSelect = oldEndTp;
                }
                //取到最小的左边距
                double marginLeft = GetMinMarginLeft(selectedBlocks);
                // The smallest left margin among the selected blocks is saved first, for the
                // resulting list to reuse.
                foreach (var select in selectedBlocks)
                {
                    List list = select as List;
                    if (list != null)
                    {
                        //考虑到下面的方式会清除所有的List状态
                        if (!isChangedEdit)
                        {
                            // CompareTo returning -1 or 1 means the list starts before or ends
                            // after the saved selection.
                            if (list.ElementStart.CompareTo(oldStartTp) == -1)
                            {
                                startSelect = list.ElementStart;
                            }
                            if (list.ElementEnd.CompareTo(oldEndTp) == 1)
                            {
                                endSelect = list.ElementEnd;
                            }
                        }
                        //去除列表样式，重新添加列表样式的目的是为了去掉列表的样式
                        SelectText(list.ElementStart, list.ElementEnd);
                        ToggleBulletOrNumbering(list.MarkerStyle);
                    }
                }
                // The widened range is reselected before the single toggle that creates the new
                // list.
                SelectText(startSelect, endSelect);
                ToggleBulletOrNumbering(markerStyle);
                //用户第一次设置之后 以auto num为类型的第一行开始的段前距被设置为None
                if (_isFirstSetMarkerStyle)
                {
                    // The extra pair of toggles turns the new list off and on again, leaving the
                    // same kind. It happens once per instance.
                    _isFirstSetMarkerStyle = false;
                    //设置两遍确保当前段落的间距和左边距
                    ToggleBulletOrNumbering(markerStyle);
                    ToggleBulletOrNumbering(markerStyle);
                }
                // ToggleBulletOrNumbering chooses only between bullets and numbering, so when the
                // selection now lies in exactly one List, the exact style (such as Square or
                // LowerRoman) and the saved left margin are set here.
                var checkedBlocks = FlowDocumentHelper.GetSelectedBlocks(RichBox);
                if (checkedBlocks == null || checkedBlocks.Count != 1)
                {
                    return;
                }
                var firstNum = checkedBlocks[0] as List;
                if (firstNum == null)
                {
                    return;
                }
                firstNum.MarkerStyle = markerStyle;
                firstNum.Margin = new Thickness(marginLeft, firstNum.Margin.Top, firstNum.Margin.Right, firstNum.Margin.Bottom);
            }
            finally
            {
                if (!isChangedEdit)
                {
                    RichBox.Selection.Select(oldStartTp, oldEndTp);
                }
                else
                {
                    MoveCaretToEnd();
                    SetIsEnableEdit(false, true);
                }
                this.UpdateLayout();//富文本框设置值完以后立即更新布局避免闪烁
                MoveCustomCaret();
                this.DrawTextArt();
            }
        }
        /// <summary>
        /// 转换每一个Block为段落格式（注意执行该方法的时候已经处于编辑状态）
        /// </summary>
        /// <param name="blocks"></param>
        private void ConvertBlocksToParagraph(List<Block> blocks)
        {
            //去除列表样式
            foreach (var block in blocks)
            {
                // Each list is selected and toggled off, and the paragraphs that replace it
                // receive the list's margin so the text keeps its horizontal position.
                List list = block as List;
                if (list != null)
                {
                    SelectText(list.ElementStart, list.ElementEnd);
                    //去除列表样式
                    Thickness marginTemp = block.Margin;
                    ToggleBulletOrNumbering(list.MarkerStyle);
                    List<Block> selectBlocks = FlowDocumentHelper.GetSelectedBlocks(RichBox);
                    if (selectBlocks.Any())
                    {
                        foreach (var selectBlock in selectBlocks)
                        {
                            selectBlock.Margin = marginTemp;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取最左边的Margin
        /// </summary>
        /// <param name="blocks"></param>
        /// <returns></returns>
        private double GetMinMarginLeft(List<Block> blocks)
        {
            // NaN margins count as 0, and an empty list gives 0. Example: margins 40, NaN and 80
            // give 0.
            if (!blocks.Any())
                return 0;
            var minLeft = GetDoubleValue(blocks[0].Margin.Left);
            foreach (var block in blocks)
            {
                var left = GetDoubleValue(block.Margin.Left);
                if (left < minLeft)
                {
                    minLeft = left;
                }
            }
            return minLeft;
        }
        /// <summary>
        /// （注意调用这个方法的时候必须处于编辑状态下）
        /// 切换项目符号或编号列表
        /// （注：从列表转换到非列表和从非列表转换到列表都可以用这个方法转换）
        /// </summary>
        /// <param name="markerStyle"></param>
        private void ToggleBulletOrNumbering(TextMarkerStyle markerStyle)
        {
            // Bullet-type styles use ToggleBullets. Every other style, including None and
            // numbering styles, uses ToggleNumbering. Both commands act on the current selection,
            // so callers select the target range first.
            switch (markerStyle)
            {
                case TextMarkerStyle.Disc:
                case TextMarkerStyle.Circle:
                case TextMarkerStyle.Square:
                case TextMarkerStyle.Box:
                    //这两个方法里面有判断，如果是None,那么会转换为指定的列表样式，如果不是，那么会转换成段落样式
                    EditingCommands.ToggleBullets.Execute(null, RichBox);
                    break;
                default:
                    EditingCommands.ToggleNumbering.Execute(null, RichBox);
                    break;
            }
        }
        /// <summary>
        /// 获取选中文字的行距倍数
        /// </summary>
        public double GetSelectionLineSpace()
        {
            // Returns a multiplier for the toolbar. Before load and for no blocks it returns 1.
            // Default (NaN) or unrecognized heights give 1, the fixed heights give 1.5 to 4, and
            // differing heights give -1.
            if (!IsLoaded)
            {
                return 1;
            }
            List<Block> selectedBlocks = new List<Block>();
            if (!IsEditing)
            {
                selectedBlocks = RichBox.Document.Blocks.ToList();
            }
            else
            {
                selectedBlocks = FlowDocumentHelper.GetSelectedBlocks(RichBox);
            }
            if (!selectedBlocks.Any())
                return 1;//表示1倍行距
            var firstLineHeight = selectedBlocks[0].LineHeight;
            //只有一个段落时的行距特殊处理
            if (selectedBlocks.Count == 1)
            {
                if (Double.IsNaN(selectedBlocks[0].LineHeight))
                {
                    return 1;//表示1倍行距
                }
                return ConvertToLineSpaceValue(firstLineHeight);//正确的行距数据
            }
            //多个段落时，如果各段落的行距都为NaN则为1倍行距
            if (selectedBlocks.All(a => double.IsNaN(a.LineHeight)))
            {
                return 1;//表示1倍行距
            }
            //多个段落行距不一致的情况,返回-1
            if (selectedBlocks.Any(a => a.LineHeight != firstLineHeight))
            {
                // NaN never equals NaN, so a mix of default and explicit heights also lands here;
                // the all-default case returned above.
                return -1;//表示行距不一致
            }
            //剩下多个段落行距都一样的化，就可以单个判断了
            if (Double.IsNaN(selectedBlocks[0].LineHeight))
            {
                return 1;//表示1倍行距
            }
            return ConvertToLineSpaceValue(firstLineHeight);//正确的行距数据
        }
        /// <summary>
        /// 根据实际的行距数据转换为相对倍数
        /// </summary>
        /// <param name="lineHeight"></param>
        /// <returns></returns>
        private double ConvertToLineSpaceValue(double lineHeight)
        {
            // Each comparison passes a tolerance of 0.0001. Example: 68 gives 2 and 55 gives 1.5,
            // while an unlisted height such as 60 gives 1.
            if (ExtensionMethods.Equal(lineHeight, LineSpace1_5, 0.0001))
            {
                return 1.5;
            }
            if (ExtensionMethods.Equal(lineHeight, LineSpace2, 0.0001))
            {
                return 2;
            }
            if (ExtensionMethods.Equal(lineHeight, LineSpace2_5, 0.0001))
            {
                return 2.5;
            }
            if (ExtensionMethods.Equal(lineHeight, LineSpace3, 0.0001))
            {
                return 3;
            }
            if (ExtensionMethods.Equal(lineHeight, LineSpace4, 0.0001))
            {
                return 4;
            }
            return 1;
        }
        /// <summary>
        /// 相对倍数转为实际的行高值
        /// </summary>
        /// <param name="lineSpaceValue"></param>
        /// <returns></returns>
        public double ConvertToLineHeight(double lineSpaceValue)
        {
            // Inverse mapping. Example: 2.5 gives 81. A multiplier of 1 or any unlisted value
            // gives NaN, which is the default line height.
            if (ExtensionMethods.Equal(lineSpaceValue, 1.5, 0.0001))
            {
                return LineSpace1_5;
            }
            if (ExtensionMethods.Equal(lineSpaceValue, 2, 0.0001))
            {
                return LineSpace2;
            }
            if (ExtensionMethods.Equal(lineSpaceValue, 2.5, 0.0001))
            {
                return LineSpace2_5;
            }
            if (ExtensionMethods.Equal(lineSpaceValue, 3, 0.0001))
            {
                return LineSpace3;
            }
            if (ExtensionMethods.Equal(lineSpaceValue, 4, 0.0001))
            {
                return LineSpace4;
            }
            return Double.NaN;
        }
        /// <summary>
        /// 设置行距倍数
        /// </summary>
        /// <param name="times"></param>
        public void SetLineSpace(double times)
        {
            // Sets LineHeight on the selected blocks, or on all blocks when unfocused. Lists are
            // unlisted, given the height on their resulting paragraphs, then relisted with their
            // old style and margin, so list items get the new height too.
            if (!IsLoaded)
                return;
            isPropertySetting = true;
            var isChangedEdit = false;
            TextPointer oldStartTp = RichBox.Selection.Start;
            TextPointer oldEndTp = RichBox.Selection.End;
            try
            {
                if (!IsEditing)
                {
                    isChangedEdit = true;
                    SetIsEnableEdit(true, true);
                    TempSelectedAll();
                }
                //选中的段落，可能是一个段落，也可能会几个段落
                List<Block> selectedBlocks = FlowDocumentHelper.GetSelectedBlocks(RichBox);
                if (!selectedBlocks.Any())
                {
                    return;
                }
                //记录列表段落，为了去掉列表样式然后重新设定行距以后再设置列表样式
                List<Tuple<TextPointer, TextPointer, TextMarkerStyle, Thickness>> textPointers = new List<Tuple<TextPointer, TextPointer, TextMarkerStyle, Thickness>>();
                // Each tuple keeps the unlisted range's start and end plus the list's marker style
                // and margin for relisting.
                List<Block> realNeedSetLineHeight = new List<Block>();
                foreach (var select in selectedBlocks)
                {
                    List list = select as List;
                    if (list == null)
                    {
                        //这个段落不是列表段落则直接设置行距
                        realNeedSetLineHeight.Add(select);
                        continue;
                    }
                    TextMarkerStyle markerStyle = list.MarkerStyle;
                    Thickness marginTemp = list.Margin;
                    //去除列表样式，重新添加列表样式的目的是为了去掉列表的样式
                    SelectText(list.ElementStart, list.ElementEnd);
                    ToggleBulletOrNumbering(list.MarkerStyle);
                    List<Block> currentSelectedBlocks = FlowDocumentHelper.GetSelectedBlocks(RichBox);
                    if (currentSelectedBlocks.Any())
                    {
                        foreach (var block in currentSelectedBlocks)
                        {
                            //去除列表样式后会丢失Margin，需要恢复
                            block.Margin = marginTemp;
                        }
                        //记录去除列表样式后的段落范围，设置行距后重新设置列表样式
                        textPointers.Add(new Tuple<TextPointer, TextPointer, TextMarkerStyle, Thickness>(currentSelectedBlocks.First().ContentStart, currentSelectedBlocks.Last().ContentEnd, markerStyle, marginTemp));
                        // The paragraphs that came out of the list are the ones whose line height
                        // is set.
                        realNeedSetLineHeight.AddRange(currentSelectedBlocks);
                    }
                }

                foreach (var block in realNeedSetLineHeight)
                {
                    // A value within 0.00001 of 1 clears the height to default. Unlisted
                    // multipliers also end up NaN through ConvertToLineHeight.
                    if (ExtensionMethods.Equal(times, 1, 0.00001))
                    {
                        //1倍行距
                        block.LineHeight = double.NaN;
                        continue;
                    }
                    block.LineHeight = ConvertToLineHeight(times);
                }
                // Relisting uses the saved pointers. The toggle produces a default marker, so the
                // saved marker style and margin are put back on the first resulting list.
                foreach (var textRange in textPointers)
                {
                    SelectText(textRange.Item1, textRange.Item2);
                    ToggleBulletOrNumbering(textRange.Item3);
                    List<Block> currentSelectedBlocks1 = FlowDocumentHelper.GetSelectedBlocks(RichBox);
                    if (currentSelectedBlocks1.Any())
                    {
                        var firstNum = currentSelectedBlocks1[0] as List;
                        if (firstNum != null)
                        {
                            firstNum.MarkerStyle = textRange.Item3;
                            firstNum.Margin = textRange.Item4;
                        }
                    }
                }
                this.DrawTextArt();
            }
            finally
            {
                isPropertySetting = false;
                if (!isChangedEdit)
                {
                    RichBox.Selection.Select(oldStartTp, oldEndTp);
                }
                else
                {
                    MoveCaretToEnd();
                    SetIsEnableEdit(false, true);
                }
                this.UpdateLayout();//富文本框设置值完以后立即更新布局避免闪烁
                //改变行距以后重新设置下重画光标:回车不会自动调用TextChanged方法
                MoveCustomCaret();
            }
        }
        #endregion

        /// <summary>
        /// 初始化艺术字颜色的枚举，艺术字根据这些颜色绘制
        /// </summary>
        private void InitArtColor()
        {
            // Runs in every constructor but fills each static dictionary once, so all instances
            // share the tables. DictArtColor keys are the foreground strings that
            // SetSelectionArtStyle writes for each of the nine styles, and DictArtStroke gives
            // each style its drawing color.
            if (DictArtColor == null)
            {
                DictArtColor = new Dictionary<string, SWArtStyle>();
                DictArtColor.Add("#00000001", SWArtStyle.ArtStyle1);
                DictArtColor.Add("#00000002", SWArtStyle.ArtStyle2);
                DictArtColor.Add("#00000003", SWArtStyle.ArtStyle3);
                DictArtColor.Add("#00000004", SWArtStyle.ArtStyle4);
                DictArtColor.Add("#00000005", SWArtStyle.ArtStyle5);
                DictArtColor.Add("#00000006", SWArtStyle.ArtStyle6);
                DictArtColor.Add("#00000007", SWArtStyle.ArtStyle7);
                DictArtColor.Add("#00000008", SWArtStyle.ArtStyle8);
                DictArtColor.Add("#00000009", SWArtStyle.ArtStyle9);
            }
            if (DictArtStroke == null)
            {
                DictArtStroke = new Dictionary<SWArtStyle, SolidColorBrush>();
                DictArtStroke.Add(SWArtStyle.ArtStyle1, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#44A3FF")));
                DictArtStroke.Add(SWArtStyle.ArtStyle2, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC445")));
                DictArtStroke.Add(SWArtStyle.ArtStyle3, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#87CE98")));
                DictArtStroke.Add(SWArtStyle.ArtStyle4, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#44A3FF")));
                DictArtStroke.Add(SWArtStyle.ArtStyle5, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#87CE98")));
                DictArtStroke.Add(SWArtStyle.ArtStyle6, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC445")));
                DictArtStroke.Add(SWArtStyle.ArtStyle7, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E26C58")));
                DictArtStroke.Add(SWArtStyle.ArtStyle8, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7382DD")));
                DictArtStroke.Add(SWArtStyle.ArtStyle9, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#73B6EA")));
            }
        }

        /// <summary>
        /// 设置文字的艺术样式
        /// </summary>
        /// <param name="artStyle"></param>
        public void SetSelectionArtStyle(SWArtStyle artStyle)
        {
            // Does nothing before load. With no selected text, even when focused, editing is
            // switched on and the whole document is selected; afterwards the caret goes to the end
            // and editing is switched off.
            if (IsLoaded == false)
                return;
            isPropertySetting = true;
            var isChangedEdit = false;
            TextPointer startTp = RichBox.Selection.Start;
            TextPointer endTp = RichBox.Selection.End;

            try
            {
                //没有选中任何文本时则全选
                if (String.IsNullOrEmpty(RichBox.Selection.Text))
                {
                    isChangedEdit = true;
                    SetIsEnableEdit(true, true);
                    TempSelectedAll();
                }

                //设置区域文字的艺术样式
                if (artStyle == SWArtStyle.ArtStyleNull)
                {
                    // ArtStyleNull strips art coding from the selected characters.
                    SetSelectionArtStyleNone();
                }
                else
                {
                    // Any other style writes that style's DictArtColor key string as the
                    // foreground value.
                    RichBox.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, DictArtColor.FirstOrDefault(q => q.Value == artStyle).Key);
                }

                this.DrawTextArt();
            }
            finally
            {
                isPropertySetting = false;
                //恢复设置前所选择的文本
                if (!isChangedEdit)
                {
                    RichBox.Selection.Select(startTp, endTp);
                }
                else
                {
                    MoveCaretToEnd();
                    SetIsEnableEdit(false, true);
                }
                this.UpdateLayout();
                MoveCustomCaret();
            }
        }

        /// <summary>
        /// 设置选中文本为去艺术化
        /// </summary>
        private void SetSelectionArtStyleNone()
        {
            // Walks the selection one insertion position at a time and restores each art character
            // to a normal color. A dictionary-coded brush becomes #FF000000, and an alpha-coded
            // one keeps its RGB at full alpha. Example: #03336699 becomes #FF336699. Blank
            // characters are skipped.
            TextPointer firstTextPointer = RichBox.Selection.Start;
            TextPointer lastTextPointer = RichBox.Selection.End;
            while (firstTextPointer.CompareTo(lastTextPointer) != 0)
            {
                TextPointer nextTextPointer = firstTextPointer.GetNextInsertionPosition(LogicalDirection.Forward);
                if (nextTextPointer == null) break;
                //获取选择文字内容
                TextRange targetTarea = new TextRange(firstTextPointer, nextTextPointer);
                //文字内容
                string strTextContent = targetTarea.Text;
                if (targetTarea.Text.IndexOf("\t") > -1)
                {
                    strTextContent = targetTarea.Text.Substring(targetTarea.Text.IndexOf("\t") + 1);
                }
                //过滤空字符
                if (string.IsNullOrEmpty(strTextContent.Trim()))
                {
                    firstTextPointer = nextTextPointer;
                    continue;
                }
                //获取字体样式
                SolidColorBrush fontColorBrush = (SolidColorBrush)targetTarea.GetPropertyValue(TextElement.ForegroundProperty);

                if (fontColorBrush != null)
                {
                    //颜色值为艺术风格颜色
                    if (DictArtColor.ContainsKey(fontColorBrush.ToString()) || ColorHasArtFlag(fontColorBrush.ToString()))
                    {
                        string colorSytle = "#FF000000";
                        if (ColorHasArtFlag(fontColorBrush.ToString()))
                        {
                            colorSytle = "#FF" + fontColorBrush.ToString().Substring(3);
                        }
                        //设置新的字体颜色
                        targetTarea.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorSytle)));
                    }
                }
                firstTextPointer = nextTextPointer;
            }
        }

        /// <summary>
        /// 判断当前内容是否包含艺术样式
        /// </summary>
        /// <returns></returns>
        private bool HasArtStyle()
        {
            // A text search of the document XML from FlowDocumentHelper.GetDocumentXml for either
            // the alpha-coded prefixes or the shared prefix of the DictArtColor keys. True only
            // triggers the exact per-character scan in DrawTextArt; false clears the art layer.
            string strXmlDoc = FlowDocumentHelper.GetDocumentXml(RichBox);
            if (strXmlDoc.Contains("#01") || strXmlDoc.Contains("#02") || strXmlDoc.Contains("#03") || strXmlDoc.Contains("#0000000"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 画艺术字效果
        /// </summary>
        public void DrawTextArt()
        {
            // Rebuilds lstArtParam from scratch and hands it to ArtView.Draw. When the document
            // has no art, an empty list is drawn, clearing earlier output. Does nothing before
            // load.
            if (!IsLoaded)
                return;
            if (HasArtStyle() == false)
            {
                lstArtParam.Clear();
                ArtView.Draw(lstArtParam);
                return;
            }
            lstArtParam.Clear();
            TextPointer firstTextPointer = RichBox.Document.ContentStart;
            TextPointer lastTextPointer = RichBox.Document.ContentEnd;
            // Scans the whole document one insertion position at a time. For each non-blank art
            // character it records text, style, visible color, font properties, underline and the
            // top-left of its character rectangle.
            while (firstTextPointer.CompareTo(lastTextPointer) != 0)
            {
                TextPointer nextTextPointer = firstTextPointer.GetNextInsertionPosition(LogicalDirection.Forward);
                if (nextTextPointer == null) break;
                //获取选择文字内容
                TextRange targetTarea = new TextRange(firstTextPointer, nextTextPointer);
                //文字内容
                string strTextContent = targetTarea.Text;
                if (targetTarea.Text.IndexOf("\t") > -1)
                {
                    strTextContent = targetTarea.Text.Substring(targetTarea.Text.IndexOf("\t") + 1);
                }
                //过滤空字符
                if (string.IsNullOrEmpty(strTextContent.Trim()))
                {
                    firstTextPointer = nextTextPointer;
                    continue;
                }
                //获取字体样式
                SolidColorBrush fontColorBrush = (SolidColorBrush)targetTarea.GetPropertyValue(TextElement.ForegroundProperty);

                if (fontColorBrush != null)
                {
                    //颜色值为艺术风格颜色
                    if (DictArtColor.ContainsKey(fontColorBrush.ToString()) || ColorHasArtFlag(fontColorBrush.ToString()))
                    {
                        TextArtParam param = new TextArtParam();
                        param.Text = strTextContent;
                        if (DictArtColor.ContainsKey(fontColorBrush.ToString()))
                        {
                            // Same color choice as GetTextFontFormat: the DictArtStroke color for
                            // dictionary styles, and the same RGB at full alpha for alpha-coded
                            // values.
                            param.ArtStyle = DictArtColor[fontColorBrush.ToString()];
                            param.Foreground = DictArtStroke[param.ArtStyle].ToString();
                        }
                        else if (ColorHasArtFlag(fontColorBrush.ToString()))
                        {
                            param.ArtStyle = GetColorArtStyle(fontColorBrush.ToString());
                            param.Foreground = "#FF" + fontColorBrush.ToString().Substring(3);
                        }
                        param.FontSize = ExtensionMethods.ToDouble(targetTarea.GetPropertyValue(Control.FontSizeProperty));
                        param.FontFamily = (FontFamily)targetTarea.GetPropertyValue(Control.FontFamilyProperty);
                        param.FontStyle = (FontStyle)targetTarea.GetPropertyValue(Control.FontStyleProperty);
                        param.FontWeight = (FontWeight)targetTarea.GetPropertyValue(Control.FontWeightProperty);
                        param.FontStretch = (FontStretch)targetTarea.GetPropertyValue(Control.FontStretchProperty);
                        object underLineObj = targetTarea.GetPropertyValue(Inline.TextDecorationsProperty);
                        if (underLineObj != DependencyProperty.UnsetValue && underLineObj != null)
                        {
                            param.UnderLine = (underLineObj as TextDecorationCollection).Any(p => p.Location == TextDecorationLocation.Underline);
                        }
                        // Position comes from the character rectangle of the range start, so it
                        // tracks the current layout.
                        param.Point = new System.Windows.Point() { X = targetTarea.Start.GetCharacterRect(LogicalDirection.Forward).Left, Y = targetTarea.Start.GetCharacterRect(LogicalDirection.Forward).Top };
                        lstArtParam.Add(param);
                    }
                }
                firstTextPointer = nextTextPointer;
            }

            ArtView.Draw(lstArtParam);
        }

        #region 选择某个文本范围或者获取焦点
        /// <summary>
        /// 用于桌面的图片批注编辑的时候设置焦点
        /// </summary>
        public void SetFocus()
        {
            RichBox.Focus();
        }
        /// <summary>
        /// 重置选择区域
        /// </summary>
        public void ResetSelection()
        {
            // Collapses the selection to the caret without moving it.
            RichBox.Selection.Select(RichBox.CaretPosition, RichBox.CaretPosition);
        }
        public void MoveRichTextBoxFocus()
        {
            // Walks up logical parents to the first focusable FrameworkElement and makes it the
            // focused element of RichBox's focus scope, taking logical focus away from RichBox so
            // IsEditing reads false. If none is found, null is set as the scope's focused element.
            FrameworkElement focusObj = (FrameworkElement)RichBox.Parent;
            while (focusObj != null)
            {
                if (focusObj != null && focusObj.Focusable)
                {
                    break;
                }
                focusObj = (FrameworkElement)focusObj.Parent;
            }
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(RichBox), focusObj);
        }
        /// <summary>
        /// 选择所有的内容
        /// </summary>
        public void SelectAll()
        {
            RichBox.SelectAll();
        }
        #endregion
        /// <summary>
        /// 失去焦点事件委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void LostFoucsDelegate(object sender, RoutedEventArgs e);
        /// <summary>
        /// 失去焦点事件
        /// </summary>
        public event LostFoucsDelegate LostFocus;
        /// <summary>
        /// 失去焦点处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RichBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Hides the custom caret, and with embedded images on, removes all image handles and
            // both popups, before forwarding to this control's own LostFocus event.
            Caret.Visibility = System.Windows.Visibility.Hidden;
            if (IsEnableEmbedImage)
            {
                HideAllImageRelateElement();
            }

            LostFocus?.Invoke(sender, e);
        }
        #region 关于光标控制的方法

        /// <summary>
        /// 移动光标到尾部
        /// </summary>
        public void MoveCaretToEnd()
        {
            // The selection collapses at ContentEnd. Where the selection handler must not run,
            // callers detach it first, as RestoreToNormalInputStatus does.
            RichBox.Selection.Select(RichBox.Document.ContentEnd, RichBox.Document.ContentEnd);
        }
        /// <summary>
        /// 移动自定义光标
        /// </summary>
        public void MoveCustomCaret()
        {
            //Canvas.SetLeft也不支持是NaN
            Rect caretRect = this.RichBox.CaretPosition.GetCharacterRect(LogicalDirection.Forward);
            // NaN的时候不更新样式
            if (caretRect == Rect.Empty)
            {
                // Rect.Empty means the caret has no usable rectangle, so the previous placement is
                // kept.
                return;
            }
            // The Caret element's height follows the character rectangle at RichBox.CaretPosition.
            // Infinite coordinates leave the matching axis where it was. Layout must be current,
            // which is why several callers run UpdateLayout first.
            Caret.Height = caretRect.Height;
            if (!Double.IsInfinity(caretRect.X))
            {
                //设置光标的位置X属性和Y属性
                Canvas.SetLeft(Caret, caretRect.X);
            }
            if (!Double.IsInfinity(caretRect.Y))
            {
                Canvas.SetTop(Caret, caretRect.Y);
            }
        }
        /// <summary>
        /// 获取当前文本行数
        /// </summary>
        /// <returns></returns>
        private int GetLineCount()
        {
            // Counts rendered lines by moving one line at a time from the first line start until
            // GetLineStartPosition reports no movement, so wrapped lines count separately.
            // Example: two paragraphs, the first wrapping once, give 3.
            int count = 1;
            TextPointer tp = this.RichBox.Document.ContentStart.GetLineStartPosition(0);
            while (true)
            {
                int distance;
                tp = tp.GetLineStartPosition(1, out distance);
                if (distance == 0) break;
                count++;
            }
            return count;
        }



        /// <summary>
        /// 光标是否在上一次输入的位置
        /// </summary>
        /// <returns></returns>
        public bool IsCaretInLastInsert()
        {
            // Compares the offset of the selection end from its line start with the offset of the
            // document end from the last line start. A difference under 4 counts as the last
            // insert position. Offsets count symbols, including element tags, not just visible
            // characters.
            TextPointer startPointer1 = RichBox.Selection.End.GetLineStartPosition(0);
            TextPointer endPointer1 = RichBox.Selection.End;
            int totalChar1 = startPointer1.GetOffsetToPosition(endPointer1);

            TextPointer startPointer2 = RichBox.Document.ContentEnd.GetLineStartPosition(0);

            TextPointer endPointer2 = RichBox.Document.ContentEnd;
            int totalChar2 = startPointer2.GetOffsetToPosition(endPointer2);

            return totalChar2 - totalChar1 < 4;
        }

        /// <summary>
        /// 光标是否在最后一行，且这一行无文字
        /// </summary>
        /// <returns></returns>
        public bool IsCaretAtDocumentLast()
        {
            // True when nothing but whitespace, including paragraph breaks, follows the caret.
            TextRange documentTextRange = new TextRange(RichBox.CaretPosition, RichBox.Document.ContentEnd);
            return documentTextRange.IsEmpty || String.IsNullOrWhiteSpace(documentTextRange.Text);
        }

        /// <summary>
        /// 光标是否在文本行行首
        /// </summary>
        /// <returns></returns>
        public bool IsCaretInLineStart()
        {
            return RichBox.CaretPosition.IsAtLineStartPosition;
        }
        /// <summary>
        /// 当前输入光标是否在顶部
        /// </summary>
        /// <returns></returns>
        public bool IsCaretInTopInsert()
        {
            // Moves back as far as possible from the selection start. The reported distance is the
            // number of lines moved, which is 0 on the first line.
            var totalCharsNumber = Int32.MaxValue;
            TextPointer tp = RichBox.Selection.Start;
            int distance;
            tp.GetLineStartPosition(-totalCharsNumber, out distance);
            return distance == 0;
        }

        /// <summary>
        /// 当前输入光标是否在底部
        /// </summary>
        /// <returns></returns>
        public bool IsCaretInBottomInsert()
        {
            // Moving back from the selection end gives a negative distance whose negation is the
            // zero-based line index. Example: with 3 lines and the caret on the third, distance is
            // -2, and 2 ≥ 2 gives true.
            int totalCharsNumber = Int32.MaxValue;
            var totalLines = GetLineCount();
            TextPointer tp = RichBox.Selection.End;
            int distance;
            tp.GetLineStartPosition(-totalCharsNumber, out distance);
            return -distance >= totalLines - 1;
        }
        #endregion

        #region 内嵌图片操作
        private void MenuItemInsertImage_OnClick(object sender, RoutedEventArgs e)
        {
            if (!IsEnableEmbedImage)
            {
                return;
            }
            InsertImageEvent?.Invoke();
        }
        /// <summary>
        /// 从对话框插入图片
        /// </summary>
        public void InsertImage(string imgFileName)
        {
            // The path becomes both the source and the Tag of the inserted Image. DeleteEmbedImage
            // later searches the serialized document for that Tag.
            var bitmapImage = new BitmapImage(new Uri(imgFileName, UriKind.RelativeOrAbsolute));
            //注：图片的Height和Width属性总是0，加载之后才是图像尺寸。
            Image image = InsertEmbedImage(bitmapImage, imgFileName);
            // Null means the insertion point was neither in a Run nor directly in a Paragraph, so
            // nothing was inserted. Otherwise, once loaded the image is selected: embed option
            // checked, adorner and popup shown, caret redrawn.
            if (image != null)
            {
                image.Loaded += (s, arg) =>
                {
                    var img = s as Image;
                    rbEmbed.IsChecked = true;
                    UpdatePopupPos(img);
                    MoveCustomCaret();
                };
            }
        }
        /// <summary>
        /// 切换为内嵌图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbEmbed_OnClick(object sender, RoutedEventArgs e)
        {
            // Converts the floating image targeted by the layout popup into an embedded image at
            // the last recorded selection end, with the same source, path and size. Begin and end
            // events carry the old and new XAML. Requires both a floating target and a recorded
            // insertion point.
            var ucImage = popupImageLayout.PlacementTarget as UcResizableImage;
            if (ucImage == null || _lastEndPointer == null)
            {
                return;
            }
            popupImageLayout.IsOpen = false;
            ImageEmbedTypeConvertBeginEvent?.Invoke(this);

            TextImageEmbedTypeConvertData typeConvertData = new TextImageEmbedTypeConvertData();
            typeConvertData.ImageId = ucImage.Id;
            typeConvertData.ImagePath = ucImage.ImagePath;
            typeConvertData.ImageMargin = ucImage.Margin;
            // Membership in _allUndergroundImages tells a beneath image (Override) from an above
            // one (UnEmbed).
            typeConvertData.OldImageType = _allUndergroundImages.Contains(ucImage) ? TextItemImageType.Override : TextItemImageType.UnEmbed;
            typeConvertData.NewImageType = TextItemImageType.Embed;
            typeConvertData.ImageWidth = ucImage.ImageWidth;
            typeConvertData.ImageHeight = ucImage.ImageHeight;
            typeConvertData.OldDocument = GetDocumentXmlString();

            var image = InsertEmbedImage(ucImage.ImgSource, ucImage.ImagePath);
            if (image == null)
            {
                // If nothing could be inserted, the floating image stays where it is.
                return;
            }
            image.Width = ucImage.ImageWidth;
            image.Height = ucImage.ImageHeight;

            typeConvertData.NewDocument = GetDocumentXmlString();
            ImageEmbedTypeConvertEndEvent?.Invoke(this, typeConvertData);

            if (_allUndergroundImages.Contains(ucImage))
            {
                _allUndergroundImages.Remove(ucImage);
            }
            // The above-button popup stays open only while focused and while beneath images
            // remain.
            popupImageAbove.IsOpen = IsEditing && _allUndergroundImages.Any();
            grid.Children.Remove(ucImage);
            UpdatePopupPos(image);
            rbEmbed.IsChecked = true;
            RichBox.UpdateLayout();
            MoveCustomCaret();
            DrawTextArt();
        }
        /// <summary>
        /// 切换为衬于文字下方的图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbUnderWord_OnClick(object sender, RoutedEventArgs e)
        {
            // A floating target moves beneath the text at Z-index 0 and is tracked. Its thumbs are
            // hidden, the above button is shown, the layout popup closes, and the type change is
            // reported by Id. An image already beneath is left alone.
            var ucImage = popupImageLayout.PlacementTarget as UcResizableImage;
            if (ucImage != null)
            {
                //已经衬于文字下方则不处理
                if (_allUndergroundImages.Contains(ucImage))
                {
                    return;
                }
                Panel.SetZIndex(ucImage, 0);
                _allUndergroundImages.Add(ucImage);
                popupImageAbove.IsOpen = true;
                popupImageLayout.IsOpen = false;
                ucImage.ResizeThumbVisibility = Visibility.Hidden;
                UnEmbedImageTypeConvertEvent?.Invoke(this, ucImage.Id, TextItemImageType.Override);
                return;
            }
            //内嵌图片调整为非内嵌图片
            var image = popupImageLayout.PlacementTarget as System.Windows.Controls.Image;
            if (image != null)
            {
                ImageEmbedTypeConvertBeginEvent?.Invoke(this);

                // TranslatePoint gives the embedded image's top-left in grid coordinates, used as
                // the floating copy's margin so it appears in the same place. Example: an image at
                // (30, 50) gets left margin 30 and top margin 50.
                Point p = image.TranslatePoint(new Point(0, 0), grid);
                // Tag holds the image path set by CreateEmbedImage, and the floating copy keeps
                // that path.
                var img = CreateUcResizableImage(image.Source, image.Tag.ToString());
                img.ImageWidth = image.ActualWidth;
                img.ImageHeight = image.ActualHeight;
                img.Margin = new Thickness(p.X, p.Y, img.Margin.Right, img.Margin.Bottom);
                _allUndergroundImages.Add(img);
                popupImageAbove.IsOpen = true;
                Panel.SetZIndex(img, 0);

                TextImageEmbedTypeConvertData convertData = new TextImageEmbedTypeConvertData();
                convertData.ImageId = img.Id;
                convertData.ImagePath = img.ImagePath;
                convertData.ImageMargin = img.Margin;
                convertData.OldImageType = TextItemImageType.Embed;
                convertData.NewImageType = TextItemImageType.Override;
                convertData.ImageWidth = image.ActualWidth;
                convertData.ImageHeight = image.ActualHeight;
                convertData.OldDocument = GetDocumentXmlString();

                // The text and selection handlers are detached during removal, so the edit runs no
                // TextChanged processing; the conversion events report it instead.
                AddOrRemoveRichTextBoxEvent(false);
                RemoveEmbedImage(image);
                AddOrRemoveRichTextBoxEvent();

                convertData.NewDocument = GetDocumentXmlString();
                ImageEmbedTypeConvertEndEvent?.Invoke(this, convertData);

                popupImageLayout.PlacementTarget = null;
                popupImageLayout.IsOpen = false;
                RichBox.UpdateLayout();
                MoveCustomCaret();
                DrawTextArt();
            }
        }
        /// <summary>
        /// 添加或者去除事件 
        /// </summary>
        /// <param name="isAdd"></param>
        private void AddOrRemoveRichTextBoxEvent(bool isAdd = true)
        {
            // Callers pair false with true around programmatic edits. An unpaired true would
            // subscribe the handlers a second time.
            if (isAdd)
            {
                RichBox.TextChanged += RichBox_TextChanged;
                RichBox.SelectionChanged += RichBox_SelectionChanged;
            }
            else
            {
                RichBox.TextChanged -= RichBox_TextChanged;
                RichBox.SelectionChanged -= RichBox_SelectionChanged;
            }
        }
        /// <summary>
        /// 切换为浮于文字上方的图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbAboveWord_OnClick(object sender, RoutedEventArgs e)
        {
            // A floating image beneath the text is raised to Z-index 4, untracked and reported as
            // UnEmbed; one already above is left alone. An embedded target is replaced by a
            // floating copy above the text at the same place, with its thumbs and the layout popup
            // shown once it loads.
            var ucImage = popupImageLayout.PlacementTarget as UcResizableImage;
            if (ucImage != null)
            {
                if (_allUndergroundImages.Contains(ucImage))
                {
                    Panel.SetZIndex(ucImage, 4);
                    _allUndergroundImages.Remove(ucImage);
                    popupImageAbove.IsOpen = IsEditing && _allUndergroundImages.Any();
                    UnEmbedImageTypeConvertEvent?.Invoke(this, ucImage.Id, TextItemImageType.UnEmbed);
                }
            }
            else
            {
                //内嵌图片调整为非内嵌图片
                var image = popupImageLayout.PlacementTarget as System.Windows.Controls.Image;

                if (image != null)
                {
                    ImageEmbedTypeConvertBeginEvent?.Invoke(this);
                    Point p = image.TranslatePoint(new Point(0, 0), grid);
                    var img = CreateUcResizableImage(image.Source, image.Tag.ToString());
                    Panel.SetZIndex(img, 4);
                    img.ImageWidth = image.ActualWidth;
                    img.ImageHeight = image.ActualHeight;
                    img.Margin = new Thickness(p.X, p.Y, img.Margin.Right, img.Margin.Bottom);

                    TextImageEmbedTypeConvertData convertData = new TextImageEmbedTypeConvertData();
                    convertData.ImageId = img.Id;
                    convertData.ImagePath = img.ImagePath;
                    convertData.ImageMargin = img.Margin;
                    convertData.OldImageType = TextItemImageType.Embed;
                    convertData.NewImageType = TextItemImageType.UnEmbed;
                    convertData.ImageWidth = image.ActualWidth;
                    convertData.ImageHeight = image.ActualHeight;
                    convertData.OldDocument = GetDocumentXmlString();

                    AddOrRemoveRichTextBoxEvent(false);
                    RemoveEmbedImage(image);
                    AddOrRemoveRichTextBoxEvent();

                    convertData.NewDocument = GetDocumentXmlString();
                    ImageEmbedTypeConvertEndEvent?.Invoke(this, convertData);

                    //新生成的图片加载后显示调整框和布局弹窗
                    img.Loaded += (s, arg) =>
                    {
                        (s as UcResizableImage).ResizeThumbVisibility = Visibility.Visible;
                        popupImageLayout.IsOpen = false;
                        popupImageLayout.PlacementTarget = img;
                        popupImageLayout.IsOpen = true;
                    };

                    RichBox.UpdateLayout();
                    MoveCustomCaret();
                    DrawTextArt();
                }
            }
        }
        /// <summary>
        /// 创建内嵌图片
        /// </summary>
        /// <param name="bitmapImage"></param>
        /// <param name="imgPath">图片的路径，可能是原始图片地址。也可能是本地编辑的图片地址（放置在UserDatas文件夹下）</param>
        /// <returns></returns>
        private Image CreateEmbedImage(ImageSource bitmapImage, string imgPath)
        {
            // Size comes from ImageHelper.Instance.GetScaleSize for the path and is scaled down,
            // keeping proportions, so neither side exceeds ActualWidth / 2.3. Example: ActualWidth
            // 460 gives a limit of 200, so a 400×300 image becomes 200×150. Smaller images keep
            // their size.
            System.Windows.Controls.Image resultImage = new System.Windows.Controls.Image();
            resultImage.Tag = imgPath;

            //获取图片换算后的尺寸
            System.Windows.Size scaleSize = ImageHelper.Instance.GetScaleSize(imgPath);
            //图片大小不会大于当前宽度的一半
            var maxImgWidth = this.ActualWidth / 2.3;
            if (scaleSize.Width > maxImgWidth || scaleSize.Height > maxImgWidth)
            {
                var ratio = maxImgWidth / Math.Max(scaleSize.Width, scaleSize.Height);
                scaleSize.Width = scaleSize.Width * ratio;
                scaleSize.Height = scaleSize.Height * ratio;
            }

            resultImage.Width = scaleSize.Width;
            resultImage.Height = scaleSize.Height;
            resultImage.Stretch = Stretch.Fill;
            resultImage.Source = bitmapImage;
            resultImage.Margin = new Thickness(0, 5, 0, 0);
            resultImage.HorizontalAlignment = HorizontalAlignment.Left;
            // Handlers are attached here, before the image enters the document.
            RegisterEmbedImageEvent(resultImage);
            return resultImage;
        }
        /// <summary>
        /// 删除内嵌图片
        /// </summary>
        /// <param name="image"></param>
        private void RemoveEmbedImage(Image image)
        {
            // Untracks the image and removes its adorner, then removes its InlineUIContainer from
            // the parent Paragraph. An image held by any other parent stays in the document.
            if (_allEmbedImages.Contains(image))
            {
                _allEmbedImages.Remove(image);
            }
            RemoveAdorner(image);
            var blockInlineUiContainer = image.Parent as InlineUIContainer;
            if (blockInlineUiContainer == null)
            {
                return;
            }
            (blockInlineUiContainer.Parent as Paragraph)?.Inlines.Remove(blockInlineUiContainer);
        }
        /// <summary>
        /// 创建非内嵌图片
        /// </summary>
        /// <param name="imgSource"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private UcResizableImage CreateUcResizableImage(ImageSource imgSource, string fileName)
        {
            // Creates a floating image in grid with a fresh Guid, which callers restoring a saved
            // image overwrite. It is placed by Margin from the top-left and is not focusable, so
            // clicks do not take focus from RichBox. Callers set size and Z-index.
            UcResizableImage img = new UcResizableImage();
            img.ImagePath = fileName;
            //当前的目标批注不是之前使用的和保存过了的批注的时候，就应该重新分配Guid
            //不然如果某个目标批注是之前保存图片ID之后关闭批注，此时重新启用这个目标批注的时候，图片ID不会改变。
            img.Id = Guid.NewGuid();
            img.ImgSource = imgSource;
            img.HorizontalAlignment = HorizontalAlignment.Left;
            img.VerticalAlignment = VerticalAlignment.Top;
            img.Margin = new Thickness(0, 0, 10, 10);
            img.Focusable = false;
            img.ImageBoundsChanged += SetImageMargin;
            img.DeleteImageEvent += UcResizableImg_DeleteImageEvent;
            img.PreviewMouseLeftButtonDown += UcResizableImg_PreviewMouseLeftButtonDown;
            img.ImageDragStartEvent += UcResizableImg_ImageDragStartEvent;
            img.ImageDragEndEvent += UcResizableImg_ImageDragEndEvent;
            grid.Children.Add(img);
            return img;
        }

        void UcResizableImg_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selecting a floating image hides other image handles but not the above button, shows
            // this image's thumbs, and reopens the layout popup on it with the option matching its
            // layer. The popup is closed before retargeting so it reopens at the new position.
            UcResizableImage img = sender as UcResizableImage;
            if (img == null)
                return;
            HideAllImageRelateElement(false);
            img.ResizeThumbVisibility = Visibility.Visible;
            popupImageLayout.IsOpen = false;
            popupImageLayout.PlacementTarget = img;
            if (_allUndergroundImages.Contains(img))
            {
                rbUnderWord.IsChecked = true;
            }
            else
            {
                rbAboveWord.IsChecked = true;
            }
            popupImageLayout.IsOpen = true;
        }

        private void UcResizableImg_ImageDragStartEvent(UcResizableImage ucImg)
        {
            // The popup's state is saved and the popup hidden during the drag. The begin data
            // records size and margin before the move.
            _isPopupImgLayoutOpenWhenDragStart = popupImageLayout.IsOpen;
            popupImageLayout.IsOpen = false;

            TextUnEmbedImageData imgData = new TextUnEmbedImageData();
            imgData.ImageId = ucImg.Id;
            imgData.ImagePath = ucImg.ImagePath;
            imgData.ImageWidth = ucImg.ImageWidth;
            imgData.ImageHeight = ucImg.ImageHeight;
            imgData.ImageMargin = ucImg.Margin;
            UnEmbedImageBeginMoveResizeEvent?.Invoke(this, imgData);
        }

        private void UcResizableImg_ImageDragEndEvent(UcResizableImage ucImg)
        {
            // The popup returns to its pre-drag state, and the end data records the final size and
            // margin.
            popupImageLayout.IsOpen = _isPopupImgLayoutOpenWhenDragStart;
            _isPopupImgLayoutOpenWhenDragStart = false;

            TextUnEmbedImageData imgData = new TextUnEmbedImageData();
            imgData.ImageId = ucImg.Id;
            imgData.ImagePath = ucImg.ImagePath;
            imgData.ImageWidth = ucImg.ImageWidth;
            imgData.ImageHeight = ucImg.ImageHeight;
            imgData.ImageMargin = ucImg.Margin;
            UnEmbedImageEndMoveResizeEvent?.Invoke(this, imgData);
        }
        /// <summary>
        /// 删除非内嵌图片
        /// </summary>
        /// <param name="ucImage"></param>
        private void UcResizableImg_DeleteImageEvent(UcResizableImage ucImage)
        {
            // Images no longer in grid are ignored, so a repeated delete request does nothing.
            if (!grid.Children.Contains(ucImage))
            {
                return;
            }
            TextUnEmbedImageData imgData = new TextUnEmbedImageData();
            imgData.ImageId = ucImage.Id;
            imgData.ImagePath = ucImage.ImagePath;
            // Data is captured before removal. Type comes from beneath-list membership, and size
            // here is the control's ActualWidth and ActualHeight.
            imgData.ImageType = _allUndergroundImages.Contains(ucImage) ? TextItemImageType.Override : TextItemImageType.UnEmbed;
            imgData.ImageMargin = ucImage.Margin;
            imgData.ImageWidth = ucImage.ActualWidth;
            imgData.ImageHeight = ucImage.ActualHeight;
            UnEmbedImageDeleteBeginEvent?.Invoke(this);

            if (_allUndergroundImages.Contains(ucImage))
            {
                _allUndergroundImages.Remove(ucImage);
            }
            grid.Children.Remove(ucImage);

            UnEmbedImageDeleteEndEvent?.Invoke(this, imgData);

            // The layout popup closes only if it was aimed at the deleted image.
            if (popupImageLayout.IsOpen && popupImageLayout.PlacementTarget == ucImage)
            {
                popupImageLayout.PlacementTarget = null;
                popupImageLayout.IsOpen = false;
            }

            popupImageAbove.IsOpen = IsEditing && _allUndergroundImages.Any();

            // With no beneath images left, a temporary raise is ended and the button label
            // restored.
            if (!_allUndergroundImages.Any() && _isTempFloating)
            {
                _isTempFloating = false;
                txtAbove.Text = "上浮图片";
            }
        }
        /// <summary>
        /// 设置非内嵌图片的margin属性
        /// </summary>
        /// <param name="imgTemp"></param>
        /// <param name="tuple"></param>
        private void SetImageMargin(UcResizableImage imgTemp, Tuple<double, double, double, double> tuple)
        {
            //防止以下两种情况下图片溢出边界：
            //1、向右拖动缩放的时候margin会超出容器边界
            //2、向下缩放的时候margin会超出容器边界
            var leftMargin = imgTemp.Margin.Left + tuple.Item1;
            // Adds the reported offsets (Item1 to left, Item2 to top) and keeps the image inside
            // the control, with a minimum of 7 and a gap of 10 at the right and bottom. Example:
            // ActualWidth 300, ImageWidth 100 and a proposed left of 250 exceed the limit, so left
            // becomes 190.
            var topMargin = imgTemp.Margin.Top + tuple.Item2;
            if (leftMargin < 7)
            {
                leftMargin = 7;
            }
            else if (leftMargin + imgTemp.ImageWidth + 10 > this.ActualWidth)
            {
                leftMargin = this.ActualWidth - (imgTemp.ImageWidth + 10);
            }

            if (topMargin < 7)
            {
                topMargin = 7;
            }
            else if (topMargin + imgTemp.ImageHeight + 10 > this.ActualHeight)
            {
                topMargin = this.ActualHeight - (imgTemp.ImageHeight + 10);
            }

            imgTemp.Margin = new Thickness(leftMargin, topMargin, imgTemp.Margin.Right, imgTemp.Margin.Bottom);
        }
        /// <summary>
        /// 给内嵌图片设置事件
        /// </summary>
        /// <param name="image"></param>
        private void RegisterEmbedImageEvent(Image image)
        {
            // A left press hides other image UI, adds the adorner, opens the popup and marks the
            // press so the next selection change is ignored. It also snapshots the document for
            // change reporting and marks the event handled, so RichTextBox does not receive the
            // press.
            image.PreviewMouseLeftButtonDown += (s, arg) =>
            {
                Image img = s as Image;
                if (img == null)
                    return;
                HideAllImageRelateElement(false);
                UpdatePopupPos(img);
                rbEmbed.IsChecked = true;
                _isEmbedImageMouseDown = true;
                oldDocument = GetDocumentXmlString();
                arg.Handled = true;
            };
            // Moving with the left button held removes the adorner and closes the popup.
            image.PreviewMouseMove += (s, e) =>
            {
                Image img = s as Image;
                if (img == null)
                    return;
                if (e.LeftButton != MouseButtonState.Pressed)
                    return;
                RemoveAdorner(img);
                popupImageLayout.IsOpen = false;
            };
            image.PreviewMouseLeftButtonUp += (s, e) =>
            {
                _isEmbedImageMouseDown = false;
            };

            // A size change shifts the surrounding text, so art positions are recomputed.
            image.SizeChanged += (s, e) =>
            {
                //尺寸改变重绘艺术字样式
                DrawTextArt();
            };
            // Sets the flag read when the context menu opens, so right-clicking an image shows no
            // menu.
            image.PreviewMouseRightButtonDown += (s, e) =>
            {
                _isRightBtnOnImage = true;
            };
        }
        /// <summary>
        /// 给指定内嵌图片添加调整大小的装饰器并打开布局弹窗
        /// </summary>
        /// <param name="image"></param>
        private void UpdatePopupPos(Image image)
        {
            // Adds a ResizingAdorner only when the image has none, so repeated clicks do not stack
            // adorners. Returns early when the image is not yet in a visual tree with an adorner
            // layer.
            if (image == null)
            {
                return;
            }
            var adornerLayer = AdornerLayer.GetAdornerLayer(image);
            if (adornerLayer == null)
            {
                return;
            }
            Adorner[] adorners = adornerLayer.GetAdorners(image);
            if (adorners == null || !adorners.Any())
            {
                ResizingAdorner resizingAdorner = new ResizingAdorner(image);
                // Drag start saves popup state and snapshots the document. Drag end reports the
                // resize through NotifyDocumentChanged against that snapshot and restores the
                // popup.
                resizingAdorner.DragStartEvent += (element) =>
                {
                    _isPopupImgLayoutOpenWhenDragStart = popupImageLayout.IsOpen;
                    //记录原始的文档
                    oldDocument = this.GetDocumentXmlString();
                    popupImageLayout.IsOpen = false;
                };
                resizingAdorner.DragEndEvent += (element) =>
                {
                    //调整大小后的文档
                    string xmlDocument = GetDocumentXmlString();
                    NotifyDocumentChanged(xmlDocument);
                    popupImageLayout.IsOpen = _isPopupImgLayoutOpenWhenDragStart;
                    _isPopupImgLayoutOpenWhenDragStart = false;
                    MoveCustomCaret();
                };
                adornerLayer.Add(resizingAdorner);
            }
            // The popup is reopened only when closed or aimed at another element, avoiding a
            // flicker on repeat clicks.
            if (popupImageLayout.PlacementTarget != image || !popupImageLayout.IsOpen)
            {
                popupImageLayout.IsOpen = false;
                popupImageLayout.PlacementTarget = image;
                popupImageLayout.IsOpen = true;
            }
        }
        /// <summary>
        /// 插入内嵌图片
        /// </summary>
        /// <param name="imgSource"></param>
        /// <param name="imgFileName"></param>
        /// <returns></returns>
        private Image InsertEmbedImage(ImageSource imgSource, string imgFileName)
        {
            // The insertion point is the last recorded selection end, or the caret when none was
            // recorded. Inside a Run, the run is split around the image. Directly inside a
            // Paragraph, the image is added at the end of that paragraph. Anywhere else, nothing
            // is inserted and null is returned.
            if (_lastEndPointer == null)
            {
                _lastEndPointer = RichBox.CaretPosition;
            }
            Paragraph par = _lastEndPointer.Paragraph;
            Run run = _lastEndPointer.Parent as Run;
            if (run != null)
            {
                return InsertImageToRun(imgSource, imgFileName, run, par);
            }
            //TextPointer在图片后面一个空格的时候，_lastEndPointer.Parent是Paragraph
            if (_lastEndPointer.Parent is Paragraph)
            {
                Image resultImage = CreateEmbedImage(imgSource, imgFileName);
                InlineUIContainer inlineUiContainer = new InlineUIContainer(resultImage);

                //增加了当前的文档
                AddOrRemoveRichTextBoxEvent(false);
                // Inlines.Add appends at the paragraph's end, with the handlers detached so the
                // edit runs no TextChanged processing.
                par.Inlines.Add(inlineUiContainer);
                AddOrRemoveRichTextBoxEvent();
                return resultImage;
            }
            return null;
        }
        /// <summary>
        /// 在Run的当前位置插入图片，将Run拆分为图片前后两段
        /// </summary>
        /// <param name="imgSource"></param>
        /// <param name="imgFileName"></param>
        /// <param name="runToRemove"></param>
        /// <param name="paragraph"></param>
        /// <returns></returns>
        private Image InsertImageToRun(ImageSource imgSource, string imgFileName, Run runToRemove, Paragraph paragraph)
        {
            //为了避免判断删除新建EventHandler，先移除当前事件又添加回去
            Image resultImage = CreateEmbedImage(imgSource, imgFileName);
            // Splits the run by serializing it and building two copies with the same attributes,
            // holding the text before and after the insertion point. Inserts first half, image,
            // then second half before the original, which is then removed. Example: Run "Hello"
            // split after "He" becomes Run "He", the image, then Run "llo".
            InlineUIContainer inlineUiContainer = new InlineUIContainer(resultImage);

            AddOrRemoveRichTextBoxEvent(false);

            string curRunXmlStr = XamlWriter.Save(runToRemove);
            string firstRunTextStr = new TextRange(runToRemove.ContentStart, _lastEndPointer).Text;
            string firstRunXmlStr = GenerateSplitRunXml(curRunXmlStr.Clone().ToString(), firstRunTextStr);
            string secondRunTextStr = new TextRange(_lastEndPointer, runToRemove.ContentEnd).Text;
            string secondRunXmlStr = GenerateSplitRunXml(curRunXmlStr.Clone().ToString(), secondRunTextStr);
            // A half that fails to load is skipped, and the image is still inserted.
            if (!String.IsNullOrEmpty(firstRunXmlStr))
            {
                Run firstRun = LoadRunXml(firstRunXmlStr);
                if (firstRun != null)
                {
                    paragraph.Inlines.InsertBefore(runToRemove, firstRun);
                }
            }

            // Tracked directly, since TextChanged is detached and UpdateEmbedImage does not run
            // for this edit.
            _allEmbedImages.Add(resultImage);
            paragraph.Inlines.InsertBefore(runToRemove, inlineUiContainer);

            if (!String.IsNullOrEmpty(secondRunXmlStr))
            {
                Run secondRun = LoadRunXml(secondRunXmlStr);
                if (secondRun != null)
                {
                    paragraph.Inlines.InsertBefore(runToRemove, secondRun);
                }
            }
            paragraph.Inlines.Remove(runToRemove);

            AddOrRemoveRichTextBoxEvent();
            return resultImage;
        }
        /// <summary>
        /// 生成拆分后的Run的XML
        /// </summary>
        /// <param name="runXml"></param>
        /// <param name="txt"></param>
        /// <returns></returns>
        private string GenerateSplitRunXml(string runXml, string txt)
        {
            // The text is XML-escaped first. If the serialized run has a `">` (taken as the end of
            // its opening tag), everything up to it is kept and the new text plus </Run> appended.
            // Example: <Run FontSize="20">Hello</Run> with "He" gives <Run FontSize="20">He</Run>.
            txt = System.Security.SecurityElement.Escape(txt);
            int firstIndex = runXml.IndexOf("\">");
            if (firstIndex != -1)
            {
                return runXml.Substring(0, firstIndex + 2) + txt + "</Run>";
            }
            // A self-closing run is handled by cutting out its Text attribute and closing the
            // element around the new text.
            if (runXml.Contains("/>"))
            {
                //<Run Language="zh-cn" Text="1231" />
                int textIndex = runXml.IndexOf("Text=\"");
                if (textIndex != -1)
                {
                    int textEndIndex = runXml.IndexOf("\"", textIndex + "Text=\"".Length);
                    if (textEndIndex != -1)
                    {
                        runXml = runXml.Remove(textIndex, textEndIndex + 1 - textIndex);
                    }
                }
                runXml = runXml.Replace("/>", ">" + txt + "</Run>");
            }
            return runXml;
        }
        /// <summary>
        /// 从XML加载出Run
        /// </summary>
        /// <param name="strXml"></param>
        /// <returns></returns>
        private Run LoadRunXml(string strXml)
        {
            // Null or empty input gives null, and any parse or cast failure is swallowed and also
            // gives null.
            if (string.IsNullOrEmpty(strXml))
            {
                return null;
            }
            try
            {
                var run = (Run)XamlReader.Load(XmlReader.Create(new StringReader(strXml)));
                return run;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        /// <summary>
        /// 去除图片周围的调整大小装饰器
        /// </summary>
        /// <param name="img"></param>
        private void RemoveAdorner(Image img)
        {
            // Removes the adorner only when it is a ResizingAdorner, as GetResizingAdorner
            // reports.
            ResizingAdorner adorner = GetResizingAdorner(img);
            if (adorner != null)
                AdornerLayer.GetAdornerLayer(img)?.Remove(adorner);
        }
        /// <summary>
        /// 获取图片上的调整大小装饰器
        /// </summary>
        private ResizingAdorner GetResizingAdorner(Image img)
        {
            // Only the first adorner on the image is checked; null is returned if it is not a
            // ResizingAdorner. Having one marks an embedded image as selected for
            // CheckDeleteEmbedImage.
            var layer = AdornerLayer.GetAdornerLayer(img);
            if (layer == null)
            {
                return null;
            }
            var adorners = layer.GetAdorners(img);
            if (adorners == null || !adorners.Any())
            {
                return null;
            }
            return adorners[0] as ResizingAdorner;
        }

        #region 富文本框绘制上下浮动图
        /// <summary>
        /// 临时上浮绘制上浮图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAbove_OnClick(object sender, RoutedEventArgs e)
        {
            // Starting a raise lifts every beneath image to Z-index 4 so it can be clicked over
            // the text, and selects the first with thumbs and the layout popup. Ending it returns
            // them to 0, closes the popup and hides every floating image's thumbs. Membership in
            // the beneath list does not change, so their reported type stays Override.
            if (!_isTempFloating)
            {
                _isTempFloating = true;
                txtAbove.Text = "结束上浮";
                for (int i = 0; i < _allUndergroundImages.Count; i++)
                {
                    var temp = _allUndergroundImages[i];
                    if (i == 0)
                    {
                        temp.ResizeThumbVisibility = Visibility.Visible;
                        popupImageLayout.IsOpen = false;
                        popupImageLayout.PlacementTarget = temp;
                        popupImageLayout.IsOpen = true;
                    }
                    Panel.SetZIndex(temp, 4);
                }
            }
            else
            {
                _isTempFloating = false;
                txtAbove.Text = "上浮图片";
                foreach (var temp in _allUndergroundImages)
                {
                    Panel.SetZIndex(temp, 0);
                }
                popupImageLayout.PlacementTarget = null;
                popupImageLayout.IsOpen = false;
                foreach (var temp in grid.Children.OfType<UcResizableImage>())
                {
                    temp.ResizeThumbVisibility = Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// 隐藏所有图片和图片相关的元素
        /// </summary>
        private void HideAllImageRelateElement(bool isHideAboveBtn = true)
        {
            // allUndergroundImg is a query over every floating image in grid, re-evaluated at each
            // use. The layout popup closes unconditionally, and the above-button popup closes
            // unless the caller passes false.
            var allUndergroundImg = grid.Children.OfType<UcResizableImage>();
            popupImageLayout.PlacementTarget = null;
            popupImageLayout.IsOpen = false;
            if (isHideAboveBtn)
            {
                popupImageAbove.IsOpen = false;
            }
            // With no images at all there are no handles, raises or adorners to clear.
            if (!_allEmbedImages.Any() && !allUndergroundImg.Any())
            {
                return;
            }
            if (_isTempFloating)
            {
                _isTempFloating = false;
                txtAbove.Text = "上浮图片";
                foreach (var temp in _allUndergroundImages)
                {
                    Panel.SetZIndex(temp, 0);
                }
            }
            foreach (var temp in allUndergroundImg)
            {
                temp.ResizeThumbVisibility = Visibility.Hidden;
            }
            foreach (var image in _allEmbedImages)
            {
                RemoveAdorner(image);
            }
        }
        /// <summary>
        /// 隐藏popupImageLayout
        /// </summary>
        private void HidePopup()
        {
            // Closes the layout popup and shows the above-button popup only while focused with
            // beneath images present.
            popupImageLayout.PlacementTarget = null;
            popupImageLayout.IsOpen = false;
            popupImageAbove.IsOpen = IsEditing && _allUndergroundImages.Any();
        }
        #endregion
        /// <summary>
        /// 删除图片
        /// </summary>
        public void RemoveImage(Guid imgGuid)
        {
            // Removes a floating image by Id without raising delete events, then hides all image
            // UI.
            var uc = FindImage(imgGuid);
            if (uc == null)
            {
                return;
            }
            if (_allUndergroundImages.Contains(uc))
            {
                _allUndergroundImages.Remove(uc);
            }
            grid.Children.Remove(uc);
            HideAllImageRelateElement();
        }

        /// <summary>
        /// 添加非内嵌图片
        /// </summary>
        public void AddUnEmbedImage(Guid imgGuid, double imgWidth, double imgHeight, string imgPath, Thickness imgMargin, TextItemImageType imgType)
        {
            // Recreates a floating image from stored values, replacing the generated Guid with the
            // given one. UnEmbed goes above the text at Z-index 4; any other type goes beneath and
            // is tracked, with the above button shown if RichBox has focus.
            var img = CreateUcResizableImage(new BitmapImage(new Uri(imgPath, UriKind.RelativeOrAbsolute)), imgPath);
            img.Id = imgGuid;
            img.ImageWidth = imgWidth;
            img.ImageHeight = imgHeight;
            img.Margin = imgMargin;
            if (imgType == TextItemImageType.UnEmbed)
            {
                Panel.SetZIndex(img, 4);
            }
            else
            {
                Panel.SetZIndex(img, 0);
                _allUndergroundImages.Add(img);
                if (this.RichBox.IsFocused)
                {
                    popupImageAbove.IsOpen = true;
                }
            }
        }
        /// <summary>
        /// 根据图片ID查找图片
        /// </summary>
        /// <param name="imgGuid"></param>
        /// <returns></returns>
        private UcResizableImage FindImage(Guid imgGuid)
        {
            // Linear search of grid's floating images; null when no Id matches.
            return grid.Children.OfType<UcResizableImage>().ToList().FirstOrDefault(a => a.Id == imgGuid);
        }
        /// <summary>
        /// 在浮于文字上方和衬于文字下方之间切换非内嵌图片的类型
        /// </summary>
        /// <param name="guid"></param>
        public void ChangeUnEmbedImageType(Guid guid, TextItemImageType imgType)
        {
            // Moves an image between layers without raising UnEmbedImageTypeConvertEvent and
            // without touching the popups. An unknown Id does nothing.
            var uc = FindImage(guid);
            if (uc == null)
            {
                return;
            }
            if (imgType == TextItemImageType.UnEmbed)
            {
                Panel.SetZIndex(uc, 4);
                if (_allUndergroundImages.Contains(uc))
                {
                    _allUndergroundImages.Remove(uc);
                }
            }
            else
            {
                Panel.SetZIndex(uc, 0);
                if (!_allUndergroundImages.Contains(uc))
                {
                    _allUndergroundImages.Add(uc);
                }
            }
        }
        /// <summary>
        /// 设置图片的大小和位置
        /// </summary>
        /// <param name="imgId"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="margin"></param>
        public void SetUnEmbedImageSizeAndLocation(Guid imgId, double width, double height, Thickness margin)
        {
            // Applies size and margin directly, raising no move or resize events, then hides all
            // image UI. An unknown Id does nothing.
            UcResizableImage uc = FindImage(imgId);
            if (uc == null)
            {
                return;
            }
            uc.ImageWidth = width;
            uc.ImageHeight = height;
            uc.Margin = margin;
            HideAllImageRelateElement();
        }


        private void ImgClosePopup_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closes the layout popup and clears its target. Marking the press handled stops it
            // from reaching anything beneath.
            popupImageLayout.IsOpen = false;
            popupImageLayout.PlacementTarget = null;
            e.Handled = true;
        }
        /// <summary>
        /// 点击弹窗时不让事件继续传递，避免关闭图片布局弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Popup_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            //禁止点击Popup让其关闭
            e.Handled = true;
        }
        /// <summary>
        /// 弹出菜单：“插入图片”菜单显示或不显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RichBox_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            //防止右键图片时候的右键菜单弹出
            if (_isRightBtnOnImage)
            {
                // The flag was set by a right press on an embedded image just before. Consuming it
                // cancels this one menu.
                _isRightBtnOnImage = false;
                e.Handled = true;
                return;
            }
            // Cleared on every path, so a stale flag cannot suppress a later menu.
            _isRightBtnOnImage = false;
            //控制“插入图片”菜单显示或不显示
            menuItemInsertImage.Visibility = IsEnableEmbedImage ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// 检查是否可以删除内嵌图片
        /// </summary>
        /// <returns></returns>
        private bool CheckDeleteEmbedImage()
        {
            // An embedded image counts as selected when it carries an adorner. The first such
            // image is deleted, and true tells PreviewKeyDown to mark the key handled; false
            // leaves the key to RichTextBox.
            if (!_allEmbedImages.Any())
            {
                return false;
            }
            foreach (var image in _allEmbedImages)
            {
                if (GetResizingAdorner(image) != null)
                {
                    DeleteEmbedImage(image);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 删除内嵌图片
        /// </summary>
        /// <param name="image"></param>
        private void DeleteEmbedImage(Image image)
        {
            // Deletes by editing the serialized document. The first occurrence of the image's Tag
            // (its path) is found, the next "/>" is taken as the end of the Image element and the
            // last "<Image" before it as the start. That span is cut and the document reloaded,
            // which moves the caret to the end. When two images share a path, the first in the
            // document is removed.
            if (image.Tag == null || string.IsNullOrEmpty(image.Tag.ToString()))
            {
                return;
            }
            var strId = image.Tag.ToString();
            var xml = GetDocumentXmlString();
            if (!xml.Contains(strId))
            {
                return;
            }
            var endIndex = xml.IndexOf(strId);
            if (endIndex == -1)
            {
                return;
            }
            // Two is added so the cut includes the "/>" itself.
            var tagEndIndex = xml.IndexOf("/>", endIndex) + 2;

            if (tagEndIndex == -1)
            {
                return;
            }
            var imgTagStartIndex = xml.Substring(0, tagEndIndex).LastIndexOf("<Image");
            if (imgTagStartIndex == -1)
            {
                return;
            }
            xml = xml.Remove(imgTagStartIndex, tagEndIndex - imgTagStartIndex);
            // Reloading rebuilds every element, so earlier Image objects are replaced. TextChanged
            // then reconciles _allEmbedImages with the new ones.
            SetXmlDocument(xml);
            MoveCustomCaret();
        }
    }
}
