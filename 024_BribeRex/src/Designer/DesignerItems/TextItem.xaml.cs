/*
 * A canvas item for editing rich text. It keeps an SWText model in step with an embedded rich text
 * box and records undo history for each document, size or image change. Formatting calls run
 * inside SetDocument, which snapshots the document, width, height and vertical alignment before
 * and after the change and pushes one history entry when anything differs. Mouse, selection and
 * focus handlers move the item in and out of edit mode, and format-brush flags decide whether a
 * brush survives its first use. Images outside the text flow are mirrored in the model's
 * SwTextUnEmbedImages list; begin/end event pairs use the three pending-parameter fields to build
 * one history entry for each delete, move/resize or embed-type conversion.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.ExRichTextBox;
using TalmeRen.ExRichTextBox.UserControls;
using TalmeRen.Interface.Text;
using System.Xml;
using System.Windows.Data;
using TalmeRen.Entity.Font;
using TalmeRen.Utilities;
using System.IO;
using Microsoft.Win32;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// TextItem.xaml 的交互逻辑
    /// </summary>
    public partial class TextItem : RichTextItem, ITextInputable
    {
        /// <summary>
        /// Model element this item edits; its StrDocument is rewritten from the rich text box after
        /// most edits, so the model always holds the last recorded document.
        /// </summary>
        private SWText _swText;
        /// <summary>
        /// Set while a format brush is armed; a mouse press or release on the item returns early
        /// while this is set, so clicks are not counted toward entering edit mode.
        /// </summary>
        private bool isInEditMode;
        /// <summary>
        /// True while a format brush is active on this item; it blocks DisableEdit and keeps the
        /// item editable after deselection.
        /// </summary>
        private bool isBrushMode;
        /// <summary>
        /// When true, isBrushMode stays set after the brush is applied once, so the brush can be
        /// reused; when false, the first application clears the brush from every text input on the
        /// canvas.
        /// </summary>
        private bool isFormatBrushModeValid;
        /// <summary>
        /// Pending history entry for an embed-type conversion, created by the begin event and
        /// consumed and cleared by the end event; an end event with no pending entry is ignored.
        /// </summary>
        private TextImageEmbedTypeToOtherTypeOprParam _embedTypeToOtherTypeOprParam;
        /// <summary>
        /// Pending history entry for deleting an unembedded image, filled across the delete begin
        /// and end events.
        /// </summary>
        private TextUnEmbedImageDeleteOprParam _unEmbedImageDeleteOprParam;
        /// <summary>
        /// Pending history entry for moving or resizing an unembedded image, holding the old image
        /// and item size until the end event supplies the new ones.
        /// </summary>
        private TextUnEmbedImageMoveResizeOprParam _unEmbedImageMoveResizeOprParam;

        /// <summary>
        /// Builds the item around an existing model element: binds properties, applies the default
        /// font family and hands the single rich text box to the base class. For an empty document
        /// the default font size is also applied and editing starts disabled; for a non-empty
        /// document only the font family is set. Unembedded images are restored later in
        /// TextItem_Loaded, when the box is part of the visual tree.
        /// </summary>
        public TextItem(SWText swText)
            : base()
        {
            InitializeComponent();
            this.SwElement = swText;

            _swText = swText;

            SetBinding();

            var defaultFontFormat = ServiceRegistry.Get<DesignerItemDefaltFontFormart>();
            richTextBox.SetSelectionFontFamily(defaultFontFormat.GetDefaultFontFaily());
            if (string.IsNullOrEmpty(swText.StrDocument))
            {
                richTextBox.SetSelectionFontSize(defaultFontFormat.GetDefaultFontSize());
                richTextBox.SetIsEnableEdit(false, true);
            }
            this.SelectionChanged += TextItem_SelectionChanged;
            List<UcExRichTextBox> listRichTextBox = new List<UcExRichTextBox>();
            listRichTextBox.Add(richTextBox);
            this.SetRichTextBox(listRichTextBox);
            this.Loaded += TextItem_Loaded;
        }

        /// <summary>
        /// 用于编辑/播放时保持文本框和Border的大小一致，使得文本框内容更新时，Border不会和文本框大小不一致
        /// </summary>
        private void AddViewBoxForResize()
        {
            // Only in teaching mode the content is frozen at a fixed size and wrapped in a
            // Viewbox, so resizing the item scales the text rather than reflowing it. Example: if
            // OriginalSize is 0×0 and the box measures 300×120, the box is fixed at 300×120 and
            // that size is saved as OriginalSize for later loads.
            try
            {
                if (!StartupManager.Instance.IsTeaching)
                {
                    return;
                }
                if (_swText.OriginalSize.Width != 0 && _swText.OriginalSize.Height != 0)
                {
                    richTextBox.Width = _swText.OriginalSize.Width;
                    richTextBox.Height = _swText.OriginalSize.Height;
                }
                else
                {
                    richTextBox.Width = richTextBox.ActualWidth;
                    richTextBox.Height = richTextBox.ActualHeight;
                    _swText.OriginalSize = new Size(richTextBox.ActualWidth, richTextBox.ActualHeight);
                }

                // The Border must be detached from its current ContentPresenter before it can
                // become the Viewbox's child, because a WPF element can have only one logical
                // parent.
                var border = this.Content as Border;
                border.Parent?.SetValue(ContentPresenter.ContentProperty, null);

                this.Content = new Viewbox() { Child = border };
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds a two-way binding for the box's vertical content alignment. The binding has no
        /// explicit source, so it resolves ContentVerticalAlignment against the box's DataContext,
        /// and changes made in the box flow back to that object.
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();

            Binding contentVerticalAlignmentBinding = new Binding();
            contentVerticalAlignmentBinding.Path = new PropertyPath("ContentVerticalAlignment");
            contentVerticalAlignmentBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(richTextBox, UcExRichTextBox.ContentVerticalAlignmentProperty, contentVerticalAlignmentBinding);
        }

        //返回文本大小
        public override Size GetDefaultSize()
        {
            // Size in device-independent units used when a new text item is created with no
            // explicit size.
            return new Size(900, 800);
        }
        /// <summary>
        /// Passes the width and height scale factors to the mask and clip geometry so a mask
        /// applied to the item stretches with it.
        /// </summary>
        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);
            UpdateMaskAndClipGeometry(widthScale, heightScale);
        }

        public override UIElement ControlToClip => this.plBorder;

        public Size GetExtentSize()
        {
            return this.richTextBox.GetExtentSize();
        }

        /// <summary>
        /// 加载文本框的文本
        /// </summary>
        /// <param name="text"></param>
        public void LoadTextContent(string text)
        {
            // The document-changed handler is detached while loading, so replacing the content is
            // not recorded as a user edit in history.
            RemoveDocumentChangedHandler();
            this.richTextBox.SetTextContent(text);
            AddDocumentChangedHandler();
        }

        /// <summary>
        /// 加载文本框中xml格式的文档
        /// </summary>
        /// <param name="strXml"></param>
        public void LoadXmlDocument(string strXml)
        {
            RemoveDocumentChangedHandler();
            this.richTextBox.SetXmlDocument(strXml);
            AddDocumentChangedHandler();
        }

        /// <summary>
        /// Recreates each unembedded image in the box from the model list, then applies the
        /// teaching-mode Viewbox. This runs on Loaded, so ActualWidth and ActualHeight are already
        /// measured when AddViewBoxForResize uses them.
        /// </summary>
        private void TextItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (_swText.SwTextUnEmbedImages.Any())
            {
                foreach (var swTextImage in _swText.SwTextUnEmbedImages)
                {
                    richTextBox.AddUnEmbedImage(swTextImage.ImageId, swTextImage.ImageWidth, swTextImage.ImageHeight, swTextImage.StrImagePath, swTextImage.ImageMargin, swTextImage.EmbedType);
                }
            }


            AddViewBoxForResize();
        }

        /// <summary>
        /// When the item is deselected outside brush mode, it leaves edit mode, hides its border
        /// and clears the text selection. When it is selected, or a brush is active, a reusable
        /// brush re-enables editing. In every case the model document is resynced and the
        /// double-click counters are reset, so a click that only changes selection cannot count
        /// toward the next edit-mode entry.
        /// </summary>
        private void TextItem_SelectionChanged(object sender, EventArgs e)
        {
            if (!IsSelected && !isBrushMode)
            {
                this.DisableEdit(false);
                this.plBorder.BorderBrush = Brushes.Transparent;
                this.isInEditMode = false;
                this.richTextBox.ResetSelection();
            }
            else
            {
                if (isFormatBrushModeValid)
                {
                    SetEditMode(true);
                    richTextBox.SetIsEnableEdit(true, true);
                    RefreshStroke();
                }
            }
            // The highlighted border is skipped in playback mode, so a selected item shows no
            // frame while a presentation is playing.
            if (IsSelected && StartupManager.Instance.Mode != AppStartupMode.Playback)
                this.plBorder.BorderBrush = Application.Current.TryFindResource("C1_Brush") as SolidColorBrush;
            RefreshStroke();
            _swText.StrDocument = this.richTextBox.GetDocumentXmlString();
            downCount = 0;
            hasMouseDowned = false;
        }
        private bool isInSelection = false;
        /// <summary>
        /// Selection changes in an unselected item are ignored. The flag set here is what lets
        /// FontBrushAction run on the next mouse release, so a brush is applied only after the user
        /// has actually selected text.
        /// </summary>
        public override void RichTextBox_TextSelectionChanged(object sender, FontFormat font)
        {
            if (!IsSelected)
                return;
            isInSelection = true;
            TextSelectionChangedCallBack?.Invoke(richTextBox.GetTextFontFormat());
        }

        public override void RichTextBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            FontBrushAction();
        }
        /// <summary>
        /// Applies a pending format brush to the current text selection on mouse release. The old
        /// document, size and alignment are captured before any change, and a history entry is
        /// pushed only in brush mode, after the new state is read back.
        /// </summary>
        private void FontBrushAction()
        {
            //仅仅存在选中文字刷时需要在鼠标抬起时记录，选中图片刷已在object的该方法中完成记录
            if (!isInSelection)
                return;

            TextItemDocumentOperaterParam oldParam = new TextItemDocumentOperaterParam();
            oldParam.ID = this.ID;
            oldParam.Type = this.SwElement.SwElementType;
            oldParam.OldDocument = this.GetDocument();
            oldParam.OldWidth = this.ActualWidth;
            oldParam.OldHeight = this.ActualHeight;
            oldParam.OldVerticalContentAlign = _swText.ContentVerticalAlignment;

            RemoveDocumentChangedHandler();
            if (isBrushMode && this.fontFormat != null)
            {
                //brushMode format的各个属性只有在被设置的时候不为空
                if (this.fontFormat.FontSize > 1)
                    richTextBox.FontSizeBrushMode(this.fontFormat.FontSize);
                if (this.fontFormat.FontFamily != null)
                    richTextBox.FontFamilyBrushMode(this.fontFormat.FontFamily);

                if (this.fontFormat.Foreground != null)
                {
                    richTextBox.ForegroundBrushMode(this.fontFormat.Foreground.Color);
                }


                richTextBox.BoldBrushMode(this.fontFormat.IsBold);
                richTextBox.ItalicMode(this.fontFormat.IsItalic);
                richTextBox.UnderLineBrushMode(this.fontFormat.IsUnderLine);
                richTextBox.SetBaselineAlignByBrushMode(this.fontFormat.BaselineAlignment);

                TextSelectionChangedCallBack?.Invoke(richTextBox.GetTextFontFormat());
            }

            if (isBrushMode)
            {
                // A reusable brush keeps isBrushMode true and skips the loop's clearing branch. A
                // single-use brush turns isBrushMode false, and every ITextInputable on the
                // canvas, this item included, drops its brush format and leaves brush mode.
                isBrushMode = isFormatBrushModeValid;
                foreach (var child in this.CurrentCanvas.Children)
                {
                    ITextInputable inputText = child as ITextInputable;
                    if (inputText != null && !isBrushMode)
                    {
                        inputText.SetFormatBrush(null);
                        this.fontFormat = null;
                        inputText.SetIsFormatBrushMode(false);
                    }
                }


                this._swText.StrDocument = GetDocument();
                oldParam.NewDocument = this._swText.StrDocument;
                oldParam.NewWidth = this.ActualWidth;
                oldParam.NewHeight = this.ActualHeight;
                oldParam.NewVerticalContentAlign = _swText.ContentVerticalAlignment;
                if (CheckDocOprParamCanBeSave(oldParam))
                    ServiceRegistry.HistoryHelper.AddHistory(oldParam);
            }

            AddDocumentChangedHandler();
            isInSelection = false;
            richTextBox.MoveCustomCaret();
        }

        /// <summary>
        /// Focus gain enters edit mode and marks the model height as unset (NaN). Focus loss leaves
        /// edit mode and, if the height is still NaN, stores the measured ActualHeight so the model
        /// ends up with a concrete height.
        /// </summary>
        public override void SetLosFocus(bool isFocus)
        {
            base.SetLosFocus(isFocus);

            if (isFocus)
            {
                SetEditMode(true);
                richTextBox.SetFocus();
                richTextBox.SetIsEnableEdit(true, true);

                RefreshStroke(true);
                SwElement.DblHeight = Double.NaN;
            }
            else
            {
                SetEditMode(false);
                richTextBox.SetIsEnableEdit(false, true);
                RefreshStroke();
                if (Double.IsNaN(SwElement.DblHeight))
                {
                    SwElement.DblHeight = this.ActualHeight;
                }
            }
        }
        /// <summary>
        /// Same steps as the focus-gain branch of SetLosFocus, used to put a freshly created item
        /// straight into editing.
        /// </summary>
        public void SetFocusOnCreate()
        {
            SetEditMode(true);
            richTextBox.SetFocus();
            richTextBox.SetIsEnableEdit(true, true);

            RefreshStroke(true);
            SwElement.DblHeight = Double.NaN;
        }

        /// <summary>
        /// Leaves edit mode unless a format brush is active, and pins the model height to the
        /// measured height if editing left it as NaN.
        /// </summary>
        public override void DisableEdit(bool isInMove = false)
        {
            //如果是处于格式刷状态，不进入编辑状态
            if (isBrushMode)
                return;
            SetEditMode(false);
            richTextBox.SetIsEnableEdit(false, true);
            RefreshStroke();
            if (Double.IsNaN(SwElement.DblHeight))
            {
                SwElement.DblHeight = this.ActualHeight;
            }
        }

        /// <summary>
        /// 课上便签的边框显示和隐藏
        /// </summary>
        /// <param name="isShowThickness"></param>
        public void ShowThicknessOnTeachingRotate(bool isShowThickness)
        {
            // Shows or hides the border; the color comes from the C1_Brush resource, and if that
            // resource is missing or is not a SolidColorBrush, the cast yields null and no brush
            // is set.
            var stroketColor = Application.Current.TryFindResource("C1_Brush") as SolidColorBrush;
            plBorder.BorderBrush = isShowThickness ? stroketColor : Brushes.Transparent;
        }

        /// <summary>
        /// Double-click enters edit mode in design use, but does nothing for locked items or in
        /// teaching mode. The height is reset to NaN only when the item was not already editing, so
        /// a double-click inside active editing keeps the stored height.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            if (SwElement.IsLock)
                return;

            if (StartupManager.Instance.IsTeaching)
                return;

            ServiceRegistry.DesignerCanvas.SelectionService.SelectItem(this);
            if (!EditMode)
            {
                SwElement.DblHeight = Double.NaN;
            }
            SetEditMode(true);
            richTextBox.SetIsEnableEdit(true, true);
            RefreshStroke(true);
        }

        /// <summary>
        /// Counts left presses since the last reset; a release enters edit mode only when it is
        /// above 1, which turns a second click on the item into an edit request.
        /// </summary>
        private int downCount = 0;
        private bool hasMouseDowned = false;
        /// <summary>
        /// Screen position of the last left press, used to tell a click from a drag.
        /// </summary>
        private Point originalPosition;

        /// <summary>
        /// Presses are counted only when not in brush mode. The position is converted to screen
        /// coordinates, so the drag test in OnPreviewMouseMove still works if the item moves under
        /// the pointer.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (isInEditMode)
                return;

            downCount++;
            hasMouseDowned = true;

            var position = Mouse.GetPosition(e.Source as FrameworkElement);
            this.originalPosition = (e.Source as FrameworkElement).PointToScreen(position);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);

            // A drag of more than 5 pixels on either axis while the button is held resets the
            // count to 1, so dragging the item never triggers edit mode. Example: a press at
            // (100,100) and a move to (103,104) keeps the count; a move to (107,100) gives an X
            // delta of 7 and resets it.
            var position = Mouse.GetPosition(e.Source as FrameworkElement);
            var screenPosition = (e.Source as FrameworkElement).PointToScreen(position);
            if (hasMouseDowned && e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(screenPosition.X - originalPosition.X) > 5 || Math.Abs(screenPosition.Y - originalPosition.Y) > 5)
                {
                    downCount = 1;
                }
            }

        }

        /// <summary>
        /// Enters edit mode on the second non-drag click, only in design mode and only for unlocked
        /// items. It then resets the click state, marks the height unset, and deselects every other
        /// DesignerItem in the current selection, so typing targets only this item.
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);

            if (isInEditMode || SwElement.IsLock)
                return;

            if (downCount <= 1 || StartupManager.Instance.Mode != AppStartupMode.Design)
                return;

            SetEditMode(true);
            richTextBox.SetFocus();
            richTextBox.SetIsEnableEdit(true, true);
            RefreshStroke(true);
            isInEditMode = false;
            downCount = 0;
            hasMouseDowned = false;
            SwElement.DblHeight = Double.NaN;
            var item = CurrentCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().ToList();
            if (item.Count > 0)
                item.ForEach(p =>
                {
                    if (p != this)
                    {
                        p.IsSelected = false;
                    }
                });
        }

        /// <summary>
        /// The base clone copies the model element; the copy's rich text box is then filled from
        /// that element's StrDocument, with the change handler detached so the load is not recorded
        /// as an edit on the new item.
        /// </summary>
        public override DesignerItem Clone()
        {
            var newTextItem = (TextItem)base.Clone();
            newTextItem.RemoveDocumentChangedHandler();
            var newElement = newTextItem.SwElement as SWText;
            newTextItem.LoadXmlDocument(newElement.StrDocument);
            newTextItem.AddDocumentChangedHandler();
            return newTextItem;
        }

        /// <summary>
        /// Reloads the document and the mask/clip data from the model after the base assignment
        /// runs, detaching the change handler so the reload adds no history.
        /// </summary>
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            this.RemoveDocumentChangedHandler();

            this.LoadXmlDocument(_swText.StrDocument);
            SetIsMaskedAndClipData(_swText.IsMasked, _swText.MaskClipGeometryData);

            this.AddDocumentChangedHandler();
        }

        /// <summary>
        /// Runs a formatting action and records it as one undoable step. The change handler is
        /// detached during the action so the edit is not reported through it as well. If the
        /// document string, the width and height (compared with a 0.001 tolerance argument) and the
        /// vertical alignment all come out unchanged, nothing is stored or recorded.
        /// </summary>
        private void SetDocument(Action action)
        {
            RemoveDocumentChangedHandler();
            var oldDocument = richTextBox.GetDocumentXmlString();
            var oldwidth = this.ActualWidth;
            var oldHeight = this.ActualHeight;
            var oldVerticalContentAlign = richTextBox.ContentVerticalAlignment;
            action();
            var newDocument = richTextBox.GetDocumentXmlString();
            var newWidth = this.ActualWidth;
            var newHeight = this.ActualHeight;
            AddDocumentChangedHandler();
            if (oldDocument == newDocument && oldwidth.Equal(newWidth, 0.001) && oldHeight.Equal(newHeight, 0.001) && oldVerticalContentAlign == richTextBox.ContentVerticalAlignment)
                return;
            _swText.StrDocument = newDocument;

            var oprParam = new TextItemDocumentOperaterParam
            {
                ID = this.SwElement.ID,
                Type = this.SwElement.SwElementType,
                OldDocument = oldDocument,
                OldWidth = oldwidth,
                OldHeight = oldHeight,
                OldVerticalContentAlign = oldVerticalContentAlign,
                NewDocument = newDocument,
                NewWidth = newWidth,
                NewHeight = newHeight,
                NewVerticalContentAlign = richTextBox.ContentVerticalAlignment,
            };
            // Formatting changes go through the designer view model's text history entry point,
            // while brush and typing changes elsewhere use HistoryHelper directly.
            if (CheckDocOprParamCanBeSave(oprParam))
                ServiceRegistry.DesignerVM.AddTextOprHistoryParam(oprParam);
        }

        /// <summary>
        /// Handles a content change reported with its before and after strings, and returns early
        /// when they are equal. The old size is read before UpdateLayout and the new size after it,
        /// because the forced layout pass is what makes ActualWidth and ActualHeight reflect the
        /// new document.
        /// </summary>
        public override void OnDocumentChanged(string oldDocument, string newDocument)
        {
            if (oldDocument == newDocument)
                return;
            _swText.StrDocument = newDocument;
            var oprParam = new TextItemDocumentOperaterParam
            {
                ID = this.SwElement.ID,
                Type = this.SwElement.SwElementType,
                OldDocument = oldDocument,
                OldWidth = this.ActualWidth,
                OldHeight = this.ActualHeight,
                OldVerticalContentAlign = richTextBox.ContentVerticalAlignment,
                NewDocument = newDocument,
                NewVerticalContentAlign = richTextBox.ContentVerticalAlignment
            };
            this.UpdateLayout();
            oprParam.NewWidth = this.ActualWidth;
            oprParam.NewHeight = this.ActualHeight;
            if (CheckDocOprParamCanBeSave(oprParam))//这里本不应该添加历史记录，考虑到某些情况尤其是涉及到数学公式的情况，需要添加同步一下数据
                ServiceRegistry.HistoryHelper.AddHistory(oprParam);
            RefreshStroke();
        }
        #region ITextInputable接口
        /// <summary>
        /// Each setter below wraps one rich text box call in SetDocument, so it applies to the
        /// current selection and yields at most one history entry.
        /// </summary>
        public override void SetFontFamily(String fontFamily)//设置字体
        {
            this.SetDocument(() => richTextBox.SetSelectionFontFamily(new FontFamily(fontFamily)));
        }

        public override void SetFontSize(Double fontSize)//设置字号
        {
            this.SetDocument(() => richTextBox.SetSelectionFontSize(fontSize));
        }

        public override void SetForeground(Color foreground)//设置字体颜色
        {
            this.SetDocument(() => richTextBox.SetSelectionForeground(foreground));
        }

        public override void SetTextAlignment(TextAlignment textlAlignment)//设置段落对齐方式
        {
            this.SetDocument(() => richTextBox.SetTextAlignment(textlAlignment));
        }

        public override void SetTextBold(Boolean isBold)//设置文本加粗显示
        {
            this.SetDocument(() => richTextBox.SetSelectionBold(isBold));
        }

        public override void SetTextItalic(Boolean isItalic)//设置文字斜体
        {
            this.SetDocument(() => richTextBox.SetSelectionItalic(isItalic));
        }

        public override void SetTextUnderLine(Boolean isUnderLine)//设置下划线
        {
            this.SetDocument(() => richTextBox.SetSelectionUnderLine(isUnderLine));
        }

        /// <summary>
        /// Arming a brush makes the item editable and clears its selection, so the next text the
        /// user selects receives the brush. Disarming leaves a selected item as it is; otherwise
        /// the item leaves edit mode and forgets the stored brush format.
        /// </summary>
        public override void SetIsFormatBrushMode(Boolean isBrushMode)
        {
            this.isBrushMode = isBrushMode;
            // Any call here resets reuse to false; a reusable brush must be requested afterwards
            // through SetIsFormatBrushModeValid.
            this.isFormatBrushModeValid = false;
            if (isBrushMode)
            {
                SetEditMode(true);
                richTextBox.SetIsEnableEdit(true, true);
                this.isInEditMode = true;
                this.richTextBox.ResetSelection();
            }
            else
            {
                //如果处于选中状态则不改变状态
                if (IsSelected)
                    return;
                SetEditMode(false);
                this.fontFormat = null;
                richTextBox.SetIsEnableEdit(false, true);
            }
        }

        /// <summary>
        /// A valid (reusable) brush also turns brush mode on and prepares the item for editing.
        /// Invalidating it leaves a selected item untouched; otherwise it turns brush mode off and
        /// leaves edit mode.
        /// </summary>
        public override void SetIsFormatBrushModeValid(bool isFormatBrushModeValid)
        {
            this.isFormatBrushModeValid = isFormatBrushModeValid;
            if (isFormatBrushModeValid)//格式刷有效
            {
                this.isBrushMode = true;
                SetEditMode(true);
                richTextBox.SetIsEnableEdit(true, true);
                this.isInEditMode = true;
                this.richTextBox.ResetSelection();
            }
            else
            {
                //如果处于选中状态则不改变状态
                if (IsSelected)
                    return;

                this.isBrushMode = false;
                SetEditMode(false);
                richTextBox.SetIsEnableEdit(false, true);
                RefreshStroke();
            }
        }

        /// <summary>
        /// Restores the default font size, color and family, left alignment and top vertical
        /// alignment in one undoable step. The layout update comes before the caret move so the
        /// caret is placed against the reflowed text.
        /// </summary>
        public override void ClearAllFormat()
        {
            this.SetDocument(() =>
            {
                var df = ServiceRegistry.Get<DesignerItemDefaltFontFormart>();
                richTextBox.ClearAllFormat(df.GetDefaultFontSize(), df.DefaultForeground, df.GetDefaultFontFaily());
                richTextBox.SetTextAlignment(TextAlignment.Left);
                richTextBox.ContentVerticalAlignment = VerticalAlignment.Top;
                richTextBox.UpdateLayout();
                richTextBox.MoveCustomCaret();
                _swText.StrDocument = richTextBox.GetDocumentXmlString();
            });
        }

        public override void SetSuperOrSubscript(bool isSuperScript)
        {
            this.SetDocument(() => richTextBox.SetSuperOrSubscript(isSuperScript));

        }

        public override void RestoreSuperOrSubScript()
        {

            this.SetDocument(() => richTextBox.ResetSubSupScript());
        }

        public override void SetMarkerStyle(TextMarkerStyle markerStyle)
        {
            this.SetDocument(() => richTextBox.SetSelectionMarkerStyle(markerStyle));
        }

        public override void SetArtStyle(SWArtStyle artStyle)
        {
            this.SetDocument(() => richTextBox.SetSelectionArtStyle(artStyle));
        }

        public override void SetLineSpace(Double times)
        {
            this.SetDocument(() => richTextBox.SetLineSpace(times));
        }
        #endregion


        /// <summary>
        /// Whether the empty-content stroke and tip may appear; RefreshStroke shows the tip only
        /// while this is true.
        /// </summary>
        public bool IsShowStroke
        {
            get { return (bool)GetValue(IsShowStrokeProperty); }
            set { SetValue(IsShowStrokeProperty, value); }
        }


        // Using a DependencyProperty as the backing store for IsShowStroke.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsShowStrokeProperty =
            DependencyProperty.Register(nameof(IsShowStroke), typeof(bool), typeof(TextItem), new PropertyMetadata(false, OnShowStrokeChanged));

        public string Tips
        {
            get { return (string)GetValue(TipsProperty); }
            set { SetValue(TipsProperty, value); }
        }
        // Using a DependencyProperty as the backing store for Tips.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TipsProperty =
            DependencyProperty.Register(nameof(Tips), typeof(string), typeof(TextItem), new PropertyMetadata(string.Empty));

        public double TipFontSize
        {
            get { return (double)GetValue(TipFontSizeProperty); }
            set { SetValue(TipFontSizeProperty, value); }
        }
        // Using a DependencyProperty as the backing store for TipFontSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TipFontSizeProperty =
            DependencyProperty.Register(nameof(TipFontSize), typeof(double), typeof(TextItem), new PropertyMetadata(0.0));

        /// <summary>
        /// On any change of IsShowStroke, true or false, copies Tips and TipFontSize into the tip
        /// text block and makes both the tip and the stroke rectangle visible.
        /// </summary>
        private static void OnShowStrokeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as TextItem;
            if (item == null)
                return;
            item.TipTextblock.Text = item.Tips;
            item.TipTextblock.FontSize = item.TipFontSize;
            item.TipTextblock.Visibility = Visibility.Visible;
            item.StrokeRect.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The dashed stroke shows only for an empty, unselected item; the tip follows the same
        /// rule but is updated only while IsShowStroke is true, otherwise its last visibility is
        /// left as is.
        /// </summary>
        private void RefreshStroke(bool inEditMode = false)
        {
            var isNull = IsDocumentNull(_swText.StrDocument);
            bool isShowStroke = isNull && !IsSelected;
            StrokeRect.Visibility = (isShowStroke)
                ? Visibility.Visible
                : Visibility.Hidden;
            if (!IsShowStroke)
                return;
            TipTextblock.Visibility = (isNull && !IsSelected) ? Visibility.Visible : Visibility.Collapsed;
        }

        public void ShowBorder()
        {
            SolidColorBrush borderBrush = Application.Current.TryFindResource("C1_Brush") as SolidColorBrush;
            plBorder.BorderBrush = borderBrush;
        }

        #region 更新标记状态
        /// <summary>
        /// Treats a null or empty string as empty, and any document containing an image tag as
        /// non-empty without parsing. Otherwise it parses the XML and reports empty when the root
        /// has no child or its first child's text is empty. Example: a root whose first child holds
        /// only empty runs has empty InnerText and counts as empty. Malformed XML makes
        /// XmlDocument.Load throw.
        /// </summary>
        private bool IsDocumentNull(string xmlDocument)
        {
            if (string.IsNullOrEmpty(xmlDocument))
            {
                return true;
            }
            else if (xmlDocument.Contains("<Image "))
            {
                return false;
            }
            else
            {
                XmlReader xrContent = XmlReader.Create(new StringReader(xmlDocument));
                XmlDocument xd = new XmlDocument();
                xd.Load(xrContent);
                if (xd.FirstChild == null || xd.FirstChild.FirstChild == null) return true;
                return string.IsNullOrEmpty(xd.FirstChild.ChildNodes[0].InnerText);
            }
        }


        /// <summary>
        /// 当是否可移动发生改变时
        /// </summary>
        public override void IsLockChanged()
        {
            base.IsLockChanged();
            if (IsLock)
            {
                SetLosFocus(false);
            }
        }

        //图片内置于文本框中
        private void RichTextBox_OnInsertImageEvent()
        {
            #region 选图片
            OpenFileDialog ofDialog = new OpenFileDialog();
            ofDialog.Title = "选择图片";
            if (ofDialog.ShowDialog() != true)
                return;

            #endregion
            String path = CopyFile(ofDialog.FileName);

            var imgType =
                GlobalVariables.SWFileSuffix.CheckIfIsSupportImport(IOHelper.Instance.GetExtension(path));
            if (imgType == SWFileType.NULL)
            {

                ShowMessageBox.Show("文件格式不支持");
                return;
            }

            var oldDocument = richTextBox.GetDocumentXmlString();
            richTextBox.InsertImage(path);
            var newDocument = richTextBox.GetDocumentXmlString();
            this.OnDocumentChanged(oldDocument, newDocument);
        }

        /// <summary>
        /// Stores the copy under a new GUID file name that keeps the source extension, so repeated
        /// imports of the same file never overwrite each other.
        /// </summary>
        private String CopyFile(String path)
        {
            var extension = IOHelper.Instance.GetExtension(path);
            var destinationfolderPath = GlobalVariables.SWAppPath.GetDocumentImportedFolder(ServiceRegistry.SwDocument.StrFolderName);
            var destinationPath = IOHelper.Instance.CombinePath(destinationfolderPath, Guid.NewGuid() + extension);

            IOHelper.Instance.CopyFile(path, destinationPath);

            return destinationPath;
        }

        /// <summary>
        /// Removes the image from the model list first and then from the box; an unknown id changes
        /// nothing in either. No history entry is added here.
        /// </summary>
        public void RemoveImage(Guid imgGuid)
        {
            var image = _swText.SwTextUnEmbedImages.FirstOrDefault(a => a.ImageId == imgGuid);
            if (image == null)
                return;
            _swText.SwTextUnEmbedImages.Remove(image);
            richTextBox.RemoveImage(imgGuid);
        }

        /// <summary>
        /// Adds the record to the model and the image to the box with identical values, keeping the
        /// two lists in step. No history entry is added here.
        /// </summary>
        public void AddUnEmbedImage(Guid imgGuid, double imgWidth, double imgHeight, string imgPath, Thickness imgMargin, TextItemImageType imgType)
        {
            var swTextImage = new SWTextImage();
            swTextImage.ImageId = imgGuid;
            swTextImage.ImageWidth = imgWidth;
            swTextImage.ImageHeight = imgHeight;
            swTextImage.ImageMargin = imgMargin;
            swTextImage.StrImagePath = imgPath;
            swTextImage.EmbedType = imgType;
            _swText.SwTextUnEmbedImages.Add(swTextImage);
            richTextBox.AddUnEmbedImage(imgGuid, imgWidth, imgHeight, imgPath, imgMargin, imgType);
        }

        /// <summary>
        /// Captures the document and model size before an embed-type conversion; the matching end
        /// event completes this entry.
        /// </summary>
        private void RichTextBox_OnImageEmbedTypeConvertBeginEvent(UcExRichTextBox obj)
        {
            _embedTypeToOtherTypeOprParam = new TextImageEmbedTypeToOtherTypeOprParam();
            _embedTypeToOtherTypeOprParam.ID = this.SwElement.ID;
            _embedTypeToOtherTypeOprParam.Type = SWElementType.Text;
            _embedTypeToOtherTypeOprParam.OldDocument = this.richTextBox.GetDocumentXmlString();
            _embedTypeToOtherTypeOprParam.OldItemWidth = _swText.DblWidth;
            _embedTypeToOtherTypeOprParam.OldItemHeight = _swText.DblHeight;
        }

        /// <summary>
        /// Completes a conversion started by the begin event. A non-Embed target type adds a model
        /// record for the image, because it now lives outside the text flow; converting back to
        /// Embed removes that record. The old document is taken from the event data, replacing the
        /// one captured at begin, and the pending entry is cleared after it is pushed.
        /// </summary>
        private void RichTextBox_OnImageEmbedTypeConvertEndEvent(UcExRichTextBox arg1, TextImageEmbedTypeConvertData data)
        {
            if (_embedTypeToOtherTypeOprParam == null)
                return;

            if (data.NewImageType != TextItemImageType.Embed)
            {
                var image = new SWTextImage();
                image.ImageId = data.ImageId;
                image.ImageWidth = data.ImageWidth;
                image.ImageHeight = data.ImageHeight;
                image.ImageMargin = data.ImageMargin;
                image.StrImagePath = data.ImagePath;
                image.EmbedType = data.NewImageType;
                _swText.SwTextUnEmbedImages.Add(image);
            }
            else
            {
                var originalImage = _swText.SwTextUnEmbedImages.FirstOrDefault(a => a.ImageId == data.ImageId);
                if (originalImage != null)
                {
                    _swText.SwTextUnEmbedImages.Remove(originalImage);
                }
            }

            _embedTypeToOtherTypeOprParam.OldDocument = data.OldDocument;
            _embedTypeToOtherTypeOprParam.NewDocument = data.NewDocument;
            _embedTypeToOtherTypeOprParam.ImageId = data.ImageId;
            _embedTypeToOtherTypeOprParam.ImageMargin = data.ImageMargin;
            _embedTypeToOtherTypeOprParam.OldImageType = data.OldImageType;
            _embedTypeToOtherTypeOprParam.NewImageType = data.NewImageType;
            _embedTypeToOtherTypeOprParam.ImagePath = data.ImagePath;
            _embedTypeToOtherTypeOprParam.ImageWidth = data.ImageWidth;
            _embedTypeToOtherTypeOprParam.ImageHeight = data.ImageHeight;
            _embedTypeToOtherTypeOprParam.NewItemWidth = _swText.DblWidth;
            _embedTypeToOtherTypeOprParam.NewItemHeight = _swText.DblHeight;

            ServiceRegistry.HistoryHelper.AddHistory(_embedTypeToOtherTypeOprParam);
            _embedTypeToOtherTypeOprParam = null;
        }


        /// <summary>
        /// Changes an unembedded image's layout type in the model and the box without recording
        /// history; unknown ids are ignored.
        /// </summary>
        public void ChangeUnEmbedImageLayoutType(Guid imgGuid, TextItemImageType imageType)
        {
            var image = _swText.SwTextUnEmbedImages.FirstOrDefault(a => a.ImageId == imgGuid);
            if (image == null)
                return;
            image.EmbedType = imageType;
            richTextBox.ChangeUnEmbedImageType(imgGuid, imageType);
        }

        /// <summary>
        /// Updates the model's type for an image the box has already converted and records history.
        /// The old type is inferred: a new type of LeftRight records Inline as the old one, and any
        /// other new type records LeftRight.
        /// </summary>
        private void RichTextBox_OnUnEmbedImageTypeConvertEvent(UcExRichTextBox arg1, Guid imgId, TextItemImageType imgType)
        {
            var image = _swText.SwTextUnEmbedImages.FirstOrDefault(a => a.ImageId == imgId);
            if (image == null)
                return;
            image.EmbedType = imgType;

            TextImageUnEmbedTypeConvertOprParam param = new TextImageUnEmbedTypeConvertOprParam()
            {
                ID = _swText.ID,
                ImageId = imgId,
                Type = SWElementType.Text,
                OldImageType = imgType == TextItemImageType.LeftRight ? TextItemImageType.Inline : TextItemImageType.LeftRight,
                NewImageType = imgType,
            };
            ServiceRegistry.HistoryHelper.AddHistory(param);
        }

        /// <summary>
        /// Finishes a delete started by the begin event. The model record is removed and the entry
        /// gets the image data and the item size after deletion; with no pending entry or no
        /// matching record, nothing is recorded.
        /// </summary>
        private void RichTextBox_OnUnEmbedImageDeleteEndEvent(UcExRichTextBox arg1, TextUnEmbedImageData imgData)
        {
            if (_unEmbedImageDeleteOprParam == null)
                return;
            var image = _swText.SwTextUnEmbedImages.FirstOrDefault(a => a.ImageId == imgData.ImageId);
            if (image == null)
                return;
            _swText.SwTextUnEmbedImages.Remove(image);

            _unEmbedImageDeleteOprParam.ImageId = imgData.ImageId;
            _unEmbedImageDeleteOprParam.ImageMargin = imgData.ImageMargin;
            _unEmbedImageDeleteOprParam.ImagePath = imgData.ImagePath;
            _unEmbedImageDeleteOprParam.ImageType = imgData.ImageType;
            _unEmbedImageDeleteOprParam.ImageWidth = imgData.ImageWidth;
            _unEmbedImageDeleteOprParam.ImageHeight = imgData.ImageHeight;
            _unEmbedImageDeleteOprParam.NewItemWidth = _swText.DblWidth;
            _unEmbedImageDeleteOprParam.NewItemHeight = _swText.DblHeight;

            ServiceRegistry.HistoryHelper.AddHistory(_unEmbedImageDeleteOprParam);
            _unEmbedImageDeleteOprParam = null;
        }

        private void RichTextBox_OnUnEmbedImageDeleteBeginEvent(UcExRichTextBox obj)
        {
            _unEmbedImageDeleteOprParam = new TextUnEmbedImageDeleteOprParam()
            {
                ID = _swText.ID,
                Type = SWElementType.Text,
                OldItemWidth = _swText.DblWidth,
                OldItemHeight = _swText.DblHeight,
            };
        }

        /// <summary>
        /// Copies the new size and margin into the model record and the box without recording
        /// history; unknown ids are ignored.
        /// </summary>
        public void SetUnEmbedImageSizeAndLocation(Guid imgGuid, double width, double height, Thickness margin)
        {
            var image = _swText.SwTextUnEmbedImages.FirstOrDefault(a => a.ImageId == imgGuid);
            if (image == null)
                return;
            image.ImageWidth = width;
            image.ImageHeight = height;
            image.ImageMargin = margin;
            richTextBox.SetUnEmbedImageSizeAndLocation(imgGuid, width, height, margin);

        }

        /// <summary>
        /// Captures the image's and the item's size before a move or resize. A NaN model height,
        /// which is the case while editing, falls back to the measured height so undo has a
        /// concrete value.
        /// </summary>
        private void RichTextBox_OnUnEmbedImageBeginMoveResizeEvent(UcExRichTextBox ucImage, TextUnEmbedImageData imgData)
        {
            _unEmbedImageMoveResizeOprParam = new TextUnEmbedImageMoveResizeOprParam()
            {
                ID = _swText.ID,
                Type = SWElementType.Text,
                OldItemWidth = _swText.DblWidth,
                OldItemHeight = double.IsNaN(_swText.DblHeight) ? this.ActualHeight : _swText.DblHeight,
                ImageId = imgData.ImageId,
                OldImageWidth = imgData.ImageWidth,
                OldImageHeight = imgData.ImageHeight,
                OldImageMargin = imgData.ImageMargin,
            };
        }

        /// <summary>
        /// Records a move/resize only if the check below finds a real change and the image is in
        /// the model list. The new geometry is written to the model, and the new item height uses
        /// the same NaN fallback as the begin event.
        /// </summary>
        private void RichTextBox_OnUnEmbedImageEndMoveResizeEvent(UcExRichTextBox ucImage, TextUnEmbedImageData imgData)
        {
            if (_unEmbedImageMoveResizeOprParam == null)
                return;
            if (!CheckUnEmbedImageMoveResizeAffect(imgData))
                return;
            var image = _swText.SwTextUnEmbedImages.FirstOrDefault(a => a.ImageId == imgData.ImageId);
            if (image == null)
                return;
            image.ImageWidth = imgData.ImageWidth;
            image.ImageHeight = imgData.ImageHeight;
            image.ImageMargin = imgData.ImageMargin;
            var param = _unEmbedImageMoveResizeOprParam;
            param.NewItemWidth = _swText.DblWidth;
            param.NewItemHeight = double.IsNaN(_swText.DblHeight) ? this.ActualHeight : _swText.DblHeight;
            param.NewImageWidth = imgData.ImageWidth;
            param.NewImageHeight = imgData.ImageHeight;
            param.NewImageMargin = imgData.ImageMargin;

            ServiceRegistry.HistoryHelper.AddHistory(param);
            _unEmbedImageMoveResizeOprParam = null;
        }

        /// <summary>
        /// Counts a change when width or height moved by more than the tolerance argument of 1, or
        /// the margin differs at all. Example: an old width of 200 and a new width of 200.6, with
        /// equal height and margin, is not recorded.
        /// </summary>
        private bool CheckUnEmbedImageMoveResizeAffect(TextUnEmbedImageData imgData)
        {
            var param = _unEmbedImageMoveResizeOprParam;
            if (param == null)
                return false;

            return !param.OldImageWidth.Equal(imgData.ImageWidth, 1) ||
                   !param.OldImageHeight.Equal(imgData.ImageHeight, 1) ||
                   param.OldImageMargin != imgData.ImageMargin;
        }

        #endregion
    }
}
