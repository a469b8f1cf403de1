/*
 * Hosts a RichTextBox in which typed text turns into removable option boxes, each wrapped in an
 * InlineUIContainer and kept apart from its neighbours by single-space runs. Pressing Enter
 * converts the run at the caret, and leaving the editor converts every remaining non-blank run;
 * both go through InsertTextBoxToRun. Every text change, in the editor or in a box, rebuilds
 * _allTextBoxes and DicOptionList from the document, then the counts, then EditResult. Copy and
 * paste carry options through a small XML of Run and TextBox elements that is placed on the
 * clipboard as text. Structural edits detach Rtb_OnTextChanged while the inlines are half-built
 * and reattach it before their last change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Linq;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace Brasator.Controls.OptionEditor
{
	public partial class UcOptionEditor : UserControl
	{
		/// <summary>
		/// Option boxes in the document. CreateEmbedTextBox appends to it, RemoveTextBox removes
		/// from it, and CheckOptionList replaces it with the boxes actually found in the document.
		/// The focus handler uses it to tell whether focus moved to another option.
		/// </summary>
		private List<UcRemovableTextBox> _allTextBoxes = new List<UcRemovableTextBox>();
		public static readonly DependencyProperty CurrentOptionCountProperty = DependencyProperty.Register("CurrentOptionCount", typeof(int), typeof(UcOptionEditor), new PropertyMetadata(0));
		public static readonly DependencyProperty MaxOptionCountProperty = DependencyProperty.Register("MaxOptionCount", typeof(int), typeof(UcOptionEditor), new PropertyMetadata(-1));
		public static readonly DependencyProperty CurrentCharCountProperty = DependencyProperty.Register("CurrentCharCount", typeof(int), typeof(UcOptionEditor), new PropertyMetadata(0));
		public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(UcOptionEditor), new PropertyMetadata("请输入文字，按回车键完成添加"));
		public static readonly DependencyProperty MaxCharCountProperty = DependencyProperty.Register("MaxCharCount", typeof(int), typeof(UcOptionEditor), new PropertyMetadata(-1));
		public static readonly DependencyProperty OptionMinLengthProperty = DependencyProperty.Register("OptionMinLength", typeof(int), typeof(UcOptionEditor), new PropertyMetadata(0));
		public static readonly DependencyProperty DicOptionListProperty = DependencyProperty.Register("DicOptionList", typeof(Dictionary<Guid, string>), typeof(UcOptionEditor), new PropertyMetadata(new Dictionary<Guid, string>()));
		public static readonly DependencyProperty UcOptionEditorSelfProperty = DependencyProperty.Register("UcOptionEditorSelf", typeof(UcOptionEditor), typeof(UcOptionEditor), new PropertyMetadata(null));
		/// <summary>
		/// Starts as Success and is reset and recomputed by UpdateEditResult after each text
		/// change; the insert checks only overwrite it when they refuse.
		/// </summary>
		public static readonly DependencyProperty EditResultProperty = DependencyProperty.Register("EditResult", typeof(OptionEditCheckResult), typeof(UcOptionEditor), new PropertyMetadata(OptionEditCheckResult.Success));
		public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register("HasError", typeof(bool), typeof(UcOptionEditor), new PropertyMetadata(false));
		private bool _isContentChecking;

		public UcOptionEditor()
		{
			InitializeComponent();
			// The paste and copy handlers replace the editor's default clipboard behaviour so that
			// option boxes survive a copy and paste round trip.
			DataObject.AddPastingHandler(rtb, UcOptionEditor_Pasting);
			DataObject.AddCopyingHandler(rtb, UcOptionEditor_Copying);
			Loaded += UcOptionEditor_Loaded;
		}

		public event TextChangedEventHandler TextChanged;

		/// <summary>
		/// Serialized form of the current document as produced by FlowDocumentHelper.
		/// </summary>
		public string DocumentXml => FlowDocumentHelper.GetDocumentXml(rtb);

		/// <summary>
		/// 当前选项个数
		/// </summary>
		public int CurrentOptionCount
		{
			get => (int)GetValue(CurrentOptionCountProperty);
			set => SetValue(CurrentOptionCountProperty, value);
		}
		/// <summary>
		/// 最大选项个数；如果没有限制，则需传入-1
		/// </summary>
		public int MaxOptionCount
		{
			get => (int)GetValue(MaxOptionCountProperty);
			set => SetValue(MaxOptionCountProperty, value);
		}
		/// <summary>
		/// 当前字符个数
		/// </summary>
		public int CurrentCharCount
		{
			get => (int)GetValue(CurrentCharCountProperty);
			set => SetValue(CurrentCharCountProperty, value);
		}
		/// <summary>
		/// 获取或设置控件内的水印文字
		/// </summary>
		public string Watermark
		{
			get => (string)GetValue(WatermarkProperty);
			set => SetValue(WatermarkProperty, value);
		}
		/// <summary>
		/// 可输入最大字符个数；如果没有限制，则需传入-1
		/// </summary>
		public int MaxCharCount
		{
			get => (int)GetValue(MaxCharCountProperty);
			set => SetValue(MaxCharCountProperty, value);
		}
		/// <summary>
		/// 选项最小字符个数
		/// </summary>
		public int OptionMinLength
		{
			get => (int)GetValue(OptionMinLengthProperty);
			set => SetValue(OptionMinLengthProperty, value);
		}
		/// <summary>
		/// 保存界面中的选项内容 Guid：选项ID string：选项文本
		/// </summary>
		public Dictionary<Guid, string> DicOptionList
		{
			get => (Dictionary<Guid, string>)GetValue(DicOptionListProperty);
			set => SetValue(DicOptionListProperty, value);
		}
		public UcOptionEditor UcOptionEditorSelf
		{
			get => (UcOptionEditor)GetValue(UcOptionEditorSelfProperty);
			set => SetValue(UcOptionEditorSelfProperty, value);
		}

		/// <summary>
		/// 编辑检查结果
		/// </summary>
		public OptionEditCheckResult EditResult
		{
			get => (OptionEditCheckResult)GetValue(EditResultProperty);
			set => SetValue(EditResultProperty, value);
		}

		/// <summary>
		/// 是否有错误
		/// </summary>
		public bool HasError
		{
			get => (bool)GetValue(HasErrorProperty);
			set => SetValue(HasErrorProperty, value);
		}

		#region 事件相应

		private void UcOptionEditor_Loaded(object sender, RoutedEventArgs e)
		{
			// Publishes the control as one of its own dependency property values once it is
			// loaded.
			UcOptionEditorSelf = this;
		}

		private void UcOptionEditor_Pasting(object sender, DataObjectPastingEventArgs e)
		{
			try
			{
				string pastString = Clipboard.GetText();
				// The default paste is always cancelled; the content is inserted by this handler
				// instead, so formatting from the clipboard never reaches the document.
				e.CancelCommand();
				// Text containing a TextBox element is taken to be XML written by
				// GetSelectionContentXml. Anything else is pasted as one plain run after the
				// selection is deleted.
				if (pastString.Contains("<TextBox"))
				{
					HandlePastingXamlData(pastString);
				}
				else
				{
					if (!string.IsNullOrEmpty(pastString))
					{
						if (!rtb.Selection.IsEmpty) EditingCommands.Delete.Execute(null, rtb);
						InsertText(pastString);
					}
				}
			}
			catch (Exception ex)
			{
				// Malformed XML from XDocument.Parse, or a failure while inserting, ends up here
				// and is shown to the user instead of escaping the event.
				ShowMessageBox.ShowError(ex.Message, ex);
			}
		}

		private void UcOptionEditor_Copying(object sender, DataObjectCopyingEventArgs e)
		{
			// Only copies started from the editor itself are handled, and an empty selection
			// cancels the copy outright.
			if (!rtb.IsKeyboardFocused) return;
			if (rtb.Selection.IsEmpty)
			{
				e.CancelCommand(); return;
			}
			// A selection made only of plain text keeps the editor's own clipboard data; the XML
			// replaces it only when at least one option box is selected.
			string selectionContentXml = GetSelectionContentXml();
			if (selectionContentXml.Contains("<TextBox"))
			{
				// Written after the editor has placed its own data, so a cut still removes the selection.
				Dispatcher.BeginInvoke(new Action(() => Clipboard.SetText(selectionContentXml)));
			}
		}

		private void Rtb_OnPreviewKeyDown(object sender, KeyEventArgs e)
		{

		}

		private void Rtb_OnKeyDown(object sender, KeyEventArgs e)
		{
			// Enter only acts while the editor itself has focus, not while an embedded box does.
			// With MaxOptionCount at -1 the equality never holds, because the count is never
			// negative.
			if (e.Key == Key.Enter && rtb.IsFocused)
			{
				if (CurrentOptionCount == MaxOptionCount)
				{
					EditResult = OptionEditCheckResult.ItemCountReachMaxLimit; return;
				}
				if (!CheckCanInsertTextBox()) return;
				InsertTextBox();
			}
		}

		private void Rtb_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			// Order matters: CheckOptionList rebuilds DicOptionList, UpdateCountInfo reads that
			// dictionary, and UpdateEditResult reads both the counts and the dictionary.
			UpdateWatermarkVisibility();
			CheckOptionList();
			UpdateCountInfo();
			UpdateEditResult();
			TextChanged?.Invoke(this, e);
		}

		private void Rtb_OnGotFocus(object sender, RoutedEventArgs e)
		{
			txtWaterMark.Visibility = Visibility.Collapsed;
		}

		private void EmbedTextBox_TextBoxPreviewKeyDownEvent(object sender, KeyEventArgs e)
		{
			if (!(sender is TextBox)) return;
			// Spaces act as separators between options, so typing a space inside an option box is
			// swallowed.
			if (e.Key == Key.Space)
			{
				e.Handled = true; return;
			}
		}

		private void EmbedTextBox_TextChangedEvent(object sender, TextChangedEventArgs e)
		{
			// Same refresh chain as Rtb_OnTextChanged, without the watermark update, because
			// typing in a box never empties the document.
			CheckOptionList();
			UpdateCountInfo();
			UpdateEditResult();
			TextChanged?.Invoke(this, e);
		}

		private void EmbedTextBox_RemoveItemEvent(UcRemovableTextBox ucRemovableTextBox)
		{
			RemoveTextBox(ucRemovableTextBox);
		}

		private void EmbedTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var ctl = sender as UcRemovableTextBox;
			if (ctl == null) return;
			// A box is only removed when its text is blank once spaces are removed.
			if (!string.IsNullOrEmpty(ctl.Text.Replace(" ", ""))) return;

			var keyboardElement = Keyboard.FocusedElement;
			// The blank box is kept while focus moves to another option box, to nothing, or to a
			// context menu (the editor's own text menu or any element inside a ContextMenu), so a
			// right-click menu action does not delete it.
			if (_allTextBoxes.Any(a => a == keyboardElement)) return;
			if (keyboardElement == null || keyboardElement.GetType().ToString().Contains("TextEditorContextMenu")) return;
			var parentList = VisualHelper.FindParent<ContextMenu>(keyboardElement as DependencyObject);
			if (keyboardElement is ContextMenu || parentList != null) return;
			RemoveTextBox(ctl);
		}

		private void Rtb_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			UpdateWatermarkVisibility();
			// Leaving the editor turns every loose piece of text into an option, as long as the
			// limits allow it.
			TryToCreateOptionItem();
		}
		#endregion

		#region 事件后处理
		/// <summary>
		/// 检查是否可以保存
		/// </summary>
		public bool CheckCanSave()
		{
			// With both limits at -1 there is nothing to check. Only option count and total
			// character count are checked here; OptionMinLength is not.
			if (MaxOptionCount == -1 && MaxCharCount == -1) return true;
			// Example: MaxOptionCount 3 with four entries in DicOptionList gives ItemCountWrong
			// and false.
			if (MaxOptionCount > 0 && DicOptionList.Count > MaxOptionCount)
			{
				EditResult = OptionEditCheckResult.ItemCountWrong; return false;
			}
			var allCurrentCharCount = GetCurrentCharCount();
			if (MaxCharCount > 0 && allCurrentCharCount > MaxCharCount)
			{
				EditResult = OptionEditCheckResult.CharLengthWrong; return false;
			}
			return true;
		}
		/// <summary>
		/// 根据字段生成控件内容
		/// </summary>
		/// <param name="dicOptionList">选项列表 Guid：选项ID string：选项文本</param>
		public void GenerateContent(Dictionary<Guid, string> dicOptionList)
		{
			// The editor gets a fresh document and the box list is emptied before anything is
			// built. With an empty dictionary it returns before building a paragraph or assigning
			// DicOptionList.
			var flowDoc = new FlowDocument();
			rtb.Document = flowDoc;
			_allTextBoxes.Clear();
			if (dicOptionList.Count == 0) return;
			var pa = new Paragraph();
			foreach (var item in dicOptionList)
			{
				// Each option keeps its given Guid as the box Tag and is followed by a
				// single-space run, matching the spacing the insert paths produce.
				var iu = new InlineUIContainer(CreateEmbedTextBox(item.Key, item.Value));
				pa.Inlines.Add(iu);
				pa.Inlines.Add(GenerateRunInstance(" "));
			}
			flowDoc.Blocks.Add(pa);
			// A copy is stored, so later edits in the editor do not change the caller's
			// dictionary.
			DicOptionList = new Dictionary<Guid, string>(dicOptionList);
		}

		private void RemoveTextBox(UcRemovableTextBox ucRemovableTextBox)
		{
			// Boxes that are not directly inside an InlineUIContainer within a Paragraph are
			// ignored.
			if (!(ucRemovableTextBox.Parent is InlineUIContainer iuiContainer)) return;
			if (!(iuiContainer.Parent is Paragraph paragraph)) return;
			if (iuiContainer.NextInline != null)
			{
				// The single-space separator that follows the box goes with it, so removing an
				// option leaves no doubled spaces behind.
				if (iuiContainer.NextInline is Run run && run.Text == " ")
				{
					paragraph.Inlines.Remove(run);
				}
			}
			paragraph.Inlines.Remove(iuiContainer);
			_allTextBoxes.Remove(ucRemovableTextBox);
			UpdateOptionList();
		}

		/// <summary>
		/// 根据填空控件重新计算字段
		/// </summary>
		private void UpdateOptionList()
		{
			// Builds a new dictionary instead of editing the current one, so the DicOptionList
			// property receives a new value. Boxes whose Tag is not a Guid are skipped.
			var dic = new Dictionary<Guid, string>();
			foreach (var item in _allTextBoxes)
			{
				if (item.Tag is Guid id)
				{
					dic[id] = item.Text.Replace(" ", "").Trim();
				}
			}
			DicOptionList = dic;
		}

		/// <summary>
		/// 通过文字创建选项项
		/// </summary>
		private void InsertTextBox()
		{
			var caretPosition = rtb.CaretPosition;
			var paragraph = caretPosition.Paragraph;
			var run = caretPosition.Parent as Run;
			// Nothing happens when the caret is not inside a run, or when that run holds only
			// spaces.
			if (run != null && !string.IsNullOrEmpty(run.Text.Replace(" ", "").Trim()))
			{
				var unitedRun = UnitedNearbySameStyleRun(run, paragraph);
				InsertTextBoxToRun(unitedRun, paragraph);
			}
		}

		/// <summary>
		/// 根据当前光标位置临近的run创建的选项控件，如果与周边run样式相同则合并处理
		/// </summary>
		/// <param name="run"></param>
		/// <param name="paragraph"></param>
		private Run UnitedNearbySameStyleRun(Run run, Paragraph paragraph)
		{
			// Walks left, then right, from the caret run, merging neighbours whose serialized
			// opening tag matches once the xaml namespace declaration, the xml:space attribute and
			// every space are stripped. Equal opening tags mean equal formatting, so text typed in
			// several runs of one style becomes one option.
			if (run == null || paragraph == null) return null;
			var firstRun = run;
			while (firstRun.PreviousInline is Run previousRun)
			{
				var firstRunXml = XamlWriter.Save(firstRun);
				firstRunXml = firstRunXml.Replace("xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"", "");
				firstRunXml = firstRunXml.Replace("xml:space=\"preserve\"", "");
				firstRunXml = firstRunXml.Replace(" ", "");
				var previousRunXml = XamlWriter.Save(previousRun);
				previousRunXml = previousRunXml.Replace("xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"", "");
				previousRunXml = previousRunXml.Replace("xml:space=\"preserve\"", "");
				previousRunXml = previousRunXml.Replace(" ", "");
				// The comparison uses only the text up to the first '>', which is the run's
				// opening tag with its formatting attributes.
				if (firstRunXml.Substring(0, firstRunXml.IndexOf('>') + 1) != previousRunXml.Substring(0, previousRunXml.IndexOf('>') + 1))
					break;
				// The handler is detached so that the merge does not rebuild the option list while
				// runs are half-merged.
				rtb.TextChanged -= Rtb_OnTextChanged;
				previousRun.Text = previousRun.Text + firstRun.Text;
				paragraph.Inlines.Remove(firstRun);
				firstRun = previousRun;
				rtb.TextChanged += Rtb_OnTextChanged;
			}
			// The forward loop keeps lastRun fixed and absorbs each following run into it, so the
			// returned run holds the whole stretch of same-styled text.
			var lastRun = firstRun;
			while (lastRun.NextInline is Run nextRun)
			{
				var lastRunXml = XamlWriter.Save(lastRun);
				lastRunXml = lastRunXml.Replace("xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"", "");
				lastRunXml = lastRunXml.Replace("xml:space=\"preserve\"", "");
				lastRunXml = lastRunXml.Replace(" ", "");
				var nextRunXml = XamlWriter.Save(nextRun);
				nextRunXml = nextRunXml.Replace("xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"", "");
				nextRunXml = nextRunXml.Replace("xml:space=\"preserve\"", "");
				nextRunXml = nextRunXml.Replace(" ", "");
				if (lastRunXml.Substring(0, lastRunXml.IndexOf('>') + 1) != nextRunXml.Substring(0, nextRunXml.IndexOf('>') + 1))
					break;
				rtb.TextChanged -= Rtb_OnTextChanged;
				lastRun.Text = lastRun.Text + nextRun.Text;
				paragraph.Inlines.Remove(nextRun);
				rtb.TextChanged += Rtb_OnTextChanged;
			}

			return lastRun;
		}

		private void HandlePastingXamlData(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return;
			}
			var doc = XDocument.Parse(xml, LoadOptions.PreserveWhitespace);
			// When the caret sits past the last paragraph with nowhere forward to go, it is moved
			// to the previous insertion point inside a paragraph, or else to the document end, so
			// the insert methods find a usable parent.
			if (rtb.CaretPosition.Paragraph == null && rtb.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward) == null)
			{
				var pointer = rtb.CaretPosition.GetNextInsertionPosition(LogicalDirection.Backward);
				if (pointer != null && pointer.Paragraph != null)
				{
					rtb.Selection.Select(pointer, pointer);
				}
				else
				{
					rtb.Selection.Select(rtb.Document.ContentEnd, rtb.Document.ContentEnd);
				}

			}
			// The count check comes before the selection is deleted, so a refused paste leaves the
			// selection in place.
			if (CurrentOptionCount == MaxOptionCount)
			{
				EditResult = OptionEditCheckResult.ItemCountReachMaxLimit; return;
			}
			if (!rtb.Selection.IsEmpty) EditingCommands.Delete.Execute(null, rtb);
			// Descendants also yields the Root element, which matches neither name and is skipped.
			// The limits are checked again before each element, and the paste stops at the first
			// element that would break one; elements before it stay inserted.
			foreach (var item in doc.Descendants())
			{
				if (!CheckCanInsertTextBox()) return;
				if (item.Name == "Run")
				{
					InsertText(item.Value);
				}
				else if (item.Name == "TextBox")
				{
					// Pasted options get new Guids, so pasting the same copy twice produces
					// distinct entries.
					var tb = CreateEmbedTextBox(null, item.Value);
					InsertTextBox(tb);
				}
			}

		}

		private void InsertText(string text)
		{

			// With the caret directly in a paragraph, text goes in front of the first inline at
			// line start and is otherwise appended at the paragraph end. Inside a run the run is
			// split at the caret, and at document level the caret paragraph, or a new one, gets
			// the text at its end.
			if (rtb.CaretPosition.Parent is Paragraph paragraph)
			{
				if (rtb.CaretPosition.IsAtLineStartPosition)
				{
					if (paragraph.Inlines.Count == 0)
					{
						paragraph.Inlines.Add(GenerateRunInstance(text));
					}
					else
					{
						paragraph.Inlines.InsertBefore(paragraph.Inlines.FirstInline, GenerateRunInstance(text));
					}
					return;
				}
				paragraph.Inlines.Add(GenerateRunInstance(text));
				return;
			}
			if (rtb.CaretPosition.Parent is Run)
			{
				InsertInlineItemIntoRun(GenerateRunInstance(text));
				return;
			}
			if (rtb.CaretPosition.Parent is FlowDocument)
			{
				var p = rtb.CaretPosition.Paragraph;
				if (p == null)
				{
					p = new Paragraph();
					rtb.Document.Blocks.Add(p);
				}
				p.Inlines.Add(GenerateRunInstance(text));
				return;
			}
		}

		private Run GenerateRunInstance(string text)
		{
			// Every run created by the control carries the zh-cn language.
			return new Run(text) { Language = XmlLanguage.GetLanguage("zh-cn") };
		}

		/// <summary>
		/// Rebuilds a serialized Run with new content while keeping its formatting attributes.
		/// Example: &lt;Run FontWeight="Bold"&gt;abcd&lt;/Run&gt; with "ab" gives &lt;Run
		/// FontWeight="Bold"&gt;ab&lt;/Run&gt;. A self-closing run loses its Text attribute and
		/// gets the text as content. The text is XML-escaped first.
		/// </summary>
		private string GenerateSplitRunXml(string runXml, string txt)
		{
			txt = System.Security.SecurityElement.Escape(txt);
			var split = runXml.IndexOf("\">");
			if (split != -1)
			{
				return runXml.Substring(0, split + 2) + txt + "</Run>";
			}
			if (runXml.Contains("/>"))
			{
				var i = runXml.IndexOf("Text=\"");
				if (i != -1)
				{
					var j = runXml.IndexOf("\"", i + "Text=\"".Length);
					if (j != -1)
					{
						runXml = runXml.Remove(i, j + 1 - i);
					}
				}
				runXml = runXml.Replace("/>", ">" + txt + "</Run>");
			}
			return runXml;
		}

		private Run LoadRunXml(string strXml)
		{
			if (string.IsNullOrEmpty(strXml))
				return null;
			try
			{
				// Returns null on empty input or when the XAML cannot be loaded as a Run, so
				// callers fall back to a space run or skip the piece.
				return (Run)XamlReader.Load(System.Xml.XmlReader.Create(new System.IO.StringReader(strXml)));
			}
			catch (Exception)
			{
				return null;
			}
		}

		private void InsertTextBox(UcRemovableTextBox textBox)
		{
			var iu = new InlineUIContainer();
			iu.Child = textBox;
			if (rtb.CaretPosition.Parent is Paragraph paragraph)
			{
				if (rtb.CaretPosition.IsAtLineStartPosition)
				{
					if (paragraph.Inlines.Count > 0)
					{
						// At line start the box goes first, and the old first inline is made to
						// begin with a space, either by prefixing its text or by inserting a space
						// run in front of it.
						if (paragraph.Inlines.FirstInline is Run r)
						{
							if (!r.Text.StartsWith(" "))
								r.Text = " " + r.Text;
						}
						else
						{
							paragraph.Inlines.InsertBefore(paragraph.Inlines.FirstInline, GenerateRunInstance(" "));
						}
						paragraph.Inlines.InsertBefore(paragraph.Inlines.FirstInline, iu);
					}
					else
					{
						paragraph.Inlines.Add(iu);
					}
					return;
				}
				// Anywhere else in a paragraph, the placement relative to the neighbouring inlines
				// is left to HandleParseBetweenInlineUiContainer.
				HandleParseBetweenInlineUiContainer(iu);
				return;
			}
			else if (rtb.CaretPosition.Parent is Run)
			{
				InsertInlineItemIntoRun(iu);
				return;
			}
			if (rtb.CaretPosition.Parent is FlowDocument)
			{
				// At document level the box goes into a new paragraph when there are no blocks,
				// otherwise at the end of the first block, but only if that block is a Paragraph.
				if (!rtb.Document.Blocks.Any())
				{
					var p = new Paragraph();
					rtb.Document.Blocks.Add(p);
					p.Inlines.Add(iu);
				}
				else
				{
					if (rtb.Document.Blocks.FirstBlock is Paragraph p)
					{
						p.Inlines.Add(iu);
					}
				}
			}
		}

		private void HandleParseBetweenInlineUiContainer(InlineUIContainer inlineUIContainerToInsert)
		{
			// The inline after the caret is the parent of the next forward insertion position;
			// without one, the box is appended at the end of the paragraph.
			var nextInline = rtb.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward)?.Parent as Inline;
			if (nextInline != null)
			{
				var prevInline = nextInline.PreviousInline;
				if (prevInline == null || rtb.CaretPosition.Paragraph == null) return;

				// When the caret follows a run, the box goes in front of that run, which is given
				// a leading space, while the inline before the run gets a trailing space or a
				// space run after a preceding box.
				if (prevInline is Run previousRun)
				{
					if (!previousRun.Text.StartsWith(" "))
					{
						previousRun.Text = " " + previousRun.Text;
					}
					if (previousRun.PreviousInline != null)
					{
						if (previousRun.PreviousInline is Run prevRun && !prevRun.Text.EndsWith(" "))
						{
							prevRun.Text = prevRun.Text + " ";
						}
						else if (previousRun.PreviousInline is InlineUIContainer)
						{
							rtb.CaretPosition.Paragraph.Inlines.InsertAfter(previousRun.PreviousInline, GenerateRunInstance(" "));
						}
					}
					rtb.CaretPosition.Paragraph.Inlines.InsertBefore(previousRun, inlineUIContainerToInsert);
					return;
				}
				// When the caret follows another box, the new box and a space run go in front of
				// that box, and the inline before it is padded the same way.
				if (prevInline is InlineUIContainer)
				{
					var prevPrevInline = prevInline.PreviousInline;
					if (prevPrevInline is Run prevRun && !prevRun.Text.EndsWith(" "))
					{
						prevRun.Text = prevRun.Text + " ";
					}
					else if (prevPrevInline is InlineUIContainer)
					{
						rtb.CaretPosition.Paragraph.Inlines.InsertAfter(prevPrevInline, GenerateRunInstance(" "));
					}
					var spaceRun = GenerateRunInstance(" ");
					rtb.CaretPosition.Paragraph.Inlines.InsertBefore(prevInline, spaceRun);
					rtb.CaretPosition.Paragraph.Inlines.InsertBefore(spaceRun, inlineUIContainerToInsert);
				}
			}
			else
			{
				var paragraph = rtb.CaretPosition.Paragraph;
				if (paragraph != null)
				{
					if (paragraph.Inlines.LastInline is Run lastInlinesInlineRun)
					{
						if (!lastInlinesInlineRun.Text.EndsWith(" "))
						{
							lastInlinesInlineRun.Text = lastInlinesInlineRun.Text + " ";
						}
					}
					else if (paragraph.Inlines.LastInline is InlineUIContainer)
					{
						// InlineCollection.Add(string) creates a run, so the box ends up with one
						// space on each side.
						paragraph.Inlines.Add(" ");
					}
					paragraph.Inlines.Add(inlineUIContainerToInsert);
					paragraph.Inlines.Add(" ");
				}
			}

		}

		/// <summary>
		/// 在光标所在的run中插入inline
		/// </summary>
		/// <param name="inline"></param>
		private void InsertInlineItemIntoRun(Inline inline)
		{
			if (!(rtb.CaretPosition.Parent is Run run)) return;
			if (!(rtb.CaretPosition.Paragraph is Paragraph paragraph)) return;
			// The original run is replaced by two copies rebuilt from its own XAML, so both halves
			// keep its formatting. Example: run "abcd" with the caret after "ab" and a box to
			// insert becomes "ab ", the box, then " cd".
			rtb.TextChanged -= Rtb_OnTextChanged;
			var runXml = XamlWriter.Save(run);
			var firstStr = new TextRange(run.ContentStart, rtb.CaretPosition).Text;
			var firstStrXml = GenerateSplitRunXml(runXml.Clone().ToString(), firstStr);

			var lastStr = new TextRange(rtb.CaretPosition, run.ContentEnd).Text;
			var lastStrXml = GenerateSplitRunXml(runXml.Clone().ToString(), lastStr);
			if (!string.IsNullOrEmpty(firstStrXml))
			{
				var firstRun = LoadRunXml(firstStrXml);
				if (firstRun != null)
				{
					// Only inserted boxes are padded with spaces; plain text runs are joined to
					// the halves as they are.
					if (inline is InlineUIContainer && !firstRun.Text.EndsWith(" "))
					{
						firstRun.Text += " ";
					}
					paragraph.Inlines.InsertBefore(run, firstRun);
				}
			}
			else
			{
				paragraph.Inlines.InsertBefore(run, GenerateRunInstance(" "));
			}
			paragraph.Inlines.InsertBefore(run, inline);
			if (!string.IsNullOrEmpty(lastStrXml))
			{
				var lastRun = LoadRunXml(lastStrXml);
				if (lastRun != null)
				{
					if (inline is InlineUIContainer && !lastRun.Text.StartsWith(" "))
					{
						lastRun.Text = " " + lastRun.Text;
					}
					paragraph.Inlines.InsertAfter(run, lastRun);
				}
			}
			else
			{
				paragraph.Inlines.InsertAfter(run, GenerateRunInstance(" "));
			}

			// The handler is reattached before the original run is removed, so this last change
			// raises Rtb_OnTextChanged and the list and counts are rebuilt once on the finished
			// inlines.
			rtb.TextChanged += Rtb_OnTextChanged;
			paragraph.Inlines.Remove(run);
		}

		private string GetSelectionContentXml()
		{
			// Produces XML such as <Root><Run>ab</Run><TextBox>opt</TextBox><Run>cd</Run></Root>.
			// HandlePastingXamlData reads the same layout back.
			var doc = new XDocument();
			var root = new XElement("Root");
			doc.Add(root);
			var oldStart = rtb.Selection.Start;
			var start = rtb.Selection.Start;
			var end = rtb.Selection.End;
			var oldEnd = rtb.Selection.End;
			TextPointer waitAddRunStart = null;
			var allInlineUiContainer = FlowDocumentHelper.FindDocElements<InlineUIContainer>(rtb).ToList();
			// Steps through insertion positions up to the selection end. Plain text is gathered
			// from the first position inside a run and flushed as one Run element whenever a box
			// is met or the walk ends.
			while (true)
			{
				var next = start?.GetNextInsertionPosition(LogicalDirection.Forward);
				if (next == null || next.CompareTo(oldEnd) > 0)
				{
					if (waitAddRunStart != null)
					{
						var waitAddTextRange = new TextRange(waitAddRunStart, start);
						root.Add(new XElement("Run", waitAddTextRange.Text));
					}
					break;
				}
				try
				{
					var st = GetTouchInlineUiContainer(allInlineUiContainer, new TextRange(start, next));
					if (st != null)
					{
						if (waitAddRunStart != null)
						{
							var waitAddTextRange = new TextRange(waitAddRunStart, start);
							root.Add(new XElement("Run", waitAddTextRange.Text));
							waitAddRunStart = null;
						}
						if (st.Child is UcRemovableTextBox ctl)
						{
							root.Add(new XElement("TextBox", ctl.Text));
						}
						// The walk jumps past the whole box, so its inner positions are never read
						// as plain text.
						start = st.ContentEnd.GetNextInsertionPosition(LogicalDirection.Forward);
						continue;
					}
					else
					{
						if (start.Parent is Run)
						{
							if (waitAddRunStart == null)
								waitAddRunStart = start;
						}
						start = next;
					}
				}
				catch (Exception ex)
				{
					ShowMessageBox.ShowError(ex.ToString(), ex);
				}


			}
			// The selection is re-selected with its original start and end.
			rtb.Selection.Select(oldStart, end);
			return root.ToString();

		}
		private InlineUIContainer GetTouchInlineUiContainer(List<InlineUIContainer> allInlineUiContainers, TextRange textRange)
		{
			foreach (var inlineUiContainer in allInlineUiContainers)
			{

				// A container matches when its content lies entirely inside the range, and the
				// first match in document order is returned.
				if (inlineUiContainer.ContentStart.CompareTo(textRange.Start) >= 0 &&
					inlineUiContainer.ContentEnd.CompareTo(textRange.End) <= 0)
				{
					return inlineUiContainer;
				}
			}
			return null;
		}

		private void InsertTextBoxToRun(Run runToRemove, Paragraph paragraph)
		{
			rtb.TextChanged -= Rtb_OnTextChanged;
			// The option text is the run text with every space removed, so "a b" becomes "ab".
			var newTb = CreateEmbedTextBox(null, runToRemove.Text.Replace(" ", "").Trim());
			if (newTb.Tag is Guid id)
			{
				DicOptionList[id] = newTb.Text;
			}
			var newInline = new InlineUIContainer(newTb);
			var preInline = runToRemove.PreviousInline;
			// A space run is added before the box unless the box will be first or the previous run
			// already ends with a space; one is added after it unless the next run starts with a
			// space.
			if (paragraph.Inlines.FirstInline != runToRemove && !(preInline is Run r && r.Text.EndsWith(" ")))
			{
				paragraph.Inlines.InsertBefore(runToRemove, GenerateRunInstance(" "));
			}
			paragraph.Inlines.InsertBefore(runToRemove, newInline);
			var nextInline = newInline.NextInline;
			if (!(nextInline is Run r2 && r2.Text.StartsWith(" ")))
				paragraph.Inlines.InsertAfter(newInline, GenerateRunInstance(" "));
			// Reattached before the removal so that this final change refreshes the list and
			// counts through Rtb_OnTextChanged.
			rtb.TextChanged += Rtb_OnTextChanged;
			paragraph.Inlines.Remove(runToRemove);
		}

		private UcRemovableTextBox CreateEmbedTextBox(Guid? id = null, string txt = "")
		{
			UcRemovableTextBox ucRemovableTextBox = new UcRemovableTextBox();
			// Every created box is tracked right away, even before it is placed in the document.
			_allTextBoxes.Add(ucRemovableTextBox);
			ucRemovableTextBox.Margin = new Thickness(0, 5, 0, 0);
			ucRemovableTextBox.Tag = id ?? Guid.NewGuid();
			// A negative MaxLength keeps the text whole; otherwise longer text is cut, for example
			// MaxLength 5 turns "abcdefg" into "abcde".
			if (ucRemovableTextBox.MaxLength < 0)
			{
				ucRemovableTextBox.Text = txt;
			}
			else if (txt.Length > ucRemovableTextBox.MaxLength)
			{
				ucRemovableTextBox.Text = txt.Substring(0, ucRemovableTextBox.MaxLength);
			}
			else
				ucRemovableTextBox.Text = txt;
			ucRemovableTextBox.LostKeyboardFocus += EmbedTextBox_LostKeyboardFocus;
			ucRemovableTextBox.TextBoxPreviewKeyDownEvent += EmbedTextBox_TextBoxPreviewKeyDownEvent;
			ucRemovableTextBox.RemoveItemEvent += EmbedTextBox_RemoveItemEvent;
			ucRemovableTextBox.TextChangedEvent += EmbedTextBox_TextChangedEvent;
			return ucRemovableTextBox;
		}

		/// <summary>
		/// 更新水印显示状态
		/// </summary>
		private void UpdateWatermarkVisibility()
		{
			txtWaterMark.Visibility = CheckIsDocumentEmpty() ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// 更新字数、选项数信息
		/// </summary>
		private void UpdateCountInfo()
		{
			CurrentOptionCount = DicOptionList.Count;
			CurrentCharCount = GetCurrentCharCount();
		}

		/// <summary>
		/// 获取当前所有字符数量（不包含空格）
		/// </summary>
		/// <returns></returns>
		private int GetCurrentCharCount()
		{
			// Options count their text without spaces, and the document text counts without spaces
			// as well. Example: options "ab" and "c d" plus loose text " xy " give 2 + 2 + 2 = 6.
			var textOptionLength = DicOptionList.Select(a => a.Value).Sum(a => a.Replace(" ", "").Trim().Length);
			string allRunText = GetAllRunString();
			return textOptionLength + allRunText.Length;
		}

		private string GetAllRunString()
		{
			return FlowDocumentHelper.GetDocumentText(rtb).Replace(" ", "").Trim();
		}

		/// <summary>
		/// 检查文档中选项和普通文本的格式
		/// 1. 选项间必须有且只有一个空格
		/// 2. 选项开始前必须有且只有一个空格
		/// 3. 选项结束后必须有且只有一个空格
		/// </summary>
		private void CheckContent()
		{
			// Normalises spacing only when there are at least two boxes and the first block is a
			// paragraph, trimming leading spaces from the first run.
			if (CheckIsDocumentEmpty()) return;
			if (!_allTextBoxes.Any() || _allTextBoxes.Count < 2) return;
			if (!rtb.Document.Blocks.Any()) return;
			if (!(rtb.Document.Blocks.FirstBlock is Paragraph paragraph)) return;
			var hadChange = false;
			var allInlineUiContainers = FlowDocumentHelper.FindDocElements<InlineUIContainer>(rtb).ToList();
			rtb.TextChanged -= Rtb_OnTextChanged;
			if (paragraph.Inlines.FirstInline is Run firstInlineRun && firstInlineRun.Text.Length > 0)
			{
				if (firstInlineRun.Text.Replace(" ", "") == "")
				{
					hadChange = true;
					firstInlineRun.Text = "";
				}
				else
				{
					hadChange = true;
					firstInlineRun.Text = firstInlineRun.Text.TrimStart(' ');
				}
			}
			// The last container is not visited. A box followed directly by another box gets a
			// space run between them; a following run of several spaces shrinks to one, and a run
			// with text loses its outer spaces.
			for (int i = 0; i < allInlineUiContainers.Count - 1; i++)
			{
				var inlineUiContainer = allInlineUiContainers[i];

				if (inlineUiContainer.NextInline is InlineUIContainer)
				{
					hadChange = true;
					paragraph.Inlines.InsertAfter(inlineUiContainer, GenerateRunInstance(" "));
				}
				else if (inlineUiContainer.NextInline is Run inlineRun)
				{
					if (inlineRun.Text.Length > 1)
					{
						if (inlineRun.Text.Replace(" ", "") == "")
						{
							hadChange = true;
							inlineRun.Text = " ";
						}
						else
						{
							if (inlineRun.Text.StartsWith(" ") || inlineRun.Text.EndsWith(" "))
							{
								hadChange = true;
								inlineRun.Text = inlineRun.Text.TrimStart(' ');
								inlineRun.Text = inlineRun.Text.TrimEnd(' ');
							}
						}
					}
					Inline nextInline = inlineRun;
					// Blank runs after that run are removed up to the next box.
					while (nextInline != null)
					{
						if (nextInline.NextInline is InlineUIContainer) break;
						if (nextInline.NextInline is Run nOrNextInlineRun && nOrNextInlineRun.Text.Replace(" ", "") == "")
						{
							paragraph.Inlines.Remove(nextInline.NextInline);
							hadChange = true;
						}
						else
						{
							nextInline = nextInline.NextInline;
						}
					}
				}
			}
			// When anything changed, the handler is reattached just before one final edit so that
			// exactly one TextChanged is raised. For a run with text, a space is appended while
			// detached and removed after reattaching, which raises the event with the text
			// unchanged.
			if (hadChange && (paragraph.Inlines.LastInline is InlineUIContainer || paragraph.Inlines.LastInline is Run))
			{
				_isContentChecking = true;
				if (paragraph.Inlines.LastInline is InlineUIContainer lastUi)
				{
					rtb.TextChanged += Rtb_OnTextChanged;
					paragraph.Inlines.InsertAfter(lastUi, GenerateRunInstance(" "));
					return;
				}
				if (paragraph.Inlines.LastInline is Run lastInline)
				{
					if (lastInline.Text == "")
					{
						rtb.TextChanged += Rtb_OnTextChanged;
						lastInline.Text = " ";
						return;
					}
					lastInline.Text = lastInline.Text + " ";
					rtb.TextChanged += Rtb_OnTextChanged;
					lastInline.Text = lastInline.Text.Remove(lastInline.Text.Length - 1);
				}
				return;
			}
			rtb.TextChanged += Rtb_OnTextChanged;
		}

		/// <summary>
		/// 检查文档是否为空
		/// </summary>
		private bool CheckIsDocumentEmpty()
		{
			var xml = FlowDocumentHelper.GetDocumentXml(rtb);
			if (string.IsNullOrEmpty(xml))
			{
				return true;
			}
			var docText = FlowDocumentHelper.GetDocumentText(rtb);
			// A document counts as empty when the serialized XML holds no option box and the text
			// is empty or only the "\r\n" of an empty paragraph.
			return !xml.Contains("</UcRemovableTextBox>") && (string.IsNullOrEmpty(docText) || docText == "\r\n");
		}

		private void CheckOptionList()
		{
			if (CheckIsDocumentEmpty())
			{
				DicOptionList.Clear();
				_allTextBoxes.Clear();
				return;
			}
			if (rtb.Document.Blocks.Count == 0)
			{
				DicOptionList.Clear();
				_allTextBoxes.Clear();
				return;
			}
			// Option state is rebuilt from the boxes really in the document, so boxes removed by
			// ordinary editing (delete, undo, cut) drop out of DicOptionList as well.
			_allTextBoxes = FlowDocumentHelper.FindEmbedElements<UcRemovableTextBox>(rtb).ToList();
			var dic = new Dictionary<Guid, string>();
			if (_allTextBoxes.Any())
			{
				foreach (var item in _allTextBoxes)
				{
					if (item.Tag is Guid id)
					{
						dic[id] = item.Text.Replace(" ", "").Trim();
					}
				}
			}
			DicOptionList = dic;
		}

		/// <summary>
		/// 检查是否可以插入填空控件
		/// </summary>
		/// <returns></returns>
		private bool CheckCanInsertTextBox()
		{
			// Sets EditResult only when it refuses. All limits at zero or below allow any insert.
			// Reaching MaxOptionCount exactly refuses with ItemCountReachMaxLimit, and going past
			// it refuses with ItemCountWrong.
			if (MaxCharCount <= 0 && MaxOptionCount <= 0 && OptionMinLength <= 0) return true;
			if (MaxCharCount > 0 && GetCurrentCharCount() > MaxCharCount)
			{
				EditResult = OptionEditCheckResult.CharLengthWrong; return false;
			}
			if (MaxOptionCount > 0)
			{
				if (DicOptionList.Count == MaxOptionCount)
				{
					EditResult = OptionEditCheckResult.ItemCountReachMaxLimit; return false;
				}
				if (DicOptionList.Count > MaxOptionCount)
				{
					EditResult = OptionEditCheckResult.ItemCountWrong; return false;
				}
			}
			if (OptionMinLength > 0)
			{
				return CheckOptionMinLength();
			}
			return true;
		}

		private void UpdateEditResult()
		{
			// Reset first so that a fixed problem clears. The checks run in order, and a later one
			// can overwrite an earlier result.
			EditResult = OptionEditCheckResult.Success;
			if (MaxCharCount <= 0 && MaxOptionCount <= 0 && OptionMinLength <= 0) return;
			if (MaxCharCount > 0 && GetCurrentCharCount() > MaxCharCount)
			{
				EditResult = OptionEditCheckResult.CharLengthWrong; return;
			}
			if (MaxOptionCount > 0)
			{
				if (DicOptionList.Count > MaxOptionCount)
				{
					EditResult = OptionEditCheckResult.ItemCountWrong;
				}
				else if (DicOptionList.Count == MaxOptionCount)
				{
					// At exactly the maximum count, the limit is reported only while loose
					// non-blank text is left in a paragraph, because that text would need another
					// option.
					var allRuns = FlowDocumentHelper.FindDocElements<Run>(rtb).ToList();
					allRuns.RemoveAll(a => a.Text == null || string.IsNullOrEmpty(a.Text.Replace(" ", "").Trim()) || !(a.Parent is Paragraph));
					if (allRuns.Any())
						EditResult = OptionEditCheckResult.ItemCountReachMaxLimit;
				}
			}
			if (OptionMinLength > 0)
			{
				CheckOptionMinLength();
			}
		}

		private bool CheckOptionMinLength()
		{
			if (OptionMinLength <= 0) return true;
			var allTextBox = FlowDocumentHelper.FindEmbedElements<UcRemovableTextBox>(rtb).ToList();
			// Both boxes and loose runs count once spaces are removed. Example: with
			// OptionMinLength 2, a box "a" or a loose run " x " fails.
			if (allTextBox.Any(a => a.Text.Replace(" ", "").Length < OptionMinLength))
			{
				EditResult = OptionEditCheckResult.ItemLengthTooMini; return false;
			}
			var allRuns = FlowDocumentHelper.FindDocElements<Run>(rtb).ToList();
			allRuns.RemoveAll(a => a.Text == null || a.Text.Replace(" ", "") == "");
			if (allRuns.Any(a => a.Text.Replace(" ", "").Length < OptionMinLength))
			{
				EditResult = OptionEditCheckResult.ItemLengthTooMini; return false;
			}
			return true;
		}

		private void TryToCreateOptionItem()
		{
			var allRuns = FlowDocumentHelper.FindDocElements<Run>(rtb).ToList();
			// Only non-blank runs sitting directly in a paragraph are candidates, which leaves out
			// the text inside the option boxes.
			allRuns.RemoveAll(a => a.Text == null || string.IsNullOrEmpty(a.Text.Replace(" ", "").Trim()) || !(a.Parent is Paragraph));
			if (!allRuns.Any()) return;
			bool stopCreate = false;
			List<Run> wantDelete = new List<Run>();
			for (int i = 0; i < allRuns.Count; i++)
			{
				var run = allRuns[i];
				var paragraph = run.Parent as Paragraph;
				if (stopCreate)
				{
					wantDelete.Add(run);
					continue;
				}
				// CurrentOptionCount is refreshed by the TextChanged raised from each conversion.
				// From the first run that would break a limit onward, no more runs are converted
				// and they stay as plain text.
				if (CurrentOptionCount == MaxOptionCount || !CheckCanInsertTextBox())
				{
					wantDelete.Add(run);
					stopCreate = true;
					continue;
				}
				InsertTextBoxToRun(run, paragraph);
			}
			UpdateEditResult();
		}
		#endregion

		/// <summary>
		/// With no text on the clipboard the paste item is disabled. Cut and copy stay enabled.
		/// </summary>
		private void Rtb_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// All three items are enabled first, so the state left from the previous opening never
			// carries over.
			menuCut.IsEnabled = true;
			menuCopy.IsEnabled = true;
			menuPast.IsEnabled = true;
			if (!Clipboard.ContainsText())
			{
				menuPast.IsEnabled = false;
			}
		}

		private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (!Clipboard.ContainsText())
			{
				// With no text on the clipboard, the event is handled while CanExecute keeps its
				// default of false, which disables the bound command. Otherwise routing goes on
				// and the editor decides.
				e.Handled = true;
			}
		}
	}
}
