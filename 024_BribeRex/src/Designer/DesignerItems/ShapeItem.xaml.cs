/*
 * Turns a shape model into a designer element: a drawn geometric shape with a rich text box laid
 * over it. The constructor builds the shape from the model's element type, binds the shape's size,
 * colours, stroke, offset and mirroring to the model, and seeds the text from the model's stored
 * XML. Edit mode is entered by focus or double-click and left on lost focus or deselection. While
 * editing, the model height is set to NaN so the element can grow with its text, and RevertHeight
 * later writes a concrete height back. Formatting calls go through SetDocument, which writes the
 * new document XML to the model and records an undo entry only when something changed. A
 * format-brush mode, held in isBrushMode and isFormatBrushModeValid, copies a stored font format
 * onto the selection on mouse-up.
 */
using Microsoft.Expression.Shapes;
using BribeRex.Common;
using BribeRex.Controls.ExShapes;
using BribeRex.Converters;
using BribeRex.Converters.ShapeItem;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Entity.Font;
using TalmeRen.Enumerates;
using TalmeRen.ExRichTextBox.UserControls;
using TalmeRen.Interface.Text;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// ShapeItem.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeItem : RichTextItem
    {
        /// <summary>
        /// Typed copy of SwElement, kept so the shape-specific members (SwText, DblOffsetPoint,
        /// masking data) can be reached without casting.
        /// </summary>
        private SWShape _swShape;

        /// <summary>
        /// Last positive model height seen before editing. AdjustHeight uses it as MinHeight, and
        /// RevertHeight uses it as a lower bound when restoring a concrete height.
        /// </summary>
        private double originalHeightBeforeEdit;

        /// <summary>
        /// True while the format brush is active. Lost-focus, selection-change and DisableEdit all
        /// return early or skip leaving edit mode while it is set, so the text box stays editable
        /// for the brush.
        /// </summary>
        private bool isBrushMode;
        /// <summary>
        /// Set when the rich text selection changes while the item is selected. FontBrushAction
        /// runs only after such a change and then clears the flag.
        /// </summary>
        private bool isInSelection;
        /// <summary>
        /// When true, the brush stays active after one application instead of being switched off,
        /// because FontBrushAction copies this flag into isBrushMode.
        /// </summary>
        private bool isFormatBrushModeValid;

        public ShapeItem(SWShape swShape)
            : base()
        {
            // InitializeComponent must run first because every later step touches txtContent,
            // plContent or grid, which come from the XAML.
            this.InitializeComponent();
            // SwElement is assigned before InitialShape because DrawShape switches on
            // SwElement.SwElementType. SetBinding then follows, since it binds properties of the
            // ContentShape that InitialShape creates.
            this.SwElement = swShape;
            this._swShape = swShape;
            this.InitialShape();
            this.SetBinding();
            //设置默认字体格式为微软雅黑 size18
            this.txtContent.SetSelectionFontFamily(ServiceRegistry.Get<DesignerItemDefaltFontFormart>().GetDefaultFontFaily());
            // The default font family and size are applied to the empty selection, so text typed
            // into a new shape starts in the registry's default format.
            this.txtContent.SetSelectionFontSize(ServiceRegistry.Get<DesignerItemDefaltFontFormart>().GetDefaultFontSize());
            this.txtContent.LostFocus += TxtContent_LostFocus;
            this.SelectionChanged += ShapeItem_SelectionChanged;
            // Has an effect only when the app starts in teaching mode (see
            // InitTeachModeRoomViewBox).
            this.InitTeachModeRoomViewBox();
            // A locked element must not stay editable, so the lost-focus path is run directly to
            // leave edit mode, restore the height and disable editing.
            if (this.SwElement.IsLock)
            {
                TxtContent_LostFocus(null, null);
                this.txtContent.ResetSelection();
            }
            // A model with no stored document gets the current (default-formatted) text box XML.
            // This keeps later comparisons and Clone working from a real document.
            if(this._swShape.SwText.StrDocument == null)
            {
                this._swShape.SwText.StrDocument = this.txtContent.GetDocumentXmlString();
            }
            // The text box is passed to the base class as a one-element list, so base rich-text
            // handling operates on this box.
            List<UcExRichTextBox> rtbs = new List<UcExRichTextBox>() { txtContent };
            this.SetRichTextBox(rtbs);
        }

        /// <summary>
        /// 初始化由教学模式切换至编辑模式时所需的组件
        /// </summary>
        private void InitTeachModeRoomViewBox()
        {
            // Returns at once outside teaching mode.
            if (!StartupManager.Instance.IsTeaching) return;
            // Gives the text root a fixed size equal to the element, so the Viewbox below scales
            // the text as a whole instead of reflowing it.
            this.plTextRoot.Height = this.SwElement.DblHeight;
            this.plTextRoot.Width = this.SwElement.DblWidth;
            // A WPF element can have only one logical parent, so plTextRoot is first detached from
            // its ContentControl before it is placed in the new Viewbox.
            this.plTextRoot.Parent?.SetValue(ContentControl.ContentProperty, null);
            // Removes the grid's second child (index 1) to make room for the Viewbox that now
            // holds the text root.
            this.grid.Children.RemoveAt(1);
            this.grid.Children.Add(new Viewbox() { Child = this.plTextRoot });
        }

        #region override public method

        public override void SetLosFocus(bool isFocus)
        {
            base.SetLosFocus(isFocus);
            // On focus, the element enters edit mode and keeps its current height in
            // originalHeightBeforeEdit. A NaN or zero height is not stored, because the comparison
            // with 0 is false for NaN.
            if (isFocus)
            {
                SetEditMode(true);
                this.txtContent.SetFocus();
                this.txtContent.SetIsEnableEdit(true, true);
                if (this.SwElement.DblHeight > 0)
                    this.originalHeightBeforeEdit = this.SwElement.DblHeight;
                // The shape presenter is hidden while the text is being edited. RevertHeight and
                // SelectionChanged make it visible again.
                this.plContent.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The height is restored only if edit mode was actually on, so the saved height is
                // not applied to an element that never started editing.
                if (EditMode)
                {
                    RevertHeight();
                }
                SetEditMode(false);
                this.txtContent.SetIsEnableEdit(false, true);
            }
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            // Double-click editing is ignored outside designer mode, for locked elements, and for
            // Braces and ArcLine shapes, which get no text editing this way.
            if (StartupManager.Instance.Mode != AppStartupMode.DesignerMode || SwElement.IsLock || SwElement.SwElementType == SWElementType.Braces || SwElement.SwElementType == SWElementType.ArcLine)
                return;
            //由于没有选中这个元素，会导致设置页面初始化时设置页面异常！所以需要手动调用
            //设置为编辑状态后，会仍有一个旋转按钮，这是因为旋转按钮的位置是在选择器的小球的位置上，而按钮的具体显示与隐藏是通过设置器的MouseLeftButtonDown事件来做处理的。
            ServiceRegistry.DesignerCanvas.SelectionService.SelectItem(this);
            // AdjustHeight runs only when entering edit mode. A second double-click while already
            // editing does not reset MinHeight or the auto height.
            if (this.EditMode == false)
                this.AdjustHeight();
            this.SetEditMode(true);
            this.txtContent.SetIsEnableEdit(true, true);
            // Existing text is selected in full so the user can overwrite it at once. An empty box
            // is left with just a caret.
            if (!string.IsNullOrEmpty(this.txtContent.StrTextContent))
                this.txtContent.SelectAll();
            this.plContent.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// TextBox丢失焦点
        /// </summary>
        private void TxtContent_LostFocus(object sender, RoutedEventArgs e)
        {
            // The brush needs the text box to stay editable when focus moves, so leaving edit mode
            // is skipped while it is active.
            if (isBrushMode)
                return;

            this.SetEditMode(false);
            this.RevertHeight();
            this.txtContent.SetIsEnableEdit(false, false);
        }


        private void ShapeItem_SelectionChanged(object sender, EventArgs e)
        {
            // Deselection outside brush mode ends editing and clears the text selection. When the
            // element is deselected while a persistent brush is set, it enters edit mode instead
            // so the brush can be applied.
            if (!this.IsSelected && !isBrushMode)
            {
                TxtContent_LostFocus(null, null);
                this.txtContent.ResetSelection();
                // Called after TxtContent_LostFocus, which has already reverted the height once.
                // This second call runs only for enabled elements.
                if (IsEnabled)
                {
                    RevertHeight();
                }
            }
            else if (isFormatBrushModeValid)
            {
                SetEditMode(true);
                this.txtContent.SetIsEnableEdit(true, true);
            }
            // Every selection change, in either direction, writes the current text XML back to the
            // model.
            this._swShape.SwText.StrDocument = this.txtContent.GetDocumentXmlString();
            if (!this.IsSelected) //这样做是为了解决编辑时浏览器标志不显示的问题
            {
                this.plContent.Visibility = Visibility.Visible;
            }
        }

        public override void RichTextBox_TextSelectionChanged(object sender, FontFormat font)
        {
            // Unselected items do not report their format, so the toolbar reflects only the
            // selected element.
            if (!IsSelected)
                return;
            this.isInSelection = true;
            // The font argument is ignored. The format reported is read fresh from the text box
            // selection.
            TextSelectionChangedCallBack?.Invoke(this.txtContent.GetTextFontFormat());
        }

        public override void RichTextBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Every mouse-up in the text box is routed to the brush logic. FontBrushAction itself
            // returns unless the selection changed first.
            this.FontBrushAction();
        }

        /// <summary>
        /// 字体格式刷操作
        /// </summary>
        private void FontBrushAction()
        {
            // Only a selection change made since the last mouse-up leads to a brush application,
            // so a plain click applies nothing.
            if (!isInSelection)
                return;
            // The old document, size and vertical alignment are taken before any formatting, so
            // the history entry can undo the brush.
            var doc = new TextItemDocumentOperaterParam
            {
                ID = this.ID,
                Type = this.SwElement.SwElementType,
                OldDocument = GetDocument(),
                OldWidth = this.ActualWidth,
                OldHeight = this.ActualHeight,
                OldVerticalContentAlign = this.txtContent.ContentVerticalAlignment
            };
            // The document-changed handler is detached while the brush edits the text and
            // re-attached at the end. The change is recorded once here rather than through
            // OnDocumentChanged.
            RemoveDocumentChangedHandler();
            if (this.isBrushMode && this.fontFormat != null)
            {
                // A font size of 1 or less is not applied. For example, a stored size of 0 leaves
                // the selection's size unchanged.
                if (this.fontFormat.FontSize > 1)
                    this.txtContent.FontSizeBrushMode(this.fontFormat.FontSize);
                if (this.fontFormat.FontFamily != null)
                    this.txtContent.FontFamilyBrushMode(this.fontFormat.FontFamily);
                if (this.fontFormat.Foreground != null)
                    this.txtContent.ForegroundBrushMode(this.fontFormat.Foreground.Color);
                // The baseline, bold, italic and underline settings are applied whatever their
                // values, unlike size, family and foreground, which are skipped when unset.
                this.txtContent.SetBaselineAlignByBrushMode(this.fontFormat.BaselineAlignment);
                this.txtContent.BoldBrushMode(this.fontFormat.IsBold);
                this.txtContent.ItalicMode(this.fontFormat.IsItalic);
                this.txtContent.UnderLineBrushMode(this.fontFormat.IsUnderLine);
                TextSelectionChangedCallBack?.Invoke(this.txtContent.GetTextFontFormat());
            }

            if (this.isBrushMode)
            {
                // A one-shot brush ends here. isBrushMode takes the persistent flag, so it stays
                // true only when isFormatBrushModeValid is set.
                this.isBrushMode = this.isFormatBrushModeValid;
                foreach (var item in this.CurrentCanvas.Children)
                {
                    ITextInputable textItem = item as ITextInputable;
                    if (textItem == null)
                        continue;
                    // When the brush has ended, every text-capable item on the canvas has its
                    // stored format cleared and leaves brush mode, so no item keeps a stale brush.
                    if (!this.isBrushMode)
                    {
                        textItem.SetFormatBrush(null);
                        this.fontFormat = null;
                        textItem.SetIsFormatBrushMode(false);
                    }
                }
                this._swShape.SwText.StrDocument = GetDocument();
                doc.NewDocument = this._swShape.SwText.StrDocument;
                doc.NewWidth = this.ActualWidth;
                doc.NewHeight = this.ActualHeight;
                doc.NewVerticalContentAlign = this.txtContent.ContentVerticalAlignment;
                // The history entry is added only in brush mode and only if
                // CheckDocOprParamCanBeSave accepts it.
                if (CheckDocOprParamCanBeSave(doc))
                    ServiceRegistry.HistoryHelper.AddHistory(doc);
            }
            AddDocumentChangedHandler();
            this.isInSelection = false;
            // The custom caret is repositioned after the formatting change.
            this.txtContent.MoveCustomCaret();
        }

        /// <summary>
        /// 获取默认大小
        /// </summary>
        /// <returns></returns>
        public override Size GetDefaultSize()
        {
            // Gives the creation size, width by height, for each shape type. For example, Braces
            // is a narrow 60 by 200 and Cube2D is 500 by 300. Types not listed, such as
            // CurveShape, fall back to 200 by 200.
            switch (this.SwElement.SwElementType)
            {
                case SWElementType.Rectangle:
                case SWElementType.Ellipse:
                case SWElementType.Triangle:
                case SWElementType.DoubleFaces:
                case SWElementType.RegularPolygon:
                case SWElementType.Sector:
                    {
                        return new Size(200, 200);
                    }
                case SWElementType.SquareShadow:
                case SWElementType.EllipseShadow:
                case SWElementType.RightTriangle:
                case SWElementType.Parallelogram:
                case SWElementType.Ladder:
                case SWElementType.CircleBubble:
                case SWElementType.RoundRectangleShadow:
                case SWElementType.ArcLine:
                    {
                        return new Size(200, 100);
                    }
                case SWElementType.Braces:
                    {
                        return new Size(60 , 200);
                    }
                case SWElementType.Flag:
                    {
                        return new Size(100, 200);
                    }
                case SWElementType.Cylinder2D:
                case SWElementType.Cone2D:
                    {
                        return new Size(200, 450);
                    }
                case SWElementType.Cube2D:
                    {
                        return new Size(500, 300);
                    }
                case SWElementType.Sphere2D:
                    {
                        return new Size(400, 400);
                    }
                default:
                    return new Size(200, 200);
            }

        }

        public override Rect GetBounds(double offsetX = 0, double offsetY = 0)
        {
            // Masked items in teaching mode use the base bounds and do not measure the shape
            // geometry.
            if (StartupManager.Instance.IsTeaching && IsMasked)
            {
                return base.GetBounds(offsetX, offsetY);
            }

            Geometry geo;
            
            // Shapes that expose a CustomRenderGeometry supply their geometry directly. All other
            // content is treated as a WPF Shape and measured from its rendered geometry.
            if (this.plContent.Content is CustomRenderGeometry)
            {
                geo = (this.plContent.Content as CustomRenderGeometry).RenderGeometry.Clone();
            }
            else
            {
                // The stroke thickness is used as the flattening tolerance, with 0 replaced by 1.
                // For example, a 3-pixel stroke flattens curves with an absolute tolerance of 3.
                double strokeThickness = (this.ContentShape.StrokeThickness == 0) ? 1 : this.ContentShape.StrokeThickness;
                geo = (this.plContent.Content as Shape).RenderedGeometry.Clone().GetFlattenedPathGeometry(strokeThickness, ToleranceType.Absolute);
                //如果 RenderedGeometry 为 Empty，我们会退而求其次采用 RenderedGeometry
                if (geo.IsEmpty())
                {
                    geo = (this.plContent.Content as Shape).RenderedGeometry.Clone();
                    // If both the flattened and the raw geometry are empty, the outline widened by
                    // a pen of the stroke's colour and thickness is tried last. This can cover
                    // shapes that are only lines.
                    if (geo.IsEmpty())
                    {
                        geo = (this.plContent.Content as Shape).RenderedGeometry.Clone().GetWidenedPathGeometry(new Pen(ContentShape.Stroke, strokeThickness));
                    }
                }
            }
            var transformGroup = new TransformGroup();
            // Rotation is about the element's centre, taken from the model's width and height. For
            // example, a 200 by 100 element rotates about (100, 50) before being moved to (DblX,
            // DblY).
            transformGroup.Children.Add(new RotateTransform(this.SwElement.DblRotate, this.SwElement.DblWidth/2, this.SwElement.DblHeight/2));
            transformGroup.Children.Add(new TranslateTransform(this.SwElement.DblX, this.SwElement.DblY));
            geo.Transform = transformGroup;
            // Render bounds with the model's stroke pen include half the stroke outside the
            // outline, so thick borders widen the bounds.
            var bounds = geo.GetRenderBounds(new Pen(ColorHelper.ConvertToSolidColorBrush(this.SwElement.StrStrokeColor), this.SwElement.IntStrokeThickness));
            if (bounds.IsEmpty)
            {
                // An empty result falls back to the base bounds with zero offsets, not the offsets
                // passed in.
                bounds = base.GetBounds(0,0);
            }
            return bounds;
        }

        /// <summary>
        /// 元素大小变化时同步变化形状
        /// </summary>
        /// <param name="widthScale"></param>
        /// <param name="heightScale"></param>
        public override void OnSizeChange(double widthScale, double heightScale)
        {
            // While editing, a resize also updates the saved height and MinHeight, so RevertHeight
            // and the auto-height layout use the new height and not the one from before the
            // resize.
            if (this.EditMode && this.SwElement.DblHeight > 0)
                this.originalHeightBeforeEdit = this.MinHeight = this.SwElement.DblHeight;
            UpdateMaskAndClipGeometry(widthScale, heightScale);
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();
            // Removes the Opacity binding on the whole content and binds opacity on plContent
            // instead.
            BindingOperations.ClearBinding(this.Content as UIElement, OpacityProperty);
            //绑定 plContent的透明度
            var opBinding = new Binding();
            opBinding.Path = new PropertyPath(nameof(SWShape.DblOpacity));
            opBinding.Mode = BindingMode.TwoWay;
            this.plContent.SetBinding(OpacityProperty, opBinding);
            //绑定 Shape的大小、里外的颜色、边的宽度
            var wBinding = new Binding();
            wBinding.Path = new PropertyPath(nameof(SWShape.DblWidth));
            wBinding.Mode = BindingMode.TwoWay;
            ContentShape.SetBinding(WidthProperty, wBinding);
            var hBinding = new Binding();
            hBinding.Path = new PropertyPath(nameof(SWShape.DblHeight));
            hBinding.Mode = BindingMode.TwoWay;
            ContentShape.SetBinding(HeightProperty, hBinding);
            var fillBinding = new Binding();
            fillBinding.Path = new PropertyPath(nameof(SWShape.StrFillColor));
            fillBinding.Mode = BindingMode.TwoWay;
            // The fill colour is converted from the model's string. The stroke binding below uses
            // no converter.
            fillBinding.Converter = new StringToBrushConverter();
            ContentShape.SetBinding(Shape.FillProperty, fillBinding);
            var strokeBinding = new Binding();
            strokeBinding.Path = new PropertyPath(nameof(SWShape.StrStrokeColor));
            strokeBinding.Mode = BindingMode.TwoWay;
            ContentShape.SetBinding(Shape.StrokeProperty, strokeBinding);
            var strokeThicknessBinding = new Binding();
            strokeThicknessBinding.Path = new PropertyPath(nameof(SWShape.IntStrokeThickness));
            strokeThicknessBinding.Mode = BindingMode.TwoWay;
            ContentShape.SetBinding(Shape.StrokeThicknessProperty, strokeThicknessBinding);

            var dashBInding = new Binding();
            // The model's dotted style is converted to a dash array for the stroke.
            dashBInding.Path = new PropertyPath(nameof(SWShape.SwDottedStyle));
            dashBInding.Mode = BindingMode.TwoWay;
            dashBInding.Converter = new DottedStyleToDashArrayConverter();
            ContentShape.SetBinding(Shape.StrokeDashArrayProperty, dashBInding);

            //绑定 文本垂直对齐方式
            var txtVerticalContentAlignBinding = new Binding();
            // The path is "SwText.ContentVerticalAlignment", a nested property of the model's
            // text.
            txtVerticalContentAlignBinding.Path = new PropertyPath(nameof(SWShape.SwText) + "." + nameof(_swShape.SwText.ContentVerticalAlignment));
            txtVerticalContentAlignBinding.Mode = BindingMode.TwoWay;
            this.txtContent.SetBinding(UcExRichTextBox.ContentVerticalAlignmentProperty, txtVerticalContentAlignBinding);
            var offsetBinding = new Binding();
            // OffsetPoint and IsMirror are attached through GeometryBase properties, so the model
            // offset set in DrawShape and toggled by the mirror methods reaches the drawn shape.
            offsetBinding.Path = new PropertyPath(nameof(SWShape.DblOffsetPoint));
            offsetBinding.Mode = BindingMode.TwoWay;
            ContentShape.SetBinding(GeometryBase.OffsetPointProperty, offsetBinding);

            var mirrorBinding = new Binding();
            mirrorBinding.Path = new PropertyPath(nameof(SWShape.IsMirror));
            mirrorBinding.Mode = BindingMode.TwoWay;
            ContentShape.SetBinding(GeometryBase.IsMirrorProperty, mirrorBinding);
        }

        /// <summary>
        /// 初始化图形并绘制
        /// </summary>
        private void InitialShape()
        {           
            // Creates ContentShape from the element type and shows it in plContent. SetBinding
            // relies on ContentShape being set by this point.
            this.DrawShape();
            this.plContent.Content = this.ContentShape;
        }
        #endregion

        /// <summary>
        /// 根据类型绘制图形
        /// </summary>
        /// <returns></returns>
        public virtual void DrawShape()
        {
            // The offset is read first so a nonzero stored offset survives. Only 0 is replaced by
            // the type's default, for example 0.5 for Triangle and 0.15 for Parallelogram. A
            // Triangle saved with offset exactly 0 therefore reopens at 0.5.
            var oldOffset = _swShape.DblOffsetPoint;
            switch (this.SwElement.SwElementType)
            {
                case SWElementType.Rectangle:
                case SWElementType.SquareShadow:
                    {
                        ContentShape = new Rectangle();
                        break;
                    }
                case SWElementType.RoundRectangleShadow:
                    {
                        // The round-rectangle variant is a Rectangle with fixed corner radii of
                        // 10.
                        ContentShape = new Rectangle() { RadiusX = 10, RadiusY = 10 };
                        break;
                    }
                case SWElementType.Braces:
                    {
                        ContentShape = new Braces();
                        break;
                    }
                case SWElementType.Flag:
                    {
                        ContentShape = new Flag();
                        break;
                    }
                case SWElementType.RegularPolygon:
                    {
                        // Regular polygons start as a five-point shape with an inner radius ratio
                        // of 0.65.
                        ContentShape = new RegularPolygon() { InnerRadius = 0.65 ,PointCount = 5};
                        break;
                    }
                case SWElementType.CircleBubble:
                    {
                        ContentShape = new CircleBubble();
                        break;
                    }
                case SWElementType.Ellipse:
                case SWElementType.EllipseShadow:
                    {
                        ContentShape = new Ellipse();
                        break;
                    }
                case SWElementType.Triangle:
                    {
                        ContentShape = new Triangle();
                        _swShape.DblOffsetPoint = oldOffset == 0 ? 0.5 : oldOffset;
                        break;
                    }
                case SWElementType.RightTriangle:
                    {
                        ContentShape = new Triangle();
                        // RightTriangle uses the same Triangle shape as Triangle. Its default
                        // offset of 0 puts the apex at one side.
                        _swShape.DblOffsetPoint = oldOffset == 0 ? 0 : oldOffset;
                        break;
                    }
                case SWElementType.Parallelogram:
                    {
                        ContentShape = new Parallelogram();
                        _swShape.DblOffsetPoint = oldOffset == 0 ? 0.15 : oldOffset;
                        break;
                    }
                case SWElementType.Ladder:
                    {
                        ContentShape = new Ladder();
                        _swShape.DblOffsetPoint = oldOffset == 0 ? 0.15 : oldOffset;
                        break;
                    }
                case SWElementType.DoubleFaces:
                    {
                        ContentShape = new DoubleFaces();
                        break;
                    }
                case SWElementType.CurveShape:
                    {
                        ContentShape = new CurveShape();
                        break;
                    }
                case SWElementType.Sector:
                    {
                        ContentShape = new Sector();
                        break;
                    }
                case SWElementType.ArcLine:
                    {
                        ContentShape = new ArcLine();
                        _swShape.DblOffsetPoint = oldOffset == 0 ? 0.5 : oldOffset;
                        break;
                    }
                case SWElementType.Cone2D:
                    {
                        ContentShape = new Cone2DShape();
                        break;
                    }

                // Cube2D assigns no new shape, so ContentShape keeps whatever it already holds.
                case SWElementType.Cube2D:
                    {
                        break;
                    }
                case SWElementType.Cylinder2D:
                    {
                        ContentShape = new Cylinder2DShape();
                        break;
                    }
                // Types with no case here, such as Sphere2D and any other unlisted type, also
                // leave ContentShape unchanged.
                default:
                    break;
            }
        }

        
        public override DesignerItem Clone()
        {
            // The base clone supplies the copied model. Its stored document and vertical alignment
            // are then loaded into the new text box with the change handler detached, so loading
            // records no history.
            ShapeItem designerItem = (ShapeItem)base.Clone();
            var clonedSwShape = designerItem.SwElement as SWShape;
            designerItem.RemoveDocumentChangedHandler();
            designerItem.txtContent.SetXmlDocument(clonedSwShape.SwText.StrDocument);
            designerItem.txtContent.ContentVerticalAlignment = clonedSwShape.SwText.ContentVerticalAlignment;
            designerItem.AddDocumentChangedHandler();
            return designerItem;
        }

        public override void SetDynamicAssignment()
        {
            // Reloads the text and its vertical alignment from the model, then reapplies the
            // model's mask state and clip geometry. The handler is detached around the reload so
            // it is not recorded as an edit.
            base.SetDynamicAssignment();
            this.RemoveDocumentChangedHandler();
            this.txtContent.SetXmlDocument(this._swShape.SwText.StrDocument);
            this.txtContent.ContentVerticalAlignment = this._swShape.SwText.ContentVerticalAlignment;
            if (this._swShape != null)
                SetIsMaskedAndClipData(this._swShape.IsMasked, this._swShape.MaskClipGeometryData);
            AddDocumentChangedHandler();
        }

        public override void DisableEdit(bool isInMove = false)
        {
            // Brush mode keeps the element editable, so DisableEdit does nothing while it is
            // active.
            if (isBrushMode)
                return;
            if (EditMode)
            {
                RevertHeight();
            }
            SetEditMode(false);
            this.txtContent.SetIsEnableEdit(false, true);
        }

        private void RevertHeight()
        {
            // A NaN height means the element is in the auto height set by AdjustHeight. The larger
            // of the saved and the laid-out height becomes concrete again. For example, saved 120
            // with ActualHeight 150 gives 150, so text that grew the box is not clipped.
            if (double.IsNaN(this.SwElement.DblHeight))
                this.SwElement.DblHeight = this.originalHeightBeforeEdit > this.ActualHeight ? this.originalHeightBeforeEdit : this.ActualHeight;
            // MinHeight from AdjustHeight is cleared, and the shape presenter hidden during
            // editing is shown again.
            this.MinHeight = 0;
            this.plContent.Visibility = Visibility.Visible;
        }

        private void AdjustHeight()
        {
            // For example, a height of 100 is saved, becomes MinHeight, and the model height turns
            // NaN. The element can then grow with its text but not shrink below 100 while editing.
            if (this.SwElement.DblHeight > 0)
                this.originalHeightBeforeEdit = this.SwElement.DblHeight;
            this.MinHeight = this.originalHeightBeforeEdit;
            this.SwElement.DblHeight = Double.NaN;
        }

        /// <summary>
        /// 复制上一个元素，水平镜像
        /// </summary>
        /// <returns></returns>
        public override DesignerItem MirrorHorizontal()
        {
            // The mirrored copy is a clone that is added to the page before it is changed, so the
            // changes go to an element already on the page.
            ShapeItem newItem = this.Clone() as ShapeItem;

            ServiceRegistry.DesignerPage.AddDesignerItem(newItem);
            SWShape newShape = newItem.SwElement as SWShape;

            // Negating the rotation mirrors it horizontally. For example, 30 degrees becomes -30.
            newShape.DblRotate = -this.SwElement.DblRotate;
            switch (this.SwElement.SwElementType)
            {
                case SWElementType.Triangle:
                case SWElementType.RightTriangle:
                case SWElementType.Parallelogram:
                case SWElementType.Ladder:
                    {
                        // Offset shapes have their offset mirrored across the middle. For example,
                        // a parallelogram offset of 0.15 becomes 0.85, and a triangle at 0.5 stays
                        // at 0.5.
                        newShape.DblOffsetPoint = 1 - newShape.DblOffsetPoint;
                        break;
                    }
                default:
                    break;
            }
            // IsMirror is toggled, not set, so mirroring an already mirrored copy flips it back.
            newShape.IsMirror = !newShape.IsMirror;
            SetMirrorHorizontalOffset(newItem);
            return newItem;
        }

        /// <summary>
        /// 复制上一个元素，垂直镜像
        /// </summary>
        /// <returns></returns>
        public override DesignerItem MirrorVertically()
        {
            ShapeItem newItem = this.Clone() as ShapeItem;

            ServiceRegistry.DesignerPage.AddDesignerItem(newItem);
            SWShape newShape = newItem.SwElement as SWShape;

            // For a vertical mirror the rotation becomes 180 minus the angle. For example, 30
            // degrees becomes 150. Together with the toggled IsMirror flag, this gives the
            // vertical flip.
            newShape.DblRotate = 180 - this.SwElement.DblRotate;
            switch (this.SwElement.SwElementType)
            {
                case SWElementType.Triangle:
                case SWElementType.RightTriangle:
                case SWElementType.Parallelogram:
                case SWElementType.Ladder:
                    {
                        newShape.DblOffsetPoint = 1 - newShape.DblOffsetPoint;
                        break;
                    }
                default:
                    break;
            }
            newShape.IsMirror = !newShape.IsMirror;
            SetMirrorVerticallyOffset(newItem);
            return newItem;
        }

        public override void ScaleFontSize(double scale)
        {
            this.RemoveDocumentChangedHandler();
            // Font scaling bypasses SetDocument, so it is written to the model but adds no undo
            // entry here.
            this.txtContent.ScaleFontSize(scale);
            this._swShape.SwText.StrDocument = this.txtContent.GetDocumentXmlString();
            this.AddDocumentChangedHandler();
        }

        /// <summary>
        /// Wraps a formatting action. It snapshots the document XML, size and vertical alignment,
        /// runs the action with the change handler detached, and stores the new XML in the model.
        /// It then adds one history entry for the whole action.
        /// </summary>
        private void SetDocument(Action action)
        {
            this.RemoveDocumentChangedHandler();
            var oldDoc = this.txtContent.GetDocumentXmlString();
            var oldWidth = this.ActualWidth;
            var oldHeight = this.ActualHeight;
            var oldVerticalAlignment = txtContent.ContentVerticalAlignment;
            action();
            var newDoc = this.txtContent.GetDocumentXmlString();
            var newWidth = this.ActualWidth;
            var newHeight = this.ActualHeight;

            this.AddDocumentChangedHandler();
            // The model gets the new XML even when the check below finds no change.
            this._swShape.SwText.StrDocument = newDoc;

            // Sizes are compared within 0.001, so layout rounding alone does not create a history
            // entry. For example, heights 100.0004 and 100.0 count as equal.
            if (oldDoc == newDoc && ExtensionMethods.Equal(oldWidth, newWidth, 0.001) && ExtensionMethods.Equal(oldHeight, newHeight, 0.001)
                && oldVerticalAlignment == txtContent.ContentVerticalAlignment)
                return;
            var doc = new TextItemDocumentOperaterParam()
            {
                ID = this.SwElement.ID,
                Type = this.SwElement.SwElementType,
                OldDocument = oldDoc,
                OldWidth = oldWidth,
                OldHeight = oldHeight,
                OldVerticalContentAlign = oldVerticalAlignment,
                NewDocument = newDoc,
                NewWidth = newWidth,
                NewHeight = newHeight,
                NewVerticalContentAlign = txtContent.ContentVerticalAlignment
            };
            if (CheckDocOprParamCanBeSave(doc))
                ServiceRegistry.DesignerVM.AddTextOprHistoryParam(doc);
        }

        public override void OnDocumentChanged(string oldDocument, string newDocument)
        {
            // Identical documents add no history.
            if (oldDocument == newDocument) return;
            this._swShape.SwText.StrDocument = newDocument;
            // The old size is read before UpdateLayout and the new size after it, so the entry
            // captures how the text change resized the element.
            var doc = new TextItemDocumentOperaterParam()
            {
                ID = this.SwElement.ID,
                Type = this.SwElement.SwElementType,
                OldDocument = oldDocument,
                OldWidth = this.ActualWidth,
                OldHeight = this.ActualHeight,
                OldVerticalContentAlign = this.txtContent.ContentVerticalAlignment,
                NewDocument = newDocument,
                NewVerticalContentAlign = this.txtContent.ContentVerticalAlignment
            };
            this.UpdateLayout();
            doc.NewWidth = this.ActualWidth;
            doc.NewHeight = this.ActualHeight;
            if (CheckDocOprParamCanBeSave(doc))
                ServiceRegistry.HistoryHelper.AddHistory(doc);
        }

        public override void SetFontFamily(String fontFamily)
        {
            SetDocument(() =>
            {
                // Each setter below runs inside SetDocument, so one call produces at most one undo
                // entry.
                txtContent.SetSelectionFontFamily(new FontFamily(fontFamily));
            });
        }

        public override void SetFontSize(double fontSize)
        {
            SetDocument(() =>
            {
                txtContent.SetSelectionFontSize(fontSize);
            });
        }

        public override void SetForeground(Color foreground)
        {
            SetDocument(() =>
            {
                txtContent.SetSelectionForeground(foreground);
            });
        }

        public override void SetTextAlignment(TextAlignment textlAlignment)
        {
            SetDocument(() =>
            {
                txtContent.SetTextAlignment(textlAlignment);
            });
        }

        public override void SetTextBold(bool isBold)
        {
            SetDocument(() => { this.txtContent.SetSelectionBold(isBold); });
        }

        public override void SetTextItalic(bool isItalic)
        {
            SetDocument(() => { this.txtContent.SetSelectionItalic(isItalic); });
        }

        public override void SetTextUnderLine(bool isUnderLine)
        {
            SetDocument(() => { this.txtContent.SetSelectionUnderLine(isUnderLine); });
        }

        public override void SetText(string text)
        {
            this.RemoveDocumentChangedHandler();
            // The given text is loaded as XML. The model then stores the text box's own
            // serialization of it, not the input string.
            this.txtContent.SetXmlDocument(text);
            this._swShape.SwText.StrDocument = this.txtContent.GetDocumentXmlString();
            this.AddDocumentChangedHandler();
        }

        public override void SetIsFormatBrushMode(bool isBrushMode)
        {
            this.isBrushMode = isBrushMode;
            // Turning the brush off hands editability back to selection: only a selected element
            // stays in edit mode, and its text selection is cleared.
            if (!isBrushMode)
            {
                this.SetEditMode(this.IsSelected);
                this.txtContent.SetIsEnableEdit(this.IsSelected, true);
                this.txtContent.ResetSelection();
            }
            else
            {
                this.SetEditMode(true);
                this.txtContent.SetIsEnableEdit(true, true);
            }
        }
        public override void SetIsFormatBrushModeValid(bool isFormatBrushModeValid)
        {
            this.isFormatBrushModeValid = isFormatBrushModeValid;
            // Enabling the persistent brush also turns brush mode on and makes the element
            // editable with a cleared selection.
            if (isFormatBrushModeValid)
            {
                this.isBrushMode = true;
                this.SetEditMode(true);
                this.txtContent.SetIsEnableEdit(true, true);
                this.txtContent.ResetSelection();
            }
            else
            {
                // When the persistent brush is turned off, a selected element is left untouched
                // and keeps its brush mode and edit state.
                if (IsSelected) return;
                this.isBrushMode = false;
                this.SetEditMode(false);
                this.txtContent.SetIsEnableEdit(false, true);
            }
        }

        public override void ClearAllFormat()
        {
            // Resets the text to the registry's default size, colour and family, centred both
            // horizontally and vertically. Because it runs inside SetDocument, the whole reset is
            // one undo entry.
            SetDocument(() =>
            {
                var fmt = ServiceRegistry.Get<DesignerItemDefaltFontFormart>();
                var fontSize = fmt.GetDefaultFontSize();
                var foreground = fmt.DefaultForeground;
                var fontFamily = fmt.GetDefaultFontFaily();
                this.txtContent.ClearAllFormat(fontSize, foreground, fontFamily);
                txtContent.SetTextAlignment(TextAlignment.Center);
                this.txtContent.ContentVerticalAlignment = VerticalAlignment.Center;
                this.txtContent.UpdateLayout();
                this.txtContent.MoveCustomCaret();
                this._swShape.SwText.StrDocument = this.txtContent.GetDocumentXmlString();
            });
        }

        public override void SetSuperOrSubscript(bool isSuperScript)
        {
            SetDocument(() => { txtContent.SetSuperOrSubscript(isSuperScript); });
        }

        public override void RestoreSuperOrSubScript()
        {
            SetDocument(() => { this.txtContent.ResetSubSupScript(); });
        }

        public override void SetMarkerStyle(TextMarkerStyle markerStyle)
        {
            SetDocument(() => { this.txtContent.SetSelectionMarkerStyle(markerStyle); });
        }

        public override void SetArtStyle(SWArtStyle artStyle)
        {
            SetDocument(() => { this.txtContent.SetSelectionArtStyle(artStyle); });
        }

        public override void SetLineSpace(double times)
        {
            SetDocument(() => { this.txtContent.SetLineSpace(times); });
        }


        /// <summary>
        /// Applies the alignment to the text box and the model, but records no history itself. The
        /// returned parameter holds the old and new values for the caller to record.
        /// </summary>
        public override List<OperaterParamBase> SetContentVerticalAlignment(VerticalAlignment verticalAlignment)
        {
            ContentVerticalAlignOperaterParam op = new ContentVerticalAlignOperaterParam()
            {
                ID = ID,
                Type = SwElement.SwElementType,
                OldContentVerticalAlignment = txtContent.ContentVerticalAlignment,
                NewContentVerticalAlignment = verticalAlignment
            };
            this.txtContent.ContentVerticalAlignment = verticalAlignment;
            this.txtContent.UpdateLayout();
            this.txtContent.MoveCustomCaret();
            _swShape.SwText.ContentVerticalAlignment = verticalAlignment;
            return new List<OperaterParamBase>() { op };
        }

        public override void SetContentVerticalAlignmentByHistory(VerticalAlignment verticalAlignment)
        {
            // History replay skips an alignment the text box already has. Unlike
            // SetContentVerticalAlignment, it calls no UpdateLayout before moving the caret.
            if (txtContent.ContentVerticalAlignment == verticalAlignment) return;
            this.txtContent.ContentVerticalAlignment = verticalAlignment;
            this.txtContent.MoveCustomCaret();
            _swShape.SwText.ContentVerticalAlignment = verticalAlignment;
        }

        /// <summary>
        /// Created by DrawShape, shown in plContent, and the target of the shape bindings in
        /// SetBinding. GetBounds reads its stroke thickness and stroke.
        /// </summary>
        public System.Windows.Shapes.Shape ContentShape { get; set; }
    }
}
