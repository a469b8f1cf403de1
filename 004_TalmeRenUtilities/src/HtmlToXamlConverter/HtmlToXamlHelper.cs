using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using TalmeRen.Utilities.HtmlToXamlConverter;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// Html 转为 FlowDocument 的 Xaml（Section 或 FlowDocument 根元素）。块级标签成为 Paragraph，
    /// br becomes LineBreak, b/strong, i/em and u become Bold, Italic and Underline, other inline
    /// tags become Span; script and style content is dropped.
    /// </summary>
    public class HtmlToXamlHelper
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly HashSet<string> BlockTags = new HashSet<string>
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "blockquote", "pre", "tr", "table", "section", "article", "header", "footer"
        };

        private static readonly HashSet<string> VoidTags = new HashSet<string> { "br", "img", "hr", "meta", "link", "input", "col", "area", "base", "wbr" };

        private static HtmlToXamlHelper instance;

        public static HtmlToXamlHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HtmlToXamlHelper();
                }
                return instance;
            }
        }

        public string ConvertHtmlToXaml(string html, bool asFlowDocument)
        {
            var output = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(output, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                // Every element is written in the same presentation namespace, so the output needs
                // no prefixes.
                writer.WriteStartElement(asFlowDocument ? "FlowDocument" : "Section", XamlNamespace);
                var converter = new Converter(writer);
                var tokens = new HtmlLexicalAnalyzer(html).Tokens().GetEnumerator();
                while (tokens.MoveNext() && tokens.Current.Key != HtmlTokenType.EOF)
                {
                    var token = tokens.Current;
                    if (token.Key == HtmlTokenType.Text)
                    {
                        converter.Text(token.Value);
                    }
                    else if (token.Key == HtmlTokenType.OpeningTagStart || token.Key == HtmlTokenType.ClosingTagStart)
                    {
                        bool closing = token.Key == HtmlTokenType.ClosingTagStart;
                        string name = null;
                        bool empty = false;
                        // The rest of the tag is read up to '>', '/>' or EOF. Only the first Name
                        // is kept as the tag name, and attributes are dropped.
                        while (tokens.MoveNext())
                        {
                            var inner = tokens.Current;
                            if (inner.Key == HtmlTokenType.Name && name == null)
                            {
                                name = inner.Value;
                            }
                            if (inner.Key == HtmlTokenType.TagEnd || inner.Key == HtmlTokenType.EmptyTagEnd || inner.Key == HtmlTokenType.EOF)
                            {
                                empty = inner.Key == HtmlTokenType.EmptyTagEnd;
                                break;
                            }
                        }
                        // A tag without a name, such as "</>", produces nothing.
                        if (name == null)
                        {
                            continue;
                        }
                        if (closing)
                        {
                            converter.Close(name);
                        }
                        else if (name == "script" || name == "style")
                        {
                            // Everything up to and including the matching closing tag is consumed,
                            // so script and style content never reaches Text.
                            SkipTo(tokens, name);
                        }
                        else
                        {
                            // Self-closed and void tags are not recorded as open, because no
                            // closing tag will remove them.
                            converter.Open(name, empty || VoidTags.Contains(name));
                        }
                    }
                }
                // A paragraph still open at the end of input is closed with its inline elements
                // before the root ends.
                converter.EndParagraph();
                writer.WriteEndElement();
            }
            return output.ToString();
        }

        private static void SkipTo(IEnumerator<KeyValuePair<HtmlTokenType, string>> tokens, string name)
        {
            bool closing = false;
            while (tokens.MoveNext() && tokens.Current.Key != HtmlTokenType.EOF)
            {
                if (tokens.Current.Key == HtmlTokenType.ClosingTagStart)
                {
                    // The closing flag is cleared by any token other than a Name, so only "</name"
                    // with nothing between ends the skip. For example, "</b>" inside a script does
                    // not.
                    closing = true;
                }
                else if (closing && tokens.Current.Key == HtmlTokenType.Name && tokens.Current.Value == name)
                {
                    // This consumes the rest of the closing tag up to its '>'.
                    while (tokens.MoveNext() && tokens.Current.Key != HtmlTokenType.TagEnd && tokens.Current.Key != HtmlTokenType.EOF)
                    {
                    }
                    return;
                }
                else if (tokens.Current.Key != HtmlTokenType.Name)
                {
                    closing = false;
                }
            }
        }

        /// <summary>
        /// Keeps the open inline tags so they can be reopened in the next paragraph.
        /// </summary>
        private class Converter
        {
            private readonly XmlWriter writer;
            /// <summary>
            /// Open inline tags are kept outermost first. While a paragraph is open, each tag has a
            /// matching open element in writer.
            /// </summary>
            private readonly List<string> inlineTags = new List<string>();
            private bool paragraphOpen;

            public Converter(XmlWriter writer)
            {
                this.writer = writer;
            }

            public void Open(string name, bool isEmpty)
            {
                if (name == "br")
                {
                    // br opens a paragraph if needed, so a leading <br> still gives a LineBreak
                    // inside a Paragraph.
                    StartParagraph();
                    writer.WriteStartElement("LineBreak", XamlNamespace);
                    writer.WriteEndElement();
                    return;
                }
                if (BlockTags.Contains(name))
                {
                    // Block tags only end the current paragraph. The next text starts a new one,
                    // so empty blocks give no output.
                    EndParagraph();
                    return;
                }
                if (isEmpty)
                {
                    return;
                }
                inlineTags.Add(name);
                // Without an open paragraph the tag is only recorded, and StartParagraph writes it
                // later.
                if (paragraphOpen)
                {
                    writer.WriteStartElement(InlineElement(name), XamlNamespace);
                }
            }

            public void Close(string name)
            {
                if (BlockTags.Contains(name))
                {
                    EndParagraph();
                    return;
                }
                // LastIndexOf pairs a closing tag with the innermost open tag of that name.
                // Closing tags that match nothing are ignored.
                int index = inlineTags.LastIndexOf(name);
                if (index < 0)
                {
                    return;
                }
                // Tags opened inside the closed one (mis-nested html) are closed with it and
                // opened again.
                List<string> above = inlineTags.GetRange(index + 1, inlineTags.Count - index - 1);
                // For example, "<b>x<i>y</b>z</i>" ends Italic and Bold at "</b>" and reopens
                // Italic, so "z" is italic only.
                if (paragraphOpen)
                {
                    for (int i = inlineTags.Count - 1; i >= index; i--)
                    {
                        writer.WriteEndElement();
                    }
                    foreach (string tag in above)
                    {
                        writer.WriteStartElement(InlineElement(tag), XamlNamespace);
                    }
                }
                inlineTags.RemoveAt(index);
            }

            public void Text(string text)
            {
                // Runs of whitespace, including newlines, collapse to one space. Whitespace-only
                // text outside a paragraph is dropped instead of opening one.
                text = Regex.Replace(text, @"\s+", " ");
                if (!paragraphOpen && text.Trim().Length == 0)
                {
                    return;
                }
                StartParagraph();
                writer.WriteStartElement("Run", XamlNamespace);
                writer.WriteString(text);
                writer.WriteEndElement();
            }

            public void EndParagraph()
            {
                if (!paragraphOpen)
                {
                    return;
                }
                // One element is ended per open inline tag, then the Paragraph itself. The tags
                // stay in inlineTags so StartParagraph can reopen them.
                for (int i = 0; i < inlineTags.Count; i++)
                {
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                paragraphOpen = false;
            }

            private void StartParagraph()
            {
                if (paragraphOpen)
                {
                    return;
                }
                writer.WriteStartElement("Paragraph", XamlNamespace);
                // Inline tags carried across a block are reopened. For example, "<b>a<p>b</b>"
                // keeps "b" bold in the new paragraph.
                foreach (string tag in inlineTags)
                {
                    writer.WriteStartElement(InlineElement(tag), XamlNamespace);
                }
                paragraphOpen = true;
            }

            private static string InlineElement(string tag)
            {
                switch (tag)
                {
                    case "b":
                    case "strong":
                        return "Bold";
                    case "i":
                    case "em":
                        return "Italic";
                    case "u":
                        return "Underline";
                    default:
                        // Any other inline tag, such as a, span or font, becomes a Span with no
                        // formatting.
                        return "Span";
                }
            }
        }
    }
}
