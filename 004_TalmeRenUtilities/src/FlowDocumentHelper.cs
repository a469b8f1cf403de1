/*
 * Helpers for WPF rich text that find which top-level blocks a RichTextBox selection touches, turn
 * character offsets into TextPointers, measure text with FormattedText, and walk a FlowDocument's
 * block tree. The width helpers work as a chain: GetDocumentMaxCharacterWidth asks
 * GetBlockMaxCharacterWidth for each block. That method cuts the block into one-character ranges
 * with GetInsertionPositionAtOffset and measures each one with GetCharacterWidth. The two Find
 * families recurse through Table, List and Section containers and return deferred LINQ sequences,
 * and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace TalmeRen.Utilities
{
    public static class FlowDocumentHelper
    {
        /// <summary>
        /// Only the document's top-level blocks are visited, so a selection inside a table cell or
        /// list item returns the whole Table or List. A block is kept when the selection's start or
        /// end lies inside it, or when the block lies wholly inside the selection. A collapsed
        /// caret inside a block therefore still returns that block, and blocks come back in
        /// document order.
        /// </summary>
        public static List<Block> GetSelectedBlocks(this RichTextBox richTextBox)
        {
            TextSelection curSelection = richTextBox.Selection;
            List<Block> blocks = new List<Block>();
            foreach (var block in richTextBox.Document.Blocks)
            {
                var selectionStartIsBetweenBlock = CheckSelectionStartIsBetweenBlock(curSelection, block);
                var selectionEndIsBetweenBlock = CheckSelectionEndIsBetweenBlock(curSelection, block);
                var blockIsBetweenSelection = CheckBlockIsBetweenSelection(curSelection, block);
                if (selectionStartIsBetweenBlock || selectionEndIsBetweenBlock || blockIsBetweenSelection)
                {
                    blocks.Add(block);
                }
            }

            return blocks;
        }

        private static bool CheckSelectionStartIsBetweenBlock(TextSelection curSelection, Block block)
        {
            return curSelection.Start.CompareTo(block.ContentStart) >= 0 &&
                   curSelection.Start.CompareTo(block.ContentEnd) <= 0;
        }

        private static bool CheckSelectionEndIsBetweenBlock(TextSelection curSelection, Block block)
        {
            return curSelection.End.CompareTo(block.ContentStart) >= 0 && curSelection.End.CompareTo(block.ContentEnd) <= 0;
        }

        /// <summary>
        /// This covers blocks that are fully spanned by a selection that begins and ends in other
        /// blocks.
        /// </summary>
        private static bool CheckBlockIsBetweenSelection(TextSelection curSelection, Block block)
        {
            return block.ContentStart.CompareTo(curSelection.Start) >= 0 && block.ContentEnd.CompareTo(curSelection.Start) >= 0
                && block.ContentStart.CompareTo(curSelection.End) <= 0 && block.ContentEnd.CompareTo(curSelection.End) <= 0;
        }


        /// <summary>
        ///  获取字符串的长宽
        /// </summary>
        public static Size MeasureStringSize(string str, FontFamily fontFamily, FontStyle fontStyle,
            FontWeight fontWeight, FontStretch fontStretch, double fontSize)
        {
            // The brush does not change the measured size. Width here leaves out trailing
            // whitespace, unlike GetCharacterWidth below.
            var formattedText = new FormattedText(str, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily, fontStyle, fontWeight, fontStretch), fontSize, Brushes.Black, new NumberSubstitution(), TextFormattingMode.Ideal);
            return new Size(formattedText.Width, formattedText.Height);
        }

        /// <summary>
        /// Offsets are counted in insertion positions, not raw symbols, so element tags between
        /// runs use up no offset. A starting position that is not an insertion position is first
        /// moved to the next one in the given direction. The result is null once the document runs
        /// out before the offset is used up.
        /// </summary>
        public static TextPointer GetInsertionPositionAtOffset(TextPointer position, int offset, LogicalDirection direction)
        {
            if (!position.IsAtInsertionPosition)
            {
                position = position.GetNextInsertionPosition(direction);
            }
            while (offset > 0 && position != null)
            {
                position = position.GetNextInsertionPosition(direction);
                offset--;

                // In case we are in-between the \r\n sequence which is treated as a single \n character.
                if (Environment.NewLine.Length == 2 && position != null && position.IsAtLineStartPosition)
                {
                    // Example with "\r\n": for offset 3, the first step lands at a line start, so
                    // offset drops 3→2→1 and only two steps are taken in all.
                    offset--;
                }
            }
            return position;
        }

        /// <summary>
        /// Moves forward from navigator until the running character count passes offset or the
        /// document end is reached. A paragraph end counts as two characters, an embedded object as
        /// one, and text counts per character or one whole run at a time. Example: with navigator
        /// before the run "Hello World" and offset 5, the run is not skipped because 11 is not
        /// below 5. The count then rises by one per step, reaches 6 at the sixth character, and the
        /// pointer just after "Hello" is returned.
        /// </summary>
        public static TextPointer GetTextPointerAtOffset(this RichTextBox richTextBox, TextPointer navigator, int offset)
        {
            int characterCount = 0;
            while (navigator.CompareTo(richTextBox.Document.ContentEnd) < 0)
            {
                switch (navigator.GetPointerContext(LogicalDirection.Forward))
                {
                    case TextPointerContext.ElementEnd:

                        if (navigator.GetAdjacentElement(LogicalDirection.Forward) is Paragraph)
                        {
                            // end of paragraphs
                            characterCount += 2;
                        }

                        break;
                    case TextPointerContext.EmbeddedElement:
                        // images, tables, etc

                        characterCount++;

                        break;

                    case TextPointerContext.Text:



                        // A run of plain text
                        int runLength = navigator.GetTextRunLength(LogicalDirection.Forward);
                        // A whole run is jumped over only when it ends strictly before the target,
                        // so the count can still stop inside a run one character at a time.
                        if (runLength > 0 && (runLength + characterCount) < offset)
                        {
                            characterCount += runLength;
                            navigator = navigator.GetPositionAtOffset(runLength);
                            // navigator has already moved past the run, so the loop restarts there
                            // and skips the one-symbol step below.
                            if (characterCount <= offset)
                                continue;
                        }
                        else
                        {
                            characterCount++;
                        }

                        break;
                }

                if (characterCount > offset)
                {
                    break;
                }
                navigator = navigator.GetPositionAtOffset(1, LogicalDirection.Forward);
            }
            return navigator;
        }

        /// <summary>
        /// 获取文档的内容块(Block)中最大的字符宽度
        /// </summary>
        public static double GetDocumentMaxCharacterWidth(FlowDocument document)
        {
            double maxCharacterWidth = 0;
            foreach (var block in document.Blocks)
            {
                var blockMaxCharacterWidth = GetBlockMaxCharacterWidth(block);
                if (blockMaxCharacterWidth > maxCharacterWidth)
                {
                    maxCharacterWidth = blockMaxCharacterWidth;
                }
            }
            return maxCharacterWidth;
        }

        /// <summary>
        /// 根据Block内的字符的宽度 return max width character
        /// </summary>
        public static double GetBlockMaxCharacterWidth(Block block)
        {
            double maxCharacterWidth = 0;
            var textRange = new TextRange(block.ContentStart, block.ContentEnd);
            List<Tuple<double, FontFamily, FontWeight>> fontList = new List<Tuple<double, FontFamily, FontWeight>>();
            for (var i = 0; i < textRange.Text.Length; i++)
            {
                TextPointer start;
                if (i == 0)
                {
                    start = block.ContentStart;
                }
                else
                {
                    start = GetInsertionPositionAtOffset(block.ContentStart, i, LogicalDirection.Forward);
                }
                var end = GetInsertionPositionAtOffset(block.ContentStart, i + 1, LogicalDirection.Forward);
                if (end != null)
                {
                    var tmpTextRange = new TextRange(start, end);
                    var fontFamily = (FontFamily)tmpTextRange.GetPropertyValue(TextElement.FontFamilyProperty);
                    var fontWeight = (FontWeight)tmpTextRange.GetPropertyValue(TextElement.FontWeightProperty);
                    var fontSize = (double)tmpTextRange.GetPropertyValue(TextElement.FontSizeProperty);
                    if (!fontList.Any())
                    {
                        fontList.Add(new Tuple<double, FontFamily, FontWeight>(fontSize, fontFamily, fontWeight));
                    }
                    else
                    {
                        if (fontList.Any(
                            a => a.Item1.Equal(fontSize, 0.001) && Equals(a.Item2, fontFamily) && a.Item3 == fontWeight))
                        {
                            continue;
                        }
                    }
                    var characterWidth = GetCharacterWidth(tmpTextRange, fontSize, fontFamily, fontWeight);
                    if (characterWidth > maxCharacterWidth)
                    {
                        maxCharacterWidth = characterWidth;
                    }
                }
            }
            return maxCharacterWidth;
        }

        /// <summary>
        /// 获取TextRange中的字符的宽度
        /// </summary>
        public static double GetCharacterWidth(TextRange textRange, double fontSize, FontFamily fontFamily, FontWeight fontWeight)
        {
            var flowDirection = (FlowDirection)textRange.GetPropertyValue(Inline.FlowDirectionProperty);
            var fontStyle = (FontStyle)textRange.GetPropertyValue(TextElement.FontStyleProperty);
            var fontStretch = (FontStretch)textRange.GetPropertyValue(TextElement.FontStretchProperty);
            var foreground = (Brush)textRange.GetPropertyValue(TextElement.ForegroundProperty);

            var formattedText = new FormattedText(textRange.Text, CultureInfo.CurrentCulture, flowDirection,
                new Typeface(fontFamily, fontStyle, fontWeight, fontStretch), fontSize, foreground);
            return formattedText.WidthIncludingTrailingWhitespace; // 宽度包括单词后面的空格
        }

        public static IEnumerable<T> FindEmbedElements<T>(this RichTextBox rtb) where T : UIElement
        {
            // SelectMany is deferred, so the walk runs only when the result is enumerated and sees
            // the document as it is at that moment.
            return rtb.Document.Blocks.SelectMany(FindEmbedElementsByBlock<T>);
        }

        /// <summary>
        /// Only a paragraph's top-level InlineUIContainers are checked, so an element nested inside
        /// a Span is not reached. Block types not listed here yield an empty list.
        /// </summary>
        public static IEnumerable<T> FindEmbedElementsByBlock<T>(Block block) where T : UIElement
        {
            if (block is Table)
            {
                return
                    ((Table)block)
                        .RowGroups.SelectMany(x => x.Rows)
                        .SelectMany(x => x.Cells)
                        .SelectMany(x => x.Blocks)
                        .SelectMany(FindEmbedElementsByBlock<T>);
            }
            if (block is Paragraph)
            {
                return
                    ((Paragraph)block)
                        .Inlines.OfType<InlineUIContainer>()
                        .Where(x => x.Child is T)
                        .Select(x => x.Child as T);
            }
            if (block is BlockUIContainer)
            {
                var blockUiContainer = block as BlockUIContainer;
                if (blockUiContainer.Child is T)
                {
                    return new List<T>() { blockUiContainer.Child as T };
                }
                return new List<T>();
            }
            if (block is List)
            {
                return (((List)block).ListItems.SelectMany(x => x.Blocks)).SelectMany(FindEmbedElementsByBlock<T>);
            }
            if (block is Section)
            {
                return (((Section)block).Blocks).SelectMany(FindEmbedElementsByBlock<T>);
            }

            return new List<T>();
        }

        public static IEnumerable<T> FindDocElements<T>(this RichTextBox rtb) where T : Inline
        {
            return rtb.Document.Blocks.SelectMany(FindDocElements<T>);
        }

        /// <summary>
        /// The traversal matches FindEmbedElementsByBlock, but this returns the paragraphs'
        /// top-level inlines of type T, and BlockUIContainer yields nothing.
        /// </summary>
        public static IEnumerable<T> FindDocElements<T>(Block block) where T : Inline
        {
            if (block is Table)
            {
                return ((Table)block).RowGroups.SelectMany(x => x.Rows).SelectMany(x => x.Cells).SelectMany(x => x.Blocks).SelectMany(FindDocElements<T>);
            }
            if (block is Paragraph)
            {
                return ((Paragraph)block).Inlines.OfType<T>();
            }
            if (block is List)
            {
                return (((List)block).ListItems.SelectMany(x => x.Blocks)).SelectMany(FindDocElements<T>);
            }
            if (block is Section)
            {
                return (((Section)block).Blocks).SelectMany(FindDocElements<T>);
            }

            return new List<T>();
        }



        public static string GetDocumentXml(this RichTextBox rtb)
        {
            return XamlWriter.Save(rtb.Document);
        }

        public static string GetDocumentText(this RichTextBox rtb)
        {
            TextRange range = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
            return range.Text;
        }
    }
}
