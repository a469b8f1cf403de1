/*
 * Lays out and draws a square-root sign around its first child. MeasureOverride measures that
 * child and adds a fixed-width radical glyph plus padding taken from Context.SymbolOffset.
 * ArrangeOverride places the child to the right of the glyph and below the top padding. OnRender
 * draws the GetSqrt outline stretched to the full Height, with a horizontal bar along the top.
 * GetSqrt is static and is also used by SqrtXSymbol. Measure has to run before Arrange and
 * OnRender, because both read the Width, Height and child Size that it sets.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
    public class SqrtSymbol : BaseSymbol
    {
        /// <summary>
        /// Padding around the child, all scaled from Context.SymbolOffset; an offset of 8 gives 8
        /// above, 2 below, 2 left and 4 right.
        /// </summary>
        public double SpaceUp => Context.SymbolOffset;
        public double SpaceDown => Context.SymbolOffset / 4;
        public double SpaceLeft => Context.SymbolOffset / 4;
        public double SpaceRight => Context.SymbolOffset / 2;

        private int _level;
        /// <summary>
        /// Every child gets the same level as the root itself, unlike the two-child symbols, which
        /// raise their second child by one.
        /// </summary>
        public override int Level
        {
            get => _level;
            set
            {
                _level = value;
                foreach (var item in Contents)
                {
                    item.Level = _level;
                }
            }
        }

        /// <summary>
        /// Fixed horizontal room for the glyph, independent of font size; GetSqrt's widest x is
        /// 530/14 ≈ 37.9, and the top bar starts at 34.
        /// </summary>
        public static double SqrtWidth => 36;

        public SqrtSymbol() : this(new InsertSymbol())
        {
        }

        public SqrtSymbol(BaseSymbol content) : this(new List<BaseSymbol> { content })
        {
        }

        /// <summary>
        /// Father is set before each child is added, so every child can reach this symbol; only the
        /// items are copied into Contents, not the list itself.
        /// </summary>
        public SqrtSymbol(List<BaseSymbol> contents)
        {
            foreach (var item in contents)
            {
                item.Father = this;
                Contents.Add(item);
            }
        }


        /// <summary>
        /// Needs at least one child, because Contents[0] throws on an empty list; the
        /// parameterless constructor gives an empty InsertSymbol. Children after the first are
        /// never measured or arranged.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var op1 = Contents[0];
            op1.Measure(availableSize);

            // With SymbolOffset 8 and a 20×30 child whose AlignY is 15: Width 36+2+20+4=62, Height
            // 8+30+2=40, AlignY 8+15=23, so the baseline moves down by the top padding.
            Width = SqrtWidth + SpaceLeft + op1.Width + SpaceRight;
            Height = SpaceUp + op1.Height + SpaceDown;
            AlignY = SpaceUp + op1.AlignY;

            return Size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var op1 = Contents[0];

            // Cleared first so a repeated arrange pass does not add op1 a second time; the point
            // matches the left and top terms summed in MeasureOverride.
            RelativeLoctions.Clear();
            RelativeLoctions.Add(op1, new Point(SqrtWidth + SpaceLeft, SpaceUp));

            op1.Arrange(new Rect(RelativeLoctions[op1], op1.Size));

            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The glyph is filled and stroked in the foreground brush over the full Height. The
            // bar at y=0 starts 2 units left of SqrtWidth, so it overlaps the glyph's top edge,
            // which spans x ≈ 35.6 to 37.9.
            drawingContext.DrawGeometry(Context.Foreground, new Pen(Context.Foreground, 1), GetSqrt(Height));
            drawingContext.DrawLine(new Pen(Context.Foreground, 2.5), new Point(SqrtWidth - 2, 0), new Point(Width, 0));
        }

        /// <summary>
        /// Builds a nine-point polyline whose x values are fixed numbers divided by 14. Each y is
        /// 0, the given height, or height minus a fixed amount, so only the long stroke stretches
        /// while the lower-left hook keeps its shape. For a height of 40, point_7 lands at y ≈ 2.6
        /// and point_8 at y ≈ 29.8.
        /// </summary>
        public static Geometry GetSqrt(double height)
        {
            double x = 14;
            double baseWidth = 530;
            var point_0 = new Point(499 / x, 0);
            var point_1 = new Point(baseWidth / x, 0);
            var point_2 = new Point(323 / x, height);
            var point_3 = new Point(299 / x, height);
            var point_4 = new Point(104 / x, height - 465 / x);
            var point_5 = new Point(49 / x, height - 444 / x);
            var point_6 = new Point(37 / x, height - 476 / x);
            var point_7 = new Point(160 / x, height - 523 / x);
            var point_8 = new Point(319 / x, height - 143 / x);
            PathFigure pathFigure = new PathFigure { StartPoint = point_0 };
            pathFigure.Segments.Add(new LineSegment(point_1, true));
            pathFigure.Segments.Add(new LineSegment(point_2, true));
            pathFigure.Segments.Add(new LineSegment(point_3, true));
            pathFigure.Segments.Add(new LineSegment(point_4, true));
            pathFigure.Segments.Add(new LineSegment(point_5, true));
            pathFigure.Segments.Add(new LineSegment(point_6, true));
            pathFigure.Segments.Add(new LineSegment(point_7, true));
            pathFigure.Segments.Add(new LineSegment(point_8, true));
            return new PathGeometry { Figures = new PathFigureCollection { pathFigure } };
        }
    }
}
