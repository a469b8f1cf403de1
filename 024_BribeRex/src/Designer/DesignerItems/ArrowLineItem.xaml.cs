/*
 * Shows a line element of the designer as an ArrowLine shape inside plRoot and keeps the two in
 * step through two-way bindings to the element's colours, thickness, end points and arrow and
 * dotted styles. The constructor sets the styles from the element type, binds, then puts back any
 * non-default styles the element came with. The end points are relative to the element's box, so
 * resizing, mirroring, scaling and page ratio conversion rewrite the box and the points together.
 * A rotation adorner is created on first selection, then shown or collapsed as selection changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using BribeRex.Common;
using BribeRex.Controls.ExArrowLine;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Entity.Elements.Point;
using BribeRex.Designer.Adorners;
using TalmeRen.Enumerates;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// Interaction logic for ArrowLineItem.xaml
    /// </summary>
    public partial class ArrowLineItem : DesignerItem
    {
        #region Private member variables
        /// <summary>
        /// Shape added to plRoot by SetLineStyle; every binding in SetBinding targets it, so it
        /// must exist before SetBinding runs.
        /// </summary>
        private ArrowLine arrowLine;
        /// <summary>
        /// Same object as SwElement, kept typed as SWLine so the end points and styles can be set
        /// without a cast.
        /// </summary>
        private SWLine _swLine;
        /// <summary>
        /// Stays null until the item is first shown as selected; after that the same instance is
        /// reused for every show and hide.
        /// </summary>
        private LineRotateAdorner _lineRotateAdorner;
        #endregion
        #region Constructor
        public ArrowLineItem(SWLine swLine)
        {
            InitializeComponent();
            // Taken before SetLineStyle overwrites the styles on swLine, so that
            // SetLineArrowAndDottedStyleOnClone can read from it the styles the line arrived with.
            var cloneswLine = swLine.Clone(true) as SWLine;

            this.SwElement = swLine;
            _swLine = swLine;

            // Must come before SetBinding, because it creates arrowLine, the target of every
            // binding.
            SetLineStyle();

            this.SetBinding();

            // Styles saved on the element win over the type defaults; only values other than
            // Single and Solid are copied back, so a line that arrived as Single and Solid keeps
            // the defaults set from its type.
            SetLineArrowAndDottedStyleOnClone(cloneswLine);

        }


        private void SetLineStyle()
        {
            // The two semicircle types set only the arrow style and leave the dotted style as it
            // was; any type not listed changes neither style.
            switch (this.SwElement.SwElementType)
            {
                case SWElementType.DashLine:
                    _swLine.SwArrowStyle = SWArrowStyle.Single;
                    _swLine.SwDottedStyle = SWDottedStyle.Solid;
                    break;
                case SWElementType.ArrowLine:
                    _swLine.SwArrowStyle = SWArrowStyle.Arrow;
                    _swLine.SwDottedStyle = SWDottedStyle.Solid;
                    break;
                case SWElementType.DottedLine:
                    _swLine.SwArrowStyle = SWArrowStyle.Single;
                    _swLine.SwDottedStyle = SWDottedStyle.Dotted;
                    break;
                case SWElementType.Arrow:
                    _swLine.SwArrowStyle = SWArrowStyle.Arrow;
                    _swLine.SwDottedStyle = SWDottedStyle.Dotted;
                    break;

                case SWElementType.LeftSemicircle:
                    this._swLine.SwArrowStyle = SWArrowStyle.LeftSemicircle;
                    break;

                case SWElementType.RightSemicircle:
                    this._swLine.SwArrowStyle = SWArrowStyle.RightSemicircle;
                    break;

            }

            arrowLine = new ArrowLine(this.plRoot);
            this.plRoot.Children.Add(arrowLine);
        }

        private void SetLineArrowAndDottedStyleOnClone(SWLine swLine)
        {
            // Example: an ArrowLine type whose clone holds Dotted keeps Arrow from SetLineStyle
            // and gains Dotted below; a saved Single can never replace a type default.
            if (swLine.SwArrowStyle != SWArrowStyle.Single)
            {
                _swLine.SwArrowStyle = swLine.SwArrowStyle;

            }
            if (swLine.SwDottedStyle != SWDottedStyle.Solid)
            {
                _swLine.SwDottedStyle = swLine.SwDottedStyle;

            }
        }

        #endregion

        #region Public methods
        public override Size GetDefaultSize()
        {
            // Width 300 and height 1 give a flat horizontal line.
            return new Size(300, 1);
        }

        public override void SetBinding()
        {
            base.SetBinding();

            // No Source is given, so each path resolves against arrowLine's DataContext; TwoWay
            // lets changes on the shape write back to the element's properties.
            Binding binding = new Binding();
            binding.Path = new PropertyPath("StrFillColor");
            binding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(arrowLine, ArrowLine.FillProperty, binding);

            Binding stokeBinding = new Binding();
            stokeBinding.Path = new PropertyPath("StrStrokeColor");
            stokeBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(arrowLine, ArrowLine.StrokeProperty, stokeBinding);

            Binding strokeThicknessBinding = new Binding();
            strokeThicknessBinding.Path = new PropertyPath("IntStrokeThickness");
            strokeThicknessBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(arrowLine, ArrowLine.StrokeThicknessProperty, strokeThicknessBinding);

            Binding x1Binding = new Binding();
            // End points are relative to the element's box, as SetItemRect and DrawDefaultLine
            // store them.
            x1Binding.Path = new PropertyPath("StartSwPoint.DblX");
            x1Binding.Mode = BindingMode.TwoWay;

            BindingOperations.SetBinding(arrowLine, ArrowLine.X1Property, x1Binding);

            Binding y1Binding = new Binding();
            y1Binding.Path = new PropertyPath("StartSwPoint.DblY");
            y1Binding.Mode = BindingMode.TwoWay;

            BindingOperations.SetBinding(arrowLine, ArrowLine.Y1Property, y1Binding);

            Binding x2Binding = new Binding();
            x2Binding.Path = new PropertyPath("EndSwPoint.DblX");
            x2Binding.Mode = BindingMode.TwoWay;

            BindingOperations.SetBinding(arrowLine, ArrowLine.X2Property, x2Binding);

            Binding y2Binding = new Binding();
            y2Binding.Path = new PropertyPath("EndSwPoint.DblY");
            y2Binding.Mode = BindingMode.TwoWay;

            BindingOperations.SetBinding(arrowLine, ArrowLine.Y2Property, y2Binding);


            // These two bind through properties declared on ArrowShape rather than on ArrowLine.
            Binding arrowBinding = new Binding();
            arrowBinding.Path = new PropertyPath("SwArrowStyle");
            arrowBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(arrowLine, ArrowShape.SwArrowStyleProperty, arrowBinding);

            Binding dottedBinding = new Binding();
            dottedBinding.Path = new PropertyPath("SwDottedStyle");
            dottedBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(arrowLine, ArrowShape.SwDottedStyleProperty, dottedBinding);

        }

        #endregion

        #region Internal methods

        internal void DrawDefaultLine(double dblLeft, double dblTop, double dblWidth, double dblHeight)
        {
            // Box first, then a line along the box's top edge from (0,0) to (dblWidth,0);
            // dblHeight sizes the box only, so a width of 300 puts the end point at (300,0).
            this.SetItemRect(dblLeft,dblTop,dblWidth,dblHeight);

            var swLine = this.SwElement as SWLine;
            swLine.StartSwPoint.DblX = 0;
            swLine.StartSwPoint.DblY = 0;
            swLine.EndSwPoint.DblX = dblWidth;
            swLine.EndSwPoint.DblY = 0;

        }

        /// <summary>
        /// Turns two absolute points into a box at their top-left corner plus end points relative
        /// to it. Example: start (50,80) and end (10,20) give min (10,20), a box at (10,20) sized
        /// 40 by 60, start (40,60) and end (0,0).
        /// </summary>
        public override void SetItemRect(Point startPoint, Point endPoint)
        {
            double newX = 0;
            double newY = 0;
            double newWidth = 0;
            double newHeight = 0;

            double minX = Math.Min(startPoint.X, endPoint.X);
            double minY = Math.Min(startPoint.Y, endPoint.Y);

            // Point is a struct, so these shifts change only the local copies, not the caller's
            // points.
            startPoint.X = startPoint.X - minX;
            endPoint.X = endPoint.X - minX;
            startPoint.Y = startPoint.Y - minY;
            endPoint.Y = endPoint.Y - minY;

            newX = minX;
            newY = minY;
            newWidth = Math.Abs(startPoint.X - endPoint.X);
            newHeight = Math.Abs(startPoint.Y - endPoint.Y);


            var swLine = this.SwElement as SWLine;
            swLine.DblX = newX;
            swLine.DblY = newY;
            swLine.DblWidth = newWidth;
            swLine.DblHeight = newHeight;

            swLine.StartSwPoint.DblX = startPoint.X;
            swLine.StartSwPoint.DblY = startPoint.Y;
            swLine.EndSwPoint.DblX = endPoint.X;
            swLine.EndSwPoint.DblY = endPoint.Y;
        }

        /// <summary>
        /// Multiplies both end points by one factor about the box origin and leaves the box alone;
        /// a scale of 2 moves (40,60) to (80,120).
        /// </summary>
        internal void ScaleLineSize(double dblScale)
        {
            SWLine line = this._swLine;

            line.StartSwPoint.DblX = line.StartSwPoint.DblX * dblScale;
            line.StartSwPoint.DblY = line.StartSwPoint.DblY * dblScale;

            line.EndSwPoint.DblX = line.EndSwPoint.DblX * dblScale;
            line.EndSwPoint.DblY = line.EndSwPoint.DblY * dblScale;
        }

        #endregion


        #region override methods

        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);

            // The end points scale by the width factor along X and by the height factor along Y,
            // so the line keeps matching its resized box.
            SWLine line = this._swLine;
            line.StartSwPoint.DblX = line.StartSwPoint.DblX * widthScale;
            line.StartSwPoint.DblY = line.StartSwPoint.DblY * heightScale;
            line.EndSwPoint.DblX = line.EndSwPoint.DblX * widthScale;
            line.EndSwPoint.DblY = line.EndSwPoint.DblY * heightScale;
        }

        public override DesignerItem MirrorHorizontal()
        {


            //simply clone and move right a distance
            ArrowLineItem newSwLineItem = this.Clone() as ArrowLineItem;

            // The copy is added to the page first; its box is then moved and its points flipped.
            ServiceRegistry.DesignerPage.AddDesignerItem(newSwLineItem);

            SWLine newSwLine = newSwLineItem.SwElement as SWLine;

            // Places the copy to the right of the original, one width plus MirrorGap away.
            newSwLine.DblX = newSwLine.DblX + +newSwLine.DblWidth + MirrorGap;

            // Swapping the X values flips the line inside its unchanged box: start (0,10) and end
            // (50,30) become start (50,10) and end (0,30).
            double temp = newSwLine.StartSwPoint.DblX;
            newSwLine.StartSwPoint.DblX = newSwLine.EndSwPoint.DblX;
            newSwLine.EndSwPoint.DblX = temp;

            return newSwLineItem;

        }

        public override DesignerItem MirrorVertically()
        {


            //simply clone and move down a distance
            ArrowLineItem newSwLineItem = this.Clone() as ArrowLineItem;

            ServiceRegistry.DesignerPage.AddDesignerItem(newSwLineItem);

            SWLine newSwLine = newSwLineItem.SwElement as SWLine;

            // Places the copy below the original, one height plus MirrorGap away.
            newSwLine.DblY = newSwLine.DblY + +newSwLine.DblHeight + MirrorGap;

            // Swapping the Y values flips the line top to bottom: start (0,10) and end (50,30)
            // become start (0,30) and end (50,10).
            double temp = newSwLine.StartSwPoint.DblY;
            newSwLine.StartSwPoint.DblY = newSwLine.EndSwPoint.DblY;
            newSwLine.EndSwPoint.DblY = temp;

            return newSwLineItem;

        }

        public override void ConvertRatio(PageConvertRatioType type)
        {
            // In the two shift cases only the box moves, since the points are relative to it; the
            // two scaling cases scale box and points alike. A type not listed changes nothing.
            switch (type)
            {
                case PageConvertRatioType.Ratio43To169:

                    // Ratio169To169 adds back the same 240, so the two shifts cancel.
                    this.SwElement.DblX = this.SwElement.DblX - 240;

                    break;
                case PageConvertRatioType.Ratio169To43:

                    this.SwElement.DblWidth = this.SwElement.DblWidth * 0.75;
                    this.SwElement.DblHeight = this.SwElement.DblHeight * 0.75;

                    // The offset is added before scaling, so DblY 100 becomes (100 + 180) * 0.75 =
                    // 210.
                    this.SwElement.DblY = (this.SwElement.DblY + 180) * 0.75;
                    this.SwElement.DblX = this.SwElement.DblX * 0.75;


                    this._swLine.StartSwPoint.DblX *= 0.75; 
                    this._swLine.StartSwPoint.DblY *= 0.75;
                    this._swLine.EndSwPoint.DblX *= 0.75;
                    this._swLine.EndSwPoint.DblY *= 0.75;
                   break;

                case PageConvertRatioType.Ratio169To169:

                    this.SwElement.DblX = this.SwElement.DblX + 240;

                    break;

                case PageConvertRatioType.Ratio169To169Remain:

                    this.SwElement.DblX = this.SwElement.DblX * 4.0 / 3.0;

                    // Inverse of Ratio169To43: (y - 135) * 4/3 equals y * 4/3 - 180, so 210
                    // returns to (210 - 135) * 4/3 = 100, and the 4/3 factors undo the 0.75 ones.
                    this.SwElement.DblY = (this.SwElement.DblY - 135) * 4.0 / 3.0;
                    this.SwElement.DblWidth = this.SwElement.DblWidth * 4.0 / 3.0;
                    this.SwElement.DblHeight = this.SwElement.DblHeight * 4.0 / 3.0;

                    this._swLine.StartSwPoint.DblX *= (4.0 / 3.0);
                    this._swLine.StartSwPoint.DblY *= (4.0 / 3.0);
                    this._swLine.EndSwPoint.DblX *= (4.0 / 3.0);
                    this._swLine.EndSwPoint.DblY *= (4.0 / 3.0);
                    break;

            }
        }
        #endregion

        private void InitialRotateAdorner()
        {
            // GetAdornerLayer searches up the visual tree from arrowLine, so this needs arrowLine
            // to be displayed under an adorner layer.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(arrowLine);
            var startPoint = _swLine.StartSwPoint.ToPoint();
            var endPoint = _swLine.EndSwPoint.ToPoint();
            // The adorner starts from the line's current relative end points.
            _lineRotateAdorner = new LineRotateAdorner(arrowLine, startPoint, endPoint);
            layer.Add(_lineRotateAdorner);
        }

        private void ShowRotateAdorner()
        {
            if (_lineRotateAdorner != null)
            {
                // The points are refreshed on every show, since the line may have been moved,
                // mirrored or resized while the adorner was hidden.
                var startPoint = _swLine.StartSwPoint.ToPoint();
                var endPoint = _swLine.EndSwPoint.ToPoint();
                _lineRotateAdorner.UpdateLinePoints(startPoint, endPoint);
                _lineRotateAdorner.Visibility = Visibility.Visible;
            }
            else
            {
                InitialRotateAdorner();
            }
        }

        private void RemoveRotateAdorner()
        {
            if (_lineRotateAdorner == null)
                return;

            // Detaches from the layer found for arrowLine, the same lookup used when adding;
            // returns early if no adorner was ever created.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(arrowLine);
            layer.Remove(_lineRotateAdorner);
        }

        private void HideRotateAdorner()
        {
            if (_lineRotateAdorner == null)
                return;

            // Collapsing leaves the adorner in the layer, so the next show only refreshes its
            // points.
            _lineRotateAdorner.Visibility = Visibility.Collapsed;
        }

        private void ArrowLineItem_SelectionChanged(object sender, EventArgs e)
        {
            // Selecting shows the adorner, creating it on first use; deselecting collapses it.
            if (IsSelected)
            {
                ShowRotateAdorner();
            }
            else
            {
                HideRotateAdorner();
            }
        }
    }
}
