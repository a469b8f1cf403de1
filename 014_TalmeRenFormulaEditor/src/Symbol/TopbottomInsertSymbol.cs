/*
 * Lays out an operator, Contents[0], with an upper child, Contents[1], and a lower child,
 * Contents[2]. Type reads the operator's text. A right arrow, left arrow, equal sign or
 * right-over-left arrow is drawn as a vector shape, with the two children centred above and below
 * it and the operator itself arranged with zero size. Any other operator is stacked between the
 * children at its own level, while the children are set two levels deeper and indented by 5
 * pixels. Level, MeasureOverride, ArrangeOverride and OnRender each re-read Type, so all four
 * follow the operator's current content.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
	/// <summary>
	///     底部文字插入
	/// </summary>
	public class TopbottomInsertSymbol : BaseSymbol
	{
		/// <summary>
		///     箭头类型，默认是非箭头类型
		/// </summary>
		public enum UnderOverType
		{
			/// <summary>
			///     正常类型
			/// </summary>
			Other = 0,

			/// <summary>
			///     右箭头类型
			/// </summary>
			RightArrow = 1,

			/// <summary>
			///     左箭头类型
			/// </summary>
			LeftArrow = 2,

			/// <summary>
			///     赋值符号类型
			/// </summary>
			Equal = 3,

			/// <summary>
			///     可逆符号类型
			/// </summary>
			RightOverLeft = 4
		}

		public double SpaceUp => Context.SymbolOffset / 2;
		public double SpaceDown => Context.SymbolOffset / 2;
		public double SpaceLeft => Context.SymbolOffset;
		public double SpaceRight => Context.SymbolOffset;
		/// <summary>
		/// SpaceOver and SpaceUnder are the gaps between the operator and the upper and lower
		/// children in the stacked layout. SpaceUp and SpaceDown are the gaps around the drawn
		/// shape.
		/// </summary>
		public double SpaceOver => Context.SymbolOffset / 8;
		public double SpaceUnder => Context.SymbolOffset / 8;

		private int _level;

		private UnderOverType Type
		{
			get
			{
				BaseSymbol text = null;
				// A CharSymbol or StringSymbol counts directly. Inside an InsertSymbol, only a
				// single CharSymbol counts. Text that matches none of the four operator strings
				// gives Other.
				if (Contents[0] is CharSymbol
					|| Contents[0] is StringSymbol)
				{
					text = Contents[0];
				}
				else if (Contents[0] is InsertSymbol
					&& Contents[0].Contents.Count == 1
					&& Contents[0].Contents.First() is CharSymbol)
				{
					text = Contents[0].Contents.First();
				}
				if (text != null)
				{
					string str = text.ToString();
					if (str == OperatorSymbols.ArrowRight)
					{
						return UnderOverType.RightArrow;
					}
					else if (str == OperatorSymbols.ArrowLeft)
					{
						return UnderOverType.LeftArrow;
					}
					else if (str == OperatorSymbols.Equal)
					{
						return UnderOverType.Equal;
					}
					else if (str == OperatorSymbols.RightOverLeft)
					{
						return UnderOverType.RightOverLeft;
					}
				}
				return UnderOverType.Other;
			}
		}

		public override int Level
		{
			get { return _level; }
			// In the stacked layout the operator keeps the level and both children are two levels
			// deeper. For drawn shapes, every child is one level deeper. The levels reflect the
			// Type at the moment of assignment.
			set
			{
				_level = value;
				if (Type == UnderOverType.Other)
				{
					Contents[0].Level = _level;
					Contents[1].Level = _level + 2;
					Contents[2].Level = _level + 2;
				}
				else
				{
					foreach (var item in Contents)
						item.Level = _level + 1;
				}
			}
		}

		public TopbottomInsertSymbol()
			: this(new InsertSymbol(), new InsertSymbol(), new InsertSymbol())
		{
		}

		public TopbottomInsertSymbol(BaseSymbol op, BaseSymbol child1, BaseSymbol child2)
		{
			op.Father = this;
			child1.Father = this;
			child2.Father = this;
			Contents.Add(op);
			Contents.Add(child1);
			Contents.Add(child2);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			var op = Contents[0];
			var up = Contents[1];
			var dn = Contents[2];
			up.Measure(availableSize);
			dn.Measure(availableSize);
			op.Measure(availableSize);
			if (Type == UnderOverType.Other)
			{
				// The extra 5 matches the 5-pixel x offset of the children. With up 10 wide, dn 14
				// wide and op 20 wide, the width is 25.
				Width = new[] { up.Width, dn.Width, op.Width }.Max() + 5;
				Height = op.Height + SpaceUnder + SpaceOver + up.Height + dn.Height;
				// AlignY falls at the operator's centre. With SymbolOffset 8, SpaceOver is 1; with
				// op.Height 20 and up.Height 10, this gives 10+1+10=21.
				AlignY = op.Height / 2 + SpaceOver + up.Height;
			}
			else
			{
				// For drawn shapes, the shape spans the wider child plus SymbolOffset, and two
				// SpaceLeft and two SpaceRight of padding are added. With SymbolOffset 8 and
				// children 30 and 20 wide, w is 38 and Width is 38+32=70.
				var w = Math.Max(up.Width, dn.Width) + Context.SymbolOffset;
				Width = w + 2 * SpaceLeft + 2 * SpaceRight;
				Height = up.Height + dn.Height + Context.SymbolThickness + SpaceUp + SpaceDown;
				// AlignY is the middle line of the gap between the children, where the arrow or
				// equal lines are drawn. With up.Height 12 and SpaceUp 4, it is 16.
				AlignY = up.Height + SpaceUp;
			}
			return Size;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			var op = Contents[0];
			var up = Contents[1];
			var dn = Contents[2];
			RelativeLoctions.Clear();
			if (Type == UnderOverType.Other)
			{
				RelativeLoctions.Add(up, new Point(5, 0));
				RelativeLoctions.Add(dn, new Point(5, Height - dn.Height));
				// The operator sits at x=0, directly under the upper child and SpaceOver below it,
				// while the lower child is pinned to the bottom edge.
				RelativeLoctions.Add(op, new Point(0, SpaceOver + up.Height));
				up.Arrange(new Rect(RelativeLoctions[up], up.Size));
				dn.Arrange(new Rect(RelativeLoctions[dn], dn.Size));
				op.Arrange(new Rect(RelativeLoctions[op], op.Size));
			}
			else
			{
				RelativeLoctions.Add(up, new Point((Width - up.Width) / 2, 0));
				// The lower child starts below the gap, which is SymbolThickness tall plus the two
				// spacings.
				RelativeLoctions.Add(dn, new Point((Width - dn.Width) / 2, up.Height + Context.SymbolThickness + SpaceUp + SpaceDown));
				RelativeLoctions.Add(op, new Point((Width - op.Width) / 2, 0));
				up.Arrange(new Rect(RelativeLoctions[up], up.Size));
				dn.Arrange(new Rect(RelativeLoctions[dn], dn.Size));
				// The operator is given a zero-size rectangle at the top; the shape drawn in
				// OnRender represents it in the layout.
				op.Arrange(new Rect(RelativeLoctions[op], new Size(0, 0)));
			}
			return finalSize;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			switch (Type)
			{
				default:
					break;

				case UnderOverType.RightArrow:
					// Arrow shapes are both filled and stroked with the foreground brush at 1
					// pixel.
					drawingContext.DrawGeometry(Context.Foreground, new Pen(Context.Foreground, 1), GetRightArrow());
					break;

				case UnderOverType.LeftArrow:
					drawingContext.DrawGeometry(Context.Foreground, new Pen(Context.Foreground, 1), GetLeftArrow());
					break;

				case UnderOverType.Equal:
					// Two 2-pixel lines are drawn 4 pixels above and 4 pixels below AlignY, from
					// SpaceLeft to Width-SpaceRight.
					drawingContext.DrawLine(new Pen(Context.Foreground, 2),
						new Point(SpaceLeft, AlignY - 4), new Point(Width - SpaceRight, AlignY - 4));
					drawingContext.DrawLine(new Pen(Context.Foreground, 2),
						new Point(SpaceLeft, AlignY + 4), new Point(Width - SpaceRight, AlignY + 4));
					break;

				case UnderOverType.RightOverLeft:
					drawingContext.DrawGeometry(Context.Foreground, new Pen(Context.Foreground, 1), GetRightOverLeftArrow());
					break;
			}
		}

		/// <summary>
		/// The head tip is at the right padding edge on AlignY. The barbs reach 12 pixels back and
		/// 5 pixels to either side, and a 2-pixel shaft runs left to SpaceLeft. The fill closes the
		/// outline from p7 back to the tip.
		/// </summary>
		private Geometry GetRightArrow()
		{
			var p1 = new Point(Width - SpaceRight, AlignY);
			var p2 = new Point(Width - SpaceRight - 12, AlignY - 5);
			var p3 = new Point(Width - SpaceRight - 12, AlignY - 1);
			var p4 = new Point(SpaceLeft, AlignY - 1);
			var p5 = new Point(SpaceLeft, AlignY + 1);
			var p6 = new Point(Width - SpaceRight - 12, AlignY + 1);
			var p7 = new Point(Width - SpaceRight - 12, AlignY + 5);

			var fig = new PathFigure { StartPoint = p1 };
			fig.Segments.Add(new LineSegment(p2, true));
			fig.Segments.Add(new LineSegment(p3, true));
			fig.Segments.Add(new LineSegment(p4, true));
			fig.Segments.Add(new LineSegment(p5, true));
			fig.Segments.Add(new LineSegment(p6, true));
			fig.Segments.Add(new LineSegment(p7, true));
			return new PathGeometry { Figures = new PathFigureCollection { fig } };
		}

		/// <summary>
		/// This mirrors GetRightArrow, with the tip at SpaceLeft and the shaft running right to
		/// Width-SpaceRight.
		/// </summary>
		private Geometry GetLeftArrow()
		{
			var p1 = new Point(SpaceLeft, AlignY);
			var p2 = new Point(SpaceLeft + 12, AlignY - 5);
			var p3 = new Point(SpaceLeft + 12, AlignY - 1);
			var p4 = new Point(Width - SpaceRight, AlignY - 1);
			var p5 = new Point(Width - SpaceRight, AlignY + 1);
			var p6 = new Point(SpaceLeft + 12, AlignY + 1);
			var p7 = new Point(SpaceLeft + 12, AlignY + 5);

			var fig = new PathFigure { StartPoint = p1 };
			fig.Segments.Add(new LineSegment(p2, true));
			fig.Segments.Add(new LineSegment(p3, true));
			fig.Segments.Add(new LineSegment(p4, true));
			fig.Segments.Add(new LineSegment(p5, true));
			fig.Segments.Add(new LineSegment(p6, true));
			fig.Segments.Add(new LineSegment(p7, true));
			return new PathGeometry { Figures = new PathFigureCollection { fig } };
		}

		private Geometry GetRightOverLeftArrow()
		{

			// The lower half-arrow points left, and its single barb drops to AlignY+7. The 0.3 and
			// 2.3 offsets place the tip on the shaft's edge.
			var p1 = new Point(SpaceLeft + 0.3, AlignY + 2.3);
			var p2 = new Point(SpaceLeft + 12, AlignY + 7);
			//下面
			var p3 = new Point(SpaceLeft + 12, AlignY + 3);
			var p4 = new Point(Width - SpaceRight, AlignY + 3);
			var p5 = new Point(Width - SpaceRight, AlignY + 2);
			var p6 = new Point(SpaceLeft, AlignY + 2);

			var fig2 = new PathFigure { StartPoint = p1 };
			fig2.Segments.Add(new LineSegment(p2, true));
			fig2.Segments.Add(new LineSegment(p3, true));
			fig2.Segments.Add(new LineSegment(p4, true));
			fig2.Segments.Add(new LineSegment(p5, true));
			fig2.Segments.Add(new LineSegment(p6, true));

			// The upper half-arrow points right, and its single barb rises to AlignY-7. Its shaft
			// spans AlignY-3 to AlignY-2, mirroring the lower shaft at AlignY+2 to AlignY+3.
			var p7 = new Point(Width - SpaceRight - 0.3, AlignY - 2.3);
			var p8 = new Point(Width - SpaceRight - 12, AlignY - 7);
			//上面
			var p9 = new Point(Width - SpaceRight - 12, AlignY - 3);
			var p10 = new Point(SpaceLeft, AlignY - 3);
			var p11 = new Point(SpaceLeft, AlignY - 2);
			var p12 = new Point(Width - SpaceRight, AlignY - 2);
			var fig1 = new PathFigure { StartPoint = p7 };
			fig1.Segments.Add(new LineSegment(p8, true));
			fig1.Segments.Add(new LineSegment(p9, true));
			fig1.Segments.Add(new LineSegment(p10, true));
			fig1.Segments.Add(new LineSegment(p11, true));
			fig1.Segments.Add(new LineSegment(p12, true));
			return new PathGeometry { Figures = new PathFigureCollection { fig2, fig1 } };
		}
	}
}
