/*
 * Splits HTML text into typed tokens for the converter, producing one token per call to Next. The
 * single insideTag flag switches between two modes. Outside a tag, Next produces text, comment and
 * tag-start tokens; inside a tag, it produces names, quoted values, '=' and the tag end, until '>'
 * or "/>" switches back. Tokens is the lazy entry point and, when read to the end, finishes with
 * one EOF token. Quoted values and text are HTML-decoded, and names are lower-cased.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace TalmeRen.Utilities.HtmlToXamlConverter
{
    /// <summary>
    /// Html 词法分析：把文本切成 HtmlTokenType 的记号。Name 记号的值为小写的标签名，
    /// Text tokens carry decoded text; attributes are read and skipped.
    /// </summary>
    internal class HtmlLexicalAnalyzer
    {
        private readonly string html;
        /// <summary>
        /// Index of the next unread character; it only moves forward.
        /// </summary>
        private int position;
        /// <summary>
        /// True between a tag start and its closing '&gt;' or "/&gt;".
        /// </summary>
        private bool insideTag;

        public HtmlLexicalAnalyzer(string html)
        {
            // A null input behaves like an empty one, and the first token is then EOF.
            this.html = html ?? string.Empty;
        }

        public IEnumerable<KeyValuePair<HtmlTokenType, string>> Tokens()
        {
            while (true)
            {
                KeyValuePair<HtmlTokenType, string> token = Next();
                // The EOF token is yielded before stopping, so consumers see it.
                yield return token;
                if (token.Key == HtmlTokenType.EOF)
                {
                    yield break;
                }
            }
        }

        private KeyValuePair<HtmlTokenType, string> Next()
        {
            if (insideTag)
            {
                // Inside a tag, whitespace between names and values is skipped and never becomes a
                // token.
                while (position < html.Length && char.IsWhiteSpace(html[position]))
                {
                    position++;
                }
                if (position >= html.Length)
                {
                    // Input that ends inside an unclosed tag, such as "<p class", ends with EOF
                    // and no TagEnd.
                    return Token(HtmlTokenType.EOF, null);
                }
                char c = html[position];
                if (c == '>')
                {
                    position++;
                    insideTag = false;
                    return Token(HtmlTokenType.TagEnd, null);
                }
                // "/>" is checked before '/' could be read as part of a name.
                if (c == '/' && position + 1 < html.Length && html[position + 1] == '>')
                {
                    position += 2;
                    insideTag = false;
                    return Token(HtmlTokenType.EmptyTagEnd, null);
                }
                if (c == '=')
                {
                    position++;
                    return Token(HtmlTokenType.EqualSign, null);
                }
                if (c == '"' || c == '\'')
                {
                    int end = html.IndexOf(c, position + 1);
                    // An unterminated quote takes the rest of the input as the value; position
                    // then lands one past the end, which the length checks treat as finished.
                    end = end < 0 ? html.Length : end;
                    string value = html.Substring(position + 1, end - position - 1);
                    position = end + 1;
                    // Decoded, so a value of "a&amp;b" becomes "a&b".
                    return Token(HtmlTokenType.Atom, WebUtility.HtmlDecode(value));
                }
                int start = position;
                // A name runs until whitespace, '>', '=' or "/>". Unquoted attribute values are
                // also returned as Name tokens, so in <img src=x/> the x stops before "/>".
                while (position < html.Length && !char.IsWhiteSpace(html[position]) && html[position] != '>' && html[position] != '='
                       && !(html[position] == '/' && position + 1 < html.Length && html[position + 1] == '>'))
                {
                    position++;
                }
                if (position == start)
                {
                    // A stray '/' inside the tag.
                    position++;
                    // Recursing is bounded because position has already moved past the stray
                    // character.
                    return Next();
                }
                // Tag names and unquoted values are both lower-cased, e.g. <DIV Class=Main> gives
                // div, class, =, main.
                return Token(HtmlTokenType.Name, html.Substring(start, position - start).ToLowerInvariant());
            }

            if (position >= html.Length)
            {
                return Token(HtmlTokenType.EOF, null);
            }
            // Compares a 4-character window ordinally; near the end of the text a shorter
            // remainder simply does not match.
            if (string.CompareOrdinal(html, position, "<!--", 0, 4) == 0)
            {
                int end = html.IndexOf("-->", position + 4, System.StringComparison.Ordinal);
                // An unclosed comment runs to the end of the input; otherwise the end includes the
                // "-->".
                end = end < 0 ? html.Length : end + 3;
                string comment = html.Substring(position, end - position);
                position = end;
                // The comment token keeps its "<!--" and "-->" markers.
                return Token(HtmlTokenType.Comment, comment);
            }
            if (html[position] == '<' && position + 1 < html.Length)
            {
                char next = html[position + 1];
                if (next == '/')
                {
                    position += 2;
                    insideTag = true;
                    return Token(HtmlTokenType.ClosingTagStart, null);
                }
                // Only a letter, '!' or '?' after '<' opens a tag, so "a < b" stays text, while
                // <!DOCTYPE html> comes out as a tag named !doctype.
                if (char.IsLetter(next) || next == '!' || next == '?')
                {
                    position++;
                    insideTag = true;
                    return Token(HtmlTokenType.OpeningTagStart, null);
                }
            }
            // A '<' that opens no tag, including one at the very end, is still consumed as text,
            // because the do-loop appends at least one character.
            var text = new StringBuilder();
            do
            {
                text.Append(html[position++]);
            }
            while (position < html.Length && html[position] != '<');
            // Entities are decoded, so "&lt;b&gt;" arrives as the text "<b>" and is never read as
            // a tag.
            return Token(HtmlTokenType.Text, WebUtility.HtmlDecode(text.ToString()));
        }

        private static KeyValuePair<HtmlTokenType, string> Token(HtmlTokenType type, string value)
        {
            return new KeyValuePair<HtmlTokenType, string>(type, value);
        }
    }
}
