/*
 * Loads XML into XDocument from a path, a stream or a string, reads element values, and converts
 * objects to and from XML text with XmlSerializer. LoadXml is the forgiving loader, turning blank
 * or malformed text into null, while the Load overloads let exceptions through. XmlSerialize and
 * DESerializer are static and need no instance; the other members go through one lazily created
 * shared instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// Xml 读取与序列化
    /// </summary>
    public class XmlHelper
    {
        private static XmlHelper instance;

        public static XmlHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new XmlHelper();
                }
                return instance;
            }
        }

        public XDocument Load(string path)
        {
            return XDocument.Load(path);
        }

        public XDocument Load(Stream stream)
        {
            return XDocument.Load(stream);
        }

        /// <summary>
        /// 从 Xml 文本创建文档；文本为空或不是合法 Xml 时返回 null
        /// </summary>
        public XDocument LoadXml(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }
            try
            {
                return XDocument.Parse(xml);
            }
            catch (XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// 文档中所有名为 name 的元素
        /// </summary>
        public IEnumerable<XElement> ReadXDocument(XDocument doc, string name)
        {
            // Descendants searches the whole tree at any depth, in document order, and yields an
            // empty sequence when nothing matches; a plain string name matches only elements in no
            // namespace.
            return doc.Descendants(name);
        }

        /// <summary>
        /// 元素的 name 属性值；没有该属性时取同名子元素的值，都没有时返回 null
        /// </summary>
        public string XElementToString(XElement element, string name)
        {
            // An attribute wins over a child element, e.g. <item id="1"><id>2</id></item> gives
            // "1".
            XAttribute attribute = element.Attribute(name);
            if (attribute != null)
            {
                return attribute.Value;
            }
            // Value joins all text inside the child element, including the text of nested
            // elements.
            return element.Element(name)?.Value;
        }

        public static string XmlSerialize<T>(T obj)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                // UTF8Encoding(false) leaves out the byte-order mark, so the returned string does
                // not begin with U+FEFF, while the XML declaration still names utf-8.
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    serializer.Serialize(writer, obj);
                }
                // Runs after the writer's using block has flushed all output into the stream.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T DESerializer<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(xml))
            {
                // Throws InvalidOperationException when the text is not valid XML for T.
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
