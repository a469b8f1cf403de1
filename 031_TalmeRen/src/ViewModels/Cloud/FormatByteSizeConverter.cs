using Newtonsoft.Json;
using TalmeRen.Cloud.Converters;
using System;
using System.Globalization;

namespace TalmeRen.ViewModels.Cloud
{
    /// <summary>
    /// 文件大小转行: the server's coursewareSize in bytes becomes a FileItem that carries the byte
    /// count and its display text ("1.5KB").
    /// </summary>
    class FormatByteSizeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(FileItem);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            long _size = serializer.Deserialize<long?>(reader) ?? 0;
            return new FileItem() { L_CoursewareSize = _size, CoursewareSize = (string)new DoubleToFileSizeConverter().Convert(_size, typeof(string), null, CultureInfo.CurrentCulture) };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }
}
