using System.Collections.Concurrent;
using BrasatorLog;

namespace TalmeRen.Utilities.HtmlToXamlConverter
{
    /// <summary>
    /// Token types which can be recognized by Html lexical analyzer
    /// </summary>
    internal enum HtmlTokenType
    {
        /// <summary>
        /// The lexer tells the opening and closing tag starts apart, so a parser need not look
        /// ahead for a slash.
        /// </summary>
        OpeningTagStart, // "<" - starting of an opening xml element tag
        ClosingTagStart, // "</" - starting of a closing xml element tag
        TagEnd, // ">"
        EmptyTagEnd, // "/>"
        EqualSign, // "=" - part of an xml element attribute
        Name, // any keyword, xml element tags, attribute names
        /// <summary>
        /// Unquoted attribute values come back as Atom, not Name, even when they look like names.
        /// </summary>
        Atom, // value of a name-value pair in xml attribute that was not enclosed in quotes
        Text, // text content of xml element
        Comment, // comment specification <!-- ... -->
        /// <summary>
        /// Returned once input is exhausted; parsers loop until they see it.
        /// </summary>
        EOF
    }
}
