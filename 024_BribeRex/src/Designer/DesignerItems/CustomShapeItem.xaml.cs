/*
 * Pairs a vector shape (CustomShape) with a rich text box (txtContent) on the designer canvas, and
 * mirrors the text box's XML document into _swCustomShape.SwText.StrDocument. A double-click
 * enters edit mode: the shape is hidden and DblHeight becomes NaN. Losing focus or selection
 * leaves edit mode and sets the height to the larger of the saved height and the rendered height.
 * Formatting setters run through SetDocument. It detaches the document-changed handler, applies
 * the change and records one history entry only if the document, size or vertical alignment
 * changed. Format-brush flags keep the item editable across focus and selection loss, and
 * FontBrushAction applies a copied FontFormat on mouse up.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using TalmeRen.Entity.Elements.Shape;
using System.Windows.Data;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;
using TalmeRen.Interface.Text;
using TalmeRen.Entity.Font;
using TalmeRen.ExRichTextBox.UserControls;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using BribeRex.HistoryCenter.OperaterParameter;
namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// Interaction logic for CustomShapeItem.xaml
    /// </summary>
    public partial class CustomShapeItem : RichTextItem, ITextInputable
    {
        /// <summary>
        /// Set by RichTextBox_TextSelectionChanged only while the item is selected; FontBrushAction
        /// does nothing unless it is true and clears it at the end, so a brush is applied once per
        /// selection gesture.
        /// </summary>
        bool isInSelection;
        /// <summary>
        /// Height saved before edit mode sets DblHeight to NaN; on leaving edit the larger of this
        /// and ActualHeight wins, so text can enlarge the shape but not shrink it. Example: saved
        /// 100, text renders 130, result 130; renders 80, result stays 100.
        /// </summary>
        double originalHeightBeforeEdit;
        /// <summary>
        /// Same object as SwElement, kept with its concrete type for access to SwText and the shape
        /// properties.
        /// </summary>
        SWCustomShape _swCustomShape;
        /// <summary>
        /// While true, LostFocus, deselection and DisableEdit do not leave edit mode, so text stays
        /// selectable for the brush.
        /// </summary>
        bool isBrushMode;
        /// <summary>
        /// When true the brush survives a single application: FontBrushAction resets isBrushMode to
        /// this value, and selection changes switch edit mode back on.
        /// </summary>
        bool isFormatBrushModeValid;
        public CustomShapeItem(SWCustomShape swCustomShape)
        {
            // The control tree must exist before SetBinding and the font calls below touch
            // CustomShape and txtContent.
            InitializeComponent();
            SwElement = swCustomShape;
            _swCustomShape = swCustomShape;
            SetBinding();
            // The default font family is always applied to the selection, but the default size
            // only when no document string is stored, so saved sizes are not overridden.
            txtContent.SetSelectionFontFamily(ServiceRegistry.Get<DesignerItemDefaltFontFormart>().GetDefaultFontFaily());
            if (string.IsNullOrEmpty(swCustomShape.SwText.StrDocument))
            {
                txtContent.SetSelectionFontSize(ServiceRegistry.Get<DesignerItemDefaltFontFormart>().GetDefaultFontSize());
            }
            SelectionChanged += ShapeItem_SelectionChanged;
            txtContent.LostFocus += TxtContent_LostFocus;
            // Only has an effect in teaching mode.
            InitTeachModeRoomViewBox();
            if (SwElement.IsLock)
            {
                // A locked element starts out of edit mode; the lost-focus path is run directly
                // with null arguments, which it does not read.
                TxtContent_LostFocus(null, null);
                txtContent.ResetSelection();
            }

            //FontBrushAction作为RichTextItem的公共方法，Masktextbox等其他文本内容编辑区域也需要进行复制图章操作，所以传递一个List<UcExRichTextBox>进去
            List<UcExRichTextBox> copyrtbList = new List<UcExRichTextBox>();
            // The base brush logic works on a list; this item contributes only its single text
            // box.
            copyrtbList.Add(txtContent);
            SetRichTextBox(copyrtbList);
        }

        /// <summary>
        /// In teaching mode, fixes plTextRoot to the element's size and detaches it from its
        /// ContentPresenter, since a visual can have only one parent. It then replaces the second
        /// child of grid with a Viewbox wrapping it, so the text scales with the item instead of
        /// reflowing.
        /// </summary>
        private void InitTeachModeRoomViewBox()
        {
            if (!StartupManager.Instance.IsTeaching)
            {
                return;
            }
            plTextRoot.Height = SwElement.DblHeight;
            plTextRoot.Width = SwElement.DblWidth;
            plTextRoot.Parent?.SetValue(ContentPresenter.ContentProperty, null);
            grid.Children.RemoveAt(1);
            grid.Children.Add(new Viewbox { Child = plTextRoot });
        }

        /// <summary>
        /// Entering edit mode is allowed only in designer mode and for unlocked elements; the item
        /// is selected first so the selection handler sees IsSelected as true.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            if (StartupManager.Instance.Mode != AppStartupMode.DESIGNER || SwElement.IsLock)
            {
                return;
            }
            ServiceRegistry.DesignerCanvas.SelectionService.SelectItem(this);
            SetEditMode(true);
            txtContent.SetIsEnableEdit(true, true);
            // Selecting all existing text lets the first keystroke or format command act on the
            // whole content.
            if (!string.IsNullOrEmpty(txtContent.StrTextContent))
            {
                txtContent.SelectAll();
            }
            // NaN from an earlier edit fails the > 0 test, so an already-saved height is kept. The
            // saved value also becomes MinHeight, so the item can grow while typing but not shrink
            // below its original height.
            if (SwElement.DblHeight > 0)
            {
                originalHeightBeforeEdit = SwElement.DblHeight;
                MinHeight = originalHeightBeforeEdit;
            }
            // NaN lets the height follow the text while editing; DisableEdit or deselection writes
            // a real height back.
            SwElement.DblHeight = double.NaN;
            CustomShape.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Skipped during brush mode or while the text box reports IsEditing; otherwise it turns
        /// editing off and runs DisableEdit to restore the height and show the shape.
        /// </summary>
        void TxtContent_LostFocus(object sender, RoutedEventArgs e)
        {
            if (isBrushMode || txtContent.IsEditing)
            {
                return;
            }
            SetEditMode(false);
            txtContent.SetIsEnableEdit(false, false);
            DisableEdit(false);
        }

        /// <summary>
        /// On deselection outside brush mode, leaves edit mode, clears the text selection, restores
        /// the height (see originalHeightBeforeEdit), shows the shape and saves the document. In
        /// other cases it keeps or re-enables editing and reports the current font format to the
        /// toolbar callback.
        /// </summary>
        void ShapeItem_SelectionChanged(object sender, EventArgs e)
        {
            if (!IsSelected && !isBrushMode)
            {
                SetEditMode(false);
                txtContent.SetIsEnableEdit(false, true);
                txtContent.ResetSelection();
                if (SwElement.DblHeight > 0)
                {
                    originalHeightBeforeEdit = SwElement.DblHeight;
                }
                // Example: saved 120, ActualHeight 90, so DblHeight becomes 120.
                SwElement.DblHeight = originalHeightBeforeEdit > ActualHeight ? originalHeightBeforeEdit : ActualHeight;
                CustomShape.Visibility = Visibility.Visible;
                _swCustomShape.SwText.StrDocument = txtContent.GetDocumentXmlString();
                return;
            }
            // A persistent brush re-enters edit mode on every selection change so the next drag
            // can be formatted.
            if (isFormatBrushModeValid)
            {
                SetEditMode(true);
                txtContent.SetIsEnableEdit(true, true);
            }
            _swCustomShape.SwText.StrDocument = txtContent.GetDocumentXmlString();
            if (IsSelected)
            {
                TextSelectionChangedCallBack?.Invoke(txtContent.GetTextFontFormat());
            }
            else
            {
                CustomShape.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Ignored when the item is not selected; otherwise it marks a pending selection for
        /// FontBrushAction and pushes the selection's format to the callback.
        /// </summary>
        public override void RichTextBox_TextSelectionChanged(object sender, FontFormat font)
        {
            if (!IsSelected)
            {
                return;
            }
            isInSelection = true;
            TextSelectionChangedCallBack?.Invoke(txtContent.GetTextFontFormat());
        }
        public override void RichTextBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            FontBrushAction();
        }
        /// <summary>
        /// Captures the old document, size and alignment, then detaches the document-changed
        /// handler so the brush's individual edits create no entries through OnDocumentChanged. In
        /// brush mode it applies each FontFormat property to the selection and records one combined
        /// history entry. Finally it reattaches the handler and clears isInSelection.
        /// </summary>
        void FontBrushAction()
        {
            if (!isInSelection)
            {
                return;
            }
            TextItemDocumentOperaterParam param = new TextItemDocumentOperaterParam();
            param.ID = ID;
            param.Type = SwElement.SwElementType;
            param.OldDocument = this.GetDocument();
            param.OldWidth = ActualWidth;
            param.OldHeight = ActualHeight;
            param.OldVerticalContentAlign = txtContent.ContentVerticalAlignment;
            this.RemoveDocumentChangedHandler();
            if (isBrushMode && fontFormat != null)
            {
                // Size applies only above 1, and family and foreground only when set; baseline,
                // bold, italic and underline are always applied from the format's values.
                if (fontFormat.FontSize > 1)
                {
                    txtContent.FontSizeBrushMode(fontFormat.FontSize);
                }
                if (fontFormat.FontFamily != null)
                {
                    txtContent.FontFamilyBrushMode(fontFormat.FontFamily);
                }
                if (fontFormat.Foreground != null)
                {
                    txtContent.ForegroundBrushMode(fontFormat.Foreground.Color);
                }
                txtContent.SetBaselineAlignByBrushMode(fontFormat.BaselineAlignment);
                txtContent.BoldBrushMode(fontFormat.IsBold);
                txtContent.ItalicMode(fontFormat.IsItalic);
                txtContent.UnderLineBrushMode(fontFormat.IsUnderLine);
                TextSelectionChangedCallBack?.Invoke(txtContent.GetTextFontFormat());
            }

            if (isBrushMode)
            {
                // A one-shot brush ends here; a persistent brush keeps isBrushMode true.
                isBrushMode = isFormatBrushModeValid;
                // When the brush has ended, every text-capable item on the canvas, this one
                // included, loses the copied format and leaves brush mode; when isBrushMode is
                // still true the loop changes nothing.
                foreach (var item in CurrentCanvas.Children)
                {
                    ITextInputable textItem = item as ITextInputable;
                    //松开左键后isBrushMode为true，说明此时只有一次string复制，还要继续
                    if (textItem != null && isBrushMode == false)
                    {
                        textItem.SetFormatBrush(null);
                        fontFormat = null;
                        textItem.SetIsFormatBrushMode(false);
                    }
                }

                // The model is updated before the new values are read into param, so undo and the
                // model agree.
                _swCustomShape.SwText.StrDocument = GetDocument();
                param.NewDocument = _swCustomShape.SwText.StrDocument;
                param.NewWidth = ActualWidth;
                param.NewHeight = ActualHeight;
                param.NewVerticalContentAlign = txtContent.ContentVerticalAlignment;
                if (CheckDocOprParamCanBeSave(param))
                {
                    ServiceRegistry.HistoryHelper.AddHistory(param);
                }
            }
            this.AddDocumentChangedHandler();
            isInSelection = false;
            txtContent.MoveCustomCaret();
        }
        /// <summary>
        /// Size given to a newly created shape: 150 by 150.
        /// </summary>
        public override Size GetDefaultSize()
        {
            return new Size(150, 150);
        }
        /// <summary>
        /// After the base bindings, the opacity binding is removed from Content and bound on
        /// CustomShape instead, so opacity reaches the shape rather than the whole content. All
        /// paths have no Source and resolve against the DataContext; TwoWay writes shape changes
        /// back to the model.
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();
            BindingOperations.ClearBinding(this.Content as UIElement, UIElement.OpacityProperty);

            Binding opacityBinding = new Binding();
            opacityBinding.Path = new PropertyPath("DblOpacity");
            opacityBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(CustomShape, UIElement.OpacityProperty, opacityBinding);

            Binding widthBinding = new Binding();
            widthBinding.Path = new PropertyPath("DblWidth");
            widthBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(CustomShape, WidthProperty, widthBinding);

            Binding heightBinding = new Binding();
            heightBinding.Path = new PropertyPath("DblHeight");
            heightBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(CustomShape, HeightProperty, heightBinding);

            Binding fillColorBinding = new Binding();
            fillColorBinding.Path = new PropertyPath("StrFillColor");
            fillColorBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(CustomShape, System.Windows.Shapes.Shape.FillProperty, fillColorBinding);


            Binding strokeColorBinding = new Binding();
            strokeColorBinding.Path = new PropertyPath("StrStrokeColor");
            strokeColorBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(CustomShape, System.Windows.Shapes.Shape.StrokeProperty, strokeColorBinding);

            Binding lineThicknessBinfing = new Binding();
            lineThicknessBinfing.Path = new PropertyPath("IntStrokeThickness");
            lineThicknessBinfing.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(CustomShape, System.Windows.Shapes.Shape.StrokeThicknessProperty, lineThicknessBinfing);

            Binding radiusInnerBinding = new Binding();
            radiusInnerBinding.Path = new PropertyPath(nameof(_swCustomShape.DblInnerRadius));
            radiusInnerBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(CustomShape, Microsoft.Expression.Shapes.RegularPolygon.InnerRadiusProperty, radiusInnerBinding);

            Binding pointCountBinding = new Binding();
            pointCountBinding.Path = new PropertyPath(nameof(_swCustomShape.DblPointCount));
            pointCountBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(CustomShape, Microsoft.Expression.Shapes.RegularPolygon.PointCountProperty, pointCountBinding);

            // Text vertical alignment follows the nested SwText.ContentVerticalAlignment.
            var binding = new Binding();
            binding.Path = new PropertyPath("SwText.ContentVerticalAlignment");
            binding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(txtContent, UcExRichTextBox.ContentVerticalAlignmentProperty, binding);
        }
        /// <summary>
        /// The current text is written to the model first so the clone receives the latest content.
        /// The clone's handler is detached while loading so the load adds no history entry.
        /// </summary>
        public override DesignerItem Clone()
        {
            CustomShapeItem cloneItem = (CustomShapeItem)base.Clone();
            _swCustomShape.SwText.StrDocument = txtContent.GetDocumentXmlString();
            cloneItem.RemoveDocumentChangedHandler();
            cloneItem.txtContent.SetXmlDocument(_swCustomShape.SwText.StrDocument);

            cloneItem.txtContent.ContentVerticalAlignment = _swCustomShape.SwText.ContentVerticalAlignment;
            cloneItem.AddDocumentChangedHandler();
            return cloneItem;
        }
        /// <summary>
        /// Reloads the document and vertical alignment from the model with the handler detached, so
        /// the reload is not recorded as a user edit, then applies mask and clip data.
        /// </summary>
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            this.RemoveDocumentChangedHandler();
            txtContent.SetXmlDocument(_swCustomShape.SwText.StrDocument);

            txtContent.ContentVerticalAlignment = _swCustomShape.SwText.ContentVerticalAlignment;
            if (_swCustomShape == null)
            {
                AddDocumentChangedHandler();
                return;
            }
            this.SetIsMaskedAndClipData(_swCustomShape.IsMasked, _swCustomShape.MaskClipGeometryData);
            AddDocumentChangedHandler();
        }
        /// <summary>
        /// Does nothing in brush mode. Otherwise it restores the height as in the selection handler
        /// and resets MinHeight to 0, dropping the floor set on double-click.
        /// </summary>
        public override void DisableEdit(bool isInMove = false)
        {
            if (isBrushMode)
            {
                return;
            }
            SetEditMode(false);
            txtContent.SetIsEnableEdit(false, true);
            if (SwElement.DblHeight > 0)
            {
                originalHeightBeforeEdit = SwElement.DblHeight;
            }
            SwElement.DblHeight = originalHeightBeforeEdit > ActualHeight ? originalHeightBeforeEdit : ActualHeight;
            MinHeight = 0;
            CustomShape.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// While editing, a resize becomes the new saved height and floor, so leaving edit does not
        /// snap back to the pre-resize height.
        /// </summary>
        public override void OnSizeChange(double widthScale, double heightScale)
        {
            if (EditMode && SwElement.DblHeight > 0)
            {
                originalHeightBeforeEdit = SwElement.DblHeight;
                MinHeight = SwElement.DblHeight;
            }
            UpdateMaskAndClipGeometry(widthScale, heightScale);
        }
        /// <summary>
        /// Adds a clone to the page and negates its rotation, e.g. 30 becomes -30, before
        /// offsetting it.
        /// </summary>
        public override DesignerItem MirrorHorizontal()
        {
            CustomShapeItem item = Clone() as CustomShapeItem;
            ServiceRegistry.DesignerPage.AddDesignerItem(item);
            (item.SwElement as SWCustomShape).DblRotate = -SwElement.DblRotate;
            SetMirrorHorizontalOffset(item);
            return item;
        }
        /// <summary>
        /// Adds a clone with rotation 180 - r, e.g. 30 becomes 150, before offsetting it.
        /// </summary>
        public override DesignerItem MirrorVertically()
        {
            CustomShapeItem item = Clone() as CustomShapeItem;
            ServiceRegistry.DesignerPage.AddDesignerItem(item);
            (item.SwElement as SWCustomShape).DblRotate = 180 - SwElement.DblRotate;
            SetMirrorVerticallyOffset(item);
            return item;
        }

        /// <summary>
        /// The handler is detached, so scaling is not recorded here; the model is updated directly.
        /// </summary>
        public override void ScaleFontSize(double scale)
        {
            RemoveDocumentChangedHandler();
            txtContent.ScaleFontSize(scale);
            _swCustomShape.SwText.StrDocument = txtContent.GetDocumentXmlString();
            AddDocumentChangedHandler();
        }
        #region ITextInputable
        /// <summary>
        /// Set by the toolbar; receives the font format of the current selection.
        /// </summary>
        public Action<FontFormat> TextSelectionChangedCallBack { get; set; }
        /// <summary>
        /// Snapshots document, size and alignment, runs action, then compares. Sizes match within
        /// 0.001, so rounding noise alone does not create an entry. The handler is reattached on
        /// both paths. Entries go through DesignerVM.AddTextOprHistoryParam, unlike
        /// OnDocumentChanged and FontBrushAction, which use HistoryHelper.AddHistory.
        /// </summary>
        void SetDocument(Action action)
        {
            this.RemoveDocumentChangedHandler();
            string oldDocument = txtContent.GetDocumentXmlString();
            double oldWidth = ActualWidth;
            double oldHeight = ActualHeight;
            VerticalAlignment oldVerticalAlignment = txtContent.ContentVerticalAlignment;
            action();
            string newDocument = txtContent.GetDocumentXmlString();
            double newWidth = ActualWidth;
            double newHeight = ActualHeight;
            if (oldDocument == newDocument &&
                oldWidth.Equal(newWidth, 0.001) &&
                oldHeight.Equal(newHeight, 0.001) &&
                oldVerticalAlignment == txtContent.ContentVerticalAlignment)
            {
                AddDocumentChangedHandler();
                return;
            }
            _swCustomShape.SwText.StrDocument = newDocument;
            AddDocumentChangedHandler();
            TextItemDocumentOperaterParam param = new TextItemDocumentOperaterParam
            {
                ID = SwElement.ID,
                Type = SwElement.SwElementType,
                OldDocument = oldDocument,
                OldWidth = oldWidth,
                OldHeight = oldHeight,
                OldVerticalContentAlign = oldVerticalAlignment,
                NewDocument = newDocument,
                NewWidth = newWidth,
                NewHeight = newHeight,
                NewVerticalContentAlign = txtContent.ContentVerticalAlignment
            };
            if (CheckDocOprParamCanBeSave(param))
            {
                ServiceRegistry.DesignerVM.AddTextOprHistoryParam(param);
            }
        }
        /// <summary>
        /// Old size is read before UpdateLayout and new size after it, so a height change caused by
        /// the new text is captured. Old and new alignment are the same value because only text
        /// changed.
        /// </summary>
        public override void OnDocumentChanged(string oldDocument, string newDocument)
        {
            if (oldDocument == newDocument)
            {
                return;
            }
            _swCustomShape.SwText.StrDocument = newDocument;
            TextItemDocumentOperaterParam param = new TextItemDocumentOperaterParam
            {
                ID = SwElement.ID,
                Type = SwElement.SwElementType,
                OldDocument = oldDocument,
                OldWidth = ActualWidth,
                OldHeight = ActualHeight,
                OldVerticalContentAlign = txtContent.ContentVerticalAlignment,
                NewDocument = newDocument,
                NewVerticalContentAlign = txtContent.ContentVerticalAlignment
            };
            UpdateLayout();
            param.NewWidth = ActualWidth;
            param.NewHeight = ActualHeight;
            if (CheckDocOprParamCanBeSave(param))
            {
                ServiceRegistry.HistoryHelper.AddHistory(param);
            }
        }
        /// <summary>
        /// This and the following setters wrap one text box call in SetDocument, giving each one
        /// change detection and a single history entry.
        /// </summary>
        public override void SetFontFamily(string fontFamily)
        {
            SetDocument(delegate
            {
                txtContent.SetSelectionFontFamily(new FontFamily(fontFamily));
            });
        }
        public override void SetFontSize(double fontSize)
        {
            SetDocument(delegate
            {
                txtContent.SetSelectionFontSize(fontSize);
            });
        }
        public override void SetForeground(Color foreground)
        {
            SetDocument(delegate
            {
                txtContent.SetSelectionForeground(foreground);
            });
        }
        public override void SetTextAlignment(TextAlignment textAlignment)
        {
            SetDocument(delegate
            {
                txtContent.SetTextAlignment(textAlignment);
            });
        }
        public override void SetTextBold(bool isBold)
        {
            SetDocument(delegate
            {
                txtContent.SetSelectionBold(isBold);
            });
        }
        public override void SetTextItalic(bool isItalic)
        {
            SetDocument(delegate
            {
                txtContent.SetSelectionItalic(isItalic);
            });
        }
        public override void SetTextUnderLine(bool isUnderLine)
        {
            SetDocument(delegate
            {
                txtContent.SetSelectionUnderLine(isUnderLine);
            });
        }
        /// <summary>
        /// The argument is an XML document string; loading it is not recorded in history.
        /// </summary>
        public override void SetText(string text)
        {
            this.RemoveDocumentChangedHandler();
            txtContent.SetXmlDocument(text);
            _swCustomShape.SwText.StrDocument = txtContent.GetDocumentXmlString();
            AddDocumentChangedHandler();
        }
        /// <summary>
        /// Turning on enters edit mode and clears the selection so the next drag chooses the target
        /// text. Turning off returns the edit state to match IsSelected.
        /// </summary>
        public override void SetIsFormatBrushMode(bool isBrushMode)
        {
            this.isBrushMode = isBrushMode;
            if (isBrushMode)
            {
                SetEditMode(true);
                txtContent.SetIsEnableEdit(true, true);
                txtContent.ResetSelection();

            }
            else
            {
                SetEditMode(IsSelected);
                txtContent.SetIsEnableEdit(IsSelected, true);
            }
        }
        /// <summary>
        /// Turning on also starts brush mode. Turning off while selected returns early, so
        /// isBrushMode and edit mode stay as they are.
        /// </summary>
        public override void SetIsFormatBrushModeValid(bool isFormatBrushModeValid)
        {
            this.isFormatBrushModeValid = isFormatBrushModeValid;
            if (isFormatBrushModeValid)
            {
                isBrushMode = true;
                SetEditMode(true);
                txtContent.SetIsEnableEdit(true, true);
                txtContent.ResetSelection();
            }
            else
            {
                if (IsSelected)
                {
                    return;
                }
                isBrushMode = false;
                SetEditMode(false);
                txtContent.SetIsEnableEdit(false, true);
            }
        }
        /// <summary>
        /// Resets the format to the designer defaults and centres text both ways. The model write
        /// inside the action does not affect SetDocument's comparison, which reads the text box.
        /// </summary>
        public override void ClearAllFormat()
        {
            SetDocument(delegate ()
            {
                var fontFormat = ServiceRegistry.Get<DesignerItemDefaltFontFormart>();
                double size = fontFormat.GetDefaultFontSize();
                Brush foreGround = fontFormat.DefaultForeground;
                FontFamily fontFamily = fontFormat.GetDefaultFontFaily();

                txtContent.ClearAllFormat(size, foreGround, fontFamily);
                txtContent.SetTextAlignment(TextAlignment.Center);
                txtContent.ContentVerticalAlignment = VerticalAlignment.Center;
                txtContent.UpdateLayout();
                txtContent.MoveCustomCaret();
                _swCustomShape.SwText.StrDocument = txtContent.GetDocumentXmlString();
            });
        }
        public override void SetSuperOrSubscript(bool isSuperScript)
        {
            SetDocument(delegate
            {
                txtContent.SetSuperOrSubscript(isSuperScript);
            });
        }
        public override void RestoreSuperOrSubScript()
        {
            SetDocument(delegate
            {
                txtContent.ResetSubSupScript();
            });
        }
        public override void SetMarkerStyle(TextMarkerStyle markerStyle)
        {
            SetDocument(delegate
            {
                txtContent.SetSelectionMarkerStyle(markerStyle);
            });
        }
        public override void SetArtStyle(SWArtStyle artStyle)
        {
            SetDocument(delegate
            {
                txtContent.SetSelectionArtStyle(artStyle);
            });
        }
        public override void SetLineSpace(double times)
        {
            SetDocument(delegate
            {
                txtContent.SetLineSpace(times);
            });
        }
        /// <summary>
        /// The old alignment is captured before the change. The parameter is returned for the
        /// caller to record, and no entry is added here, even when the value is unchanged.
        /// </summary>
        public override List<OperaterParamBase> SetContentVerticalAlignment(VerticalAlignment verticalAlignment)
        {
            //此处创建历史命令对象
            ContentVerticalAlignOperaterParam param = new ContentVerticalAlignOperaterParam
            {
                ID = ID,
                Type = SwElement.SwElementType,
                OldContentVerticalAlignment = txtContent.ContentVerticalAlignment,
                NewContentVerticalAlignment = verticalAlignment
            };
            txtContent.ContentVerticalAlignment = verticalAlignment;
            txtContent.UpdateLayout();
            txtContent.MoveCustomCaret();
            _swCustomShape.SwText.ContentVerticalAlignment = verticalAlignment;
            List<OperaterParamBase> paramList = new List<OperaterParamBase>()
            {
                param
            };
            return paramList;
        }
        /// <summary>
        /// Used when replaying history: returns early if already equal and creates no history
        /// entry.
        /// </summary>
        public override void SetContentVerticalAlignmentByHistory(VerticalAlignment verticalAlignment)
        {
            if (txtContent.ContentVerticalAlignment == verticalAlignment)
            {
                return;
            }
            txtContent.ContentVerticalAlignment = verticalAlignment;
            txtContent.MoveCustomCaret();
            _swCustomShape.SwText.ContentVerticalAlignment = verticalAlignment;
        }
        #endregion

    }
}
