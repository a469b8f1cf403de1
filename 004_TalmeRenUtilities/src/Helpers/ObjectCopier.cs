/*
 * Deep-copies an object by writing its whole graph with BinaryFormatter into a memory stream and
 * reading it back, so the result is a separate graph; a null source returns default(T).
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 深拷贝：经二进制序列化复制整个对象图，类型须标记 [Serializable]
    /// </summary>
    public static class ObjectCopier
    {
        public static T Clone<T>(T source)
        {
            if (source == null)
            {
                return default(T);
            }
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                // Rewinds the stream so Deserialize starts at the first written byte rather than
                // at the end.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
