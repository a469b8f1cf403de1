/*
 * Supplies one string to WPF's TextFormatter as a single run styled by one set of properties.
 * GetTextRun returns everything from the requested index to the end of the string as one
 * TextCharacters run. Once the index reaches the end, it returns a one-character end-of-paragraph
 * marker.
 */
using System;
using System.Globalization;
using System.Windows.Media.TextFormatting;

namespace TalmeRen.FormulaEditor.Utility
{
    public class FormulaTextSource:TextSource
    {
        private readonly string _text;
        private readonly TextRunProperties _properties;

        public FormulaTextSource(string text, TextRunProperties properties)
        {
            _text = text;
            _properties = properties;

        }

        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            // Example: for "ab", index 0 yields a run of length 2, and index 2 yields the end
            // marker.
            if (textSourceCharacterIndex >= _text.Length)
            {
                return new TextEndOfParagraph(1);
            }
            return new TextCharacters(_text, textSourceCharacterIndex, _text.Length - textSourceCharacterIndex, _properties);
        }

        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            // The preceding text is clamped between 0 and the string length. For "abc" with a
            // limit of 5, all three characters are returned, and a negative limit gives an empty
            // span.
            var length = Math.Max(0, Math.Min(textSourceCharacterIndexLimit, _text.Length));
            var range = new CharacterBufferRange(_text, 0, length);
            return new TextSpan<CultureSpecificCharacterBufferRange>(length, new CultureSpecificCharacterBufferRange(CultureInfo.CurrentCulture, range));
        }

        /// <summary>
        /// No text effects are used, so both index spaces are the same.
        /// </summary>
        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            return textSourceCharacterIndex;
        }
    }
}
