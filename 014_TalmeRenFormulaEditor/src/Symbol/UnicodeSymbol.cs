/*
 * Draws one piece of text as a formula symbol. The constructor classifies the text once into a
 * ContentType. Measuring and rendering each format the text through TextFormater with that type
 * and the current Level. Unlike CharSymbol, it always centres its alignment point and has no
 * separate class for × or ÷.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
	/// <summary>
	///     Unicode字符
	/// </summary>
	public class UnicodeSymbol : BaseSymbol
	{
		private readonly string _text;

		private readonly ContentType _type;

		/// <summary>
		/// OnRender draws the text shifted right by this amount, a quarter of SymbolOffset.
		/// </summary>
		public double SpaceLeft => Context.SymbolOffset / 4;
		public double SpaceRight => Context.SymbolOffset / 4;

		public UnicodeSymbol(string text)
		{
			_text = text;
			_type = GetContentType(text);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			var line = TextFormater.Format(Context, _text, _type, Level);
			Width = line.WidthIncludingTrailingWhitespace;
			Height = line.Height;
			// Every character aligns at half its height, so a height of 21 gives 10.5.
			AlignY = Height / 2;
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
			// Empty or multi-character text is always Alphabet; only a single character goes
			// through the tests below, in order.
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
				return ContentType.Space;
			}
			else
			{
				// Every other single character, including × and ÷, counts as ChineseText here.
				return ContentType.ChineseText;
			}
		}		
	}
}
