/*
 * Renders vertical text from a XAML FlowDocument string held on an SWVerticalText element.
 * UpdateData writes the spacing, direction and document back onto that element and parses the
 * string. It then turns each block's runs into one vertical SpecialLabel, docked into dockPanel,
 * and sizes grid to the measured content. Construction, Clone and SetDynamicAssignment rebuild the
 * labels through UpdateData from the element's stored values. Selection, release, move and ratio
 * changes show, hide or reposition the shared EditDecorator, which is only shown while fewer than
 * two items are selected.
 */
using TalmeRen.ExMessageBox;
using BribeRex.Common;
using BribeRex.Controls.SpecialLabel;
using BribeRex.Designer.SelectorDecorator;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// VerticalTextItem.xaml 的交互逻辑
    /// </summary>
    public partial class VerticalTextItem : MaskableDesignerItem
    {
        /// <summary>
        /// Same object as SwElement at construction; UpdateData writes its arguments into this
        /// field.
        /// </summary>
        private SWVerticalText _swVerticalText;

        public VerticalTextItem(SWVerticalText swVerticalText)
        {
            InitializeComponent();
            SwElement = swVerticalText;
            _swVerticalText = swVerticalText;
            SetBinding();
            // With an empty document no labels are built, so dockPanel starts empty.
            if (!String.IsNullOrEmpty(swVerticalText.StrDocument))
            {
                UpdateData(swVerticalText.CharSpace, swVerticalText.LineSpace, swVerticalText.StrDocument, swVerticalText.IsRightToLeft);
            }
        }

        /// <summary>
        /// grid is the element that masking clips; its opacity and size are bound in SetBinding.
        /// </summary>
        public override UIElement ControlToClip
        {
            get
            {
                return grid;
            }
        }

        public override void SetBinding()
        {
            base.SetBinding();
            // Clearing first lets repeated SetBinding calls replace the opacity binding. None of
            // these bindings sets a Source, so they resolve against the DataContext grid sees.
            BindingOperations.ClearBinding(grid, OpacityProperty);
            Binding opacityBind = new Binding();
            opacityBind.Path = new PropertyPath("DblOpacity");
            opacityBind.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(grid, OpacityProperty, opacityBind);

            Binding widthBind = new Binding();
            widthBind.Path = new PropertyPath("DblWidth");
            widthBind.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(grid, WidthProperty, widthBind);

            Binding heightBind = new Binding();
            heightBind.Path = new PropertyPath("DblHeight");
            heightBind.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(grid, HeightProperty, heightBind);
        }

        public override DesignerItem Clone()
        {
            VerticalTextItem item = (VerticalTextItem)base.Clone();
            SWVerticalText swTextElement = item.SwElement as SWVerticalText;
            // Rebuilds the clone's labels from its own element's stored values.
            item.UpdateData(swTextElement.CharSpace, swTextElement.LineSpace, swTextElement.StrDocument, swTextElement.IsRightToLeft);
            return item;
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            var swTextElement = SwElement as SWVerticalText;
            UpdateData(swTextElement.CharSpace, swTextElement.LineSpace, swTextElement.StrDocument, swTextElement.IsRightToLeft);
            // The mask is reapplied after the content is rebuilt.
            SetIsMaskedAndClipData(_swVerticalText.IsMasked, _swVerticalText.MaskClipGeometryData);
            this.UpdateLayout();
            ShowHideEditDecorator(IsSelected);
        }

        public override void OnRelease()
        {
            base.OnRelease();
            // Whatever the selection state, releasing the item hides its decorator.
            ShowHideEditDecorator(false);
        }

        public override void OnMoveEnd()
        {
            if (IsSelected)
            {
                UpdateEditDecoratorPosition();
            }
        }

        public override void ConvertRatio(PageConvertRatioType type)
        {
            base.ConvertRatio(type);
            if (IsSelected)
            {
                UpdateEditDecoratorPosition();
            }
        }

        public void UpdateData(double charSpace, double lineSpace, string strDoc, bool isRightToLeft)
        {
            _swVerticalText.CharSpace = charSpace;
            _swVerticalText.LineSpace = lineSpace;
            _swVerticalText.IsRightToLeft = isRightToLeft;
            _swVerticalText.StrDocument = strDoc;
            // Clearing comes first, so an empty or unparsable document leaves no labels behind.
            dockPanel.Children.Clear();

            FlowDocument flowDoc = LoadFlowDocument(_swVerticalText.StrDocument);
            if (flowDoc == null)
            {
                return;
            }

            if (!flowDoc.Blocks.Any())
            {
                return;
            }

            // Right docking puts the first block at the right edge, with later blocks placed
            // leftward. Left docking puts the first block leftmost.
            Dock dock = isRightToLeft ? Dock.Right : Dock.Left;

            foreach (var blockItem in flowDoc.Blocks)
            {
                var labelItem = CreateSpecialLabel(_swVerticalText, blockItem);
                if (labelItem != null)
                {
                    DockPanel.SetDock(labelItem, dock);
                    dockPanel.Children.Add(labelItem);
                }
            }

            // Spacing goes on the left, top and bottom but not the right. For example, LineSpace 4
            // gives Thickness(4, 4, 0, 4).
            dockPanel.Margin = new Thickness(_swVerticalText.LineSpace, _swVerticalText.LineSpace, 0, _swVerticalText.LineSpace);
            // Forcing layout makes ActualWidth reflect the new labels. If it is still 0, grid
            // keeps its bound size.
            this.UpdateLayout();
            if (gridContent.ActualWidth > 0)
            {
                this.grid.Width = this.gridContent.ActualWidth;
                this.grid.Height = this.gridContent.ActualHeight;
            }
            // The decorator is refreshed after the item's size changes.
            ShowHideEditDecorator(IsSelected);
        }

        /// <summary>
        /// Returns null for empty input or on any failure. That includes malformed XML or a root
        /// that is not a FlowDocument; the failure shows an error box with the exception message
        /// instead of throwing.
        /// </summary>
        private FlowDocument LoadFlowDocument(string strXml)
        {
            try
            {
                if (String.IsNullOrEmpty(strXml))
                {
                    return null;
                }
                using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(strXml)))
                {
                    return (FlowDocument)XamlReader.Load(reader);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return null;
        }

        private SpecialLabel CreateSpecialLabel(SWVerticalText swVerticalText, Block block)
        {
            var runDatas = GetAllRunDatas(block);
            // A block without runs yields no label, and UpdateData skips it.
            if (runDatas == null || (!runDatas.Any()))
            {
                return null;
            }

            var labelItem = new SpecialLabel()
            {
                CharSpace = swVerticalText.CharSpace,
                LineSpace = swVerticalText.LineSpace,
                TextOrientation = Orientation.Vertical,
            };
            labelItem.AddRuns(runDatas);
            return labelItem;
        }

        private List<RunData> GetAllRunDatas(Block block)
        {
            if (block == null)
            {
                return null;
            }

            // Each Run returned for the block becomes one RunData, in the returned order, carrying
            // the run's text, brush and font settings.
            var runs = FlowDocumentHelper.FindDocElements<Run>(block);
            var runDatas = new List<RunData>();
            foreach (var item in runs)
            {
                // ShowUnderLine is true when any of the run's decorations sits at the Underline
                // location. Other decorations, such as strikethrough, are not carried over.
                var runData = new RunData()
                {
                    Text = item.Text,
                    Fill = item.Foreground,
                    FontFamily = item.FontFamily,
                    FontSize = item.FontSize,
                    FontWeight = item.FontWeight,
                    FontStyle = item.FontStyle,
                    FontStretch = item.FontStretch,
                    ShowUnderLine = item.TextDecorations.Any((a) => { return a.Location == TextDecorationLocation.Underline; }),
                };
                runDatas.Add(runData);
            }

            return runDatas;
        }

        private void ShowHideEditDecorator(bool isShow)
        {
            // Returns quietly when no EditDecorator is registered.
            var editDecorator = ServiceRegistry.Get<ElementManager>().Get<EditDecorator>();
            if (editDecorator == null)
            {
                return;
            }

            // Shows for a selection count of 0 or 1. A multi-selection takes the close branch
            // instead.
            if (isShow && ServiceRegistry.Selection.Count < 2)
            {
                editDecorator.Show(this);
            }
            else
            {
                // Closes only a visible decorator attached to this item, so one showing another
                // item is left alone.
                if (editDecorator.CurrentItem == this && editDecorator.Visibility == Visibility.Visible)
                {
                    editDecorator.Close();
                }
            }
        }

        private void UpdateEditDecoratorPosition()
        {
            // The decorator is not moved while several items are selected.
            if (ServiceRegistry.Selection.Count > 1)
            {
                return;
            }
            var editDecorator = ServiceRegistry.Get<ElementManager>().Get<EditDecorator>();
            // Moves the decorator only while it is visible and attached to this item.
            if (editDecorator == null || editDecorator.CurrentItem != this || editDecorator.Visibility != Visibility.Visible)
            {
                return;
            }
            editDecorator.SetSelecctorLocation();
        }
    }
}
