/*
 * The DesignerVM partial applies text-format commands to the selected rich-text items and keeps
 * the toolbar's toggle state in step with them. The formats it handles are colours, font, size,
 * bold, italic, underline, alignment, indent, line spacing, list markers, art styles,
 * super/subscript and the format brush. Most commands run their edit through DoAction. DoAction
 * detaches each item's selection callback, clears the shared historyRecords list, runs the edit,
 * submits any collected records as one history batch and then reattaches
 * HandleTextSelectionChanged. Vertical alignment instead gathers and submits its own records.
 * Alignment, vertical alignment and super/subscript buttons behave as toggles whose flags are
 * rewritten on every click.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Font;
using TalmeRen.Enumerates;
using TalmeRen.Extension.Controls;
using TalmeRen.Interface.Text;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using DesignerCanvas = BribeRex.Designer.DesignerCanvas;

namespace BribeRex.ViewModels.Core
{
	/// <summary>
	/// 右侧设计区ViewModel
	/// </summary>
	public partial class DesignerVM : NotificationObject
	{
		#region Method

		/// <summary>
		/// 改变文字列表标记样式选中索引
		/// </summary>
		private void ChangeTextMarkerStyleSelectedIndex(TextMarkerStyle markerStyle)
		{
			// Maps the marker style to its list index; LowerRoman and UpperRoman share index 8, so
			// an UpperRoman item shows the same entry as LowerRoman, and any value not listed
			// leaves the index unchanged.
			switch (markerStyle)
			{
				case TextMarkerStyle.None:
					this.SelectedTextMarkerStyleIndex = 0;
					break;

				case TextMarkerStyle.Disc:
					this.SelectedTextMarkerStyleIndex = 1;
					break;

				case TextMarkerStyle.Box:
					this.SelectedTextMarkerStyleIndex = 2;
					break;

				case TextMarkerStyle.Circle:
					this.SelectedTextMarkerStyleIndex = 3;
					break;

				case TextMarkerStyle.Square:
					this.SelectedTextMarkerStyleIndex = 4;
					break;

				case TextMarkerStyle.Decimal:
					this.SelectedTextMarkerStyleIndex = 5;
					break;

				case TextMarkerStyle.LowerLatin:
					this.SelectedTextMarkerStyleIndex = 6;
					break;

				case TextMarkerStyle.UpperLatin:
					this.SelectedTextMarkerStyleIndex = 7;
					break;

				case TextMarkerStyle.LowerRoman:
				case TextMarkerStyle.UpperRoman:
					this.SelectedTextMarkerStyleIndex = 8;
					break;

				default:
					break;
			}

		}

		/// <summary>
		/// 将标记样式索引转换为枚举值
		/// </summary>
		private TextMarkerStyle ConvertToMarkerStyleByIndex(int index)
		{
			// Inverse of the mapping above. Index 8 always yields LowerRoman, so UpperRoman cannot
			// be chosen from the list, and any index outside 0–8 falls back to None.
			switch (index)
			{
				case 0:
					return TextMarkerStyle.None;
				
				case 1:
					return TextMarkerStyle.Disc;
				
				case 2:
					return TextMarkerStyle.Box;
				
				case 3:
					return TextMarkerStyle.Circle;
				
				case 4:
					return TextMarkerStyle.Square;
				
				case 5:
					return TextMarkerStyle.Decimal;
				
				case 6:
					return TextMarkerStyle.LowerLatin;
				
				case 7:
					return TextMarkerStyle.UpperLatin;
				
				case 8:
					return TextMarkerStyle.LowerRoman;
				
				default:
					return TextMarkerStyle.None;
			}
		}

		/// <summary>
		/// 文本操作统一执行方法
		/// </summary>
		private void DoAction(Func<bool> action)
		{
			// While the action runs, selection changes caused by the edits do not reach
			// HandleTextSelectionChanged; the finally block restores the callback even when the
			// action returns false or throws.
			SelectedRichTextItems.ForEach(p => p.TextSelectionChangedCallBack = null);
			try
			{
				// The field is shared across commands, so it is cleared first; only records added
				// during this action are submitted, and a false result discards them unrecorded.
				historyRecords.Clear();
				if (!action())
					return;

				if (historyRecords.Count > 0)
				{
					// Everything the action produced goes to the history helper in a single
					// AddHistory call.
					ServiceRegistry.HistoryHelper.AddHistory(historyRecords);
				}
			}
			finally
			{
				SelectedRichTextItems.ForEach(p => p.TextSelectionChangedCallBack = HandleTextSelectionChanged);
			}
		}

		private void SuperOrSubScriptCmdExecuted(string tag)
		{
			// Needs something in the global selection, not just in SelectedRichTextItems.
			if (!ServiceRegistry.Selection.Any())
				return;

			DoAction(() =>
			{
				// Only the exact tag "SuperScript" selects superscript; any other tag, including
				// null, is handled as subscript.
				SetSuperOrSubScript(tag == "SuperScript");
				return true;
			});
		}

		/// <summary>
		/// 字体颜色设置
		/// </summary>
		public void ChangeTextForegroundExecuted(object obj)
		{
			if (isFromTextControl)
				return;
			DoAction(() =>
			{
				// obj is expected to be a boxed Color; the same value is applied to every selected
				// item.
				Color? foreground = (Color?)obj;

				SelectedRichTextItems.ForEach(p => p.SetForeground(foreground.Value));

				return true;
			});
		}

		/// <summary>
		/// 字体背景色设置
		/// </summary>
		public void ChangeTextBackgroundCmdExecuted(object obj)
		{
			if (isFromTextControl)
				return;

            
			DoAction(() =>
			{
				Color? bg = (Color?)obj;

				SelectedRichTextItems.ForEach(a => a.SetFontBackground(bg.Value));
				return true;
			});
		}

		private void FontFamilyExecuted(string fontFamily)
		{
			if (isFromTextControl || fontFamily == null)
				return;
			DoAction(() =>
			{
                
				SelectedRichTextItems.ForEach(p => p.SetFontFamily(fontFamily));
				return true;
			});
		}

		private void FontSizeExecuted(double? fontSize)
		{
			if (isFromTextControl || fontSize == null)
				return;
            DoAction(() =>
			{
                // Re-evaluates the expand/reduce buttons, whose CanExecute reads the FontSize
                // property against the min/max limits.
                ExpandFontSizeCommand.RaiseCanExecuteChanged();
                ReduceFontSizeCommand.RaiseCanExecuteChanged();

                SelectedRichTextItems.ForEach(p =>
				{
					p.SetFontSize(fontSize.Value);
                    // Layout is refreshed after the size change and before MoveCustomFocus, so
                    // focus is placed on the re-measured content.
                    p.UpdateLayout();
                    p.MoveCustomFocus();
				});

                
				return true;
			});
		}

		private bool VerticalContentAlignmentCanExecuted(object obj)
		{
		    // Disabled with an empty selection or when every selected item is a TreeBaseItem; a
		    // mixed selection stays enabled.
		    if (ServiceRegistry.Selection == null || !ServiceRegistry.Selection.Any())
		        return false;

            if (ServiceRegistry.Selection.All(a => a is TreeBaseItem))
                return false;

            return true;
		}
        

		private void ExpandFontSizeExecuted()
		{
			// The range check uses the fontSize field while the search compares against FontSize.
			// Within range, it picks the first entry larger than the current size in collection
			// order; e.g. with sizes 10, 12, 14 and current 12, it selects 14.
			if (fontSize != null && fontSize >= _minFontSize && fontSize <= this._maxFontSize)
			{
				var newSize = FontSizeCollection.Where(a => a.Value > FontSize);
				// Already at the largest entry: nothing changes and the buttons are not
				// re-evaluated.
				if (!newSize.Any()) { return; }
				FontIndex = FontSizeCollection.Values.ToList().IndexOf(newSize.First().Value);
			}
			else
			{
                // A null or out-of-range size jumps to the entry 36; if 36 is not in the
                // collection, IndexOf gives -1.
                FontIndex = FontSizeCollection.Values.ToList().IndexOf(36);
			}

            ExpandFontSizeCommand.RaiseCanExecuteChanged();
            ReduceFontSizeCommand.RaiseCanExecuteChanged();
		}

        private bool ExpandFontSizeCanExecuted()
        {
            // A null size (nothing known) keeps the button enabled.
            return (FontSize == null || FontSize < this._maxFontSize);
        }

        private bool ReduceFontSizeCanExecuted()
		{            
		    return (FontSize == null || FontSize > this._minFontSize);
		}

		private void ReduceFontSizeExecuted()
		{
            if (fontSize != null && fontSize >= _minFontSize && fontSize <= this._maxFontSize)
            {
				// Mirror of expand: the last smaller entry in collection order; with 10, 12, 14
				// and current 14 it selects 12.
				var newSize = FontSizeCollection.Where(a => a.Value < FontSize);
				if (!newSize.Any()) { return; }
                FontIndex = FontSizeCollection.Values.ToList().IndexOf(newSize.Last().Value);
            }
            else
            {
                FontIndex = FontSizeCollection.Values.ToList().IndexOf(36);
            }

            ExpandFontSizeCommand.RaiseCanExecuteChanged();
            ReduceFontSizeCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// 文字加粗
		/// </summary>
		public void BoldExecuted(bool? isBold)
		{
			if (isFromTextControl)
				return;

			DoAction(() =>
			{
			    
				SelectedRichTextItems.ForEach(p => p.SetTextBold(isBold.Value));
				return true;
			});
		}

		/// <summary>
		/// 文字斜体
		/// </summary>
		public void ItalicExecuted(bool? isItalic)
		{
			if (isFromTextControl)
				return;

			DoAction(() =>
			{
			    
				SelectedRichTextItems.ForEach(p => p.SetTextItalic(isItalic.Value));
				return true;
			});
		}

		/// <summary>
		/// 文本下划线
		/// </summary>
		public void UnderLineExecuted(bool? isUnderLine)
		{
			if (isFromTextControl)
				return;

           
			DoAction(() =>
			{
			    
				SelectedRichTextItems.ForEach(p => p.SetTextUnderLine(isUnderLine.Value));
				return true;
			});
		}

		private void TextAlignExecuted(string align)
		{
			if (isFromTextControl)
				return;
			DoAction(() =>
			{
				// CheckTextAlign turns the clicked button into a toggle, so the alignment applied
				// may differ from the one requested.
				TextAlignment targetTextAlign = CheckTextAlign(align.StringToEnum<TextAlignment>());
				SelectedRichTextItems.ForEach(p => p.SetTextAlignment(targetTextAlign));
				return true;
			});
		}

		private void TextVerticalAlignCmdExecuted(object alignObj)
		{
			// Silently ignores the click with no selected rich text, a null argument or a string
			// that is not a VerticalAlignment name.
			if (!SelectedRichTextItems.Any() || alignObj == null)
				return;

			VerticalAlignment vAlignment;
			if (!Enum.TryParse(alignObj.ToString(), out vAlignment))
				return;
		    bool isChecked = false;
		    if (vAlignment == VerticalAlignment.Top)
		    {
		        // Each branch inverts the clicked button's current state; for any other value,
		        // such as Stretch, isChecked stays false.
		        isChecked = IsTopAlignChecked == false;
		    }
		    else if (vAlignment == VerticalAlignment.Center)
		    {
		        isChecked = !IsVerticalCenterAlignChecked;
		    }
		    else if (vAlignment == VerticalAlignment.Bottom)
		    {
		        isChecked = !IsBottomAlignChecked;
		    }
            SetVAlignCheckBox(isChecked, vAlignment);

			// Unchecking a button falls back to Top, matching SetVAlignCheckBox, which then checks
			// Top. E.g. clicking Center while Center is checked applies Top.
			if (isChecked == false)
				vAlignment = VerticalAlignment.Top;

			var verticalAlignOperaterParams = new List<OperaterParamBase>();
			// TreeBaseItem instances are skipped. This path bypasses DoAction, so callbacks stay
			// attached and historyRecords is not used.
			SelectedRichTextItems.ForEach(a =>
			{
				if (a is TreeBaseItem)
					return;
				var record = a.SetContentVerticalAlignment(vAlignment);
				if (record != null && record.Any())
					verticalAlignOperaterParams.AddRange(record);
			});

			if (verticalAlignOperaterParams.Any())
				ServiceRegistry.HistoryHelper.AddHistory(verticalAlignOperaterParams);
		}

		private void SetVAlignCheckBox(bool isChecked, VerticalAlignment verticalAlignment)
		{
            // All three flags are cleared first so at most one ends up true.
            IsTopAlignChecked = false;
            IsVerticalCenterAlignChecked = false;
            IsBottomAlignChecked = false;
			if (isChecked == false)
			{
			    IsTopAlignChecked = true;
				return;
			}

			if (verticalAlignment == VerticalAlignment.Top)
			{
				IsTopAlignChecked = true;
				return;
			}

			if (verticalAlignment == VerticalAlignment.Center)
			{
				IsVerticalCenterAlignChecked = true;
				return;
			}

			if (verticalAlignment == VerticalAlignment.Bottom)
			{
				IsBottomAlignChecked = true;
				return;
			}
		}

		/// <summary>
		/// 文字缩进
		/// </summary>
		public void SetIndentCmdExecuted(string tag)
		{
			DoAction(() =>
			{
				// With no selected rich text it returns false, so no history is added.
				if (!SelectedRichTextItems.Any())
					return false;

				// Only the tag "Increase" increases the indent; any other tag decreases it.
				SelectedRichTextItems.ForEach(a => a.SetContentIndent(tag == "Increase"));
				return true;
			});
		}

		/// <summary>
		/// 改变文本行间距
		/// </summary>
		private void ChangeLineSpaceCmdExecuted(object obj)
		{
			DoAction(() =>
			{
				if (!SelectedRichTextItems.Any())
					return false;

				double times;
				// The argument's text must parse as a double under the current culture, e.g. "1.5"
				// gives 1.5; otherwise nothing is applied or recorded.
				if (obj == null || string.IsNullOrEmpty(obj.ToString()) || !double.TryParse(obj.ToString(), out times))
					return false;

				// The line-spacing selector is updated before the value is applied to the items.
				ChangeLineSpaceSelectedIndex(times);
				SelectedRichTextItems.ForEach(a =>
				{
					a.SetLineSpace(times);
				});

				return true;
			});
		}

		/// <summary>
		/// 文本列表样式
		/// </summary>
		private void TextMarkerStyleListClickCmdExecuted(object obj)
		{
			DoAction(() =>
			{
				var elem = obj as FrameworkElement;
				if (elem == null || elem.Tag == null)
					return false;

				int index;
				// The element's Tag holds the list index. It is stored as given even outside 0–8,
				// where the applied style becomes None.
				if (!int.TryParse(elem.Tag.ToString(), out index))
					return false;

				this.SelectedTextMarkerStyleIndex = index;
				TextMarkerStyle markerStyle = ConvertToMarkerStyleByIndex(index);
				SelectedRichTextItems.ForEach(a =>
				{
					a.SetMarkerStyle(markerStyle);
				});
				return true;
			});
		}

		/// <summary>
		/// 文字样式--->艺术字设置 
		/// </summary>
		private void TextArtClickExecuted(object obj)
		{
			DoAction(() =>
			{
				SWArtStyle artStyle = obj.StringToEnum<SWArtStyle>();
				// The list index is the enum's numeric value minus one, so value 1 maps to index
				// 0.
				SelectedTextArtStyleIndex = (int)artStyle - 1;
				SelectedRichTextItems.ForEach(a =>
				{
					a.SetArtStyle(artStyle);
				});
				return true;
			});
		}

		/// <summary>
		/// 检验文本的水平排列方式
		/// </summary>
		private TextAlignment CheckTextAlign(TextAlignment textAlign)
		{
			TextAlignment newTextAlign;
			switch (textAlign)
			{
				// A second click on Left or Right toggles to Center; any other requested
				// alignment, such as Justify, becomes Center. The three flags are rewritten so
				// exactly one is true.
				case TextAlignment.Left:
					if (IsLeftAlign != null && IsLeftAlign.Value)
					{
						newTextAlign = TextAlignment.Center;

						IsCenterAlign = true;
						IsLeftAlign = false;
						IsRightAlign = false;
					}
					else
					{
						newTextAlign = TextAlignment.Left;

						IsCenterAlign = false;
						IsLeftAlign = true;
						IsRightAlign = false;
					}
					break;
				case TextAlignment.Right:
					if (IsRightAlign != null && IsRightAlign.Value)
					{
						newTextAlign = TextAlignment.Center;

						IsCenterAlign = true;
						IsLeftAlign = false;
						IsRightAlign = false;
					}
					else
					{
						newTextAlign = TextAlignment.Right;

						IsCenterAlign = false;
						IsLeftAlign = false;
						IsRightAlign = true;
					}
					break;
				default:
					newTextAlign = TextAlignment.Center;

					IsCenterAlign = true;
					IsLeftAlign = false;
					IsRightAlign = false;
					break;
			}

			return newTextAlign;
		}

		/// <summary>
		/// 格式刷
		/// </summary>
		public void FormattingBrushExecuted()
		{
			// Requires at least one selected rich-text item. The captured format is kept in
			// currentFontFormat for LongFormattingBrushExecuted and is applied to every
			// text-capable child on the canvas, not only the selection.
			currentFontFormat = SelectedRichTextItems[0].GetFirstTextFontFormart();
			var itemList = ServiceRegistry.DesignerCanvas.Children.OfType<ITextInputable>().ToList();
			itemList.ForEach(p =>
				{
					p.SetFormatBrush(currentFontFormat);
					p.SetIsFormatBrushMode(true);
				});
		}

		/// <summary>
		/// 格式刷(长时间有效)
		/// </summary>
		public void LongFormattingBrushExecuted()
		{
			// Reuses whatever format the last FormattingBrushExecuted call captured, and switches
			// items into the lasting brush mode via SetIsFormatBrushModeValid.
			var itemList = ServiceRegistry.DesignerCanvas.Children.OfType<ITextInputable>().ToList();
			itemList.ForEach(p =>
			{
				p.SetFormatBrush(currentFontFormat);
				p.SetIsFormatBrushModeValid(true);
			});
		}

	    /// <summary>
	    /// 清空格式
	    /// </summary>
	    private void ClearAllFormatExecuted()
	    {
	        DoAction(() =>
	        {
	            List<FontFormat> textFormats = new List<FontFormat>();
	            SelectedRichTextItems.ForEach(p => 
                    {
	                // After clearing, each item's resulting formats are read back and merged so
	                // the option panel reflects the cleared state.
	                p.ClearAllFormat();
	                var lastedTextFormat = p.GetFontFormat();
	                if (lastedTextFormat != null && lastedTextFormat.Any())
	                    textFormats.AddRange(lastedTextFormat);
	            });
	            this.SetTextOptionValue(textFormats);
                return true;
	        });
	    }

	    #endregion

	    /// <summary>
	    /// 更新上标下标的状态
	    /// </summary>
	    private void SetSuperOrSubScript(bool isSuperscript)
	    {
	        // Clicking the already-checked script restores normal text; otherwise it applies the
	        // clicked script and unchecks the other. E.g. superscript checked, click subscript:
	        // subscript is set, Sub true, Super false.
	        if (isSuperscript)
	        {
	            if (IsSuperScriptChecked)
	            {
	                SelectedRichTextItems.ForEach(a => a.RestoreSuperOrSubScript());
	                IsSuperScriptChecked = false;
	                IsSubScriptChecked = false;
	            }
	            else
	            {
	                SelectedRichTextItems.ForEach(a => a.SetSuperOrSubscript(true));
	                IsSuperScriptChecked = true;
	                IsSubScriptChecked = false;
	            }
	        }
	        else
	        {
	            if (IsSubScriptChecked)
	            {
	                SelectedRichTextItems.ForEach(a => a.RestoreSuperOrSubScript());
	                IsSubScriptChecked = false;
	                IsSuperScriptChecked = false;
	            }
	            else
	            {
	                SelectedRichTextItems.ForEach(a => a.SetSuperOrSubscript(false));
	                IsSubScriptChecked = true;
	                IsSuperScriptChecked = false;
	            }
	        }
	    }

        /// <summary>
        /// 更新文本选项的值
        /// </summary>
        public void UpdateTextOptionValue()
        {
            // Only refreshes when the text-style panel is shown.
            if (ServiceRegistry.DesignerVM.CurrentOptionPanelType != OptionPanelType.TextStyle)
                return;
            List<FontFormat> textFormats = new List<FontFormat>();
            //从选中的项目中获取文本格式
            ServiceRegistry.Selection.OfType<ITextInputable>().ToList().ForEach(p =>
            {
                // Formats come from every ITextInputable in the global selection, and null results
                // are skipped.
                var temp = p.GetFontFormat();
                if (temp != null)
                {
                    textFormats.AddRange(temp);
                }
            });
            // Goes through ServiceRegistry.DesignerVM rather than this instance.
            ServiceRegistry.DesignerVM.SetTextOptionValue(textFormats);
        }
	}
}
