/*
 * Implements a WPF fill-in-the-blanks editor around a RichTextBox (rtb). Its paragraphs mix text
 * runs with embedded UcWaterMarkTextBox blanks, each blank wrapped in an InlineUIContainer and
 * kept apart from neighbouring content by single space characters. The insert methods split the
 * run under the caret, pad with spaces and place a container, while TextChanged drives the blank
 * count and the watermark. Structural edits detach that handler and reattach it just before their
 * final change. Documents are stored either as XAML (SetDocumentByXml/DocumentXml) or as a
 * Root/Paragraph/Run/FillInBlank XML with Guid ids (SetDocumentByContentText/ContentText). Copy
 * writes selections that hold blanks as Root/Run/TextBox XML, and paste rebuilds runs and fresh
 * blanks from that shape until MaxItemCount is reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace Brasator.Controls.FillInBlanksEditor
{
    /// <summary>
    ///     UcFillInBlanksEditor.xaml 的交互逻辑
    /// </summary>
    public partial class UcFillInBlanksEditor
    {
        /// <summary>
        /// Placeholder text for the watermark shown over an empty document; its default is the
        /// string given in the metadata.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register(
                "Watermark", typeof(string), typeof(UcFillInBlanksEditor), new PropertyMetadata("编辑题目内容"));

        /// <summary>
        /// Number of blanks as last found by UpdateTextBoxCount; the paste loop compares it with
        /// MaxItemCount before each element, so it must be kept current.
        /// </summary>
        public static readonly DependencyProperty CurrentItemCountProperty =
            DependencyProperty.Register(
                "CurrentItemCount", typeof(int), typeof(UcFillInBlanksEditor), new PropertyMetadata(0));

        /// <summary>
        /// Upper bound on blanks, 15 by default: when CurrentItemCount reaches it, btnAddBlank is
        /// disabled and pasting stops adding elements.
        /// </summary>
        public static readonly DependencyProperty MaxItemCountProperty =
            DependencyProperty.Register(
                "MaxItemCount", typeof(int), typeof(UcFillInBlanksEditor), new PropertyMetadata(15));


        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.Register(
                "HasError", typeof(bool), typeof(UcFillInBlanksEditor), new PropertyMetadata(false));

        /// <summary>
        /// Element names of the content-text format written by ConvertDocXmlToContentText and read
        /// by SetDocumentByContentText; the clipboard format reuses RunTag but writes blanks as
        /// TextBox elements.
        /// </summary>
        private const string ParagraphTag = "Paragraph";
        private const string FillInBlankTag = "FillInBlank";
        private const string RunTag = "Run";

        public UcFillInBlanksEditor()
        {
            InitializeComponent();
            // Hooking the RichTextBox's data-object events lets the editor take over the default
            // clipboard handling whenever a blank is involved.
            DataObject.AddPastingHandler(rtb, UcFillInBlanksEditor_Pasting);
            DataObject.AddCopyingHandler(rtb, UcFillInBlanksEditor_Copying);
        }

        /// <summary>
        /// Serialized XAML of the whole document; UpdateTextBoxCount scans this string to count
        /// blanks.
        /// </summary>
        public string DocumentXml =>
            FlowDocumentHelper.GetDocumentXml(rtb);

        /// <summary>
        /// Returns the Root/Paragraph XML, or an empty string when the document holds no text and
        /// no blank.
        /// </summary>
        public string ContentText =>
            ConvertDocXmlToContentText();

        public string Watermark
        {
            get => (string)GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        public int CurrentItemCount
        {
            get => (int)GetValue(CurrentItemCountProperty);
            set => SetValue(CurrentItemCountProperty, value);
        }

        public int MaxItemCount
        {
            get => (int)GetValue(MaxItemCountProperty);
            set => SetValue(MaxItemCountProperty, value);
        }

        public bool HasError
        {
            get => (bool)GetValue(HasErrorProperty);
            set => SetValue(HasErrorProperty, value);
        }

        /// <summary>
        /// Takes over only clipboard text in this editor's copy format; any other non-empty text
        /// falls through to the default paste, and empty text cancels the paste.
        /// </summary>
        private void UcFillInBlanksEditor_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                var content = Clipboard.GetText();
                if (string.IsNullOrEmpty(content))
                {
                    e.CancelCommand();
                }
                else
                {
                    // The marker means the text came from GetSelectionContentXml, so the default
                    // paste is cancelled and the XML is rebuilt element by element at the caret.
                    if (content.Contains("<TextBox"))
                    {
                        e.CancelCommand();
                        // Line breaks are stripped from the whole string before parsing, including
                        // any inside Run text, while PreserveWhitespace keeps the remaining spaces
                        // that the blank padding relies on.
                        content = content.Replace("\r\n", "");
                        var doc = XDocument.Parse(content, LoadOptions.PreserveWhitespace);
                        // At the very end of the document the caret has no paragraph; it is moved
                        // back one insertion position so InsertText and InsertTextBox see a
                        // Paragraph or Run parent.
                        if (rtb.CaretPosition.Paragraph == null && rtb.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward) == null)
                        {
                            var pointer = rtb.CaretPosition.GetNextInsertionPosition(LogicalDirection.Backward);
                            if (pointer?.Paragraph != null)
                            {
                                rtb.Selection.Select(pointer, pointer);
                            }
                        }

                        // A non-empty selection is deleted first so the pasted content replaces
                        // it.
                        if (!rtb.Selection.IsEmpty)
                        {
                            EditingCommands.Delete.Execute(null, rtb);
                        }

                        // Descendants yields every element under the root in document order; Run
                        // and TextBox are handled and any other name, including Root itself, is
                        // skipped.
                        foreach (var element in doc.Descendants())
                        {
                            // CurrentItemCount is refreshed through TextChanged as blanks are
                            // inserted, so once the limit is reached the rest of the clipboard
                            // content, text included, is dropped.
                            if (CurrentItemCount >= MaxItemCount)
                            {
                                return;
                            }

                            if (element.Name == RunTag)
                            {
                                InsertText(element.Value);
                            }
                            else if (element.Name == "TextBox")
                            {
                                // Pasted blanks get a fresh Guid through CreateEmbedTextBox, since
                                // the clipboard format carries only their text.
                                var textBox = CreateEmbedTextBox(null, element.Value);
                                InsertTextBox(textBox);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse errors on text that merely contains the marker end up here after the
                // default paste has already been cancelled, so nothing is pasted.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        private void UcFillInBlanksEditor_Copying(object sender, DataObjectCopyingEventArgs e)
        {
            //非富文本操作接管输入时，不监听copy命令
            if (!rtb.IsKeyboardFocused)
            {
                return;
            }
            // An empty selection cancels the copy outright, so the clipboard is not written.
            if (rtb.Selection.IsEmpty)
            {
                e.CancelCommand();
                return;
            }
            // A selection without blanks keeps the standard copy data; only selections with at
            // least one blank get the custom XML.
            var content = GetSelectionContentXml();
            if (content.Contains("<TextBox"))
            {
                // Written after the editor has placed its own data, so a cut still removes the selection.
                Dispatcher.BeginInvoke(new Action(() => Clipboard.SetText(content)));
            }
        }

        private void Rtb_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Every document change recounts blanks and re-evaluates the watermark; methods that
            // rebuild inlines detach this handler so the recount happens once their edit is
            // complete.
            UpdateTextBoxCount();
            UpdateWatermarkVisibility();
        }

        private void BtnAddBlank_OnClick(object sender, RoutedEventArgs e)
        {
            InsertTextBox();
        }

        private void Rtb_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Gaining focus always hides the placeholder, even on an empty document; losing focus
            // recomputes it.
            txtWaterMark.Visibility = Visibility.Collapsed;
        }

        private void Rtb_OnLostFocus(object sender, RoutedEventArgs e)
        {
            UpdateWatermarkVisibility();
        }

        /// <summary>
        /// Runs when a blank asks to be removed: it strips one padding space from each neighbouring
        /// run, or removes the run if it is just a space, and then removes the container.
        /// </summary>
        private void TextBox_RemoveItemEvent(UcWaterMarkTextBox ucWaterMarkTextBox)
        {
            // Blanks that do not sit in an InlineUIContainer directly inside a paragraph are left
            // alone.
            if (!(ucWaterMarkTextBox.Parent is InlineUIContainer inlineUiContainer) ||
                !(inlineUiContainer.Parent is Paragraph paragraph)) return;
            AddOrRemoveRichTextBoxEvent(false);
            var runBefore = inlineUiContainer.PreviousInline as Run;
            if (runBefore != null)
            {
                // Example: inlines "ab ", blank, " cd" become "ab" and "cd"; a neighbour that is
                // exactly " " is removed instead of being left as an empty run.
                if (runBefore.Text == " ")
                {
                    paragraph.Inlines.Remove(runBefore);
                }
                else if (runBefore.Text.EndsWith(" "))
                {
                    runBefore.Text = runBefore.Text.Remove(runBefore.Text.Length - 1);
                }
            }

            var runAfter = inlineUiContainer.NextInline as Run;
            if (runAfter != null)
            {
                if (runAfter.Text == " ")
                {
                    paragraph.Inlines.Remove(runAfter);
                }
                else if (runAfter.Text.StartsWith(" "))
                {
                    runAfter.Text = runAfter.Text.Remove(0, 1);
                }
            }

            // The handler is reattached before the last removal, so that one change raises
            // TextChanged and the blank count drops.
            AddOrRemoveRichTextBoxEvent(true);
            paragraph.Inlines.Remove(inlineUiContainer);
        }

        private void TextBox_TextChangedEvent(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        ///     跟据xml加载富文本框内容
        /// </summary>
        /// <param name="xml"></param>
        public void SetDocumentByXml(string xml)
        {
            // The XAML must have a FlowDocument root, or the cast throws.
            var reader = new StringReader(xml);
            var xmlReader = XmlReader.Create(reader);
            var doc = (FlowDocument)XamlReader.Load(xmlReader);
            rtb.Document = doc;
            // Boxes created by XAML loading need the remove handler attached here; detaching first
            // keeps any box from receiving it twice, and ToList snapshots the containers before
            // they are touched.
            foreach (var container in FlowDocumentHelper.FindDocElements<InlineUIContainer>(rtb).ToList())
            {
                if (container.Child is UcWaterMarkTextBox embedTextBox)
                {
                    embedTextBox.RemoveItemEvent -= TextBox_RemoveItemEvent;
                    embedTextBox.RemoveItemEvent += TextBox_RemoveItemEvent;
                }
            }
        }

        /// <summary>
        /// Rebuilds the document from content-text XML: each child of the root becomes a paragraph,
        /// Run children become runs, and FillInBlank children with an id become blanks carrying
        /// that id as their Tag.
        /// </summary>
        public void SetDocumentByContentText(string contentText)
        {
            // The handler stays detached while the document is built; the count and watermark are
            // updated once at the end.
            AddOrRemoveRichTextBoxEvent(false);
            var flowDoc = new FlowDocument();
            rtb.Document = flowDoc;
            // Null or empty input leaves a fresh empty document.
            if (!string.IsNullOrEmpty(contentText))
            {
                var doc = XDocument.Parse(contentText);
                if (doc.Root != null)
                {
                    foreach (var paraElement in doc.Root.Elements())
                    {
                        var paragraph = new Paragraph();
                        flowDoc.Blocks.Add(paragraph);
                        foreach (var element in paraElement.Elements())
                        {
                            if (element.Name.ToString() == RunTag)
                            {
                                paragraph.Inlines.Add(new Run(element.Value));
                            }
                            else if (element.Name.ToString() == FillInBlankTag)
                            {
                                // FillInBlank elements without an id attribute are skipped, so
                                // their text does not appear in the editor.
                                if (element.Attributes().Any(a => a.Name == "id"))
                                {
                                    var id = element.Attribute("id").Value.ToGuid();
                                    var container = new InlineUIContainer(CreateEmbedTextBox(id, element.Value));
                                    // A separating space is ensured before each blank: a preceding
                                    // run gains a trailing space, or a space run is added between
                                    // two adjacent blanks; at paragraph start nothing is added.
                                    if (paragraph.Inlines.LastInline is Run {Text: var text} thisLastRun)
                                    {
                                        if (!text.EndsWith(" "))
                                        {
                                            thisLastRun.Text += " ";
                                        }
                                    }
                                    else if (paragraph.Inlines.LastInline is InlineUIContainer)
                                    {
                                        paragraph.Inlines.Add(" ");
                                    }

                                    paragraph.Inlines.Add(container);
                                }
                            }
                        }
                    }

                    // Every rebuilt paragraph then ends with a space, matching the padding the
                    // insert methods keep. Example: a paragraph with Run "A" and one FillInBlank
                    // becomes run "A ", the blank, then a run " ".
                    var blocks = rtb.Document.Blocks.ToList();
                    for (var i = blocks.Count - 1; i >= 0; i--)
                    {
                        if (blocks[i] is Paragraph paragraph)
                        {
                            if (paragraph.Inlines.LastInline is Run {Text: var text} thisLastRun)
                            {
                                if (!text.EndsWith(" "))
                                {
                                    thisLastRun.Text += " ";
                                }
                            }
                            else if (paragraph.Inlines.LastInline is InlineUIContainer)
                            {
                                paragraph.Inlines.Add(" ");
                            }
                        }
                    }
                }
            }
            AddOrRemoveRichTextBoxEvent(true);
            UpdateTextBoxCount();
            UpdateWatermarkVisibility();
        }
        
        private void UpdateWatermarkVisibility()
        {
            // Shown only while CheckIsDocumentEmpty holds; InsertTextBox hides it directly instead
            // of calling this.
            txtWaterMark.Visibility = CheckIsDocumentEmpty() ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        ///     检查文档内容是否为空,内容为空时水印会很显示
        /// </summary>
        private bool CheckIsDocumentEmpty()
        {
            // Empty means no serialized XML at all, or no embedded blank in the XAML and text that
            // is empty or only the "\r\n" of a single empty paragraph.
            var xml = FlowDocumentHelper.GetDocumentXml(rtb);
            if (string.IsNullOrEmpty(xml))
            {
                return true;
            }

            var text = FlowDocumentHelper.GetDocumentText(rtb);
            return !xml.Contains(nameof(UcWaterMarkTextBox)) && (string.IsNullOrEmpty(text) || text == "\r\n");
        }

        /// <summary>
        /// Inserts a new blank at the caret, chosen by the caret's parent: inside a Run it splits
        /// the run, directly in a Paragraph it inserts at line start or through
        /// HandleParseBetweenInlineUiContainer, and otherwise it treats the caret as being past the
        /// last content.
        /// </summary>
        private void InsertTextBox()
        {
            var pointer = rtb.CaretPosition;
            var paragraph = pointer.Paragraph;
            if (pointer.Parent is Run runToRemove)
            {
                InsertTextBoxToRun(runToRemove, paragraph, pointer);
            }
            else if (pointer.Parent is Paragraph pText)
            {
                var container = new InlineUIContainer(CreateEmbedTextBox());
                AddOrRemoveRichTextBoxEvent(false);
                // At line start the blank becomes the first inline followed by a space: an
                // existing first run gains a leading space, otherwise a space run is inserted
                // first; an empty paragraph gets the blank and then a space.
                if (rtb.CaretPosition.IsAtLineStartPosition)
                {
                    if (pText.Inlines.Count > 0)
                    {
                        if (pText.Inlines.FirstInline is Run firstInline)
                        {
                            if (!firstInline.Text.StartsWith(" "))
                            {
                                firstInline.Text = " " + firstInline.Text;
                            }
                        }
                        else
                        {
                            pText.Inlines.InsertBefore(pText.Inlines.FirstInline, new Run(" "));
                        }

                        pText.Inlines.InsertBefore(pText.Inlines.FirstInline, container);
                    }
                    else
                    {
                        pText.Inlines.Add(container);
                        pText.Inlines.Add(new Run(" "));
                    }
                }
                else
                {
                    HandleParseBetweenInlineUiContainer(container);
                }

                // The changes above happened without the handler, so the count is updated
                // explicitly after reattaching it.
                AddOrRemoveRichTextBoxEvent(true);
                UpdateTextBoxCount();
                txtWaterMark.Visibility = Visibility.Collapsed;
            }
            else
            {
                //此处可能为最后一个text，直接添加run进去至末尾的时候，CaretPosition已经到了最后面。需要往前移动到最后一个run的最后
                if (pointer.GetNextInsertionPosition(LogicalDirection.Forward) == null)
                {
                    // Stepping back one position lands inside the last run or directly in the
                    // paragraph, which are then handled like the cases above; here the handler
                    // stays attached, so TextChanged does the recount.
                    var pointerForward = pointer.GetNextInsertionPosition(LogicalDirection.Backward);
                    var paraForward = pointerForward?.Paragraph;
                    if (paraForward != null)
                    {
                        if (pointerForward.Parent is Run lastRun)
                        {
                            InsertTextBoxToRun(lastRun, paraForward, pointerForward);
                        }
                        else if (pointerForward.Parent is Paragraph)
                        {
                            var container =
                                new InlineUIContainer(CreateEmbedTextBox());
                            paraForward.Inlines.Add(container);
                            paraForward.Inlines.Add(" ");
                            // The caret is placed at the paragraph end, after the new trailing
                            // space.
                            rtb.Selection.Select(paraForward.ElementEnd, paraForward.ElementEnd);
                        }
                    }
                }
            }

            txtWaterMark.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Splits runToRemove at pointer into two copies that keep its formatting, then replaces it
        /// with before-part, blank, after-part, each half padded with a space toward the blank.
        /// </summary>
        private UcWaterMarkTextBox InsertTextBoxToRun(Run runToRemove, Paragraph paragraph, TextPointer pointer)
        {
            var waterMarkTextBox = CreateEmbedTextBox();
            var container = new InlineUIContainer(waterMarkTextBox);
            AddOrRemoveRichTextBoxEvent(false);
            //处理选中底部run片段
            var xmlStr = XamlWriter.Save(runToRemove);
            var runContentBefore =
                new TextRange(runToRemove.ContentStart, pointer).Text;
            // Example: run "abcd" with the caret after "ab" yields "ab ", blank, " cd"; a caret at
            // the run start gives an empty before-part, which still loads as a run and is padded
            // to " ".
            var xmlBefore = GenerateSplitRunXml(xmlStr.Clone().ToString(), runContentBefore);
            var runContentAfter =
                new TextRange(pointer, runToRemove.ContentEnd).Text;
            var xmlAfter = GenerateSplitRunXml(xmlStr.Clone().ToString(), runContentAfter);
            if (!string.IsNullOrEmpty(xmlBefore))
            {
                var runBefore = LoadRunXml(xmlBefore);
                if (runBefore != null)
                {
                    if (!runBefore.Text.EndsWith(" "))
                    {
                        runBefore.Text += " ";
                    }

                    paragraph.Inlines.InsertBefore(runToRemove, runBefore);
                }
            }
            else
            {
                paragraph.Inlines.InsertBefore(runToRemove, new Run(" "));
            }

            if (!string.IsNullOrEmpty(xmlAfter))
            {
                var runAfter = LoadRunXml(xmlAfter);
                if (runAfter != null)
                {
                    if (!runAfter.Text.StartsWith(" "))
                    {
                        runAfter.Text = " " + runAfter.Text;
                    }

                    paragraph.Inlines.InsertAfter(runToRemove, runAfter);
                }
            }
            else
            {
                paragraph.Inlines.InsertAfter(runToRemove, new Run(" "));
            }

            // Inserted before runToRemove, which already follows the before-part, so the blank
            // lands between the two halves once the original is removed.
            paragraph.Inlines.InsertBefore(runToRemove, container);
            // Reattaching before the removal lets that final change raise TextChanged for the
            // recount.
            AddOrRemoveRichTextBoxEvent(true);
            paragraph.Inlines.Remove(runToRemove);
            return waterMarkTextBox;
        }

        /// <summary>
        /// Inserts pasted text: directly in a paragraph it goes first when at line start and is
        /// otherwise appended at the paragraph's end; inside a run it splits that run; any other
        /// caret parent inserts nothing.
        /// </summary>
        private void InsertText(string text)
        {
            if (rtb.CaretPosition.Parent is Paragraph para)
            {
                if (rtb.CaretPosition.IsAtLineStartPosition)
                {
                    if (para.Inlines.Count > 0)
                    {
                        para.Inlines.InsertBefore(para.Inlines.FirstInline, new Run(text));
                    }
                    else
                    {
                        para.Inlines.Add(new Run(text));
                    }
                }
                else
                {
                    para.Inlines.Add(new Run(text));
                }
            }
            else if (rtb.CaretPosition.Parent is Run)
            {
                InsertInlineItemIntoRun(new Run(text));
            }
        }

        /// <summary>
        /// Performs the same split as InsertTextBoxToRun, but padding spaces are added only when
        /// the inserted inline is a blank, and no space run is added when a half fails to load.
        /// </summary>
        private void InsertInlineItemIntoRun(Inline inline)
        {
            // Returns without change unless the caret is inside a run that belongs to a paragraph.
            if (!(rtb.CaretPosition.Parent is Run runToRemove) || rtb.CaretPosition.Paragraph is not { } paragraph)
            {
                return;
            }
            // TextChanged is detached here and reattached before the final removal, so that
            // removal raises one event for the finished edit.
            rtb.TextChanged -= Rtb_OnTextChanged;
            var xmlStr = XamlWriter.Save(runToRemove);
            var runContentBefore =
                new TextRange(runToRemove.ContentStart, rtb.CaretPosition).Text;
            var xmlBefore = GenerateSplitRunXml(xmlStr.Clone().ToString(), runContentBefore);
            var runContentAfter =
                new TextRange(rtb.CaretPosition, runToRemove.ContentEnd).Text;
            var xmlAfter = GenerateSplitRunXml(xmlStr.Clone().ToString(), runContentAfter);
            if (!string.IsNullOrEmpty(xmlBefore))
            {
                var runBefore = LoadRunXml(xmlBefore);
                if (runBefore != null)
                {
                    if (inline is InlineUIContainer && !runBefore.Text.EndsWith(" "))
                    {
                        runBefore.Text += " ";
                    }

                    paragraph.Inlines.InsertBefore(runToRemove, runBefore);
                }
            }

            if (!string.IsNullOrEmpty(xmlAfter))
            {
                var runAfter = LoadRunXml(xmlAfter);
                if (runAfter != null)
                {
                    if (inline is InlineUIContainer && !runAfter.Text.StartsWith(" "))
                    {
                        runAfter.Text = " " + runAfter.Text;
                    }

                    paragraph.Inlines.InsertAfter(runToRemove, runAfter);
                }
            }

            // The inline goes before the original run, right after the before-part, so after the
            // removal it sits at the split point.
            paragraph.Inlines.InsertBefore(runToRemove, inline);
            rtb.TextChanged += Rtb_OnTextChanged;
            paragraph.Inlines.Remove(runToRemove);
        }

        /// <summary>
        /// Places an already built blank at the caret, using the same line-start rules as
        /// InsertTextBox() and InsertInlineItemIntoRun when inside a run; other caret parents
        /// insert nothing.
        /// </summary>
        private void InsertTextBox(UcWaterMarkTextBox textBox)
        {
            var container = new InlineUIContainer
            {
                Child = textBox
            };

            if (rtb.CaretPosition.Parent is Paragraph parCur)
            {
                if (rtb.CaretPosition.IsAtLineStartPosition)
                {
                    if (parCur.Inlines.Count > 0)
                    {
                        if (parCur.Inlines.FirstInline is Run firstInline)
                        {
                            if (!firstInline.Text.StartsWith(" "))
                            {
                                firstInline.Text = " " + firstInline.Text;
                            }
                        }
                        else
                        {
                            parCur.Inlines.InsertBefore(parCur.Inlines.FirstInline, new Run(" "));
                        }

                        parCur.Inlines.InsertBefore(parCur.Inlines.FirstInline, container);
                    }
                    else
                    {
                        parCur.Inlines.Add(container);
                        parCur.Inlines.Add(" ");
                    }
                }
                else
                {
                    HandleParseBetweenInlineUiContainer(container);
                }
            }
            else if (rtb.CaretPosition.Parent is Run)
            {
                InsertInlineItemIntoRun(container);
            }
        }

        /// <summary>
        /// Places a container when the caret is directly in a paragraph but not at line start. The
        /// inline owning the next insertion position decides the place; if there is none, the caret
        /// is at the paragraph end.
        /// </summary>
        private void HandleParseBetweenInlineUiContainer(InlineUIContainer inlineUIContainerToInsert)
        {
            var nextInline = rtb.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward)?.Parent as Inline;
            if (nextInline == null)
            {
                // At the end a separating space is ensured after the last run or blank, then the
                // blank and a trailing space are appended.
                var paragraph = rtb.CaretPosition.Paragraph;
                if (paragraph != null)
                {
                    if (paragraph.Inlines.LastInline is Run { Text: var text } thisLastRun)
                    {
                        if (!text.EndsWith(" "))
                        {
                            thisLastRun.Text += " ";
                        }
                    }
                    else if (paragraph.Inlines.LastInline is InlineUIContainer)
                    {
                        paragraph.Inlines.Add(" ");
                    }
                    paragraph.Inlines.Add(inlineUIContainerToInsert);
                    paragraph.Inlines.Add(" ");
                }
                return;
            }

            // The container goes before the inline preceding nextInline; nothing is inserted if
            // that inline is missing or not directly in a paragraph.
            var inlineBefore = nextInline.PreviousInline;
            if (!(inlineBefore?.Parent is Paragraph paragraphContainsText)) return;
            // Example: previous inline "y" preceded by run "x" becomes " y", "x" becomes "x ", and
            // the order ends as "x ", blank, " y".
            if (inlineBefore is Run runPrevious)
            {
                if (!runPrevious.Text.StartsWith(" "))
                {
                    runPrevious.Text = " " + runPrevious.Text;
                }

                if (runPrevious.PreviousInline != null)
                {
                    if (runPrevious.PreviousInline is Run { Text: var text } previousRun)
                    {
                        if (!text.EndsWith(" "))
                        {
                            previousRun.Text += " ";
                        }
                    }
                    else if (runPrevious.PreviousInline is InlineUIContainer)
                    {
                        paragraphContainsText.Inlines.InsertAfter(runPrevious.PreviousInline, new Run(" "));
                    }
                }

                paragraphContainsText.Inlines.InsertBefore(runPrevious, inlineUIContainerToInsert);
            }
            else if (inlineBefore is InlineUIContainer ucTextBoxPrevious)
            {
                var prevPrevious = ucTextBoxPrevious.PreviousInline;
                if (prevPrevious is Run { Text: var text } previousRun)
                {
                    if (!text.EndsWith(" "))
                    {
                        previousRun.Text += " ";
                    }
                }
                else if (prevPrevious is InlineUIContainer)
                {
                    paragraphContainsText.Inlines.InsertAfter(prevPrevious, new Run(" "));
                }

                var spaceRun = new Run(" ");
                paragraphContainsText.Inlines.InsertBefore(ucTextBoxPrevious, spaceRun);
                paragraphContainsText.Inlines.InsertBefore(spaceRun, inlineUIContainerToInsert);
            }
        }

        /// <summary>
        /// Removing before adding guarantees at most one subscription however often this is called
        /// with true.
        /// </summary>
        private void AddOrRemoveRichTextBoxEvent(bool isAdd)
        {
            if (isAdd)
            {
                rtb.TextChanged -= Rtb_OnTextChanged;
                rtb.TextChanged += Rtb_OnTextChanged;
            }
            else
            {
                rtb.TextChanged -= Rtb_OnTextChanged;
            }
        }

        /// <summary>
        ///     获取选中文字的ContentXml
        /// </summary>
        private string GetSelectionContentXml()
        {
            // Output shape is Root with Run and TextBox children in document order, the format the
            // paste handler reads back.
            var doc = new XDocument();
            var root = new XElement("Root");
            doc.Add(root);
            // The original ends are kept apart from the moving pointers so the selection can be
            // restored after the walk.
            var selectionStart = rtb.Selection.Start;
            var startPointer = rtb.Selection.Start;
            var selectionEnd = rtb.Selection.End;
            var endPointer = rtb.Selection.End;
            TextPointer runContentStart = null;
            // Snapshot of all blanks, searched at each step to see whether that step spans one.
            var inlineContainers = FlowDocumentHelper.FindDocElements<InlineUIContainer>(rtb).ToList();
            while (true)
            {
                // Walks one insertion position at a time; leaving the document or passing the
                // selection end flushes any pending text and stops.
                var nextPointer = startPointer?.GetNextInsertionPosition(LogicalDirection.Forward);
                if (nextPointer == null || nextPointer.CompareTo(endPointer) > 0)
                {
                    if (runContentStart != null)
                    {
                        var lastTextRange = new TextRange(runContentStart, startPointer);
                        root.Add(new XElement(RunTag, lastTextRange.Text));
                    }

                    break;
                }

                try
                {
                    // A step that fully contains a blank flushes the text gathered since
                    // runContentStart, emits the blank's text and jumps past the container.
                    var touchInlineUIContainer = GetTouchInlineUiContainer(inlineContainers,
                        new TextRange(startPointer, nextPointer));
                    if (touchInlineUIContainer != null)
                    {
                        if (runContentStart != null)
                        {
                            var textRange = new TextRange(runContentStart, startPointer);
                            root.Add(new XElement(RunTag, textRange.Text));
                            runContentStart = null;
                        }

                        if (touchInlineUIContainer.Child is UcWaterMarkTextBox ucWaterMarkTextBox)
                        {
                            root.Add(new XElement("TextBox", ucWaterMarkTextBox.Text));
                        }

                        startPointer = touchInlineUIContainer.ContentEnd.GetNextInsertionPosition(LogicalDirection.Forward);
                        continue;
                    }

                    // runContentStart marks where the current stretch of run text began; it stays
                    // set across plain text steps until a blank or the end flushes it.
                    if (startPointer.Parent is Run && runContentStart == null)
                    {
                        runContentStart = startPointer;
                    }

                    startPointer = nextPointer;
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                }
            }

            // The selection is selected again from the saved ends so it looks as before the walk.
            rtb.Selection.Select(selectionStart, selectionEnd);
            return root.ToString();
        }

        /// <summary>
        /// Linear search returning the first container whose content lies entirely inside
        /// textRange, or null.
        /// </summary>
        private InlineUIContainer GetTouchInlineUiContainer(List<InlineUIContainer> allInlineUiContainers, TextRange textRange)
        {
            foreach (var container in allInlineUiContainers)
            {
                if (container.ContentStart.CompareTo(textRange.Start) >= 0 &&
                    container.ContentEnd.CompareTo(textRange.End) <= 0)
                {
                    return container;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds XAML for a copy of the run with its text replaced by txt while keeping the run's
        /// attributes.
        /// </summary>
        private string GenerateSplitRunXml(string runXml, string txt)
        {
            // XText.ToString escapes markup characters, e.g. "a<b" becomes "a&lt;b", so the text
            // can be embedded in the XAML.
            txt = new XText(txt ?? string.Empty).ToString();
            // Content form: everything up to and including the first quote followed by '>' is
            // kept; e.g. <Run FontSize="12">abcd</Run> with "ab" gives <Run
            // FontSize="12">ab</Run>.
            var index = runXml.IndexOf("\">");
            if (index != -1)
            {
                return runXml.Substring(0, index + 2) + txt + "</Run>";
            }

            // With neither form found, the serialized run is returned unchanged.
            if (!runXml.Contains("/>"))
            {
                return runXml;
            }

            // Self-closing form: the Text attribute is removed and the tag is opened around txt,
            // e.g. <Run Text="abcd" /> with "cd" becomes <Run  >cd</Run>.
            var textAttrStart = runXml.IndexOf("Text=\"");
            if (textAttrStart != -1)
            {
                var textAttrEnd = runXml.IndexOf("\"", textAttrStart + "Text=\"".Length);
                if (textAttrEnd != -1)
                {
                    runXml = runXml.Remove(textAttrStart, textAttrEnd + 1 - textAttrStart);
                }
            }

            runXml = runXml.Replace("/>", ">" + txt + "</Run>");
            return runXml;
        }

        private Run LoadRunXml(string strXml)
        {
            // Null for empty input, and also for XAML that fails to load or is not a Run, so
            // callers skip that half.
            if (string.IsNullOrEmpty(strXml))
            {
                return null;
            }

            try
            {
                var reader = new StringReader(strXml);
                var xmlReader = XmlReader.Create(reader);
                return (Run)XamlReader.Load(xmlReader);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private UcWaterMarkTextBox CreateEmbedTextBox(Guid? id = null, string txt = null)
        {
            // Every blank is created here, so each gets the remove handler, a top margin and a
            // Guid in Tag, new unless id is given; ConvertDocXmlToContentText writes that Guid as
            // the id attribute.
            var waterMarkTextBox = new UcWaterMarkTextBox();
            waterMarkTextBox.Margin = new Thickness(0, 10, 0, 0);
            waterMarkTextBox.RemoveItemEvent += TextBox_RemoveItemEvent;
            waterMarkTextBox.TextChangedEvent += TextBox_TextChangedEvent;
            waterMarkTextBox.Tag = id ?? Guid.NewGuid();
            if (txt != null)
            {
                waterMarkTextBox.Text = txt;
            }

            return waterMarkTextBox;
        }

        private void UpdateTextBoxCount()
        {
            // Counts occurrences of ":UcWaterMarkTextBox>" in the serialized document, so the
            // count depends on how the serializer writes each box. With MaxItemCount 15, a count
            // of 14 keeps the button enabled and 15 disables it.
            var ucBlankCount = System.Text.RegularExpressions.Regex.Matches(DocumentXml, ":UcWaterMarkTextBox>").Count;
            CurrentItemCount = ucBlankCount;
            btnAddBlank.IsEnabled = ucBlankCount < MaxItemCount;
        }

        /// <summary>
        ///     将富文本框转换为带块标识(<Paragraph></Paragraph>)、可填充块（<FillInBlank></FillInBlank>）的 xml
        /// </summary>
        /// <returns></returns>
        private string ConvertDocXmlToContentText()
        {
            // An empty document yields "" rather than an empty Root. Otherwise the shape is
            // <Root><Paragraph><Run>ab </Run><FillInBlank
            // id="…">text</FillInBlank></Paragraph></Root>, with padding spaces kept in the run
            // text.
            if (CheckIsDocumentEmpty())
            {
                return "";
            }

            var document = rtb.Document;
            if (document.Blocks.Count == 0)
            {
                return "";
            }

            var doc = new XDocument();
            var root = new XElement("Root");
            doc.Add(root);
            // Only Paragraph blocks are written; other blocks are skipped, as are containers that
            // hold no blank or whose Tag is not a Guid.
            foreach (var block in document.Blocks)
            {
                if (block is Paragraph paragraph)
                {
                    var eParagraph = new XElement(ParagraphTag);
                    root.Add(eParagraph);
                    foreach (var inline in paragraph.Inlines)
                    {
                        if (inline is Run run)
                        {
                            eParagraph.Add(new XElement(RunTag, run.Text));
                        }
                        else if (inline is InlineUIContainer container &&
                                 container.Child is UcWaterMarkTextBox ucWaterMarkTextBox)
                        {
                            if (ucWaterMarkTextBox.Tag is Guid id)
                            {
                                var eInnText = new XElement(FillInBlankTag, ucWaterMarkTextBox.Text);
                                eInnText.Add(new XAttribute("id", id));
                                eParagraph.Add(eInnText);
                            }
                        }
                    }
                }
            }

            return doc.ToString();
        }
    }
}
