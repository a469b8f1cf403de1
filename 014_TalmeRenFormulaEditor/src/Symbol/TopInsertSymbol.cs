/*
 * Lays out a base child, Contents[0], with a second child, Contents[1], stacked below it. Type
 * reads the second child's text. When that text equals OperatorSymbols.Equal or Average,
 * VisualChildrenCount reports a single child and one or two lines are drawn under the base.
 * Otherwise both children are stacked and centred, and the lower child is set two levels deeper.
 * Level, layout and rendering each re-read Type, so they follow whatever the second child
 * currently holds.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Linq;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
	/// <summary>
	///     上部文字插入
	/// </summary>
	public class TopInsertSymbol : BaseSymbol
	{
		/// <summary>
		///     下标类型，默认是非箭头类型
		/// </summary>
		public enum UnderType
		{
			/// <summary>
			///     正常类型
			/// </summary>
			Other = 0,

			/// <summary>
			///     平均值类型
			/// </summary>
			Average = 1,

			/// <summary>
			///     赋值类型
			/// </summary>
			Equal = 2
		}

		/// <summary>
		/// This is the extra height added below the base when lines are drawn there instead of the
		/// second child.
		/// </summary>
		public double SpaceDn => Context.SymbolOffset;
		/// <summary>
		/// The value is negative, so in the stacked layout the lower child is pulled up by
		/// SymbolOffset and overlaps the base.
		/// </summary>
		public double SpaceUnder => -Context.SymbolOffset;

		public UnderType Type
		{
			get
			{
				BaseSymbol text = null;
				// Type recognises only a StringSymbol, or an InsertSymbol holding exactly one
				// StringSymbol; any other content gives Other.
				if (Contents[1] is StringSymbol)
				{
					text = Contents[1];
				}
				else if (Contents[1] is InsertSymbol
					&& Contents[1].Contents.Count == 1
					&& Contents[1].Contents.First() is StringSymbol)
				{
					text = Contents[1].Contents.First();
				}
				if (text != null)
				{
					string str = text.ToString();
					if (str == OperatorSymbols.Equal)
					{
						return UnderType.Equal;
					}
					else if (str == OperatorSymbols.Average)
					{
						return UnderType.Average;
					}
				}
				return UnderType.Other;
			}
		}

		private int _level;

		public override int Level
		{
			get { return _level; }
			// Child levels are set from the Type at the moment Level is assigned, so Level must be
			// assigned again after the second child's text changes.
			set
			{
				_level = value;
				Contents[0].Level = _level;
				if (Type == UnderType.Other)
				{
					Contents[1].Level = _level + 2;
				}
				else
				{
					Contents[1].Level = _level;
				}
			}
		}

		protected override int VisualChildrenCount
		{
			get
			{
				switch (Type)
				{
					case UnderType.Other:
						return Contents.Count;
					default:
						return 1;
				}
			}
		}

		public TopInsertSymbol() : this(new InsertSymbol(), new InsertSymbol())
		{
		}

		public TopInsertSymbol(BaseSymbol bs, BaseSymbol dn)
		{
			bs.Father = this;
			dn.Father = this;
			Contents.Add(bs);
			Contents.Add(dn);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			var bs = Contents[0];
			var dn = Contents[1];
			bs.Measure(availableSize);
			dn.Measure(availableSize);
			if (Type == UnderType.Other)
			{
				// With a base 30×20, a lower child 16×10 and SymbolOffset 8, the width is 30 and
				// the height is -8+20+10=22.
				Width = Math.Max(dn.Width, bs.Width);
				Height = SpaceUnder + bs.Height + dn.Height;
				AlignY = bs.Height / 2;
			}
			else
			{
				// For Equal or Average, only the base sets the width, and SpaceDn leaves room for
				// the lines.
				Width = bs.Width;
				Height = SpaceDn + bs.Height;
				AlignY = bs.Height / 2;
			}
			return Size;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			var bs = Contents[0];
			var dn = Contents[1];
			RelativeLoctions.Clear();
			if (Type == UnderType.Other)
			{
				// In the example, the lower child sits at x=7, y=12, and the base sits at x=0.
				RelativeLoctions.Add(dn, new Point((Width - dn.Width) / 2, SpaceUnder + bs.Height));
				RelativeLoctions.Add(bs, new Point((Width - bs.Width) / 2, 0));
				dn.Arrange(new Rect(RelativeLoctions[dn], dn.Size));
				bs.Arrange(new Rect(RelativeLoctions[bs], bs.Size));
			}
			else
			{
				// The second child is arranged at the bottom edge, y=Height, centred horizontally.
				RelativeLoctions.Add(dn, new Point((Width - dn.Width) / 2, Height));
				RelativeLoctions.Add(bs, new Point(0, 0));
				dn.Arrange(new Rect(RelativeLoctions[dn], dn.Size));
				bs.Arrange(new Rect(RelativeLoctions[bs], bs.Size));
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

				case UnderType.Average:
					drawingContext.DrawLine(new Pen(Context.Foreground, 2), new Point(0, Height - 1), new Point(Width, Height - 1));
					break;

				case UnderType.Equal:
					// Equal draws two 2-pixel lines, at Height-4 and at Height. With a base height
					// of 20 and SpaceDn 8, they fall at 24 and 28.
					drawingContext.DrawLine(new Pen(Context.Foreground, 2), new Point(0, Height - 4), new Point(Width, Height - 4));
					drawingContext.DrawLine(new Pen(Context.Foreground, 2), new Point(0, Height - 0), new Point(Width, Height - 0));
					break;
			}
		}


		/// <summary>
		/// Builds a single straight-segment path geometry from start to end.
		/// </summary>
		private static Geometry GetLine(Point start, Point end)
		{
			var fig = new PathFigure { StartPoint = start };
			fig.Segments.Add(new LineSegment(end, true));
			return new PathGeometry { Figures = new PathFigureCollection { fig } };
		}
	}
}
