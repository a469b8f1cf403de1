/*
 * Wraps one or more rich text boxes as a single designer item. Formatting commands go out to every
 * attached box, and the boxes' selection, baseline, line-space and marker events come back out as
 * this item's own events. SetRichTextBox attaches the boxes, and nearly every method does nothing
 * or returns a neutral value while none are attached. Programmatic edits (SetText, ScaleFontSize,
 * the format brush) pause document-change notification around their work. The brush state lives in
 * fontFormat, IsBrushMode and IsFormatBrushModeValid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Enumerates;
using BribeRex.Common;
using System.Windows.Baml2006;
using System.Windows.Markup;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Utilities;
using TalmeRen.Entity.Font;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using TalmeRen.Interface.Text;
using TalmeRen.ExRichTextBox.UserControls;

namespace BribeRex.Designer.DesignerItems
{
    public class RichTextItem : MaskableDesignerItem,ITextInputable
    {

        #region   ITextInputable 一般属性及方法
        /// <summary>
        /// Boxes driven by this item, replaced as a whole by SetRichTextBox. Several readers
        /// (GetDocument, SetText, the selection callback) look only at index 0.
        /// </summary>
        public List<UcExRichTextBox> richTextBoxs { get; set; } = new List<UcExRichTextBox>();
 
    
        #endregion

        #region 代码编辑格式刷

        /// <summary>
        /// Format captured for the format brush. While it is null, ApplyFontBrush applies nothing
        /// but still ends a single-use brush.
        /// </summary>
        internal FontFormat fontFormat;
        public bool IsFromHistory;  //是否来自历史记录调用

        /// <summary>
        /// When true, the next mouse-up on a box applies fontFormat. IsFormatBrushModeValid decides
        /// whether the brush stays on afterwards (true) or turns off after one use (false).
        /// </summary>
        public bool IsBrushMode { get; set; }
        public bool IsFormatBrushModeValid { get; set; }
        #endregion
        public event Action<RichTextItem, BaselineAlignment> BaselineAlignmentChanged;
        public event Action<RichTextItem, double> LineSpaceChanged;
        public event Action<RichTextItem, TextMarkerStyle> MarkerStyleChanged;
        /// <summary>
        /// False when no boxes are attached, because Any over an empty list is false.
        /// </summary>
        public bool IsInEditingMode => (richTextBoxs.Any(a => a.IsEditing));

        #region 公共方法
        /// <summary>
        /// Unsubscribes every handler from the previous boxes before clearing, so boxes that are no
        /// longer attached stop raising events into this item. Then each new box is subscribed and
        /// added in list order.
        /// </summary>
        public void SetRichTextBox(List<UcExRichTextBox> lstBox)
        {
            richTextBoxs.ForEach(box =>
            {
                box.TextSelectionChanged -= RichTextBox_TextSelectionChanged;
                box.DocumentChangedCallback -= OnDocumentChanged;
                box.PreviewMouseUp -= RichTextBox_PreviewMouseUp;
                box.BaselineAlignmentStateChanged -= Box_BaselineAlignmentStateChanged;
                box.LineSpaceChanged -= Box_LineSpaceChanged;
                box.MarkerStyleChanged -= Box_MarkerStyleChanged;
            });
            richTextBoxs.Clear();
            lstBox.ForEach(box =>
            {
                box.TextSelectionChanged += RichTextBox_TextSelectionChanged;
                box.DocumentChangedCallback += OnDocumentChanged;
                box.PreviewMouseUp += RichTextBox_PreviewMouseUp;
                box.BaselineAlignmentStateChanged += Box_BaselineAlignmentStateChanged;
                box.LineSpaceChanged += Box_LineSpaceChanged;
                box.MarkerStyleChanged += Box_MarkerStyleChanged;
                richTextBoxs.Add(box);
            });
        }

        /// <summary>
        /// Both sets the box flag and unsubscribes. Pair every call with AddDocumentChangedHandler:
        /// a second Add without a Remove in between would subscribe OnDocumentChanged twice, and
        /// each change would be handled twice.
        /// </summary>
        public void RemoveDocumentChangedHandler()
        {
            richTextBoxs.ForEach(box =>
            {
                box.DoNotHandleDocumentChanged = true;
                box.DocumentChangedCallback -= OnDocumentChanged;
            });
        }

        public void AddDocumentChangedHandler()
        {
            richTextBoxs.ForEach(box =>
            {
                box.DoNotHandleDocumentChanged = false;
                box.DocumentChangedCallback += OnDocumentChanged;
            });
        }

        /// <summary>
        /// Worth saving if width or height differs (compared with 0.1 passed to
        /// ExtensionMethods.Equal), the document differs, or the vertical content alignment
        /// differs. If all four match, nothing is recorded.
        /// </summary>
        public bool CheckDocOprParamCanBeSave(TextItemDocumentOperaterParam oprParam)
        {
            return !ExtensionMethods.Equal(oprParam.OldWidth, oprParam.NewWidth, 0.1) ||
                   !ExtensionMethods.Equal(oprParam.OldHeight, oprParam.NewHeight, 0.1) ||
                   oprParam.OldDocument != oprParam.NewDocument||
                   oprParam.OldVerticalContentAlign!=oprParam.NewVerticalContentAlign;
        }
        #endregion

        #region 私有方法

        private void Box_MarkerStyleChanged(UcExRichTextBox box, TextMarkerStyle markerStyle)
        {
            MarkerStyleChanged?.Invoke(this, markerStyle);
        }

        /// <summary>
        /// Hook that receives the document before and after a change. It is empty here.
        /// ApplyFontBrush calls it directly once per brush application, with the notification
        /// reconnected first.
        /// </summary>
        public virtual void OnDocumentChanged(string oldDocument, string newDocument)
        {
        }


        private void Box_BaselineAlignmentStateChanged(UcExRichTextBox box, BaselineAlignment alignment)
        {
            BaselineAlignmentChanged?.Invoke(this, alignment);
        }

        private void Box_LineSpaceChanged(UcExRichTextBox box, double lineSpace)
        {
            LineSpaceChanged?.Invoke(this, lineSpace);
        }


        /// <summary>
        /// Outside brush mode a mouse-up does nothing here, so normal clicks never apply
        /// formatting.
        /// </summary>
        public virtual void RichTextBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsBrushMode)//正常编辑模式的话，不会触发这里的调用
            {
                ApplyFontBrush(sender as UcExRichTextBox);
            }
        }


        /// <summary>
        /// Ignored while the item is not selected. It reports the first box's format whichever box
        /// raised the event.
        /// </summary>
        public virtual void RichTextBox_TextSelectionChanged(object sender, FontFormat font)
        {
            if (!this.IsSelected) return;
            this.TextSelectionChangedCallBack?.Invoke(this.richTextBoxs[0].GetTextFontFormat());
        }


        /// <summary>
        /// Snapshots the XML, pauses notification so the many brush calls below do not each report
        /// a change, applies the format, then reports one old-to-new change itself. Afterwards it
        /// either keeps a persistent brush or switches the brush off on every text item on the
        /// canvas.
        /// </summary>
        public virtual void ApplyFontBrush(UcExRichTextBox richTextBox)
        {
            if (IsBrushMode && fontFormat != null)
            {
                //先移除事件，防止，多次调用触发Document change
                var oldXml = richTextBox.GetDocumentXmlString();
                richTextBox.DocumentChangedCallback -= OnDocumentChanged;
                richTextBox.DoNotHandleDocumentChanged = true;

                // A size of 1 or less is treated as unset and leaves the size alone.
                if (fontFormat.FontSize > 1)
                {
                    richTextBox.FontSizeBrushMode(fontFormat.FontSize);
                }

                if (fontFormat.FontFamily != null)
                {
                    richTextBox.FontFamilyBrushMode(fontFormat.FontFamily);
                }

                if (fontFormat.Foreground != null)
                {
                    richTextBox.ForegroundBrushMode(fontFormat.Foreground.Color);
                }

                // These four are applied unconditionally, so a brush taken from plain text removes
                // bold, italic and underline and resets the baseline alignment.
                richTextBox.BoldBrushMode(fontFormat.IsBold);
                richTextBox.ItalicMode(fontFormat.IsItalic);
                richTextBox.UnderLineBrushMode(fontFormat.IsUnderLine);
                richTextBox.SetBaselineAlignByBrushMode(fontFormat.BaselineAlignment);

                richTextBox.DoNotHandleDocumentChanged = false;
                richTextBox.DocumentChangedCallback += OnDocumentChanged;
                string newXml = richTextBox.GetDocumentXmlString();
                // Called even when the brush changed nothing, so the hook may receive identical
                // old and new strings.
                this.OnDocumentChanged(oldXml, newXml);
                this.TextSelectionChangedCallBack?.Invoke(richTextBox.GetTextFontFormat());
            }
            // Also reached when fontFormat was null, so a single-use brush is used up even when it
            // applied nothing.
            if (IsBrushMode)  //如果格式刷依然是打开的
            {
                IsBrushMode = IsFormatBrushModeValid;  //格式刷无效时用了一次之后就被置false

                if (IsBrushMode) //如果依然开启，直接返回
                {
                    return;
                }

                //其他情况，把画布中的所有的TextItem的格式刷关闭
                foreach (var child in CurrentCanvas.Children)
                {
                    if (child is ITextInputable text)
                    {
                        // SetFormatBrush(null) turns IsBrushMode back on, so
                        // SetIsFormatBrushMode(false) must follow it to leave the item with the
                        // brush off. This item's own fontFormat is cleared only if the canvas has
                        // at least one text item.
                        text.SetFormatBrush(null);
                        fontFormat = null;
                        text.SetIsFormatBrushMode(false);
                    }
                }



            }
            // Runs in every case, so the caret follows the text after a brush application or a
            // plain mouse-up.
            richTextBox.MoveCustomCaret();
        }

        /// <summary>
        /// Set by the owner to receive the current selection format after selection changes and
        /// brush applications.
        /// </summary>
        public virtual Action<FontFormat> TextSelectionChangedCallBack { get; set; }

        /// <summary>
        /// Reads the defaults once from the service registry and applies the same size, foreground
        /// and family to every box.
        /// </summary>
        public virtual void ClearAllFormat()
        {
            if (richTextBoxs.Count < 1) return;

            DesignerItemDefaltFontFormart defaultDefault = ServiceRegistry.Get<DesignerItemDefaltFontFormart>();
            var defaultFontSize = defaultDefault.GetDefaultFontSize();
            var defaultForeground = defaultDefault.DefaultForeground;
            var defaultFontFamily = defaultDefault.GetDefaultFontFaily();

            richTextBoxs.ForEach(richTextBox =>
            {
                richTextBox.ClearAllFormat(defaultFontSize, defaultForeground, defaultFontFamily);
            });
        }

        public virtual void ClearText()
        {
            if (richTextBoxs.Count < 1) return;

            richTextBoxs.ForEach(richTextBox =>
            {
                richTextBox.SetTextContent(string.Empty);
            });
        }

        /// <summary>
        /// Returns the XML of the first box only. With no boxes it returns an empty string.
        /// </summary>
        public virtual string GetDocument()
        {
            if (richTextBoxs.Count < 1) return string.Empty;
            return richTextBoxs[0].GetDocumentXmlString();
        }

        public virtual FontFormat GetFirstTextFontFormart()
        {
            if (richTextBoxs.Count < 1)
                return null;
            return richTextBoxs[0].CopyFirstTextFont();
        }

        /// <summary>
        /// Returns null, not an empty list, when no boxes are attached. Otherwise it returns one
        /// entry per box, in box order.
        /// </summary>
        public virtual List<FontFormat> GetFontFormat()
        {
            if (richTextBoxs.Count < 1) return null;

            List<FontFormat> fontFormats = new List<FontFormat>();
            richTextBoxs.ForEach(a => fontFormats.Add(a.GetTextFontFormat()));
            return fontFormats;
        }



        public virtual void SetFontFamily(string fontFamily)
        {
            if (richTextBoxs.Count < 1) return;

            richTextBoxs.ForEach(richTextBox =>
            {
                // Builds a new FontFamily from the name for each box.
                richTextBox.SetSelectionFontFamily(new FontFamily(fontFamily));
            });
        }
        /// <summary>
        /// UpdateLayout runs first so the caret is placed from the current layout, not the one
        /// before the last edit.
        /// </summary>
        public void MoveCustomFocus()
        {
            if (richTextBoxs.Count < 1) return;
            richTextBoxs.ForEach(a =>
            {
                a.UpdateLayout();
                a.MoveCustomCaret();
            });
        }

        public virtual void SetFontSize(double fontSize)
        {
            if (richTextBoxs.Count < 1) return;

            richTextBoxs.ForEach(richTextBox =>
            {
                richTextBox.SetSelectionFontSize(fontSize);
            });
        }

        public virtual void SetForeground(Color foreground)
        {
            if (richTextBoxs.Count < 1) return;

            richTextBoxs.ForEach(richTextBox =>
            {
                richTextBox.SetSelectionForeground(foreground);
            });
        }

        public virtual void SetFontBackground(Color bg)
        {
            if (!richTextBoxs.Any()) return;
            richTextBoxs.ForEach(a =>
            {
                a.SetSelectionBackground(bg);
            });
        }

        /// <summary>
        /// Always starts a single-use brush. A null or non-FontFormat argument leaves fontFormat
        /// null, which SetIsFormatBrushMode(false) relies on when clearing the brush.
        /// </summary>
        public virtual void SetFormatBrush(object formatBrush)
        {
            IsBrushMode = true;
            IsFormatBrushModeValid = false;
            fontFormat = formatBrush as FontFormat;
        }

        /// <summary>
        /// Turning the brush on puts the item and all its boxes into editing so they can receive
        /// the mouse-up. Turning it off leaves a selected item editable and keeps its fontFormat;
        /// only an unselected item leaves edit mode and drops the format.
        /// </summary>
        public virtual void SetIsFormatBrushMode(bool isBrushMode)
        {
            this.IsBrushMode = isBrushMode;
            IsFormatBrushModeValid = false;

            if (isBrushMode)  //如果打开编辑模式
            {
                this.SetEditMode(true);//打开外围的编辑框
                foreach (UcExRichTextBox item in richTextBoxs)
                {
                    item.SetIsEnableEdit(true, true);
                }
            }
            else
            {
                if (!IsSelected)  //如果没有被选中
                {
                    this.SetEditMode(false);  //关闭外围编辑框
                    fontFormat = null;
                    foreach (UcExRichTextBox item in richTextBoxs)
                    {
                        item.SetIsEnableEdit(false, true);
                    }
                }
            }

        }
        /// <summary>
        /// Sets both flags to the same value: true gives a brush that persists across uses, and
        /// false turns the brush off entirely.
        /// </summary>
        public virtual void SetIsFormatBrushModeValid(bool isFormatBrushModeValid)
        {
            this.IsFormatBrushModeValid = isFormatBrushModeValid;
            this.IsBrushMode = isFormatBrushModeValid;
        }

        /// <summary>
        /// Only the first box is loaded. Nothing happens if the element is not SWText. Notification
        /// is paused so the load is not reported as a user edit.
        /// </summary>
        public virtual void SetText(string text)
        {
            if (richTextBoxs.Count < 1) return;

            SWText swText = this.SwElement as SWText;

            if (swText != null)
            {
                RemoveDocumentChangedHandler();
                richTextBoxs[0].SetXmlDocument(text);

                // Stores the box's serialized XML rather than the input string, so the model holds
                // what the box actually produced.
                swText.StrDocument = richTextBoxs[0].GetDocumentXmlString();

                richTextBoxs[0].DrawTextArt();
                AddDocumentChangedHandler();
            }
        }

        public virtual void SetTextAlignment(TextAlignment textlAlignment)
        {
            if (richTextBoxs.Count < 1) return;

            richTextBoxs.ForEach(richTextBox =>
            {
                richTextBox.SetTextAlignment(textlAlignment);
            });
        }

        public virtual void SetTextBold(bool isBold)
        {
            if (richTextBoxs.Count < 1) return;

            richTextBoxs.ForEach(richTextBox =>
            {
                richTextBox.SetSelectionBold(isBold);
            });
        }

        public virtual void SetTextItalic(bool isItalic)
        {
            if (richTextBoxs.Count < 1) return;

            richTextBoxs.ForEach(richTextBox =>
            {
                richTextBox.SetSelectionItalic(isItalic);
            });

        }

        public virtual void SetTextUnderLine(bool isUnderLine)
        {
            if (richTextBoxs.Count < 1) return;

            richTextBoxs.ForEach(richTextBox =>
            {
                richTextBox.SetSelectionUnderLine(isUnderLine);
            });
        }

        public virtual void SetSuperOrSubscript(bool isSuperScript)
        {
            if (richTextBoxs.Count < 1) return;
            richTextBoxs.ForEach(a =>
            {
                a.SetSuperOrSubscript(isSuperScript);
            });
        }

        public virtual void RestoreSuperOrSubScript()
        {
            if (richTextBoxs.Count < 1) return;
            richTextBoxs.ForEach(a =>
            {
                a.ResetSubSupScript();
            });
        }
        /// <summary>
        /// Falls back to Baseline both when no boxes exist and when the boxes disagree. For
        /// example, boxes at Superscript and Baseline give Baseline, while two at Superscript give
        /// Superscript.
        /// </summary>
        public virtual BaselineAlignment GetBaselineAlignment()
        {
            if (richTextBoxs.Count < 1) return BaselineAlignment.Baseline;
            var firstBaselineAlignment = richTextBoxs[0].GetBaselineAlignment();
            if (richTextBoxs.Any(a => a.GetBaselineAlignment() != firstBaselineAlignment))
                return BaselineAlignment.Baseline;
            return firstBaselineAlignment;
        }

        /// <summary>
        /// Returns null when there are no boxes or the element is not SWText. Otherwise it returns
        /// one history entry per box whose alignment actually changed, which is an empty list if
        /// all boxes already matched. The model's alignment is set in every non-null case.
        /// </summary>
        public virtual List<OperaterParamBase> SetContentVerticalAlignment(VerticalAlignment verticalAlignment)
        {
            if (!richTextBoxs.Any()) return null;
            if (!(this.SwElement is SWText swText)) return null;

            List<OperaterParamBase> oprParams = new List<OperaterParamBase>();

            richTextBoxs.ForEach(a =>
             {
                 if (a.ContentVerticalAlignment == verticalAlignment) return;
                 var param = new ContentVerticalAlignOperaterParam()
                 {
                     ID = this.ID,
                     Type = this.SwElement.SwElementType,
                     OldContentVerticalAlignment = a.ContentVerticalAlignment,
                     NewContentVerticalAlignment = verticalAlignment,

                 };
                 oprParams.Add(param);
                 a.ContentVerticalAlignment = verticalAlignment;
                 a.UpdateLayout();
                 a.MoveCustomCaret();
             });
            swText.ContentVerticalAlignment = verticalAlignment;
            return oprParams;
        }
        /// <summary>
        /// Replay path for undo and redo: it records no history entries and skips UpdateLayout,
        /// moving only the caret.
        /// </summary>
        public virtual void SetContentVerticalAlignmentByHistory(VerticalAlignment verticalAlignment)
        {
            if (!richTextBoxs.Any()) return;
            if (!(this.SwElement is SWText swText)) return;
            richTextBoxs.ForEach(a =>
            {
                if (a.ContentVerticalAlignment == verticalAlignment) return;
                a.ContentVerticalAlignment = verticalAlignment;
                a.MoveCustomCaret();
            });
            swText.ContentVerticalAlignment = verticalAlignment;
        }
        /// <summary>
        /// Null means either no boxes or mixed alignments. A single box returns its own value at
        /// once.
        /// </summary>
        public virtual VerticalAlignment? GetContentVerticalAlignment()
        {
            if (!richTextBoxs.Any()) return null;
            var firstVAlign = richTextBoxs[0].ContentVerticalAlignment;
            if (richTextBoxs.Count == 1) return firstVAlign;
            if (richTextBoxs.Any(a => a.ContentVerticalAlignment != firstVAlign))
                return null;
            return firstVAlign;
        }

        /// <summary>
        /// Each box records its own undo entry. The collected list is passed to history even when
        /// no box changed and it is empty.
        /// </summary>
        public virtual void SetContentIndent(bool isIncrease)
        {
            if (richTextBoxs.Count < 1) return;

            List<OperaterParamBase> oprParams = new List<OperaterParamBase>();
            richTextBoxs.ForEach(a =>
            {
                var param = SetIndent(a, isIncrease);
                if (param != null)
                {
                    oprParams.Add(param);
                }
                a.UpdateLayout();
                a.MoveCustomCaret();
            });
            ServiceRegistry.DesignerVM.AddTextOprHistoryParam(oprParams);
        }

        /// <summary>
        /// Captures the document and actual size before and after the indent step. Returns null
        /// when the document is unchanged and both sizes are within 0.001, so a step that did
        /// nothing is not stored.
        /// </summary>
        private OperaterParamBase SetIndent(UcExRichTextBox richTextBox, bool isIncrease)
        {
            DocIndentOprParam param = new DocIndentOprParam
            {
                ID = this.SwElement.ID,
                Type = this.SwElement.SwElementType,
                OldDocument = richTextBox.GetDocumentXmlString(),
                OldWidth = richTextBox.ActualWidth,
                OldHeight = richTextBox.ActualHeight

            };
            if (isIncrease)
            {
                richTextBox.IncreaseIndent();
            }
            else
            {
                richTextBox.DecreaseIndent();
            }
            param.NewDocument = richTextBox.GetDocumentXmlString();
            param.NewWidth = richTextBox.ActualWidth;
            param.NewHeight = richTextBox.ActualHeight;

            if (param.OldDocument == param.NewDocument && ExtensionMethods.Equal(param.OldWidth, param.NewWidth, 0.001) && ExtensionMethods.Equal(param.OldHeight, param.NewHeight, 0.001))
            {
                return null;
            }

            return param;
        }

        /// <summary>
        /// Returns 1 when no boxes exist and -1 when the boxes report different spacing, so callers
        /// can tell a mixed selection apart.
        /// </summary>
        public double GetSelectionLineSpace()
        {
            if (richTextBoxs.Count < 1) return 1;
            var firstLineSpace = richTextBoxs[0].GetSelectionLineSpace();
            if (richTextBoxs.Any(a => a.GetSelectionLineSpace() != firstLineSpace)) return -1;
            return firstLineSpace;
        }

        public virtual void SetLineSpace(double times)
        {
            if (richTextBoxs.Count < 1) return;
            richTextBoxs.ForEach(a =>
            {
                a.SetLineSpace(times);
            });
        }
        /// <summary>
        /// None is returned both for no boxes and for boxes with mixed markers.
        /// </summary>
        public virtual TextMarkerStyle GetMarkerStyle()
        {
            if (richTextBoxs.Count < 1) return TextMarkerStyle.None;

            var firstMarkerStyle = richTextBoxs[0].GetTextMarkerStyle();
            if (richTextBoxs.Any(a => a.GetTextMarkerStyle() != firstMarkerStyle))
                return TextMarkerStyle.None;
            return firstMarkerStyle;
        }

        public virtual void SetMarkerStyle(TextMarkerStyle markerStyle)
        {
            if (richTextBoxs.Count < 1) return;
            richTextBoxs.ForEach(a =>
            {
                a.SetSelectionMarkerStyle(markerStyle);
            });
        }
        public virtual void SetArtStyle(SWArtStyle artStyle)
        {
            if (richTextBoxs.Count < 1) return;
            richTextBoxs.ForEach(a =>
            {
                a.SetSelectionArtStyle(artStyle);
            });
        }
        /// <summary>
        /// The base conversion runs first, then fonts are scaled. SixteenToTen multiplies by 0.73,
        /// and TenToSixteen by 1/0.73 (about 1.37), so a size of 20 becomes 14.6 and converts back
        /// to 20. Any other type leaves font sizes alone.
        /// </summary>
        public override void ConvertRatio(PageConvertRatioType type)
        {
            base.ConvertRatio(type);
            if (type == PageConvertRatioType.SixteenToTen)
            {
                ScaleFontSize(0.73);
            }
            else if (type == PageConvertRatioType.TenToSixteen)
            {
                ScaleFontSize(1 / 0.73);
            }
        }
        /// <summary>
        /// Notification is paused while scaling. The model's document is rewritten only when
        /// exactly one box is attached; with several boxes the model is not updated here.
        /// </summary>
        public virtual void ScaleFontSize(double scale)
        {
            if (!richTextBoxs.Any()) return;
            RemoveDocumentChangedHandler();
            richTextBoxs.ForEach(a =>
             {
                 a.ScaleFontSize(scale);
             });
            if (this.SwElement is SWText swText && richTextBoxs.Count == 1)
            {
                swText.StrDocument = richTextBoxs[0].GetDocumentXmlString();
            }
            AddDocumentChangedHandler();
        }

      
        #endregion
    }
}
