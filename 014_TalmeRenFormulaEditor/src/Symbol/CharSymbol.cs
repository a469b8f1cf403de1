/*
 * Renders one piece of text as a formula symbol. The constructor classifies the text once into a
 * ContentType. Measuring and rendering each format the text through TextFormater with that type
 * and the current Level, so the measured size matches what is drawn. A × or ÷ sign gets a raised
 * alignment point.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
	/// <summary>
	///     普通字符
	/// </summary>
	public class CharSymbol : BaseSymbol
	{
		private readonly string _text;

		private readonly ContentType _type;

		/// <summary>
		/// OnRender draws the text shifted right by this amount, a quarter of SymbolOffset.
		/// </summary>
		public double SpaceLeft => Context.SymbolOffset / 4;
		public double SpaceRight => Context.SymbolOffset / 4;

		public CharSymbol(string text)
		{
			_text = text;
			_type = GetContentType(text);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			var line = TextFormater.Format(Context, _text, _type, Level);
			Width = line.WidthIncludingTrailingWhitespace;
			Height = line.Height;
			// AlignY is the height at which this symbol lines up with its neighbours. Half the
			// height centres it, so a height of 21 gives 10.5.
			AlignY = Height / 2;
			//通过观察符号位置，发现当乘除法运算符居中显示时不美观
			//AlignY设为3*Height/7，将运算符稍微上移,此方法用于竖式计算
			if(Regex.IsMatch(_text,"[×÷]"))
			{
				// With a height of 21, this gives 9 rather than 10.5.
				AlignY = Height*3/7;
			}

			return Size;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			return finalSize;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			TextFormater.Format(Context, _text, _type, Level)
				.Draw(drawingContext, new Point(SpaceLeft, 0), InvertAxes.None);
		}

		public override string ToString()
		{
			return _text;
		}

		private ContentType GetContentType(string c)
		{
			// Empty or multi-character text is always Alphabet; only a single character is tested
			// against the ranges below, in order.
			if (c.Length != 1) return ContentType.Alphabet;

			if (Regex.IsMatch(c, "[A-Za-z]"))
			{
				return ContentType.Alphabet;
			}
			else if(Regex.IsMatch(c,"[.0-9]"))
			{
				return ContentType.Number;
			}
			else if (string.IsNullOrWhiteSpace(c) && !string.IsNullOrEmpty(c))
			{
				// A single whitespace character, such as a space or tab, counts as Space.
				return ContentType.Space;
			}
			//加入个特殊的判断 乘除法运算符
			else if(Regex.IsMatch(_text,"[×÷]"))
			{
				// The constructor sets _text before it calls this method, so testing _text here
				// tests the same string as c.
				return ContentType.Special;
			}
			else
			{
				// Any other single character, such as punctuation or a CJK character, counts as
				// ChineseText.
				return ContentType.ChineseText;
			}

		}
	}
}
