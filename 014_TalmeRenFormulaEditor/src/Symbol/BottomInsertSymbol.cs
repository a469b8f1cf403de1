/*
 * Lays out a two-part symbol: Contents[0] is the main (lower) child and Contents[1] is the part
 * shown above it. The Type property reads Contents[1] and decides the mode. When Contents[1] holds
 * one of four known operator strings, the upper text is not laid out as a visible child. Instead
 * OnRender draws an arrow, a line or a double line in a band SpaceUp high above the lower child.
 * In every other case the two children are stacked and centred. Type is recomputed on each access,
 * so Level, VisualChildrenCount, MeasureOverride, ArrangeOverride and OnRender all follow the
 * current Contents[1].
 */
using TalmeRen.FormulaEditor.Utility;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace TalmeRen.FormulaEditor.Symbol
{
    /// <summary>
    /// 底部插入符号
    /// </summary>
    public class BottomInsertSymbol : BaseSymbol
    {
        /// <summary>
        /// 向上偏移值
        /// </summary>
        public double SpaceUp => Context.SymbolOffset;
        /// <summary>
        /// 箭头向下偏移值
        /// </summary>
        public double SpaceOver => Context.SymbolOffset / 8;

        /// <summary>
        /// 底部插入符号类型
        /// </summary>
        public OverType Type
        {
            // Only two shapes of Contents[1] count: a StringSymbol, or an InsertSymbol wrapping
            // exactly one StringSymbol. An InsertSymbol with zero or several children falls
            // through to Other.
            get
            {
                BaseSymbol symbol = null;
                if (Contents[1] is StringSymbol)
                {
                    symbol = Contents[1];
                }
                else if (Contents[1] is InsertSymbol && Contents[1].Contents.Count == 1 && Contents[1].Contents.First() is StringSymbol)
                {
                    symbol = Contents[1].Contents.First();
                }

                if (symbol != null)
                {
                    var text = symbol.ToString();
                    // Uses exact string equality on symbol.ToString(). The Average operator is
                    // mapped to a single Line rather than to its own type.
                    if (text == OperatorSymbols.ArrowLeft)
                    {
                        return OverType.ArrowLeft;
                    }
                    if (text == OperatorSymbols.ArrowRight)
                    {
                        return OverType.ArrowRight;
                    }
                    if (text == OperatorSymbols.Average)
                    {
                        return OverType.Line;
                    }
                    if (text == OperatorSymbols.Equal)
                    {
                        return OverType.Equal;
                    }
                }


                // Reached for an unrecognised string and for any non-string content in
                // Contents[1].
                return OverType.Other;
            }
        }

        /// <summary>
        /// Backing field for Level. The setter pushes the value down to both children; the getter
        /// just returns it.
        /// </summary>
        private int _level;
        /// <summary>
        /// 字符串等级
        /// </summary>
        public override int Level
        {
            get
            {
                return _level;
            }
            // Type is evaluated at the moment of assignment. If Contents[1] is later replaced, the
            // children keep their old levels until Level is set again.
            set
            {
                _level = value;

                Contents[0].Level = _level;
                if (Type == OverType.Other)
                {
                    // Stacked (Other) content above the main child is given a level two deeper
                    // than the parent. A recognised operator marker keeps the parent level.
                    Contents[1].Level = _level + 2;
                }
                else
                {
                    Contents[1].Level = _level;
                }
            }
        }

        /// <summary>
        /// 子可视化元素数量  判断过界运算符
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                // For a recognised operator, only one visual child is reported instead of two,
                // because the marker is drawn by OnRender rather than by the upper child.
                switch (Type)
                {
                    case OverType.Other:
                        return Contents.Count;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public BottomInsertSymbol()
            : this(new InsertSymbol(), new InsertSymbol())
        {
        }

        /// <summary>
        /// 根据上下部分内容构造
        /// </summary>
        /// <param name="dnChild">下部分内容</param>
        /// <param name="upChild">上部分内容</param>
        public BottomInsertSymbol(BaseSymbol dnChild, BaseSymbol upChild)
        {
            dnChild.Father = this;
            upChild.Father = this;
            Contents.Add(dnChild);
            Contents.Add(upChild);
        }

        /// <summary>
        /// 测量
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            var dn = Contents[0];
            var up = Contents[1];

            // Both children are measured before Type is checked, because each branch reads their
            // Width and Height.
            dn.Measure(availableSize);
            up.Measure(availableSize);

            if (Type == OverType.Other)
            {
                // Stacked case with SymbolOffset 16 (SpaceOver 2), an upper child of height 10 and
                // a lower child of height 20. Height is 2+20+10=32 and AlignY is 2+10+10=22, the
                // vertical middle of the lower child as arranged below.
                Width = Math.Max(up.Width, dn.Width);
                Height = SpaceOver + dn.Height + up.Height;
                AlignY = SpaceOver + dn.Height / 2 + up.Height;
            }
            else
            {
                // Marker case with SymbolOffset 16 and a lower child of height 20. Height is
                // 16+20=36 and AlignY is 26; the top 16 units are the band in which OnRender draws
                // the marker.
                Width = dn.Width; //直接占用正常符号的长度
                Height = SpaceUp + dn.Height;
                AlignY = SpaceUp + dn.Height / 2;
            }


            return Size;
        }


        /// <summary>
        /// 布局
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var dn = Contents[0];
            var up = Contents[1];

            // Drops positions from the previous arrange pass so each child is registered exactly
            // once with its new location.
            RelativeLoctions.Clear();

            if (Type == OverType.Other)
            {
                // The upper child sits at the top, centred on Width. The lower child starts just
                // below it after the SpaceOver gap, which matches the Height and AlignY computed
                // in MeasureOverride.
                RelativeLoctions.Add(up, new Point((Width - up.Width) / 2, 0));
                RelativeLoctions.Add(dn, new Point((Width - dn.Width) / 2, SpaceOver + up.Height));

                up.Arrange(new Rect(RelativeLoctions[up], up.Size));
                dn.Arrange(new Rect(RelativeLoctions[dn], dn.Size));
            }
            else
            {
                var space = 0;
                // In marker mode the upper child is placed at -SpaceUp, above this element's own
                // box. The lower child starts at x 0 and y SpaceUp, under the drawn marker band.
                RelativeLoctions.Add(up, new Point((Width - up.Width) / 2, -SpaceUp));
                RelativeLoctions.Add(dn, new Point(space, SpaceUp));

                up.Arrange(new Rect(RelativeLoctions[up], up.Size));
                dn.Arrange(new Rect(RelativeLoctions[dn], dn.Size));
            }

            return finalSize;
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Nothing extra is drawn for Other. Every other case draws across the full Width,
            // inside the top band whose height is SpaceUp.
            switch (Type)
            {
                case OverType.Other:
                    break;
                case OverType.ArrowRight:
                    // The arrow is filled and outlined with the foreground brush. Its height
                    // equals SpaceUp, so it fills the band reserved by MeasureOverride.
                    drawingContext.DrawGeometry(Context.Foreground, new Pen(Context.Foreground, 1), GetArrowRight(Width, SpaceUp));
                    break;
                case OverType.ArrowLeft:
                    drawingContext.DrawGeometry(Context.Foreground, new Pen(Context.Foreground, 1), GetArrowLeft(Width, SpaceUp));
                    break;
                case OverType.Line:
                    // A single 2-unit-thick line at y 2, spanning the whole width.
                    drawingContext.DrawLine(new Pen(Context.Foreground, 2), new Point(0, 2), new Point(Width, 2));
                    break;
                case OverType.Equal:
                    // Two 2-unit-thick lines at y 0 and y 3 form the double line.
                    drawingContext.DrawLine(new Pen(Context.Foreground, 2), new Point(0, -0), new Point(Width, -0));
                    drawingContext.DrawLine(new Pen(Context.Foreground, 2), new Point(0, 3), new Point(Width, 3));
                    break;
            }
        }

        /// <summary>
        /// 创建水平线段
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private static Geometry GetLine(double start, double end)
        {
            // When end is less than start, an empty geometry is returned; otherwise one horizontal
            // segment is built at y 0 from start to end.
            if (end < start)
                return new PathGeometry();
            var p = new Point(start, 0);
            var p1 = new Point(end, 0);
            var pf = new PathFigure { StartPoint = p };
            pf.Segments.Add(new LineSegment(p1, true));
            return new PathGeometry { Figures = new PathFigureCollection { pf } };
        }

        /// <summary>
        /// Builds the same single horizontal segment as GetLine and applies the same empty result
        /// when end is less than start.
        /// </summary>
        private static Geometry GetEqualLine(double start, double end)
        {
            if (end < start)
                return new PathGeometry();

            var p = new Point(start, 0);
            var p1 = new Point(end, 0);

            var pf = new PathFigure { StartPoint = p };
            pf.Segments.Add(new LineSegment(p1, true));
            return new PathGeometry { Figures = new PathFigureCollection { pf } };
        }

        /// <summary>
        /// 创建右箭头
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private static Geometry GetArrowRight(double width, double height)
        {
            // With width 40 and height 16: the tip is at (40,8), the shaft runs from x 0 to x 35
            // between y 7 and y 9, and the barbs reach (33,16) and (33,0).
            var p = new Point(width, height / 2);
            var p1 = new Point(0, height / 2 + 1);
            var p2 = new Point(0, height / 2 - 1);
            var p3 = new Point(width - 5, height / 2 + 1);
            var p4 = new Point(width - 5, height / 2 - 1);
            var p5 = new Point(width - 7, height);
            var p6 = new Point(width - 7, 0);

            // The outline is traced starting at the tip: down to the lower barb, back to the shaft
            // near the head, left along the shaft's lower edge, up its 2-unit thickness, right
            // along the upper edge, then out to the upper barb.
            var pf = new PathFigure { StartPoint = p };
            pf.Segments.Add(new LineSegment(p5, true));
            pf.Segments.Add(new LineSegment(p3, true));
            pf.Segments.Add(new LineSegment(p1, true));
            pf.Segments.Add(new LineSegment(p2, true));
            pf.Segments.Add(new LineSegment(p4, true));
            pf.Segments.Add(new LineSegment(p6, true));
            return new PathGeometry { Figures = new PathFigureCollection { pf } };
        }

        /// <summary>
        /// 创建左箭头
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private Geometry GetArrowLeft(double width, double height)
        {
            // Mirror image of GetArrowRight: the tip is at x 0, the shaft ends at x 5 and the
            // barbs are at x 7, traced in the same order.
            var p = new Point(0, height / 2);
            var p1 = new Point(width, height / 2 + 1);
            var p2 = new Point(width, height / 2 - 1);
            var p3 = new Point(5, height / 2 + 1);
            var p4 = new Point(5, height / 2 - 1);
            var p5 = new Point(7, height);
            var p6 = new Point(7, 0);

            var pf = new PathFigure { StartPoint = p };
            pf.Segments.Add(new LineSegment(p5, true));
            pf.Segments.Add(new LineSegment(p3, true));
            pf.Segments.Add(new LineSegment(p1, true));
            pf.Segments.Add(new LineSegment(p2, true));
            pf.Segments.Add(new LineSegment(p4, true));
            pf.Segments.Add(new LineSegment(p6, true));
            return new PathGeometry { Figures = new PathFigureCollection { pf } };
        }

        /// <summary>
        /// 底部插入符号类型
        /// </summary>
        public enum OverType
        {
            /// <summary>
            /// 其他
            /// </summary>
            Other = 0,
            /// <summary>
            /// 右箭头
            /// </summary>
            ArrowRight = 1,
            /// <summary>
            /// 左箭头
            /// </summary>
            ArrowLeft = 2,
            /// <summary>
            /// 线条
            /// </summary>
            Line = 3,
            /// <summary>
            /// 双线条
            /// </summary>
            Equal = 4,
        }
    }
}
